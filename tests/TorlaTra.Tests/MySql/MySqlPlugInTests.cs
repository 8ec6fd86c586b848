using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Solvofen.Shared;
using RenneLorMySqlPlugIn;
using TorlaTra.Public;
using Xunit;

namespace TorlaTra.Tests.MySql
{
    /// <summary>
    /// The MySQL plug-in (008) against MariaDB, one test a job, through MySqlServerDbManager (what the
    /// plug-in's PlugInImpl forwards each job to). Each test has a database of its own.
    /// </summary>
    public class MySqlPlugInTests : IDisposable
    {
        private readonly MySqlTestDatabase db = new MySqlTestDatabase();
        private MySqlServerDbManager P { get { return db.Db; } }

        public void Dispose()
        {
            db.Dispose();
        }

        private void CreateItems()
        {
            P.ExecuteSQL("CREATE TABLE items (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(20) NOT NULL, qty INT NULL) COMMENT 'stock'");
            P.ExecuteSQL("CREATE INDEX ix_items_name ON items (name)");
            P.ExecuteSQL("INSERT INTO items (name, qty) VALUES ('bolt', 5), ('nut', 7), ('washer', 9)");
        }

        private long Count(string table)
        {
            return Convert.ToInt64(((DataTable)P.ExecuteSelectSQL("SELECT COUNT(*) FROM " + table, null)).Rows[0][0]);
        }

        [Fact]
        public void J11_MetaDataCollections()
        {
            CreateItems();
            Assert.Contains(P.GetMetaDataCollections().Rows.Cast<DataRow>(), r => "Tables".Equals(r["CollectionName"]));
            Assert.True(P.GetRestrictions().Rows.Count > 0);
            Assert.NotEmpty(P.GetDataSourceInformation().Rows);
            Assert.Contains(P.GetDataTypesEx(), t => t.TypeName.Equals("VARCHAR", StringComparison.OrdinalIgnoreCase));
            Assert.True(P.GetReservedWords().Rows.Count > 0);
            Assert.Contains(P.GetCollection(CollectionIdEnumType.Catalogs).Rows.Cast<DataRow>(), r => db.Name.Equals(r["DATABASE_NAME"]));
            Assert.Contains(P.GetCollection(CollectionIdEnumType.Tables).Rows.Cast<DataRow>(), r => "items".Equals(r["TABLE_NAME"]));
        }

        [Fact]
        public void J12_SchemasTablesViewsProceduresTriggers()
        {
            CreateItems();
            P.ExecuteSQL("CREATE VIEW v_items AS SELECT name FROM items");
            P.ExecuteSQL("CREATE PROCEDURE p_items() SELECT COUNT(*) FROM items");
            P.ExecuteSQL("CREATE TRIGGER t_items BEFORE INSERT ON items FOR EACH ROW SET NEW.qty = COALESCE(NEW.qty, 0)");

            Assert.Null(P.GetCatalogNames());
            Assert.Contains(db.Name, P.GetSchemaNames(null));
            Assert.Contains(P.GetTablesEx(null, db.Name, true, true), t => t.TableName == "items" && t.Description == "stock" && t.NumberOfColumns == 3);
            Assert.Contains(P.GetViews(null, db.Name).Rows.Cast<DataRow>(), r => "v_items".Equals(r["TABLE_NAME"]));
            Assert.Contains(P.GetStoredProcedures(null, db.Name).Rows.Cast<DataRow>(), r => "p_items".Equals(r["ROUTINE_NAME"]));
            Assert.Contains(P.GetTriggers(null, db.Name).Rows.Cast<DataRow>(), r => "t_items".Equals(r["TRIGGER_NAME"]));
            Assert.Equal(new[] { "HOST", "USERNAME" }, P.GetUsers(null, null).Columns.Cast<DataColumn>().Select(c => c.ColumnName));
        }

        [Fact]
        public void J13_CreateSwitchAndDropDatabase()
        {
            string other = db.Name + "_b";
            Assert.True(P.CreateDatabase(other));
            Assert.Contains(other, P.GetSchemaNames(null));

            // switching catalogs: later statements run in the chosen database
            P.SetCurrentSchemaName(other);
            Assert.Equal(other, ((DataTable)P.ExecuteSelectSQL("SELECT DATABASE()", null)).Rows[0][0]);

            Assert.True(P.DropDatabase(other));
            Assert.DoesNotContain(other, P.GetSchemaNames(null));
        }

