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
                // GetConnection tries three times, shows LastErrorMessage and gives no connection.
                Assert.Null(manager.GetConnection());
                Assert.NotEmpty(manager.LastErrorMessage);
            }
        }
    }
}
