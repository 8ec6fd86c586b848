/*
 * Adapts the shared database manager base to Firebird through the FirebirdClient ADO.NET provider.
 * It builds connection strings, opens connections with retries, reads metadata collections with
 * GetSchema and turns the rows into the application's column, table, index and view objects. Most
 * metadata readers open their own pooled connection through GetConnection, dispose it before
 * shaping the result, and return null when no connection could be made. Table and other names are
 * upper-cased before being used as restrictions, and several results are re-sorted in memory.
 * GenerateCreateTableSQL writes CREATE TABLE text, and EditTable compares a table's stored columns
 * with a new definition, then runs drop, add and alter statements in that order, writing comments
 * before and after.
 */
namespace RenneLorFirebirdPlugIn
{
    using TorlaTra.Public;
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Collections.Generic;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using Solvofen.Shared;
    using Utils = TorlaTra.Public.Utils;

    /// <summary>
    /// Its behaviour depends on the connection parameters kept here, a cached data type table, and
    /// the DbConfigType handed to the base constructor and filled in by SetupDbConfig.
    /// </summary>
    internal class FirebirdDbManager : RenneLorBaseDbManager
    {
        private const string OPEN_EXCLUSIVE_MODE = ";Mode=12";
        /// <summary>
        /// The same parameter object is passed to the base constructor; GetConnection and
        /// GetConnectionString read its ConnectionString, which must already carry the password, as
        /// CreateConnectionParams builds it.
        /// </summary>
        private ConnectionParamsType _connectionParams;
        /// <summary>
        /// Cache for the DataTypes schema collection, filled by the first successful GetDataTypes
        /// call and never cleared, so the same table serves every later lookup for this manager's
        /// lifetime.
        /// </summary>
        private DataTable dataTypes;

        internal ConnectionParamsType ConnectionParams
        {
            get { return _connectionParams; }
        }

        /// <summary>
        /// The base constructor runs first with an empty DbConfigType; SetupDbConfig then sets the
        /// Firebird capability flags, so they are in place before any other member is called.
        /// </summary>
        internal FirebirdDbManager(ConnectionParamsType cp) : base(cp, new DbConfigType())
        {
            this._connectionParams = cp;
            this.SetupDbConfig();
        }

        private void SetupDbConfig()
        {
            // Catalogs and schemas are reported as unsupported, which matches the metadata readers
            // below leaving most catalog and schema restrictions null whatever the caller passes.
            this.DbConfig.SupportsCatalogs = false;
            this.DbConfig.SupportsSchemas = false;
            this.DbConfig.SupportsForeignKeys = true;
            this.DbConfig.SupportsIndexColumns = true;
            this.DbConfig.SupportsStoredProcedures = true;
            this.DbConfig.SupportsTriggers = true;
            this.DbConfig.SupportsUsers = false;
            this.DbConfig.SupportsViewColumns = true;
            this.DbConfig.SupportsTableComments = true;
            this.DbConfig.SupportsColumnComments = true;
            this.DbConfig.SupportsAddingTableColumn = true;
            this.DbConfig.SupportsEditingTableColumn = true;
            this.DbConfig.SupportsDeletingTableColumn = true;
            this.DbConfig.SupportsRenameTable = false;
            this.DbConfig.SupportsTruncateTable = true;
            this.DbConfig.SupportsCreateDatabase = false;
            this.DbConfig.SupportsDropDatabase = false;
            this.DbConfig.SupportsRenameDatabase = false;
            this.DbConfig.SupportsBackupRestoreDatabase = false;
            this.DbConfig.SupportsAttachDetachDatabase = false;
            this.DbConfig.SupportsChangeDatabasePassword = false;
            this.DbConfig.SupportsRepairDatabase = false;
            this.DbConfig.SupportsCompactDatabase = false;
            // Identifiers are enclosed in double quotes; in Firebird a quoted identifier keeps its
            // exact case, while unquoted ones are folded to upper case.
            this.DbConfig.IdentifierPrefix = @"""";
            this.DbConfig.IdentifierSuffix = @"""";
            // Parameters are written as @P followed by their position, for example @P1, the
            // form FirebirdClient binds by name.
            this.DbConfig.SqlParameterMarker = "@P";
            this.DbConfig.AppendSQLParameterPosition = true;
        }

        internal static void CreateNewDatabase(ConnectionParamsType cp)
        {
            // Creates the database named by the connection string; the string must carry the
            // credentials, so pass parameters whose ConnectionString was built with forDisplay set
            // to false.
            FirebirdSql.Data.FirebirdClient.FbConnection.CreateDatabase(cp.ConnectionString);
        }

        public override void SetIdentityInsertON(DbConnection conn, string tableName)
        {
        }

        public override DbConnection GetConnection()
        {
            // Tries up to three times to open a new connection. Each failure records the exception
            // message and waits one second, so three failures take about three seconds before null
            // is returned.
            int NO_OF_CONNECT_TRIES = 3;
            int connctTryCount = 0;
            base.LastErrorMessage = string.Empty;
            FirebirdSql.Data.FirebirdClient.FbConnection result = null;
            string connectionString = this._connectionParams.ConnectionString;

            // The loop ends once a connection is open or the attempt count reaches the limit; the
            // check sits at the top so the counter increment below runs after every attempt,
            // successful or not.
            while (true)
            {
                if ((connctTryCount >= NO_OF_CONNECT_TRIES) || (result != null))
                {
                    break;
                }

                try
                {
                    result = new FirebirdSql.Data.FirebirdClient.FbConnection(connectionString);
                    result.Open();
                    // Clears any message left by an earlier failed attempt, so a success on the
                    // second or third try reports no error.
                    base.LastErrorMessage = string.Empty;
                }
                catch (Exception exc)
                {
                    base.LastErrorMessage = exc.Message;
                    // Setting result back to null is what lets the loop condition start another
                    // attempt.
                    result = null;

                    //Wait for one second before trying again
                    System.Threading.Thread.Sleep(1000);
                }

                connctTryCount++;
            }

            // LastErrorMessage is cleared on success, so the error box only appears when every try
            // failed, and then null is returned. The metadata readers then return null as well.
            if (!string.IsNullOrEmpty(base.LastErrorMessage))
            {
                ShowMessage.ShowError(base.LastErrorMessage);
            }

            return result;
        }

        /// <summary>
        /// This method returns a list of ListOfColumnsDOType objects
        /// If tableName is NULL or empty, returns the list of column names in the entire database
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="tableName"></param>
        /// <param name="populateOnlyColumnNames"></param>
        /// <returns></returns>
        public override List<ListOfColumnsDOType> GetTableColumnsEx(string catalog, string schema, string tableName, string columnNamePattern = null, bool populateOnlyColumnNames = false)
        {
            // When a table is named, its primary key is read once up front and reused for every
            // column row; otherwise it stays null here and is looked up per row below.
            IndexDO indexPK = null;

            // Pre-fetch the PrimaryKeys if Table Name is supplied
            if (!string.IsNullOrEmpty(tableName))
            {
                indexPK = this.GetPrimaryKeys(catalog, schema, tableName);
            }

            // GetTableColumns returns null only when it got no connection; in that case this
            // method returns null too, rather than an empty list.
            DataTable dt = this.GetTableColumns(catalog, schema, tableName, columnNamePattern);
            if (dt == null)
            {
                return null;
            }

            List<ListOfColumnsDOType> listOfColumns = new List<ListOfColumnsDOType>(dt.Rows.Count);
            ListOfColumnsDOType doCol;

            foreach (DataRow dr in dt.Rows)
            {
                doCol = new ListOfColumnsDOType();
                listOfColumns.Add(doCol);
                doCol.CatalogName = Convert.ToString(dr["TABLE_CATALOG"]);
                doCol.SchemaName = Convert.ToString(dr["TABLE_SCHEMA"]);
                doCol.TableName = Convert.ToString(dr["TABLE_NAME"]);
                doCol.ColumnName = Convert.ToString(dr["COLUMN_NAME"]);
                doCol.OrdinalPosition = Convert.ToInt32(dr["ORDINAL_POSITION"]);                
                if (dr["COLUMN_DEFAULT"] != System.DBNull.Value)
                {
                    doCol.DefaultValue = Convert.ToString(dr["COLUMN_DEFAULT"]);
                    // Provider default text can start with the keyword, e.g. "DEFAULT 0"; removing
                    // the seven characters of "Default" leaves " 0", leading space included.
                    // GetColumnDefsForExistingColumns strips the same way, so values read by both
                    // paths compare equal in EditTable.
                    if (doCol.DefaultValue.StartsWith("Default", StringComparison.CurrentCultureIgnoreCase))
                    {
                        doCol.DefaultValue = doCol.DefaultValue.Remove(0, @"Default".Length);
                    }
                    doCol.HasDefault = true;
                }
                else
                {
                    doCol.DefaultValue = null;
                    doCol.HasDefault = false;
                }
                doCol.ColumnFlags = 0;
                doCol.IsNullable = Convert.ToBoolean(dr["IS_NULLABLE"]);
                doCol.DataType = Convert.ToString(dr["COLUMN_DATA_TYPE"]);
                doCol.NetDataType = Convert.ToString(dr["SYSTEM_DATA_TYPE"]);
                doCol.TypeGuid = null;
                // Size, octet length, precision, scale and description are only assigned when the
                // row has a value, so a DBNull leaves whatever default ListOfColumnsDOType gives
                // those properties.
                if (dr["COLUMN_SIZE"] != System.DBNull.Value)
                {
                    doCol.CharacterMaxLength = Convert.ToInt64(dr["COLUMN_SIZE"]);
                }
                if (dr["CHARACTER_OCTET_LENGTH"] != System.DBNull.Value)
                {
                    doCol.CharacterOctetLength = Convert.ToInt64(dr["CHARACTER_OCTET_LENGTH"]);
                }
                if (dr["NUMERIC_PRECISION"] != System.DBNull.Value)
                {
                    doCol.NumericPrecision = Convert.ToInt64(dr["NUMERIC_PRECISION"]);
                }
                if (dr["NUMERIC_SCALE"] != System.DBNull.Value)
                {
                    doCol.NumericScale = Convert.ToInt64(dr["NUMERIC_SCALE"]);
                }
                if (dr["DESCRIPTION"] != System.DBNull.Value)
                {
                    doCol.Description = Convert.ToString(dr["DESCRIPTION"]);
                }

                // Now we need to find out if this column is a Primary Key or not
                doCol.IsPrimaryKey = false;
                // Without a table name the rows span the whole database, so each row's own table
                // key is looked up; this opens one more connection for every column row.
                if (string.IsNullOrEmpty(tableName))
                {
                    indexPK = this.GetPrimaryKeys(doCol.CatalogName, doCol.SchemaName, doCol.TableName);
                }

                if (indexPK != null)
                {
                    IndexField[] fields = indexPK.GetIndexFields();
                    for (int fieldCount = 0; fieldCount < fields.Length; fieldCount++)
                    {
                        IndexField field = fields[fieldCount];
                        // Names are matched case-insensitively through ToLower, so a key field
                        // "id" marks a column "ID" as primary; the search stops at the first
                        // match.
                        if (field.ColumnName.ToLower().Equals(doCol.ColumnName.ToLower()))
                        {
                            doCol.IsPrimaryKey = true;
                            break;
                        }
                    }
                }
            }

            // SetColumnProperties changes nothing here; the list keeps the row order of
            // GetTableColumns, which is by ordinal position when a table is named.
            this.SetColumnProperties(listOfColumns);
            return listOfColumns;
        }

