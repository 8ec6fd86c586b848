using System;
using System.Data.Common;
using System.IO;
using FirebirdSql.Data.FirebirdClient;
using RenneLorFirebirdPlugIn;
using Solvofen.Shared;

namespace TorlaTra.Tests.Firebird
{
    /// <summary>
    /// A new database file of its own on the Firebird server that .ci/servers.sh starts (TORLATRA_FB_*),
    /// made the way the plug-in's connection dialog makes one (FirebirdDbManager.CreateNewDatabase), and the
    /// plug-in's FirebirdDbManager connected to it. The plug-in's PlugInImpl, which forwards each job to this
    /// manager, can't be loaded without WPF (its overrides name WPF types), so the manager is made and
    /// checked the way EstablishConnection (CreateConnectionUserControl.CreateDbManager) does.
    /// </summary>
    internal sealed class FirebirdTestDatabase : IDisposable
    {
        internal readonly string FilePath = Path.Combine(Env("TORLATRA_FB_DIR"), "tt_" + Guid.NewGuid().ToString("N").Substring(0, 12) + ".fdb");
        internal readonly FirebirdDbManager Db;

        internal FirebirdTestDatabase()
        {
            ConnectionParamsType cp = Params(FilePath, Env("TORLATRA_FB_PASSWORD"));
            FirebirdDbManager.CreateNewDatabase(cp);
            Db = new FirebirdDbManager(cp);
            using (DbConnection conn = Db.GetConnection())
            {
                if (conn == null)
                    throw new InvalidOperationException("could not open " + FilePath + ": " + Db.LastErrorMessage);
            }
        }

        internal static string Env(string name)
        {
            string value = Environment.GetEnvironmentVariable(name);
            if (string.IsNullOrEmpty(value))
                throw new InvalidOperationException(name + " is not set: run the tests through .ci/run, which starts Firebird (.ci/servers.sh)");
            return value;
        }

        /// <summary>The parameters the plug-in's connection dialog fills in.</summary>
        internal static ConnectionParamsType Params(string filePath, string password)
        {
            ConnectionParamsType cp = new ConnectionParamsType(DataSourceEnumType.Firebird);
            cp.ServerName = Env("TORLATRA_FB_HOST");
            cp.ServerPort = "3050";
            cp.LoginId = Env("TORLATRA_FB_USER");
            cp.Password = password;
            cp.FilePath = filePath;
            cp.ConnectionString = FirebirdDbManager.GetConnectionString(cp, false);
            cp.ConnectionStringForDisplay = FirebirdDbManager.GetConnectionString(cp, true);
            cp.ConnectionGuid = Guid.NewGuid().ToString();
            return cp;
        }

        public void Dispose()
        {
            FbConnection.ClearAllPools();
            FbConnection.DropDatabase(Db.ConnectionParams.ConnectionString);
        }
    }
}
