using System;
using System.IO;
using FirebirdSql.Data.FirebirdClient;
using RenneLorFirebirdPlugIn;
using Solvofen.Shared;
using TorlaTra.DataObjects;
using TorlaTra.Public;
using Xunit;

namespace TorlaTra.Tests.Firebird
{
    /// <summary>
    /// A new database file of its own on the Firebird server that .ci/servers.sh starts (TORLATRA_FB_*),
    /// made the way the plug-in's connection dialog makes one in create mode (FirebirdDbManager.CreateNewDatabase,
    /// FbConnection.CreateDatabase), and the plug-in's PlugInImpl loaded the way the host loads it and connected
    /// the way MainWindow.OpenConnection connects (DecodeConnectionString of the saved string, EstablishConnection).
    /// </summary>
    internal sealed class FirebirdTestDatabase : IDisposable
    {
        internal readonly string FilePath = Path.Combine(Env("TORLATRA_FB_DIR"), "tt_" + Guid.NewGuid().ToString("N").Substring(0, 12) + ".fdb");
        private readonly string savedConnectionString;

        internal FirebirdTestDatabase()
        {
            GlobalData.RunningUnitTests = true;
            ConnectionParamsType cp = Params(FilePath, Env("TORLATRA_FB_PASSWORD"));
            FirebirdDbManager.CreateNewDatabase(cp);
            savedConnectionString = cp.ConnectionString;
        }

        internal static string Env(string name)
        {
            string value = Environment.GetEnvironmentVariable(name);
            if (string.IsNullOrEmpty(value))
                throw new InvalidOperationException(name + " is not set: run the tests through .ci/run, which starts Firebird (.ci/servers.sh)");
            return value;
        }

        /// <summary>The parameters the plug-in's connection dialog fills in (CreateConnectionParams).</summary>
        internal static ConnectionParamsType Params(string filePath, string password)
        {
            ConnectionParamsType cp = new ConnectionParamsType(DataSourceEnumType.Firebird);
            cp.ServerName = Env("TORLATRA_FB_HOST");
            cp.ServerPort = "3050";
            cp.LoginId = Env("TORLATRA_FB_USER");
            cp.Password = password;
            cp.FilePath = filePath;
            cp.ConnectionString = FirebirdDbManager.GetConnectionString(cp, false);
            return cp;
        }

        /// <summary>PlugInDOType.CreateImplementation, DecodeConnectionString of the saved string, EstablishConnection.</summary>
        internal static PlugInInterface Connect(string savedConnectionString, out bool connected)
        {
            return HostPlugIns.Connect("RenneLorFirebirdPlugIn", savedConnectionString, out connected);
        }

        internal PlugInInterface Connect()
        {
            bool connected;
            PlugInInterface plugIn = Connect(savedConnectionString, out connected);
            Assert.True(connected);
            return plugIn;
        }

        public void Dispose()
        {
            FbConnection.ClearAllPools();
            FbConnection.DropDatabase(savedConnectionString);
        }
    }
}
