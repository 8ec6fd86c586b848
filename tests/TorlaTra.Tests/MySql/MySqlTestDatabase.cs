using System;
using System.IO;
using Solvofen.Shared;
using TorlaTra.DataObjects;
using TorlaTra.Public;

namespace TorlaTra.Tests.MySql
{
    /// <summary>
    /// A database of its own on the MariaDB server that .ci/servers.sh starts (TORLATRA_MYSQL_*), and the
    /// MySQL plug-in connected to it the way the host opens a saved connection: the plug-in created by
    /// PlugInDOType.CreateImplementation, then DecodeConnectionString and EstablishConnection.
    /// </summary>
    internal sealed class MySqlTestDatabase : IDisposable
    {
        internal readonly string Name = "tt_" + Guid.NewGuid().ToString("N").Substring(0, 12);
        internal readonly PlugInInterface PlugIn;

        internal MySqlTestDatabase()
        {
            PlugInInterface server = Connect(null, Env("TORLATRA_MYSQL_PASSWORD"));
            server.ExecuteSQL("CREATE DATABASE `" + Name + "`");
            PlugIn = Connect(Name, Env("TORLATRA_MYSQL_PASSWORD"));
        }

        internal static string Env(string name)
        {
            string value = Environment.GetEnvironmentVariable(name);
            if (string.IsNullOrEmpty(value))
                throw new InvalidOperationException(name + " is not set: run the tests through .ci/run, which starts MariaDB (.ci/servers.sh)");
            return value;
        }

        internal static PlugInInterface CreatePlugIn()
        {
            PlugInDOType plugInDO = new PlugInDOType();
            plugInDO.PlugInNameAndPath = Path.Combine(AppContext.BaseDirectory, "RenneLorMySqlPlugIn.dll");
            plugInDO.ClassName = "RenneLorMySqlPlugIn.PlugInImpl";
            return plugInDO.CreateImplementation();
        }

        internal static ConnectionParamsType Decode(PlugInInterface plugIn, string database, string password)
        {
            string saved = "Server=" + Env("TORLATRA_MYSQL_HOST") + ";Port=" + Env("TORLATRA_MYSQL_PORT") + ";database=" + database +
                ";user id=" + Env("TORLATRA_MYSQL_USER") + ";Password=" + password + ";";
            ConnectionParamsType cp = plugIn.DecodeConnectionString(saved);
            cp.ConnectionGuid = Guid.NewGuid().ToString();
            cp.Title = "MariaDB test";
            return cp;
        }

        internal static PlugInInterface Connect(string database, string password)
        {
            PlugInInterface plugIn = CreatePlugIn();
            if (!plugIn.EstablishConnection(Decode(plugIn, database, password)))
                throw new InvalidOperationException("the MySQL plug-in could not connect to " + Env("TORLATRA_MYSQL_HOST"));
            return plugIn;
        }

        public void Dispose()
        {
            PlugIn.DropDatabase(Name);
        }
    }
}
