using System;
using System.IO;
using Solvofen.Shared;
using TorlaTra.DataObjects;
using TorlaTra.Public;
using Xunit;

namespace TorlaTra.Tests
{
    /// <summary>A plug-in as the host makes and opens it: PlugInDOType.CreateImplementation, then MainWindow.OpenConnection's steps.</summary>
    internal static class HostPlugIns
    {
        /// <summary>PlugInDOType.CreateImplementation on the plug-in's dll beside the tests and its class "name.PlugInImpl".</summary>
        internal static PlugInInterface Create(string assemblyName)
        {
            PlugInDOType plugInDO = new PlugInDOType
            {
                PlugInNameAndPath = Path.Combine(AppContext.BaseDirectory, assemblyName + ".dll"),
                ClassName = assemblyName + ".PlugInImpl"
            };
            PlugInInterface plugIn = plugInDO.CreateImplementation();
            Assert.NotNull(plugIn);
            return plugIn;
        }

        /// <summary>Create, DecodeConnectionString of the saved string, EstablishConnection; the plug-in becomes the current owner.</summary>
        internal static PlugInInterface Connect(string assemblyName, string savedConnectionString, out bool connected, string title = "test")
        {
            PlugInInterface plugIn = Create(assemblyName);
            ConnectionParamsType cp = plugIn.DecodeConnectionString(savedConnectionString);
            cp.ConnectionGuid = Guid.NewGuid().ToString();
            cp.Title = title;
            connected = plugIn.EstablishConnection(cp);
            GlobalData.CurrentOwner = plugIn;
            return plugIn;
        }
    }
}
