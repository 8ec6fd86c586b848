using RenneLorOraclePlugIn;
using Solvofen.Shared;
using Xunit;

namespace TorlaTra.Tests.Oracle
{
    /// <summary>
    /// The plug-in's PlugInImpl and CreateConnectionUserControl can't be loaded here (their members name WPF
    /// types), and a failed connection ends in ShowMessage.ShowError, whose body names MessageBox: so the
    /// connection-string and connection jobs can't run on this machine. The SQL the plug-in writes without a
    /// connection comes from its OracleDbManager, which PlugInImpl forwards to.
    /// </summary>
    public class OraclePlugInTests
    {
        private static OracleDbManager CreateDbManager()
        {
            ConnectionParamsType cp = new ConnectionParamsType(DataSourceEnumType.Oracle);
            cp.ServerName = "dbhost";
            cp.InstanceName = "ORCL";
            return new OracleDbManager(cp);
        }

        [Fact]
        public void SqlPrototypesUseOraclesOwnAddColumnAndDropIndex()
        {
            OracleDbManager dbManager = CreateDbManager();

            Assert.Equal("ALTER TABLE <Table Name> ADD <Column Name> <Data Type> <NULL|NOT NULL>",
                dbManager.GetSQLPrototype(SQLType.ADD_COLUMN, null, "HR", "EMP"));
            Assert.Equal("DROP INDEX <Index Name>", dbManager.GetSQLPrototype(SQLType.DROP_INDEX, null, "HR", "EMP"));
            Assert.Equal("DELETE <Table Name> WHERE <Condition>", dbManager.GetSQLPrototype(SQLType.DELETE, null, "HR", "EMP"));
        }

        [Fact]
        public void NamesAreQuotedWithDoubleQuotesAndTheCatalogIsLeftOut()
        {
            OracleDbManager dbManager = CreateDbManager();

            Assert.Equal("\"HR\".\"EMP\"", dbManager.GetFullyQualifiedTableName("ORCL", "HR", "EMP"));
        }
    }
}
