/*
 * Drives the Firebird plug-in through its PlugInInterface, and each test works on a database file
 * of its own that the db field holds and Dispose releases. Most tests begin with Open, which seeds
 * ITEMS with a name index and three rows. Each test then covers one area: errors, metadata,
 * browsing with grid edits, transactions, SQL prototypes, table and view definitions, or
 * truncating and dropping. Results are read back with plain SELECTs through the Count and Rows
 * helpers. Tests in the GlobalData collection do not run in parallel with one another.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Solvofen.Shared;
using TorlaTra.DataObjects;
using TorlaTra.Public;
using Xunit;

namespace TorlaTra.Tests.Firebird
{
    /// <summary>
    /// The Firebird plug-in (007) against the Firebird server, one test a job, through its PlugInImpl loaded
    /// and connected the way the host does it. Each test has a database file of its own. Firebird keeps
    /// unquoted names in upper case; the plug-in quotes names, so the tests use upper-case names.
    /// </summary>
    [Collection("GlobalData")]
    public class FirebirdPlugInTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so every test gets a fresh
        /// FirebirdTestDatabase and its own file.
        /// </summary>
        private readonly FirebirdTestDatabase db = new FirebirdTestDatabase();

        /// <summary>
        /// xUnit calls this after each test, which ends the life of the database made by the field
        /// initializer.
        /// </summary>
        public void Dispose()
        {
            db.Dispose();
        }

        /// <summary>A connected plug-in on the new file holding ITEMS (ID key, NAME, QTY) with three rows.</summary>
        private PlugInInterface Open()
        {
            PlugInInterface p = db.Connect();
            p.ExecuteSQL("CREATE TABLE ITEMS (ID INTEGER NOT NULL PRIMARY KEY, NAME VARCHAR(20) NOT NULL, QTY INTEGER)");
            p.ExecuteSQL("CREATE INDEX IX_ITEMS_NAME ON ITEMS (NAME)");
            // Later assertions depend on these exact seeds, IDs 1 to 3 with QTY 5, 7 and 9. For
            // example, QTY > 5 picks nut and washer.
            p.ExecuteSQL("INSERT INTO ITEMS VALUES (1, 'bolt', 5)");
            p.ExecuteSQL("INSERT INTO ITEMS VALUES (2, 'nut', 7)");
            p.ExecuteSQL("INSERT INTO ITEMS VALUES (3, 'washer', 9)");
            return p;
        }

        /// <summary>
        /// COUNT(*) comes back in the provider's own numeric type, and Convert.ToInt64 lets callers
        /// compare it with a plain number. The table name is appended unquoted, so Firebird
        /// upper-cases it.
        /// </summary>
        private static long Count(PlugInInterface p, string table = "ITEMS")
        {
            return Convert.ToInt64(((DataTable)p.ExecuteSelectSQL("SELECT COUNT(*) FROM " + table, null)).Rows[0][0]);
        }

        /// <summary>
        /// Joins the cells of each row with spaces and the rows with '|'. For example, rows (1,
        /// bolt) and (3, washer) give "1 bolt|3 washer". A DBNull cell renders as nothing.
        /// </summary>
        private static string Rows(PlugInInterface p, string sql)
        {
            return string.Join("|", ((DataTable)p.ExecuteSelectSQL(sql, null)).Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray)));
        }

        [Fact]
        public void Errors_WrongPasswordOrPathIsRefused()
        {
            // The display form of a live connection must not contain the password taken from the
            // environment.
            Assert.DoesNotContain(FirebirdTestDatabase.Env("TORLATRA_FB_PASSWORD"), db.Connect().GetConnectionStringForDisplay());
            bool connected;
            // The test expects these calls to return with connected set to false, not to throw.
            FirebirdTestDatabase.Connect(FirebirdTestDatabase.Params(db.FilePath, "wrong-password").ConnectionString, out connected);
            Assert.False(connected);
            string missing = Path.Combine(FirebirdTestDatabase.Env("TORLATRA_FB_DIR"), "missing.fdb");
            FirebirdTestDatabase.Connect(FirebirdTestDatabase.Params(missing, FirebirdTestDatabase.Env("TORLATRA_FB_PASSWORD")).ConnectionString, out connected);
            Assert.False(connected);
            // a password with ';', saved as the connection dialog saves it, is read back whole
            Assert.Equal("pa;ss", HostPlugIns.Create("RenneLorFirebirdPlugIn").DecodeConnectionString(FirebirdTestDatabase.Params(db.FilePath, "pa;ss").ConnectionString).Password);
        }

        [Fact]
        public void Errors_DatabaseThatCanNoLongerBeReachedListsNothing()
        {
            // A second database separate from db, so disposing it here leaves db for Dispose. The
            // plug-in connected while the file was there, and after gone is disposed GetTablesEx
            // must return null, not throw.
            FirebirdTestDatabase gone = new FirebirdTestDatabase();
            PlugInInterface p = gone.Connect();
            gone.Dispose();
            Assert.Null(p.GetTablesEx(null, null));
        }

        [Fact]
        public void Errors_BadSqlAndMissingTableAreReported()
        {
            PlugInInterface p = Open();
            // ExecuteQuery returns null and puts the error in QueryData.ErrorMessage. ExecuteSQL,
            // by contrast, throws.
            QueryData qd = new QueryData { SqlStatement = "SELEC nothing" };
            Assert.Null(p.ExecuteQuery(qd));
            Assert.NotEmpty(qd.ErrorMessage);
            qd = new QueryData { SqlStatement = "SELECT * FROM NO_SUCH_TABLE" };
            Assert.Null(p.ExecuteQuery(qd));
            // The error message for a missing table names that table.
            Assert.Contains("NO_SUCH_TABLE", qd.ErrorMessage);
            Assert.ThrowsAny<Exception>(() => p.ExecuteSQL("DELETE FROM NO_SUCH_TABLE"));
            Assert.False(p.DoesTableExist(null, null, "NO_SUCH_TABLE"));
            Assert.True(p.DoesTableExist(null, null, "ITEMS"));
        }

        [Fact]
        public void MetaDataCollections()
        {
            PlugInInterface p = Open();
            Assert.Contains(p.GetMetaDataCollections().Rows.Cast<DataRow>(), r => "Tables".Equals(r["CollectionName"]));
            Assert.NotEmpty(p.GetRestrictions().Rows);
            Assert.NotEmpty(p.GetDataSourceInformation().Rows);
            Assert.Contains(p.GetDataTypesEx(), t => t.TypeName.Equals("varchar", StringComparison.OrdinalIgnoreCase));
            Assert.NotEmpty(p.GetReservedWords().Rows);
            // GetCollection shows the objects Open made, both the table and its index.
            Assert.Contains(p.GetCollection(CollectionIdEnumType.Tables).Rows.Cast<DataRow>(), r => "ITEMS".Equals(r["TABLE_NAME"]));
            Assert.Contains(p.GetCollection(CollectionIdEnumType.Indexes).Rows.Cast<DataRow>(), r => "IX_ITEMS_NAME".Equals(r["INDEX_NAME"]));
        }

        [Fact]
        public void TablesViewsProceduresTriggers()
        {
            PlugInInterface p = Open();
            p.ExecuteSQL("CREATE VIEW V_ITEMS AS SELECT NAME FROM ITEMS");
            p.ExecuteSQL("CREATE PROCEDURE P_ITEMS RETURNS (N INTEGER) AS BEGIN SELECT COUNT(*) FROM ITEMS INTO :N; SUSPEND; END");
            p.ExecuteSQL("CREATE TRIGGER T_ITEMS FOR ITEMS BEFORE INSERT AS BEGIN IF (NEW.QTY IS NULL) THEN NEW.QTY = 0; END");

            // No catalogs or schemas are listed, and that is why every call here passes null for
            // both.
            Assert.Null(p.GetCatalogNames());
            Assert.Null(p.GetSchemas(null));
            // Rows[0] can only be ITEMS: the view is not a table, as the Single check next shows.
            Assert.Equal("ITEMS", p.GetTables(null, null).Rows[0]["TABLE_NAME"]);
            ListOfTablesDOType table = Assert.Single(p.GetTablesEx(null, null));
            // Three rows from Open and three columns (ID, NAME, QTY).
            Assert.Equal(3, table.NumberOfRows);
            Assert.Equal(3, table.NumberOfColumns);
            Assert.Contains(p.GetViews(null, null).Rows.Cast<DataRow>(), r => "V_ITEMS".Equals(r["VIEW_NAME"]));
            Assert.Contains(p.GetStoredProcedures(null, null).Rows.Cast<DataRow>(), r => "P_ITEMS".Equals(r["PROCEDURE_NAME"]));
            Assert.Contains(p.GetTriggers(null, null).Rows.Cast<DataRow>(), r => "T_ITEMS".Equals(r["TRIGGER_NAME"]));
            Assert.Null(p.GetUsers(null, null));
        }

        [Fact]
        public void NewDatabaseFileIsCreatedAndOpened()
        {
            // made by the plug-in's create path in FirebirdTestDatabase; database operations from the tree are not offered
            Assert.True(File.Exists(db.FilePath));
            PlugInInterface p = db.Connect();
            // An empty list, not null as in the unreachable case. The file exists, but it has no
            // tables.
            Assert.Empty(p.GetTablesEx(null, null));
            Assert.False(p.HasCapability(DataSourceCapability.SupportsCreateDatabase));
            // DropDatabase returns false and does nothing, which matches the missing capability.
            Assert.False(p.DropDatabase("x"));
            Assert.False(p.HasCapability(DataSourceCapability.SupportsBackupRestoreDatabase));
        }

        [Fact]
        public void SqlRunsAndBrowsedRowsAreEditedInsertedAndDeleted()
        {
            PlugInInterface p = Open();
            // QTY > 5 over the seeds 5, 7 and 9 keeps IDs 2 and 3, already ordered by ID.
            DataTable result = p.ExecuteQuery(new QueryData { SqlStatement = "SELECT NAME FROM ITEMS WHERE QTY > 5 ORDER BY ID" });
            Assert.Equal(new object[] { "nut", "washer" }, result.Rows.Cast<DataRow>().Select(r => r[0]));
            // This overload of ExecuteSQL returns the affected row count, here only ID 1.
            Assert.Equal(1, p.ExecuteSQL("UPDATE ITEMS SET QTY = 6 WHERE ID = 1"));

            string fqtn = p.GetFullyQualifiedTableName(null, null, "ITEMS");
            // Two ways to cap the fetch: a row limit written into the SQL, and MaxRecordsToFetch
            // on the statement. Each yields 2 of the 3 rows.
            Assert.Equal(2, p.ExecuteSQL(new SQLStatementType(p.GetSelectSQLForMaxRows(fqtn, 2))).Rows.Count);
            SolvofenDataTable grid = p.ExecuteSQL(new SQLStatementType("SELECT * FROM " + fqtn) { MaxRecordsToFetch = 2 });
            Assert.Equal(2, grid.Rows.Count);
            Assert.True(grid.CanAddRows && grid.CanEditRows && grid.CanDeleteRows);

            DataRow row = grid.Rows[0];
            // ItemArray returns a new array, so this keeps the pre-edit values (1, bolt, 6).
            // UpdateRowInTable needs them alongside the changed row.
            object[] original = row.ItemArray;
            row["NAME"] = "changed";
            p.UpdateRowInTable(null, null, "ITEMS", row, original);

            DataRow added = grid.NewRow();
            // Values go in column order ID, NAME, QTY, and the ID is given explicitly.
            added.ItemArray = new object[] { 4, "screw", 3 };
            grid.Rows.Add(added);
            p.AddRowToTable(null, null, "ITEMS", added);

            // Marks every grid row Unchanged first. Delete then flags nut as Deleted but keeps it
            // at index 1, where the next call still finds it.
            grid.AcceptChanges();
            grid.Rows[1].Delete();
            p.DeleteRowFromTable(null, null, "ITEMS", grid.Rows[1]);

            // ID 1 renamed, ID 2 deleted, ID 3 untouched, ID 4 added.
            Assert.Equal("1 changed|3 washer|4 screw", Rows(p, "SELECT ID, NAME FROM ITEMS ORDER BY ID"));
        }

        [Fact]
        public void TransactionsCommitAndRollBack()
        {
            PlugInInterface p = Open();
            p.StartTransaction();
            p.ExecuteSQL("DELETE FROM ITEMS");
            p.RollbackTransaction();
            // The rollback restores all three seeded rows.
            Assert.Equal(3, Count(p));

            p.StartTransaction();
            p.ExecuteSQL("DELETE FROM ITEMS WHERE ID = 1");
            // Count runs on the same plug-in inside the open transaction, so it already sees the
            // uncommitted delete.
            Assert.Equal(2, Count(p));
            p.CommitTransaction();
            Assert.Equal(2, Count(p));
        }

        [Fact]
        public void SqlPrototypes()
        {
            PlugInInterface p = Open();
            Assert.Equal("DELETE FROM <Table Name> WHERE <Condition>", p.GetSQLPrototype(SQLType.DELETE, null, null, "ITEMS"));
            // The truncate prototype is a DELETE with no WHERE clause.
            Assert.Equal("DELETE FROM <Table Name>", p.GetSQLPrototype(SQLType.TRUNCATE_TABLE, null, null, "ITEMS"));
            Assert.StartsWith("ALTER TABLE ", p.GetSQLPrototype(SQLType.ADD_COLUMN, null, null, "ITEMS"));
            Assert.Equal("DROP INDEX <Index Name>", p.GetSQLPrototype(SQLType.DROP_INDEX, null, null, "ITEMS"));
            // The CREATE TABLE prototype is runnable DDL for ITEMS as it stands. Dropping ITEMS
            // and running it brings back all three columns.
            string create = p.GetSQLPrototype(SQLType.CREATE_TABLE, null, null, "ITEMS");
            Assert.Contains("CREATE TABLE \"ITEMS\"", create);
            p.DropTable(null, null, "ITEMS");
            p.ExecuteSQL(create);
            Assert.Equal(3, p.GetTableColumnsEx(null, null, "ITEMS").Count);
        }

        [Fact]
        public void TableIsCreatedFromDefinitionAndEdited()
        {
            PlugInInterface p = Open();
            // CODE is NOT NULL with no default. PRICE is decimal(10,2) defaulting to 0, which the
            // CODE-only insert depends on.
            TableDefinitionType def = new TableDefinitionType(null, null, "PARTS", new List<ColumnDefinitionType>
            {
                new ColumnDefinitionType("CODE", "varchar", 10, 0, false, null, false),
                new ColumnDefinitionType("PRICE", "decimal", 10, 2, false, "0", false),
            });
            p.CreateTable(def);
            p.ExecuteSQL("INSERT INTO PARTS (CODE) VALUES ('x')");
            Assert.Equal("x 0", Rows(p, "SELECT CODE, PRICE FROM PARTS"));

            TableDefinitionType read = p.GetTableDefinition(null, null, "PARTS");
            Assert.Equal(new[] { "CODE", "PRICE" }, read.ColumnDefinitions.Select(c => c.ColumnName));
            Assert.False(read.ColumnDefinitions[0].IsNullable);
            // MaxSize holds the varchar length for CODE and the decimal precision for PRICE, 10
            // for both.
            Assert.Equal(10, read.ColumnDefinitions[0].MaxSize);
            Assert.Equal(10, read.ColumnDefinitions[1].MaxSize);

            read.ColumnDefinitions.RemoveAt(1);
            // EditTable works from the changed definition: PRICE is removed, and NOTE is added
            // with a quoted SQL default and a description.
            read.ColumnDefinitions.Add(new ColumnDefinitionType("NOTE", "varchar", 20, 0, true, "'n/a'", false) { Description = "a note" });
            p.EditTable(read);
            p.ExecuteSQL("INSERT INTO PARTS (CODE) VALUES ('y')");
            // x existed before NOTE was added and shows nothing. y was inserted after the edit and
            // gets the default.
            Assert.Equal("x |y n/a", Rows(p, "SELECT * FROM PARTS ORDER BY CODE"));
            TableDefinitionType edited = p.GetTableDefinition(null, null, "PARTS");
            // Index 1 is NOTE, since only CODE precedes it after the edit.
            Assert.Equal("a note", edited.ColumnDefinitions[1].Description);

            // a length-only change is applied; a change the server refuses is reported
            edited.ColumnDefinitions[0].MaxSize = 30;
            p.EditTable(edited);
            Assert.Equal(30, p.GetTableDefinition(null, null, "PARTS").ColumnDefinitions[0].MaxSize);
            edited.ColumnDefinitions[0].DataTypeName = "integer";
            // Turning a varchar into integer makes EditTable throw.
            Assert.ThrowsAny<Exception>(() => p.EditTable(edited));
        }

        [Fact]
        public void ColumnsIndexesAndPrimaryKey()
        {
            PlugInInterface p = Open();
            List<ListOfColumnsDOType> columns = p.GetTableColumnsEx(null, null, "ITEMS");
            Assert.Equal(new[] { "ID", "NAME", "QTY" }, columns.Select(c => c.ColumnName));
            Assert.True(columns[0].IsPrimaryKey);
            Assert.False(columns[1].IsNullable);
            p.ExecuteSQL("ALTER TABLE ITEMS ADD MAKER_ID INTEGER");
            // The lower-case filter id returns both ID and MAKER_ID. So the match ignores case and
            // does not need the whole name.
            Assert.Equal(new[] { "ID", "MAKER_ID" }, p.GetTableColumnsEx(null, null, "ITEMS", "id").Select(c => c.ColumnName));

            // IndexFields holds the column names already quoted.
            Assert.Equal("\"ID\"", p.GetPrimaryKeys(null, null, "ITEMS").IndexFields);
            List<IndexDO> indexes = p.GetIndexesEx(null, null, "ITEMS");
            Assert.Contains(indexes, i => i.IsPrimary && i.IndexFields == "\"ID\"");
            IndexDO byName = indexes.Single(i => i.IndexName == "IX_ITEMS_NAME");
            Assert.Equal("\"NAME\"", byName.IndexFields);

            p.ExecuteSQL("DROP INDEX IX_ITEMS_NAME");
            // The SQL generated from the IndexDO that was read recreates the dropped index under
            // the same name.
            p.ExecuteSQL(p.GetCreateIndexSQL(byName));
            Assert.Contains(p.GetIndexesEx(null, null, "ITEMS"), i => i.IndexName == "IX_ITEMS_NAME");
        }

        [Fact]
        public void TablesAreTruncatedAndDropped()
        {
            PlugInInterface p = Open();
            p.ExecuteSQL("CREATE TABLE OTHER (N INTEGER)");
            p.ExecuteSQL("INSERT INTO OTHER VALUES (1)");

            p.TruncateTable(null, null, "ITEMS");
            Assert.Equal(0, Count(p));
            // RenameTable returns false and leaves ITEMS alone, since the drop below still finds
            // it.
            Assert.False(p.RenameTable(null, null, "ITEMS", "ITEMS2"));
            Assert.True(p.DropTable(null, null, "ITEMS"));
            Assert.False(p.DoesTableExist(null, null, "ITEMS"));
            // Dropping a missing table throws rather than returning false.
            Assert.ThrowsAny<Exception>(() => p.DropTable(null, null, "NO_SUCH_TABLE"));

            // The truncate-all now covers one table with a row (OTHER) and one empty table
            // (THIRD).
            p.ExecuteSQL("CREATE TABLE THIRD (N INTEGER)");
            p.TruncateAllTables(null, null);
            Assert.Equal(0, Count(p, "OTHER"));
            p.DropAllTables(null, null);
            Assert.Empty(p.GetTablesEx(null, null));
        }

        [Fact]
        public void TablesAreFoundByColumnName()
        {
            PlugInInterface p = Open();
            p.ExecuteSQL("CREATE TABLE ORDERS (ORDER_ID INTEGER, ITEM_NAME VARCHAR(20))");
            // The three cases show how the flags work. With both false, the text must start the
            // column name. The first flag lets it appear anywhere, and the second asks for the
            // whole name. Case is ignored in every case.
            Assert.Equal(new[] { "ITEMS.NAME", "ORDERS.ITEM_NAME" }, Found(p.GetTablesByColumnName(null, null, "name", true, false)));
            Assert.Equal(new[] { "ITEMS.NAME" }, Found(p.GetTablesByColumnName(null, null, "na", false, false)));
            Assert.Equal(new[] { "ORDERS.ORDER_ID" }, Found(p.GetTablesByColumnName(null, null, "order_id", false, true)));
        }

        private static string[] Found(List<ListOfColumnsDOType> columns)
        {
            // the system tables (RDB$..., MON$...) are searched too
            return columns.Where(c => !c.TableName.Contains("$")).Select(c => c.TableName + "." + c.ColumnName).OrderBy(s => s).ToArray();
        }

        [Fact]
        public void ViewsAreCreatedEditedRenamedAndDropped()
        {
            PlugInInterface p = Open();
            ViewDOType view = new ViewDOType { ViewName = "V_NAMES", ViewSQL = "SELECT NAME FROM ITEMS" };
            p.CreateView(view);
            // All three ITEMS rows show through the view.
            Assert.Equal(3, ((DataTable)p.ExecuteSelectSQL("SELECT * FROM V_NAMES", null)).Rows.Count);

            view.ViewSQL = "SELECT NAME, QTY FROM ITEMS WHERE QTY > 6";
            p.EditView(view);
            Assert.Contains("QTY > 6", p.GetViewsEx(null, null, "V_NAMES").Single().ViewSQL);
            // Counts the view's columns, NAME and QTY, not its rows.
            Assert.Equal(2, p.GetViewColumns(null, null, "V_NAMES").Rows.Count);

            // RenameView takes the view object plus the new name.
            p.RenameView(view, "V_SOME");
            Assert.Equal("V_SOME", Assert.Single(p.GetViewsEx(null, null)).ViewName);
            Assert.Equal(2, ((DataTable)p.ExecuteSelectSQL("SELECT * FROM V_SOME", null)).Rows.Count);
            // The same object is passed after the rename and the list ends up empty, so the drop
            // reaches V_SOME. A second drop then throws.
            p.DropView(view);
            Assert.Empty(p.GetViewsEx(null, null));
            Assert.ThrowsAny<Exception>(() => p.DropView(view));
        }
    }
}