        public override string GenerateCreateTableSQL(TableDefinitionType tableDefinition)
        {
            // Lower-cased type names map to their DataTypes rows so GenerateColumnDataType can
            // look up each type's CreateParameters; Dictionary.Add throws if two type names differ
            // only in case.
            Dictionary<string, DataRow> mapOfDataTypeToRow = new Dictionary<string, DataRow>();
            DataTable dtDataTypes = this.GetDataTypes();
            foreach (DataRow dr in dtDataTypes.Rows)
            {
                string typeName = (string)Utils.Field(dr, "TypeName");
                mapOfDataTypeToRow.Add(typeName.ToLower(), dr);
            }

            // The table name and each column name are wrapped in the base's schema separator
            // prefix and suffix.
            string sqlCreateTable = Environment.NewLine + "CREATE TABLE " + this.GetSchemaSeparatorPrefix() + tableDefinition.TableName + this.GetSchemaSeparatorSuffix() + " (" + Environment.NewLine;

            int ctr = 0;
            foreach (ColumnDefinitionType column in tableDefinition.ColumnDefinitions)
            {
                string columnName = column.ColumnName;
                // A nullable column gets an empty string here, which leaves a trailing space after
                // its type in the output.
                string nullabilitySQL = "NOT NULL";
                if (column.IsNullable)
                {
                    nullabilitySQL = "";
                }

                string dataTypeName = column.DataTypeName;
                long charMaxLength = 0;
                try
                {
                    charMaxLength = column.MaxSize;
                }
                catch (Exception axc)
                {
                    //do nothing
                }
                long numOctetLength = 0;
                try
                {
                    numOctetLength = column.MaxSize;
                }
                catch (Exception exc)
                {
                    //do nothing
                }
                long numericScale = 0;
                try
                {
                    numericScale = column.DecimalDigits;
                }
                catch (Exception exc)
                {
                    //do nothing
                }

                // Every column after the first is preceded by a comma and a line break, so the
                // column list has no trailing comma.
                if (ctr > 0)
                {
                    sqlCreateTable += "," + Environment.NewLine;
                }

                sqlCreateTable += "\t" + this.GetSchemaSeparatorPrefix() + columnName + this.GetSchemaSeparatorSuffix() + " ";

                sqlCreateTable += dataTypeName;
                // Type name and parameters are joined without a space: a length type with MaxSize
                // 50 gives "VARCHAR(50)", and a precision type with MaxSize 10 and DecimalDigits 2
                // gives "NUMERIC(10,2)".
                sqlCreateTable += GenerateColumnDataType(column, mapOfDataTypeToRow);
                // The default is inserted as raw SQL text, not quoted, so string defaults must
                // already carry their own quotes. Firebird wants it before NOT NULL.
                if (column.DefaultValue != null && column.DefaultValue.Length > 0)
                {
                    sqlCreateTable += " DEFAULT " + column.DefaultValue;
                }
                sqlCreateTable += " " + nullabilitySQL;

                ctr++;
            }

            // The closing paren follows the last column directly; for one non-null INTEGER column
            // ID whose type has no create parameters, the text is a new line, CREATE TABLE, the
            // wrapped table name, " (", a new line, a tab, the wrapped ID, " INTEGER NOT NULL)"
            // and a final new line.
            sqlCreateTable += ")" + Environment.NewLine;

            return sqlCreateTable;
        }