        [Fact]
        public void J6_J22_ExecuteSqlBrowseWithRowLimitAndGridEdits()
        {
            CreateItems();
            string fqtn = P.GetFullyQualifiedTableName(null, db.Name, "items");
            Assert.Equal("`" + db.Name + "`.`items`", fqtn);

            SQLStatementType browse = new SQLStatementType("SELECT * FROM " + fqtn);
            browse.MaxRecordsToFetch = 2;
            DataTable grid = P.ExecuteSQL(browse);
            Assert.Equal(2, grid.Rows.Count);

            // edit a row as the grid does: original values, then the changed row
            DataRow row = grid.Rows[0];
            object[] original = row.ItemArray;
            row["qty"] = 50;
            P.UpdateRowInTable(null, db.Name, "items", row, original);
            Assert.Equal(50, Convert.ToInt32(((DataTable)P.ExecuteSelectSQL("SELECT qty FROM items WHERE name = 'bolt'", null)).Rows[0][0]));

            DataRow added = grid.NewRow();
            added["name"] = "screw";
            added["qty"] = 3;
            grid.Rows.Add(added);
            P.AddRowToTable(null, db.Name, "items", added);
            Assert.Equal(4, Count("items"));

            grid.AcceptChanges();
            DataRow toDelete = grid.Rows[1];
            toDelete.Delete();
            P.DeleteRowFromTable(null, db.Name, "items", toDelete);
            Assert.Equal(3, Count("items"));
            Assert.Empty(((DataTable)P.ExecuteSelectSQL("SELECT * FROM items WHERE name = 'nut'", null)).Rows);
        }

        [Fact]
        public void J10_TransactionsCommitAndRollBack()
        {
            CreateItems();
            P.StartTransaction();
            P.ExecuteSQL("INSERT INTO items (name) VALUES ('gone')");
            P.EndTransaction(false);
            Assert.Equal(3, Count("items"));

            P.StartTransaction();
            P.ExecuteSQL("INSERT INTO items (name) VALUES ('kept')");
            P.EndTransaction(true);
            Assert.Equal(4, Count("items"));
        }

        [Fact]
        public void J21_SqlPrototypes()
        {
            CreateItems();
            Assert.Equal("ALTER TABLE <Table Name> DROP PRIMARY KEY", P.GetSQLPrototype(SQLType.DROP_PRIMARY_KEY, null, db.Name, "items"));
            Assert.Equal("DELETE FROM <Table Name> WHERE <Condition>", P.GetSQLPrototype(SQLType.DELETE, null, db.Name, "items"));
            Assert.Contains("`name` VARCHAR(20) NOT NULL", P.GetSQLPrototype(SQLType.CREATE_TABLE, null, db.Name, "items"));
        }

        [Fact]
        public void J23_CreateAndEditTableFromDefinition()
        {
            TableDefinitionType def = new TableDefinitionType(null, db.Name, "parts", new List<ColumnDefinitionType>
            {
                new ColumnDefinitionType("id", "INT", 0, 0, false, null, true),
                new ColumnDefinitionType("label", "VARCHAR", 30, 0, true, null, false),
            });
            def.Description = "made by a test";
            P.CreateTable(def);
            Assert.True(P.DoesTableExist(null, db.Name, "parts"));

            TableDefinitionType read = P.GetTableDefinition(null, db.Name, "parts");
            Assert.Equal("made by a test", read.Description);
            Assert.Equal(new[] { "id", "label" }, read.ColumnDefinitions.Select(c => c.ColumnName));
            Assert.True(read.ColumnDefinitions[0].IsIdentity);
            Assert.Equal(30, read.ColumnDefinitions[1].MaxSize);

            read.ColumnDefinitions.RemoveAt(1);
            read.AddColumn(new ColumnDefinitionType("weight", "DECIMAL", 8, 2, true, null, false));
            P.EditTable(read);
            TableDefinitionType edited = P.GetTableDefinition(null, db.Name, "parts");
            Assert.Equal(new[] { "id", "weight" }, edited.ColumnDefinitions.Select(c => c.ColumnName));
            Assert.Equal(2, edited.ColumnDefinitions[1].DecimalDigits);
        }

