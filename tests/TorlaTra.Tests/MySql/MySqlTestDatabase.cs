using System;
using System.Data.Common;
using RenneLorMySqlPlugIn;
using Solvofen.Shared;

namespace TorlaTra.Tests.MySql
{
    /// <summary>
    /// A database of its own on the MariaDB server that .ci/servers.sh starts (TORLATRA_MYSQL_*), and the
    /// MySQL plug-in's MySqlServerDbManager connected to it. The plug-in's PlugInImpl, which forwards each
    /// job to this manager, can't be loaded without WPF (its overrides name WPF types), so the manager is
    /// made and checked the way EstablishConnection (CreateConnectionUserControl.CreateDbManager) does, on
    /// connection parameters in the form DecodeConnectionString gives.
    /// </summary>
    internal sealed class MySqlTestDatabase : IDisposable
    {
        internal readonly string Name = "tt_" + Guid.NewGuid().ToString("N").Substring(0, 12);
        internal readonly MySqlServerDbManager Db;

        internal MySqlTestDatabase()
        {
            Connect(null, Env("TORLATRA_MYSQL_PASSWORD")).CreateDatabase(Name);
            Db = Connect(Name, Env("TORLATRA_MYSQL_PASSWORD"));
        }

        internal static string Env(string name)
        {
            string value = Environment.GetEnvironmentVariable(name);
            if (string.IsNullOrEmpty(value))
                throw new InvalidOperationException(name + " is not set: run the tests through .ci/run, which starts MariaDB (.ci/servers.sh)");
            return value;
        }

        internal static MySqlServerDbManager NewManager(string database, string password)
        {
            ConnectionParamsType cp = new ConnectionParamsType(DataSourceEnumType.MySql);
            cp.ServerName = Env("TORLATRA_MYSQL_HOST");
            cp.ServerPort = Env("TORLATRA_MYSQL_PORT");
            cp.LoginId = Env("TORLATRA_MYSQL_USER");
            cp.Password = password;
            cp.InitialCatalog = database;
            cp.ConnectionString = "Server=" + cp.ServerName + ";Port=" + cp.ServerPort + ";database=" + database + ";user id=" + cp.LoginId + ";Password=" + password + ";";
            cp.ConnectionGuid = Guid.NewGuid().ToString();
            return new MySqlServerDbManager(cp);
        }

        internal static MySqlServerDbManager Connect(string database, string password)
        {
            MySqlServerDbManager manager = NewManager(database, password);
            using (DbConnection conn = manager.GetConnection())
            {
                if (conn == null)
                    throw new InvalidOperationException("could not connect to " + Env("TORLATRA_MYSQL_HOST") + ": " + manager.LastErrorMessage);
            }
            return manager;
        }

        public void Dispose()
        {
            Db.DropDatabase(Name);
        }
    }
}