        /// <summary>
        /// Applies a new table definition to an existing table and returns the ALTER TABLE
        /// statements it ran, joined by CRLF. Nullability changes and comment updates run
        /// separately and are not part of the returned text.
        /// </summary>
        internal string EditTable(TableDefinitionType newTableDef)
        {
            Dictionary<string, DataRow> mapOfDataTypeToRow = new Dictionary<string, DataRow>();
            DataTable dtDataTypes = this.GetDataTypes();
            foreach (DataRow dr in dtDataTypes.Rows)
            {
                string typeName = (string)Utils.Field(dr, "TypeName");
                mapOfDataTypeToRow.Add(typeName.ToLower(), dr);
            }

            //Get the list of Columns for the existing Table
            DataTable dtExistingColumns = this.GetTableColumns(newTableDef.Catalog, newTableDef.Schema, newTableDef.TableName, null);
            //Now, get the ColumnDefinitions - we'll need them later
            List<ColumnDefinitionType> existingColumnDefinitions = this.GetColumnDefsForExistingColumns(newTableDef.TableName, dtExistingColumns);
            // Existing columns are read without a name filter, so the comparison covers every
            // column of the table.
            List<ColumnDefinitionType> newColumnDefinitions = newTableDef.ColumnDefinitions;

            //Turn both lists into hash tables for easier comparison
            Hashtable existingColumnDefinitionHashTable = new Hashtable();
            foreach (ColumnDefinitionType columnDefinition in existingColumnDefinitions)
            {
                // Keys are lower-cased names, so a column whose name differs only in case counts
                // as the same column, while two columns in one definition that differ only in case
                // make Hashtable.Add throw.
                existingColumnDefinitionHashTable.Add(columnDefinition.ColumnName.ToLower(), columnDefinition);
            }

            Hashtable newColumnDefinitionHashTable = new Hashtable();
            foreach (ColumnDefinitionType columnDefinition in newColumnDefinitions)
            {
                newColumnDefinitionHashTable.Add(columnDefinition.ColumnName.ToLower(), columnDefinition);
            }

            //Get the columns that need to be dropped:  Since list of ColumnsToCreate (now) doesn't contain it
            List<string> columnsToDrop = new List<string>();
            // Example: existing ID and NAME against new ID and EMAIL give NAME to drop, EMAIL to
            // create, and ID to check for edits.
            foreach (string columnNameKey in existingColumnDefinitionHashTable.Keys)
            {
                if (!newColumnDefinitionHashTable.ContainsKey(columnNameKey.ToLower()))
                {
                    columnsToDrop.Add(columnNameKey);
                }
            }

            //Get the columns that need to be created:  Since new ColumnsToCreate list contain it
            List<string> columnsToCreate = new List<string>();
            foreach (ColumnDefinitionType newColumnDef in newColumnDefinitions)
            {
                if (!existingColumnDefinitionHashTable.ContainsKey(newColumnDef.ColumnName.ToLower()))
                {
                    columnsToCreate.Add(newColumnDef.ColumnName);
                }
            }

            //Edit the columns if necessary - for the remainder that are not being added or deleted
            List<string> columnsToEdit = new List<string>();
            // Only columns present on both sides are compared; a column that IsColumnChanged flags
            // only for identity or description gets no statement in the edit loop below.
            foreach (string columnNameKey in existingColumnDefinitionHashTable.Keys)
            {
                if (newColumnDefinitionHashTable.ContainsKey(columnNameKey.ToLower()))
                {
                    ColumnDefinitionType existingColumn = (ColumnDefinitionType)existingColumnDefinitionHashTable[columnNameKey.ToLower()];
                    ColumnDefinitionType columnToCheck = (ColumnDefinitionType)newColumnDefinitionHashTable[columnNameKey.ToLower()];

                    bool columnChanged = IsColumnChanged(existingColumn, columnToCheck);
                    if (columnChanged)
                    {
                        columnsToEdit.Add(columnNameKey);
                    }
                }
            }

            // Statements are collected in drop, add, then alter order. Before any of them run, the
            // table comment is rewritten, even when no column differs.
            List<String> listOfSQLToExecuteToEditThisTable = new List<string>();

            //Update table comments
            this.UpdateTableComments(newTableDef);

            //Drop columns first
            foreach (string columnKey in columnsToDrop)
            {
                // Drop statements use the existing definition's stored name, because the hashtable
                // key is the lower-cased form.
                listOfSQLToExecuteToEditThisTable.Add(this.GetDropColumnSql(((ColumnDefinitionType)existingColumnDefinitionHashTable[columnKey]).ColumnName));
            }

            //Then add new columns
            foreach (string columnKey in columnsToCreate)
            {
                ColumnDefinitionType columnDef = (ColumnDefinitionType)newColumnDefinitionHashTable[columnKey.ToLower()];
                // An added column takes its full definition from the new table definition, default
                // and NOT NULL included, through GetAddColumnSql.
                listOfSQLToExecuteToEditThisTable.Add(this.GetAddColumnSql(columnDef, mapOfDataTypeToRow));
            }

            //Now Edit
            foreach (string columnKey in columnsToEdit)
            {
                ColumnDefinitionType columnDef = (ColumnDefinitionType)newColumnDefinitionHashTable[columnKey.ToLower()];
                ColumnDefinitionType existingColumnDef = (ColumnDefinitionType)existingColumnDefinitionHashTable[columnKey.ToLower()];
                
                //check for dataType, length or scale change
                if (existingColumnDef.DataTypeName != columnDef.DataTypeName || existingColumnDef.MaxSize != columnDef.MaxSize || existingColumnDef.DecimalDigits != columnDef.DecimalDigits)
                {
                    listOfSQLToExecuteToEditThisTable.Add(this.GetModifiedColumnSqlForDataType(columnDef, existingColumnDef, mapOfDataTypeToRow));
                }

                //check for Default Value change
                if (existingColumnDef.DefaultValue != columnDef.DefaultValue)
                {
                    listOfSQLToExecuteToEditThisTable.Add(this.GetModifiedColumnSqlForDefault(columnDef, existingColumnDef, mapOfDataTypeToRow));
                }

                //check for change in NullFlag
                if (existingColumnDef.IsNullable != columnDef.IsNullable)
                {
                    string sql = string.Empty;
                    if (columnDef.IsNullable)
                    {
                        // Nullability is flipped through the system table, not through the
                        // collected ALTER statements; the table name is passed as given, and the
                        // system table holds names as stored.
                        sql = GetModifiedColumnSqlForChangeToNULL(newTableDef.TableName, columnDef);
                    }
                    else
                    {
                        sql = GetModifiedColumnSqlForChangeToNotNULL(newTableDef.TableName, columnDef);
                    }

                    //ALWAYS execute this SQL NOw - because it must be executed OUTSIDE of a transaction
                    this.ExecuteSQL(sql);
                }
            }

            //Now, combine them all into one command to be executed
            string actualSQLExecutedCombined = "";
            foreach (string sqlCmd in listOfSQLToExecuteToEditThisTable)
            {
                // Each body gets the ALTER TABLE prefix with the wrapped table name, e.g. "ALTER
                // TABLE", the wrapped PERSON, a line break, a tab and "DROP" with the wrapped AGE;
                // the statements run one at a time, not as one batch.
                string actualSQLToExecute = "ALTER TABLE " + this.GetSchemaSeparatorPrefix() + newTableDef.TableName + this.GetSchemaSeparatorSuffix() + " \r\n\t" + sqlCmd;
                actualSQLExecutedCombined += actualSQLToExecute + "\r\n";

                //Execute each statement individually; an error in one statement is logged and
                // passed on to the caller, so the next statements are not executed
                try
                {
                    this.ExecuteSQL(actualSQLToExecute);
                }
                catch (Exception exc)
                {
                    Utils.LogIt(exc);
                    // Rethrowing keeps the original stack trace; the remaining statements and the
                    // column comment update are then skipped.
                    throw;
                }
            }

            // Column comments are written last, once for every column in the new definition,
            // whether or not its description changed.
            this.UpdateColumnComments(newTableDef);

            return actualSQLExecutedCombined;
        }

        /// <summary>
        /// Returns TableDefinition for the given table
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public override TableDefinitionType GetTableDefinition(string catalog, string schema, string tableName)
        {
            // GetTables upper-cases the name and returns an empty table for an unknown name, so
            // reading Rows[0] below requires the table to exist.
            DataTable dtTable = this.GetTables(catalog, schema, tableName);
            List<ListOfColumnsDOType> columns = this.GetTableColumnsEx(catalog, schema, tableName);
            List<ColumnDefinitionType> columnDefs = new List<ColumnDefinitionType>(columns.Count);

            ColumnDefinitionType colDef;
            foreach (ListOfColumnsDOType colDoc in columns)
            {
                colDef = new ColumnDefinitionType();
                columnDefs.Add(colDef);

                colDef.ColumnName = colDoc.ColumnName;
                // Size follows the same rule as GetColumnDefsForExistingColumns: a positive
                // numeric precision wins, else the character length, so NUMERIC(10,2) gives 10 and
                // VARCHAR(50) gives 50.
                colDef.MaxSize = colDoc.NumericPrecision > 0 ? colDoc.NumericPrecision : colDoc.CharacterMaxLength;
                colDef.DecimalDigits = Convert.ToInt32(colDoc.NumericScale);
                colDef.DataTypeName = colDoc.DataType;
                colDef.IsNullable = colDoc.IsNullable;
                colDef.DefaultValue = colDoc.DefaultValue;
                colDef.Description = colDoc.Description;
                colDef.OrdinalPosition = colDoc.OrdinalPosition;
                colDef.IsIdentity = colDoc.IsAutoIncrement;      
            }

            TableDefinitionType tableDef = new TableDefinitionType(catalog, schema, tableName, columnDefs);
            // The description comes from the first row of the Tables collection; Convert.ToString
            // turns DBNull into an empty string.
            tableDef.Description = Convert.ToString(dtTable.Rows[0]["DESCRIPTION"]);

            return tableDef;
        }

        public override IndexDO GetPrimaryKeys(string catalog, string schema, string tableName)
        {
            // Firebird stores unquoted names in upper case, so the name is upper-cased to match
            // the stored form before it becomes the table restriction.
            if (!string.IsNullOrWhiteSpace(tableName))
            {
                tableName = tableName.ToUpper();
            }

            DataTable dt = null;
            using (FirebirdSql.Data.FirebirdClient.FbConnection conn = (FirebirdSql.Data.FirebirdClient.FbConnection)this.GetConnection())
            {
                if (conn == null)
                    return null;
                // Restrictions are catalog, schema and table name; catalog and schema stay null
                // because DbConfig reports neither as supported.
                string[] restrictions = new string[3] 
                {
                    null,
                    null,
                    tableName
                };

                dt = conn.GetSchema("PrimaryKeys", restrictions);
            }

            // No key rows means the table has no primary key, reported as null rather than as an
            // empty index.
            if ((dt == null) || (dt.Rows.Count == 0))
            {
                return null;
            }

            // Table and key name come from the first row; each row then adds one key column, in
            // the order the provider returned them.
            DataRow drIndexName = dt.Rows[0];
            IndexDO primaryKeyIndex = new IndexDO(base.GetColumnNamePrefix(), base.GetColumnNameSuffix());
            primaryKeyIndex.Catalog = Convert.ToString(drIndexName["TABLE_CATALOG"]);
            primaryKeyIndex.Schema = Convert.ToString(drIndexName["TABLE_SCHEMA"]);
            primaryKeyIndex.TableName = Convert.ToString(drIndexName["TABLE_NAME"]);
            primaryKeyIndex.IndexName = Convert.ToString(drIndexName["PK_NAME"]);
            primaryKeyIndex.IsPrimary = true;
            primaryKeyIndex.IsUnique = true;

            foreach (DataRow dr in dt.Rows)
            {
                IndexField indexField = new IndexField();

                indexField.ColumnName = Convert.ToString(Utils.Field(dr, "COLUMN_NAME"));
                indexField.OrdinalPosition = Convert.ToInt64(Utils.Field(dr, "ORDINAL_POSITION"));

                primaryKeyIndex.AddIndexField(indexField);
            }

            return primaryKeyIndex;
        }

        public override bool IsFromClauseRequiredInDeleteStatement()
        {
            // Returns true: Firebird DELETE statements need FROM after DELETE.
            return true;
        }

