using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Reflection;
using Solvofen.Shared;
using TorlaTra.DataObjects;
using TorlaTra.DbManager;
using TorlaTra.Public;
using TorlaTra.Utilities;
using TorlaTra.Xml;
using Xunit;

namespace TorlaTra.Tests.Tools
{
    /// <summary>
    /// Exporting tables to another connection, behind the edition gate. Dms reports each step to ProgressDLG and ImportData pumps the WPF dispatcher
    /// per row, so the copy itself can't run here; these tests drive the steps Dms takes, in its order, between
    /// two SQLite databases opened through the SQLite plug-in's PlugInImpl. Grid export (GridUtil, PdfCreator) reads a
    /// WPF DataGrid in every method, so it has no part to run here.
    /// </summary>
    [Collection("GlobalData")]
    public class ExportToolsTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "tt-" + Guid.NewGuid().ToString("N"));

        public ExportToolsTests()
        {
            Directory.CreateDirectory(dir);
            GlobalData.RunningUnitTests = true;
        }

        public void Dispose()
        {
            System.Data.SQLite.SQLiteConnection.ClearAllPools();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        private PlugInInterface Connect(string file)
        {
            bool connected;
            PlugInInterface plugIn = HostPlugIns.Connect("RenneLorSQLitePlugIn", "Data Source=" + Path.Combine(dir, file) + ";", out connected, file);
            Assert.True(connected);
            return plugIn;
        }

        private PlugInInterface Source()
        {
            PlugInInterface source = Connect("source.db");
            source.ExecuteSQL("CREATE TABLE T (Id INTEGER PRIMARY KEY, Name VARCHAR(20) NOT NULL, Qty INT DEFAULT 5)");
            source.ExecuteSQL("CREATE INDEX IX_T_Name ON T (Name)");
            source.ExecuteSQL("INSERT INTO T (Id, Name, Qty) VALUES (1, 'a', 10), (2, 'b', 20), (3, 'c', 30)");
            return source;
        }

        private static long Count(PlugInInterface plugIn)
        {
            return Convert.ToInt64(((DataTable)plugIn.ExecuteSelectSQL("SELECT COUNT(*) FROM T", null)).Rows[0][0]);
        }

        /// <summary>
        /// ExportManager.DoDataTypesAutoMappings and the mapping page (keyed by source type name), then
        /// Dms.CreateTableInTargetDb, CreateTableIndexes and the target calls of the copy modes.
        /// </summary>
        [Fact]
        public void TargetTableIsCreatedThroughTheTypeMappingsWithItsIndexes()
        {
            PlugInInterface source = Source();
            PlugInInterface target = Connect("target.db");

            IDictionary<DataTypeDOType, DataTypeDOType> auto = new DataTypeMapper(source, target).DoAutoMapping(source.GetDataTypesEx(), target.GetDataTypesEx());
            Dictionary<string, DataTypeMappingDOType> mappings = new Dictionary<string, DataTypeMappingDOType>();
            foreach (KeyValuePair<DataTypeDOType, DataTypeDOType> pair in auto)
                mappings.Add(pair.Key.TypeName, new DataTypeMappingDOType { SourceTypeName = pair.Key.TypeName, TargetTypeName = pair.Value.TypeName, NewTargetTypeName = "", TargetDataSize = "" });
            mappings["varchar"].NewTargetTypeName = "nvarchar";
            mappings["varchar"].TargetDataSize = "40";

            TableDefinitionType sourceDef = source.GetTableDefinition(null, null, "T");
            TableDefinitionType def = new TableDefinitionType(null, null, "T", Dms.MapSourceColumns(sourceDef.ColumnDefinitions, source, target, mappings));
            def.Indexes = new List<IndexDO> { source.GetPrimaryKeys(null, null, "T") };
            Assert.Contains("PRIMARY KEY", target.GenerateCreateTableSQL(def));
            target.CreateTable(def);
            Assert.True(target.DoesTableExist(null, null, "T"));

            List<ColumnDefinitionType> columns = target.GetTableDefinition(null, null, "T").ColumnDefinitions;
            Assert.Equal(new[] { "Id", "Name", "Qty" }, columns.ConvertAll(c => c.ColumnName));
            Assert.Equal("nvarchar", columns[1].DataTypeName);
            Assert.Equal(40, columns[1].MaxSize);
            Assert.False(columns[1].IsNullable);
            Assert.Equal("5", columns[2].DefaultValue);
            Assert.True(target.GetPrimaryKeys(null, null, "T").IsPrimary);

            // the key came with the table: its SQL is empty and skipped; the other index is created
            foreach (IndexDO index in source.GetIndexesEx(null, null, "T"))
            {
                string sql = target.GetCreateIndexSQL(index);
                if (!string.IsNullOrEmpty(sql))
                    target.ExecuteSQL(sql);
            }
            Assert.Contains(target.GetIndexesEx(null, null, "T"), i => i.IndexName == "IX_T_Name");

            // a source type left out of the mappings stops that table (Dms logs it against the table)
            mappings.Remove("int");
            Assert.Throws<KeyNotFoundException>(() => Dms.MapSourceColumns(sourceDef.ColumnDefinitions, source, target, mappings));

            // Truncate, then DropAndRecreate
            target.ExecuteSQL("INSERT INTO T (Id, Name) VALUES (9, 'z')");
            target.TruncateTable(null, null, "T");
            Assert.Equal(0, Count(target));
            target.DropTable(null, null, "T");
            Assert.False(target.DoesTableExist(null, null, "T"));
        }

        /// <summary>
        /// One commit of ImportData: the rows read from the source are staged in a table shaped by the target and
        /// written by ExecuteSQLMultiple, whose count of rows written gives the error count the threshold reads.
        /// </summary>
        [Fact]
        public void RowsAreWrittenInOneCommitAndARejectedRowIsNotCounted()
        {
            PlugInInterface source = Source();
            PlugInInterface target = Connect("target.db");
            target.ExecuteSQL("CREATE TABLE T (Id INTEGER PRIMARY KEY, Name VARCHAR(20) NOT NULL, Qty INT)");
            RenneLorSQLitePlugIn.SQLiteDbManager writer = ((RenneLorSQLitePlugIn.PlugInImpl)target).DbManager;

            DataTable batch = writer.ExecuteSelectSQL("SELECT * FROM " + target.GetFullyQualifiedTableName(null, null, "T") + " WHERE 1 = 0");
            using (DbConnection conn = source.GetConnection())
            using (DbDataReader reader = source.GetReader("SELECT * FROM " + source.GetFullyQualifiedTableName(null, null, "T"), conn))
            {
                while (reader.Read())
                    batch.Rows.Add(reader["Id"], reader["Name"], reader["Qty"]);
            }
            batch.Rows.Add(4, null, 40);   // NOT NULL Name: refused, the others still go in

            Assert.Equal(3, writer.ExecuteSQLMultiple(writer.GetFactory(), writer.GetConnectionString(), null, null, "T", batch));
            Assert.Equal(3, Count(target));
            Assert.Equal("c", ((DataTable)target.ExecuteSelectSQL("SELECT Name FROM T WHERE Id = 3", null)).Rows[0][0]);

            // the next commit, into a target table that is missing, writes nothing
            batch.Rows.Clear();
            batch.Rows.Add(5, "e", 50);
            Assert.Equal(0, writer.ExecuteSQLMultiple(writer.GetFactory(), writer.GetConnectionString(), null, null, "Missing", batch));

            // ImportData into that missing table fails before any row: the error reaches Dms, which logs it for the table
            using (DbConnection conn = source.GetConnection())
                Assert.ThrowsAny<DbException>(() => target.ImportData(null, null, "Missing", source.GetReader("SELECT * FROM T", conn), 500, 0, new DbCopyStatus(), null));

            // a commit refused because a reader still holds the file rolls the batch back and writes nothing
            using (DbConnection conn = target.GetConnection())
            using (DbDataReader reader = target.GetReader("SELECT * FROM T", conn))
            {
                Assert.True(reader.Read());
                Assert.Equal(0, writer.ExecuteSQLMultiple(writer.GetFactory(), writer.GetConnectionString() + "Default Timeout=1;", null, null, "T", batch));
            }
            Assert.Equal(3, Count(target));
        }

        /// <summary>
        /// The copy log as Dms.CreateHtmlLog builds it: a column per DbCopyStatus property, a row per table,
        /// rendered by XmlModel and written to the log file (its style sheet copy needs the WinForms start path).
        /// </summary>
        [Fact]
        public void CopyLogListsEachTableStatus()
        {
            DbCopyStatus[] statuses = { new DbCopyStatus { TableName = "T", NumberRead = 3, NumberWritten = 2, NumberInError = 1, CreateTableSQL = "CREATE TABLE T (Id INTEGER)" },
                new DbCopyStatus { TableName = "U", Message = "no such table" } };
            TorlaTra.Table.Table table = new TorlaTra.Table.Table();
            PropertyInfo[] properties = typeof(DbCopyStatus).GetProperties();
            foreach (PropertyInfo info in properties)
                table.AddColumn(info.Name);
            foreach (DbCopyStatus status in statuses)
            {
                TorlaTra.Table.Row row = table.AddRow();
                for (int j = 0; j < properties.Length; j++)
                    if (properties[j].GetValue(status, null) != null)
                        row.Cell(j).Value = properties[j].GetValue(status, null).ToString();
            }
            XmlModel model = new XmlModel(table);
            string file = Path.Combine(dir, "LogOfDbCopy.html");
            model.SaveDocumentToFile(model.GetTableAsXmlDocumnet(), file, false);

            System.Xml.XmlDocument log = new System.Xml.XmlDocument();
            log.Load(file);
            System.Xml.XmlNodeList rows = log.SelectNodes("/html/body/table/tr");
            Assert.Equal(3, rows.Count);
            Assert.Equal(7, rows[0].ChildNodes.Count);
            Assert.Equal("TableNameNumberReadNumberWrittenNumberInErrorTimeTakenCreateTableSQLMessage", rows[0].InnerText);
            Assert.Equal("T", rows[1].ChildNodes[0].InnerText);
            Assert.Equal("2", rows[1].ChildNodes[2].InnerText);
            // a status with no create SQL leaves its cell empty
            Assert.Equal("", rows[2].ChildNodes[5].InnerText);
            Assert.Equal("no such table", rows[2].ChildNodes[6].InnerText);
        }
    }
}
