using RenneLorSQLServerPlugIn;
using Solvofen.Shared;
using Xunit;

namespace TorlaTra.Tests.SqlServer
{
    /// <summary>
    /// The plug-in's PlugInImpl and CreateConnectionUserControl can't be loaded here (their members name WPF
    /// types), and a failed connection ends in ShowMessage.ShowError, whose body names MessageBox: so the
    /// connection-string and connection jobs can't run on this machine. The SQL the plug-in writes without a
    /// connection comes from its SqlServerDbManager, which PlugInImpl forwards to.
    /// </summary>
    public class SqlServerPlugInTests
    {
        private static SqlServerDbManager CreateDbManager()
        {
            ConnectionParamsType cp = new ConnectionParamsType(DataSourceEnumType.MicrosoftSqlServer);
            cp.ServerName = "db1";
            cp.InitialCatalog = "Northwind";
            return new SqlServerDbManager(cp);
        }

        [Fact]
        public void SqlPrototypesNeedNoConnection()
        {
            SqlServerDbManager dbManager = CreateDbManager();

            Assert.Equal("SELECT <Column Names> FROM <Table Name>", dbManager.GetSQLPrototype(SQLType.SELECT, "Northwind", "dbo", "Orders"));
            Assert.Equal("DROP INDEX <Index Name> ON <Table Name>", dbManager.GetSQLPrototype(SQLType.DROP_INDEX, "Northwind", "dbo", "Orders"));
            Assert.Equal("DELETE <Table Name> WHERE <Condition>", dbManager.GetSQLPrototype(SQLType.DELETE, "Northwind", "dbo", "Orders"));
        }

        [Fact]
        public void NamesAreQuotedWithBracketsFromCatalogToTable()
        {
            SqlServerDbManager dbManager = CreateDbManager();

            Assert.Equal("[Northwind].[dbo].[Orders]", dbManager.GetFullyQualifiedTableName("Northwind", "dbo", "Orders"));
        }
    }
}
