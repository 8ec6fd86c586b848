using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using RenneLorWebServicesStandIn;
using TorlaTra.DataObjects;
using TorlaTra.RenneLorWebServices;
using Xunit;

namespace TorlaTra.Tests.Start
{
    /// <summary>
    /// Starts the refusing stand-in of the licence service on a free port of 127.0.0.1 and points the
    /// program's setting RenneLorWebServicesUrl at it.
    /// </summary>
    public sealed class RefusingServiceFixture : IDisposable
    {
        public RefusingLicenceService Service { get; private set; }

        public RefusingServiceFixture()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Service = new RefusingLicenceService("http://127.0.0.1:" + port + "/RenneLorWebServices.asmx");
            TorlaTra.Properties.Settings.Default["RenneLorWebServicesUrl"] = Service.Url;
        }

        public void Dispose()
        {
            Service.Dispose();
        }
    }

    public class WebServicesManagerTests : IClassFixture<RefusingServiceFixture>
    {
        private readonly RefusingLicenceService service;

        public WebServicesManagerTests(RefusingServiceFixture fixture)
        {
            service = fixture.Service;
            GlobalData.Edition = EditionType.CommunityEdition;
            GlobalData.CustomerId = 1234;
        }

        /// <summary>
        /// What DoInitialize and RegisterIfNotAlreadyRegistered get at start: no version check (null: the
        /// Community edition goes on), the service marked down, no customer, no help.
        /// </summary>
        [Fact]
        public void RefusedStartChecksLetTheCommunityStartGoOn()
        {
            int before = service.RequestsRefused;

            Assert.Null(WebServicesManager.IsSupportedVersion());
            Assert.Null(WebServicesManager.OkToProceed());
            Assert.False(WebServicesManager.CheckForUpdates());
            Assert.True(GlobalData.WebSvcIsDown);
            Assert.Null(WebServicesManager.GetCustomerDetails(1234));
            // a fault is not taken as a rejected id: the id stays, GetCustomerDetails then gives no customer
            Assert.True(WebServicesManager.IsValidCustomerId());
            Assert.Equal(-1f, WebServicesManager.GetHelpVersion());
            Assert.Null(WebServicesManager.GetAllHelpLinks());

            Assert.Equal(before + 7, service.RequestsRefused);
        }

        /// <summary>
        /// No licence key comes back (so none is saved); the fault counts as "not rejected", so
        /// MarkLicenseKeysInUse neither disables a plug-in nor asks for a new key.
        /// </summary>
        [Fact]
        public void RefusedLicenceCallsGrantNothing()
        {
            int before = service.RequestsRefused;

            WebServicesManager.GenerateLicenseKeysAndSaveInLocalRepository(new[] { new PlugInDOType { AssemblyGUID = NonUIConstants.GUID_SQLITE_PLUGIN } });
            Assert.True(WebServicesManager.MarkLicenseKeyForPlugInInUse(NonUIConstants.GUID_SQLITE_PLUGIN, string.Empty));
            // ChangeEmailAddressUserControl catches this and shows its message
            Assert.Throws<FaultException>(() => WebServicesManager.CreateOrUpdateAccount3(new CustomerDOType { CustomerId = 1234 }));

            Assert.Equal(before + 3, service.RequestsRefused);
        }
    }
}
