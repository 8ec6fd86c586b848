/*
 * Adapts the shared database manager base class to SQLite files through System.Data.SQLite.
 * GetConnection opens and checks a connection, optionally keyed with raw bytes, and every schema
 * reader here calls it, asks GetSchema for one collection, then disposes that connection. The "Ex"
 * methods turn those DataTables into the program's DO types, sometimes calling further readers per
 * row, so one call can open many connections in turn. Table DDL is built as text from column
 * definitions and the provider's DataTypes collection, then run through the base ExecuteSQL.
 * SetupDbConfig marks many operations unsupported, and the matching methods here return null or
 * false or do nothing.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;
using TorlaTra.Public;
using Solvofen.Shared;

namespace RenneLorBDBPlugIn
{
    /// <summary>
    /// Schema readers take no shared connection: each opens its own through GetConnection and
    /// disposes it before returning, so returned DataTables stay usable after the connection
    /// closes.
    /// </summary>
    internal class BerkleyDbManager : RenneLorBaseDbManager
    {
        #region class variables

        /// <summary>
        /// The same ConnectionParamsType object given to the base constructor; GetConnection reads
        /// its Password and connection strings on every call, and GetConnectionString returns its
        /// ConnectionString.
        /// </summary>
        ConnectionParamsType cp = null;

        #endregion class variables

        #region constructor

        /// <summary>
        /// Fills the capability flags on the base DbConfig, which other code can read to decide
        /// what to offer. Flags set false here line up with the stubs below: CreateDatabase returns
        /// null, DropDatabase and RenameDatabase return false, and the comment and catalog or
        /// schema setters do nothing.
        /// </summary>
        void SetupDbConfig()
        {
            base.DbConfig.SupportsCatalogs = false;
            base.DbConfig.SupportsSchemas = false;
            base.DbConfig.SupportsForeignKeys = true;
            base.DbConfig.SupportsIndexColumns = true;
            base.DbConfig.SupportsStoredProcedures = false;
            base.DbConfig.SupportsTriggers = true;
            base.DbConfig.SupportsUsers = false;
            base.DbConfig.SupportsViewColumns = true;

            base.DbConfig.SupportsTableComments = false;
            base.DbConfig.SupportsColumnComments = false;

            base.DbConfig.SupportsAddingTableColumn = false;
            base.DbConfig.SupportsEditingTableColumn = false;
            base.DbConfig.SupportsDeletingTableColumn = false;
            base.DbConfig.SupportsTruncateTable = false;

            base.DbConfig.SupportsCreateDatabase = false;
            base.DbConfig.SupportsDropDatabase = false;
            base.DbConfig.SupportsRenameDatabase = false;
            base.DbConfig.SupportsBackupRestoreDatabase = false;
            base.DbConfig.SupportsAttachDetachDatabase = false;
            base.DbConfig.SupportsChangeDatabasePassword = false;
            base.DbConfig.SupportsRepairDatabase = false;
            base.DbConfig.SupportsCompactDatabase = false;

            // Square brackets are accepted by SQLite as identifier quotes, so names with spaces or
            // keywords can be quoted.
            base.DbConfig.IdentifierPrefix = "[";
            base.DbConfig.IdentifierSuffix = "]";
            base.DbConfig.SqlParameterMarker = "@p";
            base.DbConfig.AppendSQLParameterPosition = true;
        }

        /// <summary>
        /// SetupDbConfig runs only after the base constructor has finished, so base.DbConfig is
        /// already in place when it sets the flags.
        /// </summary>
        internal BerkleyDbManager(ConnectionParamsType cp)
            : base(cp, new DbConfigType()) 
        {
            this.cp = cp;

            SetupDbConfig();
        }

        #endregion constructor

        #region public properties

        /// <summary>
        /// Hands back the stored parameter object itself, so changes made through it are seen by
        /// the next GetConnection call.
        /// </summary>
        internal ConnectionParamsType ConnectionParams
        {
            get
            {
                return this.cp;
            }
        }

        #endregion public properties

        #region public methods

        /// <summary>
        /// Returns an open connection or null, and the caller must dispose it. A password starting
        /// with "0x" in any case is read as comma-separated hex bytes and given to SetPassword; any
        /// other password stays in ConnectionString. Up to three attempts are made, one second
        /// apart. If the last attempt fails, its message is shown in an error dialog.
        /// </summary>
        public override DbConnection GetConnection()
        {
            byte[] passwordBytes = null;
            if (!string.IsNullOrEmpty(cp.Password))
            {
                if (cp.Password.StartsWith("0x", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Only the text after "0x" is parsed, e.g. "0x0A,ff" becomes {0x0A, 0xFF}.
                    // Parsing happens before the retry loop's try, so malformed hex throws
                    // straight to the caller instead of being retried.
                    passwordBytes = GetPasswordAsByteArray(cp.Password.Substring(2));
                }
            }

            // Three attempts with a one-second sleep after each failure, the third included, so a
            // connection that never opens costs about three seconds plus the open attempts.
            int retryCount = 3;
            int counter = 0;

            // Cleared at the start so a message left by an earlier call cannot trigger the error
            // dialog below.
            LastErrorMessage = string.Empty;
            SQLiteConnection conn = null;
            // The loop stops as soon as conn stays non-null, that is, at the first attempt whose
            // open and test read both succeed.
            while (counter < retryCount && conn == null)
            {
                try
                {
                    // With a byte key, the connection is built from ConnectionStringForDisplay and
                    // the key is applied with SetPassword, which must happen before Open.
                    if (passwordBytes != null)
                    {
                        conn = new SQLiteConnection(this.cp.ConnectionStringForDisplay);
                        conn.SetPassword(passwordBytes);
                    }
                    else
                        conn = new SQLiteConnection(this.cp.ConnectionString);
                    // The inner catch closes the half-opened connection and rethrows, so the outer
                    // catch records the message and nulls conn for another attempt.
                    conn.Open();
                    // Open does not read the file; a first read is what fails on a wrong or missing key.
                    using (SQLiteCommand cmd = new SQLiteCommand("SELECT COUNT(*) FROM sqlite_master", conn))
                        try { cmd.ExecuteScalar(); } catch { conn.Close(); throw; }
                    // Clearing here means a failure on attempt one followed by success on attempt
                    // two shows no dialog.
                    this.LastErrorMessage = string.Empty;
                }
                catch (Exception ex)
                {
                    // Keeps only the latest failure's text; earlier attempts' messages are
                    // overwritten.
                    this.LastErrorMessage = ex.Message;
                    // Setting conn back to null keeps the while condition true, so the next
                    // attempt runs.
                    conn = null;
                    Thread.Sleep(1000);
                }
                counter++;
            }

            // Non-empty only when the final attempt failed, because each success clears the
            // message.
            if (!string.IsNullOrEmpty(this.LastErrorMessage))
            {
                ShowMessage.ShowError(this.LastErrorMessage);
            }
            // Null after three failures; every caller in this class checks for that before using
            // it.
            return conn;
        }

        /// <summary>
        /// Maps each listed enum value to the GetSchema collection of the same name. A value not in
        /// the switch leaves schemaTable null, and so does a failed connection, so null has two
        /// causes here.
        /// </summary>
        internal DataTable GetCollection(CollectionIdEnumType collectionIdEnum)
        {
            DataTable schemaTable = null;

            using (SQLiteConnection conn = (SQLiteConnection)this.GetConnection())
            {
                if (conn == null)
                    return null;
                switch(collectionIdEnum)
                {
                    case CollectionIdEnumType.MetaDataCollections:
                        schemaTable = conn.GetSchema("MetaDataCollections");
                        break;
                    case CollectionIdEnumType.DataSourceInformation:
                        schemaTable = conn.GetSchema("DataSourceInformation");
                        break;
                    case CollectionIdEnumType.DataTypes:
                        schemaTable = conn.GetSchema("DataTypes");
                        break;
                    case CollectionIdEnumType.ReservedWords:
                        schemaTable = conn.GetSchema("ReservedWords");
                        break;
                    case CollectionIdEnumType.Catalogs:
                        schemaTable = conn.GetSchema("Catalogs");
                        break;
                    case CollectionIdEnumType.Columns:
                        schemaTable = conn.GetSchema("Columns");
                        break;
                    case CollectionIdEnumType.ForeignKeys:
                        schemaTable = conn.GetSchema("ForeignKeys");
                        break;
                    case CollectionIdEnumType.Indexes:
                        schemaTable = conn.GetSchema("Indexes");
                        break;
                    case CollectionIdEnumType.IndexColumns:
                        schemaTable = conn.GetSchema("IndexColumns");
                        break;
                    case CollectionIdEnumType.Tables:
                        schemaTable = conn.GetSchema("Tables");
                        break;
                    case CollectionIdEnumType.Triggers:
                        schemaTable = conn.GetSchema("Triggers");
                        break;
                    case CollectionIdEnumType.Views:
                        schemaTable = conn.GetSchema("Views");
                        break;
                    case CollectionIdEnumType.ViewColumns:
                        schemaTable = conn.GetSchema("ViewColumns");
                        break;
                }
            }

            return schemaTable;
        }

        /// <summary>
        /// Same result as GetCollection with MetaDataCollections, opening a connection of its own.
        /// </summary>
        internal DataTable GetMetaDataCollections()
        {
            DataTable schemaTable = null;
            
            using (SQLiteConnection conn = (SQLiteConnection)this.GetConnection())
            {
                if (conn == null)
                    return null;
                schemaTable = conn.GetSchema("MetaDataCollections");
            }

            return schemaTable;
        }

        /// <summary>
        /// Always returns null; no restrictions collection is read.
        /// </summary>
        internal DataTable GetRestrictions()
        {
            DataTable schemaTable = null;

            //Not Supported

            return schemaTable;
        }

        /// <summary>
        /// Reads the provider's DataSourceInformation collection; null when no connection could be
        /// opened.
        /// </summary>
        internal DataTable GetDataSourceInformation()
        {
            DataTable schemaTable = null;

            using (SQLiteConnection conn = (SQLiteConnection)this.GetConnection())
            {
                if (conn == null)
                    return null;
                schemaTable = conn.GetSchema("DataSourceInformation");
            }

            return schemaTable;
        }

        /// <summary>
        /// The DataTypes collection here is the source of type names and their CreateParameters for
        /// GetDataTypesEx, GenerateCreateTableSQL and GetColumnDefsForExistingColumns, each of
        /// which calls it afresh.
        /// </summary>
        public override DataTable GetDataTypes()
        {
            DataTable schemaTable = null;

            using (SQLiteConnection conn = (SQLiteConnection)this.GetConnection())
            {
                if (conn == null)
                    return null;
                schemaTable = conn.GetSchema("DataTypes");
            }

            return schemaTable;
        }

        /// <summary>
        /// Builds one DataTypeDOType per DataTypes row, in row order. The result of GetDataTypes is
        /// used without a null check, so a failed connection ends here with a
        /// NullReferenceException.
        /// </summary>
        internal List<DataTypeDOType> GetDataTypesEx()
        {
            DataTable schemaTable = GetDataTypes();
            List<DataTypeDOType> dataTypes = new List<DataTypeDOType>(schemaTable.Rows.Count);

            foreach (DataRow dr in schemaTable.Rows)
            {
                DataTypeDOType dataType = new DataTypeDOType();
                dataTypes.Add(dataType);

                dataType.TypeName = Convert.ToString(Utils.Field(dr, "TYPENAME"));
                dataType.DataType = Convert.ToString(Utils.Field(dr, "DATATYPE"));
                dataType.ColumnSize = Convert.ToInt64(Utils.Field(dr, "ColumnSize"));
                dataType.CreateParameters = Convert.ToString(Utils.Field(dr, "CreateParameters"));
                dataType.IsFixedLength = Convert.ToBoolean(Utils.Field(dr, "IsFixedLength"));
            }

            return dataTypes;
        }

        /// <summary>
        /// Returns the provider's ReservedWords collection, or null if the connection fails.
        /// </summary>
        internal DataTable GetReservedWords()
        {
            DataTable schemaTable = null;

            using (SQLiteConnection conn = (SQLiteConnection)this.GetConnection())
            {
                if (conn == null)
                    return null;
                schemaTable = conn.GetSchema("ReservedWords");
            }

            return schemaTable;
        }

        /// <summary>
        /// Returns tables in the name order GetTables gives, or null (not an empty array) when the
        /// connection fails or there are no tables. Each optional step runs per table and may open
        /// further connections: comments, a count query and a column read. With both flags set, n
        /// tables cost up to 1 + 2n connections or queries.
        /// </summary>
        internal ListOfTablesDOType[] GetTablesEx(string catalog, string schema, bool fillColumnDetails,
            bool fillRowCounts, bool getTableComments = true, string tableName = null)
        {
            DataTable schemaTable = GetTables(catalog, schema, tableName);
            if (schemaTable == null || schemaTable.Rows.Count == 0)
            {
                return null;
            }
            
            // Sized to the row count and filled by counter, so the array has no empty slots.
            ListOfTablesDOType[] tableset = new ListOfTablesDOType[schemaTable.Rows.Count];
            int counter = 0;

            foreach (DataRow dr in schemaTable.Rows)
            {
                ListOfTablesDOType tableDetails= new ListOfTablesDOType();
                tableset[counter++] = tableDetails;
                tableDetails.CatalogName = Convert.ToString(dr["TABLE_CATALOG"]);
                tableDetails.SchemaName = Convert.ToString(dr["TABLE_SCHEMA"]);
                tableDetails.TableName = Convert.ToString(dr["TABLE_NAME"]);
                tableDetails.TableDefinition = Convert.ToString(dr["TABLE_DEFINITION"]);

                //Berkley does not support table comments
                if (getTableComments)
                {
                    // GetTableComments always returns "", so Description becomes an empty string
                    // whenever this flag is set.
                    tableDetails.Description = GetTableComments(tableDetails.CatalogName,
                                                tableDetails.SchemaName, tableDetails.TableName);
                }

                //Berkley does not support DbStats, so we need to find record count a diff way
                if (fillRowCounts)
                {
                    // A failing count query is absorbed and reported as 0 rows, so 0 can mean
                    // either an empty table or an error.
                    try
                    {
                        tableDetails.NumberOfRows = ExecuteCountSQL(tableDetails.CatalogName,
                                                        tableDetails.SchemaName, tableDetails.TableName);
                    }
                    catch (Exception)
                    { 
                        //some error - executesql validates the sql and if syntax is wrong
                        //will throw an exception
                        tableDetails.NumberOfRows = 0;
                    }                    
                }
                if (fillColumnDetails)
                {
                    // Any exception while loading or counting columns sets NumberOfColumns to 0
                    // and does not stop the loop over the remaining tables.
                    try
                    {
                        tableDetails.SetColumns(GetTableColumnsEx(tableDetails.CatalogName,
                                                    tableDetails.SchemaName, tableDetails.TableName));
                        tableDetails.NumberOfColumns = tableDetails.GetColumns().Count;
                    }
                    catch (Exception)
                    { 
                        tableDetails.NumberOfColumns = 0;
                    }
                }
            }

            return tableset;
        }

        /// <summary>
        /// Maps each Columns row to a ListOfColumnsDOType in the order GetTableColumns returns,
        /// which is ordinal order when tableName is given. Returns null for no rows or no
        /// connection. CatalogName and SchemaName are always set empty, whatever was passed.
        /// </summary>
        public override List<ListOfColumnsDOType> GetTableColumnsEx(string catalog, string schema, string tableName,
                                                string columnNamePattern = null, bool populateOnlyColumnNames = false)
        {
            DataTable schemaTable = GetTableColumns(catalog, schema, tableName);

            if (schemaTable == null || schemaTable.Rows.Count == 0)
            {
                return null;
            }
            var columnList = new List<ListOfColumnsDOType>(schemaTable.Rows.Count);

            foreach (DataRow dr in schemaTable.Rows)
            {
                ListOfColumnsDOType columnDetails = new ListOfColumnsDOType();
                columnList.Add(columnDetails);
                columnDetails.CatalogName = string.Empty;
                columnDetails.SchemaName = string.Empty;
                columnDetails.TableName = Convert.ToString(dr["TABLE_NAME"]);
                columnDetails.ColumnName = Convert.ToString(dr["COLUMN_NAME"]);

                // With populateOnlyColumnNames, only table and column names are filled and every
                // other field keeps its type default.
                if (populateOnlyColumnNames)
                {
                    continue;
                }

                columnDetails.OrdinalPosition = Convert.ToInt32(dr["ORDINAL_POSITION"]);
                columnDetails.HasDefault = Convert.ToBoolean(dr["COLUMN_HASDEFAULT"]);
                if (columnDetails.HasDefault)
                {
                    columnDetails.DefaultValue = Convert.ToString(dr["COLUMN_DEFAULT"]);
                }

                // Convert.ToInt64 throws InvalidCastException on DBNull, so each optional numeric
                // field is read only when present and otherwise left at its default.
                if (dr["COLUMN_FLAGS"] != System.DBNull.Value)
                {
                    columnDetails.ColumnFlags = Convert.ToInt64(dr["COLUMN_FLAGS"]);
                }
                
                columnDetails.IsNullable = Convert.ToBoolean(dr["IS_NULLABLE"]);
                columnDetails.DataType = Convert.ToString(dr["DATA_TYPE"]);
                columnDetails.TypeGuid = Convert.ToString(dr["TYPE_GUID"]);

                if (dr["CHARACTER_MAXIMUM_LENGTH"] != System.DBNull.Value)
                {
                    columnDetails.CharacterMaxLength = Convert.ToInt64(dr["CHARACTER_MAXIMUM_LENGTH"]);
                }

                if (dr["CHARACTER_OCTET_LENGTH"] != System.DBNull.Value)
                {
                    columnDetails.CharacterOctetLength = Convert.ToInt64(dr["CHARACTER_OCTET_LENGTH"]);
                }

                if (dr["NUMERIC_PRECISION"] != System.DBNull.Value)
                {
                    columnDetails.NumericPrecision = Convert.ToInt64(dr["NUMERIC_PRECISION"]);
                }

                if (dr["NUMERIC_SCALE"] != System.DBNull.Value)
                {
                    columnDetails.NumericScale = Convert.ToInt64(dr["NUMERIC_SCALE"]);
                }

                if (dr["DATETIME_PRECISION"] != System.DBNull.Value)
                {
                    columnDetails.DateTimePrecision = Convert.ToInt64(dr["DATETIME_PRECISION"]);
                }

                columnDetails.Description = Convert.ToString(dr["DESCRIPTION"]);
                columnDetails.IsPrimaryKey = Convert.ToBoolean(dr["PRIMARY_KEY"]);
                columnDetails.EDMType = Convert.ToString(dr["EDM_TYPE"]);
                columnDetails.IsAutoIncrement = Convert.ToBoolean(dr["AUTOINCREMENT"]);
                columnDetails.IsUnique = Convert.ToBoolean(dr["UNIQUE"]);

                // needed to set the common interface
                // beacouse BerkleyDB does not have common interface
                columnDetails.TypeName = columnDetails.DataType;
                columnDetails.NetDataType = columnDetails.DataType;
            }


            return columnList;
        }

        /// <summary>
        /// Returns the first index reported as primary for the table, or null when none is.
        /// </summary>
        public override IndexDO GetPrimaryKeys(string catalog, string schema, string tableName)
        {
            IndexDO primary = null;
            
            List<IndexDO> indexes = GetIndexesEx(catalog, schema, tableName);

            foreach (IndexDO index in indexes)
            {
                if (index.IsPrimary)
                {
                    primary = index;
                    break;
                }
            }
            return primary;
        }

        /// <summary>
        /// Builds one IndexDO per index row and fills its fields from a second, per-index
        /// IndexColumns query. A table with n indexes therefore opens 1 + n connections. Catalog
        /// and schema are copied from the arguments but only tableName filters the queries.
        /// </summary>
        internal List<IndexDO> GetIndexesEx(string catalog, string schema, string tableName)
        {
            DataTable schemaTable = GetIndexes(catalog, schema, tableName);
            List<IndexDO> indexList = new List<IndexDO>(schemaTable.Rows.Count);

            foreach (DataRow dr in schemaTable.Rows)
            {
                IndexDO indexDO = new IndexDO(this.GetColumnNamePrefix(), this.GetColumnNameSuffix());
                indexList.Add(indexDO);
                indexDO.Catalog = catalog;
                indexDO.Schema = schema;
                indexDO.TableName = tableName;
                indexDO.IndexName = Convert.ToString(Utils.Field(dr, "INDEX_NAME"));
                indexDO.IsPrimary = Convert.ToBoolean(Utils.Field(dr, "PRIMARY_KEY"));
                indexDO.IsUnique = Convert.ToBoolean(Utils.Field(dr, "UNIQUE"));

                // Columns come back sorted by ORDINAL_POSITION, so AddIndexField receives them in
                // key order, e.g. (LastName, FirstName) for a two-column index.
                DataTable indexColumns = GetIndexColumns(catalog, schema, tableName, indexDO.IndexName);
                foreach (DataRow drIndexColumns in indexColumns.Rows)
                {
                    IndexField indexField = new IndexField();
                    indexField.ColumnName = Convert.ToString(Utils.Field(drIndexColumns, "COLUMN_NAME"));
                    indexField.OrdinalPosition = Convert.ToInt64(Utils.Field(drIndexColumns, "ORDINAL_POSITION"));
                    indexDO.AddIndexField(indexField);
                }
            }

            return indexList;
        }

        /// <summary>
        /// Passes catalog, schema and view name as GetSchema restrictions; a null entry places no
        /// limit, so a null viewName returns all views.
        /// </summary>
        internal DataTable GetViews(string catalog, string schema, string viewName = null)
        {
            DataTable schemaTable = null;

            using (SQLiteConnection conn = (SQLiteConnection)this.GetConnection())
            {
                if (conn == null)
                    return null;
                string[] restrictions = { catalog, schema, viewName };
                schemaTable = conn.GetSchema("Views", restrictions);
            }

            return schemaTable;
        }

        /// <summary>
        /// Returns null only when the connection fails; no matching views gives an empty list.
        /// CatalogName and SchemaName come from the arguments rather than the row.
        /// </summary>
        internal List<ViewDOType> GetViewsEx(string catalog, string schema, string viewName)
        {
            DataTable schemaTable = GetViews(catalog, schema, viewName);
            if (schemaTable == null)
                return null;

            List<ViewDOType> viewList = new List<ViewDOType>();
            foreach(DataRow dr in schemaTable.Rows)
            {
                ViewDOType viewDO = new ViewDOType();
                viewDO.CatalogName = catalog;
                viewDO.SchemaName = schema;
                viewDO.ViewName = Convert.ToString(dr["TABLE_NAME"]);
                viewDO.ViewSQL = Convert.ToString(dr["VIEW_DEFINITION"]);
                viewList.Add(viewDO);
            }

            return viewList;
        }
        
        /// <summary>
        /// The fourth restriction is left null so all columns of the named view are returned.
        /// </summary>
        internal DataTable GetViewColumns(string catalog, string schema, string viewName)
        {
            DataTable schemaTable = null;

            using (SQLiteConnection conn = (SQLiteConnection)this.GetConnection())
            {
                if (conn == null)
                    return null;
                string[] restrictions = { catalog, schema, viewName, null };
                schemaTable = conn.GetSchema("ViewColumns", restrictions);
            }

            return schemaTable;
        }

        //Stored Procedures not supported
        internal DataTable GetStoredProcedures(string catalog, string schema)
        {
            // Always null, in line with SupportsStoredProcedures being false.
            return null;
        }

        /// <summary>
        /// Returns the whole Triggers collection: no restrictions are passed to GetSchema, so
        /// catalog and schema do not narrow the result.
        /// </summary>
        internal DataTable GetTriggers(string catalog, string schema)
        {
            DataTable schemaTable = null;

            using (SQLiteConnection conn = (SQLiteConnection)this.GetConnection())
            {
                if (conn == null)
                    return null;
                string[] restrictions = new string[2];
                
                schemaTable = conn.GetSchema("Triggers");
            }

            return schemaTable;
        }

        internal string CreateDatabase()
        { 
            // Always null, in line with SupportsCreateDatabase being false.
            return null;
        }

        public override bool DropDatabase(string catalog)
        {
            // Always false, in line with SupportsDropDatabase being false.
            bool retVal = false;
            return retVal;
        }

        internal bool RenameDatabase(string oldName, string newName)
        {
            // Always false, in line with SupportsRenameDatabase being false.
            return false;
        }

        /// <summary>
        /// Delete all records in all tables in the current database
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        internal void TruncateAllTables(string catalog, string schema)
        {
            // Only table names are needed, so row counts and columns are not loaded. Each table
            // then gets its own DELETE through TruncateTable.
            ListOfTablesDOType[] tables = GetTablesEx(catalog, schema, false, false, true, null);
            if (tables == null)
            {
                return;
            }
            foreach(ListOfTablesDOType table in tables)
            {
                TruncateTable(catalog, schema, table.TableName);
            }
            return;
        }

        /// <summary>
        /// Delete all tables in the database
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        internal void DropAllTables(string catalog, string schema)
        {
            // Tables are dropped one by one in the name order GetTables gives, through the base
            // DropTable.
            ListOfTablesDOType[] tables = GetTablesEx(catalog, schema, false, false, true, null);
            if (tables == null)
            {
                return;
            }
            foreach (ListOfTablesDOType table in tables)
            {
                DropTable(catalog, schema, table.TableName);
            }
        }

        public override bool DoesTableExist(string catalog, string schema, string tableName)
        {
            return base.DoesTableExist(catalog, schema, tableName);
        }

        /// <summary>
        /// Generates the CREATE TABLE text, runs it, and returns the same text so the caller can
        /// show or log what was executed.
        /// </summary>
        public override string CreateTable(TableDefinitionType tableDef)
        {
            string sql = GenerateCreateTableSQL(tableDef);
            ExecuteSQL(sql);
            return sql;
        }

        /// <summary>
        /// Compares the stored columns with the new definition by exact column name and runs one
        /// ALTER TABLE ... ADD for each column that appears only in the new definition. Hashtable
        /// keys compare case-sensitively, so "Id" and "ID" count as different columns. A column
        /// name repeated in either list makes Hashtable.Add throw before any SQL runs.
        /// </summary>
        internal void EditTable(TableDefinitionType newTableDef)
        {
            //1) get exising table columns
            DataTable existingTable = GetTableColumns(newTableDef.Catalog, newTableDef.Schema, newTableDef.TableName);
            // Stored columns are rebuilt as ColumnDefinitionType values, with outer parentheses
            // stripped from defaults, so they can be compared field by field with the new ones.
            List<ColumnDefinitionType> existingColumns
                    = GetColumnDefsForExistingColumns(newTableDef.Schema, newTableDef.TableName, existingTable);
            List<ColumnDefinitionType> newColumns = newTableDef.ColumnDefinitions;

            Hashtable existingColumnsTable = new Hashtable();
            foreach (ColumnDefinitionType columnDef in existingColumns)
            {
                existingColumnsTable.Add(columnDef.ColumnName, columnDef);
            }

            Hashtable newColumnsTable = new Hashtable();
            foreach (ColumnDefinitionType columnDef in newColumns)
            {
                newColumnsTable.Add(columnDef.ColumnName, columnDef);
            }

            //2) find the columns to be dropped
            ArrayList columnsToBeDropped = new ArrayList();
            foreach (string columnName in existingColumnsTable.Keys)
            {
                if (!newColumnsTable.ContainsKey(columnName))
                {
                    columnsToBeDropped.Add(columnName);
                }
            }

            //2) find the columns to be added
            ArrayList columnsToBeAdded = new ArrayList();
            foreach (ColumnDefinitionType columnDef in newColumns)
            {
                if (!existingColumnsTable.ContainsKey(columnDef.ColumnName))
                {
                    columnsToBeAdded.Add(columnDef.ColumnName);
                }
            }

            //3) find the columns to be modified
            ArrayList columnsToBeModified = new ArrayList();
            // A column present in both lists is passed to IsColumnChanged, which reports a change
            // at the first differing field.
            foreach (string columnName in existingColumnsTable.Keys)
            {
                if (newColumnsTable.ContainsKey(columnName))
                {
                    ColumnDefinitionType existingCol = (ColumnDefinitionType)existingColumnsTable[columnName];
                    ColumnDefinitionType newCol = (ColumnDefinitionType)newColumnsTable[columnName];
                    bool isChanged = IsColumnChanged(existingCol,newCol);
                    if (isChanged)
                    {
                        columnsToBeModified.Add(columnName);
                    }
                }
            }

            //4) for each of the columns to be added build an alter table query
            ArrayList sqlScripts = new ArrayList();
            // Example: existing {Id, Name} and new {Id, Name, Age} give one script, the ADD for
            // Age, built by GetAddColumnSql.
            foreach (string columnName in columnsToBeAdded)
            {
                ColumnDefinitionType newCol = (ColumnDefinitionType)newColumnsTable[columnName];
                sqlScripts.Add(GetAddColumnSql(newTableDef.TableName, newCol));
            }

            //5) execute the scripts
            foreach (string sql in sqlScripts)
            {
                // Scripts run one at a time through ExecuteSQL in the order the new definition
                // lists them; an exception from one stops those that follow.
                ExecuteSQL(sql);
            }
        }

        /// <summary>
        /// Rebuilds a TableDefinitionType from the Columns collection in ordinal order. MaxSize
        /// comes from the character length; if reading that throws, precision and scale are used
        /// instead. Description comes from GetColumnComments, which returns null, so it is always
        /// null here. IsIdentity reflects the provider's AUTOINCREMENT flag.
        /// </summary>
        public override TableDefinitionType GetTableDefinition(string catalog, string schema, string tableName)
        {
            DataTable existingTable = GetTableColumns(catalog, schema, tableName);
            List<ColumnDefinitionType> columns = new List<ColumnDefinitionType>(existingTable.Rows.Count);

            foreach (DataRow dr in existingTable.Rows)
            {
                ColumnDefinitionType col = new ColumnDefinitionType();
                columns.Add(col);
                col.ColumnName = Convert.ToString(Utils.Field(dr, "COLUMN_NAME"));
                col.DataTypeName = Convert.ToString(Utils.Field(dr, "DATA_TYPE"));
                try
                {
                    col.MaxSize = Convert.ToInt64(Utils.Field(dr, "CHARACTER_MAXIMUM_LENGTH"));
                    col.DecimalDigits = 0;
                }
                catch(Exception)
                {
                    col.MaxSize = Convert.ToInt64(Utils.Field(dr, "NUMERIC_PRECISION"));
                    col.DecimalDigits = Convert.ToInt32(Utils.Field(dr, "NUMERIC_SCALE"));
                }
                col.IsNullable = Convert.ToBoolean(Utils.Field(dr, "IS_NULLABLE"));
                if (Utils.Field(dr, "COLUMN_DEFAULT") != null)
                {
                    col.DefaultValue = Convert.ToString(Utils.Field(dr, "COLUMN_DEFAULT"));
                }
                col.Description = GetColumnComments(catalog, schema, tableName);
                col.OrdinalPosition = Convert.ToInt64(Utils.Field(dr, "ORDINAL_POSITION"));

                // AUTOINCREMENT is read from the row directly, so identity columns round-trip into
                // GenerateCreateTableSQL's INTEGER PRIMARY KEY AUTOINCREMENT form.
                col.IsIdentity = Convert.ToBoolean(dr["AUTOINCREMENT"]);
            }
            TableDefinitionType tableDef = new TableDefinitionType(catalog, schema, tableName, columns);

            return tableDef;
        }

        /// <summary>
        /// Emits CREATE TABLE text with one line per column, using the DataTypes collection to
        /// decide whether a size goes after the type. Type names are keyed in lower case, so two
        /// provider types differing only in case would make Dictionary.Add throw. A primary key
        /// constraint is added only when no identity column was written.
        /// </summary>
        public override string GenerateCreateTableSQL(TableDefinitionType tableDef)
        {
            Dictionary<string, DataRow> columnTypes = new Dictionary<string,DataRow>();
            DataTable dtColumnData = GetDataTypes();

            foreach (DataRow drColDef in dtColumnData.Rows)
            {
                String strTypeName = Convert.ToString(Utils.Field(drColDef, "TYPENAME"));
                columnTypes.Add(strTypeName.ToLower(), drColDef);
            }

            // The table name is wrapped with the base schema-separator prefix and suffix, the same
            // wrapping used for each column name below.
            string sql = Environment.NewLine + "CREATE TABLE " + this.GetSchemaSeparatorPrefix()
                + tableDef.TableName + this.GetSchemaSeparatorSuffix() + "(" + Environment.NewLine;
            int counter = 0;
            DataRow drType = null;
            String primaryKeyColumnName = null;

            foreach (ColumnDefinitionType columnDef in tableDef.ColumnDefinitions)
            {
                string columnName = columnDef.ColumnName;
                string strNull = "NOT NULL";
                if (columnDef.IsNullable)
                {
                    strNull = "NULL";
                }

                string columnType = columnDef.DataTypeName;
                Int64 sizeDef = 0;
                try
                {
                    sizeDef = columnDef.MaxSize;
                }
                catch (Exception) { }

                Int64 precisionDef = 0;
                try
                {
                    // MaxSize serves as both length and precision; which one is written depends on
                    // the type's CreateParameters.
                    precisionDef = columnDef.MaxSize;
                }
                catch (Exception) { }

                Int64 scaleDef = 0;
                try
                {
                    scaleDef = columnDef.DecimalDigits;
                }
                catch (Exception) { }

                // A comma and newline go before every column except the first, so there is no
                // trailing comma before the closing parenthesis.
                if (counter > 0)
                {
                    sql += "," + Environment.NewLine;
                }
                sql += "\t" + this.GetSchemaSeparatorPrefix() + columnName + this.GetSchemaSeparatorSuffix() + " ";

                // An identity column is always written as INTEGER PRIMARY KEY AUTOINCREMENT,
                // ignoring its declared type, size, nullability and default, and its name is
                // recorded so no second primary key is added below.
                if (columnDef.IsIdentity)
                {
                    sql += "INTEGER PRIMARY KEY AUTOINCREMENT";
                    primaryKeyColumnName = columnDef.ColumnName;
                }
                else
                {
                    sql += columnType;
                    // TryGetValue sets drType to null when there is no match, so a type missing
                    // from DataTypes gets no size clause and no stale row from an earlier column
                    // is reused.
                    columnTypes.TryGetValue(columnDef.DataTypeName.ToLower(), out drType);
                    if (drType != null)
                    {
                        string createParams = null;
                        if (Utils.Field(drType, "CreateParameters") != null)
                        {
                            createParams = Convert.ToString(Utils.Field(drType, "CreateParameters"));
                        }

                        if (createParams != null)
                        {
                            // Example: varchar with "length" in CreateParameters and MaxSize 50
                            // gives "varchar(50)"; a MaxSize of 0 writes just "varchar".
                            if (createParams.Contains("length"))
                            {
                                if (sizeDef > 0)
                                {
                                    sql += "(" + sizeDef + ")";
                                }
                            }
                            else if (createParams.Contains("precision"))
                            {
                                // Example: decimal with "precision" in CreateParameters, MaxSize
                                // 10 and DecimalDigits 2 gives "decimal(10,2)"; DecimalDigits 0
                                // gives "decimal(10)".
                                if (precisionDef > 0)
                                {
                                    sql += "(" + precisionDef;
                                    if (scaleDef > 0)
                                    {
                                        sql += "," + scaleDef;
                                    }
                                    sql += ")";
                                }
                            }
                        }
                    }
                    sql += " " + strNull;
                    // The default is added exactly as given, with no quoting, so a text default
                    // must arrive already quoted, e.g. "'abc'". An empty string adds nothing.
                    if (columnDef.DefaultValue != null && columnDef.DefaultValue.Length > 0)
                    {
                        sql += " DEFAULT " + columnDef.DefaultValue;
                    }
                }

                counter++;
            }

            // Only the first index marked primary is used, and only when no identity column
            // already declared PRIMARY KEY. Its fields are listed in the order GetIndexFields
            // returns them.
            if (tableDef.Indexes != null && String.IsNullOrEmpty(primaryKeyColumnName))
            {
                foreach (IndexDO indexDo in tableDef.Indexes)
                {
                    if (indexDo.IsPrimary)
                    {
                        sql += ", CONSTRAINT " + this.GetColumnNamePrefix() +
                                indexDo.IndexName + this.GetColumnNameSuffix() +
                                " PRIMARY KEY (";
                        bool isFirst = true;
                        foreach(IndexField idxField in indexDo.GetIndexFields())
                        {
                            if (!isFirst)
                            {
                                sql += ",";
                            }
                            sql += this.GetColumnNamePrefix() + idxField.ColumnName + this.GetColumnNameSuffix();
                            isFirst = false;
                        }
                        sql += ")";
                        break;
                    }
                }
            }
            // The closing parenthesis follows the last column or the constraint, then a newline.
            sql += ")" + Environment.NewLine;

            return sql;
        }

        /// <summary>
        /// Primary key indexes get no separate statement because GenerateCreateTableSQL already
        /// declares them inside CREATE TABLE; other indexes use the base SQL.
        /// </summary>
        public override string GetCreateIndexSQL(IndexDO indexDO, bool supportsAscDescClause = true)
        {
            //Most databases willgenerate it themselves
            if (indexDO.IsPrimary)
            {
                return null;
            }
            return base.GetCreateIndexSQL(indexDO,supportsAscDescClause);
        }

        /// <summary>
        /// Builds ALTER TABLE ... RENAME TO from the two names only; catalog and schema are not
        /// part of the statement. Returns true once ExecuteSQL returns.
        /// </summary>
        internal bool RenameTable(string catalog, string schema, string oldTableName, string newTableName)
        {
            string sql = "ALTER TABLE " + this.GetSchemaSeparatorPrefix() + oldTableName +
                         this.GetSchemaSeparatorSuffix() + " RENAME TO " + this.GetSchemaSeparatorPrefix() + 
                         newTableName + this.GetSchemaSeparatorSuffix();
            ExecuteSQL(sql);
            return true;
        }

        /// <summary>
        /// SQLite has no TRUNCATE statement, so this removes every row with an unfiltered DELETE
        /// FROM on the base's fully qualified name.
        /// </summary>
        public override bool TruncateTable(string catalog, string schema, string tableName)
        {
            string sql = "DELETE FROM " + base.GetFullyQualifiedTableName(catalog, schema, tableName);
            ExecuteSQL(sql);
            return true;
        }

        public override bool DropTable(string catalog, string schema, string tableName)
        {
            return base.DropTable(catalog, schema, tableName);
        }
        public override List<ListOfColumnsDOType> GetTablesByColumnName(string catalog, string schema, string searchString, bool searchContaining, bool isExact)
        {
            return base.GetTablesByColumnName(catalog, schema, searchString, searchContaining, isExact);
        }

        public override SolvofenDataTable ExecuteQuery(QueryData qd)
        {
            return base.ExecuteQuery(qd);
        }

        public override int ExecuteSQL(string sql)
        {
            return base.ExecuteSQL(sql);
        }

        public override SolvofenDataTable ExecuteSelectSQL(string qryText, object[] parameterValues)
        {
            return base.ExecuteSelectSQL(qryText, parameterValues);
        }

        /// <summary>
        /// Does nothing, in line with SupportsCatalogs being false.
        /// </summary>
        internal void SetCurrentCatalogName(string catalog)
        {
        }

        /// <summary>
        /// Does nothing, in line with SupportsSchemas being false.
        /// </summary>
        internal void SetCurrentSchemaName(string schema)
        {
        }

        public override DbDataReader GetReader(string selectSQL, DbConnection connection, DbTransaction transaction = null)
        {
            return base.GetReader(selectSQL, connection, transaction);
        }

        public override void ImportData(string tarCatalog, string tarSchema, string srcTableName, DbDataReader reader, int commitSize, int tableCopyErrorThreshold, DbCopyStatus dbCopyStatus, TorlaTra.Dialogs.ProgressDLG progressForm)
        {
            base.ImportData(tarCatalog, tarSchema, srcTableName, reader, commitSize, tableCopyErrorThreshold, dbCopyStatus, progressForm);
        }

        /// <summary>
        /// The DELETE prototype uses the shared AUTOTEXT_TABLE_NAME constant in place of the given
        /// table name and always includes FROM. Every other statement type comes from the base
        /// class.
        /// </summary>
        public override string GetSQLPrototype(SQLType sqlType, string catalog, string schema, string tableName)
        {
            string sql = null;
            switch (sqlType)
            { 
                case SQLType.DELETE:
                    {
                        sql = "DELETE FROM " + Solvofen.Shared.NonUIConstants.AUTOTEXT_TABLE_NAME;
                        break;
                    }
                default:
                    sql = base.GetSQLPrototype(sqlType, catalog, schema, tableName);
                    break;
            }
            return sql;
        }

        #endregion public methods

        #region private methods

        /// <summary>
        /// Flattens CATALOG_NAME from the base GetCatalogs result into an array in row order, or
        /// returns null when that result is null.
        /// </summary>
        internal string[] GetCatalogNames()
        {
            DataTable schemaTable = this.GetCatalogs();
            if (schemaTable == null)
            {
                return null;
            }

            string[] catalogs = new string[schemaTable.Rows.Count];
            int counter = 0;
            foreach (DataRow dr in schemaTable.Rows)
            {
                catalogs[counter++] = Convert.ToString(Utils.Field(dr, "CATALOG_NAME"));
            }

            return catalogs;
        }

        /// <summary>
        /// Reads Tables filtered by the arguments, then copies the rows into a clone ordered by
        /// TABLE_NAME. Array.Sort on strings uses the current culture, so "b", "A", "c" usually
        /// come out as "A", "b", "c". A name repeated in the result would make Dictionary.Add
        /// throw.
        /// </summary>
        internal DataTable GetTables(string catalog, string schema, string pTableName = null)
        {
            DataTable schemaTable = null;

            //Berkley does not support table properties();
            using (SQLiteConnection conn = (SQLiteConnection)this.GetConnection())
            {
                if (conn == null)
                    return null;
                string[] restrictions = { catalog, schema, pTableName, null };
                schemaTable = conn.GetSchema("Tables",restrictions);
            }

            //Sort the rows by table name
            DataTable sortedTable = schemaTable.Clone();

            {
                string[] sortedKeys = new string[schemaTable.Rows.Count];
                Dictionary<string, DataRow> sortedKeyToDataRowMapping 
                        = new Dictionary<string, DataRow>(schemaTable.Rows.Count);
                int counter = 0;
                foreach (DataRow dr in schemaTable.Rows)
                {
                    String sortedKey = Convert.ToString(Utils.Field(dr,"TABLE_NAME"));
                    sortedKeys[counter++] = sortedKey;
                    sortedKeyToDataRowMapping.Add(sortedKey, dr);
                }

                Array.Sort<string>(sortedKeys);
                foreach (string key in sortedKeys)
                {
                    DataRow dr = sortedKeyToDataRowMapping[key];
                    sortedTable.ImportRow(dr);
                }
            }

            return sortedTable;
        }

        /// <summary>
        /// Looks a table up by name alone; catalog and schema are replaced by nulls in the
        /// restrictions.
        /// </summary>
        private DataTable GetTableDetails(string catalog, string schema, string tableName)
        {
            DataTable schemaTable = null;

            //Berkley does not support table properties();
            using (SQLiteConnection conn = (SQLiteConnection)this.GetConnection())
            {
                if (conn == null)
                    return null;
                string[] restrictions = { null, null, tableName, null };
                schemaTable = conn.GetSchema("Tables",restrictions);
            }

            return schemaTable;
        }

        /// <summary>
        /// Reads Columns filtered only by table name. With no table name, rows for every table come
        /// back unsorted. Otherwise rows are reordered by ORDINAL_POSITION, which must run exactly
        /// 0 through Count-1: three columns at 0, 1 and 2 come out in that order, and any gap makes
        /// the indexer throw KeyNotFoundException. Repeated positions make Dictionary.Add throw.
        /// </summary>
        internal DataTable GetTableColumns(string catalog, string schema, string tableName)
        {
            DataTable schemaTable = null;

            //Berkley does not support table properties();
            using (SQLiteConnection conn = (SQLiteConnection)this.GetConnection())
            {
                if (conn == null)
                    return null;
                string[] restrictions = { null, null, tableName, null };
                schemaTable = conn.GetSchema("Columns",restrictions);
            }

            if (String.IsNullOrEmpty(tableName))
            {
                return schemaTable;
            }
            //Sort the rows by the ORDINAL_POSITION column
            DataTable sortedTable = schemaTable.Clone();

            //GetSchema queries don't honour the Order By clause, need to sort manually.
            {
                Dictionary<int, DataRow> ordinalPositionMapping = new Dictionary<int, DataRow>(schemaTable.Rows.Count);

                foreach (DataRow dr in schemaTable.Rows)
                {
                    Object ordinalPosObj = Utils.Field(dr, "ORDINAL_POSITION");
                    ordinalPositionMapping.Add(Convert.ToInt32(ordinalPosObj),dr);
                }

                for (int i = 0; i < schemaTable.Rows.Count; i++)
                {
                    DataRow dr = ordinalPositionMapping[i];
                    sortedTable.ImportRow(dr);
                }
                return sortedTable;
            }
            
        }

        /// <summary>
        /// Always "", in line with SupportsTableComments being false.
        /// </summary>
        private string GetTableComments(DataTable tableDetails)
        {
            return "";
        }

        /// <summary>
        /// Always "", so GetTablesEx sets an empty Description whenever it asks for comments.
        /// </summary>
        private string GetTableComments(string catalog, string schema, string tableName)
        {
            return "";
        }

        /// <summary>
        /// Turns Columns rows into ColumnDefinitionType values for EditTable's comparison. One
        /// outer parenthesis is stripped from each end of a default, e.g. "(0)" becomes "0" and
        /// "((1))" becomes "(1)". Size is filled only when the type's CreateParameters mention
        /// length or precision. Description comes from GetColumnComments and so is null.
        /// </summary>
        private List<ColumnDefinitionType> GetColumnDefsForExistingColumns(string schema, string tableName,
                                                                                     DataTable existingColumns)
        {
            Dictionary<string, DataRow> columnTypes = new Dictionary<string, DataRow>();
            DataTable dtColumnData = GetDataTypes();

            foreach (DataRow drColDef in dtColumnData.Rows)
            {
                String strTypeName = Convert.ToString(Utils.Field(drColDef, "TYPENAME"));
                columnTypes.Add(strTypeName.ToLower(), drColDef);
            }

            List<ColumnDefinitionType> columns = new List<ColumnDefinitionType>(existingColumns.Rows.Count);
            DataRow drType = null;

            foreach (DataRow dr in existingColumns.Rows)
            {
                ColumnDefinitionType col = new ColumnDefinitionType();
                col.ColumnName = Convert.ToString(Utils.Field(dr, "COLUMN_NAME"));

                if (Utils.Field(dr, "COLUMN_DEFAULT") != null)
                {
                    col.DefaultValue = Convert.ToString(Utils.Field(dr, "COLUMN_DEFAULT"));
                }

                if (col.DefaultValue != null && col.DefaultValue.StartsWith("("))
                {
                    col.DefaultValue = col.DefaultValue.Substring(1);
                }

                if (col.DefaultValue != null && col.DefaultValue.EndsWith(")"))
                {
                    col.DefaultValue = col.DefaultValue.Substring(0, col.DefaultValue.Length-1);
                }

                col.IsNullable = Convert.ToBoolean(Utils.Field(dr, "IS_NULLABLE"));

                Object dataTypeObj = Utils.Field(dr, "DATA_TYPE");
                Object charMaxLengthObj = Utils.Field(dr, "CHARACTER_MAXIMUM_LENGTH");
                Object numPrecObj = Utils.Field(dr, "NUMERIC_PRECISION");
                Object numScaleObj = Utils.Field(dr, "NUMERIC_SCALE");

                // GetDataTypeName returns the DATA_TYPE text unchanged, and its lower-case form is
                // used to find the type's CreateParameters.
                col.DataTypeName = GetDataTypeName(dataTypeObj,charMaxLengthObj);
                columnTypes.TryGetValue(col.DataTypeName.ToLower(), out drType);

                if (drType != null)
                {
                    string createParam = Convert.ToString(Utils.Field(drType, "CreateParameters"));
                    if (createParam != null)
                    {
                        if (createParam.Contains("length"))
                        {
                            if (charMaxLengthObj != null)
                            {
                                col.MaxSize = Convert.ToInt64(charMaxLengthObj);
                            }
                        }
                        else if (createParam.Contains("precision"))
                        {
                            // Precision and scale are set together, and only when the scale value
                            // is not null.
                            if (numScaleObj != null)
                            {
                                col.MaxSize = Convert.ToInt64(numPrecObj);
                                col.DecimalDigits = Convert.ToInt32(numScaleObj);
                            }
                        }
                    }
                }

                col.Description = GetColumnComments(schema, tableName, col.ColumnName);
                columns.Add(col);
            }

            return columns;
        }

        /// <summary>
        /// Returns true at the first field that differs, in this order: name, type, size, scale,
        /// nullability, default, description. Names and types compare case-insensitively in the
        /// current culture; defaults and descriptions compare exactly. Example: a stored default
        /// "0" against a new "'0'" counts as changed, and so does a new non-null description
        /// against the stored null.
        /// </summary>
        private bool IsColumnChanged(ColumnDefinitionType existingColumn,
                                          ColumnDefinitionType columnToCheck)
        {
            bool isChanged = existingColumn.ColumnName.Equals(columnToCheck.ColumnName,
                                                              StringComparison.CurrentCultureIgnoreCase);
            if (!isChanged)
            {
                return true;
            }

            isChanged = existingColumn.DataTypeName.Equals(columnToCheck.DataTypeName,
                                                              StringComparison.CurrentCultureIgnoreCase);
            if (!isChanged)
            {
                return true;
            }

            isChanged = existingColumn.MaxSize == columnToCheck.MaxSize;
            if (!isChanged)
            {
                return true;
            }

            isChanged = existingColumn.DecimalDigits == columnToCheck.DecimalDigits;
            if (!isChanged)
            {
                return true;
            }

            isChanged = existingColumn.IsNullable == columnToCheck.IsNullable;
            if (!isChanged)
            {
                return true;
            }

            isChanged = existingColumn.DefaultValue == columnToCheck.DefaultValue;
            if (!isChanged)
            {
                return true;
            }

            isChanged = existingColumn.Description == columnToCheck.Description;
            if (!isChanged)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// No-op, in line with SupportsTableComments being false.
        /// </summary>
        private void SetTableComments(string schema, string tableName, string tableComments)
        {
        }

        /// <summary>
        /// No-op, in line with SupportsColumnComments being false.
        /// </summary>
        private void SetColumnComments(string schema, string tableName, string columnName,
                                                    string columnComments)
        {
        }


        /// <summary>
        /// No-op; there are no column comments to remove.
        /// </summary>
        private void DropColumnComments(string schema, string tableName, string columnName)
        {
        }

        /// <summary>
        /// Always null; GetTableDefinition and GetColumnDefsForExistingColumns store this as each
        /// column's Description.
        /// </summary>
        private string GetColumnComments(string schema, string tableName, string columnName)
        {
            return null;
        }

        /// <summary>
        /// Always null, so DropColumnDefaultConstraint never builds or runs a statement.
        /// </summary>
        private string GetColumnDefaultConstraintName(string tableName, string columnName)
        {
            return null;
        }


        /// <summary>
        /// Strips at most one quote from each end of the default, doubles any quotes left inside,
        /// and wraps the result in single quotes. Example: "'O'Neil'" becomes "O'Neil", then
        /// DEFAULT 'O''Neil'. The constraint is named DF_table_column, and table and column names
        /// are not quoted. A null default returns without running anything.
        /// </summary>
        private void AddColumnDefaultConstraint(string tableName, string columnName, string columnDefault)
        {
            if (columnDefault == null)
            {
                return;
            }
            //handle default properly - it is supplied along with the quote sign
            string defaultValue = columnDefault;
            if (defaultValue.StartsWith("'"))
            {
                defaultValue = defaultValue.Substring(1);
            }

            if (defaultValue.EndsWith("'"))
            {
                defaultValue = defaultValue.Substring(0, defaultValue.Length - 1);
            }

            string addDefaultConstraintSql = "ALTER TABLE " + tableName +
                                             " ADD CONSTRAINT DF_" + tableName + "_" + columnName +
                                             " DEFAULT '" + defaultValue.Replace("'", "''") + "'" +
                                             " FOR " + columnName;

            ExecuteSQL(addDefaultConstraintSql);
        }

        /// <summary>
        /// Runs a DROP CONSTRAINT only when a constraint name is found, which
        /// GetColumnDefaultConstraintName never returns.
        /// </summary>
        private void DropColumnDefaultConstraint(string tableName, string columnName)
        {
            string constraintName = GetColumnDefaultConstraintName(tableName, columnName);
            if (constraintName != null)
            {
                string dropDefaultConstraintSql = "ALTER TABLE " + tableName +
                                                  " DROP CONSTRAINT " + constraintName;

                ExecuteSQL(dropDefaultConstraintSql);
            }
        }


        /// <summary>
        /// Builds DROP COLUMN text against the base fully qualified table name, with the column
        /// quoted by the schema-separator prefix and suffix.
        /// </summary>
        private string GetDropColumnSql(string catalog, string schema, string tableName, string columnName)
        {
            string dropColumnSql = "ALTER TABLE " + base.GetFullyQualifiedTableName(catalog,schema,tableName) 
                                  +" DROP COLUMN " + this.GetSchemaSeparatorPrefix() + columnName
                                  + this.GetSchemaSeparatorSuffix();
            return dropColumnSql;
        }

        /// <summary>
        /// Builds the ADD statement EditTable runs. Example: table T, nullable column Price of type
        /// decimal, MaxSize 10, DecimalDigits 2 and default "'1.5'" gives "ALTER TABLE
        /// &lt;p&gt;T&lt;s&gt; ADD &lt;p&gt;Price&lt;s&gt; decimal  (10,2) NULL DEFAULT '1.5'".
        /// Unlike GenerateCreateTableSQL, the default is always re-quoted, and an empty default
        /// still writes DEFAULT ''.
        /// </summary>
        private string GetAddColumnSql(string tableName, ColumnDefinitionType columnDef)
        {
            string nullStr = "NOT NULL";

            if (columnDef.IsNullable)
            {
                nullStr = "NULL";
            }

            //handle default properly - it is supplied along with the quote sign
            string defaultValue = columnDef.DefaultValue;
            if (defaultValue != null)
            {
                if (defaultValue.StartsWith("'"))
                {
                    defaultValue = defaultValue.Substring(1);
                }

                if (defaultValue.EndsWith("'"))
                {
                    defaultValue = defaultValue.Substring(0, defaultValue.Length - 1);
                }
            }

            string addColStr = "ALTER TABLE " + this.GetSchemaSeparatorPrefix() + tableName +
                               this.GetSchemaSeparatorSuffix() +
                               " ADD " + this.GetSchemaSeparatorPrefix() +
                               columnDef.ColumnName + this.GetSchemaSeparatorSuffix() +
                               " " + columnDef.DataTypeName + " " + 
                               ((columnDef.MaxSize <= 0) ? "" : 
                                    (" (" + columnDef.MaxSize + 
                                        ((columnDef.DecimalDigits <= 0) ? "" :
                                          "," + columnDef.DecimalDigits) + ") ")) +
                                    nullStr +
                                    ((defaultValue != null) ? (" DEFAULT '" + defaultValue.Replace("'", "''") + "'") : "");

            return addColStr;
        }

        /// <summary>
        /// Same layout as GetAddColumnSql but with ALTER COLUMN and no DEFAULT clause, so a
        /// column's default cannot be changed through this text.
        /// </summary>
        private string GetModifiedColumnSql(string tableName, ColumnDefinitionType columnDef,
                                            ColumnDefinitionType existingColumnDef)
        {
            string nullStr = "NOT NULL";

            if (columnDef.IsNullable)
            {
                nullStr = "NULL";
            }

            string alterColStr = "ALTER TABLE " + this.GetSchemaSeparatorPrefix() + tableName +
                                       this.GetSchemaSeparatorSuffix() +
                                       " ALTER COLUMN " + this.GetSchemaSeparatorPrefix() +
                                       columnDef.ColumnName + this.GetSchemaSeparatorSuffix() +
                                       " " + columnDef.DataTypeName + " " +
                                       ((columnDef.MaxSize <= 0) ? "" :
                                            ("(" + columnDef.MaxSize +
                                                ((columnDef.DecimalDigits <= 0) ? "" :
                                                  "," + columnDef.DecimalDigits) + ") ")) +
                                            nullStr;

            return alterColStr;
        }

        /// <summary>
        /// Returns DATA_TYPE cast to string on both branches, so columnSizeObj does not affect the
        /// result. A value that is not a string makes the cast throw InvalidCastException.
        /// </summary>
        private string GetDataTypeName(object dataTypeObj, object columnSizeObj)
        {
            if(columnSizeObj == null)
            {
                return (string)dataTypeObj;
            }
            return (string)dataTypeObj;
        }

        /// <summary>
        /// Restricts only by table name, so a null tableName returns indexes of every table.
        /// </summary>
        internal DataTable GetIndexes(string catalog, string schema, string tableName)
        {
            DataTable schemaTable = null;

            using (SQLiteConnection conn = (SQLiteConnection)this.GetConnection())
            {
                if (conn == null)
                    return null;
                string[] restrictions = { null, null, tableName, null };
                schemaTable = conn.GetSchema("Indexes",restrictions);
            }

            return schemaTable;
        }

        /// <summary>
        /// Reads the columns of a single named index and returns them sorted by key position.
        /// </summary>
        private DataTable GetIndexColumns(string catalog, string schema, string tableName, string indexName)
        {
            DataTable schemaTable = null;

            using (SQLiteConnection conn = (SQLiteConnection)this.GetConnection())
            {
                if (conn == null)
                    return null;
                string[] restrictions = { null, null, tableName, indexName };
                schemaTable = conn.GetSchema("IndexColumns",restrictions);
            }

            return SortListOfColumnsInIndexByOrdinalPos(schemaTable);
        }
        
        /// <summary>
        /// Unboxes ORDINAL_POSITION straight to int, so the provider must supply a boxed Int32.
        /// Positions 2, 0, 1 come out as rows 0, 1, 2. Repeated positions make Dictionary.Add
        /// throw.
        /// </summary>
        private static DataTable SortListOfColumnsInIndexByOrdinalPos(DataTable listOfColumnsInIndex)
        {
            DataTable sortedTable = listOfColumnsInIndex.Clone();

            {
                int[] sortedKeys = new int[listOfColumnsInIndex.Rows.Count];
                Dictionary<int, DataRow> sortedKeyToDataRowMapping
                        = new Dictionary<int, DataRow>(listOfColumnsInIndex.Rows.Count);
                int counter = 0;
                foreach (DataRow dr in listOfColumnsInIndex.Rows)
                {
                    int sortedKey = (int)Utils.Field(dr, "ORDINAL_POSITION");
                    sortedKeys[counter++] = sortedKey;
                    sortedKeyToDataRowMapping.Add(sortedKey,dr);
                }

                Array.Sort<int>(sortedKeys);
                foreach (int key in sortedKeys)
                {
                    DataRow dr = sortedKeyToDataRowMapping[key];
                    sortedTable.ImportRow(dr);
                }
            }
            return sortedTable;
        }

        /// <summary>
        /// Splits on commas, skips empty pieces and reads each trimmed piece as hex. "0A, ff,"
        /// gives {0x0A, 0xFF}. A non-hex piece throws FormatException and a value above FF throws
        /// OverflowException.
        /// </summary>
        private byte[] GetPasswordAsByteArray(string password)
        {
            string[] byteStrs = password.Split(',');
            List<byte> bytes = new List<byte>();

            foreach (string byteStr in byteStrs)
            {
                if (String.IsNullOrEmpty(byteStr))
                {
                    continue;
                }
                byte b = Convert.ToByte(byteStr.Trim(), 16);
                bytes.Add(b);
            }

            return bytes.ToArray();
        }

        #endregion private methods

        #region DbProviderFactory specific methods

        /// <summary>
        /// Indicates whether the from clause is required for the delete statement
        /// </summary>
        /// <returns></returns>
        public override bool IsFromClauseRequiredInDeleteStatement()
        {
            return true; // SQLite accepts only DELETE FROM
        }

        /// <summary>
        /// Returns an instance of CommandBuilder
        /// </summary>
        public override DbCommandBuilder GetCommandBuilder()
        {
            return new SQLiteCommandBuilder();
        }

        /// <summary>
        /// Returns a data adapter
        /// </summary>
        /// <param name="selectCommand"></param>
        /// <returns></returns>
        public override DbDataAdapter GetDbDataAdapter(IDbCommand selectCommand)
        {
            // selectCommand must be a SQLiteCommand; any other IDbCommand becomes null through the
            // as cast before reaching the adapter.
            return new SQLiteDataAdapter(selectCommand as SQLiteCommand);
        }

        /// <summary>
        /// Sets identity property of a column to ON
        /// </summary>
        /// <param name="conn"></param>
        public override void SetIdentityInsertON(DbConnection conn, string tableName)
        {
        }

        /// <summary>
        /// Returns a string that can be used to connect to a BerkleyDB Database file
        /// </summary>
        public override string GetConnectionString()
        {
            // Returns the plain ConnectionString; a hex key that GetConnection applies through
            // SetPassword is not part of it.
            return this.cp.ConnectionString;
        }

        /// <summary>
        /// Returns the ADO .NET factory object associated with this DB server
        /// </summary>
        public override System.Data.Common.DbProviderFactory GetFactory()
        {
            // Returns the provider's shared singleton factory, so callers create SQLite commands
            // and connections through it.
            return System.Data.SQLite.SQLiteFactory.Instance;
        }

        #endregion
    }
}