        [Fact]
        public void J24_ColumnsIndexesAndPrimaryKey()
        {
            CreateItems();
            List<ListOfColumnsDOType> columns = P.GetTableColumnsEx(null, db.Name, "items");
            Assert.Equal(new[] { "id", "name", "qty" }, columns.Select(c => c.ColumnName));
            Assert.True(columns[0].IsPrimaryKey && columns[0].IsAutoIncrement);
            Assert.False(columns[1].IsNullable);

            IndexDO pk = P.GetPrimaryKeys(null, db.Name, "items");
            Assert.Equal("`id`", pk.IndexFields);
            List<IndexDO> indexes = P.GetIndexesEx(null, db.Name, "items");
            Assert.Contains(indexes, i => i.IsPrimary);
            Assert.Contains(indexes, i => i.IndexName == "ix_items_name" && i.IndexFields == "`name`");
        }

        [Fact]
        public void J25_TruncateRenameDropAndTheAllTablesVariants()
        {
            CreateItems();
            P.TruncateTable(null, db.Name, "items");
            Assert.Equal(0, Count("items"));
            Assert.True(P.RenameTable("items", "stock"));
            Assert.True(P.DoesTableExist(null, db.Name, "stock"));
            Assert.True(P.DropTable(null, db.Name, "stock"));
            Assert.False(P.DoesTableExist(null, db.Name, "stock"));

            CreateItems();
            P.ExecuteSQL("CREATE TABLE other (n INT)");
            P.ExecuteSQL("INSERT INTO other VALUES (1)");
            P.TruncateAllTables(null, db.Name);
            Assert.Equal(0, Count("items") + Count("other"));
            P.DropAllTables(null, db.Name);
            Assert.Empty(P.GetTablesEx(null, db.Name, true, true));
        }

        [Fact]
        public void J29_TablesByColumnName()
        {
            CreateItems();
            P.ExecuteSQL("CREATE TABLE orders (id INT, item_name VARCHAR(20))");
            Assert.Equal(new[] { "items" }, P.GetTablesByColumnName(null, db.Name, "name", false, true).Select(c => c.TableName));
            Assert.Equal(new[] { "items", "orders" }, P.GetTablesByColumnName(null, db.Name, "name", true, false).Select(c => c.TableName).OrderBy(t => t));
        }

        [Fact]
        public void J37_Views()
        {
            CreateItems();
            ViewDOType view = new ViewDOType { ViewName = "v_names", ViewSQL = "SELECT name FROM items" };
            P.CreateView(view);
            Assert.Equal(3, ((DataTable)P.ExecuteSelectSQL("SELECT * FROM v_names", null)).Rows.Count);

            view.ViewSQL = "SELECT name FROM items WHERE qty > 6";
            P.EditView(view);
            Assert.Contains("`qty` > 6", P.GetViewsEx(null, db.Name, "v_names").Single().ViewSQL);
            Assert.Contains(P.GetViewColumns(null, db.Name, "v_names", null).Rows.Cast<DataRow>(), r => "name".Equals(r["COLUMN_NAME"]));

            P.RenameView(view, "v_some");
            Assert.Equal(new[] { "v_some" }, P.GetViewsEx(null, db.Name, null).Select(v => v.ViewName));
            P.DropView(view);
            Assert.Empty(P.GetViewsEx(null, db.Name, null));
        }

        [Fact]
        public void Errors_BadSqlAndMissingTable()
        {
            Assert.ThrowsAny<Exception>(() => P.ExecuteSQL("SELEC nothing"));
            Assert.False(P.DoesTableExist(null, db.Name, "no_such_table"));
            Assert.ThrowsAny<Exception>(() => P.ExecuteSelectSQL("SELECT * FROM no_such_table", null));
            Assert.ThrowsAny<Exception>(() => P.GetTableDefinition(null, db.Name, "no_such_table"));
        }
    }

    public class MySqlConnectionTests
    {
        [Fact]
        public void Errors_WrongPasswordIsRefused()
        {
            MySqlServerDbManager manager = MySqlTestDatabase.NewManager(null, "wrong-" + Guid.NewGuid().ToString("N"));
            // GetConnection tries three times, shows LastErrorMessage and gives no connection.
            Assert.Null(manager.GetConnection());
            Assert.Contains("Access denied", manager.LastErrorMessage);
        }
    }
}
