using System;
using System.Collections.Generic;
using System.IO;
using Solvofen.Shared;
using TorlaTra.Public;
using Xunit;

namespace TorlaTra.Tests.Tools
{
    /// <summary>
    /// J28 behind the edition gate, at CSharpEntityClassGenerator. The SQLite plug-in's PlugInImpl can't be
    /// connected on Linux (EstablishConnection goes through its WPF CreateConnectionUserControl), so the owner
    /// here is a small in-memory one with two tables, shaped like what the SQLite plug-in reports.
    /// </summary>
    public class EntityClassTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "tt-" + Guid.NewGuid().ToString("N"));

        private class TwoTableOwner : BasePlugInImpl
        {
            public override List<DataTypeDOType> GetDataTypesEx()
            {
                return new List<DataTypeDOType> { new DataTypeDOType { TypeName = "INTEGER", DataType = "System.Int64" },
                    new DataTypeDOType { TypeName = "TEXT", DataType = "System.String" } };
            }
            public override ListOfTablesDOType[] GetTablesEx(string catalog, string schema, bool fillColumnDetails = true, bool fillRowCounts = true,
                bool getTableComments = true, string tableName = null)
            {
                return new[] { new ListOfTablesDOType { TableName = "Customer" }, new ListOfTablesDOType { TableName = "Orders" } };
            }
            public override TableDefinitionType GetTableDefinition(string srcCatalog, string srcSchema, string srcTableName)
            {
                TableDefinitionType def = new TableDefinitionType { TableName = srcTableName };
                def.ColumnDefinitions.Add(new ColumnDefinitionType { ColumnName = "Id", DataTypeName = "integer" });
                def.ColumnDefinitions.Add(new ColumnDefinitionType { ColumnName = "Name", DataTypeName = "Text" });
                return def;
            }
        }

        public EntityClassTests() { Directory.CreateDirectory(dir); }
        public void Dispose() { Directory.Delete(dir, true); }

        [Fact]
        public void ClassesAreGeneratedForOneTableAndForTheSchema()
        {
            TwoTableOwner owner = new TwoTableOwner();
            CSharpEntityClassGenerator generator = new CSharpEntityClassGenerator(owner);

            string text = generator.GenerateEntityClass(owner.GetTableDefinition(null, null, "Customer"), null, null);
            Assert.Equal(string.Join(Environment.NewLine, "public class CustomerDOType", "{",
                "\tpublic System.Int64 Id {get; set;}", "\tpublic System.String Name {get; set;}", "}", ""), text);

            // one file per table with the options' suffix
            generator.GenerateEntityClassesForSchema("", "", new CSharpEntityClassGenerationOptions { saveInDirectory = dir, classNameSuffix = "Entity" });
            Assert.StartsWith("public class OrdersEntity", File.ReadAllText(Path.Combine(dir, "OrdersEntity.cs")));
            Assert.True(File.Exists(Path.Combine(dir, "CustomerEntity.cs")));

            // all classes in one file
            generator.GenerateEntityClassesForSchema("", "", new CSharpEntityClassGenerationOptions { saveInDirectory = dir, saveToFile = "Model" });
            string model = File.ReadAllText(Path.Combine(dir, "Model.cs"));
            Assert.Contains("public class CustomerDOType", model);
            Assert.Contains("public class OrdersDOType", model);
            Assert.DoesNotContain("public class Missing", model);
        }
    }
}
