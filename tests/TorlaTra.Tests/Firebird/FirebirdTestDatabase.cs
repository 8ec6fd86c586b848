using System;
using System.IO;
using FirebirdSql.Data.FirebirdClient;
using Solvofen.Shared;
using TorlaTra.DataObjects;
using TorlaTra.Public;

namespace TorlaTra.Tests.Firebird
{
    /// <summary>
    /// A new database file of its own on the Firebird server that .ci/servers.sh starts (TORLATRA_FB_*),
    /// made the way the plug-in's connection dialog makes one (FirebirdDbManager.CreateNewDatabase), and the
    /// Firebird plug-in connected to it the way the host opens a saved connection: the plug-in created by
    /// PlugInDOType.CreateImplementation, then DecodeConnectionString and EstablishConnection.
    /// </summary>
    internal sealed class FirebirdTestDatabase : IDisposable
    {
        internal readonly string FilePath = Path.Combine(Env("TORLATRA_FB_DIR"), "tt_" + Guid.NewGuid().ToString("N").Substring(0, 12) + ".fdb");
        internal readonly PlugInInterface PlugIn;
        private readonly ConnectionParamsType cp;

        internal FirebirdTestDatabase()
        {
            PlugIn = CreatePlugIn();
            cp = Decode(PlugIn, FilePath, Env("TORLATRA_FB_PASSWORD"));
            RenneLorFirebirdPlugIn.FirebirdDbManager.CreateNewDatabase(cp);
            if (!PlugIn.EstablishConnection(cp))
                throw new InvalidOperationException("the Firebird plug-in could not connect to " + FilePath);
        }

        internal static string Env(string name)
        {
            string value = Environment.GetEnvironmentVariable(name);
            if (string.IsNullOrEmpty(value))
                throw new InvalidOperationException(name + " is not set: run the tests through .ci/run, which starts Firebird (.ci/servers.sh)");
            return value;
        }

        internal static PlugInInterface CreatePlugIn()
        {
            PlugInDOType plugInDO = new PlugInDOType();
            plugInDO.PlugInNameAndPath = Path.Combine(AppContext.BaseDirectory, "RenneLorFirebirdPlugIn.dll");
            plugInDO.ClassName = "RenneLorFirebirdPlugIn.PlugInImpl";
            return plugInDO.CreateImplementation();
        }

        internal static ConnectionParamsType Decode(PlugInInterface plugIn, string filePath, string password)
        {
            string saved = "data source=" + Env("TORLATRA_FB_HOST") + ";port number=3050;initial catalog=" + filePath +
                ";user id=" + Env("TORLATRA_FB_USER") + ";password=" + password + ";character set=NONE;pooling=True";
            ConnectionParamsType connectionParams = plugIn.DecodeConnectionString(saved);
            connectionParams.ConnectionGuid = Guid.NewGuid().ToString();
            connectionParams.Title = "Firebird test";
            return connectionParams;
        }

        public void Dispose()
        {
            FbConnection.ClearAllPools();
            FbConnection.DropDatabase(cp.ConnectionString);
        }
    }
}