        public override DbCommandBuilder GetCommandBuilder()
        {
            return new FirebirdSql.Data.FirebirdClient.FbCommandBuilder();
        }

        public override DbDataAdapter GetDbDataAdapter(IDbCommand selectCommand)
        {
            // The as cast gives null when the command is not an FbCommand, and the adapter is then
            // created without a select command.
            return new FirebirdSql.Data.FirebirdClient.FbDataAdapter(selectCommand as FirebirdSql.Data.FirebirdClient.FbCommand);
        }

        internal DataTable GetCollection(CollectionIdEnumType collectionIdEnum)
        {
            DataTable dtResult = null;

            using (this.GetConnection())
            {
                // Each reader called below opens and disposes its own connection through
                // GetConnection and gets no restrictions, so it returns the whole collection; an
                // enum value not listed leaves the result null.
                switch (collectionIdEnum)
                {
                    case CollectionIdEnumType.MetaDataCollections: dtResult = this.GetMetaDataCollections(); break;
                    case CollectionIdEnumType.Restrictions: dtResult = this.GetRestrictions(); break;
                    case CollectionIdEnumType.DataSourceInformation: dtResult = this.GetDataSourceInformation(); break;
                    case CollectionIdEnumType.DataTypes: dtResult = this.GetDataTypes(); break;
                    case CollectionIdEnumType.ReservedWords: dtResult = this.GetReservedWords(); break;
                    case CollectionIdEnumType.Tables: dtResult = this.GetTables(null, null, null); break;
                    case CollectionIdEnumType.Views: dtResult = this.GetViews(null, null, null); break;
                    case CollectionIdEnumType.ViewColumns: dtResult = this.GetViewColumns(null, null, null, null); break;
                    case CollectionIdEnumType.Procedures: dtResult = this.GetStoredProcedures(null, null); break;
                    case CollectionIdEnumType.Triggers: dtResult = this.GetTriggers(null, null); break;
                    case CollectionIdEnumType.Columns: dtResult = this.GetTableColumns(null, null, null, null); break;
                    case CollectionIdEnumType.Indexes: dtResult = this.GetIndexes(null, null, null, null); break;
                    case CollectionIdEnumType.IndexColumns: dtResult = this.GetIndexColumns(null, null, null, null, null); break;
                    case CollectionIdEnumType.ForeignKeys: dtResult = this.GetForeignKeys(null, null, null); break;
                    case CollectionIdEnumType.ForeignKeyColumns: dtResult = this.GetForeignKeyColumns(null, null, null, null); break;
                }
            }

            return dtResult;
        }

        internal DataTable GetMetaDataCollections()
        {
            DataTable dtResult = null;

            using (FirebirdSql.Data.FirebirdClient.FbConnection conn = (FirebirdSql.Data.FirebirdClient.FbConnection)this.GetConnection())
            {
                if (conn == null)
                    return null;
                // GetSchema without a name returns the MetaDataCollections collection, which lists
                // the collections the provider supports.
                dtResult = conn.GetSchema();
            }

            return dtResult;
        }

        /// <summary>
        /// Like the other collection readers, returns null when GetConnection fails and otherwise
        /// the provider's table; the connection is disposed before the table is returned, which
        /// works because a DataTable holds its rows in memory.
        /// </summary>
        internal DataTable GetRestrictions()
        {
            DataTable dtResult = null;

            using (FirebirdSql.Data.FirebirdClient.FbConnection conn = (FirebirdSql.Data.FirebirdClient.FbConnection)this.GetConnection())
            {
                if (conn == null)
                    return null;
                dtResult = conn.GetSchema(DbMetaDataCollectionNames.Restrictions);
            }

            return dtResult;
        }

        internal DataTable GetDataSourceInformation()
        {
            DataTable dtResult = null;

            using (FirebirdSql.Data.FirebirdClient.FbConnection conn = (FirebirdSql.Data.FirebirdClient.FbConnection)this.GetConnection())
            {
                if (conn == null)
                    return null;
                dtResult = conn.GetSchema(DbMetaDataCollectionNames.DataSourceInformation);
            }

            return dtResult;
        }

        public override DataTable GetDataTypes()
        {
            // Later calls get the cached table; a failed fetch returns null without caching, so
            // the next call tries the server again.
            if (dataTypes != null)
            {
                return dataTypes;
            }

            DataTable dtResult = null;

            using (FirebirdSql.Data.FirebirdClient.FbConnection conn = (FirebirdSql.Data.FirebirdClient.FbConnection)this.GetConnection())
            {
                if (conn == null)
                    return null;
                dtResult = conn.GetSchema(DbMetaDataCollectionNames.DataTypes);
            }

            dataTypes = dtResult;
            return dtResult;
        }

        /// <summary>
        /// This method returns a list of all Data Types supported by this database
        /// </summary>
        /// <returns></returns>
        internal List<DataTypeDOType> GetDataTypesEx()
        {
            DataTable dt = this.GetDataTypes();
            // Each DataTypes row becomes one DataTypeDOType through the private readers below,
            // which fall back to 0 or false when size or fixed-length can't be converted.
            List<DataTypeDOType> listOfDataTypes = new List<DataTypeDOType>(dt.Rows.Count);

            foreach (DataRow dr in dt.Rows)
            {
                DataTypeDOType doDataType = new DataTypeDOType();
                listOfDataTypes.Add(doDataType);

                doDataType.TypeName = this.GetTypeName(dr);
                doDataType.DataType = this.GetDataType(dr);
                doDataType.ColumnSize = this.GetColumnSizeForDataType(dr); 
                doDataType.CreateParameters = this.GetCreateParamsForDataType(dr);
                doDataType.IsFixedLength = this.GetIsDataTypeFixedLength(dr);
            }

            return listOfDataTypes;
        }

        internal DataTable GetReservedWords()
        {
            DataTable dtResult = null;

            using (FirebirdSql.Data.FirebirdClient.FbConnection conn = (FirebirdSql.Data.FirebirdClient.FbConnection)this.GetConnection())
            {
                if (conn == null)
                    return null;
                dtResult = conn.GetSchema(DbMetaDataCollectionNames.ReservedWords);
            }

            return dtResult;
        }

        internal DataTable GetTableColumns(string catalog, string schema, string tableName, string columnNamePattern = null)
        {
            if (!string.IsNullOrWhiteSpace(tableName))
            {
                // Upper-cased to match Firebird's stored form of unquoted table names; catalog and
                // schema restrictions stay null whatever the caller passes.
                tableName = tableName.ToUpper();
            }

            DataTable dt = null;
            using (FirebirdSql.Data.FirebirdClient.FbConnection conn = (FirebirdSql.Data.FirebirdClient.FbConnection)this.GetConnection())
            {
                if (conn == null)
                    return null;
                string[] restrictions = new string[4] 
                {
                    null, 
                    null, 
                    tableName, 
                    null 
                };

                dt = conn.GetSchema("Columns", restrictions);
            }

            //Filter the result on column name if supplied
            if (!string.IsNullOrEmpty(columnNamePattern))
            {
                // Filters by case-insensitive substring, not by pattern syntax: "mail" keeps EMAIL
                // and MAILING. Rows are removed from the end backward, so a removal never shifts
                // rows not yet visited.
                for (int i = (dt.Rows.Count - 1); i >= 0; i--)
                {
                    DataRow dr = dt.Rows[i];
                    string columnName = Convert.ToString(dr["COLUMN_NAME"]);
                    if (columnName.IndexOf(columnNamePattern, StringComparison.CurrentCultureIgnoreCase) == -1)
                    {
                        dt.Rows.RemoveAt(i);
                    }
                }
            }

            //if table is not supplied, we can't do any of the remaining stuff, return the DataTable now
            if (string.IsNullOrEmpty(tableName))
            {
                // Without a table the rows belong to many tables whose ordinal positions repeat,
                // so the dictionary sort below can't be used; rows come back in provider order.
                return dt;
            }
            else
            {
                //Now sort the DataTable by column ORDINAL_POSITION
                DataTable dtResult = dt.Clone();

                //table rows and and sort by ORDINAL_POSITION
                Dictionary<int, DataRow> rowByOrdinalPosKeys = new Dictionary<int, DataRow>(dt.Rows.Count);
                int tempOrdinalPos = 0;

                foreach (DataRow dr in dt.Rows)
                {
                    tempOrdinalPos = Convert.ToInt32(dr["ORDINAL_POSITION"]);
                    // Ordinal positions must be unique within one table; Dictionary.Add throws on
                    // a repeat.
                    rowByOrdinalPosKeys.Add(tempOrdinalPos, dr);
                }

                //The ordinal positions are taken in ascending order, so gaps between them are allowed
                List<int> ordinals = new List<int>(rowByOrdinalPosKeys.Keys);
                // Positions 3, 1, 2 are imported as 1, 2, 3; ImportRow copies each row into the
                // clone, which has the columns of the source but none of its rows.
                ordinals.Sort();
                foreach (int ordinalPos in ordinals)
                {
                    DataRow drOrderPos = rowByOrdinalPosKeys[ordinalPos];
                    dtResult.ImportRow(drOrderPos);
                }

                return dtResult;
            }
        }

