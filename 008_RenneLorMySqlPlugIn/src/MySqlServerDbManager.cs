/*
 * Serves as the MySQL back end of a database manager: it turns the ADO.NET schema collections of
 * MySql.Data into tables and data objects, and builds and runs DDL for creating and altering
 * tables. Every read opens its own connection through GetConnection, which makes up to three
 * attempts, switches to InitialCatalog when one is set, and returns null after the last attempt
 * fails; the readers then return null as well. Sorting by qualified table name or by ordinal
 * position happens after the connection is closed. The cp and initialCatalog fields are the shared
 * state: initialCatalog steers every later connection, GetCollection clears it for one call, and
 * DropDatabase and SetCurrentSchemaName overwrite it. EditTable compares the live columns with an
 * edited definition and runs comment, drop, add and modify statements in that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Windows;
using MySql.Data.MySqlClient;
using TorlaTra.Public;
using Solvofen.Shared;
using TorlaTra.Dialogs;


namespace RenneLorMySqlPlugIn
{
    /// <summary>
    /// Capability flags and dialect settings are written into the inherited DbConfig. SQL
    /// execution, table naming, truncating and dropping come from RenneLorBaseDbManager through
    /// calls such as ExecuteSQL, GetFullyQualifiedTableName, TruncateTable and DropTable.
    /// </summary>
    class MySqlServerDbManager : RenneLorBaseDbManager
    {
        /// <summary>
        /// Connection parameters passed to the constructor. Only ConnectionString is read from
        /// them, both on every connection attempt and in GetConnectionString.
        /// </summary>
        private ConnectionParamsType cp;
        /// <summary>
        /// Database that each new connection switches to after it opens. Null or empty leaves the
        /// connection on the database named in the connection string. It is written through
        /// InitialCatalog, SetCurrentSchemaName and DropDatabase, and GetCollection clears it for
        /// the length of one call.
        /// </summary>
        private string initialCatalog;

        /// <summary>
        /// Fills the flags that tell callers which features this back end offers. Catalog support
        /// is off, so MySQL databases are handled as schemas: GetCatalogNames returns null, and the
        /// readers put the database name in the second restriction slot.
        /// </summary>
        private void SetupDbConfig()
        {
            DbConfig.SupportsCatalogs = false;  // Changed to false since catalog filter was not working when set to true
            DbConfig.SupportsSchemas = true;
            DbConfig.SupportsForeignKeys = true;
            DbConfig.SupportsForeignKeyColumns = true;
            DbConfig.SupportsIndexColumns = true;
            DbConfig.SupportsStoredProcedures = true;
            DbConfig.SupportsProcedureParameters = true;
            DbConfig.SupportsTriggers = true;
            DbConfig.SupportsUDFs = true;
            DbConfig.SupportsUsers = true;
            DbConfig.SupportsViewColumns = true;
            DbConfig.SupportsTableComments = true;
            DbConfig.SupportsColumnComments = true;
            DbConfig.SupportsAddingTableColumn = true;
            DbConfig.SupportsEditingTableColumn = true;
            DbConfig.SupportsDeletingTableColumn = true;
            DbConfig.SupportsTruncateTable = true;
            DbConfig.SupportsCreateDatabase = true;
            DbConfig.SupportsDropDatabase = true;
            DbConfig.SupportsRenameDatabase = false;
            DbConfig.SupportsBackupRestoreDatabase = false;
            DbConfig.SupportsAttachDetachDatabase = false;
            DbConfig.SupportsChangeDatabasePassword = false;
            DbConfig.SupportsRepairDatabase = false;
            DbConfig.SupportsCompactDatabase = false;
            // Backticks delimit identifiers, which is MySQL's quoting style.
            DbConfig.IdentifierPrefix = "`";
            DbConfig.IdentifierSuffix = "`";
            // The @p marker and the position flag are passed to the base, which uses them to name
            // SQL parameters.
            DbConfig.SqlParameterMarker = "@p";
            DbConfig.AppendSQLParameterPosition = true;
        }

        /// <summary>
        /// The base constructor receives a new, empty DbConfigType. SetupDbConfig runs after it, so
        /// the flags are in place before any other member can be called.
        /// </summary>
        internal MySqlServerDbManager(ConnectionParamsType cp) : base(cp, new DbConfigType(), null)
        {
            this.cp = cp;
            this.SetupDbConfig();
        }

        /// <summary>
        /// A non-empty name makes each connection opened afterwards call ChangeDatabase, unless the
        /// connection already starts on that database. The value stays until it is set again, so
        /// one caller's choice affects every later read.
        /// </summary>
        internal String InitialCatalog
        {
            set { initialCatalog = value; }
            get { return initialCatalog; }
        }

        internal ConnectionParamsType ConnectionParams
        {
            get { return cp; }
        }

        /// <summary>
        /// Reads the provider's DataTypes collection. GetColumnDefsForExistingColumns,
        /// GenerateCreateTableSQL and GetDataTypesEx each call this and build their type lookups
        /// from the result, so each of them opens a separate connection.
        /// </summary>
        public override DataTable GetDataTypes()
        {
            DataTable dataTypes = null;

            // When every attempt fails, GetConnection returns null; this method then returns null,
            // as do the other schema readers here.
            using (MySqlConnection conn = (MySqlConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                dataTypes = conn.GetSchema("DataTypes");
            }
            
            return dataTypes;
        }

        /// <summary>
        /// Lists databases, which this manager presents as schemas. The catalog argument is not
        /// passed on, so the whole Databases collection is returned.
        /// </summary>
        internal DataTable GetSchemas(string catalog = null)
        {
            DataTable schemas = null;

            using (MySqlConnection conn = (MySqlConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                schemas = conn.GetSchema("Databases");
            }

            return schemas;
        }

        /// <summary>
        /// Reads the Tables collection and returns it ordered by fully qualified name. Only schema
        /// and table name restrict the query; the catalog argument does not appear in the
        /// restrictions.
        /// </summary>
        internal DataTable GetTables(string catalog, string schema, string pTableName = null)
        {
            DataTable tables = null;

            // used for filtering the result set: { catalog, owner, table, type }
            using (MySqlConnection conn = (MySqlConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                string[] restrictions = new string[] { null, schema, pTableName, null };
                tables = conn.GetSchema("Tables", restrictions);
            }

            // Clone copies the column layout without any rows, so ImportRow can refill the table
            // in sorted order.
            DataTable sortedTables = tables.Clone();

            string[] fullyQualifiedTableNames = new string[tables.Rows.Count];

            Dictionary<string, DataRow> dictionary = new Dictionary<string, DataRow>(tables.Rows.Count);

            int count = 0;

            foreach (DataRow row in tables.Rows)
            {
                string cat = Convert.ToString(Utils.Field(row, "TABLE_CATALOG"));
                string sch = Convert.ToString(Utils.Field(row, "TABLE_SCHEMA"));
                string tbl = Convert.ToString(Utils.Field(row, "TABLE_NAME"));

                string fullyQualifiedTableName = GetFullyQualifiedTableName(cat, sch, tbl);
                fullyQualifiedTableNames[count++] = fullyQualifiedTableName;

                // Each qualified name has to be unique: a second row with the same name makes
                // Dictionary.Add throw ArgumentException.
                dictionary.Add(fullyQualifiedTableName, row);
            }

            // Array.Sort on strings uses the default comparer, which depends on the current
            // culture, so the order follows culture rules rather than raw character codes.
            Array.Sort(fullyQualifiedTableNames);

            foreach (string fullyQualifiedTableName in fullyQualifiedTableNames)
            {
                DataRow sortedRow = dictionary[fullyQualifiedTableName];
                sortedTables.ImportRow(sortedRow);
            }

            return sortedTables;
        }

        /// <summary>
        /// Runs the same Tables query as GetTables but leaves the rows unsorted. GetTableDefinition
        /// reads only the first row, to get the table comment.
        /// </summary>
        private DataTable GetTableDetails(string schema, string tableName)
        {
            DataTable tableDetails = null;

            // used for filtering the result set: { catalog, owner, table, type }
            using (MySqlConnection conn = (MySqlConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                string[] restrictions = new string[] { null, schema, tableName, null };
                tableDetails = conn.GetSchema("Tables", restrictions);
            }
            return tableDetails;
        }

        /// <summary>
        /// Returns the columns sorted by ORDINAL_POSITION when a table name is given.
        /// columnNamePattern goes unchanged into the fourth restriction slot; GetTableColumnsEx
        /// wraps it in % signs before calling this.
        /// </summary>
        internal DataTable GetTableColumns(string catalog, string schema, string tableName, string columnNamePattern = null)
        {
            DataTable columns = null;

            // used for filtering the result set: { catalog, owner, table, column }
            using (MySqlConnection conn = (MySqlConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                string[] restrictions = new string[] { null, schema, tableName, columnNamePattern };
                columns = conn.GetSchema("Columns", restrictions);
            }

            // Without a table name the rows can come from many tables, and their ordinal positions
            // repeat, since every table has a position 1. Keying by position would then throw, so
            // the rows are returned in provider order instead.
            if (string.IsNullOrEmpty(tableName))
                return columns;

            DataTable sortedColumns = columns.Clone();

            // Within one table the positions are unique, so they can serve as keys. Example: rows
            // that arrive at positions 3, 1, 2 are imported as 1, 2, 3.
            Dictionary<int, DataRow> dictionary = new Dictionary<int, DataRow>(columns.Rows.Count);

            foreach (DataRow row in columns.Rows)
            {
                object value = Utils.Field(row, "ORDINAL_POSITION");
                dictionary.Add(Convert.ToInt32(value), row);
            }

            // Ordinal positions are taken in ascending order, so gaps between them are allowed
            
            List<int> ordinals = new List<int>(dictionary.Keys);
            ordinals.Sort();
            foreach (int ordinal in ordinals)
            {
                // Gaps occur, for example, when columnNamePattern leaves a column out.
                DataRow sortedRow = dictionary[ordinal];
                sortedColumns.ImportRow(sortedRow);
            }

            return sortedColumns;
        }

        /// <summary>
        /// Turns rows of the Columns collection into ColumnDefinitionType objects, which EditTable
        /// compares with the edited definition. Sizes are filled only when the column's type is
        /// found in the DataTypes collection and its CreateParameters name a size or a precision.
        /// If the data types cannot be read, GetDataTypes returns null and the loop over its rows
        /// throws.
        /// </summary>
        internal List<ColumnDefinitionType> GetColumnDefsForExistingColumns(DataTable existingColumns)
        {
            Dictionary<string, DataRow> dictionaryOfDataTypes = new Dictionary<string, DataRow>();
            DataTable dataTypesTable = GetDataTypes();
            foreach (DataRow dtRow in dataTypesTable.Rows)
            {
                // Each key is the CREATEFORMAT with everything from the first parenthesis onward
                // cut off, so DECIMAL(p,s) becomes DECIMAL. Types without a CREATEFORMAT use
                // TypeName instead. Keys are upper-cased so they match the upper-cased
                // DataTypeName below.
                string typeName = Convert.ToString(Utils.Field(dtRow, "CREATEFORMAT"));
                if (string.IsNullOrEmpty(typeName))
                {
                    typeName = Convert.ToString(Utils.Field(dtRow, "TypeName"));
                }
                // First remove the postfix containing the parameter names for MySQL types
                else if (typeName.Contains("("))
                {
                    typeName = typeName.Remove(typeName.IndexOf("("));
                }
                // If two data types reduce to the same key, Add throws ArgumentException.
                dictionaryOfDataTypes.Add(typeName.ToUpper(), dtRow);
            }

            // Convert rows to ColumnDefinitionType and use the other dictionary to match col types
            List<ColumnDefinitionType> columnDefs = new List<ColumnDefinitionType>(existingColumns.Rows.Count);
            // This variable is reused for every column. TryGetValue sets it to null on a miss, so
            // a previous column's type row never carries over to the next column.
            DataRow dataTypesRow = null;

            foreach (DataRow row in existingColumns.Rows)
            {
                if (Convert.ToString(Utils.Field(row, "COLUMN_NAME")) == null)
                    break;

                ColumnDefinitionType columnDef = new ColumnDefinitionType();
                columnDefs.Add(columnDef);

                columnDef.ColumnName = Convert.ToString(Utils.Field(row, "COLUMN_NAME"));

                if (Utils.Field(row, "COLUMN_DEFAULT") != null)
                {
                    columnDef.DefaultValue = ReadColumnDefault(Convert.ToString(Utils.Field(row, "COLUMN_DEFAULT")));
                }

                object value = Utils.Field(row, "IS_NULLABLE");
                // IS_NULLABLE may arrive as a bool or as text. Text goes through bool.Parse first,
                // which accepts True or false in any case. Any other text counts as nullable only
                // if it equals YES ignoring case, so NO gives false. A value of any other type
                // leaves IsNullable at its default.
                if (value.GetType() == typeof(bool))
                {
                    columnDef.IsNullable = (bool)value;
                }
                else if (value.GetType() == typeof(string))
                {
                    string str = (string)value;
                    try
                    {
                        columnDef.IsNullable = bool.Parse(str);
                    }
                    catch (Exception)
                    {
                        if (str.Equals("YES", StringComparison.CurrentCultureIgnoreCase))
                        {
                            columnDef.IsNullable = true;
                        }
                        else
                        {
                            columnDef.IsNullable = false;
                        }
                    }
                }

                string typeName = Convert.ToString(Utils.Field(row, "COLUMN_TYPE"));
                object charMaxLength = Utils.Field(row, "CHARACTER_MAXIMUM_LENGTH");
                object numericPrecision = Utils.Field(row, "NUMERIC_PRECISION");
                object numericScale = Utils.Field(row, "NUMERIC_SCALE");
                string columnDesc = Convert.ToString(Utils.Field(row, "COLUMN_COMMENT"));

                // Get type names from the COLUMN_TYPE string e.g. VARCHAR(50) ==> VARCHAR
                //      find index of left and RIGHT PARENTHESIS
                int leftIndex = typeName.IndexOf("(");
                int rightIndex = typeName.IndexOf(")");
                
                // Check to see if we have hit a LEFT( in this string and if so, remove it:
                if (leftIndex >= 0)
                {
                    // Cuts from the first ( through the first ). Example: int(10) unsigned becomes
                    // int unsigned, and the Split below keeps only INT. Text with no parenthesis
                    // is left as it is.
                    typeName = typeName.Remove(leftIndex, rightIndex-leftIndex+1);
                }

                columnDef.DataTypeName = typeName.Split(' ')[0].ToUpper();

                // The lookup key is the upper-case first word, which matches how the keys were
                // built above.
                dictionaryOfDataTypes.TryGetValue(columnDef.DataTypeName, out dataTypesRow);
                if (dataTypesRow != null)
                {
                    string strParams = Convert.ToString(Utils.Field(dataTypesRow, "CreateParameters"));
                    if (strParams != null)
                    {
                        // These are containment tests, so a CreateParameters of precision,scale
                        // takes the second branch. Example: DECIMAL with precision 10 and scale 2
                        // gives MaxSize 10 and DecimalDigits 2, while VARCHAR with length 50 gives
                        // MaxSize 50. For numeric types MaxSize holds the precision, which is what
                        // GenerateCreateTableSQL expects.
                        if (strParams.Contains("size"))
                        {
                            if (charMaxLength != null)
                                columnDef.MaxSize = Convert.ToInt64(charMaxLength);
                        }
                        else if (strParams.Contains("precision"))
                        {
                            // Precision is copied only when a scale is present. A type that has a
                            // precision but no scale keeps MaxSize at its default.
                            if (numericScale != null)
                            {
                                columnDef.MaxSize = Convert.ToInt64(numericPrecision);
                                columnDef.DecimalDigits = Convert.ToInt32(numericScale);
                            }
                        }
                    }
                }

                columnDef.Description = columnDesc;
                // EXTRA is read by direct indexing rather than through Utils.Field. The text
                // auto_increment, in any case, marks the column as an identity column.
                columnDef.IsIdentity = Convert.ToString(row["EXTRA"]).Equals("auto_increment", StringComparison.CurrentCultureIgnoreCase);
            }

            return columnDefs;
        }

        /// <summary>
        /// Reads the Indexes collection for one table. The fourth slot, the index name, stays open,
        /// so every index of the table is returned.
        /// </summary>
        internal DataTable GetIndexes(string catalog, string schema, string tableName)
        {
            DataTable indexes = null;

            // used for filtering the result set: { catalog, owner, table, index }
            using (MySqlConnection conn = (MySqlConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                string[] restrictions = new string[] { null, schema, tableName, null };
                indexes = conn.GetSchema("Indexes", restrictions);
            }

            return indexes;
        }

        /// <summary>
        /// Returns the columns of one index, sorted by their position within the index. Any
        /// exception, including the one a null connection causes after failed attempts, leaves the
        /// empty table created below. Callers then see an index with no columns rather than an
        /// error.
        /// </summary>
        private DataTable GetIndexColumns(string catalog, string schema, string tableName, string indexName)
        {
            DataTable listOfColumnsInIndex = new DataTable();

            try
            {
                // used for filtering the result set: { catalog, owner, table, index, column }
                using (MySqlConnection conn = (MySqlConnection)GetConnection())
                {
                    string[] restrictions = new string[] { null, schema, tableName, indexName, null };
                    listOfColumnsInIndex = conn.GetSchema("IndexColumns", restrictions);
                }

            }
            catch (Exception)
            {
                // not all providers support this
            }

            // Sort by ordinal pos
            return SortListOfColumnsInIndexByOrdinalPos(listOfColumnsInIndex);
        }

        /// <summary>
        /// Reduces the type name the same way as GetColumnDefsForExistingColumns, reading
        /// CreateFormat, but leaves the case unchanged. Callers lower-case the result for their own
        /// lookups.
        /// </summary>
        private string GetTypeName(DataRow dataTypeRow)
        {
            string typeName = Convert.ToString(Utils.Field(dataTypeRow, "CreateFormat"));
            if (string.IsNullOrEmpty(typeName))
            {
                typeName = Convert.ToString(Utils.Field(dataTypeRow, "TypeName"));
            }
            // First remove the postfix containing the parameter names for MySQL types
            else if (typeName.IndexOf("(") != -1)
            {
                typeName = typeName.Remove(typeName.IndexOf("("));
            }
            return typeName;
        }

        private string GetDataType(DataRow dataTypeRow)
        {
            return Convert.ToString(Utils.Field(dataTypeRow, "DATATYPE"));
        }

        /// <summary>
        /// Conversion failures, such as a DBNull size, give 0.
        /// </summary>
        private long GetColumnSizeForDataType(DataRow dataTypeRow)
        {
            try
            {
                return Convert.ToInt64(Utils.Field(dataTypeRow, "ColumnSize"));
            }
            catch (Exception)
            {
            }
            return 0;
        }

        private string GetCreateParamsForDataType(DataRow dataTypeRow)
        {
            return Convert.ToString(Utils.Field(dataTypeRow, "CreateParameters"));
        }

        /// <summary>
        /// Conversion failures give false.
        /// </summary>
        private bool GetIsDataTypeFixedLength(DataRow dataTypeRow)
        {
            try
            {
                return Convert.ToBoolean(Utils.Field(dataTypeRow, "IsFixedLength"));
            }
            catch (Exception)
            {
            }
            return false;
        }

        private string GetTableComments(DataRow tableRow)
        {
            return Convert.ToString(Utils.Field(tableRow, "TABLE_COMMENT"));
        }

        /// <summary>
        /// Reorders index column rows by ORDINAL_POSITION. The positions have to be unique, which
        /// holds when all rows belong to one index, as GetIndexColumns requests. An empty input
        /// table gives an empty clone.
        /// </summary>
        private static DataTable SortListOfColumnsInIndexByOrdinalPos(DataTable listOfColumnsInIndex)
        {
            DataTable sortedListOfColumnsInIndex = listOfColumnsInIndex.Clone();

            int[] ordinals = new int[listOfColumnsInIndex.Rows.Count];
            Dictionary<int, DataRow> dictionary = new Dictionary<int, DataRow>(listOfColumnsInIndex.Rows.Count);
            int count = 0;
            foreach (DataRow indxColumnsRow in listOfColumnsInIndex.Rows)
            {
                // The (int) cast unboxes the value, so the field must hold an Int32; any other
                // numeric type throws InvalidCastException.
                int ordPos = (int)Utils.Field(indxColumnsRow, "ORDINAL_POSITION");
                ordinals[count++] = ordPos;
                dictionary.Add(ordPos, indxColumnsRow);
            }

            Array.Sort(ordinals);
            foreach (int ordinal in ordinals)
            {
                DataRow sortedRow = dictionary[ordinal];
                sortedListOfColumnsInIndex.ImportRow(sortedRow);
            }
            return sortedListOfColumnsInIndex;
        }

        /// <summary>
        /// Escapes a value with MySqlHelper.EscapeString so it can sit between single quotes in the
        /// generated SQL. Null passes through as null, and string concatenation then treats it as
        /// empty text.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : MySqlHelper.EscapeString(value);
        }

        /// <summary>
        /// MariaDB (10.2.7 and later) reports no default as the text NULL and a string default in
        /// single quotes, where MySQL gives null and the bare string; both are read as MySQL's.
        /// </summary>
        private static string ReadColumnDefault(string value)
        {
            // A bare NULL text counts as no default. A MySQL string default whose value is the
            // word NULL is therefore also read as null.
            if (value == "NULL")
                return null;
            // Worked cases: 'it''s' loses its outer quotes and has the doubled quote undone,
            // giving it's. Values such as 0 or CURRENT_TIMESTAMP come back unchanged. A lone ' has
            // length 1 and stays as it is.
            if (value.Length > 1 && value.StartsWith("'") && value.EndsWith("'"))
                return value.Substring(1, value.Length - 2).Replace("''", "'");
            return value;
        }

        /// <summary>
        /// Builds one CREATE TABLE statement from the definition without running it; CreateTable
        /// runs it. Each column is written as name, type, optional size, NULL or NOT NULL,
        /// AUTO_INCREMENT, DEFAULT and COMMENT, in that order. Example: a VARCHAR column with
        /// MaxSize 50, not nullable, default x becomes name VARCHAR(50) NOT NULL DEFAULT 'x', with
        /// the name between the separator prefix and suffix.
        /// </summary>
        public override string GenerateCreateTableSQL(TableDefinitionType tableDef)
        {
            // Create dictionary of data column -> mySQL data type mappings
            Dictionary<string, DataRow> dictionaryOfTypes = new Dictionary<string, DataRow>();
            DataTable dataTypesTable = GetDataTypes();
            foreach (DataRow dtRow in dataTypesTable.Rows)
            {
                string typeName = GetTypeName(dtRow);
                // Keys are the lower-cased type names. A duplicate name makes Add throw
                // ArgumentException.
                dictionaryOfTypes.Add(typeName.ToLower(), dtRow);
            }

            string sql = Environment.NewLine + "CREATE TABLE " + 
                         this.GetFullyQualifiedTableName(tableDef.Catalog, tableDef.Schema, tableDef.TableName) + "(" + Environment.NewLine;

            int count = 0;
            string pkColumn = null;
            DataRow dTypeRow = null;
            foreach (ColumnDefinitionType colDef in tableDef.ColumnDefinitions)
            {
                string colName = colDef.ColumnName;
                string nullOption = "NOT NULL";
                if (colDef.IsNullable)
                    nullOption = "NULL";
                string dataTypeName = colDef.DataTypeName;
                string defaultValue = colDef.DefaultValue;
                
                long maxSize = +0;
                try
                {
                    maxSize = colDef.MaxSize;
                }
                catch (Exception) {}

                long numericPrecision = 0;
                try
                {
                    // Precision is read from MaxSize, the same field that
                    // GetColumnDefsForExistingColumns and GetTableDefinition fill with
                    // NUMERIC_PRECISION.
                    numericPrecision = colDef.MaxSize;
                }
                catch (Exception) {}

                long numericScale = 0;
                try
                {
                    numericScale = colDef.DecimalDigits;
                }
                catch (Exception) {}

                // A comma and newline go before every column except the first.
                if (count > 0)
                    sql += "," + Environment.NewLine;
                sql += "\t";
                sql += this.GetSchemaSeparatorPrefix() + colName + this.GetSchemaSeparatorSuffix() + " " + dataTypeName;

                // The indexer throws KeyNotFoundException for any DataTypeName the DataTypes
                // collection does not list, so each column's type has to be a type name known to
                // the provider.
                dTypeRow = dictionaryOfTypes[colDef.DataTypeName.ToLower()];

                if( dTypeRow != null )
                {
                    string strTypeParams = Convert.ToString(Utils.Field(dTypeRow, "CreateParameters"));
                    if (strTypeParams != null)
                    {
                        if (strTypeParams.Contains("size"))
                        {
                            if (maxSize > 0)
                                sql += "(" + maxSize + ")";
                        }
                        else if (strTypeParams.Contains("precision"))
                        {
                            // Example: MaxSize 10 with DecimalDigits 2 gives (10,2), and
                            // DecimalDigits 0 gives (10). MaxSize 0 adds no suffix. Size types
                            // follow the same rule with just (n).
                            if( numericPrecision > 0 )
                            {
                                sql += "(" + numericPrecision;
                                if (numericScale > 0)
                                    sql += "," + numericScale;
                                sql += ")";
                            }
                        }
                    }
                }


                sql += " " + nullOption;
                if (colDef.IsIdentity)
                {
                    // The identity column is also remembered for the PRIMARY KEY clause. With
                    // several identity columns, the last one is the one remembered.
                    sql += " AUTO_INCREMENT";
                    pkColumn = colDef.ColumnName;
                }
                
                // The default is always written as a quoted literal, so a numeric default 0
                // becomes DEFAULT '0'.
                if( defaultValue != null )
                    sql += " DEFAULT '" + EscapeSqlLiteral(defaultValue) + "'";

                if (colDef.Description != null && colDef.Description.Trim().Length > 0)
                    sql += " COMMENT '" + EscapeSqlLiteral(colDef.Description.Trim()) + "'";

                count++;
            }
            // Only an identity column produces a PRIMARY KEY clause, and its name is written
            // without the separator prefix and suffix. A definition with no identity column
            // creates a table without a primary key.
            if (!String.IsNullOrEmpty(pkColumn))
            {
                sql += "," + Environment.NewLine + "\t";
                sql += "PRIMARY KEY (" + pkColumn + ")";
            }

            sql += ")";




            // The table comment comes after the closing parenthesis, as a table option.
            if (tableDef.Description != null && tableDef.Description.Trim().Length > 0)
                sql += " COMMENT '" + EscapeSqlLiteral(tableDef.Description.Trim()) + "'";

            return sql;
        }



        /// <summary>
        /// Reports whether EditTable must issue MODIFY COLUMN. Names and type names are compared
        /// ignoring case under the current culture, so varchar against VARCHAR is no change.
        /// DefaultValue and Description are compared as strings by value and with case, so null
        /// differs from an empty string. The first difference found returns true at once.
        /// </summary>
        private bool IsColumnChanged(ColumnDefinitionType existingColumn, ColumnDefinitionType columnToCheck)
        {
            if (!existingColumn.ColumnName.Equals(columnToCheck.ColumnName, StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }

            if (!existingColumn.DataTypeName.Equals(columnToCheck.DataTypeName, StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }

            if (existingColumn.MaxSize != columnToCheck.MaxSize)
            {
                return true;
            }

            if (existingColumn.DecimalDigits != columnToCheck.DecimalDigits)
            {
                return true;
            }

            if (existingColumn.IsNullable != columnToCheck.IsNullable)
            {
                return true;
            }

            if (existingColumn.IsIdentity != columnToCheck.IsIdentity)
            {
                return true;
            }

            if (existingColumn.DefaultValue != columnToCheck.DefaultValue)
            {
                return true;
            }

            if (existingColumn.Description != columnToCheck.Description)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Always returns a statement, even when the description is null, in which case it writes
        /// COMMENT ''. EditTable therefore rewrites or clears the table comment on every edit. The
        /// table name is not schema-qualified, so the statement acts on the connection's current
        /// database.
        /// </summary>
        private string GetTableCommentsSql(TableDefinitionType tableDef)
        {
            return "ALTER TABLE " + this.GetSchemaSeparatorPrefix() + tableDef.TableName + this.GetSchemaSeparatorSuffix() +
                          " COMMENT '" + (tableDef.Description != null ? EscapeSqlLiteral(tableDef.Description.Trim()) : "") + "'";
        }

        /// <summary>
        /// Unlike the other ALTER builders, this one qualifies the table with the schema; the
        /// catalog is passed as null.
        /// </summary>
        private string GetDropColumnSql(string schema, string tableName, string columnName)
        {
            string retVal = "ALTER TABLE " + GetFullyQualifiedTableName(null, schema, tableName) + " DROP COLUMN " +
                                GetSchemaSeparatorPrefix() + columnName + GetSchemaSeparatorSuffix();
            return retVal;
        }

        private string GetAddColumnSql(string tableName, ColumnDefinitionType columnDef)
        {
            string nullOption = "NOT NULL";
            if (columnDef.IsNullable)
                nullOption = "NULL";

            // The table name is not schema-qualified, so the statement targets the connection's
            // current database. The DROP COLUMN statement, by contrast, uses a qualified name. The
            // default is written as a quoted string literal, as in CREATE TABLE. For the size
            // suffix, MaxSize 10 with DecimalDigits 2 gives "(10,2) " and MaxSize 50 alone gives
            // "(50) ". MaxSize 0 gives no suffix, whatever DecimalDigits holds.
            string retVal = "ALTER TABLE " + GetSchemaSeparatorPrefix() + tableName + GetSchemaSeparatorSuffix() + " ADD " +
                                GetSchemaSeparatorPrefix() + columnDef.ColumnName + GetSchemaSeparatorSuffix() + " " + columnDef.DataTypeName + " " +
                                (columnDef.MaxSize > 0 ? (columnDef.DecimalDigits > 0 ? "(" + columnDef.MaxSize + "," + columnDef.DecimalDigits + ") " : "(" + columnDef.MaxSize + ") ") : "") +
                                nullOption +
                                (columnDef.DefaultValue != null ? " DEFAULT '" + EscapeSqlLiteral(columnDef.DefaultValue) + "'" : "") +
                                (columnDef.Description != null ? " COMMENT '" + EscapeSqlLiteral(columnDef.Description) + "'" : "");

            return retVal;
        }

        /// <summary>
        /// EditTable calls this once for each column that IsColumnChanged reports as different.
        /// </summary>
        private string GetModifiedColumnSql(string tableName, ColumnDefinitionType columnDef, ColumnDefinitionType existingColumnDef)
        {
            string nullOption = "NOT NULL";
            if (columnDef.IsNullable)
                nullOption = "NULL";

            // The size and quoted-default rules are the same as for ADD, with two differences:
            // an empty default is left out, and AUTO_INCREMENT is written for identity columns.
            // The column name stays as it is, because EditTable only modifies columns whose names
            // match.
            string retVal = "ALTER TABLE " + GetSchemaSeparatorPrefix() + tableName + GetSchemaSeparatorSuffix() + " MODIFY COLUMN " +
                                GetSchemaSeparatorPrefix() + columnDef.ColumnName + GetSchemaSeparatorSuffix() + " " + columnDef.DataTypeName + " " +
                                (columnDef.MaxSize > 0 ? (columnDef.DecimalDigits > 0 ? "(" + columnDef.MaxSize + "," + columnDef.DecimalDigits + ") " : "(" + columnDef.MaxSize + ") ") : "") +
                                nullOption +
                                (columnDef.DefaultValue != null && columnDef.DefaultValue.Length > 0 ? " DEFAULT '" + EscapeSqlLiteral(columnDef.DefaultValue) + "'" : "") +
                                (columnDef.IsIdentity ? " AUTO_INCREMENT" : "") +
                                (columnDef.Description != null ? " COMMENT '" + EscapeSqlLiteral(columnDef.Description) + "'" : "");
            return retVal;
        }

        /// <summary>
        /// Makes up to three attempts to open a connection, with a one-second pause after each
        /// failure. Example: two failures and then a success take about two seconds and return the
        /// open connection with LastErrorMessage empty. Three failures take about three seconds,
        /// show the last error in a dialog and return null. The caller owns the returned connection
        /// and disposes of it, as the using blocks here do.
        /// </summary>
        private MySqlConnection GetMySQLServerConnection()
        {
            int _Retries = 3;

            int i;
            base.LastErrorMessage = string.Empty;
            MySqlConnection conn = null;
            // The loop stops once conn is set; on success, the break ends it directly.
            for (i = 0; i < _Retries && conn == null; i++)
            {
                try
                {
                    conn = new MySqlConnection(this.cp.ConnectionString);

                    conn.Open();

                    // ChangeDatabase is called only when InitialCatalog names a database other
                    // than the current one. A failure here, such as an unknown database name,
                    // counts as a failed attempt and is retried.
                    if (!string.IsNullOrEmpty(this.InitialCatalog))
                    {
                        if( this.InitialCatalog != conn.Database )
                        {
                            conn.ChangeDatabase(this.InitialCatalog);
                        }
                    }
                    
                    // Cleared again so that an error from an earlier attempt does not raise a
                    // dialog after a later success.
                    base.LastErrorMessage = string.Empty;
                    break;
                }
                catch (Exception ex)
                {
                    base.LastErrorMessage = ex.Message;
                    conn = null;
                    Thread.Sleep(1000);
                }
            }

            // The dialog appears only when the last attempt failed.
            if (!string.IsNullOrEmpty(base.LastErrorMessage))
            {
                ShowMessage.ShowError(base.LastErrorMessage);
            }

            return conn;
        }

        /// <summary>
        /// Every connection opened in this class goes through the retry logic above, and so does
        /// any base-class code that calls GetConnection.
        /// </summary>
        public override DbConnection GetConnection()
        {
            return GetMySQLServerConnection();
        }


        /*
		 * Collections & Restrictions
		 * */
        internal DataTable GetCollection(CollectionIdEnumType collectionIdEnum)
        {
            // InitialCatalog is cleared for this call, so the connection stays on the database
            // from the connection string. It is restored on both return paths below.
            string temp = this.InitialCatalog;
            this.InitialCatalog = null;
            DataTable dataTable = null;
            using (MySqlConnection conn = (MySqlConnection)this.GetConnection())
            {
                if (conn == null)
                {
                    this.InitialCatalog = temp;
                    return null;
                }
                // An enum value not listed here leaves dataTable null.
                switch (collectionIdEnum)
                {
                    case CollectionIdEnumType.MetaDataCollections:
                        dataTable = conn.GetSchema("MetaDataCollections");
                        break;
                    case CollectionIdEnumType.Restrictions:
                        dataTable = conn.GetSchema("Restrictions");
                        break;
                    case CollectionIdEnumType.DataSourceInformation:
                        dataTable = conn.GetSchema("DataSourceInformation");
                        break;
                    case CollectionIdEnumType.DataTypes:
                        dataTable = conn.GetSchema("DataTypes");
                        break;
                    case CollectionIdEnumType.ReservedWords:
                        dataTable = conn.GetSchema("ReservedWords");
                        break;
                    // Catalogs is served from the provider's Databases collection.
                    case CollectionIdEnumType.Catalogs:
                        dataTable = conn.GetSchema("Databases");
                        break;
                    case CollectionIdEnumType.Columns:
                        dataTable = conn.GetSchema("Columns");
                        break;
                    case CollectionIdEnumType.ForeignKeys:
                        dataTable = conn.GetSchema("Foreign Keys");
                        break;
                    case CollectionIdEnumType.ForeignKeyColumns:
                        dataTable = conn.GetSchema("Foreign Key Columns");
                        break;
                    case CollectionIdEnumType.Indexes:
                        dataTable = conn.GetSchema("Indexes");
                        break;
                    case CollectionIdEnumType.IndexColumns:
                        dataTable = conn.GetSchema("IndexColumns");
                        break;
                    case CollectionIdEnumType.Procedures:
                        dataTable = conn.GetSchema("Procedures");
                        break;
                    case CollectionIdEnumType.ProcedureParameters:
                        dataTable = conn.GetSchema("Procedure Parameters");
                        break;
                    case CollectionIdEnumType.Tables:
                        dataTable = conn.GetSchema("Tables");
                        break;
                    case CollectionIdEnumType.Triggers:
                        dataTable = conn.GetSchema("Triggers");
                        break;
                    case CollectionIdEnumType.UDF:
                        dataTable = conn.GetSchema("UDF");
                        break;
                    case CollectionIdEnumType.Users:
                        dataTable = conn.GetSchema("Users");
                        break;
                    case CollectionIdEnumType.Views:
                        dataTable = conn.GetSchema("Views");
                        break;
                    case CollectionIdEnumType.ViewColumns:
                        dataTable = conn.GetSchema("ViewColumns");
                        break;
                }
            }
            this.InitialCatalog = temp;
            return dataTable;
        }

        /// <summary>
        /// This and the next readers take whole collections without restrictions, and each returns
        /// null when no connection can be opened.
        /// </summary>
        internal DataTable GetMetaDataCollections()
        {
            DataTable metaDataCollectionsTable = null;
            using (MySqlConnection conn = (MySqlConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                metaDataCollectionsTable =  conn.GetSchema("MetaDataCollections");
            }
            return metaDataCollectionsTable;
        }

        internal DataTable GetRestrictions()
        {
            DataTable restrictions = null;
            using (MySqlConnection conn = (MySqlConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                restrictions = conn.GetSchema("Restrictions");
            }
            return restrictions;
        }

        internal DataTable GetDataSourceInformation()
        {
            // return API Information
            DataTable api = null;
            using (MySqlConnection conn = (MySqlConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                api = conn.GetSchema("DataSourceInformation");
            }
            return api;
        }

        /// <summary>
        /// Turns each DataTypes row into a DataTypeDOType, taking the name from GetTypeName. Size
        /// and fixed-length fall back to 0 and false when they cannot be converted.
        /// GetTableDefinition uses the result to look up CreateParameters by type name.
        /// </summary>
        internal List<DataTypeDOType> GetDataTypesEx()
        {
            DataTable dataTypesTable = GetDataTypes();
            List<DataTypeDOType> dataTypes = new List<DataTypeDOType>(dataTypesTable.Rows.Count);

            foreach(DataRow row in dataTypesTable.Rows) {
                DataTypeDOType dataType = new DataTypeDOType();
                dataTypes.Add(dataType);

                dataType.TypeName = GetTypeName(row);
                dataType.DataType = GetDataType(row);
                dataType.ColumnSize = GetColumnSizeForDataType(row);
                dataType.CreateParameters = GetCreateParamsForDataType(row);
                dataType.IsFixedLength = GetIsDataTypeFixedLength(row);
            }
            return dataTypes;
        }

        internal DataTable GetReservedWords()
        {
            DataTable reservedWords = null;
            using (MySqlConnection conn = (MySqlConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                reservedWords = conn.GetSchema("ReservedWords");
            }
            return reservedWords;
        }

        /// <summary>
        /// Returns null because catalog support is switched off in SetupDbConfig; databases are
        /// listed through GetSchemaNames instead.
        /// </summary>
        internal string[] GetCatalogNames()
        {
            return null;
        }

        /// <summary>
        /// Ignores catalogName and returns every database from the Databases collection in provider
        /// order, or null if no connection can be opened.
        /// </summary>
        internal string[] GetSchemaNames(string catalogName)
        {
            DataTable schemas = GetSchemas();
            if (schemas == null)
                return null;
            string[] retVal = new string[schemas.Rows.Count];
            int i = 0;
            foreach (DataRow schemaRow in schemas.Rows) // Iterate the rows in the schemas collection.
            {
                retVal[i++] = Convert.ToString(Utils.Field(schemaRow, "DATABASE_NAME"));
            }
            return retVal;
        }

        /// <summary>
        /// Shows the user dialog and, if it is confirmed, runs CREATE USER and then GRANT ALL. Any
        /// exception from either statement is caught and ends the method with no message. A user
        /// created before a failed GRANT therefore keeps no privileges from this call.
        /// </summary>
        internal void CreateDatabaseUser()
        {
            CreateDatabaseUserDLG createDlg = new CreateDatabaseUserDLG();
            if (createDlg.ShowDialog() != true)
                return;

            string sqlCreate = string.Empty;
            SQLStatementType sql = null;
            try
            {
                // The account takes the form 'name'@'%', which can connect from any host. The
                // trimmed name and the password are escaped for single quotes, and an empty
                // password leaves out IDENTIFIED BY.
                string userName = "'" + EscapeSqlLiteral(createDlg.UserName.Trim()) + "'@'%'";
                sqlCreate = "CREATE USER " + userName;
                if (!string.IsNullOrEmpty(createDlg.Password))
                {
                    sqlCreate += " IDENTIFIED BY '" + EscapeSqlLiteral(createDlg.Password) + "'";
                }
                sql = new SQLStatementType(sqlCreate);

                ExecuteSQL(sql);

                // With no current database, ALL is granted on every database (*.*). Otherwise it
                // is granted only on InitialCatalog, whose backticks are doubled so it stays a
                // single quoted identifier.
                if (String.IsNullOrEmpty(this.InitialCatalog))
                {
                    sqlCreate = "GRANT ALL ON *.* TO " + userName;
                }
                else
                {
                    sqlCreate = "GRANT ALL ON `" + InitialCatalog.Replace("`", "``") + "`.* TO " + userName;
                }

                sql = new SQLStatementType(sqlCreate);
                ExecuteSQL(sql);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds one ListOfTablesDOType per table, in the sorted order from GetTables.
        /// fillColumnDetails adds a separate column query, and so a separate connection, for each
        /// table. Returns null when the table list cannot be read.
        /// </summary>
        internal ListOfTablesDOType[] GetTablesEx(string catalog, string schema, bool fillColumnDetails, bool fillRowCounts, bool getTableComments = true, string tableName = null)
        {
            DataTable tablesDataTable = GetTables(catalog, schema, tableName);
            if (tablesDataTable == null)
                return null;

            ListOfTablesDOType[] retVal = new ListOfTablesDOType[tablesDataTable.Rows.Count];
            int i = 0;
            foreach (DataRow tableRow in tablesDataTable.Rows)
            {
                ListOfTablesDOType list = new ListOfTablesDOType();
                retVal[i++] = list;

                list.CatalogName = Convert.ToString(tableRow["TABLE_CATALOG"]);
                list.SchemaName = Convert.ToString(tableRow["TABLE_SCHEMA"]);
                list.TableName = Convert.ToString(tableRow["TABLE_NAME"]);
                if (getTableComments)
                {
                    list.Description = Convert.ToString(tableRow["TABLE_COMMENT"]);
                }

                // TABLE_ROWS is an estimate for InnoDB tables. A DBNull or unconvertible value
                // gives 0.
                if(fillRowCounts) {
                    try
                    {
                        list.NumberOfRows = Convert.ToInt32(tableRow["TABLE_ROWS"]);
                    }
                    catch( Exception )
                    {
                        list.NumberOfRows = 0;
                    }
                }

                // If reading the columns fails, the table stays in the result with NumberOfColumns
                // 0.
                if (fillColumnDetails)
                {
                    try
                    {
                        list.SetColumns(GetTableColumnsEx(list.CatalogName, list.SchemaName, list.TableName));
                        list.NumberOfColumns = list.GetColumns().Count;
                    }
                    catch (Exception)
                    {
                        list.NumberOfColumns = 0;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Maps the Columns collection into ListOfColumnsDOType objects. With
        /// populateOnlyColumnNames set, only the four name fields are filled.
        /// </summary>
        public override
        List<ListOfColumnsDOType> GetTableColumnsEx(string catalog, string schema, string tableName, string columnNamePattern = null, bool populateOnlyColumnNames = false)
        {
            // The pattern is wrapped as %pattern%, so a null or empty pattern becomes %%. When a
            // table name is given, GetTableColumns returns the rows sorted by ordinal position.
            DataTable columnsTable = GetTableColumns(catalog, schema, tableName, ("%" + columnNamePattern + "%"));
            if (columnsTable == null)
                return null;

            List<ListOfColumnsDOType> retVal = new List<ListOfColumnsDOType>(columnsTable.Rows.Count);
            foreach (DataRow columnRow in columnsTable.Rows)
            {
                ListOfColumnsDOType list = new ListOfColumnsDOType();
                retVal.Add(list);

                list.CatalogName = Convert.ToString(columnRow["TABLE_CATALOG"]);
                list.SchemaName = Convert.ToString(columnRow["TABLE_SCHEMA"]);
                list.TableName = Convert.ToString(columnRow["TABLE_NAME"]);
                list.ColumnName = Convert.ToString(columnRow["COLUMN_NAME"]);

                if (!populateOnlyColumnNames)
                {
                    list.OrdinalPosition = Convert.ToInt32(columnRow["ORDINAL_POSITION"]);
                    
                    object defaultValue = columnRow["COLUMN_DEFAULT"];
                    if(defaultValue != DBNull.Value) 
                    {
                        list.HasDefault = true;
                        list.DefaultValue = Convert.ToString(columnRow["COLUMN_DEFAULT"]);
                    }

                    // Only the exact text NO marks a column as not nullable. Any other value,
                    // including a DBNull read as empty text, counts as nullable.
                    if (Convert.ToString(columnRow["IS_NULLABLE"]).Equals("NO"))
                    {
                        list.IsNullable = false;
                    }
                    else
                    {
                        list.IsNullable = true;
                    }

                    list.DataType = Convert.ToString(columnRow["DATA_TYPE"]).ToUpper();
                    if (columnRow["CHARACTER_MAXIMUM_LENGTH"] != DBNull.Value)
                    {
                        list.CharacterMaxLength = Convert.ToInt64(columnRow["CHARACTER_MAXIMUM_LENGTH"]);
                    }
                    if (columnRow["NUMERIC_PRECISION"] != DBNull.Value)
                    {
                        list.NumericPrecision = Convert.ToInt64(columnRow["NUMERIC_PRECISION"]);
                    }
                    if (columnRow["NUMERIC_SCALE"] != DBNull.Value)
                    {
                        list.NumericScale = Convert.ToInt64(columnRow["NUMERIC_SCALE"]);
                    }
                    list.Description = Convert.ToString(columnRow["COLUMN_COMMENT"]);
                    list.IsPrimaryKey = false;
                    list.IsUnique = false;
                    // COLUMN_KEY is compared ignoring case: pri marks the primary key and uni a
                    // unique key. Other values, such as mul, set neither flag.
                    if (columnRow["COLUMN_KEY"] != DBNull.Value)
                    {
                        string isKey = Convert.ToString(columnRow["COLUMN_KEY"]);
                        if (isKey.ToLower().Equals("pri"))
                        {
                            list.IsPrimaryKey = true;
                        }
                        if (isKey.ToLower().Equals("uni"))
                        {
                            list.IsUnique = true;
                        }
                    }
                    list.IsAutoIncrement = Convert.ToString(columnRow["EXTRA"]).Equals("auto_increment", StringComparison.CurrentCultureIgnoreCase);                 
                    // TypeName and NetDataType both receive the upper-case DATA_TYPE, such as
                    // VARCHAR, with no mapping to .NET types.
                    list.TypeName = list.DataType;
                    list.NetDataType = list.DataType;
                }

            }
            return retVal;
        }

        /// <summary>
        /// Returns the first index whose PRIMARY field converts to true, with its columns in index
        /// order, or null when the table has no such index.
        /// </summary>
        public override IndexDO GetPrimaryKeys(string catalog, string schema, string tableName)
        {
            DataTable indexes = GetIndexes(catalog, schema, tableName);

            DataRow pkRow = null;
            foreach (DataRow row in indexes.Rows)
            {
                bool primary = Convert.ToBoolean(Utils.Field(row, "PRIMARY"));
                if (primary)
                {
                    pkRow = row;
                    break;
                }
            }
            if (pkRow == null)
                return null;

            IndexDO indx = new IndexDO(GetColumnNamePrefix(), GetColumnNameSuffix());

            // Catalog and schema are taken from the index row here, whereas GetIndexesEx copies
            // the caller's arguments.
            indx.Catalog = Convert.ToString(pkRow["INDEX_CATALOG"]);
            indx.Schema = Convert.ToString(pkRow["INDEX_SCHEMA"]);
            indx.TableName = Convert.ToString(pkRow["TABLE_NAME"]);
            indx.IndexName = Convert.ToString(pkRow["INDEX_NAME"]);
            indx.IsPrimary = true;
            indx.IsUnique = true;

            // Get columns
            DataTable indexColumns = GetIndexColumns(catalog, schema, tableName, indx.IndexName);
            // Columns come from GetIndexColumns, already sorted by position. An empty result there
            // gives a key with no fields.
            foreach (DataRow row1 in indexColumns.Rows)
            {
                IndexField indxFld = new IndexField();
                indxFld.ColumnName = Convert.ToString(row1["COLUMN_NAME"]);
                indxFld.OrdinalPosition = Convert.ToInt64(row1["ORDINAL_POSITION"]);

                indx.AddIndexField(indxFld);
            }

            return indx;
        }


        /// <summary>
        /// Builds an IndexDO for every index of the table. The index list is read twice, once here
        /// and once inside GetPrimaryKeys, and each index then gets its own column query. A table
        /// with n indexes therefore opens at least n + 2 connections.
        /// </summary>
        internal List<IndexDO> GetIndexesEx(string catalog, string schema, string tableName)
        {
            DataTable indexes = GetIndexes(catalog, schema, tableName); 
            IndexDO pKeys = GetPrimaryKeys(catalog,schema,tableName);

            List<IndexDO> indexesList = new List<IndexDO>(indexes.Rows.Count);

            foreach (DataRow row in indexes.Rows)
            {
                IndexDO indx = new IndexDO(this.GetColumnNamePrefix(), this.GetColumnNameSuffix());
                indexesList.Add(indx);
                indx.Catalog = catalog;
                indx.Schema = schema;
                indx.TableName = tableName;
                indx.IndexName = Convert.ToString(Utils.Field(row, "INDEX_NAME"));
                // The primary index is recognised by name. Other indexes get no IsPrimary or
                // IsUnique assignment here.
                if(pKeys != null && pKeys.IndexName.Equals(indx.IndexName)) {
                    indx.IsPrimary = true;
                    indx.IsUnique = true;
                }

                // Get columns
                DataTable indexColumns = GetIndexColumns(catalog, indx.Schema, tableName, indx.IndexName);
                foreach (DataRow row1 in indexColumns.Rows)
                {
                    IndexField indxFld = new IndexField();
                    indxFld.ColumnName = Convert.ToString(Utils.Field(row1, "COLUMN_NAME"));
                    indxFld.OrdinalPosition = Convert.ToInt64(Utils.Field(row1, "ORDINAL_POSITION"));

                    indx.AddIndexField(indxFld);
                }
            }

            return indexesList;
        }

        /// <summary>
        /// Unlike the other readers, this one passes the catalog argument through as the first
        /// restriction, along with the schema and view name.
        /// </summary>
        internal DataTable GetViews(string catalog, string schema, string viewName = null)
        {
            DataTable views = null;

            // used for filtering the result set: { catalog, owner, view }
            using (MySqlConnection conn = (MySqlConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                string[] restrictions = new string[] { catalog, schema, viewName };
                views = conn.GetSchema("Views", restrictions);
            }

            return views;
        }

        /// <summary>
        /// Catalog and schema in each result come from the arguments, not from the rows. The view
        /// text comes from VIEW_DEFINITION.
        /// </summary>
        internal List<ViewDOType> GetViewsEx(string catalog, string schema, string viewName)
        {
            DataTable viewsTable = GetViews(catalog, schema, viewName);
            if (viewsTable == null)
                return null;

            List<ViewDOType> retVal = new List<ViewDOType>();
            foreach (DataRow viewRow in viewsTable.Rows)
            {
                ViewDOType list = new ViewDOType();
                list.CatalogName = catalog;
                list.SchemaName = schema;
                list.ViewName = Convert.ToString(viewRow["TABLE_NAME"]);
                list.ViewSQL = Convert.ToString(viewRow["VIEW_DEFINITION"]);

                retVal.Add(list);
            }

            return retVal;
        }

        /// <summary>
        /// Restricts by schema, view name and column name; a null argument leaves that slot open.
        /// </summary>
        internal
        DataTable GetViewColumns(string catalog, string schema, string viewName, string viewColumnName)
        {
            DataTable viewColumns = null;

            // used for filtering the result set: { catalog, owner, view, column }
            using (MySqlConnection conn = (MySqlConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                string[] restrictions = new string[] { null, schema, viewName, viewColumnName };
                viewColumns = conn.GetSchema("ViewColumns", restrictions);
            }

            return viewColumns;
        }

        /// <summary>
        /// Lists every routine in the schema, since the name and type slots stay open.
        /// </summary>
        internal DataTable GetStoredProcedures(string catalog, string schema)
        {
            DataTable storedProcedures = null;

            // used for filtering the result set: { catalog, owner, name, type }
            using (MySqlConnection conn = (MySqlConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                string[] restrictions = new string[] { null, schema, null, null };
                storedProcedures = conn.GetSchema("Procedures", restrictions);
            }

            return storedProcedures;
        }





        /// <summary>
        /// Lists every trigger in the schema, for all of its tables.
        /// </summary>
        internal
        DataTable GetTriggers(string catalog, string schema)
        {
            DataTable triggers = null;

            // used for filtering the result set: { catalog, owner, table, trigger }
            using (MySqlConnection conn = (MySqlConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                string[] restrictions = new string[] { null, schema, null, null };
                triggers = conn.GetSchema("Triggers", restrictions);
            }

            return triggers;
        }

        internal
        DataTable GetUsers(string catalog, string schema)
        {
            DataTable users = null;

            // The only restriction is a user name; MySQL accounts belong to the server, not to a
            // schema, so all of them are listed.
            using (MySqlConnection conn = (MySqlConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                users = conn.GetSchema("Users");
            }

            return users;
        }

        /// <summary>
        /// Before the base drops the database, initialCatalog is pointed at information_schema,
        /// which always exists, so the connections the base opens do not switch into the database
        /// being dropped. The setting is not restored, so later connections also use
        /// information_schema until a new schema is chosen.
        /// </summary>
        public override bool DropDatabase(string databaseName)
        {
            initialCatalog = "information_schema";
            return base.DropDatabase(databaseName);
        }

        /// <summary>
        /// Truncates each table listed by GetTablesEx, without column details or row counts, with
        /// one TruncateTable call per table. Nothing happens when the list cannot be read.
        /// </summary>
        internal void TruncateAllTables(string catalog, string schema)
        {
            ListOfTablesDOType[] tables = this.GetTablesEx(catalog, schema, false, false);
            if (tables == null)
                return;

            foreach (ListOfTablesDOType tbl in tables)
            {
                this.TruncateTable(catalog, schema, tbl.TableName);
            }
        }

        /// <summary>
        /// Drops each table of the schema in the sorted order from GetTables, with one DropTable
        /// call per table.
        /// </summary>
        internal 
        void DropAllTables(string catalog, string schema)
        {
            ListOfTablesDOType[] tables = this.GetTablesEx(catalog, schema, false, false);
            if (tables == null)
                return;

            foreach (ListOfTablesDOType tbl in tables)
            {
                DropTable(catalog, schema, tbl.TableName);
            }
        }

        /// <summary>
        /// Builds the statement, runs it through ExecuteSQL and returns the SQL text that was run.
        /// </summary>
        public override string CreateTable(TableDefinitionType tableDef)
        {
            string sql = GenerateCreateTableSQL(tableDef);
            this.ExecuteSQL(sql);
            return sql;
        }

        /// <summary>
        /// Applies an edited table definition by comparing it with the live columns. Columns are
        /// matched by exact, case-sensitive name, so a renamed column, even one that differs only
        /// in case, becomes a DROP of the old name plus an ADD of the new one, and the old column's
        /// data goes with the drop. Example: live id, name and edited id, title give DROP name, ADD
        /// title, and MODIFY id only if IsColumnChanged finds a difference.
        /// </summary>
        internal void EditTable(TableDefinitionType newTableDef)
        {
            // Generate SQLs to update tables
            DataTable existingColumns = GetTableColumns(newTableDef.Catalog, newTableDef.Schema, newTableDef.TableName);
            // The live columns are read and converted first, which takes two connections: one for
            // the columns and one for the data types.
            List<ColumnDefinitionType> existingColumnDefs = GetColumnDefsForExistingColumns(existingColumns);

            List<ColumnDefinitionType> colDefsFromForm = newTableDef.ColumnDefinitions;

            // Hashtable.Add throws ArgumentException on a duplicate name, so neither the live
            // table nor the edited definition may repeat a column name.
            Hashtable htCols = new Hashtable();
            foreach (ColumnDefinitionType colDef in existingColumnDefs)
            {
                htCols.Add(colDef.ColumnName, colDef);
            }

            Hashtable htColsFromForm = new Hashtable();
            foreach (ColumnDefinitionType colDef in colDefsFromForm)
            {
                htColsFromForm.Add(colDef.ColumnName, colDef);
            }

            ArrayList deletedCols = new ArrayList(); // List of columns that are deleted from the form
            // Hashtable keys are enumerated in no defined order, so drop and modify statements
            // come out in an arbitrary order, while added columns follow the order of the edited
            // definition.
            foreach (string colName in htCols.Keys)
            {
                if (!htColsFromForm.ContainsKey(colName))
                {
                    deletedCols.Add(colName);
                }
            }

            ArrayList newCols = new ArrayList();     // List of columns that are added on the form
            foreach (ColumnDefinitionType colDef in colDefsFromForm)
            {
                if (!htCols.ContainsKey(colDef.ColumnName))
                {
                    newCols.Add(colDef.ColumnName);
                }
            }

            ArrayList modifiedCols = new ArrayList();    // List of column that have been changed
            foreach (string colName in htCols.Keys)
            {
                if (htColsFromForm.ContainsKey(colName))
                {
                    ColumnDefinitionType colDef = (ColumnDefinitionType)htCols[colName];
                    ColumnDefinitionType colDefFromForm = (ColumnDefinitionType)htColsFromForm[colName];

                    bool columnChanged = IsColumnChanged(colDef, colDefFromForm);
                    if (columnChanged)
                    {
                        modifiedCols.Add(colName);
                    }
                }
            }

            ArrayList sqlsToModifyTable = new ArrayList();

            // Table Description
            string tableDe = GetTableCommentsSql(newTableDef);
            // Statements run in this order: table comment, drops, adds, then modifies. Each goes
            // through ExecuteSQL on its own, and MySQL commits each DDL statement as it runs, so
            // changes made before a failing statement are not undone.
            if (tableDe != null && tableDe.Trim().Length > 0)
            {
                sqlsToModifyTable.Add(tableDe);
            }

            // Drop Columns
            foreach (string colName in deletedCols)
            {
                sqlsToModifyTable.Add(GetDropColumnSql(newTableDef.Schema, newTableDef.TableName, colName));
            }

            // Add New Columns
            foreach (string colName in newCols)
            {
                ColumnDefinitionType columnDef = (ColumnDefinitionType)htColsFromForm[colName];
                sqlsToModifyTable.Add(GetAddColumnSql(newTableDef.TableName, columnDef));
            }

            // Modify Columns
            foreach (string colName in modifiedCols)
            {
                ColumnDefinitionType columnDef = (ColumnDefinitionType)htColsFromForm[colName];
                ColumnDefinitionType existingColumnDef = (ColumnDefinitionType)htCols[colName];
                sqlsToModifyTable.Add(GetModifiedColumnSql(newTableDef.TableName, columnDef, existingColumnDef));
            }

            foreach (string sql in sqlsToModifyTable)
            {
                this.ExecuteSQL(sql);
            }

        }

        /// <summary>
        /// Builds the definition in ordinal order and needs positions 1 to n
        /// with no gaps. A DATA_TYPE missing from the type list throws KeyNotFoundException at the
        /// lookup below. A table that does not exist throws at Rows[0].
        /// </summary>
        public override TableDefinitionType GetTableDefinition(string catalog, string schema, string tableName)
        {
            // Uses three separate connections, for the table details, the columns and the data
            // types. The data types are keyed by the lower-cased TypeName from GetTypeName.
            DataTable tableDetails = GetTableDetails(schema, tableName);
            DataTable tableColumns = GetTableColumns(catalog, schema, tableName);
            
            List<DataTypeDOType> dataTypes = GetDataTypesEx();

            Dictionary<int, DataRow> dictionaryOfColumns = new Dictionary<int, DataRow>(tableColumns.Rows.Count);

            foreach (DataRow row in tableColumns.Rows)
            {
                object value = Utils.Field(row, "ORDINAL_POSITION");
                dictionaryOfColumns.Add(Convert.ToInt32(value), row);
            }

            Dictionary<string, DataTypeDOType> dictionaryOfDataTypes = new Dictionary<string, DataTypeDOType>(dataTypes.Count);
            foreach (DataTypeDOType type in dataTypes)
            {
                dictionaryOfDataTypes.Add(type.TypeName.ToLower(), type);
            }

            List<ColumnDefinitionType> colDefs = new List<ColumnDefinitionType>(tableColumns.Rows.Count);
            for (int i = 0; i < tableColumns.Rows.Count; i++)
            {
                // GetTableColumns has already sorted the rows, but the lookup by position i + 1
                // fixes the order independently of that. Example: positions 1, 2, 3 are added in
                // that order.
                DataRow row = dictionaryOfColumns[i + 1];

                ColumnDefinitionType colDef = new ColumnDefinitionType();
                colDefs.Add(colDef);
                colDef.ColumnName = Convert.ToString(Utils.Field(row, "COLUMN_NAME"));
                colDef.DataTypeName = Convert.ToString(Utils.Field(row, "DATA_TYPE")).ToUpper();

                string strParams = dictionaryOfDataTypes[colDef.DataTypeName.ToLower()].CreateParameters;
                if (!string.IsNullOrEmpty(strParams))
                {
                    // These are exact comparisons, unlike the Contains tests in
                    // GetColumnDefsForExistingColumns: only a CreateParameters equal to size or
                    // precision,scale fills sizes. Example: DECIMAL(10,2) gives MaxSize 10 and
                    // DecimalDigits 2, and a size type with length 255 gives MaxSize 255 and
                    // DecimalDigits 0. A conversion failure, such as DBNull, leaves the remaining
                    // values unchanged.
                    if (strParams.Equals("size", StringComparison.CurrentCultureIgnoreCase))
                    {
                        try
                        {
                            colDef.MaxSize = Convert.ToInt64(Utils.Field(row, "CHARACTER_MAXIMUM_LENGTH"));
                            colDef.DecimalDigits = 0;
                        }
                        catch (Exception) { }
                    }
                    else if (strParams.Equals("precision,scale", StringComparison.CurrentCultureIgnoreCase))
                    {
                        try
                        {
                            colDef.MaxSize = Convert.ToInt64(Utils.Field(row, "NUMERIC_PRECISION"));
                            colDef.DecimalDigits = Convert.ToInt32(Utils.Field(row, "NUMERIC_SCALE"));
                        }
                        catch (Exception) { }
                    }
                }

                // The column is nullable unless IS_NULLABLE is NO, in any case.
                if (Convert.ToString(Utils.Field(row, "IS_NULLABLE")).Equals("NO", StringComparison.CurrentCultureIgnoreCase))
                {
                    colDef.IsNullable = false;
                }
                else
                {
                    colDef.IsNullable = true;
                }

                // Defaults pass through ReadColumnDefault, so MariaDB's quoted form and MySQL's
                // bare form give the same DefaultValue.
                if (Utils.Field(row, "COLUMN_DEFAULT") != null)
                {
                    colDef.DefaultValue = ReadColumnDefault(Convert.ToString(Utils.Field(row, "COLUMN_DEFAULT")));
                }

                colDef.Description = Convert.ToString(Utils.Field(row, "COLUMN_COMMENT"));
                colDef.OrdinalPosition = Convert.ToInt64(Utils.Field(row, "ORDINAL_POSITION"));
                colDef.IsIdentity = Convert.ToString(row["EXTRA"]).Equals("auto_increment", StringComparison.CurrentCultureIgnoreCase);
            }

            // The catalog in the returned definition is always null, in line with catalog support
            // being switched off.
            TableDefinitionType tableDef = new TableDefinitionType(null, schema, tableName, colDefs);
            tableDef.Description = GetTableComments(tableDetails.Rows[0]);
            return tableDef;
        }

        /// <summary>
        /// The names are inserted exactly as given, without the separator prefix and suffix, so
        /// callers supply any quoting or schema qualification themselves. Returns true whenever
        /// ExecuteSQL returns.
        /// </summary>
        internal bool RenameTable(string oldTableName, string newTableName)
        {
            string sqlCreate = "RENAME TABLE " + oldTableName + " TO " + newTableName;
            this.ExecuteSQL(sqlCreate);
            return true;
        }

        /// <summary>
        /// Has the same effect as setting InitialCatalog: connections opened afterwards switch to
        /// schemaName.
        /// </summary>
        internal void SetCurrentSchemaName(string schemaName)
        {
            this.initialCatalog = schemaName;
        }

        /*
		 * Support methods:
		 * */
        public override Boolean IsFromClauseRequiredInDeleteStatement()
        {
            // Tells the base that DELETE statements take a FROM clause, as in MySQL's DELETE FROM
            // syntax.
            return true;
        }

        public override DbCommandBuilder GetCommandBuilder()
        {
            return new MySqlCommandBuilder();
        }

        /// <summary>
        /// The as cast yields null for a command that is not a MySqlCommand, which gives an adapter
        /// with no select command.
        /// </summary>
        public override DbDataAdapter GetDbDataAdapter(System.Data.IDbCommand selectCommand)
        {
            return new MySqlDataAdapter((MySqlCommand)(selectCommand as MySqlCommand));
        }

        public override void SetIdentityInsertON(DbConnection conn, string tableName)
        {
            // Should not be needed for this PlugIn, the underlying DB does auto-gen well
            return;
        }


        public override string GetConnectionString()
        {
            return this.cp.ConnectionString;
        }

        public override DbProviderFactory GetFactory()
        {
            return MySqlClientFactory.Instance;
        }

        /// <summary>
        /// Only DROP_PRIMARY_KEY gets a MySQL-specific template, with the AUTOTEXT_TABLE_NAME
        /// placeholder standing for the table. Every other type uses the base prototype.
        /// </summary>
        public override string GetSQLPrototype(SQLType sqlType, string selectedCatalog, string selectedSchema, string selectedTable)
        {
            string retVal = string.Empty;

            switch (sqlType)
            {
                case SQLType.DROP_PRIMARY_KEY:

                    retVal = "ALTER TABLE " + NonUIConstants.AUTOTEXT_TABLE_NAME + " DROP PRIMARY KEY";
                    break;

                default:

                    retVal = base.GetSQLPrototype(sqlType, selectedCatalog, selectedSchema, selectedTable);
                    break;
            }

            return retVal;
        }
    }
}
