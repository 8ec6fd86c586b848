using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Solvofen.Shared;
using RenneLorFirebirdPlugIn;
using TorlaTra.Public;
using Xunit;

namespace TorlaTra.Tests.Firebird
{
    /// <summary>
    /// The Firebird plug-in (007) against the Firebird server, one test a job, through FirebirdDbManager
    /// (what the plug-in's PlugInImpl forwards each job to). Each test has a database
    /// file of its own. Firebird keeps unquoted names in upper case; the plug-in quotes names, so the
    /// tests use upper-case names.
    /// </summary>
    public class FirebirdPlugInTests : IDisposable
    {
        private readonly FirebirdTestDatabase db = new FirebirdTestDatabase();
        private FirebirdDbManager P { get { return db.Db; } }

        public void Dispose()
        {
            db.Dispose();
        }

        private void CreateItems()
        {
            P.ExecuteSQL("CREATE TABLE ITEMS (ID INTEGER NOT NULL PRIMARY KEY, NAME VARCHAR(20) NOT NULL, QTY INTEGER)");
            P.ExecuteSQL("CREATE INDEX IX_ITEMS_NAME ON ITEMS (NAME)");
            P.ExecuteSQL("INSERT INTO ITEMS VALUES (1, 'bolt', 5)");
            P.ExecuteSQL("INSERT INTO ITEMS VALUES (2, 'nut', 7)");
            P.ExecuteSQL("INSERT INTO ITEMS VALUES (3, 'washer', 9)");
        }

        private long Count(string table)
        {
            return Convert.ToInt64(((DataTable)P.ExecuteSelectSQL("SELECT COUNT(*) FROM " + table, null)).Rows[0][0]);
        }

        [Fact]
        public void J13_NewDatabaseFileIsCreatedAndOpened()
        {
            Assert.True(File.Exists(db.FilePath));
            Assert.Empty(P.GetTablesEx(null, null));
            // creating a database from the tree is not offered by this plug-in
            Assert.False(P.HasCapability(DataSourceCapability.SupportsCreateDatabase));
        }

        [Fact]
        public void J11_MetaDataCollections()
        {
            CreateItems();
            Assert.Contains(P.GetMetaDataCollections().Rows.Cast<DataRow>(), r => "Tables".Equals(r["CollectionName"]));
            Assert.True(P.GetRestrictions().Rows.Count > 0);
            Assert.NotEmpty(P.GetDataSourceInformation().Rows);
            Assert.Contains(P.GetDataTypesEx(), t => t.TypeName.Equals("varchar", StringComparison.OrdinalIgnoreCase));
            Assert.True(P.GetReservedWords().Rows.Count > 0);
            Assert.Contains(P.GetCollection(CollectionIdEnumType.Tables).Rows.Cast<DataRow>(), r => "ITEMS".Equals(r["TABLE_NAME"]));
            Assert.Contains(P.GetCollection(CollectionIdEnumType.Indexes).Rows.Cast<DataRow>(), r => "IX_ITEMS_NAME".Equals(r["INDEX_NAME"]));
        }

        [Fact]
        public void J12_TablesViewsProceduresTriggers()
        {
            CreateItems();
            P.ExecuteSQL("CREATE VIEW V_ITEMS AS SELECT NAME FROM ITEMS");
            P.ExecuteSQL("CREATE PROCEDURE P_ITEMS RETURNS (N INTEGER) AS BEGIN SELECT COUNT(*) FROM ITEMS INTO :N; SUSPEND; END");
            P.ExecuteSQL("CREATE TRIGGER T_ITEMS FOR ITEMS BEFORE INSERT AS BEGIN IF (NEW.QTY IS NULL) THEN NEW.QTY = 0; END");

            Assert.Equal(new[] { "ITEMS" }, P.GetTablesEx(null, null).Select(t => t.TableName));
            Assert.Equal(3, P.GetTablesEx(null, null).Single().NumberOfRows);
            Assert.Contains(P.GetViews(null, null).Rows.Cast<DataRow>(), r => "V_ITEMS".Equals(r["VIEW_NAME"]));
            Assert.Contains(P.GetStoredProcedures(null, null).Rows.Cast<DataRow>(), r => "P_ITEMS".Equals(r["PROCEDURE_NAME"]));
            Assert.Contains(P.GetTriggers(null, null).Rows.Cast<DataRow>(), r => "T_ITEMS".Equals(r["TRIGGER_NAME"]));
        }

