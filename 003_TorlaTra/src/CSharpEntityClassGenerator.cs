/*
 * Builds C# source text for entity classes from the table definitions a PlugInInterface supplies:
 * one public class per table, with one get/set property per column. The constructor loads the data
 * source's type list into a lookup keyed by lower-cased type name, and GenerateEntityClass uses it
 * to turn each column's data type name into the property type. GenerateEntityClassesForSchema
 * walks every table of a catalog and schema. It writes one file per table, or appends every class
 * to the single file named by options.saveToFile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using TorlaTra.Public;
using Solvofen.Shared;

namespace TorlaTra
{
    class CSharpEntityClassGenerator
    {
        /// <summary>
        /// Default suffix for generated class names and file names, used whenever the caller
        /// supplies a null or empty suffix.
        /// </summary>
        private const string EntityClassSuffix = "DOType";
        private const string DOT_CS = ".cs";
        private PlugInInterface owner;
        /// <summary>
        /// Keys are lower-cased, so the column type lookup in GenerateEntityClass ignores case.
        /// </summary>
        private Dictionary<string, DataTypeDOType> mapOfDataTypeDOByDataType = new Dictionary<string, DataTypeDOType>();

        internal CSharpEntityClassGenerator(PlugInInterface owner)
        {
            this.owner = owner;

            List<DataTypeDOType> dataTypes = this.owner.GetDataTypesEx();
            foreach (DataTypeDOType dataTypeDO in dataTypes)
            {
                // Dictionary.Add throws ArgumentException if two type names are equal once
                // lower-cased, so such a type list makes construction fail.
                mapOfDataTypeDOByDataType.Add(dataTypeDO.TypeName.ToLower(), dataTypeDO);
            }
        }

        internal void GenerateEntityClassesForSchema(string catalog, string schema,
            CSharpEntityClassGenerationOptions options)
        {
            // True means one file per table. It becomes false as soon as options.saveToFile is
            // set, which switches to a single shared file.
            bool selfContained = true;

            if (!string.IsNullOrEmpty(options.saveToFile))
            {
                selfContained = false;
            }

            string classNameSuffix = options.classNameSuffix;
            if (string.IsNullOrEmpty(classNameSuffix))
            {
                classNameSuffix = EntityClassSuffix;
            }

            ListOfTablesDOType[] tableDOs = owner.GetTablesEx(catalog, schema, false, false, false, null);
            // Stays empty when options.saveInDirectory is empty; GenerateEntityClass then writes
            // nothing and only returns the text, which this loop discards.
            string file = string.Empty;

            if (!selfContained && !string.IsNullOrEmpty(options.saveInDirectory))
            {
                // Example: saveInDirectory "out" and saveToFile "Model" give out/Model.cs, and
                // each table's class is appended to it in turn.
                file = Path.Combine(options.saveInDirectory, options.saveToFile + DOT_CS);
            }

            TableDefinitionType tableDef;

            foreach (ListOfTablesDOType listDO in tableDOs)
            {
                if (selfContained && !string.IsNullOrEmpty(options.saveInDirectory))
                {
                    // Example: table "Orders" with the default suffix gives out/OrdersDOType.cs,
                    // recomputed on every iteration.
                    file = Path.Combine(options.saveInDirectory, listDO.TableName + classNameSuffix + DOT_CS);
                }

                tableDef = owner.GetTableDefinition(listDO.CatalogName, listDO.SchemaName, listDO.TableName);
                // The raw option is passed, not the local classNameSuffix; GenerateEntityClass
                // applies the same default, so class names match the file names built above.
                GenerateEntityClass(tableDef, options.classNameSuffix, file);
            }
        }

        /// <summary>
        /// Returns the class text whether or not a file is written. A null or empty saveToFile
        /// means no file output.
        /// </summary>
        internal string GenerateEntityClass(TableDefinitionType tableDef,
            string classNameSuffix = null, string saveToFile = null)
        {
            if (string.IsNullOrEmpty(classNameSuffix))
            {
                classNameSuffix = EntityClassSuffix;
            }

            StringBuilder stringWriter = new StringBuilder();

            stringWriter.Append("public class ");
            stringWriter.Append(tableDef.TableName + classNameSuffix);
            stringWriter.Append(Environment.NewLine);
            stringWriter.Append("{");
            stringWriter.Append(Environment.NewLine);

            DataTypeDOType dataTypeDO;

            foreach (ColumnDefinitionType colDef in tableDef.ColumnDefinitions)
            {
                // The indexer throws KeyNotFoundException when a column's type name, lower-cased,
                // is not among the data source's types.
                dataTypeDO = mapOfDataTypeDOByDataType[colDef.DataTypeName.ToLower()];

                stringWriter.Append("\t");

                stringWriter.Append("public ");
                stringWriter.Append(dataTypeDO.DataType);
                stringWriter.Append(" ");
                // The column name is used verbatim as the property name, with no escaping or
                // renaming.
                stringWriter.Append(colDef.ColumnName);
                stringWriter.Append(" {get; set;}");
                stringWriter.Append(Environment.NewLine);
            }

            stringWriter.Append("}");
            stringWriter.Append(Environment.NewLine);

            if (!string.IsNullOrEmpty(saveToFile))
            {
                // AppendAllText creates the file if it is missing, otherwise keeps existing
                // content and adds this class after it. This is how several tables share one file.
                File.AppendAllText(saveToFile, stringWriter.ToString());
            }

            return stringWriter.ToString();
        }
    }
}
