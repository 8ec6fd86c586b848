using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using RenneLorSQLServerPlugIn;
using Solvofen.Shared;
using TorlaTra.Public;
using Xunit;

namespace TorlaTra.Tests.SqlServer
{
    public class SqlServerPlugInTests
    {
        // As PlugInDOType.CreateImplementation does: the plug-in assembly from its file, its class by name.
        private static PlugInImpl CreatePlugIn()
        {
            Assembly assembly = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "RenneLorSQLServerPlugIn.dll"));
            return (PlugInImpl)(PlugInInterface)assembly.CreateInstance("RenneLorSQLServerPlugIn.PlugInImpl");
        }

        [Fact]
        public void DecodeConnectionStringSplitsServerAndInstanceAndRebuildsTheString()
        {
            ConnectionParamsType cp = CreatePlugIn().DecodeConnectionString(@"Server=(local)\SQLEXPRESS;Initial Catalog=Northwind;User ID=sa;Password=pw;");

            Assert.Equal("(local)", cp.ServerName);
            Assert.Equal("SQLEXPRESS", cp.InstanceName);
            Assert.Equal("Northwind", cp.InitialCatalog);
            Assert.Equal("sa", cp.LoginId);
            Assert.Equal("pw", cp.Password);
            Assert.False(cp.IsNTAuthentication);
            Assert.Equal(@"Data Source=(local)\SQLEXPRESS;Initial Catalog=Northwind;User ID=sa;Password=pw;", cp.ConnectionString);
            Assert.Equal(@"Data Source=(local)\SQLEXPRESS;Initial Catalog=Northwind;User ID=sa;", cp.ConnectionStringForDisplay);
        }

        [Fact]
        public void IntegratedSecurityWritesNeitherUserNorPassword()
        {
            ConnectionParamsType cp = CreatePlugIn().DecodeConnectionString("Data Source=db1;Integrated Security=True;Password=unused");

            Assert.True(cp.IsNTAuthentication);
            Assert.Equal("Data Source=db1;Integrated Security=True", cp.ConnectionString);
            Assert.Equal("Data Source=db1;Integrated Security=True", cp.ConnectionStringForDisplay);
        }

        [Fact]
        public void EstablishConnectionFailsWhereNothingListens()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            PlugInImpl plugIn = CreatePlugIn();
            ConnectionParamsType cp = plugIn.DecodeConnectionString("Server=127.0.0.1," + port + ";User ID=sa;Password=pw;");

            Assert.False(plugIn.EstablishConnection(cp));
            Assert.Null(plugIn.DbManager);
        }

        [Fact]
        public void SelectForMaxRowsUsesTop()
        {
            Assert.Equal("SELECT TOP(100) * FROM [dbo].[Orders]", CreatePlugIn().GetSelectSQLForMaxRows("[dbo].[Orders]", 100));
        }

        [Fact]
        public void SqlPrototypesAndQuotedNamesNeedNoConnection()
        {
            PlugInImpl plugIn = CreatePlugIn();
            plugIn.DbManager = new SqlServerDbManager(plugIn.DecodeConnectionString("Server=db1;Initial Catalog=Northwind;User ID=sa;Password=pw;"));

            Assert.Equal("[Northwind].[dbo].[Orders]", plugIn.GetFullyQualifiedTableName("Northwind", "dbo", "Orders"));
            Assert.Equal("DROP INDEX <Index Name> ON <Table Name>", plugIn.GetSQLPrototype(SQLType.DROP_INDEX, "Northwind", "dbo", "Orders"));
            Assert.Equal("DELETE <Table Name> WHERE <Condition>", plugIn.GetSQLPrototype(SQLType.DELETE, "Northwind", "dbo", "Orders"));
            Assert.Equal("SELECT <Column Names> FROM <Table Name>", plugIn.GetSQLPrototype(SQLType.SELECT, "Northwind", "dbo", "Orders"));
        }
    }
}