        internal DataTable GetIndexes(string catalog, string schema, string tableName, string indexName)
        {
            if (!string.IsNullOrWhiteSpace(tableName))
            {
                tableName = tableName.ToUpper();
            }

            if (!string.IsNullOrWhiteSpace(indexName))
            {
                // Index names are upper-cased as well; unlike most readers here, the catalog and
                // schema arguments go into the restrictions as given.
                indexName = indexName.ToUpper();
            }

            DataTable dt = null;
            using (FirebirdSql.Data.FirebirdClient.FbConnection conn = (FirebirdSql.Data.FirebirdClient.FbConnection)this.GetConnection())
            {
                if (conn == null)
                    return null;
                string[] restrictions = new string[4] 
                {
                    catalog, 
                    schema, 
                    tableName, 
                    indexName 
                };

                dt = conn.GetSchema("Indexes", restrictions);
            }

            return dt;
        }

        internal List<IndexDO> GetIndexesEx(string catalog, string schema, string tableName, string indexName)
        {
            DataTable dt = this.GetIndexes(catalog, schema, tableName, indexName);
            List<IndexDO> listOfIndexes = new List<IndexDO>(dt.Rows.Count);

            foreach (DataRow dr in dt.Rows)
            {
                IndexDO index = new IndexDO(this.GetColumnNamePrefix(), this.GetColumnNameSuffix());
                listOfIndexes.Add(index);

                // Catalog, schema and table on each IndexDO come from the arguments, not from the
                // index rows.
                index.Catalog = catalog;
                index.Schema = schema;
                index.TableName = tableName;
                index.IndexName = Convert.ToString(Utils.Field(dr, "INDEX_NAME"));
                index.IsPrimary = Convert.ToBoolean(Utils.Field(dr, "IS_PRIMARY"));
                index.IsUnique = Convert.ToBoolean(Utils.Field(dr, "IS_UNIQUE"));

                // Index columns are read once per index, each read opening another connection;
                // GetIndexColumns sorts them by ordinal position when a table name is given.
                DataTable dtIndexColumns = this.GetIndexColumns(catalog, schema, tableName, index.IndexName, null);

                foreach (DataRow drIndexCol in dtIndexColumns.Rows)
                {
                    IndexField field = new IndexField();

                    field.ColumnName = Convert.ToString(Utils.Field(drIndexCol, "COLUMN_NAME"));
                    field.OrdinalPosition = Convert.ToInt64(Utils.Field(drIndexCol, "ORDINAL_POSITION"));

                    index.AddIndexField(field);
                }
            }

            return listOfIndexes;
        }

        internal DataTable GetForeignKeys(string catalog, string schema, string tableName)
        {
            if (!string.IsNullOrWhiteSpace(tableName))
            {
                tableName = tableName.ToUpper();
            }

            DataTable dt = null;
            using (FirebirdSql.Data.FirebirdClient.FbConnection conn = (FirebirdSql.Data.FirebirdClient.FbConnection)this.GetConnection())
            {
                if (conn == null)
                    return null;
                // Restrictions are catalog, schema, table and constraint name; only the table is
                // filled in.
                string[] restrictions = new string[4] 
                {
                    null,
                    null,
                    tableName, 
                    null 
                };

                dt = conn.GetSchema("ForeignKeys", restrictions);
            }

            return dt;
        }
            
        internal DataTable GetForeignKeyColumns(string catalog, string schema, string tableName, string keyName)
        {
            if (!string.IsNullOrWhiteSpace(tableName))
            {
                tableName = tableName.ToUpper();
            }

            if (!string.IsNullOrWhiteSpace(keyName))
            {
                keyName = keyName.ToUpper();
            }

            DataTable dt = null;
            using (FirebirdSql.Data.FirebirdClient.FbConnection conn = (FirebirdSql.Data.FirebirdClient.FbConnection)this.GetConnection())
            {
                if (conn == null)
                    return null;
                // The fourth restriction is the key name, and the fifth, the column, stays null.
                string[] restrictions = new string[5] 
                {
                    null,
                    null,
                    tableName, 
                    keyName,
                    null 
                };

                dt = conn.GetSchema("ForeignKeyColumns", restrictions);
            }

            return dt;
        }

        internal DataTable GetViews(string catalog, string schema, string viewName = null)
        {
            DataTable dtResult = null;

            using (FirebirdSql.Data.FirebirdClient.FbConnection conn = (FirebirdSql.Data.FirebirdClient.FbConnection)this.GetConnection()) 
            {
                if (conn == null)
                    return null;
                string[] restrictions = new string[3] 
                {
                    catalog,
                    schema,
                    viewName
                };

                // The view name is passed unchanged, not upper-cased as the table readers do.
                dtResult = conn.GetSchema("Views", restrictions);
            }

            return dtResult;
        }

        /// <summary>
        /// This method populates view details into a List of DOs
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="viewName"></param>
        /// <returns></returns>
        internal List<ViewDOType> GetViewsEx(string catalog, string schema, string viewName)
        {
            DataTable dt = GetViews(catalog, schema, viewName);
            // Null here means no connection; a database without views gives an empty list.
            if (dt == null)
            {
                return null;
            }

            List<ViewDOType> list = new List<ViewDOType>();
            foreach (DataRow dr in dt.Rows)
            {
                ViewDOType view = new ViewDOType();

                view.CatalogName = catalog;
                view.SchemaName = schema;
                // Catalog and schema are copied from the arguments; the view's SQL text comes from
                // the DEFINITION column.
                view.ViewName = Convert.ToString(dr["VIEW_NAME"]);
                view.ViewSQL = Convert.ToString(dr["DEFINITION"]);

                list.Add(view);
            }

            return list;
        }

        internal DataTable GetViewColumns(string catalog, string schema, string viewName, string viewColumnName)
        {
            if (!string.IsNullOrWhiteSpace(viewName))
            {
                // View and column names are upper-cased, while catalog and schema pass through
                // unchanged.
                viewName = viewName.ToUpper();
            }

            if (!string.IsNullOrWhiteSpace(viewColumnName))
            {
                viewColumnName = viewColumnName.ToUpper();
            }

            DataTable dtResult = null;
            using (FirebirdSql.Data.FirebirdClient.FbConnection conn = (FirebirdSql.Data.FirebirdClient.FbConnection)this.GetConnection())
            {
                if (conn == null)
                    return null;
                string[] restrictions = new string[4] 
                {
                    catalog, 
                    schema, 
                    viewName, 
                    viewColumnName,
                };

                dtResult = conn.GetSchema("ViewColumns", restrictions);
            }

            return dtResult;
        }

        internal DataTable GetStoredProcedures(string catalog, string schema)
        {
            DataTable dt = null;
            using (FirebirdSql.Data.FirebirdClient.FbConnection conn = (FirebirdSql.Data.FirebirdClient.FbConnection)this.GetConnection())
            {
                if (conn == null)
                    return null;
                // All restrictions are null, so every procedure in the database is returned.
                string[] restrictions = new string[3] 
                {
                    null, 
                    null, 
                    null
                };

                dt = conn.GetSchema("Procedures", restrictions);
            }

            return dt;
        }
            
        internal DataTable GetTriggers(string catalog, string schema)
        {
            DataTable dt = null;
            using (FirebirdSql.Data.FirebirdClient.FbConnection conn = (FirebirdSql.Data.FirebirdClient.FbConnection)this.GetConnection())
            {
                if (conn == null)
                    return null;
                // All restrictions are null, so every trigger in the database is returned.
                string[] restrictions = new string[3] 
                {
                    null, 
                    null, 
                    null
                };

                dt = conn.GetSchema("Triggers", restrictions);
            }

            return dt;
        }

        internal DataTable GetTables(string catalog, string schema, string tableName = null)
        {
            if (!string.IsNullOrWhiteSpace(tableName))
            {
                tableName = tableName.ToUpper();
            }

            DataTable dt = null;
            using (FirebirdSql.Data.FirebirdClient.FbConnection conn = (FirebirdSql.Data.FirebirdClient.FbConnection)this.GetConnection())
            {
                if (conn == null)
                    return null;
                // The fourth restriction is the table type; "TABLE" limits the result to ordinary
                // tables, so views are not listed.
                string[] restrictions = new string[4] 
                {
                    null, 
                    null, 
                    tableName, 
                    "TABLE" 
                };

                dt = conn.GetSchema("Tables", restrictions);
            }

            /*Firebird does not supply data in ascending order!!!  - so we do that here*/

            //Now sort the DataTable ascending order
            DataTable dtSorted = dt.Clone();

            //count number of rows and and sort
            string[] tableNames = new string[dt.Rows.Count];

            //table rows and and sort
            Dictionary<string, DataRow> rowByTableNameKeys = new Dictionary<string, DataRow>(dt.Rows.Count);

            int tableCount = 0;
            foreach (DataRow dr in dt.Rows)
            {
                // TABLE_NAME is cast directly and must be a non-null string; table names are
                // unique, so the dictionary keys don't collide.
                string tableNameTemp = (string)dr["TABLE_NAME"];
                tableNames[tableCount++] = tableNameTemp;
                rowByTableNameKeys.Add(tableNameTemp, dr);
            }

            // Array.Sort uses the default culture-aware string comparison, e.g. ORDERS, CUSTOMERS
            // comes back as CUSTOMERS, ORDERS.
            Array.Sort(tableNames);

            foreach (string tableKey in tableNames)
            {
                DataRow dr = rowByTableNameKeys[tableKey];
                dtSorted.ImportRow(dr);
            }

            return dtSorted;

        }

