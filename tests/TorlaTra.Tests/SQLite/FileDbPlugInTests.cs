/*
 * Runs the same plug-in jobs against a SQLite file database, with the plug-in named by assembly in
 * the derived class's constructor. Each test gets a fresh temporary folder; Open makes a file
 * there with table T holding three rows, and the test then drives the plug-in's public calls
 * against it. Connect builds the saved connection string that HostPlugIns turns into a connected
 * plug-in. Dispose empties the SQLite connection pools before deleting the folder, so no open
 * handle keeps a file in it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Solvofen.Shared;
using TorlaTra.DataObjects;
using TorlaTra.Public;
using Xunit;

namespace TorlaTra.Tests.SQLite
{
    /// <summary>
    /// The jobs of the two plug-ins that keep their databases in SQLite files through System.Data.SQLite: the
    /// SQLite plug-in (010) and the Berkeley DB plug-in (005). Each derived class runs every test against its
    /// plug-in, loaded the way the host loads it and connected the way MainWindow.OpenConnection connects.
    /// </summary>
    [Collection("GlobalData")]
    public abstract class FileDbPlugInTests : IDisposable
    {

        /// <summary>
        /// Assembly name of the plug-in under test, passed to HostPlugIns on every connect and
        /// create.
        /// </summary>
        private readonly string assemblyName;
        /// <summary>
        /// A new GUID per instance gives each test its own folder, since xUnit builds a new
        /// instance for each test.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "tt-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// GlobalData.RunningUnitTests is static state shared by every test class; the GlobalData
        /// collection keeps those classes from running in parallel.
        /// </summary>
        protected FileDbPlugInTests(string assemblyName)
        {
            this.assemblyName = assemblyName;
            Directory.CreateDirectory(dir);
            GlobalData.RunningUnitTests = true;
        }

        public void Dispose()
        {
            // Pooled connections are closed first so their open files do not stop the folder from
            // being deleted. An IOException on delete is swallowed so cleanup cannot fail a test.
            System.Data.SQLite.SQLiteConnection.ClearAllPools();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        private string DbPath(string name) { return Path.Combine(dir, name); }

        /// <summary>PlugInDOType.CreateImplementation, DecodeConnectionString of the saved string, EstablishConnection.</summary>
        private PlugInInterface Connect(string path, string password, out bool connected)
        {
            // For example, path "/tmp/d/a.db" with password "pw" gives "Data
            // Source=/tmp/d/a.db;Password=pw;". A null password leaves out the Password part.
            string saved = "Data Source=" + path + ";" + (password == null ? "" : "Password=" + password + ";");
            return HostPlugIns.Connect(assemblyName, saved, out connected);
        }

        /// <summary>A connected plug-in on a new file holding table T (Id key, Name) with three rows.</summary>
        private PlugInInterface Open(string password = null, string file = "a.db")
        {
            bool connected;
            PlugInInterface plugIn = Connect(DbPath(file), password, out connected);
            Assert.True(connected);
            // Later tests depend on this shape: three columns, rows 1 to 3 with names a, b, c and
            // quantities 10, 20, 30.
            plugIn.ExecuteSQL("CREATE TABLE T (Id INTEGER PRIMARY KEY, Name VARCHAR(20) NOT NULL, Qty INT)");
            plugIn.ExecuteSQL("INSERT INTO T (Id, Name, Qty) VALUES (1, 'a', 10), (2, 'b', 20), (3, 'c', 30)");
            return plugIn;
        }

        private static long Count(PlugInInterface plugIn, string table = "T")
        {
            // COUNT(*) comes back as a single cell, which is converted to long for the
            // comparisons.
            return Convert.ToInt64(((DataTable)plugIn.ExecuteSelectSQL("SELECT COUNT(*) FROM " + table, null)).Rows[0][0]);
        }

        [Fact]
        public void ConnectsWithOrWithoutPasswordAndRefusesWrongPasswordOrPath()
        {
            Open(null, "plain.db");
            PlugInInterface secured = Open("s3cret", "secret.db");
            Assert.Equal(3, Count(secured));
            // The display string must not show the password.
            Assert.DoesNotContain("s3cret", secured.GetConnectionStringForDisplay());

            bool connected;
            PlugInInterface again = Connect(DbPath("secret.db"), "s3cret", out connected);
            Assert.True(connected);
            Assert.Equal(3, Count(again));

            // A wrong password, a missing password and a path in a folder that does not exist each
            // leave connected false.
            Connect(DbPath("secret.db"), "wrong", out connected);
            Assert.False(connected);
            Connect(DbPath("secret.db"), null, out connected);
            Assert.False(connected);
            Connect(Path.Combine(dir, "no-such-dir", "x.db"), null, out connected);
            Assert.False(connected);

            // a password with ';' is read back whole and written as System.Data.SQLite reads it
            Assert.Equal("pa;ss", HostPlugIns.Create(assemblyName).DecodeConnectionString("Data Source=x.db;Password=\"pa;ss\";").Password);
            // The quoted form is accepted as the password when a new file is created.
            Open("\"pa;ss\"", "semi.db");
        }

        [Fact]
        public void MetadataCollectionsAreRead()
        {
            PlugInInterface plugIn = Open();
            Assert.NotEmpty(plugIn.GetMetaDataCollections().Rows);
            Assert.NotEmpty(plugIn.GetDataSourceInformation().Rows);
            Assert.NotEmpty(plugIn.GetReservedWords().Rows);
            Assert.Null(plugIn.GetRestrictions());
            Assert.Contains(plugIn.GetDataTypesEx(), t => t.TypeName.Equals("varchar", StringComparison.OrdinalIgnoreCase));
            // Only T is listed because Open creates no other table or view.
            Assert.Single(plugIn.GetCollection(CollectionIdEnumType.Tables).Rows);
        }

        [Fact]
        public void FileThatCanNoLongerBeOpenedListsNothing()
        {
            PlugInInterface plugIn = Open();
            System.Data.SQLite.SQLiteConnection.ClearAllPools();
            File.WriteAllText(DbPath("a.db"), new string('x', 4096));
            // Both listings return null rather than throwing once the file no longer holds a
            // database.
            Assert.Null(plugIn.GetTablesEx(null, null));
            Assert.Null(plugIn.GetCatalogNames());
        }

        [Fact]
        public void CatalogsTablesViewsAndTriggersAreListed()
        {
            PlugInInterface plugIn = Open();
            plugIn.ExecuteSQL("CREATE VIEW V AS SELECT Name FROM T");
            plugIn.ExecuteSQL("CREATE TRIGGER TR AFTER INSERT ON T BEGIN UPDATE T SET Qty = 0 WHERE Id = NEW.Id; END");

            Assert.Contains("main", plugIn.GetCatalogNames());
            // SQLite has no schemas, so both schema calls give null.
            Assert.Null(plugIn.GetSchemas("main"));
            Assert.Null(plugIn.GetSchemaNames("main"));
            Assert.Equal("T", plugIn.GetTables(null, null).Rows[0]["TABLE_NAME"]);
            ListOfTablesDOType table = Assert.Single(plugIn.GetTablesEx(null, null));
            Assert.Equal(3, table.NumberOfRows);
            // The three columns are Id, Name and Qty.
            Assert.Equal(3, table.NumberOfColumns);
            Assert.Equal("V", plugIn.GetViews(null, null).Rows[0]["TABLE_NAME"]);
            Assert.Equal("TR", plugIn.GetTriggers(null, null).Rows[0]["TRIGGER_NAME"]);
            // Stored procedures and users do not exist in SQLite, so these lists are null.
            Assert.Null(plugIn.GetStoredProcedures(null, null));
            Assert.Null(plugIn.GetUsers(null, null));
            // The engine has one database a file; the plug-in offers no create/drop/rename
            Assert.False(plugIn.HasCapability(DataSourceCapability.SupportsCreateDatabase));
            Assert.False(plugIn.DropDatabase("main"));
            Assert.False(plugIn.RenameDatabase("main", "other"));
        }

        [Fact]
        public void SqlRunsAndBadSqlOrMissingTableIsReported()
        {
            PlugInInterface plugIn = Open();
            QueryData qd = new QueryData { SqlStatement = "SELECT Name FROM T WHERE Qty > 10 ORDER BY Id" };
            DataTable result = plugIn.ExecuteQuery(qd);
            // Only Ids 2 and 3 have Qty above 10, giving "b" then "c" in Id order.
            Assert.Equal(new object[] { "b", "c" }, new[] { result.Rows[0][0], result.Rows[1][0] });

            // The returned number counts affected rows: one row has Id 1.
            Assert.Equal(1, plugIn.ExecuteSQL("UPDATE T SET Qty = 11 WHERE Id = 1"));

            qd = new QueryData { SqlStatement = "SELEC nonsense" };
            // A failed query returns null and leaves its error in the QueryData.
            Assert.Null(plugIn.ExecuteQuery(qd));
            Assert.NotEmpty(qd.ErrorMessage);
            qd = new QueryData { SqlStatement = "SELECT * FROM Missing" };
            Assert.Null(plugIn.ExecuteQuery(qd));
            Assert.Contains("Missing", qd.ErrorMessage);
            // a query that fails on its second row reports its own error
            qd = new QueryData { SqlStatement = "WITH R(X) AS (VALUES (1), (-9223372036854775807 - 1)) SELECT abs(X) FROM R" };
            Assert.Null(plugIn.ExecuteQuery(qd));
            Assert.Contains("overflow", qd.ErrorMessage);
            Assert.False(plugIn.DoesTableExist(null, null, "Missing"));
            Assert.True(plugIn.DoesTableExist(null, null, "T"));
        }

        [Fact]
        public void BrowsedTableIsCappedAndItsRowsAreEditedInsertedAndDeleted()
        {
            PlugInInterface plugIn = Open("pw");
            string fqtn = plugIn.GetFullyQualifiedTableName(null, null, "T");
            // MaxRecordsToFetch caps the browse at 2 of the 3 rows.
            SQLStatementType browse = new SQLStatementType("SELECT * FROM " + fqtn) { MaxRecordsToFetch = 2 };
            SolvofenDataTable grid = plugIn.ExecuteSQL(browse);
            Assert.Equal(2, grid.Rows.Count);
            Assert.True(grid.CanAddRows && grid.CanEditRows && grid.CanDeleteRows);

            DataRow row = grid.Rows[0];
            // The values before the edit are passed alongside the edited row.
            object[] original = row.ItemArray;
            row["Name"] = "changed";
            plugIn.UpdateRowInTable(null, null, "T", row, original);

            DataRow added = grid.NewRow();
            added.ItemArray = new object[] { 4, "d", 40 };
            grid.Rows.Add(added);
            plugIn.AddRowToTable(null, null, "T", added);

            // After AcceptChanges every row is Unchanged, so Delete only marks Rows[1] (Id 2) as
            // deleted and keeps it at that index for DeleteRowFromTable.
            grid.AcceptChanges();
            grid.Rows[1].Delete();
            plugIn.DeleteRowFromTable(null, null, "T", grid.Rows[1]);

            DataTable all = plugIn.ExecuteSelectSQL("SELECT Id, Name FROM T ORDER BY Id", null);
            // Row 1 was renamed and row 2 deleted. Row 3 was never fetched and is left alone. Row
            // 4 was added.
            Assert.Equal("1 changed|3 c|4 d", Rows(all));
        }

        /// <summary>
        /// Joins each row's values with spaces and the rows with '|', e.g. "1 changed|3 c".
        /// </summary>
        private static string Rows(DataTable table)
        {
            List<string> rows = new List<string>();
            foreach (DataRow row in table.Rows)
                rows.Add(string.Join(" ", row.ItemArray));
            return string.Join("|", rows);
        }

        [Fact]
        public void TransactionsCommitAndRollBack()
        {
            PlugInInterface plugIn = Open("pw");
            plugIn.StartTransaction();
            // An empty transaction is started and committed first, checking that a second
            // transaction can follow.
            plugIn.CommitTransaction();
            plugIn.StartTransaction();
            plugIn.ExecuteSQL("DELETE FROM T");
            // The rollback undoes the delete, so all three rows remain.
            plugIn.RollbackTransaction();
            Assert.Equal(3, Count(plugIn));

            plugIn.StartTransaction();
            plugIn.ExecuteSQL("DELETE FROM T WHERE Id = 1");
            // A read inside the open transaction must not block the commit, which keeps the delete
            // of row 1 and leaves 2 rows.
            plugIn.ExecuteSelectSQL("SELECT * FROM T", null);
            plugIn.CommitTransaction();
            Assert.Equal(2, Count(plugIn));
        }

        [Fact]
        public void SqlPrototypesAreGiven()
        {
            PlugInInterface plugIn = Open();
            Assert.StartsWith("SELECT ", plugIn.GetSQLPrototype(SQLType.SELECT, null, null, "T"));
            Assert.StartsWith("INSERT INTO ", plugIn.GetSQLPrototype(SQLType.INSERT, null, null, "T"));
            Assert.StartsWith("DELETE FROM ", plugIn.GetSQLPrototype(SQLType.DELETE, null, null, "T"));
            Assert.StartsWith("CREATE INDEX ", plugIn.GetSQLPrototype(SQLType.ADD_INDEX, null, null, "T"));
            string create = plugIn.GetSQLPrototype(SQLType.CREATE_TABLE, null, null, "T");
            Assert.Contains("CREATE TABLE [T]", create);
            // The CREATE TABLE prototype, run after T is dropped, rebuilds all three columns.
            plugIn.DropTable(null, null, "T");
            plugIn.ExecuteSQL(create);
            Assert.Equal(3, plugIn.GetTableColumnsEx(null, null, "T").Count);
        }

        [Fact]
        public void TableIsCreatedFromDefinitionAndEdited()
        {
            PlugInInterface plugIn = Open();
            TableDefinitionType def = new TableDefinitionType(null, null, "P", new List<ColumnDefinitionType>
            {
                new ColumnDefinitionType("Code", "varchar", 10, 0, false, null, false),
                new ColumnDefinitionType("Price", "decimal", 10, 2, true, "0", false),
            });
            IndexDO pk = new IndexDO("[", "]") { IndexName = "PK_P", IsPrimary = true };
            pk.AddIndexField(new IndexField { ColumnName = "Code", OrdinalPosition = 1 });
            def.Indexes = new List<IndexDO> { pk };
            // CreateTable returns the SQL it ran, including the named primary key built from the
            // IndexDO.
            Assert.Contains("CONSTRAINT [PK_P] PRIMARY KEY ([Code])", plugIn.CreateTable(def));
            plugIn.ExecuteSQL("INSERT INTO P (Code) VALUES ('x')");
            // Price is left out of the insert, so it takes its default "0".
            Assert.Equal(0m, Convert.ToDecimal(((DataTable)plugIn.ExecuteSelectSQL("SELECT Price FROM P", null)).Rows[0][0]));

            TableDefinitionType read = plugIn.GetTableDefinition(null, null, "P");
            Assert.Equal(new[] { "Code", "Price" }, read.ColumnDefinitions.ConvertAll(c => c.ColumnName).ToArray());
            read.ColumnDefinitions.Add(new ColumnDefinitionType("Note", "text", 0, 0, true, "'n/a'", false));
            // The added column's default 'n/a' fills the row that already exists.
            plugIn.EditTable(read);
            Assert.Equal("n/a", ((DataTable)plugIn.ExecuteSelectSQL("SELECT Note FROM P", null)).Rows[0][0]);
        }

        [Fact]
        public void ColumnsIndexesAndPrimaryKeyAreRead()
        {
            PlugInInterface plugIn = Open();
            // A two-column unique index, to check field order and quoting when it is read back.
            plugIn.ExecuteSQL("CREATE UNIQUE INDEX IX_Name ON T (Name, Qty)");
            List<ListOfColumnsDOType> columns = plugIn.GetTableColumnsEx(null, null, "T");
            Assert.Equal(new[] { "Id", "Name", "Qty" }, columns.ConvertAll(c => c.ColumnName).ToArray());
            Assert.True(columns[0].IsPrimaryKey);
            // Name was declared NOT NULL.
            Assert.False(columns[1].IsNullable);

            Assert.Equal("[Id]", plugIn.GetPrimaryKeys(null, null, "T").IndexFields);
            IndexDO unique = plugIn.GetIndexesEx(null, null, "T").Find(i => i.IndexName == "IX_Name");
            Assert.True(unique.IsUnique);
            Assert.Equal("[Name], [Qty]", unique.IndexFields);

            plugIn.ExecuteSQL("DROP INDEX IX_Name");
            // Recreating from the definition read back restores the index under the same name.
            plugIn.ExecuteSQL(plugIn.GetCreateIndexSQL(unique));
            Assert.Contains(plugIn.GetIndexesEx(null, null, "T"), i => i.IndexName == "IX_Name");
            // An unknown table gives null, not an empty list.
            Assert.Null(plugIn.GetTableColumnsEx(null, null, "Missing"));
        }

        [Fact]
        public void TablesAreTruncatedRenamedAndDropped()
        {
            PlugInInterface plugIn = Open();
            plugIn.ExecuteSQL("CREATE TABLE U (X INT)");
            plugIn.ExecuteSQL("INSERT INTO U VALUES (1)");

            plugIn.TruncateTable(null, null, "T");
            Assert.Equal(0, Count(plugIn));
            Assert.True(plugIn.RenameTable(null, null, "T", "T2"));
            Assert.True(plugIn.DoesTableExist(null, null, "T2"));
            Assert.True(plugIn.DropTable(null, null, "T2"));
            Assert.False(plugIn.DoesTableExist(null, null, "T2"));
            // Dropping a table that does not exist throws.
            Assert.ThrowsAny<Exception>(() => plugIn.DropTable(null, null, "Missing"));

            plugIn.ExecuteSQL("CREATE TABLE W (X INT)");
            // Clears every table, including U and W.
            plugIn.TruncateAllTables(null, null);
            Assert.Equal(0, Count(plugIn, "U"));
            plugIn.DropAllTables(null, null);
            // With no tables left, the listing is null, as it is for an unreadable file.
            Assert.Null(plugIn.GetTablesEx(null, null));
        }

        [Fact]
        public void TablesAreFoundByColumnName()
        {
            PlugInInterface plugIn = Open();
            plugIn.ExecuteSQL("CREATE TABLE Orders (OrderId INT, ProductName TEXT)");
            // "name" matches anywhere in a column name regardless of case. "na" with the first
            // flag false matches only the name that begins with it. "ORDERID" finds OrderId
            // regardless of case.
            Assert.Equal(new[] { "T.Name", "Orders.ProductName" }, Found(plugIn.GetTablesByColumnName(null, null, "name", true, false)));
            Assert.Equal(new[] { "T.Name" }, Found(plugIn.GetTablesByColumnName(null, null, "na", false, false)));
            Assert.Equal(new[] { "Orders.OrderId" }, Found(plugIn.GetTablesByColumnName(null, null, "ORDERID", false, true)));
        }

        /// <summary>
        /// Formats each match as "Table.Column".
        /// </summary>
        private static string[] Found(List<ListOfColumnsDOType> columns)
        {
            return columns.ConvertAll(c => c.TableName + "." + c.ColumnName).ToArray();
        }

        [Fact]
        public void ViewsAreCreatedEditedRenamedAndDropped()
        {
            PlugInInterface plugIn = Open();
            ViewDOType view = new ViewDOType { ViewName = "V1", ViewSQL = "SELECT Name FROM T WHERE Qty > 10" };
            plugIn.CreateView(view);
            // Only the rows with Qty above 10 (Ids 2 and 3) pass the view's filter.
            Assert.Equal(2, ((DataTable)plugIn.ExecuteSelectSQL("SELECT * FROM V1", null)).Rows.Count);
            Assert.Equal(view.ViewSQL, Assert.Single(plugIn.GetViewsEx(null, null)).ViewSQL);

            view.ViewSQL = "SELECT Name, Qty FROM T";
            plugIn.EditView(view);
            // A second view is created so the name filter on the next lines has something to
            // exclude.
            plugIn.ExecuteSQL("CREATE VIEW W AS SELECT Id FROM T");
            Assert.Equal(2, plugIn.GetViewColumns(null, null, "V1").Rows.Count);
            Assert.Equal("V1", Assert.Single(plugIn.GetViewsEx(null, null, "V1")).ViewName);
            // W is dropped so V2 can be checked as the only view after the rename.
            plugIn.ExecuteSQL("DROP VIEW W");
            plugIn.RenameView(view, "V2");
            Assert.Equal("V2", Assert.Single(plugIn.GetViewsEx(null, null)).ViewName);
            // The edited view has no filter and returns all three rows.
            Assert.Equal(3, ((DataTable)plugIn.ExecuteSelectSQL("SELECT * FROM V2", null)).Rows.Count);
            plugIn.DropView(view);
            Assert.Empty(plugIn.GetViewsEx(null, null));
            // Dropping the same view again throws.
            Assert.ThrowsAny<Exception>(() => plugIn.DropView(view));
        }
    }

    /// <summary>
    /// Runs every inherited test against the SQLite plug-in assembly.
    /// </summary>
    public class SQLitePlugInTests : FileDbPlugInTests
    {
        public SQLitePlugInTests() : base("RenneLorSQLitePlugIn") { }
    }
}
