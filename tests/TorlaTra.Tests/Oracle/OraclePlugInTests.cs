using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using RenneLorOraclePlugIn;
using Solvofen.Shared;
using TorlaTra.Public;
using Xunit;

namespace TorlaTra.Tests.Oracle
{
    public class OraclePlugInTests
    {
        private const string DESCRIPTOR =
            "Data Source=(DESCRIPTION=(ADDRESS=(PROTOCOL=TCP)(HOST=dbhost)(PORT=1522))(CONNECT_DATA=(SERVICE_NAME=ORCL)));";

        // As PlugInDOType.CreateImplementation does: the plug-in assembly from its file, its class by name.
        private static PlugInInterface CreatePlugIn()
        {
            Assembly assembly = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "RenneLorOraclePlugIn.dll"));
            return (PlugInInterface)assembly.CreateInstance("RenneLorOraclePlugIn.PlugInImpl");
        }

        [Fact]
        public void DecodeConnectionStringReadsTheDescriptorAndRebuildsTheSameString()
        {
            string connectionString = DESCRIPTOR + "User Id=scott;Password=tiger;DBA Privilege=SYSDBA;";

            ConnectionParamsType cp = CreatePlugIn().DecodeConnectionString(connectionString);

            Assert.Equal("dbhost", cp.ServerName);
            Assert.Equal("1522", cp.ServerPort);
            Assert.Equal("ORCL", cp.InstanceName);
            Assert.Equal("scott", cp.LoginId);
            Assert.Equal("tiger", cp.Password);
            Assert.Equal("SYSDBA", cp.DbaPrivilege);
            Assert.Equal(connectionString, cp.ConnectionString);
            Assert.Equal(DESCRIPTOR + "User Id=scott;DBA Privilege=SYSDBA;", cp.ConnectionStringForDisplay);
        }

        [Fact]
        public void ServerAndInstanceKeysBecomeADescriptorOnTheDefaultPort()
        {
            ConnectionParamsType cp = CreatePlugIn().DecodeConnectionString("Server=db1;Instance=XE;UserId=hr;Pwd=secret;");

            Assert.Equal("Data Source=(DESCRIPTION=(ADDRESS=(PROTOCOL=TCP)(HOST=db1)(PORT=1521))(CONNECT_DATA=(SERVICE_NAME=XE)));"
                + "User Id=hr;Password=secret;", cp.ConnectionString);
        }

        [Fact]
        public void EstablishConnectionFailsWhereNothingListens()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            PlugInInterface plugIn = CreatePlugIn();
            ConnectionParamsType cp = plugIn.DecodeConnectionString(
                "Data Source=(DESCRIPTION=(ADDRESS=(PROTOCOL=TCP)(HOST=127.0.0.1)(PORT=" + port + "))(CONNECT_DATA=(SERVICE_NAME=XE)));"
                + "User Id=hr;Password=secret;");

            Assert.False(plugIn.EstablishConnection(cp));
        }

        [Fact]
        public void SelectForMaxRowsLimitsByRownum()
        {
            Assert.Equal("SELECT * FROM \"HR\".\"EMP\" WHERE ROWNUM <= 100", CreatePlugIn().GetSelectSQLForMaxRows("\"HR\".\"EMP\"", 100));
        }

        [Fact]
        public void SqlPrototypesAndQuotedNamesNeedNoConnection()
        {
            OracleDbManager dbManager = new OracleDbManager(CreatePlugIn().DecodeConnectionString(DESCRIPTOR));

            Assert.Equal("ALTER TABLE <Table Name> ADD <Column Name> <Data Type> <NULL|NOT NULL>",
                dbManager.GetSQLPrototype(SQLType.ADD_COLUMN, null, "HR", "EMP"));
            Assert.Equal("DROP INDEX <Index Name>", dbManager.GetSQLPrototype(SQLType.DROP_INDEX, null, "HR", "EMP"));
            Assert.Equal("DELETE <Table Name> WHERE <Condition>", dbManager.GetSQLPrototype(SQLType.DELETE, null, "HR", "EMP"));
            // no catalogs in Oracle: the catalog is left out, schema and table are quoted
            Assert.Equal("\"HR\".\"EMP\"", dbManager.GetFullyQualifiedTableName("ORCL", "HR", "EMP"));
        }
    }
}