        [Fact]
        public void J6_J22_ExecuteSqlBrowseWithRowLimitAndGridEdits()
        {
            CreateItems();
            string fqtn = P.GetFullyQualifiedTableName(null, null, "ITEMS");
            Assert.Equal("\"ITEMS\"", fqtn);

            SQLStatementType browse = new SQLStatementType("SELECT * FROM " + fqtn);
            browse.MaxRecordsToFetch = 2;
            DataTable grid = P.ExecuteSQL(browse);
            Assert.Equal(2, grid.Rows.Count);

            DataRow row = grid.Rows[0];
            object[] original = row.ItemArray;
            row["QTY"] = 50;
            P.UpdateRowInTable(null, null, "ITEMS", row, original);
            Assert.Equal(50, Convert.ToInt32(((DataTable)P.ExecuteSelectSQL("SELECT QTY FROM ITEMS WHERE ID = 1", null)).Rows[0][0]));

            DataRow added = grid.NewRow();
            added["ID"] = 4;
            added["NAME"] = "screw";
            added["QTY"] = 3;
            grid.Rows.Add(added);
            P.AddRowToTable(null, null, "ITEMS", added);
            Assert.Equal(4, Count("ITEMS"));

            grid.AcceptChanges();
            DataRow toDelete = grid.Rows[1];
            toDelete.Delete();
            P.DeleteRowFromTable(null, null, "ITEMS", toDelete);
            Assert.Equal(3, Count("ITEMS"));
            Assert.Empty(((DataTable)P.ExecuteSelectSQL("SELECT * FROM ITEMS WHERE ID = 2", null)).Rows);
        }

        [Fact]
        public void J10_TransactionsCommitAndRollBack()
        {
            CreateItems();
            P.StartTransaction();
            P.ExecuteSQL("INSERT INTO ITEMS VALUES (10, 'gone', 1)");
            P.EndTransaction(false);
            Assert.Equal(3, Count("ITEMS"));

            P.StartTransaction();
            P.ExecuteSQL("INSERT INTO ITEMS VALUES (11, 'kept', 1)");
            P.EndTransaction(true);
            Assert.Equal(4, Count("ITEMS"));
        }

        [Fact]
        public void J21_SqlPrototypes()
        {
            CreateItems();
            Assert.Equal("DELETE FROM <Table Name> WHERE <Condition>", P.GetSQLPrototype(SQLType.DELETE, null, null, "ITEMS"));
            Assert.Equal("DELETE FROM <Table Name>", P.GetSQLPrototype(SQLType.TRUNCATE_TABLE, null, null, "ITEMS"));
            Assert.Equal("ALTER TABLE <Table Name> DROP <Column Name>", P.GetSQLPrototype(SQLType.DROP_COLUMN, null, null, "ITEMS"));
            Assert.Equal("DROP INDEX <Index Name>", P.GetSQLPrototype(SQLType.DROP_INDEX, null, null, "ITEMS"));
            Assert.Contains("\"NAME\" VARCHAR(20) NOT NULL", P.GetSQLPrototype(SQLType.CREATE_TABLE, null, null, "ITEMS"));
        }

        [Fact]
        public void J23_CreateAndEditTableFromDefinition()
        {
            TableDefinitionType def = new TableDefinitionType(null, null, "PARTS", new List<ColumnDefinitionType>
            {
                new ColumnDefinitionType("ID", "INTEGER", 0, 0, false, null, false),
                new ColumnDefinitionType("LABEL", "VARCHAR", 30, 0, true, null, false),
            });
            P.CreateTable(def);
            Assert.True(P.DoesTableExist(null, null, "PARTS"));

            TableDefinitionType read = P.GetTableDefinition(null, null, "PARTS");
            Assert.Equal(new[] { "ID", "LABEL" }, read.ColumnDefinitions.Select(c => c.ColumnName));
            Assert.False(read.ColumnDefinitions[0].IsNullable);
            Assert.Equal(30, read.ColumnDefinitions[1].MaxSize);

            read.ColumnDefinitions.RemoveAt(1);
            read.AddColumn(new ColumnDefinitionType("WEIGHT", "INTEGER", 0, 0, true, null, false));
            P.EditTable(read);
            Assert.Equal(new[] { "ID", "WEIGHT" }, P.GetTableDefinition(null, null, "PARTS").ColumnDefinitions.Select(c => c.ColumnName));
        }