        /// <summary>
        /// Returns the Lists of TableDO for the given Schema
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="fillColumnDetails"></param>
        /// <param name="fillRowCounts"></param>
        /// <returns></returns>
        internal ListOfTablesDOType[] GetTablesEx(string catalog, string schema, bool fillColumnDetails = true, bool fillRowCounts = true, bool getTableComments = true, string tableName = null)
        {
            // GetTables returns null only when no connection was made, and this method then
            // returns null too.
            DataTable dt = this.GetTables(catalog, schema, tableName);
            if (dt == null)
                return null;

            ListOfTablesDOType[] tables = new ListOfTablesDOType[dt.Rows.Count];
            int n = 0;
            foreach (DataRow dr in dt.Rows)
            {
                ListOfTablesDOType table = new ListOfTablesDOType();
                tables[n++] = table;

                table.CatalogName = Convert.ToString(dr["TABLE_CATALOG"]);
                table.SchemaName = Convert.ToString(dr["TABLE_SCHEMA"]);
                table.TableName = Convert.ToString(dr["TABLE_NAME"]);
                table.TableDefinition = string.Empty;
                if (getTableComments)
                {
                    table.Description = Convert.ToString(dr["DESCRIPTION"]);
                }

                // Row counting runs one count query per table; any failure records 0 so one table
                // can't stop the listing, which makes a failure look like an empty table.
                if (fillRowCounts)
                {
                    try
                    {
                        table.NumberOfRows = this.ExecuteCountSQL(table.CatalogName, table.SchemaName, table.TableName);
                    }
                    catch (Exception exc)
                    {
                        //we do not want to stop the process
                        table.NumberOfRows = 0;
                    }
                }

                // GetTableColumnsEx opens several connections per table, so listing with column
                // details costs far more than without; a failure leaves the column count at 0.
                if (fillColumnDetails)
                {
                    try
                    {
                        //this will fill the Columns too
                        table.SetColumns(this.GetTableColumnsEx(table.CatalogName, table.SchemaName, table.TableName));
                        table.NumberOfColumns = table.GetColumns().Count;
                    }
                    catch (Exception exc)
                    {
                        //we do not want to stop the process
                        table.NumberOfColumns = 0;
                    }
                }
            }

            return tables;
        }

        public override string GetSQLPrototype(SQLType sqlType, string selectedCatalog, string selectedSchema, string selectedTable)
        {
            string sqlPrototype = string.Empty;

            switch (sqlType)
            {
                case SQLType.DELETE:
                    sqlPrototype = "DELETE FROM " + NonUIConstants.AUTOTEXT_TABLE_NAME + " WHERE <Condition>";
                    break;
                case SQLType.TRUNCATE_TABLE:
                    // Truncation is offered as an unconditional DELETE, the same statement
                    // TruncateTable runs.
                    sqlPrototype = "DELETE FROM " + NonUIConstants.AUTOTEXT_TABLE_NAME;
                    break;
                
                case SQLType.ADD_COLUMN:
                    sqlPrototype = "ALTER TABLE " + NonUIConstants.AUTOTEXT_TABLE_NAME + " ADD " +
                        NonUIConstants.AUTOTEXT_COLUMN_NAME + " " + NonUIConstants.AUTOTEXT_DATA_TYPE + " " + NonUIConstants.AUTOTEXT_NOT_NULL;
                    break;

                case SQLType.DROP_COLUMN:
                    sqlPrototype = "ALTER TABLE " + NonUIConstants.AUTOTEXT_TABLE_NAME + " DROP " + NonUIConstants.AUTOTEXT_COLUMN_NAME;
                    break;

                case SQLType.DROP_INDEX:
                    sqlPrototype = "DROP INDEX " + NonUIConstants.AUTOTEXT_INDEX_NAME;
                    break;

                default:
                    // Any other SQL type falls back to the base prototypes.
                    sqlPrototype = base.GetSQLPrototype(sqlType, selectedCatalog, selectedSchema, selectedTable);
                    break;
            }

            return sqlPrototype;
        }

        /// <summary>
        /// This method truncates a table - all rows
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public override bool TruncateTable(string catalog, string schema, string tableName)
        {
            // Rows are removed with DELETE, not TRUNCATE, using the base's fully qualified name;
            // the method returns true whenever ExecuteSQL returns without throwing.
            string deleteSQL = "DELETE FROM " + base.GetFullyQualifiedTableName(catalog, schema, tableName);
            this.ExecuteSQL(deleteSQL);

            return true;
        }

        public override bool DropTable(string catalog, string schema, string tableName)
        {
            // An idle pooled connection that changed rows of the table keeps it in use, and
            // Firebird then refuses to drop it, so this database's pooled connections go first.
            FirebirdSql.Data.FirebirdClient.FbConnection.ClearPool(new FirebirdSql.Data.FirebirdClient.FbConnection(this.GetConnectionString()));
            // The connection object built for ClearPool is never opened; it only names the pool
            // through its connection string before the base class drops the table.
            return base.DropTable(catalog, schema, tableName);
        }

        public void TruncateAllTables(string catalog, string schema)
        {
            // Tables are listed without row counts or column details, so only their names are
            // read; each table then gets its own DELETE.
            ListOfTablesDOType[] listOfTables = this.GetTablesEx(catalog, schema, false, false, true);
            foreach (ListOfTablesDOType table in listOfTables)
            {
                TruncateTable(catalog, schema, table.TableName);
            }
        }

        public void DropAllTables(string catalog, string schema)
        {
            // Each DropTable call clears the connection pool again before dropping its table.
            ListOfTablesDOType[] listOfTables = this.GetTablesEx(catalog, schema, false, false, true);
            foreach (ListOfTablesDOType table in listOfTables)
            {
                this.DropTable(catalog, schema, table.TableName);
            }
        }

        private string GetTypeName(DataRow dataTypeRow)
        {
            // Convert.ToString gives an empty string for DBNull; GetDataType casts the value from
            // Utils.Field to string instead.
            return Convert.ToString(dataTypeRow["TypeName"]);
        }

        private string GetDataType(DataRow dataTypeRow)
        {
            return (string)Utils.Field(dataTypeRow, "DataType");
        }

        private long GetColumnSizeForDataType(DataRow dataTypeRow)
        {
            try
            {
                // Any conversion failure, such as a size with no value, makes this return 0.
                return Convert.ToInt64(Utils.Field(dataTypeRow, "ColumnSize"));
            }
            catch (Exception exc)
            {
                //do nothing, just return 0
            }

            return 0;
        }

        private string GetCreateParamsForDataType(DataRow dataTypeRow)
        {
            return Convert.ToString(Utils.Field(dataTypeRow, "CreateParameters"));
        }

        private bool GetIsDataTypeFixedLength(DataRow dataTypeRow)
        {
            try
            {
                // Any conversion failure makes this return false.
                return Convert.ToBoolean(Utils.Field(dataTypeRow, "IsFixedLength"));
            }
            catch (Exception exc)
            {
                //do nothing, just return false
            }

            return false;
        }

        #region ----------- non-interface helper methods (PRIVATE) -------------------

        //This method will populate whatever values made availabe by the DB in the
        // result set - defaults to simply return true
        private bool SetColumnProperties(List<ListOfColumnsDOType> listOfColumnsDOs)
        {
            // Makes no changes and returns true; GetTableColumnsEx calls it and ignores the
            // result.
            return true;
        }

        //This method will populate whatever values made availabe by the DB in the
        // result set - defaults to simply return true
        private bool SetColumnProperties(string tableName, List<ColumnDefinitionType> listOfColumnsDOs)
        {
            // Same as the list overload: nothing is changed, and GetColumnDefsForExistingColumns
            // ignores the result.
            return true;
        }

        /// <summary>
        /// This method returns the index columns for the given table and index, sorted by ordinal position
        /// when a table name is supplied
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="tableName"></param>
        /// <param name="indexName"></param>
        /// <param name="indexColumnName"></param>
        /// <returns></returns>
        internal DataTable GetIndexColumns(string catalog, string schema, string tableName, string indexName, string indexColumnName)
        {
            if (!string.IsNullOrWhiteSpace(tableName))
            {
                tableName = tableName.ToUpper();
            }

            if (!string.IsNullOrWhiteSpace(indexName))
            {
                indexName = indexName.ToUpper();
            }

            if (!string.IsNullOrWhiteSpace(indexColumnName))
            {
                indexColumnName = indexColumnName.ToUpper();
            }

            // Starts as an empty table, so any failure below still returns a non-null, empty
            // result.
            DataTable dt = new DataTable();

            try
            {
                // When GetConnection returns null, the GetSchema call throws and the catch leaves
                // the empty table in place.
                using (FirebirdSql.Data.FirebirdClient.FbConnection conn = (FirebirdSql.Data.FirebirdClient.FbConnection)this.GetConnection())
                {
                    string[] restrictions = new string[5] 
                    {
                        catalog,
                        schema,
                        tableName, 
                        indexName,
                        indexColumnName
                    };

                    dt = conn.GetSchema("IndexColumns", restrictions);
                }
            }
            catch (Exception exc)
            {
                //the provider may throw here (e.g. when indexName is NULL) - return the empty table
            }

            // Rows are only sorted when a table is named.
            if (string.IsNullOrWhiteSpace(tableName))
            {
                return dt;
            }

            return SortListOfColumnsInIndexByOrdinalPos(dt);
        }

