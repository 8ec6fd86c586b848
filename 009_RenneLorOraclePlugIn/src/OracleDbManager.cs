/*
 * Implements the Oracle side of a database manager. It opens connections through the managed
 * Oracle provider, reads metadata collections with OracleConnection.GetSchema, and builds and runs
 * DDL for tables, columns, comments and users. The metadata readers here open a fresh connection
 * through GetConnection inside a using block, return null when GetOracleConnection yields null,
 * and several of them re-sort the returned rows by name before returning a copy of the table.
 * Table creation and editing share a lookup of provider data types keyed by type name, whose
 * CreateParameters text decides whether a size or a precision and scale is written. The connection
 * string and the schema switched to after opening both come from the shared ConnectionParamsType
 * held in cp, so changing InitialCatalog changes how every later connection behaves.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Text;
using Oracle.ManagedDataAccess.Client;

using Solvofen.Shared;
using TorlaTra.Public;
using TorlaTra.Dialogs;

namespace RenneLorOraclePlugIn
{
    /// <summary>
    /// Oracle implementation of the base manager. The constructor fills DbConfig with Oracle's
    /// capability flags and quoting rules, and the parameters it receives drive every connection
    /// opened here.
    /// </summary>
    internal class OracleDbManager : RenneLorBaseDbManager
    {
        /// <summary>
        /// The same parameter object handed to the base constructor; the connection string is read
        /// from it, and InitialCatalog writes through to it.
        /// </summary>
        private ConnectionParamsType cp; 

        /// <summary>
        /// Declares which features this backend reports and how SQL text is formed. Identifiers are
        /// wrapped in double quotes, and parameter markers are ":p" with the parameter position
        /// appended.
        /// </summary>
        private void SetupDbConfig()
        {
            // Catalogs are reported as unsupported; elsewhere in this class catalog arguments are
            // ignored or passed on as null, and a "database" is created and dropped as an Oracle
            // user.
            DbConfig.SupportsCatalogs = false;
            DbConfig.SupportsSchemas = true;
            DbConfig.SupportsForeignKeys = true;
            DbConfig.SupportsForeignKeyColumns = true;
            DbConfig.SupportsFunctions = true;
            DbConfig.SupportsIndexColumns = true;
            DbConfig.SupportsPrimaryKeys = true;
            DbConfig.SupportsStoredProcedures = true;
            DbConfig.SupportsProcedureParameters = true;
            DbConfig.SupportsSequences = true;
            DbConfig.SupportsSynonyms = true;
            DbConfig.SupportsUniqueKeys = false;
            DbConfig.SupportsUsers = true;
            DbConfig.SupportsViewColumns = true;
            DbConfig.SupportsTableComments = true;
            DbConfig.SupportsColumnComments = true;
            DbConfig.SupportsAddingTableColumn = true;
            DbConfig.SupportsEditingTableColumn = true;
            DbConfig.SupportsDeletingTableColumn = true;
            DbConfig.SupportsTruncateTable = true;
            // Creating and dropping a database map to CREATE USER and DROP USER ... CASCADE in
            // CreateDatabase and DropDatabase.
            DbConfig.SupportsCreateDatabase = true;
            DbConfig.SupportsDropDatabase = true;
            DbConfig.SupportsRenameDatabase = true;
            DbConfig.SupportsBackupRestoreDatabase = false;
            DbConfig.SupportsAttachDetachDatabase = false;
            DbConfig.SupportsChangeDatabasePassword = false;
            DbConfig.SupportsRepairDatabase = false;
            DbConfig.SupportsCompactDatabase = false;
            // Oracle upper-cases unquoted identifiers, so wrapping names in double quotes keeps
            // them exactly as written, including lower case.
            DbConfig.IdentifierPrefix = "\"";
            DbConfig.IdentifierSuffix = "\"";
            // Combined with AppendSQLParameterPosition, each parameter marker becomes ":p"
            // followed by its position rather than a bare ":p".
            DbConfig.SqlParameterMarker = ":p";
            DbConfig.AppendSQLParameterPosition = true;
        }

        /// <summary>
        /// A new, empty DbConfigType is handed to the base, and SetupDbConfig fills it only after
        /// the base constructor has returned.
        /// </summary>
        internal OracleDbManager(ConnectionParamsType cp) : base(cp, new DbConfigType(), null)
        {
            // Kept in this class so that GetOracleConnection, InitialCatalog and
            // GetConnectionString all work on the same parameter object.
            this.cp = cp;
            
            SetupDbConfig();
        }

        internal ConnectionParamsType ConnectionParams
        {
            get { return cp; }
        }

        /// <summary>
        /// The setter writes into the shared parameter object, so every connection opened
        /// afterwards switches to the new schema; GetCollection relies on this to open a connection
        /// with no schema switch.
        /// </summary>
        internal string InitialCatalog
        {
            get { return cp.InitialCatalog; }
            set { cp.InitialCatalog = value; }
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a '...' SQL literal; for example it's
        /// becomes it''s. Null passes through as null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Doubles double quotes so a value can sit inside a "..." identifier; for example a"b
        /// becomes a""b. Null passes through as null.
        /// </summary>
        private static string EscapeQuotedIdentifier(string value)
        {
            return value == null ? null : value.Replace("\"", "\"\"");
        }

        /// <summary>
        /// Opens a connection in up to three attempts, one second apart, and returns null when none
        /// succeeds. On success, if InitialCatalog is set and differs from the connection's
        /// Database, the session's CURRENT_SCHEMA is switched to it. A failure of that switch is
        /// swallowed, so the connection is still returned on its login schema. Error text is kept
        /// in LastErrorMessage and shown to the user once, after the loop.
        /// </summary>
        private OracleConnection GetOracleConnection()
        {
            // Counts total attempts, not extra retries: the loop runs with retry 0, 1 and 2.
            int maxRetries = 3;
            int retry;
            OracleConnection conn = null;
            // LastErrorMessage is cleared at loop start so a message left by an earlier call is
            // not shown after this call succeeds.
            for (retry = 0, LastErrorMessage = string.Empty; retry < maxRetries; retry++)
            {
                try
                {
                    conn = new OracleConnection(cp.ConnectionString);
                    conn.Open();
                    if (!string.IsNullOrEmpty(InitialCatalog) && InitialCatalog != conn.Database)
                    {
                        try
                        {
                            // The schema name is quoted so its case is kept exactly as given;
                            // embedded double quotes are doubled first.
                            string sql = "alter session set CURRENT_SCHEMA =" + '"' + EscapeQuotedIdentifier(InitialCatalog) + '"';
                            DbCommand cmd = conn.CreateCommand();
                            cmd.CommandText = sql;
                            cmd.CommandType = CommandType.Text;
                            cmd.ExecuteNonQuery();
                        }
                        catch (Exception) { }
                    }
                    // Cleared again so that the error from a failed earlier attempt is not
                    // reported once a later attempt has succeeded.
                    LastErrorMessage = string.Empty;
                    break;
                }
                catch (Exception e)
                {
                    LastErrorMessage = e.Message;
                    // Dropping the reference makes the method return null if this attempt turns
                    // out to be the last one.
                    conn = null;

                    if (LastErrorMessage.ToLower().Contains("the type initializer"))
                        break; // re-trying will not help for this error message

                    if (LastErrorMessage.ToLower().Contains("no listner"))
                        break; // re-trying will not help for this error message

                    // Sleeps after every failed attempt, including the third, so a connection that
                    // never opens blocks the caller for about three seconds plus the time of the
                    // attempts.
                    System.Threading.Thread.Sleep(1000);
                }
            }
            // A non-empty message here means every attempt failed, or a message judged not worth
            // retrying ended the loop early.
            if (!string.IsNullOrEmpty(LastErrorMessage))
            {
                // The type-initializer message is replaced by a plainer explanation, and the
                // replaced text is what stays in LastErrorMessage as well as what is displayed.
                if (LastErrorMessage.ToLower().Contains("the type initializer"))
                {
                    LastErrorMessage = "The installed Oracle Client is not compatible with the version of " +
                                       "Oracle you are trying to connect.";
                }
                // The error dialog is raised from inside connection opening, so any method below
                // that gets a null connection has already informed the user before it returns
                // null.
                ShowMessage.ShowError(LastErrorMessage);
            }
            return conn;
        }

        /// <summary>
        /// Lists every user from all_users in username order; the catalog argument is not used.
        /// GetSchemaNames reads the USERNAME column of this result.
        /// </summary>
        internal DataTable GetSchemas(string catalog = null)
        {
            string sql = "SELECT * FROM all_users ORDER BY username";
            DataTable dt = this.ExecuteSelectSQL(sql);
            return dt;
        }

        private string GetUserNameFromListOfUsers(DataRow listOfUsersRow)
        {
            return Convert.ToString(Utils.Field(listOfUsersRow, "NAME"));
        }

        /// <summary>
        /// Builds a CREATE TABLE statement from the definition without running it. Each column gets
        /// its quoted name and type, then a size or a precision and scale chosen by the provider's
        /// CreateParameters text for that type, an optional DEFAULT and a NULL or NOT NULL clause.
        /// The text starts with a newline, and columns are separated by a comma and a newline, each
        /// indented with a tab.
        /// </summary>
        public override string GenerateCreateTableSQL(TableDefinitionType tableDef)
        {
            // build a DataRow dictionary for the data types
            Dictionary<string, DataRow> htDataTypes = new Dictionary<string, DataRow>();
            // The provider's DataTypes collection is keyed by TYPENAME so each column's type name
            // can be looked up; Dictionary.Add throws if the collection repeats a name.
            DataTable dtDataTypes = GetDataTypes();
            foreach (DataRow dr in dtDataTypes.Rows)
            {
                string key = Convert.ToString(Utils.Field(dr, "TYPENAME"));
                htDataTypes.Add(key, dr);
            }

            StringBuilder sb = new StringBuilder();
            string newline = Environment.NewLine;
            sb.Append(newline);
            sb.Append("CREATE TABLE ");
            sb.Append(GetFullyQualifiedTableName(null, tableDef.Schema, tableDef.TableName));
            sb.Append("(");
            // Counts columns already written, so the separator is emitted before every column
            // except the first.
            int i = 0;
            DataRow typeDR = null;
            foreach (ColumnDefinitionType col in tableDef.ColumnDefinitions)
            {
                string displayName = col.ColumnName;
                string nullableClause = "NOT NULL";
                if (col.IsNullable)
                {
                    nullableClause = "NULL";
                }
                string dataType = col.DataTypeName;
                long size = 0;
                // Each property read is guarded, so a property that throws leaves the value at
                // zero, and zero suppresses the matching size or precision clause below.
                try { size = col.MaxSize; }
                catch (Exception) { }
                long precision = 0;
                // MaxSize also carries the precision for precision-based types, matching how
                // GetColumnDefsForExistingColumns and GetTableDefinition fill it from the
                // PRECISION field.
                try { precision = col.MaxSize; }
                catch (Exception) { }
                long scale = 0;
                try { scale = col.DecimalDigits; }
                catch (Exception) { }
                if (i > 0)
                {
                    sb.Append("," + newline);
                }
                // The column name is wrapped in the base class's column prefix and suffix, while
                // the data type name is written exactly as the definition gives it.
                sb.Append("\t" + GetColumnNamePrefix() + displayName + GetColumnNameSuffix() + " " + dataType);
                // TryGetValue sets typeDR to null when the type is unknown, so the value from the
                // previous column never carries over; an unknown type gets neither a size nor a
                // precision clause.
                htDataTypes.TryGetValue(col.DataTypeName, out typeDR);
                bool isColumnByPrecision = false;
                if (typeDR != null)
                {
                    string createParams = Convert.ToString(Utils.Field(typeDR, "CreateParameters"));
                    if (createParams != null)
                    {
                        // Types whose CreateParameters mention length or size get "(size)" only
                        // when size is positive; for example MaxSize 50 appends (50), and MaxSize
                        // 0 appends nothing.
                        if (createParams.Contains("length") || createParams.Contains("size"))
                        {
                            if (size > 0)
                            {
                                sb.Append("(" + size + ")");
                            }
                        }
                        else if (createParams.Contains("precision"))
                        {
                            // Marks the column as numeric-like so that the default value below is
                            // written without quotes.
                            isColumnByPrecision = true;
                            if (precision > 0)
                            {
                                sb.Append("(" + precision);
                                if (scale > 0)
                                {
                                    sb.Append("," + scale);
                                }
                                sb.Append(")");
                            }
                        }
                    }
                }
                // Default values are normalised first: double quotes become single quotes.
                // Precision-based columns then lose every single quote when the value starts with
                // one, and all other columns, including those whose type was not found in the
                // lookup, are wrapped in single quotes unless already quoted. For example "5" on a
                // precision column becomes 5, and abc on a size column becomes 'abc'.
                if (col.DefaultValue != null)
                {
                    string defValue = ReplaceDoubleQuotesWithSingleQuotes(col.DefaultValue);
                    if (isColumnByPrecision)
                    {
                        if (defValue.StartsWith("'"))
                        {
                            defValue = defValue.Replace("'", "");
                        }
                    }
                    else
                    {
                        if (!defValue.StartsWith("'"))
                        {
                            defValue = "'" + defValue + "'";
                        }
                    }
                    sb.Append(" DEFAULT " + defValue);
                }
                sb.Append(" " + nullableClause);
                i++;
            }
            sb.Append(")");
            return sb.ToString();
        }

        /// <summary>
        /// Replace swaps every occurrence at once, so for any input containing a double quote the
        /// loop body runs exactly once; null is returned unchanged.
        /// </summary>
        private string ReplaceDoubleQuotesWithSingleQuotes(string inStr)
        {
            if (inStr == null) return null;
            string tmpStr = inStr;
            while (tmpStr.Contains("\""))
            {
                tmpStr = tmpStr.Replace("\"", "'");
            }
            return tmpStr;
        }

        /// <summary>
        /// Runs COMMENT ON TABLE with the trimmed description escaped into a literal; a null
        /// description writes an empty string literal. The table name is built with the
        /// definition's catalog, schema and table name.
        /// </summary>
        private void SetTableComments(TableDefinitionType tableDef)
        {
            string sql = "COMMENT ON TABLE " + this.GetFullyQualifiedTableName(tableDef.Catalog, tableDef.Schema, tableDef.TableName)
                      + " IS '" + (tableDef.Description != null ? EscapeSqlLiteral(tableDef.Description.Trim()) : "") + "'";
            this.ExecuteSQL(sql);
        }

        /// <summary>
        /// Issues one COMMENT ON COLUMN for every column in the definition, including columns whose
        /// description is null, so their comment is set to an empty string literal.
        /// </summary>
        private void SetColumnComments(TableDefinitionType tableDef)
        {
            foreach (ColumnDefinitionType col in tableDef.ColumnDefinitions)
            {
                SetColumnComments(tableDef.Catalog, tableDef.Schema, tableDef.TableName, col.ColumnName, col.Description);
            }
        }

        private void SetColumnComments(string catalog, string schema, string tableName, string columnName, string comments)
        {
            // The table part and the quoted column name are joined with a dot, and the trimmed,
            // escaped comment goes into a single-quoted literal.
            string sql = "COMMENT ON COLUMN " + this.GetFullyQualifiedTableName(catalog, schema, tableName) + "."
                        + this.GetColumnNamePrefix() + columnName + this.GetColumnNameSuffix()
                        + " IS '" + (comments != null ? EscapeSqlLiteral(comments.Trim()) : "") + "'";
            this.ExecuteSQL(sql);
        }

        /// <summary>
        /// Reads the Columns collection restricted by owner and table name, with the third
        /// restriction left null so it does not filter. It returns a copy whose rows are ordered by
        /// column name using the default culture-sensitive string comparison, not by their position
        /// in the table.
        /// </summary>
        internal DataTable GetTableColumns(string catalog, string schema, string tableName)
        {
            DataTable notSortedUserTabCols = null;
            // The connection is only needed for GetSchema and is disposed before the rows are
            // reordered.
            using (OracleConnection conn = (OracleConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                string[] restrictions = new string[3];
                restrictions[0] = schema;
                restrictions[1] = tableName;
                notSortedUserTabCols = conn.GetSchema("Columns", restrictions);
            }

            // Clone copies the column layout without any rows; ImportRow below then adds copies of
            // the rows in sorted order.
            DataTable userTabCols = notSortedUserTabCols.Clone();

            List<string> listOfColumnNames = new List<string>();
            Dictionary<string, DataRow> mapOfDataRows = new Dictionary<string, DataRow>(notSortedUserTabCols.Rows.Count);
            foreach (DataRow row in notSortedUserTabCols.Rows)
            {
                string columnName = Convert.ToString(Utils.Field(row, "COLUMN_NAME"));
                listOfColumnNames.Add(columnName);
                // The name-to-row map lets the sorted name list be turned back into rows;
                // Dictionary.Add throws if a column name repeats in the collection.
                mapOfDataRows.Add(columnName, row);
            }

            listOfColumnNames.Sort();

            foreach (string columnName in listOfColumnNames)
            {
                DataRow row = mapOfDataRows[columnName];
                userTabCols.ImportRow(row);
            }

            return userTabCols;
        }

        /// <summary>
        /// Converts Columns-collection rows into ColumnDefinitionType objects so EditTable can
        /// compare them with the requested definition. Type names lose any parenthesised suffix
        /// before lookup. Size comes from LENGTHINCHARS for size types, while precision and scale
        /// go into MaxSize and DecimalDigits for precision types. Each column's comment costs one
        /// extra query. The result keeps the name order of the input table.
        /// </summary>
        private List<ColumnDefinitionType> GetColumnDefsForExistingColumns(DataTable existingColumns)
        {
            // build a DataRow dictionary for the data types
            Dictionary<string, DataRow> htDataTypes = new Dictionary<string, DataRow>();
            DataTable dtDataTypes = GetDataTypes();
            foreach (DataRow dr in dtDataTypes.Rows)
            {
                string key = Convert.ToString(Utils.Field(dr, "TYPENAME"));
                htDataTypes.Add(key, dr);
            }


            List<ColumnDefinitionType> columns = new List<ColumnDefinitionType>(existingColumns.Rows.Count);
            DataRow typeDR = null;
            foreach (DataRow row in existingColumns.Rows)
            {
                ColumnDefinitionType col = new ColumnDefinitionType();
                columns.Add(col);
                // Passed as the catalog argument of GetColumnComments, which does not use it.
                string dataOwner = string.Empty;
                string tableOwner = Convert.ToString(row["OWNER"]);       // this is schema
                string tableName = Convert.ToString(row["TABLE_NAME"]);
                col.ColumnName = Convert.ToString(Utils.Field(row, "COLUMN_NAME"));
                string nullable = Convert.ToString(Utils.Field(row, "NULLABLE"));
                // Only the exact value N means not nullable; any other value, including an empty
                // one, is treated as nullable.
                if (nullable == "N")
                {
                    col.IsNullable = false;
                }
                else
                {
                    col.IsNullable = true;
                }
                string dataType = Convert.ToString(Utils.Field(row, "DATATYPE"));
                object size = Utils.Field(row, "LENGTHINCHARS");
                object precision = Utils.Field(row, "PRECISION");
                object scale = Utils.Field(row, "SCALE");

                // Remove cuts from the first "(" to the end; for example a value such as TYPE(6)
                // becomes TYPE, which is the form used as the key in the type lookup.
                if (dataType.Contains("("))
                {
                    dataType = dataType.Remove(dataType.IndexOf("("));
                }

                col.DataTypeName = dataType;
                htDataTypes.TryGetValue(col.DataTypeName, out typeDR);
                if (typeDR != null)
                {
                    string createParams = Convert.ToString(Utils.Field(typeDR, "CreateParameters"));
                    if (createParams != null)
                    {
                        // Only "size" is tested here, whereas GenerateCreateTableSQL also accepts
                        // "length" when writing a size clause.
                        if (createParams.Contains("size"))
                        {
                            if (size != null)
                            {
                                col.MaxSize = Convert.ToInt64(size);
                            }
                        }
                        else if (createParams.Contains("precision") && scale != null)
                        {
                            col.MaxSize = Convert.ToInt64(precision);
                            col.DecimalDigits = Convert.ToInt32(scale);
                        }
                    }
                }

                col.Description = GetColumnComments(dataOwner, tableOwner, tableName, col.ColumnName);
            }
            return columns;
        }

        /// <summary>
        /// Returns true at the first differing property. Column and type names compare
        /// case-insensitively under the current culture; sizes, digits and nullability compare by
        /// value; DefaultValue is compared with ==, so its case matters and null differs from an
        /// empty string.
        /// </summary>
        private bool IsColumnChanged(ColumnDefinitionType existingColumn, ColumnDefinitionType columnToCheck)
        {
            if (!existingColumn.ColumnName.Equals(columnToCheck.ColumnName, StringComparison.CurrentCultureIgnoreCase))
                return true;

            if (!existingColumn.DataTypeName.Equals(columnToCheck.DataTypeName, StringComparison.CurrentCultureIgnoreCase))
                return true;

            if (existingColumn.MaxSize != columnToCheck.MaxSize)
                return true;

            if (existingColumn.DecimalDigits != columnToCheck.DecimalDigits)
                return true;

            if (existingColumn.IsNullable != columnToCheck.IsNullable)
                return true;

            if (existingColumn.DefaultValue != columnToCheck.DefaultValue)
                return true;

            return false;
        }

        /// <summary>
        /// Returns the statement text only; EditTable collects it and runs all statements
        /// afterwards. The column name is wrapped in the base class's schema separator prefix and
        /// suffix.
        /// </summary>
        private string GetDropColumnSql(string catalog, string schema, string tableName, string columnName)
        {
            string sql = "ALTER TABLE " + this.GetFullyQualifiedTableName(catalog, schema, tableName) +
                         " DROP COLUMN " + this.GetSchemaSeparatorPrefix() + columnName + this.GetSchemaSeparatorSuffix();
            return sql;
        }

        /// <summary>
        /// Builds ALTER TABLE ... ADD with the column type, then "(size)" or "(size,digits)" only
        /// when MaxSize is positive, for example MaxSize 10 and DecimalDigits 2 gives (10,2). An
        /// optional DEFAULT is copied exactly as given, then the NULL or NOT NULL clause follows.
        /// Unlike GenerateCreateTableSQL, the default is neither re-quoted nor stripped of quotes.
        /// </summary>
        private string GetAddColumnSql(string catalog, string schema, string tableName, ColumnDefinitionType columnDef)
        {
            string nullClause = "NOT NULL";
            if (columnDef.IsNullable)
            {
                nullClause = "NULL";
            }
            string sql = "ALTER TABLE " + GetFullyQualifiedTableName(catalog, schema, tableName) +
                         " ADD " + this.GetSchemaSeparatorPrefix() + columnDef.ColumnName + this.GetSchemaSeparatorSuffix() + " " + columnDef.DataTypeName + " " +
                         ((columnDef.MaxSize <= 0) ? "" : "(" + columnDef.MaxSize + (columnDef.DecimalDigits <= 0 ? "" : ("," + columnDef.DecimalDigits)) + ") ") +
                         (columnDef.DefaultValue != null ? (" DEFAULT " + columnDef.DefaultValue) : "") + " " + nullClause;
            return sql;
        }

        /// <summary>
        /// Builds ALTER TABLE ... MODIFY containing only the parts that differ. It writes the type
        /// with its size clause when the type name, MaxSize or DecimalDigits changed, NULL or NOT
        /// NULL when nullability changed, and DEFAULT when the default changed. A default changed
        /// to null adds no DEFAULT clause at all.
        /// </summary>
        private string GetModifiedColumnSql(string catalog, string schema, string tableName, ColumnDefinitionType columnDef, ColumnDefinitionType existingColumnDef)
        {
            string modifyDataTypeSql = "";
            if ((existingColumnDef.DataTypeName != columnDef.DataTypeName)
                || (existingColumnDef.MaxSize != columnDef.MaxSize)
                || (existingColumnDef.DecimalDigits != columnDef.DecimalDigits))
            {
                // The size clause follows the same rules as GetAddColumnSql: nothing when MaxSize
                // is zero or negative, digits only when positive.
                modifyDataTypeSql = columnDef.DataTypeName + " " + ((columnDef.MaxSize <= 0) ? "" : "(" + columnDef.MaxSize + (columnDef.DecimalDigits <= 0 ? "" : ("," + columnDef.DecimalDigits)) + ") ");
            }

            string alterNullClause = "";
            if (columnDef.IsNullable != existingColumnDef.IsNullable)
            {
                if (columnDef.IsNullable)
                {
                    alterNullClause = "NULL";
                }
                else
                {
                    alterNullClause = "NOT NULL";
                }
            }

            string defaultValueClause = "";
            if (columnDef.DefaultValue != existingColumnDef.DefaultValue)
            {
                defaultValueClause = columnDef.DefaultValue != null ? " DEFAULT " + columnDef.DefaultValue : "";
            }

            string sql = "ALTER TABLE " + this.GetFullyQualifiedTableName(catalog, schema, tableName) +
                         " MODIFY " + this.GetSchemaSeparatorPrefix() + columnDef.ColumnName + this.GetSchemaSeparatorSuffix() + " " + modifyDataTypeSql + " "
                         + alterNullClause + defaultValueClause;
            return sql;
        }

        /// <summary>
        /// Reads the Tables collection for the schema, keeps rows whose TYPE is "user" ignoring
        /// case, and returns a copy sorted by fully qualified name. When pTableName is given, only
        /// rows whose TABLE_NAME matches it exactly, case included, are kept.
        /// </summary>
        internal DataTable GetUserTables(string catalog, string schema, string pTableName = null)
        {
            DataTable notSortedUserTables = null;
            using (OracleConnection conn = (OracleConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                string[] restrictions = new string[1];
                restrictions[0] = schema;
                notSortedUserTables = conn.GetSchema("Tables", restrictions);
            }

            DataTable userTables = notSortedUserTables.Clone();

            // The name array has one slot per row, or a single slot when one table is wanted.
            // Slots left null by filtered rows sort to the front and are skipped when rows are
            // copied below.
            string[] listOfTableNames = null;
            if (string.IsNullOrEmpty(pTableName))
            {
                listOfTableNames = new string[notSortedUserTables.Rows.Count];
            }
            else
            {
                listOfTableNames = new string[1];
            }
            Dictionary<string, DataRow> mapOfDataRows = new Dictionary<string, DataRow>(notSortedUserTables.Rows.Count);
            int index = 0;
            foreach (DataRow row in notSortedUserTables.Rows)
            {
                string typeColumn = Convert.ToString(Utils.Field(row, "TYPE"));
                if (typeColumn.ToLower().Equals("user"))
                {
                    string tableCatalog = null;               // oracle catalog is irrelevant so always returning null
                    string tableSchema = Convert.ToString(Utils.Field(row, "OWNER"));
                    string tableName = Convert.ToString(Utils.Field(row, "TABLE_NAME"));
                    if (string.IsNullOrEmpty(pTableName) || pTableName.Equals(tableName))
                    {
                        // The qualified name is both the sort key and the map key, so the order
                        // follows whatever form GetFullyQualifiedTableName produces.
                        string qualifiedTableName = this.GetFullyQualifiedTableName(tableCatalog, tableSchema, tableName);
                        listOfTableNames[index++] = qualifiedTableName;
                        mapOfDataRows.Add(qualifiedTableName, row);
                    }
                }
            }

            Array.Sort(listOfTableNames);

            foreach (string tableName in listOfTableNames)
            {
                if (!string.IsNullOrEmpty(tableName))
                {
                    DataRow row = mapOfDataRows[tableName];
                    userTables.ImportRow(row);
                }
            }

            return userTables;
        }

        /// <summary>
        /// Turns the sorted table rows into ListOfTablesDOType entries and returns null, not an
        /// empty array, when nothing matches or no connection opens. Comments, row counts and
        /// column lists are optional, and each adds queries per table. A failure while counting
        /// rows or reading columns sets the matching count to zero instead of propagating.
        /// </summary>
        internal TorlaTra.Public.ListOfTablesDOType[] GetUserTablesEx(string catalog, string schema, bool fillColumnDetails, bool fillRowCounts,
                                                                            bool getTableComments = true, string tableName = null)
        {
            DataTable dt = this.GetUserTables(catalog, schema, tableName);
            if (dt == null || dt.Rows.Count == 0)
                return null;

            ListOfTablesDOType[] tableList = new ListOfTablesDOType[dt.Rows.Count];
            int i = 0;
            foreach (DataRow row in dt.Rows)
            {
                ListOfTablesDOType dobj = new ListOfTablesDOType();
                tableList[i++] = dobj;

                // these names are in upper case because Oracle does case chg for all "unqutoted" strings. So do not try changing these to 
                // lower case. They will work only when they are in upper case.
                dobj.CatalogName = null;                            // null catalog means to ignore catalog
                // Owner and table name are taken from the row as the server returned them and are
                // passed on unchanged to the per-table lookups below.
                dobj.SchemaName = Convert.ToString(row["OWNER"]);
                dobj.TableName = Convert.ToString(row["TABLE_NAME"]);
                dobj.TableDefinition = string.Empty;
                if (getTableComments)
                {
                    dobj.Description = GetTableComments(dobj.CatalogName, dobj.SchemaName, dobj.TableName);
                }
                if (fillRowCounts)
                {
                    // The count is requested with a null catalog, matching the null CatalogName
                    // set above.
                    try { dobj.NumberOfRows = ExecuteCountSQL(dobj.CatalogName, dobj.SchemaName, dobj.TableName); }
                    catch (Exception) { dobj.NumberOfRows = 0; }
                }
                if (fillColumnDetails)
                {
                    try
                    {
                        // populateOnlyColumnNames is false, so every column also triggers a
                        // comment query, and the table's primary key is read once for the column
                        // list.
                        dobj.SetColumns(GetTableColumnsEx(dobj.CatalogName, dobj.SchemaName, dobj.TableName, null, false));
                        dobj.NumberOfColumns = dobj.GetColumns().Count;
                    }
                    catch (Exception) { dobj.NumberOfColumns = 0; }
                }
            }

            return tableList;
        }

        /// <summary>
        /// Looks up the table comment in ALL_TAB_COMMENTS by owner and table name, both escaped
        /// into literals and matched case-sensitively; the catalog argument is unused. Returns null
        /// when no row matches, while a null COMMENTS value becomes an empty string through
        /// Convert.ToString.
        /// </summary>
        private string GetTableComments(string catalog, string schema, string tableName)
        {
            string sql = "SELECT COMMENTS FROM ALL_TAB_COMMENTS WHERE OWNER = '" + EscapeSqlLiteral(schema) + "' AND TABLE_NAME = '" + EscapeSqlLiteral(tableName) + "'";
            DataTable dt = ExecuteSelectSQL(sql);
            string cmt = null;
            if (dt.Rows.Count > 0)
            {
                cmt = Convert.ToString(dt.Rows[0].ItemArray[0]);
            }
            return cmt;
        }

        /// <summary>
        /// Same lookup as GetTableComments, but against ALL_COL_COMMENTS with the column name as a
        /// third escaped condition; the catalog argument is unused.
        /// </summary>
        private string GetColumnComments(string catalog, string schema, string tableName, string columnName)
        {
            string sql = "SELECT COMMENTS FROM ALL_COL_COMMENTS WHERE OWNER = '" + EscapeSqlLiteral(schema) + "' AND TABLE_NAME = '" + EscapeSqlLiteral(tableName) + "'"
                          +  " AND COLUMN_NAME = '" + EscapeSqlLiteral(columnName) +"'";
            DataTable dt = ExecuteSelectSQL(sql);
            string cmt = null;
            if (dt.Rows.Count > 0)
            {
                cmt = Convert.ToString(dt.Rows[0].ItemArray[0]);
            }
            return cmt;
        }

        /// <summary>
        /// The schema goes into the third restriction slot and the table name into the fourth; the
        /// first two stay null and therefore do not filter. The rows come back in the order the
        /// provider returns them.
        /// </summary>
        internal DataTable GetIndexes(string catalog, string schema, string tableName)
        {
            DataTable dt = null;
            using (OracleConnection conn = (OracleConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                string[] restrictions = new string[4];
                restrictions[2] = schema;
                restrictions[3] = tableName;
                dt = conn.GetSchema("Indexes", restrictions);
            }
            return dt;
        }

        /// <summary>
        /// The index name goes into the second restriction slot, with schema and table in the third
        /// and fourth. The rows are then reordered by COLUMN_POSITION before being returned.
        /// </summary>
        private DataTable GetIndexColumns(string catalog, string schema, string tableName, string indexName)
        {
            DataTable dt = null;
            using (OracleConnection conn = (OracleConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                string[] restrictions = new string[4];
                restrictions[1] = indexName;
                restrictions[2] = schema;
                restrictions[3] = tableName;

                dt = conn.GetSchema("IndexColumns", restrictions);
            }
            return SortListOfColumnsInIndexByOrdinalPos(dt);
        }

        /// <summary>
        /// Orders index-column rows by COLUMN_POSITION ascending, using a position array plus a
        /// position-to-row map; for example rows at positions 2 and 1 come back as 1, 2. Positions
        /// must be unique in the input, because the map's Add throws on a repeat.
        /// </summary>
        private static DataTable SortListOfColumnsInIndexByOrdinalPos(DataTable listOfColumnsInIndex)
        {
            DataTable sortedColumns = listOfColumnsInIndex.Clone();

            int[] listOfColumnNames = new int[listOfColumnsInIndex.Rows.Count];
            Dictionary<int, DataRow> mapOfDataRows = new Dictionary<int, DataRow>(listOfColumnsInIndex.Rows.Count);
            int index = 0;
            foreach (DataRow row in listOfColumnsInIndex.Rows)
            {
                int ordinalPos = Convert.ToInt32(Utils.Field(row, "COLUMN_POSITION"));
                listOfColumnNames[index++] = ordinalPos;
                mapOfDataRows.Add(ordinalPos, row);
            }

            Array.Sort(listOfColumnNames);

            foreach (int ordinalPos in listOfColumnNames)
            {
                DataRow row = mapOfDataRows[ordinalPos];
                sortedColumns.ImportRow(row);
            }
            return sortedColumns;
        }

        /// <summary>
        /// Every connection opened in this class comes from here, so each one goes through the
        /// retries, the schema switch and the error dialog of GetOracleConnection.
        /// </summary>
        public override DbConnection GetConnection()
        {
            return GetOracleConnection();
        }

        /// <summary>
        /// Reads one whole collection chosen by the enum value, with no restrictions.
        /// InitialCatalog is cleared before connecting so the connection opens without the
        /// CURRENT_SCHEMA switch, and finally restores it on every path, including the early null
        /// return and a throwing GetSchema. An enum value not handled in the switch leaves the
        /// result null.
        /// </summary>
        internal DataTable GetCollection(CollectionIdEnumType collectionIdEnum)
        {
            // Temporarily set InitialCatalog to null while reading the schema collection
            // and restore it afterwards.
            string saveInitialCatalog = this.InitialCatalog;
            this.InitialCatalog = null;

            DataTable dataTable = null;
            try
            {
                using (OracleConnection conn = (OracleConnection)GetConnection())
                {
                    if (conn == null)
                        return null;
                    switch (collectionIdEnum)
                    {
                        case CollectionIdEnumType.MetaDataCollections: dataTable = conn.GetSchema("MetaDataCollections"); break;
                        case CollectionIdEnumType.Restrictions: dataTable = conn.GetSchema("Restrictions"); break;
                        case CollectionIdEnumType.DataSourceInformation: dataTable = conn.GetSchema("DataSourceInformation"); break;
                        case CollectionIdEnumType.DataTypes: dataTable = conn.GetSchema("DataTypes"); break;
                        case CollectionIdEnumType.ReservedWords: dataTable = conn.GetSchema("ReservedWords"); break;
                        // The Catalogs entry asks the provider for a collection named Databases.
                        case CollectionIdEnumType.Catalogs: dataTable = conn.GetSchema("Databases"); break;
                        case CollectionIdEnumType.Schemas: dataTable = conn.GetSchema("Schemas"); break;
                        case CollectionIdEnumType.Tables: dataTable = conn.GetSchema("Tables"); break;
                        case CollectionIdEnumType.Columns: dataTable = conn.GetSchema("Columns"); break;
                        case CollectionIdEnumType.ForeignKeys: dataTable = conn.GetSchema("ForeignKeys"); break;
                        case CollectionIdEnumType.ForeignKeyColumns: dataTable = conn.GetSchema("ForeignKeyColumns"); break;
                        case CollectionIdEnumType.Functions: dataTable = conn.GetSchema("Functions"); break;
                        case CollectionIdEnumType.Indexes: dataTable = conn.GetSchema("Indexes"); break;
                        case CollectionIdEnumType.IndexColumns: dataTable = conn.GetSchema("IndexColumns"); break;
                        case CollectionIdEnumType.PrimaryKeys: dataTable = conn.GetSchema("PrimaryKeys"); break;
                        case CollectionIdEnumType.UniqueKeys: dataTable = conn.GetSchema("UniqueKeys"); break;
                        case CollectionIdEnumType.Sequences: dataTable = conn.GetSchema("Sequences"); break;
                        case CollectionIdEnumType.Synonyms: dataTable = conn.GetSchema("Synonyms"); break;
                        case CollectionIdEnumType.Users: dataTable = conn.GetSchema("Users"); break;
                        case CollectionIdEnumType.Views: dataTable = conn.GetSchema("Views"); break;
                        case CollectionIdEnumType.Procedures: dataTable = conn.GetSchema("Procedures"); break;
                        case CollectionIdEnumType.ProcedureParameters: dataTable = conn.GetSchema("ProcedureParameters"); break;
                    }
                }
            }
            finally
            {
                this.InitialCatalog = saveInitialCatalog;
            }
            return dataTable;
        }

        /// <summary>
        /// Unrestricted read of the MetaDataCollections collection; returns null when no connection
        /// opens.
        /// </summary>
        internal DataTable GetMetaDataCollections()
        {
            DataTable dt = null;
            using (OracleConnection conn = (OracleConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                dt = conn.GetSchema("MetaDataCollections");
            }
            return dt;
        }

        /// <summary>
        /// Unrestricted read of the Restrictions collection, which lists the restriction slots each
        /// collection accepts; returns null when no connection opens.
        /// </summary>
        internal DataTable GetRestrictions()
        {
            DataTable dt = null;
            using (OracleConnection conn = (OracleConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                dt = conn.GetSchema("Restrictions");
            }
            return dt;
        }

        internal DataTable GetDataSourceInformation()
        {
            DataTable dt = null;
            using (OracleConnection conn = (OracleConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                dt = conn.GetSchema("DataSourceInformation");
            }
            return dt;
        }

        /// <summary>
        /// Serves as the type lookup for GenerateCreateTableSQL, GetColumnDefsForExistingColumns,
        /// GetTableDefinition and GetDataTypesEx, and opens a new connection each time it is
        /// called.
        /// </summary>
        public override DataTable GetDataTypes()
        {
            DataTable dt = null;
            using (OracleConnection conn = (OracleConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                dt = conn.GetSchema("DataTypes");
            }
            return dt;
        }

        /// <summary>
        /// Copies selected DataTypes fields into DataTypeDOType objects, one per row and in row
        /// order. IsFixedLength is only assigned when the row holds a value, so a DBNull leaves the
        /// object's default in place.
        /// </summary>
        internal List<DataTypeDOType> GetDataTypesEx()
        {
            DataTable dt = this.GetDataTypes();
            List<DataTypeDOType> listOfDataTypes = new List<DataTypeDOType>(dt.Rows.Count);
            foreach (DataRow row in dt.Rows)
            {
                DataTypeDOType dataType = new DataTypeDOType();
                listOfDataTypes.Add(dataType);
                dataType.TypeName = Convert.ToString(row["TYPENAME"]);
                dataType.DataType = Convert.ToString(row["DATATYPE"]);
                dataType.ColumnSize = Convert.ToInt64(row["COLUMNSIZE"]);
                dataType.CreateParameters = Convert.ToString(row["CREATEPARAMETERS"]);
                if (row["ISFIXEDLENGTH"] != DBNull.Value)
                {
                    dataType.IsFixedLength = Convert.ToBoolean(row["ISFIXEDLENGTH"]);
                }
            }
            return listOfDataTypes;
        }

        internal DataTable GetReservedWords()
        {
            DataTable dt = null;
            using (OracleConnection conn = (OracleConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                dt = conn.GetSchema("ReservedWords");
            }
            return dt;
        }

        /// <summary>
        /// Matches SupportsCatalogs being false: no catalog list is produced and callers get null.
        /// </summary>
        internal string[] GetCatalogNames()
        {
            return null;
        }


        /// <summary>
        /// Builds one entry per user from the USERNAME column of GetSchemas, in that query's
        /// username order; the catalog argument is not used.
        /// </summary>
        internal string[] GetSchemaNames(string catalog)
        {
            DataTable dt = GetSchemas(null);
            string[] schemaNames = new string[dt.Rows.Count];        // in oracle the user name and schemas are the same
            int i = 0;
            foreach (DataRow row in dt.Rows)
            {
                schemaNames[i++] = Convert.ToString(row["USERNAME"]);
            }
            return schemaNames;
        }

        /// <summary>
        /// Forwards to GetUserTablesEx with the same arguments and defaults.
        /// </summary>
        internal ListOfTablesDOType[] GetTablesEx(string catalog, string schema, bool fillColumnDetails, bool fillRowCounts, bool getTableComments = true, string tableName = null)
        {
            return GetUserTablesEx(catalog, schema, fillColumnDetails, fillRowCounts, getTableComments, tableName);
        }

        /// <summary>
        /// Builds column descriptions for one table from the name-sorted Columns collection. It
        /// reads the primary key once, then marks each column whose name matches a key column
        /// ignoring case. Nullability is true only for the exact value Y, length, precision and
        /// scale are copied only when not DBNull, and every column costs one comment query. Returns
        /// null when the table has no columns or no connection opens.
        /// </summary>
        public override List<ListOfColumnsDOType> GetTableColumnsEx(string catalog, string schema, string tableName,
                                                                    string columnName = null, bool populateOnlyColumnNames = false)
        {
            IndexDO primKeyIndex = this.GetPrimaryKeys(catalog, schema, tableName);
            IndexField[] listOfPKCols = null;
            if (primKeyIndex != null)
            {
                listOfPKCols = primKeyIndex.GetIndexFields();
            }

            DataTable clmDT = this.GetTableColumns(catalog, schema, tableName);
            if (clmDT == null || clmDT.Rows.Count == 0)
                return null;

            List<ListOfColumnsDOType> listOfColumns = new List<ListOfColumnsDOType>(clmDT.Rows.Count);

            foreach (DataRow row in clmDT.Rows)
            {
                ListOfColumnsDOType colDO = new ListOfColumnsDOType();
                listOfColumns.Add(colDO);
                colDO.CatalogName = string.Empty;
                colDO.SchemaName = Convert.ToString(row["OWNER"]);
                colDO.TableName = Convert.ToString(row["TABLE_NAME"]);
                colDO.ColumnName = Convert.ToString(row["COLUMN_NAME"]);
                // ID is the column's position in the table, so OrdinalPosition reflects table
                // order even though the list itself is in name order.
                colDO.OrdinalPosition = Convert.ToInt32(row["ID"]);
                if (Convert.ToString(row["NULLABLE"]).Equals("Y"))
                {
                    colDO.IsNullable = true;
                }
                else
                {
                    colDO.IsNullable = false;
                }

                colDO.DataType = Convert.ToString(row["DATATYPE"]);
                if (row["LENGTH"] != DBNull.Value)
                {
                    colDO.CharacterMaxLength = Convert.ToInt64(row["LENGTH"]);
                }

                if (row["PRECISION"] != DBNull.Value)
                {
                    colDO.NumericPrecision = Convert.ToInt64(row["PRECISION"]);
                }
                if (row["SCALE"] != DBNull.Value)
                {
                    colDO.NumericScale = Convert.ToInt64(row["SCALE"]);
                }

                // The comment is looked up with the caller's schema and table name rather than the
                // OWNER and TABLE_NAME read from the row.
                colDO.Description = this.GetColumnComments(catalog, schema, tableName, colDO.ColumnName);

                colDO.IsPrimaryKey = false;
                if(listOfPKCols != null)
                {
                    foreach(IndexField pkCol in listOfPKCols)
                    {
                        // Both names are lowered before comparing, so the match ignores case.
                        if (pkCol.ColumnName.ToLower().Equals(colDO.ColumnName.ToLower()))
                        {
                            colDO.IsPrimaryKey = true;
                            break;
                        }
                    }
                }

                // TypeName and NetDataType both repeat the Oracle type name; no mapping to a .NET
                // type is made.
                colDO.TypeName = colDO.DataType;
                colDO.NetDataType = colDO.DataType;
            }

            return listOfColumns;
        }

        /// <summary>
        /// Reads the PrimaryKeys collection with the schema and table name in the first two
        /// restriction slots. If any row exists, it builds an IndexDO named after the first row's
        /// INDEX_NAME and fills its fields from GetIndexColumns for that index, in COLUMN_POSITION
        /// order. A DESCEND value other than exactly ASC marks a field descending. Returns null
        /// when there is no primary key or no connection opens.
        /// </summary>
        public override IndexDO GetPrimaryKeys(string catalog, string schema, string tableName)
        {
            DataTable dt = null;
            using (OracleConnection conn = (OracleConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                string[] restrictions = new string[3];
                restrictions[0] = schema;
                restrictions[1] = tableName;
                dt = conn.GetSchema("PrimaryKeys", restrictions);
            }
            if (dt == null || dt.Rows.Count == 0)
                return null;

            IndexDO indexDO = new IndexDO(this.GetColumnNamePrefix(), this.GetColumnNameSuffix());

            indexDO.Catalog = catalog;
            indexDO.Schema = schema;
            indexDO.TableName = tableName;
            // Only the first row's index name is used; the rows themselves are not read further.
            indexDO.IndexName = Convert.ToString(dt.Rows[0]["INDEX_NAME"]);

            DataTable dtIndexColumns = this.GetIndexColumns(catalog, schema, tableName, indexDO.IndexName);
            foreach (DataRow row in dtIndexColumns.Rows)
            {
                IndexField f = new IndexField();
                f.ColumnName = Convert.ToString(Utils.Field(row, "COLUMN_NAME"));
                f.OrdinalPosition = Convert.ToInt64(Utils.Field(row, "COLUMN_POSITION"));
                f.IsDescending = !Convert.ToString(row["DESCEND"]).Equals("ASC");
                indexDO.AddIndexField(f);
            }
            return indexDO;
        }

        /// <summary>
        /// Lists every index of the table with its columns, marking as primary the one whose name
        /// equals the primary key's index name ignoring case, and setting IsUnique from UNIQUENESS.
        /// Connections are opened for the primary key and its columns, for the index list, and once
        /// more per index for its columns.
        /// </summary>
        internal List<IndexDO> GetIndexesEx(string catalog, string schema, string tableName)
        {
            IndexDO primKeyIndexDO = GetPrimaryKeys(catalog, schema, tableName);

            DataTable dt = GetIndexes(catalog, schema, tableName);
            List<IndexDO> listOfIndexes = new List<IndexDO>(dt.Rows.Count);
            foreach (DataRow row in dt.Rows)
            {
                IndexDO indexDO = new IndexDO(this.GetColumnNamePrefix(), this.GetColumnNameSuffix());
                listOfIndexes.Add(indexDO);

                indexDO.Catalog = catalog;
                indexDO.Schema = schema;
                indexDO.TableName = tableName;
                indexDO.IndexName = Convert.ToString(Utils.Field(row, "INDEX_NAME"));
                if(primKeyIndexDO != null && indexDO.IndexName.Equals(primKeyIndexDO.IndexName, StringComparison.CurrentCultureIgnoreCase))
                {
                    indexDO.IsPrimary = true;
                }
                indexDO.IsUnique = Convert.ToString(row["UNIQUENESS"]).Equals("UNIQUE", StringComparison.CurrentCultureIgnoreCase);

                DataTable dtIndexColumns = GetIndexColumns(catalog, schema, tableName, indexDO.IndexName);
                foreach (DataRow row2 in dtIndexColumns.Rows)
                {
                    IndexField f = new IndexField();
                    f.ColumnName = Convert.ToString(Utils.Field(row2, "COLUMN_NAME"));
                    f.OrdinalPosition = Convert.ToInt64(Utils.Field(row2, "COLUMN_POSITION"));
                    f.IsDescending = !Convert.ToString(row2["DESCEND"]).Equals("ASC");
                    indexDO.AddIndexField(f);
                }
            }
            return listOfIndexes;
        }

        /// <summary>
        /// Reads the Views collection for the schema and the optional view name, then returns a
        /// copy sorted by VIEW_NAME with the default string comparison.
        /// </summary>
        internal DataTable GetViews(string catalog, string schema, string viewName)
        {
            DataTable notSortedUserViews = null;
            using (OracleConnection conn = (OracleConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                string[] restrictions = new string[2];
                restrictions[0] = schema;
                restrictions[1] = viewName;
                notSortedUserViews = conn.GetSchema("Views", restrictions);
            }

            DataTable userViews = notSortedUserViews.Clone();

            string[] listOfViewNames = new string[notSortedUserViews.Rows.Count];
            Dictionary<string, DataRow> mapOfDataRows = new Dictionary<string, DataRow>(notSortedUserViews.Rows.Count);
            int index = 0;
            foreach (DataRow row in notSortedUserViews.Rows)
            {
                string viewNameFromRow = Convert.ToString(Utils.Field(row, "VIEW_NAME"));
                listOfViewNames[index++] = viewNameFromRow;
                mapOfDataRows.Add(viewNameFromRow, row);
            }

            Array.Sort(listOfViewNames);

            foreach (string viewNameFromRow in listOfViewNames)
            {
                DataRow row = mapOfDataRows[viewNameFromRow];
                userViews.ImportRow(row);
            }

            return userViews;
        }

        /// <summary>
        /// Wraps each view row in a ViewDOType carrying its name and the TEXT column as its SQL.
        /// Catalog and schema are copied from the arguments, not from the row. With no matching
        /// views the result is an empty list; only a failed connection gives null.
        /// </summary>
        internal List<ViewDOType> GetViewsEx(string catalog, string schema, string viewName)
        {
            DataTable dt = this.GetViews(catalog, schema, viewName);
            if (dt == null)
                return null;

            List<ViewDOType> listOfViews = new List<ViewDOType>();
            foreach (DataRow row in dt.Rows)
            {
                ViewDOType viewDO = new ViewDOType();
                viewDO.CatalogName = catalog;
                viewDO.SchemaName = schema;
                viewDO.ViewName = Convert.ToString(row["VIEW_NAME"]);
                viewDO.ViewSQL = Convert.ToString(row["TEXT"]); ;
                listOfViews.Add(viewDO);
            }
            return listOfViews;
        }

        /// <summary>
        /// Restriction slots 0 to 2 carry schema, view name and column name; a null slot does not
        /// filter, so a null column name returns every column of the view.
        /// </summary>
        internal DataTable GetViewColumns(string catalog, string schema, string viewName, string viewColumnName)
        {
            DataTable dt = null;
            using (OracleConnection conn = (OracleConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                string[] restrictions = new string[3];
                restrictions[0] = schema;
                restrictions[1] = viewName;
                restrictions[2] = viewColumnName;
                dt = conn.GetSchema("ViewColumns", restrictions);
            }
            return dt;
        }

        /// <summary>
        /// Reads the Procedures collection for the schema and returns a copy sorted by OBJECT_NAME
        /// with the default string comparison; the catalog argument is unused.
        /// </summary>
        internal DataTable GetStoredProcedures(string catalog, string schema)
        {
            DataTable notSortedUserProcedures = null;

            using (OracleConnection conn = (OracleConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                string[] restrictions = new string[1];
                restrictions[0] = schema;
                notSortedUserProcedures = conn.GetSchema("Procedures", restrictions);
            }

            DataTable userProcedures = notSortedUserProcedures.Clone();

            string[] listOfProcedureNames = new string[notSortedUserProcedures.Rows.Count];
            Dictionary<string, DataRow> mapOfDataRows = new Dictionary<string, DataRow>(notSortedUserProcedures.Rows.Count);
            int index = 0;
            foreach (DataRow row in notSortedUserProcedures.Rows)
            {
                string procedureNameFromRow = Convert.ToString(Utils.Field(row, "OBJECT_NAME"));
                listOfProcedureNames[index++] = procedureNameFromRow;
                mapOfDataRows.Add(procedureNameFromRow, row);
            }

            Array.Sort(listOfProcedureNames);

            foreach (string procedureNameFromRow in listOfProcedureNames)
            {
                DataRow row = mapOfDataRows[procedureNameFromRow];
                userProcedures.ImportRow(row);
            }

            return userProcedures;
        }

        /// <summary>
        /// Triggers are not read; callers always get null.
        /// </summary>
        internal DataTable GetTriggers(string catalog, string schema)
        {
            return null;
        }

        /// <summary>
        /// Reads the Users collection with the schema argument in its first restriction slot; the
        /// catalog argument is unused.
        /// </summary>
        internal DataTable GetUsers(string catalog, string schema)
        {
            DataTable dt = null;
            using (OracleConnection conn = (OracleConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                string[] restrictions = new string[1];
                restrictions[0] = schema;
                dt = conn.GetSchema("Users", restrictions);
            }
            return dt;
        }

        /// <summary>
        /// Creates an Oracle user as the "database". It asks for a name and password in a dialog
        /// and returns null if that dialog is not confirmed. It then runs CREATE USER, a CREATE
        /// SESSION grant and an UNLIMITED TABLESPACE grant, in that order and each through
        /// ExecuteSQL. Name and password are quoted with doubled inner quotes, so their case is
        /// kept. Returns the user name that was entered.
        /// </summary>
        internal string CreateDatabase()
        {
            CreateDatabaseUserDLG dlg = new CreateDatabaseUserDLG();
            var dr = dlg.ShowDialog();
            // ShowDialog's nullable result counts as confirmed only when it is true; a null result
            // is read as false.
            if (!(bool)(dr == null ? false : dr))
            {
                return null;
            }

            string sql = "CREATE USER " + '"' + EscapeQuotedIdentifier(dlg.UserName) + '"' + " IDENTIFIED BY " + '"' + EscapeQuotedIdentifier(dlg.Password) + '"';
            this.ExecuteSQL(sql);
            sql = "GRANT CREATE SESSION TO " + '"' + EscapeQuotedIdentifier(dlg.UserName) + '"' + " IDENTIFIED BY " + '"' + EscapeQuotedIdentifier(dlg.Password) + '"';
            this.ExecuteSQL(sql);
            sql = "GRANT UNLIMITED TABLESPACE TO " + '"' + EscapeQuotedIdentifier(dlg.UserName) + '"';
            this.ExecuteSQL(sql);
            return dlg.UserName;
        }

        /// <summary>
        /// Drops the user named databaseName; CASCADE also removes every object that user owns.
        /// Returns true once ExecuteSQL returns.
        /// </summary>
        public override bool DropDatabase(string databaseName)
        {
            string sql = "DROP USER " + '"' + EscapeQuotedIdentifier(databaseName) + '"' + " CASCADE";
            this.ExecuteSQL(sql);
            return true;
        }

        /// <summary>
        /// Always declines: shows an error message and returns false without touching the database.
        /// </summary>
        internal bool RenameDatabase(string oldName, string newName)
        {
            ShowMessage.ShowError("Oracle does not support renaming a database schema");
            return false;
        }

        /// <summary>
        /// Gets the sorted table list without column details or row counts, but still with one
        /// comment query per table because getTableComments defaults to true. It then truncates
        /// each table in list order and does nothing when no tables are found.
        /// </summary>
        internal void TruncateAllTables(string catalog, string schema)
        {
            TorlaTra.Public.ListOfTablesDOType[] listOfTables = this.GetTablesEx(catalog, schema, false, false);
            if (listOfTables == null)
                return;
            foreach (ListOfTablesDOType row in listOfTables)
            {
                this.TruncateTable(catalog, schema, row.TableName);
            }
        }

        /// <summary>
        /// Same listing as TruncateAllTables, followed by one DropTable call per table in sorted
        /// name order.
        /// </summary>
        internal void DropAllTables(string catalog, string schema)
        {
            TorlaTra.Public.ListOfTablesDOType[] listOfTables = this.GetTablesEx(catalog, schema, false, false);
            if (listOfTables == null)
                return;
            foreach (ListOfTablesDOType row in listOfTables)
            {
                this.DropTable(catalog, schema, row.TableName);
            }
        }

        /// <summary>
        /// Defers to the base class unchanged.
        /// </summary>
        public override bool DoesTableExist(string catalog, string schema, string tableName)
        {
            return base.DoesTableExist(catalog, schema, tableName);
        }

        /// <summary>
        /// Runs the generated CREATE TABLE, then sets the table comment and one comment per column,
        /// and returns the statement that was executed. The comment statements refer to the new
        /// table, so they must run after the CREATE.
        /// </summary>
        public override string CreateTable(TableDefinitionType tableDef)
        {
            string sql = GenerateCreateTableSQL(tableDef);
            this.ExecuteSQL(sql);

            this.SetTableComments(tableDef);
            this.SetColumnComments(tableDef);
            return sql;
        }

        /// <summary>
        /// Brings an existing table in line with newTableDef by comparing column sets by exact
        /// name. Existing columns missing from the definition are dropped, new names are added, and
        /// names present in both are modified when IsColumnChanged reports a difference. All drops
        /// run first, then adds, then modifies, each as its own ExecuteSQL call, so a failure
        /// partway leaves the earlier statements applied. Comments are rewritten last.
        /// </summary>
        internal void EditTable(TableDefinitionType newTableDef)
        {
            string catalog = newTableDef.Catalog;
            string schema = newTableDef.Schema;
            string tableName = newTableDef.TableName;
            DataTable clmDT = this.GetTableColumns(catalog, schema, tableName);
            List<ColumnDefinitionType> existingColumnsDefintions = GetColumnDefsForExistingColumns(clmDT);
            List<ColumnDefinitionType> requiredColumnDefintions = newTableDef.ColumnDefinitions;

            // Hashtable keys compare case-sensitively, so changing only the case of a column name
            // shows up as one drop plus one add.
            Hashtable exColumns = new Hashtable();
            foreach (ColumnDefinitionType exCol in existingColumnsDefintions)
            {
                exColumns.Add(exCol.ColumnName, exCol);
            }
            Hashtable reqColumns = new Hashtable();
            foreach (ColumnDefinitionType reqCol in requiredColumnDefintions)
            {
                // Null entries and blank names in the definition are skipped; a repeated name
                // would make Hashtable.Add throw.
                if (reqCol != null && reqCol.ColumnName.Trim().Length > 0)
                {
                    reqColumns.Add(reqCol.ColumnName, reqCol);
                }
            }

            ArrayList droppedColumns = new ArrayList();
            foreach (string exr in exColumns.Keys)
            {
                if (!reqColumns.ContainsKey(exr))
                {
                    droppedColumns.Add(exr);
                }
            }

            ArrayList addedColumns = new ArrayList();
            foreach (ColumnDefinitionType reqCol in requiredColumnDefintions)
            {
                // Walks the definition list rather than the Hashtable, so added columns keep the
                // order in which the definition lists them.
                if (reqCol != null && reqCol.ColumnName.Trim().Length > 0 && !exColumns.ContainsKey(reqCol.ColumnName))
                {
                    addedColumns.Add(reqCol.ColumnName);
                }
            }

            ArrayList modifiedColumns = new ArrayList();
            foreach (string exr in exColumns.Keys)
            {
                if (reqColumns.ContainsKey(exr))
                {
                    ColumnDefinitionType existingColumn = (ColumnDefinitionType)exColumns[exr];
                    ColumnDefinitionType newColumn = (ColumnDefinitionType)reqColumns[exr];
                    bool columnChanged = IsColumnChanged(existingColumn, newColumn);
                    if (columnChanged)
                    {
                        modifiedColumns.Add(exr);
                    }
                }
            }

            // All statements are built before any of them runs, so every comparison uses the table
            // as it was read at the start.
            ArrayList sqlStatements = new ArrayList();
            foreach (string columnName in droppedColumns)
            {
                string dropColSql = GetDropColumnSql(catalog, schema, tableName, columnName);
                sqlStatements.Add(dropColSql);
            }

            foreach (string columnName in addedColumns)
            {
                ColumnDefinitionType colDef = (ColumnDefinitionType)reqColumns[columnName];
                string addColSql = GetAddColumnSql(catalog, schema, tableName, colDef);
                sqlStatements.Add(addColSql);
            }

            foreach (string columnName in modifiedColumns)
            {
                ColumnDefinitionType colDef = (ColumnDefinitionType)reqColumns[columnName];
                ColumnDefinitionType exColDef = (ColumnDefinitionType)exColumns[columnName];
                string modifyColSql = GetModifiedColumnSql(catalog, schema, tableName, colDef, exColDef);
                sqlStatements.Add(modifyColSql);
            }

            foreach (string sql in sqlStatements)
            {
                ExecuteSQL(sql);
            }

            // Comments are written even when no column statement ran; dropped columns get no
            // comment call because only the new definition's columns are visited.
            SetTableComments(newTableDef);
            SetColumnComments(newTableDef);
        }

        /// <summary>
        /// Reads the table's columns and rebuilds a TableDefinitionType in table order. Rows are
        /// keyed by ID and visited as IDs 1, 2 and so on up to the row count, so the definition
        /// lists columns by position rather than in the name order GetTableColumns returns. Type
        /// names lose any parenthesised suffix, sizes are filled as in
        /// GetColumnDefsForExistingColumns, and each column and the table cost one comment query.
        /// </summary>
        public override TableDefinitionType GetTableDefinition(string catalog, string schema, string tableName)
        {
            DataTable dt = this.GetTableColumns(catalog, schema, tableName);

            // build a DataRow dictionary for the column name
            Dictionary<int, DataRow> htColumns = new Dictionary<int, DataRow>(dt.Rows.Count);
            foreach (DataRow dr in dt.Rows)
            {
                object key = Utils.Field(dr, "ID");
                htColumns.Add(Convert.ToInt32(key), dr);
            }

            // build a DataRow dictionary for the data types
            Dictionary<string, DataRow> htDataTypes = new Dictionary<string, DataRow>();
            DataTable dtDataTypes = GetDataTypes();
            foreach (DataRow dr in dtDataTypes.Rows)
            {
                string key = Convert.ToString(Utils.Field(dr, "TYPENAME"));
                htDataTypes.Add(key, dr);
            }

            List<ColumnDefinitionType> columns = new List<ColumnDefinitionType>(dt.Rows.Count);

            // columns are visited in the order of their column ID
            DataRow typeDR = null;
            for(int i = 0; i < dt.Rows.Count; i++) 
            {
                // IDs must run from 1 without gaps; for example three rows need IDs 1, 2 and 3,
                // and a missing ID makes this lookup throw KeyNotFoundException.
                DataRow row = htColumns[i + 1];

                ColumnDefinitionType col = new ColumnDefinitionType();
                columns.Add(col);
                col.ColumnName = Convert.ToString(Utils.Field(row, "COLUMN_NAME"));

                // Set here and overwritten below by the type name stripped of its parenthesised
                // suffix.
                col.DataTypeName = Convert.ToString(Utils.Field(row, "DATATYPE"));
                string dataType = Convert.ToString(Utils.Field(row, "DATATYPE"));
                object size = Utils.Field(row, "LENGTHINCHARS");
                object precision = Utils.Field(row, "PRECISION");
                object scale = Utils.Field(row, "SCALE");

                if (dataType.Contains("("))
                {
                    dataType = dataType.Remove(dataType.IndexOf("("));
                }

                col.DataTypeName = dataType;
                htDataTypes.TryGetValue(col.DataTypeName, out typeDR);
                if (typeDR != null)
                {
                    string createParams = Convert.ToString(Utils.Field(typeDR, "CreateParameters"));
                    if (createParams != null)
                    {
                        if (createParams.Contains("size"))
                        {
                            if (size != null)
                            {
                                col.MaxSize = Convert.ToInt64(size);
                            }
                        }
                        else if (createParams.Contains("precision") && scale != null)
                        {
                            col.MaxSize = Convert.ToInt64(precision);
                            col.DecimalDigits = Convert.ToInt32(scale);
                        }
                    }
                }
                // Here nullable requires the exact value Y and any other value means NOT NULL, the
                // reverse default of GetColumnDefsForExistingColumns.
                col.IsNullable = (Convert.ToString(Utils.Field(row, "NULLABLE")) == "Y" ? true : false);   
                col.Description = this.GetColumnComments(catalog, schema, tableName, col.ColumnName);
                col.OrdinalPosition = Convert.ToInt64(Utils.Field(row, "ID"));
            }
                    
            TableDefinitionType tblDef = new TableDefinitionType(catalog, schema, tableName, columns);
            tblDef.Description = this.GetTableComments(catalog, schema, tableName);
            return tblDef;            
        }

        /// <summary>
        /// Returns the CREATE TABLE text without executing it.
        /// </summary>
        internal string GetCreateTableScript(TableDefinitionType tableDef)
        {
            return GenerateCreateTableSQL(tableDef);
        }

        /// <summary>
        /// The caller's supportsAscDescClause is ignored.
        /// </summary>
        public override string GetCreateIndexSQL(IndexDO indexDO, bool supportsAscDescClause = true)
        {
            return base.GetCreateIndexSQL(indexDO, false);  // false suppresses generation of ASC or DESC clause in INDEX definition
        }

        /// <summary>
        /// Runs ALTER TABLE ... RENAME TO with the new name appended exactly as given, and returns
        /// true once ExecuteSQL returns.
        /// </summary>
        internal bool RenameTable(string catalog, string schema, string oldTableName, string newTableName)
        {
            string table = this.GetFullyQualifiedTableName(catalog, schema, oldTableName);
            string sql = "ALTER TABLE " + table + " RENAME TO " + newTableName;
            this.ExecuteSQL(sql);
            return true;
        }

        public override bool TruncateTable(string catalog, string schema, string tableName)
        {
            return base.TruncateTable(catalog, schema, tableName);
        }

        public override bool DropTable(string catalog, string schema, string tableName)
        {
            return base.DropTable(catalog, schema, tableName);
        }

        public override List<ListOfColumnsDOType> GetTablesByColumnName(string catalog, string schema, string columnName, bool srchContaining, bool isExact)
        {
            return base.GetTablesByColumnName(catalog, schema, columnName, srchContaining, isExact);
        }

        public override SolvofenDataTable ExecuteQuery(QueryData qd)
        {
            return base.ExecuteQuery(qd);
        }

        public override int ExecuteSQL(string sql)
        {
            return base.ExecuteSQL(sql);
        }

        public override SolvofenDataTable ExecuteSelectSQL(string sql, object[] parameterValues)
        {
            return base.ExecuteSelectSQL(sql, parameterValues);
        }

        /// <summary>
        /// The ADD_COLUMN and DROP_INDEX templates are written in Oracle form from placeholder
        /// constants; every other statement type falls back to the base template.
        /// </summary>
        public override string GetSQLPrototype(SQLType sqlType, string catalog, string schema, string tableName)
        {
            string sql = string.Empty;
            switch (sqlType)
            {
                case SQLType.ADD_COLUMN:
                    sql = "ALTER TABLE " + NonUIConstants.AUTOTEXT_TABLE_NAME + " ADD " + NonUIConstants.AUTOTEXT_COLUMN_NAME + " "
                          + NonUIConstants.AUTOTEXT_DATA_TYPE + " " + NonUIConstants.AUTOTEXT_NULL_OR_NOT_NULL;
                    break;

                case SQLType.DROP_INDEX: sql = "DROP INDEX " + NonUIConstants.AUTOTEXT_INDEX_NAME; break;

                default: sql = base.GetSQLPrototype(sqlType, catalog, schema, tableName); break;
            }
            
            return sql;
        }

        /// <summary>
        /// Oracle accepts DELETE followed directly by the table name, so no FROM clause is
        /// requested.
        /// </summary>
        public override bool IsFromClauseRequiredInDeleteStatement()
        {
            return false;
        }

        /// <summary>
        /// A new Oracle command builder is returned on each call.
        /// </summary>
        public override DbCommandBuilder GetCommandBuilder()
        {
            return new OracleCommandBuilder();
        }

        /// <summary>
        /// The command is cast with "as", so a command that is not an OracleCommand reaches the
        /// adapter constructor as null.
        /// </summary>
        public override DbDataAdapter GetDbDataAdapter(IDbCommand selectCommand)
        {
            return new OracleDataAdapter((System.Data.IDbCommand) selectCommand as OracleCommand);
        }

        /// <summary>
        /// No-op: Oracle has no IDENTITY_INSERT setting, so there is nothing to switch.
        /// </summary>
        public override void SetIdentityInsertON(DbConnection conn, string tableName)
        {
            return;
        }

        /// <summary>
        /// Returns the stored connection string unchanged; InitialCatalog is not part of it and is
        /// only applied per session in GetOracleConnection.
        /// </summary>
        public override string GetConnectionString()
        {
            return this.cp.ConnectionString;
        }

        /// <summary>
        /// Returns the shared factory instance of the managed Oracle provider.
        /// </summary>
        public override System.Data.Common.DbProviderFactory GetFactory()
        {
            return Oracle.ManagedDataAccess.Client.OracleClientFactory.Instance;
        }
    }
}