        [Fact]
        public void J24_ColumnsIndexesAndPrimaryKey()
        {
            CreateItems();
            List<ListOfColumnsDOType> columns = P.GetTableColumnsEx(null, null, "ITEMS");
            Assert.Equal(new[] { "ID", "NAME", "QTY" }, columns.Select(c => c.ColumnName));
            Assert.True(columns[0].IsPrimaryKey);
            Assert.False(columns[1].IsNullable);

            Assert.Equal("\"ID\"", P.GetPrimaryKeys(null, null, "ITEMS").IndexFields);
            List<IndexDO> indexes = P.GetIndexesEx(null, null, "ITEMS", null);
            Assert.Contains(indexes, i => i.IsPrimary && i.IndexFields == "\"ID\"");
            Assert.Contains(indexes, i => i.IndexName == "IX_ITEMS_NAME" && i.IndexFields == "\"NAME\"");
        }

        [Fact]
        public void J25_TruncateDropAndTheAllTablesVariants()
        {
            CreateItems();
            P.TruncateTable(null, null, "ITEMS");
            Assert.Equal(0, Count("ITEMS"));
            Assert.True(P.DropTable(null, null, "ITEMS"));
            Assert.False(P.DoesTableExist(null, null, "ITEMS"));

            CreateItems();
            P.ExecuteSQL("CREATE TABLE OTHER (N INTEGER)");
            P.ExecuteSQL("INSERT INTO OTHER VALUES (1)");
            P.TruncateAllTables(null, null);
            Assert.Equal(0, Count("ITEMS") + Count("OTHER"));
            P.DropAllTables(null, null);
            Assert.Empty(P.GetTablesEx(null, null));
        }

        [Fact]
        public void J29_TablesByColumnName()
        {
            CreateItems();
            P.ExecuteSQL("CREATE TABLE ORDERS (ID INTEGER, ITEM_NAME VARCHAR(20))");
            Assert.Equal(new[] { "ITEMS" }, P.GetTablesByColumnName(null, null, "NAME", false, true).Select(c => c.TableName));
            Assert.Equal(new[] { "ITEMS", "ORDERS" }, P.GetTablesByColumnName(null, null, "NAME", true, false).Select(c => c.TableName).OrderBy(t => t));
        }

        [Fact]
        public void J37_Views()
        {
            CreateItems();
            ViewDOType view = new ViewDOType { ViewName = "V_NAMES", ViewSQL = "SELECT NAME FROM ITEMS" };
            P.CreateView(view);
            Assert.Equal(3, ((DataTable)P.ExecuteSelectSQL("SELECT * FROM V_NAMES", null)).Rows.Count);

            view.ViewSQL = "SELECT NAME FROM ITEMS WHERE QTY > 6";
            P.EditView(view);
            Assert.Contains("QTY > 6", P.GetViewsEx(null, null, "V_NAMES").Single().ViewSQL);
            Assert.Contains(P.GetViewColumns(null, null, "V_NAMES", null).Rows.Cast<DataRow>(), r => "NAME".Equals(r["COLUMN_NAME"]));

            P.RenameView(view, "V_SOME");
            Assert.Equal(new[] { "V_SOME" }, P.GetViewsEx(null, null, null).Select(v => v.ViewName));
            P.DropView(view);
            Assert.Empty(P.GetViewsEx(null, null, null));
        }

        [Fact]
        public void Errors_BadSqlAndMissingTable()
        {
            Assert.ThrowsAny<Exception>(() => P.ExecuteSQL("SELEC nothing"));
            Assert.False(P.DoesTableExist(null, null, "NO_SUCH_TABLE"));
            Assert.ThrowsAny<Exception>(() => P.ExecuteSelectSQL("SELECT * FROM NO_SUCH_TABLE", null));
            Assert.ThrowsAny<Exception>(() => P.GetTableDefinition(null, null, "NO_SUCH_TABLE"));
        }
    }

    public class FirebirdConnectionTests
    {
        [Fact]
        public void Errors_WrongPasswordAndMissingFileAreRefused()
        {
            string missing = Path.Combine(FirebirdTestDatabase.Env("TORLATRA_FB_DIR"), "missing.fdb");
            foreach (ConnectionParamsType cp in new[] {
                FirebirdTestDatabase.Params(missing, "wrong-password"), FirebirdTestDatabase.Params(missing, FirebirdTestDatabase.Env("TORLATRA_FB_PASSWORD")) })
            {
                FirebirdDbManager manager = new FirebirdDbManager(cp);
                // GetConnection tries three times, then shows LastErrorMessage in an error box: WPF, which
                // can't load here, so the box shows up as PresentationFramework missing.
                Exception shown = Record.Exception(() => manager.GetConnection());
                Assert.Contains("PresentationFramework", shown.Message);
                Assert.NotEmpty(manager.LastErrorMessage);
            }
        }
    }
}