        /// <summary>
        /// Returns a copy of the rows ordered by ORDINAL_POSITION; each position must appear once,
        /// or Dictionary.Add throws, and an empty input gives an empty clone.
        /// </summary>
        internal static DataTable SortListOfColumnsInIndexByOrdinalPos(DataTable listOfColumnsInIndex)
        {
            //Now sort the DataTable by index column ORDINALPOS
            DataTable dtResult = listOfColumnsInIndex.Clone();

            //count number of rows and and sort
            int[] ordinalPosArray = new int[listOfColumnsInIndex.Rows.Count];

            //table rows and and sort
            Dictionary<int, DataRow> rowByOrdinalPosKeys = new Dictionary<int, DataRow>(listOfColumnsInIndex.Rows.Count);

            int ordinalPosCount = 0;
            foreach (DataRow dr in listOfColumnsInIndex.Rows)
            {
                int ordinalPosTemp = Convert.ToInt32(Utils.Field(dr, "ORDINAL_POSITION"));
                ordinalPosArray[ordinalPosCount++] = ordinalPosTemp;
                rowByOrdinalPosKeys.Add(ordinalPosTemp, dr);
            }

            // Positions 2, 1 are imported as 1, 2; the sorted array supplies the order and the
            // dictionary supplies the row for each position.
            Array.Sort(ordinalPosArray);

            foreach (int ordinalPosKey in ordinalPosArray)
            {
                DataRow dr = rowByOrdinalPosKeys[ordinalPosKey];
                dtResult.ImportRow(dr);
            }

            return dtResult;
        }

        internal static ConnectionParamsType CreateConnectionParams(string dbFullPath, string userId, string password)
        {
            // Builds Firebird connection parameters from a file path and credentials; server name
            // and port are not set here, so GetConnectionString reads whatever the parameter
            // object holds for them.
            ConnectionParamsType cp = new ConnectionParamsType(DataSourceEnumType.Firebird);
            
            cp.FilePath = dbFullPath;
            cp.LoginId = userId;
            cp.Password = password;

            //In Firebird, "Database" and "file path" are same - but not in other Dbs, so cannot combine here - keeping two attributes
            cp.ConnectionString = GetConnectionString(cp, false);
            cp.ConnectionStringForDisplay = GetConnectionString(cp);
            cp.ConnectionGuid = Guid.NewGuid().ToString();

            return cp;
        }

        internal static string GetConnectionString(ConnectionParamsType cp, bool forDisplay = true)
        {
            FirebirdSql.Data.FirebirdClient.FbConnectionStringBuilder csb = new FirebirdSql.Data.FirebirdClient.FbConnectionStringBuilder();

            csb.DataSource = cp.ServerName;
            csb.Port = Convert.ToInt32(cp.ServerPort);
            csb.Database = cp.FilePath;
            csb.UserID = cp.LoginId;
            if (!forDisplay)
            {
                csb.Password = cp.Password;
            }

            //Other options - always hard-codeds
            csb.Charset = "NONE";
            // Pooling is on, which is why DropTable clears this database's pool before dropping a
            // table.
            csb.Pooling = true;
            csb.ServerType = FirebirdSql.Data.FirebirdClient.FbServerType.Default;
            // ToString gives the key=value connection string built from the settings above.
            return csb.ToString();
        }

        /// <summary>
        /// This method takes an existing table's column names and goes thru the "GetColumnProperties" method 
        /// to generate a List of ColumnDefinitionType for the given list of existing column names.  We need this to 
        /// compare an existing column's properties such as "IsEmptyStringAllowed", "HasDefault", "DefaultValue" etc. 
        /// which are not available from the actual DataTable supplied by ADO.Net of the existing column
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="existingColumns"></param>
        /// <returns></returns>
        private List<ColumnDefinitionType> GetColumnDefsForExistingColumns(string tableName, DataTable existingColumns)
        {
            // Each Columns row becomes a ColumnDefinitionType built the same way
            // GetTableDefinition builds its columns, so unchanged columns compare equal in
            // IsColumnChanged.
            List<ColumnDefinitionType> existingColumnDefs = new List<ColumnDefinitionType>(existingColumns.Rows.Count);
            foreach (DataRow dr in existingColumns.Rows)
            {
                ColumnDefinitionType cds = new ColumnDefinitionType();

                cds.ColumnName = (string)Utils.Field(dr, "COLUMN_NAME");
                cds.DefaultValue = null;
                // Utils.Field returning null means no default; otherwise the leading "Default"
                // keyword is stripped exactly as in GetTableColumnsEx.
                if (Utils.Field(dr, "COLUMN_DEFAULT") != null)
                {
                    cds.DefaultValue = Convert.ToString(Utils.Field(dr, "COLUMN_DEFAULT"));
                    if (cds.DefaultValue.StartsWith("Default", StringComparison.CurrentCultureIgnoreCase))
                    {
                        cds.DefaultValue = cds.DefaultValue.Remove(0, @"Default".Length);
                    }
                }

                //Check for the IS_NULLABLE - could be bool cast ('as') - then OK else could be string cast, parse the Y/N to bool properly
                object isNullableObj = Utils.Field(dr, "IS_NULLABLE");
                // A bool is used directly; a string is parsed, so "True" gives true, "YES" gives
                // true through the catch, and "NO" gives false. Any other type leaves IsNullable
                // at its default value.
                if (isNullableObj.GetType() == typeof(bool))
                {
                    cds.IsNullable = (bool)isNullableObj;
                }
                else if (isNullableObj.GetType() == typeof(string))
                {
                    string isNullableString = (string)isNullableObj;
                    try
                    {
                        cds.IsNullable = Boolean.Parse(isNullableString);
                    }
                    catch (Exception exc)
                    {
                        //Not a boolean string - treat "YES" as nullable
                        if (isNullableString.Equals("YES", StringComparison.CurrentCultureIgnoreCase))
                        {
                            cds.IsNullable = true;
                        }
                        else
                        {
                            //all other cases - set it to false - for type safety
                            cds.IsNullable = false;
                        }
                    }
                }

                cds.DataTypeName = (string)Utils.Field(dr, "COLUMN_DATA_TYPE");
                // A positive NUMERIC_PRECISION wins over COLUMN_SIZE, so NUMERIC(10,2) gives
                // MaxSize 10 and DecimalDigits 2.
                cds.MaxSize = Convert.ToInt64(Utils.Field(dr, "NUMERIC_PRECISION")) > 0 ? Convert.ToInt64(Utils.Field(dr, "NUMERIC_PRECISION")) : Convert.ToInt64(Utils.Field(dr, "COLUMN_SIZE"));
                cds.DecimalDigits = Convert.ToInt32(Utils.Field(dr, "NUMERIC_SCALE"));
                // The description is read for comparison, while comment text itself is rewritten
                // by UpdateColumnComments whatever this value is.
                cds.Description = null;
                if (Utils.Field(dr, "DESCRIPTION") != null)
                {
                    cds.Description = Convert.ToString(Utils.Field(dr, "DESCRIPTION"));
                }

                existingColumnDefs.Add(cds);
            }

            //Now populate the col def properties (available from .Net) such as .HasDefault, .IsEmptyStringsAllowed etc.
            this.SetColumnProperties(tableName, existingColumnDefs);

            return existingColumnDefs;
        }

