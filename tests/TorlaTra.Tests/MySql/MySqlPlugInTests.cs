/*
 * Runs the MySQL plug-in against a MariaDB server described by TORLATRA_MYSQL_* environment
 * variables. The constructor connects without a database, creates a randomly named one, and opens
 * P on it. Dispose drops that database through P, so no test sees another's tables. Tests seed an
 * items table with CreateItems where needed and cover connecting, metadata, creating and switching
 * databases, browsing with grid edits, transactions, prototypes, table definitions, indexes,
 * truncate and drop, column search, views and error reporting. Single values are read back with
 * Scalar.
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

namespace TorlaTra.Tests.MySql
{
    /// <summary>
    /// The MySQL plug-in (008) against the MariaDB server .ci/servers.sh starts (TORLATRA_MYSQL_*), one test a
    /// job. The plug-in is loaded the way the host loads it and connected the way MainWindow.OpenConnection
    /// connects, to a database of each test's own.
    /// </summary>
    [Collection("GlobalData")]
    public class MySqlPlugInTests : IDisposable
    {
        /// <summary>
        /// tt_ plus the first 12 hex digits of a new Guid. The N format has no hyphens, so the name
        /// is letters, digits and underscore, and it fits in backticks and string comparisons.
        /// </summary>
        private readonly string name = "tt_" + Guid.NewGuid().ToString("N").Substring(0, 12);
        /// <summary>
        /// Connection to the test's own database, shared by every method of the instance and by
        /// Dispose.
        /// </summary>
        private readonly PlugInInterface P;

        public MySqlPlugInTests()
        {
            GlobalData.RunningUnitTests = true;
            bool connected;
            // The first connection has no database: null concatenates to an empty database= value.
            // It is used only to create the test database, and its connected flag is overwritten
            // unchecked.
            Connect(null, Env("PASSWORD"), out connected).ExecuteSQL("CREATE DATABASE `" + name + "`");
            P = Connect(name, Env("PASSWORD"), out connected);
            Assert.True(connected);
        }

        public void Dispose()
        {
            // Drops the database through the same connection that uses it.
            P.DropDatabase(name);
        }

        private static string Env(string key)
        {
            // Fails with a message instead of letting a missing variable turn into empty text in
            // the connection string.
            string value = Environment.GetEnvironmentVariable("TORLATRA_MYSQL_" + key);
            if (string.IsNullOrEmpty(value))
                throw new InvalidOperationException("TORLATRA_MYSQL_" + key + " is not set: run the tests through .ci/run (.ci/servers.sh starts MariaDB)");
            return value;
        }

        /// <summary>PlugInDOType.CreateImplementation, DecodeConnectionString of the saved string, EstablishConnection.</summary>
        private static PlugInInterface Connect(string database, string password, out bool connected)
        {
            // Null database becomes database=; and the password is put in as given, unquoted.
            string saved = "Server=" + Env("HOST") + ";Port=" + Env("PORT") + ";database=" + database + ";user id=" + Env("USER") + ";Password=" + password + ";";
            return HostPlugIns.Connect("RenneLorMySqlPlugIn", saved, out connected);
        }

        private void CreateItems()
        {
            // AUTO_INCREMENT numbers bolt, nut and washer 1, 2 and 3. The comment stock comes back
            // as the table Description, and qty accepts null.
            P.ExecuteSQL("CREATE TABLE items (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(20) NOT NULL, qty INT NULL) COMMENT 'stock'");
            P.ExecuteSQL("CREATE INDEX ix_items_name ON items (name)");
            P.ExecuteSQL("INSERT INTO items (name, qty) VALUES ('bolt', 5), ('nut', 7), ('washer', 9)");
        }

        private object Scalar(string sql)
        {
            // Returns the first cell of the first row, so the query must return at least one row.
            return ((DataTable)P.ExecuteSelectSQL(sql, null)).Rows[0][0];
        }

        [Fact]
        public void ConnectsAndRefusesAWrongPassword()
        {
            Assert.DoesNotContain(Env("PASSWORD"), P.GetConnectionStringForDisplay());
            Assert.Equal(name, Scalar("SELECT DATABASE()"));
            bool connected;
            // A fresh random password, so it cannot match the real one.
            Connect(name, "wrong-" + Guid.NewGuid().ToString("N"), out connected);
            Assert.False(connected);

            // a password with ';' is written quoted and read back whole
            string saved = "Server=h;Port=1;database=d;user id=u;Password=\"pa;ss\";";
            Assert.Equal("pa;ss", P.DecodeConnectionString(saved).Password);
            // Decoding keeps the saved text unchanged as ConnectionString.
            Assert.Equal(saved, P.DecodeConnectionString(saved).ConnectionString);
        }

        [Fact]
        public void MetaDataCollections()
        {
            CreateItems();
            Assert.Contains(P.GetMetaDataCollections().Rows.Cast<DataRow>(), r => "Tables".Equals(r["CollectionName"]));
            Assert.NotEmpty(P.GetRestrictions().Rows);
            Assert.NotEmpty(P.GetDataSourceInformation().Rows);
            Assert.Contains(P.GetDataTypesEx(), t => t.TypeName.Equals("VARCHAR", StringComparison.OrdinalIgnoreCase));
            Assert.NotEmpty(P.GetReservedWords().Rows);
            // The Catalogs collection lists the test database under DATABASE_NAME.
            Assert.Contains(P.GetCollection(CollectionIdEnumType.Catalogs).Rows.Cast<DataRow>(), r => name.Equals(r["DATABASE_NAME"]));
            Assert.Contains(P.GetCollection(CollectionIdEnumType.Tables).Rows.Cast<DataRow>(), r => "items".Equals(r["TABLE_NAME"]));
        }

        [Fact]
        public void CatalogsSchemasTablesViewsProceduresTriggersUsers()
        {
            CreateItems();
            P.ExecuteSQL("CREATE VIEW v_items AS SELECT name FROM items");
            P.ExecuteSQL("CREATE PROCEDURE p_items() SELECT COUNT(*) FROM items");
            P.ExecuteSQL("CREATE TRIGGER t_items BEFORE INSERT ON items FOR EACH ROW SET NEW.qty = COALESCE(NEW.qty, 0)");

            // Catalogs are null. Databases appear as schemas instead, which is why name is passed
            // as the schema argument throughout.
            Assert.Null(P.GetCatalogs());
            Assert.Null(P.GetCatalogNames());
            Assert.Contains(name, P.GetSchemaNames(null));
            Assert.Contains(P.GetTablesEx(null, name), t => t.TableName == "items" && t.Description == "stock" && t.NumberOfColumns == 3);
            Assert.Equal("items", P.GetTables(null, name).Rows[0]["TABLE_NAME"]);
            // Views are listed under TABLE_NAME and procedures under ROUTINE_NAME.
            Assert.Equal("v_items", P.GetViews(null, name).Rows[0]["TABLE_NAME"]);
            Assert.Equal("p_items", P.GetStoredProcedures(null, name).Rows[0]["ROUTINE_NAME"]);
            Assert.Equal("t_items", P.GetTriggers(null, name).Rows[0]["TRIGGER_NAME"]);
            // The user list includes the account the tests connect with.
            Assert.Contains(P.GetUsers(null, null).Rows.Cast<DataRow>(), r => Env("USER").Equals(r["USERNAME"]));
        }

        [Fact]
        public void CreateSwitchAndDropDatabase()
        {
            // PlugInImpl.CreateDatabase asks for the name in a dialog, then has its manager create it
            string other = name + "_b";
            Assert.True(P.HasCapability(DataSourceCapability.SupportsCreateDatabase));
            // Casts to the concrete PlugInImpl to reach its manager directly, skipping the name
            // dialog.
            Assert.True(((RenneLorMySqlPlugIn.PlugInImpl)P).DbManager.CreateDatabase(other));
            Assert.Contains(other, P.GetSchemaNames(null));

            // switching catalogs: later statements run in the chosen database
            P.SetCurrentSchemaName(other);
            Assert.Equal(other, Scalar("SELECT DATABASE()"));

            // Only other is dropped. name stays for Dispose, even though P was switched away from
            // it.
            Assert.True(P.DropDatabase(other));
            Assert.DoesNotContain(other, P.GetSchemaNames(null));
            // RenameDatabase returns false.
            Assert.False(P.RenameDatabase(name, other));
        }

        [Fact]
        public void ExecuteSqlBrowseWithRowLimitAndGridEdits()
        {
            CreateItems();
            QueryData qd = new QueryData { SqlStatement = "SELECT name FROM items WHERE qty > 6 ORDER BY id" };
            // qty > 6 over 5, 7 and 9 keeps nut and washer.
            Assert.Equal(new object[] { "nut", "washer" }, P.ExecuteQuery(qd).Rows.Cast<DataRow>().Select(r => r[0]));
            Assert.Equal(1, P.ExecuteSQL("UPDATE items SET qty = 8 WHERE name = 'nut'"));

            // browsing as ConnectionTabItemUserControl.BrowseTable does
            string fqtn = P.GetFullyQualifiedTableName(null, name, "items");
            // The fully qualified name puts backticks around both the database and the table.
            Assert.Equal("`" + name + "`.`items`", fqtn);
            SolvofenDataTable grid = P.ExecuteSQL(new SQLStatementType(P.GetSelectSQLForMaxRows(fqtn, 2)) { MaxRecordsToFetch = 2 });
            Assert.Equal(2, grid.Rows.Count);
            Assert.True(grid.CanAddRows && grid.CanEditRows && grid.CanDeleteRows);

            DataRow row = grid.Rows[0];
            // ItemArray returns a copy, so this keeps bolt's values before qty changes to 50.
            object[] original = row.ItemArray;
            row["qty"] = 50;
            P.UpdateRowInTable(null, name, "items", row, original);

            DataRow added = grid.NewRow();
            // id is left unset; AUTO_INCREMENT supplies it.
            added["name"] = "screw";
            added["qty"] = 3;
            grid.Rows.Add(added);
            P.AddRowToTable(null, name, "items", added);

            // Makes every grid row Unchanged, so Delete flags nut as Deleted while keeping it at
            // index 1 for the call that follows.
            grid.AcceptChanges();
            grid.Rows[1].Delete();
            P.DeleteRowFromTable(null, name, "items", grid.Rows[1]);
            DataTable all = P.ExecuteSelectSQL("SELECT name, qty FROM items ORDER BY id", null);
            // bolt edited, nut deleted, washer untouched, screw added last by id.
            Assert.Equal("bolt 50|washer 9|screw 3", string.Join("|", all.Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray))));
        }

        [Fact]
        public void TransactionsCommitAndRollBack()
        {
            CreateItems();
            P.StartTransaction();
            P.ExecuteSQL("DELETE FROM items");
            P.RollbackTransaction();
            // The L suffix matters. Scalar returns the count boxed as a long, which equals only
            // another boxed long.
            Assert.Equal(3L, Scalar("SELECT COUNT(*) FROM items"));

            P.StartTransaction();
            P.ExecuteSQL("DELETE FROM items WHERE name = 'nut'");
            P.CommitTransaction();
            Assert.Equal(2L, Scalar("SELECT COUNT(*) FROM items"));
        }

        [Fact]
        public void SqlPrototypes()
        {
            P.ExecuteSQL("CREATE TABLE parts (id INT AUTO_INCREMENT PRIMARY KEY, label VARCHAR(20) NOT NULL, qty INT NOT NULL DEFAULT 0)");
            // Prototypes use placeholders such as <Table Name>, not the table passed in.
            Assert.Equal("ALTER TABLE <Table Name> DROP PRIMARY KEY", P.GetSQLPrototype(SQLType.DROP_PRIMARY_KEY, null, name, "parts"));
            Assert.Equal("DELETE FROM <Table Name> WHERE <Condition>", P.GetSQLPrototype(SQLType.DELETE, null, name, "parts"));
            Assert.StartsWith("SELECT ", P.GetSQLPrototype(SQLType.SELECT, null, name, "parts"));
            // The CREATE TABLE prototype spells out each column of parts. Dropping parts and
            // running it brings back all three columns.
            string create = P.GetSQLPrototype(SQLType.CREATE_TABLE, null, name, "parts");
            Assert.Contains("`label` VARCHAR(20) NOT NULL", create);
            P.DropTable(null, name, "parts");
            P.ExecuteSQL(create);
            Assert.Equal(3, P.GetTableColumnsEx(null, name, "parts").Count);
        }

        [Fact]
        public void CreateAndEditTableFromDefinition()
        {
            TableDefinitionType def = new TableDefinitionType(null, name, "parts", new List<ColumnDefinitionType>
            {
                new ColumnDefinitionType("id", "INT", 0, 0, false, null, true),
                new ColumnDefinitionType("label", "VARCHAR", 30, 0, true, null, false),
            });
            def.Description = "made by a test";
            // No column is flagged as key, yet the statement text CreateTable returns declares id
            // the primary key.
            Assert.Contains("PRIMARY KEY (id)", P.CreateTable(def));

            TableDefinitionType read = P.GetTableDefinition(null, name, "parts");
            Assert.Equal("made by a test", read.Description);
            Assert.Equal(new[] { "id", "label" }, read.ColumnDefinitions.Select(c => c.ColumnName));
            Assert.True(read.ColumnDefinitions[0].IsIdentity);
            Assert.Equal(30, read.ColumnDefinitions[1].MaxSize);

            read.ColumnDefinitions.RemoveAt(1);
            // weight is decimal(8,2), and the 2 comes back as DecimalDigits.
            read.AddColumn(new ColumnDefinitionType("weight", "DECIMAL", 8, 2, true, null, false));
            P.EditTable(read);
            TableDefinitionType edited = P.GetTableDefinition(null, name, "parts");
            Assert.Equal(new[] { "id", "weight" }, edited.ColumnDefinitions.Select(c => c.ColumnName));
            Assert.Equal(2, edited.ColumnDefinitions[1].DecimalDigits);

            // a column the form leaves alone keeps its unsigned type
            P.ExecuteSQL("ALTER TABLE parts ADD stock INT UNSIGNED NULL");
            // The definition is passed back unchanged.
            P.EditTable(P.GetTableDefinition(null, name, "parts"));
            Assert.EndsWith("unsigned", Convert.ToString(Scalar("SELECT COLUMN_TYPE FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = 'parts' AND COLUMN_NAME = 'stock'")));

            // a text column with a text default is resized, and one is added
            P.ExecuteSQL("ALTER TABLE parts ADD code VARCHAR(5) NOT NULL DEFAULT 'x'");
            TableDefinitionType withCode = P.GetTableDefinition(null, name, "parts");
            // Index 3 is code, after id, weight and stock.
            withCode.ColumnDefinitions[3].MaxSize = 8;
            // kind is NOT NULL, and its default is given bare, without quotes.
            withCode.AddColumn(new ColumnDefinitionType("kind", "VARCHAR", 10, 0, false, "k", false));
            P.EditTable(withCode);
            // Only weight is supplied, so code and kind take their defaults x and k. The join with
            // information_schema adds the new length, 8.
            P.ExecuteSQL("INSERT INTO parts (weight) VALUES (1)");
            Assert.Equal("x k 8", string.Join(" ", ((DataTable)P.ExecuteSelectSQL("SELECT code, kind, CHARACTER_MAXIMUM_LENGTH FROM parts, information_schema.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = 'parts' AND COLUMN_NAME = 'code'", null)).Rows[0].ItemArray));
        }

        [Fact]
        public void ReadBackDefinitionCreatesTheTableAgain()
        {
            // the read-back definition CreateOrEditTableDLG and the export's Dms.CreateTableInTargetDb create again
            P.ExecuteSQL("CREATE TABLE book (id INT PRIMARY KEY, pages INT NULL, cover VARCHAR(10) NOT NULL DEFAULT 'x')");
            TableDefinitionType def = P.GetTableDefinition(null, name, "book");
            def.TableName = "book_copy";
            P.CreateTable(def);
            TableDefinitionType copy = P.GetTableDefinition(null, name, "book_copy");
            // pages had no default and the copy has none either, while cover keeps x, unquoted.
            Assert.Null(copy.ColumnDefinitions[1].DefaultValue);
            Assert.Equal("x", copy.ColumnDefinitions[2].DefaultValue);
        }

        [Fact]
        public void ColumnsIndexesAndPrimaryKey()
        {
            CreateItems();
            List<ListOfColumnsDOType> columns = P.GetTableColumnsEx(null, name, "items");
            Assert.Equal(new[] { "id", "name", "qty" }, columns.Select(c => c.ColumnName));
            // id is both the primary key and auto-increment.
            Assert.True(columns[0].IsPrimaryKey && columns[0].IsAutoIncrement);
            Assert.False(columns[1].IsNullable);
            Assert.Equal(3, P.GetTableColumns(null, name, "items").Rows.Count);
            // The filter qty returns that column alone.
            Assert.Equal(new[] { "qty" }, P.GetTableColumnsEx(null, name, "items", "qty").Select(c => c.ColumnName));

            // Primary-key fields come back in backticks.
            Assert.Equal("`id`", P.GetPrimaryKeys(null, name, "items").IndexFields);
            List<IndexDO> indexes = P.GetIndexesEx(null, name, "items");
            Assert.Contains(indexes, i => i.IsPrimary);
            IndexDO ix = Assert.Single(indexes, i => i.IndexName == "ix_items_name");
            Assert.Equal("`name`", ix.IndexFields);
            P.ExecuteSQL("DROP INDEX ix_items_name ON items");
            // The SQL generated from the IndexDO that was read recreates the dropped index under
            // the same name.
            P.ExecuteSQL(P.GetCreateIndexSQL(ix));
            Assert.Contains(P.GetIndexesEx(null, name, "items"), i => i.IndexName == "ix_items_name");
        }

        [Fact]
        public void TruncateRenameDropAndTheAllTablesVariants()
        {
            CreateItems();
            P.TruncateTable(null, name, "items");
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM items"));
            // The rename succeeds, and stock is then the table that gets dropped.
            Assert.True(P.RenameTable(null, name, "items", "stock"));
            Assert.True(P.DoesTableExist(null, name, "stock"));
            Assert.True(P.DropTable(null, name, "stock"));
            Assert.False(P.DoesTableExist(null, name, "stock"));

            // items is free again after the drop, so the seed can run a second time.
            CreateItems();
            P.ExecuteSQL("CREATE TABLE other (n INT)");
            P.ExecuteSQL("INSERT INTO other VALUES (1)");
            P.TruncateAllTables(null, name);
            // The sum of both counts is zero only if each table was emptied.
            Assert.Equal(0L, Scalar("SELECT (SELECT COUNT(*) FROM items) + (SELECT COUNT(*) FROM other)"));
            P.DropAllTables(null, name);
            Assert.Empty(P.GetTablesEx(null, name));
        }

        [Fact]
        public void TablesByColumnName()
        {
            CreateItems();
            P.ExecuteSQL("CREATE TABLE orders (id INT, item_name VARCHAR(20))");
            // The same flags as the column search elsewhere. With the second flag only the whole
            // name matches, so item_name is left out.
            Assert.Equal(new[] { "items" }, P.GetTablesByColumnName(null, name, "name", false, true).Select(c => c.TableName));
            Assert.Equal(new[] { "items", "orders" }, P.GetTablesByColumnName(null, name, "name", true, false).Select(c => c.TableName).OrderBy(t => t));
            // With both flags false, item must start the column name, which matches item_name
            // only.
            Assert.Equal(new[] { "orders" }, P.GetTablesByColumnName(null, name, "item", false, false).Select(c => c.TableName));
        }

        [Fact]
        public void Views()
        {
            CreateItems();
            ViewDOType view = new ViewDOType { ViewName = "v_names", ViewSQL = "SELECT name FROM items" };
            P.CreateView(view);
            Assert.Equal(3, P.ExecuteSelectSQL("SELECT * FROM v_names", null).Rows.Count);

            view.ViewSQL = "SELECT name, qty FROM items WHERE qty > 6";
            P.EditView(view);
            // The view text is read back in the server's form with quoted identifiers, so the
            // check looks for `qty` > 6.
            Assert.Contains("`qty` > 6", P.GetViewsEx(null, name, "v_names").Single().ViewSQL);
            // Counts the view's columns, name and qty.
            Assert.Equal(2, P.GetViewColumns(null, name, "v_names").Rows.Count);

            P.RenameView(view, "v_some");
            Assert.Equal(new[] { "v_some" }, P.GetViewsEx(null, name).Select(v => v.ViewName));
            // The object renamed above is passed, and afterwards no views remain.
            P.DropView(view);
            Assert.Empty(P.GetViewsEx(null, name));
        }

        [Fact]
        public void Errors_BadSqlAndMissingTable()
        {
            QueryData qd = new QueryData { SqlStatement = "SELEC nothing" };
            Assert.Null(P.ExecuteQuery(qd));
            Assert.NotEmpty(qd.ErrorMessage);
            // The same bad SQL through ExecuteSQL throws instead of reporting through QueryData.
            Assert.ThrowsAny<Exception>(() => P.ExecuteSQL("SELEC nothing"));
            Assert.False(P.DoesTableExist(null, name, "no_such_table"));
            qd = new QueryData { SqlStatement = "SELECT * FROM no_such_table" };
            Assert.Null(P.ExecuteQuery(qd));
            Assert.Contains("no_such_table", qd.ErrorMessage);
            // Reading the definition of a missing table throws.
            Assert.ThrowsAny<Exception>(() => P.GetTableDefinition(null, name, "no_such_table"));
        }
    }
}
