/*
 * Checks the Access plug-in as the host loads it through HostPlugIns.Create: decoding saved
 * connection strings and building new ones, SQL text generation, name quoting and splitting, and
 * capability flags. Tests that need a database manager call WithManager, which writes an
 * AccessDbManager into PlugInImpl's private dbManager field by reflection, so the SQL jobs run on
 * a manager that never opened a file. The xUnit collection "GlobalData" keeps these tests from
 * running in parallel with other tests that change the same global state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using RenneLorAccessPlugIn;
using Solvofen.Shared;
using TorlaTra.DataObjects;
using TorlaTra.Public;
using Xunit;

namespace TorlaTra.Tests.Access
{
    /// <summary>
    /// The Access plug-in (004), loaded the way the host loads it (PlugInDOType.CreateImplementation), one
    /// test a job that runs without the Access engine: the OLE DB provider only works on Windows, so
    /// EstablishConnection can only fail here, and the SQL jobs run on a manager that was never connected.
    /// </summary>
    [Collection("GlobalData")]
    public class AccessPlugInTests
    {
        /// <summary>
        /// Saved form with provider, file and password keys; the display form expected from it is
        /// the same string without the password key and its value.
        /// </summary>
        private const string SAVED = @"Provider=Microsoft.ACE.OLEDB.12.0;Data Source=C:\Data\shop.accdb;Jet OLEDB:Database Password=s3cret;";

        public AccessPlugInTests()
        {
            // xUnit creates a new class instance for each test, so the flag is set again before
            // every test.
            GlobalData.RunningUnitTests = true;
        }

        private static PlugInInterface CreatePlugIn()
        {
            return HostPlugIns.Create("RenneLorAccessPlugIn");
        }

        /// <summary>
        /// The plug-in with a manager on the decoded saved string, as EstablishConnection leaves it once the
        /// file opens; the manager is never asked for a connection.
        /// </summary>
        private static PlugInInterface WithManager()
        {
            PlugInInterface plugIn = CreatePlugIn();
            AccessDbManager manager = new AccessDbManager(plugIn.DecodeConnectionString(SAVED));
            // GetField returns null if dbManager is renamed in PlugInImpl, and every test built on
            // WithManager then fails with a NullReferenceException.
            typeof(PlugInImpl).GetField("dbManager", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(plugIn, manager);
            return plugIn;
        }

        [Fact]
        public void DecodeConnectionStringReadsFileAndPassword()
        {
            PlugInInterface plugIn = CreatePlugIn();

            ConnectionParamsType cp = plugIn.DecodeConnectionString(SAVED);
            Assert.Equal(DataSourceEnumType.MicrosoftAccess, cp.DataSourceType);
            Assert.Equal(@"C:\Data\shop.accdb", cp.FilePath);
            Assert.Equal("s3cret", cp.Password);
            Assert.Equal(SAVED, cp.ConnectionString);
            // Only the password key and its value are dropped; the provider and file keys stay in
            // the same order.
            Assert.Equal(@"Provider=Microsoft.ACE.OLEDB.12.0;Data Source=C:\Data\shop.accdb;", cp.ConnectionStringForDisplay);

            // the older keys: Path= for the file, Pwd= for the password
            cp = plugIn.DecodeConnectionString(@"Path=D:\old.mdb;Pwd=abc");
            Assert.Equal(@"D:\old.mdb", cp.FilePath);
            Assert.Equal("abc", cp.Password);

            // a password with ';' is read back whole and written quoted again
            string quoted = SAVED.Replace("s3cret", "\"pa;ss\"");
            // Round trip: the quoted value decodes whole and is encoded back to exactly the same
            // text.
            Assert.Equal(quoted, plugIn.DecodeConnectionString(quoted).ConnectionString);
        }

        [Fact]
        public void ConnectionStringIsBuiltFromConnectionParams()
        {
            ConnectionParamsType cp = new ConnectionParamsType(DataSourceEnumType.MicrosoftAccess);
            // The expected string shows the spaces around the path trimmed; with false the .xlsx
            // path still gets the Access form with the password key.
            cp.FilePath = @" C:\Data\prices.xlsx ";
            cp.Password = "pw";

            Assert.Equal(@"Provider=Microsoft.ACE.OLEDB.12.0;Data Source=C:\Data\prices.xlsx;Jet OLEDB:Database Password=pw;",
                PlugInImpl.GetConnectionString(cp, false));

            cp.FilePath = @"C:\Data\prices.xlsx";
            // The one-argument call expects the Excel form for an .xlsx file: Extended
            // Properties=Excel 8.0 and no password key, even though a password is still set.
            Assert.Equal(@"Provider=Microsoft.ACE.OLEDB.12.0;Data Source=C:\Data\prices.xlsx;Extended Properties=Excel 8.0;",
                PlugInImpl.GetConnectionString(cp));

            cp.Password = "";
            // An empty password leaves the password key out entirely rather than writing it with
            // an empty value.
            Assert.DoesNotContain("Password", PlugInImpl.GetConnectionString(cp, false));
        }

        [Fact]
        public void EstablishConnectionFailsWhereOleDbIsNotSupported()
        {
            PlugInInterface plugIn = CreatePlugIn();
            ConnectionParamsType cp = plugIn.DecodeConnectionString(@"Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + Path.Combine(Path.GetTempPath(), "none.accdb") + ";");
            cp.ConnectionGuid = Guid.NewGuid().ToString();

            // System.Data.OleDb throws PlatformNotSupportedException off Windows; GetConnection takes it as
            // a failed open, so no manager is kept
            Assert.False(plugIn.EstablishConnection(cp));
            // A failed open keeps no manager, so DbManager stays null.
            Assert.Null(((PlugInImpl)plugIn).DbManager);

            // what the manager reports after its three tries
            AccessDbManager manager = new AccessDbManager(cp);
            Assert.Null(manager.GetConnection());
            // LastErrorMessage carries the text of the exception thrown by the unsupported
            // provider.
            Assert.Contains("not supported", manager.LastErrorMessage);
        }

        [Fact]
        public void SQLPrototypesUseDeleteFromAndBrackets()
        {
            PlugInInterface plugIn = WithManager();
            // The "T" passed to each call appears in none of the expected results; every prototype
            // names this constant table.
            string table = Solvofen.Shared.NonUIConstants.AUTOTEXT_TABLE_NAME;

            Assert.Equal("DELETE FROM " + table + " WHERE <Condition>", plugIn.GetSQLPrototype(SQLType.DELETE, null, null, "T"));
            Assert.Equal("DELETE FROM " + table, plugIn.GetSQLPrototype(SQLType.DELETE_ALL, null, null, "T"));
            Assert.Equal("DROP TABLE " + table, plugIn.GetSQLPrototype(SQLType.DROP_TABLE, null, null, "T"));
            Assert.StartsWith("SELECT ", plugIn.GetSQLPrototype(SQLType.SELECT, null, null, "T"));
            Assert.StartsWith("INSERT INTO " + table, plugIn.GetSQLPrototype(SQLType.INSERT, null, null, "T"));
            Assert.StartsWith("ALTER TABLE " + table + " ADD CONSTRAINT ", plugIn.GetSQLPrototype(SQLType.ADD_PRIMARY_KEY, null, null, "T"));
        }

        [Fact]
        public void GenerateCreateTableSQLWritesSizesIdentityAndDefaults()
        {
            PlugInInterface plugIn = WithManager();

            // the provider's DataTypes collection, which the manager keeps after its first read
            DataTable dataTypes = new DataTable();
            dataTypes.Columns.Add("TypeName", typeof(string));
            dataTypes.Columns.Add("CreateParameters", typeof(string));
            dataTypes.Rows.Add("VarChar", "max length");
            dataTypes.Rows.Add("Decimal", "precision,scale");
            dataTypes.Rows.Add("Long", DBNull.Value);
            // Setting the private dataTypes field skips the manager's first read from the
            // provider.
            typeof(AccessDbManager).GetField("dataTypes", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(((PlugInImpl)plugIn).DbManager, dataTypes);

            // Id is marked as identity, so it becomes AUTOINCREMENT with no type name; "varchar"
            // matches the row "VarChar" despite the different case and gets (50); Price gets
            // (18,2); Qty has size 4, but Long takes no parameters, so no size is written.
            TableDefinitionType tableDef = new TableDefinitionType(null, null, "Orders", new List<ColumnDefinitionType>
            {
                new ColumnDefinitionType("Id", "Long", 0, 0, false, null, true),
                new ColumnDefinitionType("Name", "varchar", 50, 0, true, "'none'", false),
                new ColumnDefinitionType("Price", "Decimal", 18, 2, false, null, false),
                new ColumnDefinitionType("Qty", "Long", 4, 0, true, null, false),
            });

            string nl = Environment.NewLine;
            // Layout: a leading newline, one tab-indented line per column, commas between columns,
            // and the closing parenthesis plus newline after the last one.
            Assert.Equal(nl + "CREATE TABLE [Orders] (" + nl +
                "\t[Id] AUTOINCREMENT NOT NULL," + nl +
                "\t[Name] varchar(50) NULL DEFAULT 'none'," + nl +
                "\t[Price] Decimal(18,2) NOT NULL," + nl +
                "\t[Qty] Long NULL)" + nl, plugIn.GenerateCreateTableSQL(tableDef));
        }

        [Fact]
        public void SelectForMaxRowsAndQuoting()
        {
            PlugInInterface plugIn = WithManager();

            // The row limit is written as TOP n directly after SELECT.
            Assert.Equal("SELECT TOP 100 * FROM [Orders]", plugIn.GetSelectSQLForMaxRows("[Orders]", 100));

            // an Access file has no catalog or schema: both are dropped from qualified names
            Assert.Equal("[Orders]", plugIn.GetFullyQualifiedTableName("db", "dbo", "Orders"));
            Assert.Equal(string.Empty, plugIn.GetFullyQualifiedCatalogName("db", "dbo"));
            // A single bracketed name splits into null catalog, null schema and the bare table
            // name; a two-part name is not split and yields null.
            Assert.Equal(new string[] { null, null, "Orders" }, plugIn.GetTableSegments("[Orders]"));
            Assert.Null(plugIn.GetTableSegments("[db].[Orders]"));
            Assert.Equal("[", plugIn.GetColumnNamePrefix());
            Assert.Equal("]", plugIn.GetSchemaSeparatorSuffix());
            Assert.Equal("@p", plugIn.GetSQLParameterMarker());
            Assert.True(plugIn.AppendSQLParameterPosition());
            // Each column becomes "name = @p" plus its 1-based position, and the conditions are
            // joined with AND.
            Assert.Equal("SELECT * FROM [Orders] WHERE Id = @p1 AND Name = @p2", plugIn.GetSelectSQL(null, null, "Orders", new[] { "Id", "Name" }));
        }

        [Fact]
        public void CreateIndexSQLAddsPrimaryKeyAsConstraint()
        {
            PlugInInterface plugIn = WithManager();
            // The index is built with bracket quotes, which the expected SQL shows around both the
            // table name and the constraint name.
            IndexDO pk = new IndexDO("[", "]") { TableName = "Orders", IndexName = "PK_Orders", IsPrimary = true };
            pk.AddIndexField(new IndexField { ColumnName = "Id", OrdinalPosition = 1 });

            // A primary index is written as ALTER TABLE ... ADD CONSTRAINT ... PRIMARY KEY rather
            // than as a CREATE INDEX statement.
            Assert.Equal("ALTER TABLE [Orders] ADD CONSTRAINT [PK_Orders] PRIMARY KEY ([Id])", plugIn.GetCreateIndexSQL(pk));
        }

        [Fact]
        public void CapabilitiesOfferPasswordRepairAndCompact()
        {
            PlugInInterface plugIn = WithManager();

            Assert.True(plugIn.HasCapability(DataSourceCapability.SupportsChangeDatabasePassword));
            Assert.True(plugIn.HasCapability(DataSourceCapability.SupportsRepairDatabase));
            Assert.True(plugIn.HasCapability(DataSourceCapability.SupportsCompactDatabase));
            // Without catalog support, both the catalog and the schema name lists come back null.
            Assert.False(plugIn.HasCapability(DataSourceCapability.SupportsCatalogs));
            Assert.Null(plugIn.GetCatalogNames());
            Assert.Null(plugIn.GetSchemaNames(null));
        }
    }
}