        private bool IsColumnChanged(ColumnDefinitionType existingColumn, ColumnDefinitionType columnToCheck)
        {
            // Returns true on the first difference, checking name, type (case-insensitively),
            // size, scale, nullability, default and identity in that order; description is checked
            // last.
            if (!existingColumn.ColumnName.Equals(columnToCheck.ColumnName, StringComparison.CurrentCultureIgnoreCase))
            {
                //Names are different - treat as changed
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

            // Defaults compare as exact strings, so "0" and " 0" differ.
            if (existingColumn.DefaultValue != columnToCheck.DefaultValue)
            {
                return true;
            }


            if (existingColumn.IsIdentity != columnToCheck.IsIdentity)
            {
                return true;
            }
            
            // Description only counts as a change when exactly one side is null or empty: ""
            // against "note" is a change, "a" against "b" is not.
            if (string.IsNullOrEmpty(existingColumn.Description))
            {
                //First one is empty, check second one
                if (string.IsNullOrEmpty(columnToCheck.Description))
                {
                    //Both are empty - return false (not changed)
                    return false;
                }
                else
                {
                    //First one is NULL/empty, but second one is not - Column Changed
                    return true;
                }
            }
            else
            {
                //FIrst one is not null; check second one
                if (string.IsNullOrEmpty(columnToCheck.Description))
                {
                    //first one is NOT NULL , second one is - defintitely changed
                    return true;
                }
                else
                {
                    //Both are not NULL/empty - compare them
                    if (existingColumn.Description != columnToCheck.Description)
                    {
                        //Changed comments are applied separately - no need to alter the column
                        return false;
                    }
                }
            }

            return false;
        }

        internal void UpdateColumnComments(TableDefinitionType tableDef)
        {
            //SQL Statement for COMMENTS for FIREBIRD looks like the this
            //EX:  COMMENT ON COLUMN PERSON.EMAIL IS ' test '
            foreach (ColumnDefinitionType column in tableDef.ColumnDefinitions)
            {
                // Runs one COMMENT statement per column; a null description becomes an empty
                // literal, since string concatenation treats null as empty. Table and column names
                // are not quoted, so Firebird folds them to upper case.
                string sql = "COMMENT ON COLUMN " + tableDef.TableName + "." + column.ColumnName + " IS '" + EscapeSqlLiteral(column.Description) + "'";
                this.ExecuteSQL(sql);
            }
        }

        /// <summary>
        /// Writes the table comment from the definition's Description; a null description writes an
        /// empty comment.
        /// </summary>
        internal void UpdateTableComments(TableDefinitionType tableDef)
        {
            //SQL Statement for COMMENTS for FIREBIRD looks like the this
            //EX:  COMMENT ON TABLE PERSON IS ' test '
            this.SetTableDescription(tableDef.TableName, tableDef.Description);
        }

        private void SetTableDescription(string tableName, string description)
        {
            //SQL Statement for COMMENTS for FIREBIRD looks like the this
            //EX:  COMMENT ON TABLE PERSON IS ' test '
            string sql = "COMMENT ON TABLE " + tableName + " IS '" + EscapeSqlLiteral(description) + "'";
            // Runs at once through ExecuteSQL, apart from the ALTER statements EditTable collects.
            this.ExecuteSQL(sql);
        }

        private static string EscapeSqlLiteral(string value)
        {
            // Doubles each single quote so the text stays inside its literal, e.g. it's becomes
            // it''s; null is returned as null.
            return (value == null) ? null : value.Replace("'", "''");
        }
        

        private string GetDropColumnSql(string columnName)
        {
            // Returns only the statement body, "DROP " plus the wrapped name; EditTable adds the
            // ALTER TABLE prefix.
            string sqlToDropColumn = "DROP " + this.GetSchemaSeparatorPrefix() + columnName + this.GetSchemaSeparatorSuffix();
            return sqlToDropColumn;
        }

        /// <summary>
        /// This method generates the 'ADD' column sql for the given col def.  This is used for ALTERING a table
        /// </summary>
        /// <param name="columnDef"></param>
        /// <returns></returns>
        private string GetAddColumnSql(ColumnDefinitionType columnDef, Dictionary<string, DataRow> mapOfDataTypeToRow)
        {
            //Get the nullability SQL
            // Firebird columns are nullable by default and take no NULL keyword.
            string nullabilitySQL = " NOT NULL";
            if (columnDef.IsNullable)
            {
                nullabilitySQL = "";
            }

            // The default goes before NOT NULL, so a type without parameters yields "INTEGER
            // DEFAULT 0 NOT NULL", while a sized type yields "VARCHAR (10) NOT NULL".
            string actualSQLToExecute = "ADD " + this.GetSchemaSeparatorPrefix() + columnDef.ColumnName + this.GetSchemaSeparatorSuffix() + " " + columnDef.DataTypeName + " " 
                + GenerateColumnDataType(columnDef, mapOfDataTypeToRow) + ((columnDef.DefaultValue != null) ? " DEFAULT " + columnDef.DefaultValue : "") + nullabilitySQL;

            // Example: a nullable NAME of a length type with MaxSize 20 and default 'x' gives
            // "ADD", the wrapped NAME, and "VARCHAR (20) DEFAULT 'x'".
            return actualSQLToExecute;
        }

        /// <summary>
        /// Modify the Column SQL for the given columnDef - because the DataType has changed
        /// </summary>
        /// <param name="columnDef"></param>
        /// <returns></returns>
        private string GetModifiedColumnSqlForDataType(ColumnDefinitionType columnDef, ColumnDefinitionType existingColumnDef, Dictionary<string, DataRow> mapOfDataTypeToRow)
        {
            // Only the type changes here; nullability and default are handled by separate
            // statements. Example: ALTER, the wrapped name, then TYPE VARCHAR (100).
            string actualSQLToExecute = "ALTER " + this.GetSchemaSeparatorPrefix() + columnDef.ColumnName + this.GetSchemaSeparatorSuffix() + " TYPE " + columnDef.DataTypeName + " "
                + GenerateColumnDataType(columnDef, mapOfDataTypeToRow);

            return actualSQLToExecute;
        }

        private string GetModifiedColumnSqlForDefault(ColumnDefinitionType columnDef, ColumnDefinitionType existingColumnDef, Dictionary<string, DataRow> mapOfDataTypeToRow)
        {
            // A null or whitespace default is dropped; any other value is set as raw SQL text,
            // e.g. "SET DEFAULT 'x'". Both forms get a double space after the name.
            string actualSQLToExecute = "ALTER " + this.GetSchemaSeparatorPrefix() + columnDef.ColumnName + this.GetSchemaSeparatorSuffix() + " " 
                + (string.IsNullOrWhiteSpace(columnDef.DefaultValue) ? " DROP DEFAULT": " SET DEFAULT " + columnDef.DefaultValue);

            return actualSQLToExecute;
        }

        private string GetModifiedColumnSqlForChangeToNULL(string tableName, ColumnDefinitionType columnDef)
        {
            // Flips the nullability flag by writing the system table directly instead of using
            // ALTER TABLE. The names are compared as stored, without identifier quote characters.
            string actualSQLToExecute = "UPDATE RDB$RELATION_FIELDS SET RDB$NULL_FLAG = NULL WHERE RDB$FIELD_NAME = '" + EscapeSqlLiteral(columnDef.ColumnName) + "' AND RDB$RELATION_NAME = '" + EscapeSqlLiteral(tableName) + "';";
            // RDB$NULL_FLAG set to NULL marks the column as nullable; the statement ends with a
            // semicolon and EditTable runs it on its own.
            return actualSQLToExecute;
        }

        private string GetModifiedColumnSqlForChangeToNotNULL(string tableName, ColumnDefinitionType columnDef)
        {
            // RDB$NULL_FLAG set to 1 marks the column NOT NULL; quotes in both names are doubled
            // before they go into the literals.
            string actualSQLToExecute = "UPDATE RDB$RELATION_FIELDS SET RDB$NULL_FLAG = 1 WHERE RDB$FIELD_NAME = '" + EscapeSqlLiteral(columnDef.ColumnName) + "' AND RDB$RELATION_NAME = '" + EscapeSqlLiteral(tableName) + "';";
            return actualSQLToExecute;
        }

        private string GenerateColumnDataType(ColumnDefinitionType columnDef, Dictionary<string, DataRow> mapOfDataTypeToRow)
        {
            string columnDataType = string.Empty;
            DataRow drDataType = null;
            // An unknown type leaves drDataType null and gives an empty string, so the type name
            // is written without parameters.
            mapOfDataTypeToRow.TryGetValue(columnDef.DataTypeName.ToLower(), out drDataType);

            if (drDataType != null)
            {
                string createParams = null;
                if (Utils.Field(drDataType, "CreateParameters") != null)
                {
                    createParams = Convert.ToString(Utils.Field(drDataType, "CreateParameters"));
                }

                if (!string.IsNullOrWhiteSpace(createParams))
                {
                    // Types that take a length get it added in parens
                    if (createParams.Contains("length"))
                    {
                        if (columnDef.MaxSize > 0)
                        {
                            columnDataType += "(" + columnDef.MaxSize + ")";
                        }
                    }
                    else if (createParams.Contains("precision"))
                    {
                        // Precision types take MaxSize as precision and add the scale only when
                        // positive: 10 and 2 give "(10,2)", 10 and 0 give "(10)".
                        if (columnDef.MaxSize > 0)
                        {
                            columnDataType += ("(" + columnDef.MaxSize);
                            if (columnDef.DecimalDigits > 0)
                            {
                                columnDataType += ("," + columnDef.DecimalDigits);
                            }
                            columnDataType += ")";
                        }
                    }
                }
            }

            return columnDataType;
        }

        #endregion

        internal void BackupDatabase(string databaseName)
        {
            
        }

        public override string GetConnectionString()
        {
            // Returns the stored connection string, password included, not the display form.
            return this._connectionParams.ConnectionString;
        }

        public override DbProviderFactory GetFactory()
        {
            // Returns the FirebirdClient provider's shared factory instance.
            return FirebirdSql.Data.FirebirdClient.FirebirdClientFactory.Instance;
        }
    }
}
