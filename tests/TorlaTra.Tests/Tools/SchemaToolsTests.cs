using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Solvofen.Shared;
using TorlaTra.DataObjects;
using TorlaTra.DbManager;
using TorlaTra.Public;
using TorlaTra.Utilities;
using Xunit;

namespace TorlaTra.Tests.Tools
{
    /// <summary>
    /// Schema HTML, schema differences and data differences on SQLite files opened through the SQLite
    /// plug-in's PlugInImpl. Their workers lean on the desktop in ways Linux can't serve: the schema HTML worker
    /// reports each step to its ProgressDLG, FindSchemaDifferences pumps WinForms messages (Application.DoEvents)
    /// before each step, and every HTML run copies its style sheet from WinForms' Application.StartupPath. So each
    /// test runs the deepest parts that need neither, and reads back the HTML they write.
    /// </summary>
    [Collection("GlobalData")]
    public class SchemaToolsTests : IDisposable
    {
        // Ends in a separator, so the pages HTMLGenerator writes under dir + "\\" stay in dir on Linux too.
        private readonly string dir = Path.Combine(Path.GetTempPath(), "tt-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public SchemaToolsTests()
        {
            Directory.CreateDirectory(dir);
            GlobalData.RunningUnitTests = true;
        }

        public void Dispose()
        {
            System.Data.SQLite.SQLiteConnection.ClearAllPools();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        /// <summary>The SQLite plug-in connected the way MainWindow.OpenConnection connects, on a new file holding sql's objects.</summary>
        private PlugInInterface Open(string file, params string[] sql)
        {
            bool connected;
            PlugInInterface plugIn = HostPlugIns.Connect("RenneLorSQLitePlugIn", "Data Source=" + Path.Combine(dir, file) + ";", out connected, file);
            Assert.True(connected);
            foreach (string s in sql)
                plugIn.ExecuteSQL(s);
            return plugIn;
        }

        private static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
        }

        private static object Field(object target, string name)
        {
            return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        /// <summary>Runs an HTMLGenerator job; off Windows its closing CopyStyleSheets fails on WinForms' StartupPath.</summary>
        private static void WithoutStyleSheet(Action job)
        {
            try { job(); }
            catch (NullReferenceException) when (!OperatingSystem.IsWindows()) { }
        }

        private string Page(string nameEnd)
        {
            return File.ReadAllText(Directory.GetFiles(dir).Single(f => f.EndsWith(nameEnd)));
        }

        /// <summary>
        /// The list of tables, each table's columns and its indexes, as GetTablesAsHTML, GetColumnsAsHTML and
        /// GetIndexesAsHTML render them (one page here: each of those reports to the ProgressDLG first).
        /// </summary>
        private static string SchemaPage(PlugInInterface db)
        {
            HTMLGenerator generator = new HTMLGenerator(db, Path.GetTempPath(), null);
            generator.InitXmlDocument();
            XmlDocument doc = (XmlDocument)Field(generator, "mDocument");
            XmlElement html = (XmlElement)Field(generator, "mHtmlElement");
            ListOfTablesDOType[] tables = db.GetTablesEx(null, null, false, false, false, null) ?? new ListOfTablesDOType[0];
            Call(generator, "ExportListOfTablesAsHTMLTable", tables, doc, html);
            foreach (ListOfTablesDOType t in tables)
            {
                DataTable columns = (DataTable)Call(generator, "ConvertTableDefToDataTable", db.GetTableDefinition(t.CatalogName, t.SchemaName, t.TableName));
                generator.ExportDataTableAsHTMLTable(columns, doc, html);
                Call(generator, "ExportListOfIndexesAsHTMLTable", db.GetIndexesEx(t.CatalogName, t.SchemaName, t.TableName), doc, html);
            }
            return doc.OuterXml;
        }

        [Fact]
        public void SchemaPagesListTablesColumnsAndIndexes()
        {
            PlugInInterface db = Open("schema.db", "CREATE TABLE Customer (Id INTEGER NOT NULL, Name VARCHAR(20), PRIMARY KEY (Id))",
                "CREATE UNIQUE INDEX IX_Customer_Name ON Customer (Name)", "CREATE TABLE Orders (No INTEGER, CustomerId INTEGER)");
            string page = SchemaPage(db);
            Assert.Contains(">Customer<", page);
            Assert.Contains(">Orders<", page);
            Assert.Contains(">CustomerId<", page);
            Assert.Contains("varchar (20)", page);
            Assert.Contains(">IX_Customer_Name<", page);
            Assert.Contains("PK_Customer<", page);
            // a table's link names its own catalog, so a same-named table in another one gets a page of its own
            Assert.Contains("href=\"ListOfColumnsInTable_main.Customer.html\"", page);

            // an empty schema: the plug-in gives no list (GetTablesAsHTML takes it as an empty one), and the list of
            // tables holds its header row only
            PlugInInterface emptyDb = Open("empty.db");
            Assert.Null(emptyDb.GetTablesEx(null, null, false, false, false, null));
            Assert.Equal(1, SchemaPage(emptyDb).Split("<tr").Length - 1);
        }

        [Fact]
        public void SchemaDifferencesArePublished()
        {
            PlugInInterface baseDb = Open("base.db", "CREATE TABLE Customer (Id INTEGER PRIMARY KEY, Name VARCHAR(20), Phone VARCHAR(10))",
                "CREATE TABLE Legacy (Id INTEGER)");
            PlugInInterface laterDb = Open("later.db", "CREATE TABLE Customer (Id INTEGER PRIMARY KEY, Name TEXT, Email VARCHAR(40))",
                "CREATE TABLE Orders (Id INTEGER)");

            // The mappings FindSchemaDifferencesUserControl passes on: DataTypeMapper's, kept under the source
            // type name by DataTypeMappingUserControl.
            IDictionary<DataTypeDOType, DataTypeDOType> auto = new DataTypeMapper(baseDb, laterDb).DoAutoMapping(baseDb.GetDataTypesEx(), laterDb.GetDataTypesEx());
            Dictionary<string, DataTypeMappingDOType> mappings = new Dictionary<string, DataTypeMappingDOType>();
            foreach (KeyValuePair<DataTypeDOType, DataTypeDOType> m in auto)
                mappings.Add(m.Key.TypeName, new DataTypeMappingDOType { SourceTypeName = m.Key.TypeName, TargetTypeName = m.Value.TypeName });
            Assert.Equal("varchar", mappings["varchar"].TargetTypeName);

            // FindColumnDifferences compares the base columns mapped so with the later ones
            List<ColumnDefinitionType> baseColumns = Dms.MapSourceColumns(baseDb.GetTableDefinition(null, null, "Customer").ColumnDefinitions, baseDb, laterDb, mappings);
            List<ColumnDefinitionType> laterColumns = laterDb.GetTableDefinition(null, null, "Customer").ColumnDefinitions;
            Assert.Equal(new[] { "Id", "Name", "Phone" }, baseColumns.Select(c => c.ColumnName));
            Assert.Equal(new[] { "varchar", "text" }, new[] { baseColumns[1].DataTypeName, laterColumns[1].DataTypeName });
            FindSchemaDifferences fsd = new FindSchemaDifferences(baseDb, laterDb);
            Assert.True((bool)Call(fsd, "AreColumnsSame", baseColumns[0], laterColumns[0], false));
            Assert.False((bool)Call(fsd, "AreColumnsSame", baseColumns[1], laterColumns[1], false));

            // What FindDifferences keeps for these schemas, published as SaveSchemaDifferencesAsHTML publishes it
            ((ArrayList)Field(fsd, "listOfTablesAddedInLater")).Add("ORDERS");
            ((ArrayList)Field(fsd, "listOfTablesDeletedInLater")).Add("LEGACY");
            ((ArrayList)Field(fsd, "listOfColumnsAddedLater")).Add(new TableDefinitionType(null, null, "Customer", new List<ColumnDefinitionType> { laterColumns[2] }));
            ((ArrayList)Field(fsd, "listOfColumnsDeletedLater")).Add(new TableDefinitionType(null, null, "Customer", new List<ColumnDefinitionType> { baseColumns[2] }));
            TableDefinitionType modified = new TableDefinitionType(null, null, "Customer", new List<ColumnDefinitionType> { laterColumns[1] });
            modified.Tag = new List<ColumnDefinitionType> { baseColumns[1] };
            ((ArrayList)Field(fsd, "listOfColumnsModifiedLater")).Add(modified);
            WithoutStyleSheet(() => new HTMLGenerator(laterDb, dir, "d_").SaveSchemaDifferencesAsHTML(fsd, baseDb, null, null, null, null));

            Assert.Contains(">ORDERS<", Page("d_TablesAdded.html"));
            Assert.Contains(">LEGACY<", Page("d_TablesDeleted.html"));
            Assert.Contains(">Email<", Page("d_Columns Added_In_Customer.html"));
            Assert.Contains(">Phone<", Page("d_Columns Deleted_In_Customer.html"));
            string changed = Page("d_Columns Modified_In_Customer.html");
            Assert.Contains(">text<", changed);
            Assert.Contains(">varchar<", changed);
        }

        /// <summary>DbxFrameworkImpl.CompareDataInTables, the matching inside CompareDataInTablesUI: the rows added, modified and deleted.</summary>
        private static DataTable[] CompareData(PlugInInterface db, TableDefinitionType table, PlugInInterface baseDb, TableDefinitionType baseTable)
        {
            object[] args = { db, table, baseDb, baseTable, (Action<int, int, int, int>)((total, processed, added, modified) => { }), null, null, null };
            Call(DbxFrameworkImpl.Instace, "CompareDataInTables", args);
            return new[] { (DataTable)args[5], (DataTable)args[6], (DataTable)args[7] };
        }

        [Fact]
        public void DataDifferencesArePublished()
        {
            PlugInInterface baseDb = Open("base.db", "CREATE TABLE T (Id INTEGER PRIMARY KEY, Name VARCHAR(20))",
                "INSERT INTO T (Id, Name) VALUES (1, 'a'), (2, 'b'), (3, 'c')",
                "CREATE TABLE N (Name VARCHAR(20), Qty INTEGER)", "INSERT INTO N (Name, Qty) VALUES ('a', 1), ('b', 2)");
            PlugInInterface db = Open("compared.db", "CREATE TABLE T (Id INTEGER PRIMARY KEY, Name VARCHAR(20))",
                "INSERT INTO T (Id, Name) VALUES (1, 'a'), (2, 'B'), (4, 'd')",
                "CREATE TABLE N (Name VARCHAR(20), Qty INTEGER)", "INSERT INTO N (Name, Qty) VALUES ('a', 1), ('b', 3)");
            TableDefinitionType baseTable = baseDb.GetTableDefinition(null, null, "T");
            TableDefinitionType table = db.GetTableDefinition(null, null, "T");

            // the rows CompareDataInTablesUI sorts out, matched on the key Id: added, modified (compared row, then base row), deleted
            DataTable[] rows = CompareData(db, table, baseDb, baseTable);
            DataTable added = rows[0], modified = rows[1], deleted = rows[2];
            Assert.Equal(new object[] { 4L, "d" }, ((DataRow)Assert.Single(added.Rows)).ItemArray);
            Assert.Equal(new[] { "B", "b" }, modified.Rows.Cast<DataRow>().Select(r => (string)r["Name"]));
            Assert.Equal(new object[] { 3L, "c" }, ((DataRow)Assert.Single(deleted.Rows)).ItemArray);
            WithoutStyleSheet(() => new HTMLGenerator(db, dir, null).EmitTableDifferences(baseDb, baseTable, db, table, added, modified, deleted));

            string index = Page("index.html");
            Assert.Contains("Rows Added [1]", index);
            Assert.Contains("Rows Modified [1]", index);
            Assert.Contains("Rows Deleted [1]", index);
            Assert.Contains(">d<", Page("T_RowsAdded.html"));
            Assert.Contains(">c<", Page("T_RowsDeleted.html"));
            string changed = Page("T_RowsModified.html");
            Assert.InRange(changed.IndexOf(">B<"), 0, changed.IndexOf(">b<"));

            // a table compared with itself: nothing added, modified or deleted
            DataTable none = added.Clone();
            WithoutStyleSheet(() => new HTMLGenerator(db, dir, null).EmitTableDifferences(db, table, db, table, none, none, none));
            Assert.Contains("Rows Added [0]", Page("index.html"));
            Assert.DoesNotContain(">d<", Page("T_RowsAdded.html"));

            // a table without a primary key: rows matched on all their columns, so a changed row is one deleted and one added
            rows = CompareData(db, db.GetTableDefinition(null, null, "N"), baseDb, baseDb.GetTableDefinition(null, null, "N"));
            Assert.Equal(new object[] { "b", 3L }, ((DataRow)Assert.Single(rows[0].Rows)).ItemArray);
            Assert.Empty(rows[1].Rows);
            Assert.Equal(new object[] { "b", 2L }, ((DataRow)Assert.Single(rows[2].Rows)).ItemArray);
        }
    }
}
