/*
 * Generates C# entity classes from tables of an SQLite file created in a temporary folder unique
 * to each test instance. CSharpEntityClassGenerator is handed the connected plug-in and reads
 * table definitions through it. It can return one class as text, write one file per table, or
 * write every class into a single file. Dispose clears SQLite's connection pools before deleting
 * the folder, so pooled connections release the file; an IOException from the delete is ignored.
 */
using System;
using System.IO;
using Solvofen.Shared;
using TorlaTra.DataObjects;
using TorlaTra.Public;
using Xunit;

namespace TorlaTra.Tests.Tools
{
    /// <summary>
    /// C# entity class generation behind the edition gate, at CSharpEntityClassGenerator, on two tables of an SQLite file opened through
    /// the SQLite plug-in's PlugInImpl.
    /// </summary>
    [Collection("GlobalData")]
    public class EntityClassTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" form gives each test instance its own folder, so generated files never
        /// collide between tests.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "tt-" + Guid.NewGuid().ToString("N"));

        public EntityClassTests()
        {
            Directory.CreateDirectory(dir);
            GlobalData.RunningUnitTests = true;
        }

        public void Dispose()
        {
            System.Data.SQLite.SQLiteConnection.ClearAllPools();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        [Fact]
        public void ClassesAreGeneratedForOneTableAndForTheSchema()
        {
            bool connected;
            // Besides opening the file, Connect makes this plug-in GlobalData.CurrentOwner.
            PlugInInterface owner = HostPlugIns.Connect("RenneLorSQLitePlugIn", "Data Source=" + Path.Combine(dir, "model.db") + ";", out connected);
            Assert.True(connected);
            owner.ExecuteSQL("CREATE TABLE Customer (Id INTEGER PRIMARY KEY, Name TEXT)");
            owner.ExecuteSQL("CREATE TABLE Orders (Id INTEGER PRIMARY KEY, Name TEXT)");
            CSharpEntityClassGenerator generator = new CSharpEntityClassGenerator(owner);

            // INTEGER columns come out as System.Int64 and TEXT columns as System.String; with no
            // suffix given the class name ends in DOType, and the text ends with a newline.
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
            // Only the two tables created above get classes.
            Assert.DoesNotContain("public class Missing", model);
        }
    }
}
