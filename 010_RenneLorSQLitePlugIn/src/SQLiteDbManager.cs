/*
 * Connects the program's shared database-manager base to SQLite files through the
 * System.Data.SQLite provider. Nearly every metadata query opens its own connection through
 * GetConnection, reads one GetSchema collection and disposes the connection, so no connection is
 * held between calls. The only state kept here is the connection parameters and the feature flags
 * set in the constructor. Higher-level methods such as GetTablesEx, GetIndexesEx,
 * GetTableDefinition and EditTable turn those schema tables into the program's data objects.
 * GenerateCreateTableSQL and GetAddColumnSql build DDL text that ExecuteSQL runs. Features SQLite
 * lacks, such as catalogs, schemas, stored procedures and comments, are answered with null, false,
 * empty strings or no-op methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Threading;

using TorlaTra.Public;
using Solvofen.Shared;
using TorlaTra.Dialogs;

namespace RenneLorSQLitePlugIn
{
    /// <summary>
    /// Subclass of the shared manager base for SQLite. It keeps its own copy of the connection
    /// parameters because GetConnection, ConnectionParams and GetConnectionString all read them.
    /// </summary>
    internal class SQLiteDbManager : RenneLorBaseDbManager
    {
        /// <summary>
        /// Set once in the constructor and only read after that. It supplies the password and both
        /// forms of the connection string.
        /// </summary>
        private ConnectionParamsType cp;

        /// <summary>
        /// Fills the DbConfig object that the constructor handed to the base class. It must run
        /// after the base constructor, or the flags would be set on an object that does not exist
        /// yet.
        /// </summary>
        private void SetupDbConfig()
        {
            // Features
            this.DbConfig.SupportsCatalogs = false;
            this.DbConfig.SupportsSchemas = false;
            this.DbConfig.SupportsForeignKeys = true;
            this.DbConfig.SupportsIndexColumns = true;
            this.DbConfig.SupportsStoredProcedures = false;
            this.DbConfig.SupportsTriggers = true;
            this.DbConfig.SupportsUsers = false;
            this.DbConfig.SupportsViewColumns = true;
            this.DbConfig.SupportsTableComments = false;
            this.DbConfig.SupportsColumnComments = false;
            // Adding, editing and deleting columns are all reported as unsupported. EditTable
            // still issues ADD statements for new columns when a caller invokes it directly.
            this.DbConfig.SupportsAddingTableColumn = false;
            this.DbConfig.SupportsEditingTableColumn = false;
            this.DbConfig.SupportsDeletingTableColumn = false;
            this.DbConfig.SupportsTruncateTable = false;
            this.DbConfig.SupportsCreateDatabase = false;
            this.DbConfig.SupportsDropDatabase = false;
            this.DbConfig.SupportsRenameDatabase = false;
            this.DbConfig.SupportsBackupRestoreDatabase = false;

            // SQLite does not have the following features, so we are setting them to false.
            this.DbConfig.SupportsAttachDetachDatabase = false;
            this.DbConfig.SupportsChangeDatabasePassword = false;
            this.DbConfig.SupportsRepairDatabase = false;
            this.DbConfig.SupportsCompactDatabase = false;

            // Square brackets are accepted by SQLite as identifier quotes, so names containing
            // spaces or keywords can appear in generated SQL.
            this.DbConfig.IdentifierPrefix = "[";
            this.DbConfig.IdentifierSuffix = "]";
            // The marker text and the append-position flag are handed to the base class together
            // through DbConfig.
            this.DbConfig.SqlParameterMarker = "@p";
            this.DbConfig.AppendSQLParameterPosition = true;
        }

        /// <summary>
        /// Passes a fresh DbConfigType to the base and then fills it through SetupDbConfig. The
        /// third base argument is null.
        /// </summary>
        internal SQLiteDbManager(ConnectionParamsType cp)
            : base(cp, new DbConfigType(), null)
        {
            this.cp = cp;

            SetupDbConfig();
        }

        /// <summary>
        /// Read-only access to the parameters given at construction.
        /// </summary>
        internal ConnectionParamsType ConnectionParams
        {
            get { return cp; }
        }

        /// <summary>
        /// Tries to open and read the database up to three times, sleeping one second after each
        /// failure, so a lasting failure blocks for about three seconds. If every attempt fails, it
        /// shows the last error message in a dialog and returns null. Callers therefore check for
        /// null instead of catching. A success clears LastErrorMessage, so an early failure
        /// followed by a success shows no dialog.
        /// </summary>
        public override DbConnection GetConnection()
        {
            byte[] key = null;
            // A password that starts with "0x" in any case is treated as a binary key written as
            // comma-separated hex bytes, for example "0x0A,FF" becomes {10, 255}. Parsing happens
            // before the retry loop, so a malformed byte list throws out of GetConnection instead
            // of being retried.
            if (!string.IsNullOrEmpty(cp.Password) && cp.Password.StartsWith("0x", StringComparison.CurrentCultureIgnoreCase))
            {
                key = GetPasswordAsByteArray(cp.Password.Substring(2));
            }
            int retries = 3;
            int retryCount = 0;
            LastErrorMessage = string.Empty;
            SQLiteConnection conn = null;
            while (retryCount < retries && (conn == null))
            {
                try
                {
                    // With a binary key, the connection is built from the display form of the
                    // connection string and the key is applied through SetPassword before Open.
                    // Without a key, the full connection string is used as given.
                    if (key != null)
                    {
                        conn = new SQLiteConnection(cp.ConnectionStringForDisplay);
                        conn.SetPassword(key);
                    }
                    else
                    {
                        conn = new SQLiteConnection(cp.ConnectionString);
                    }

                    conn.Open();
                    // Open does not read the file; a first read is what fails on a wrong or missing key.
                    using (SQLiteCommand cmd = new SQLiteCommand("SELECT COUNT(*) FROM sqlite_master", conn))
                        try { cmd.ExecuteScalar(); } catch { conn.Close(); throw; }
                    // Clears any message left by an earlier failed attempt, so the dialog below
                    // stays hidden when a retry succeeds.
                    LastErrorMessage = string.Empty;
                }
                catch (Exception ex)
                {
                    // Keeps only the latest exception text. Resetting conn to null keeps the loop
                    // condition true for the next attempt.
                    LastErrorMessage = ex.Message;
                    conn = null;
                    retryCount++;
                    // The one-second pause gives a locked or busy file time to become free before
                    // the next try.
                    Thread.Sleep(1000);
                    continue;
                }
                // Leaves the loop after a successful open and probe read. The conn == null
                // condition would also stop it.
                break;
            }
            // The dialog appears only when the final attempt failed, because every success clears
            // the message.
            if (!string.IsNullOrEmpty(LastErrorMessage))
            {
                TorlaTra.Public.ShowMessage.ShowError(LastErrorMessage);
            }
            // Null after three failures, otherwise an open connection that the caller must
            // dispose.
            return conn;
        }

        /// <summary>
        /// Each call opens and disposes its own connection. Catalogs maps to the "Catalogs"
        /// collection, and any value not listed returns null.
        /// </summary>
        internal DataTable GetCollection(TorlaTra.Public.CollectionIdEnumType collectionIdEnum)
        {
            DataTable schemaTable = null;

            using (SQLiteConnection conn = (SQLiteConnection)GetConnection())
            {
                // A failed connection has already shown its error dialog inside GetConnection.
                // Here it only yields null, and the using statement accepts the null reference.
                if (conn == null)
                    return null;
                switch (collectionIdEnum)
                {
                    case TorlaTra.Public.CollectionIdEnumType.MetaDataCollections:
                        schemaTable = conn.GetSchema("MetaDataCollections");
                        break;

                    case TorlaTra.Public.CollectionIdEnumType.DataSourceInformation:
                        schemaTable = conn.GetSchema("DataSourceInformation");
                        break;

                    case TorlaTra.Public.CollectionIdEnumType.DataTypes:
                        schemaTable = conn.GetSchema("DataTypes");
                        break;

                    case TorlaTra.Public.CollectionIdEnumType.ReservedWords:
                        schemaTable = conn.GetSchema("ReservedWords");
                        break;

                    case TorlaTra.Public.CollectionIdEnumType.Catalogs:
                        schemaTable = conn.GetSchema("Catalogs");
                        break;

                    case TorlaTra.Public.CollectionIdEnumType.Columns:
                        schemaTable = conn.GetSchema("Columns");
                        break;

                    case TorlaTra.Public.CollectionIdEnumType.ForeignKeys:
                        schemaTable = conn.GetSchema("ForeignKeys");
                        break;

                    case TorlaTra.Public.CollectionIdEnumType.Indexes:
                        schemaTable = conn.GetSchema("Indexes");
                        break;

                    case TorlaTra.Public.CollectionIdEnumType.IndexColumns:
                        schemaTable = conn.GetSchema("IndexColumns");
                        break;

                    case TorlaTra.Public.CollectionIdEnumType.Tables:
                        schemaTable = conn.GetSchema("Tables");
                        break;

                    case TorlaTra.Public.CollectionIdEnumType.Triggers:
                        schemaTable = conn.GetSchema("Triggers");
                        break;

                    case TorlaTra.Public.CollectionIdEnumType.Views:
                        schemaTable = conn.GetSchema("Views");
                        break;

                    case TorlaTra.Public.CollectionIdEnumType.ViewColumns:
                        schemaTable = conn.GetSchema("ViewColumns");
                        break;

                    default:
                        break;
                }
            }
            return schemaTable;
        }

        // Schema collections
        internal DataTable GetMetaDataCollections()
        {
            DataTable schemaTable = null;
            
            using (SQLiteConnection conn = (SQLiteConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                schemaTable = conn.GetSchema("MetaDataCollections");
            }
            return schemaTable;
        }

        /// <summary>
        /// Always returns null, since no Restrictions collection is read for SQLite.
        /// </summary>
        internal DataTable GetRestrictions()
        {
            DataTable schemaTable = null;

            // Not Applicable for SQLite

            return schemaTable;
        }

        internal DataTable GetDataSourceInformation()
        {
            DataTable schemaTable = null;
            
            using (SQLiteConnection conn = (SQLiteConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                schemaTable = conn.GetSchema("DataSourceInformation");
            }
            return schemaTable;
        }

        /// <summary>
        /// Returns the provider's DataTypes collection. Null means the connection failed, and
        /// GetDataTypesEx and both type-lookup builders read Rows from this result.
        /// </summary>
        public override DataTable GetDataTypes()
        {
            DataTable schemaTable = null;
            
            using (SQLiteConnection conn = (SQLiteConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                schemaTable = conn.GetSchema("DataTypes");
            }
            return schemaTable;
        }

        /// <summary>
        /// Builds one DataTypeDOType per row of the DataTypes collection, in the provider's row
        /// order. Each value is read through Utils.Field by column name and converted with Convert.
        /// </summary>
        internal List<DataTypeDOType> GetDataTypesEx()
        {
            DataTable schemaTable = GetDataTypes();

            List<DataTypeDOType> dataTypes = new List<DataTypeDOType>(schemaTable.Rows.Count);
            DataTypeDOType dt;
            
            foreach (DataRow dr in schemaTable.Rows)
            {
                dt = new DataTypeDOType();
                dataTypes.Add(dt);
                dt.TypeName = Convert.ToString(TorlaTra.Public.Utils.Field(dr, "TYPENAME"));
                dt.DataType = Convert.ToString(TorlaTra.Public.Utils.Field(dr, "DATATYPE"));
                dt.ColumnSize = Convert.ToInt64(TorlaTra.Public.Utils.Field(dr, "ColumnSize"));
                dt.CreateParameters = Convert.ToString(TorlaTra.Public.Utils.Field(dr, "CreateParameters"));
                dt.IsFixedLength = Convert.ToBoolean(TorlaTra.Public.Utils.Field(dr, "IsFixedLength"));
            }
            return dataTypes;
        }

        internal DataTable GetReservedWords()
        {
            DataTable schemaTable = null;
            using (SQLiteConnection conn = (SQLiteConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                schemaTable = conn.GetSchema("ReservedWords");
            }
            return schemaTable;
        }

        /// <summary>
        /// Returns null, not an empty array, when the connection fails or no table matches.
        /// Otherwise it returns one entry per table in the name order produced by GetTables. Each
        /// requested detail costs extra queries per table: a COUNT for row counts and a column
        /// query for column details. Failures in either are caught and recorded as zero, so one
        /// unreadable table does not stop the listing.
        /// </summary>
        internal ListOfTablesDOType[] GetTablesEx(string catalog, string schema, bool fillColumnDetails, bool fillRowCounts, bool getTableComments = true, string tableName = null)
        {
            DataTable schemaTable = GetTables(catalog, schema, tableName);
            if ((schemaTable == null) || (schemaTable.Rows.Count == 0))
            {
                return null;
            }
            ListOfTablesDOType[] tables = new ListOfTablesDOType[schemaTable.Rows.Count];

            int rowIndex = 0;
            ListOfTablesDOType lotDO;
            foreach (DataRow dr in schemaTable.Rows)
            {
                lotDO = new ListOfTablesDOType();
                tables[rowIndex++] = lotDO;
                lotDO.CatalogName = Convert.ToString(dr["TABLE_CATALOG"]);
                lotDO.SchemaName = Convert.ToString(dr["TABLE_SCHEMA"]);
                lotDO.TableName = Convert.ToString(dr["TABLE_NAME"]);

                lotDO.TableDefinition = Convert.ToString(dr["TABLE_DEFINITION"]);

                // GetTableComments returns an empty string here, so Description is "" whenever
                // comments are requested.
                if (getTableComments == true)
                {
                    lotDO.Description = GetTableComments(lotDO.CatalogName, lotDO.SchemaName, lotDO.TableName);
                }

                if (fillRowCounts == true)
                {
                    try
                    {
                        lotDO.NumberOfRows = ExecuteCountSQL(lotDO.CatalogName, lotDO.SchemaName, lotDO.TableName);
                    }
                    catch (Exception ex)
                    {
                        // A failed count reads as zero rows, so an empty table and a failed count
                        // look the same.
                        lotDO.NumberOfRows = 0;
                    }
                }
                if (fillColumnDetails == true)
                {
                    try
                    {
                        // Column details come from another connection per table through
                        // GetTableColumnsEx. If that method returns null, GetColumns or Count can
                        // throw, and the catch below records zero columns.
                        lotDO.SetColumns(GetTableColumnsEx(lotDO.CatalogName, lotDO.SchemaName, lotDO.TableName, null));
                        lotDO.NumberOfColumns = lotDO.GetColumns().Count;
                    }
                    catch (Exception ex)
                    {
                        lotDO.NumberOfColumns = 0;
                    }
                }
            }
            return tables;
        }

        /// <summary>
        /// Maps the Columns collection to ListOfColumnsDOType objects. For a named table the rows
        /// arrive in ORDINAL_POSITION order from GetTableColumns. It returns null for a failed
        /// connection or a table with no columns. Catalog and schema are always empty strings. When
        /// populateOnlyColumnNames is true, only table and column names are filled.
        /// </summary>
        public override List<ListOfColumnsDOType> GetTableColumnsEx(string catalog, string schema, string tableName, string columnNamePattern = null, bool populateOnlyColumnNames = false)
        {
            DataTable schemaTable = GetTableColumns(catalog, schema, tableName);
            if ((schemaTable == null) || (schemaTable.Rows.Count == 0))
            {
                return null;
            }
            List<ListOfColumnsDOType> tableColumns = new List<ListOfColumnsDOType>(schemaTable.Rows.Count);
            ListOfColumnsDOType tableColumn;

            
            foreach (DataRow dr in schemaTable.Rows)
            {
                tableColumn = new ListOfColumnsDOType();
                tableColumns.Add(tableColumn);
                tableColumn.CatalogName = string.Empty;
                tableColumn.SchemaName = string.Empty;
                tableColumn.TableName = Convert.ToString(dr["TABLE_NAME"]);
                tableColumn.ColumnName = Convert.ToString(dr["COLUMN_NAME"]);

                if (populateOnlyColumnNames == false)
                {
                    tableColumn.OrdinalPosition = Convert.ToInt32(dr["ORDINAL_POSITION"]);
                    
                    // The default text is read only when the provider reports a default, so
                    // DefaultValue stays at its initial value otherwise.
                    tableColumn.HasDefault = Convert.ToBoolean(dr["COLUMN_HASDEFAULT"]);
                    if (tableColumn.HasDefault)
                    {
                        tableColumn.DefaultValue = Convert.ToString(dr["COLUMN_DEFAULT"]);
                    }
                    // Each nullable size field below is assigned only when the cell is not DBNull.
                    // A column without a length or precision keeps the property's default value.
                    if (dr["COLUMN_FLAGS"] != System.DBNull.Value)
                    {
                        tableColumn.ColumnFlags = Convert.ToInt64(dr["COLUMN_FLAGS"]);
                    }

                    tableColumn.IsNullable = Convert.ToBoolean(dr["IS_NULLABLE"]);
                    tableColumn.DataType = Convert.ToString(dr["DATA_TYPE"]);
                    tableColumn.TypeGuid = Convert.ToString(dr["TYPE_GUID"]);

                    if (dr["CHARACTER_MAXIMUM_LENGTH"] != System.DBNull.Value)
                    {
                        tableColumn.CharacterMaxLength = Convert.ToInt64(dr["CHARACTER_MAXIMUM_LENGTH"]);
                    }
                    if (dr["CHARACTER_OCTET_LENGTH"] != System.DBNull.Value)
                    {
                        tableColumn.CharacterOctetLength = Convert.ToInt64(dr["CHARACTER_OCTET_LENGTH"]);
                    }
                    if (dr["NUMERIC_PRECISION"] != System.DBNull.Value)
                    {
                        tableColumn.NumericPrecision = Convert.ToInt64(dr["NUMERIC_PRECISION"]);
                    }
                    if (dr["NUMERIC_SCALE"] != System.DBNull.Value)
                    {
                        tableColumn.NumericScale = Convert.ToInt64(dr["NUMERIC_SCALE"]);
                    }
                    if (dr["DATETIME_PRECISION"] != System.DBNull.Value)
                    {
                        tableColumn.DateTimePrecision = Convert.ToInt64(dr["DATETIME_PRECISION"]);
                    }




                    tableColumn.Description = Convert.ToString(dr["DESCRIPTION"]);

                    tableColumn.IsPrimaryKey = Convert.ToBoolean(dr["PRIMARY_KEY"]);
                    tableColumn.EDMType = Convert.ToString(dr["EDM_TYPE"]);
                    tableColumn.IsAutoIncrement = Convert.ToBoolean(dr["AUTOINCREMENT"]);
                    tableColumn.IsUnique = Convert.ToBoolean(dr["UNIQUE"]);

                    // Both TypeName and NetDataType simply copy the provider's DATA_TYPE text.
                    tableColumn.TypeName = tableColumn.DataType;
                    tableColumn.NetDataType = tableColumn.DataType;
                }
            }
            return tableColumns;
        }

        /// <summary>
        /// Returns the first index flagged as primary from GetIndexesEx, or null when the table has
        /// none. Because GetIndexesEx also loads each index's columns, this costs one connection
        /// for the index list plus one per index.
        /// </summary>
        public override IndexDO GetPrimaryKeys(string catalog, string schema, string tableName)
        {
            IndexDO pk = null;
            List<IndexDO> indexes = GetIndexesEx(catalog, schema, tableName);
            foreach (IndexDO index in indexes)
            {
                if (index.IsPrimary)
                {
                    pk = index;
                    break;
                }
            }
            return pk;
        }

        /// <summary>
        /// Builds one IndexDO per row of the Indexes collection. Each index then queries
        /// IndexColumns on its own connection, ordered by ORDINAL_POSITION. Catalog, schema and
        /// table name are copied from the arguments, not read from the rows. The prefix and suffix
        /// passed to IndexDO are the column-name quotes the DDL builders use.
        /// </summary>
        internal List<IndexDO> GetIndexesEx(string catalog, string schema, string tableName)
        {
            DataTable schemaTable = GetIndexes(catalog, schema, tableName);

            List<IndexDO> indexes = new List<IndexDO>(schemaTable.Rows.Count);
            IndexDO index = null;
            
            foreach (DataRow dr in schemaTable.Rows)
            {
                index = new IndexDO(GetColumnNamePrefix(), GetColumnNameSuffix());
                indexes.Add(index);
                index.Catalog = catalog;
                index.Schema = schema;
                index.TableName = tableName;
                index.IndexName = Convert.ToString(TorlaTra.Public.Utils.Field(dr, "INDEX_NAME"));
                index.IsPrimary = Convert.ToBoolean(TorlaTra.Public.Utils.Field(dr, "PRIMARY_KEY"));
                index.IsUnique = Convert.ToBoolean(TorlaTra.Public.Utils.Field(dr, "UNIQUE"));

                DataTable schemaTableICs = GetIndexColumns(catalog, schema, tableName, index.IndexName);
                IndexField idxField;

                foreach (DataRow drIC in schemaTableICs.Rows)
                {
                    idxField = new IndexField();
                    idxField.ColumnName = Convert.ToString(TorlaTra.Public.Utils.Field(drIC, "COLUMN_NAME"));
                    idxField.OrdinalPosition = Convert.ToInt64(TorlaTra.Public.Utils.Field(drIC, "ORDINAL_POSITION"));
                    index.AddIndexField(idxField);
                }
            }
            return indexes;
        }

        /// <summary>
        /// The three restriction values are catalog, schema and view name. A null view name lists
        /// every view.
        /// </summary>
        internal DataTable GetViews(string catalog, string schema, string viewName = null)
        {
            DataTable schemaTable = null;
            
            using (SQLiteConnection conn = (SQLiteConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                schemaTable = conn.GetSchema("Views", new string[] { catalog, schema, viewName });
            }
            return schemaTable;
        }

        /// <summary>
        /// Lists every view in the file, or only the named one. Each row gets the catalog and schema
        /// that were passed in.
        /// </summary>
        internal List<ViewDOType> GetViewsEx(string catalog, string schema, string viewName)
        {
            DataTable schemaTable = GetViews(catalog, schema, viewName);
            if (schemaTable == null)
            {
                return null;
            }
            // Each entry describes one view, not one column. The catalog and schema are copied
            // from the arguments because the rows carry none of use here.
            List<ViewDOType> viewColumns = new List<ViewDOType>();
            ViewDOType viewColumn;
            
            foreach (DataRow dr in schemaTable.Rows)
            {
                viewColumn = new ViewDOType();

                viewColumn.CatalogName = catalog;
                viewColumn.SchemaName = schema;
                viewColumn.ViewName = Convert.ToString(dr["TABLE_NAME"]);
                viewColumn.ViewSQL = Convert.ToString(dr["VIEW_DEFINITION"]);
                
                viewColumns.Add(viewColumn);
            }
            return viewColumns;
        }

        /// <summary>
        /// The four restriction values narrow the ViewColumns collection by catalog, schema, view
        /// and column. A null in any position leaves that part open.
        /// </summary>
        internal DataTable GetViewColumns(string catalog, string schema, string viewName, string viewColumnName)
        {
            DataTable schemaTable = null;
            
            using (SQLiteConnection conn = (SQLiteConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                schemaTable = conn.GetSchema("ViewColumns", new string[] { catalog, schema, viewName, viewColumnName });
            }
            return schemaTable;
        }

        internal DataTable GetStoredProcedures(string catalog, string schema)
        {
            // Not Applicable for SQLite
            return null;
        }

        /// <summary>
        /// Reads the whole Triggers collection with no restrictions, so both arguments have no
        /// effect on the result.
        /// </summary>
        internal DataTable GetTriggers(string catalog, string schema)
        {
            DataTable schemaTable = null;
            
            using (SQLiteConnection conn = (SQLiteConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                schemaTable = conn.GetSchema("Triggers");
            }
            return schemaTable;
        }

        /// <summary>
        /// The database itself is a file, so creating, dropping and renaming one return null or
        /// false without touching anything.
        /// </summary>
        internal string CreateDatabase()
        {
            // Not Supported.
            return null;
        }

        public override bool DropDatabase(string catalog)
        {
            // Not Supported.
            return false;
        }

        internal bool RenameDatabase(string oldName, string newName)
        {
            // Not Supported
            return false;
        }

        /// <summary>
        /// Empties each table one at a time with TruncateTable, in the order given by GetTablesEx,
        /// which skips row counts and column details. Each table is a separate DELETE, so an
        /// exception midway leaves the earlier tables already emptied.
        /// </summary>
        internal void TruncateAllTables(string catalog, string schema)
        {
            ListOfTablesDOType[] tables = GetTablesEx(catalog, schema, false, false, true);
            if (tables == null)
            {
                return;
            }
            foreach (ListOfTablesDOType lotDO in tables)
            {
                TruncateTable(catalog, schema, lotDO.TableName);
            }
        }

        /// <summary>
        /// Drops tables one at a time in name order through DropTable. An exception midway leaves
        /// the earlier tables already dropped.
        /// </summary>
        internal void DropAllTables(string catalog, string schema )
        {
            ListOfTablesDOType[] tables = GetTablesEx(catalog, schema, false, false, true);
            if (tables == null)
            {
                return;
            }
            foreach (ListOfTablesDOType lotDO in tables)
            {
                DropTable(catalog, schema, lotDO.TableName);
            }
        }

        public override bool DoesTableExist(string catalog, string schema, string tableName)
        {
            return base.DoesTableExist(catalog, schema, tableName);
        }

        /// <summary>
        /// Returns the executed CREATE TABLE text so the caller can show or log it.
        /// </summary>
        public override string CreateTable(TableDefinitionType tableDef)
        {
            string createTableSQL = GenerateCreateTableSQL(tableDef);

            ExecuteSQL(createTableSQL);

            return createTableSQL;
        }

        /// <summary>
        /// Compares the live columns with the wanted definition by building three name lists:
        /// columns to drop, columns to add and columns to modify. Statements are built and run only
        /// for columns that appear in the new definition but not in the database. Hashtable keys
        /// compare case-sensitively, so "Name" and "name" count as different columns. A repeated
        /// column name in either definition makes Hashtable.Add throw ArgumentException.
        /// </summary>
        internal void EditTable(TableDefinitionType newTableDef)
        {
            // Get the Existing columns in the database.
            DataTable existingColumns = GetTableColumns(newTableDef.Catalog, newTableDef.Schema, newTableDef.TableName);
            List<ColumnDefinitionType> existingColumnDefs = GetColumnDefsForExistingColumns(newTableDef.Schema, newTableDef.TableName, existingColumns);
            List<ColumnDefinitionType> newColumnDefs = newTableDef.ColumnDefinitions;

            Hashtable existingCols = new Hashtable();
            foreach (ColumnDefinitionType colDef in existingColumnDefs)
            {
                existingCols.Add(colDef.ColumnName, colDef);
            }

            Hashtable newCols = new Hashtable();
            foreach (ColumnDefinitionType colDef in newColumnDefs)
            {
                newCols.Add(colDef.ColumnName, colDef);
            }

            // Determine what columns need to be deleted.
            ArrayList colsToDrop = new ArrayList();

            // A column is listed for dropping when its exact name is missing from the new
            // definition.
            foreach (string colNameStr in existingCols.Keys)
            {
                if (newCols.ContainsKey(colNameStr) == false)
                {
                    colsToDrop.Add(colNameStr);
                }
            }

            // Determine what columns need to be added.
            ArrayList colsToAdd = new ArrayList();

            // Walking newColumnDefs instead of the hashtable keeps the new columns in the order
            // the caller defined them.
            foreach (ColumnDefinitionType colDef in newColumnDefs)
            {
                if (existingCols.ContainsKey(colDef.ColumnName) == false)
                {
                    colsToAdd.Add(colDef.ColumnName);
                }
            }

            // Determine what columns need to be modified.
            ArrayList colsToModify = new ArrayList();

            // Columns present on both sides are compared field by field through IsColumnChanged.
            foreach (string colNameStr in existingCols.Keys)
            {
                if (newCols.ContainsKey(colNameStr))
                {
                    ColumnDefinitionType existingColDef = (ColumnDefinitionType)existingCols[colNameStr];
                    ColumnDefinitionType newColDef = (ColumnDefinitionType)newCols[colNameStr];

                    bool colChanged = IsColumnChanged(existingColDef, newColDef);

                    if (colChanged == true)
                    {
                        colsToModify.Add(colNameStr);
                    }
                }
            }

            // Add any new columns.
            ArrayList addSQLs = new ArrayList();

            // All ADD statements are built before any runs, so a bad definition throws before the
            // table changes. The statements then run one by one, so a failing statement leaves the
            // earlier columns already added.
            foreach (string colNameStr in colsToAdd)
            {
                ColumnDefinitionType newColDef = (ColumnDefinitionType)newCols[colNameStr];

                string colAddSql = GetAddColumnSql(newTableDef.TableName, newColDef);
                addSQLs.Add(colAddSql);
            }
            foreach (string addSql in addSQLs)
            {
                ExecuteSQL(addSql);
            }
        }

        /// <summary>
        /// Rebuilds a TableDefinitionType from the Columns collection in ORDINAL_POSITION order.
        /// Unlike GetColumnDefsForExistingColumns, it keeps default text exactly as the provider
        /// reports it.
        /// </summary>
        public override TableDefinitionType GetTableDefinition(string catalog, string schema, string tableName)
        {
            // Get the Existing columns in the database.
            DataTable existingColumns = GetTableColumns(catalog, schema, tableName);
            List<ColumnDefinitionType> existingColumnDefs = new List<ColumnDefinitionType>(existingColumns.Rows.Count);
            ColumnDefinitionType colDef;

            foreach (DataRow dr in existingColumns.Rows)
            {
                colDef = new ColumnDefinitionType();
                existingColumnDefs.Add(colDef);

                colDef.ColumnName = Convert.ToString(TorlaTra.Public.Utils.Field(dr, "COLUMN_NAME"));
                colDef.DataTypeName = Convert.ToString(TorlaTra.Public.Utils.Field(dr, "DATA_TYPE"));

                // Character length is tried first. If reading or converting it throws, numeric
                // precision and scale are used instead. A text column therefore gets DecimalDigits
                // 0, and a numeric column gets its precision and scale.
                try
                {
                    colDef.MaxSize = Convert.ToInt64(TorlaTra.Public.Utils.Field(dr, "CHARACTER_MAXIMUM_LENGTH"));
                    colDef.DecimalDigits = 0;
                }
                catch (Exception ex)
                {
                    colDef.MaxSize = Convert.ToInt64(TorlaTra.Public.Utils.Field(dr, "NUMERIC_PRECISION"));
                    colDef.DecimalDigits = Convert.ToInt32(TorlaTra.Public.Utils.Field(dr, "NUMERIC_SCALE"));
                }
                
                colDef.IsNullable = Convert.ToBoolean(TorlaTra.Public.Utils.Field(dr, "IS_NULLABLE"));

                // Only a non-null field sets DefaultValue. Otherwise the property keeps its
                // initial value.
                if (TorlaTra.Public.Utils.Field(dr, "COLUMN_DEFAULT") != null)
                {
                    colDef.DefaultValue = Convert.ToString(TorlaTra.Public.Utils.Field(dr, "COLUMN_DEFAULT"));
                }

                // GetColumnComments always returns null, so Description is null for every column.
                colDef.Description = GetColumnComments(catalog, schema, tableName);
                colDef.OrdinalPosition = Convert.ToInt64(TorlaTra.Public.Utils.Field(dr, "ORDINAL_POSITION"));
                // AUTOINCREMENT is read straight from the row. It marks the column that
                // GenerateCreateTableSQL later writes as INTEGER PRIMARY KEY AUTOINCREMENT.
                colDef.IsIdentity = Convert.ToBoolean(dr["AUTOINCREMENT"]);
            }
            TableDefinitionType tableDef = new TableDefinitionType(catalog, schema, tableName, existingColumnDefs);
            return tableDef;
        }

        /// <summary>
        /// Builds CREATE TABLE text from the definition, using the provider's DataTypes collection
        /// to decide whether a type takes a length or a precision. For example, an identity column
        /// Id and a non-null column Name of a type whose CreateParameters mention "length", with
        /// MaxSize 50, give "Id INTEGER PRIMARY KEY AUTOINCREMENT" and "Name &lt;type&gt;(50) NOT
        /// NULL", each name quoted. The result starts with a newline and ends with ")" and a
        /// newline.
        /// </summary>
        public override string GenerateCreateTableSQL(TableDefinitionType tableDef)
        {
            Dictionary<string, DataRow> dataTypesDict = new Dictionary<string, DataRow>();
            DataTable schemaTable = GetDataTypes();

            string typeNameStr;
            foreach(DataRow dr in schemaTable.Rows)
            {
                typeNameStr = Convert.ToString(TorlaTra.Public.Utils.Field(dr, "TYPENAME"));
                // Keys are lowercased so lookups ignore case. Two provider type names that differ
                // only in case would make Add throw.
                dataTypesDict.Add(typeNameStr.ToLower(), dr);
            }

            string sql = Environment.NewLine + "CREATE TABLE " + GetSchemaSeparatorPrefix() + tableDef.TableName + GetSchemaSeparatorSuffix() + "(" + Environment.NewLine;
            int colNum = 0;
            DataRow typeNameDataRow = null;
            string typeCreateParamsStr = null;
            string identityColumnName = null;
            foreach (ColumnDefinitionType colDef in tableDef.ColumnDefinitions)
            {
                string colName = colDef.ColumnName;

                string nullSql = "NOT NULL";
                if (colDef.IsNullable == true)
                {
                    nullSql = "NULL";
                }

                string colType = colDef.DataTypeName;
                // Length and precision both come from MaxSize, so one value serves whichever
                // parameter kind the type declares. The try blocks only guard the property reads.
                long colLenLong = 0;
                try
                {
                    colLenLong = colDef.MaxSize;
                }
                catch (Exception ex)
                {

                }

                long colPrecision = 0;
                try
                {
                    colPrecision = colDef.MaxSize; // This is the precision
                }
                catch (Exception ex)
                {
                }

                long colScale = 0;
                try
                {
                    colScale = colDef.DecimalDigits; // This is the Scale
                }
                catch (Exception ex)
                {
                }

                if (colNum > 0)
                {
                    sql += "," + Environment.NewLine;
                }
                sql += "\t";

                sql += GetSchemaSeparatorPrefix() + colName + GetSchemaSeparatorSuffix() + " ";
                // An identity column ignores its declared type, nullability and default. It
                // becomes SQLite's autoincrementing integer key, which is also the table's primary
                // key.
                if (colDef.IsIdentity)
                {
                    sql += "INTEGER PRIMARY KEY AUTOINCREMENT";
                    // Remembering the identity column suppresses the table-level PRIMARY KEY
                    // constraint below, since a table cannot declare two primary keys.
                    identityColumnName = colDef.ColumnName;
                }
                else
                {
                    sql += colType;

                    // TryGetValue sets typeNameDataRow to null on a miss, so a type unknown to the
                    // provider gets no size suffix instead of reusing the previous row.
                    dataTypesDict.TryGetValue(colDef.DataTypeName.ToLower(), out typeNameDataRow);
                    if (typeNameDataRow != null)
                    {
                        typeCreateParamsStr = null;
                        if (TorlaTra.Public.Utils.Field(typeNameDataRow, "CreateParameters") != null)
                        {
                            typeCreateParamsStr = Convert.ToString(TorlaTra.Public.Utils.Field(typeNameDataRow, "CreateParameters"));
                        }
                        if (typeCreateParamsStr != null)
                        {
                            // "length" is checked before "precision". A type whose parameters
                            // mention neither, or whose size is zero or less, is written without
                            // parentheses. Precision 10 with scale 2 gives "(10,2)", and precision
                            // 10 with scale 0 gives "(10)".
                            if (typeCreateParamsStr.Contains("length"))
                            {
                                if (colLenLong > 0)
                                {
                                    sql += "(" + colLenLong + ")";
                                }
                            }
                            else if (typeCreateParamsStr.Contains("precision"))
                            {
                                if (colPrecision > 0)
                                {
                                    sql += "(" + colPrecision;
                                    if (colScale > 0)
                                    {
                                        sql += "," + colScale;
                                    }
                                    sql += ")";
                                }
                            }
                        }
                    }
                    sql = sql + " " + nullSql;
                    // The default is appended verbatim, so any quoting it needs must already be
                    // part of DefaultValue.
                    if ((colDef.DefaultValue != null) && (colDef.DefaultValue.Length > 0))
                    {
                        sql = sql + " DEFAULT " + colDef.DefaultValue;
                    }
                }

                colNum++;
            }

            // A table-level key is added only when no column is an identity. Only the first index
            // flagged as primary is used, and its columns appear in the order GetIndexFields
            // returns them.
            if ((tableDef.Indexes != null) && (string.IsNullOrEmpty(identityColumnName)))
            {
                foreach (IndexDO index in tableDef.Indexes)
                {
                    if (index.IsPrimary == true)
                    {
                        sql += ", CONSTRAINT " + GetColumnNamePrefix() + index.IndexName + GetColumnNameSuffix() + " PRIMARY KEY (";

                        bool firstColumn = true;
                        IndexField[] idxFields = index.GetIndexFields();
                        foreach (IndexField idxField in idxFields)
                        {
                            if (firstColumn == false)
                            {
                                sql += ",";
                            }

                            sql += GetColumnNamePrefix() + idxField.ColumnName + GetColumnNameSuffix();
                            firstColumn = false;
                        }
                        sql += ")";

                        break;
                    }
                }
            }

            sql = sql + ")" + Environment.NewLine;

            return sql;
        }

        /// <summary>
        /// Returns null for a primary index because GenerateCreateTableSQL already writes the key
        /// into CREATE TABLE. Every other index uses the base statement.
        /// </summary>
        public override string GetCreateIndexSQL(IndexDO indexDO, bool supportsAscDescClause = true)
        {
            if (indexDO.IsPrimary)
            {
                return null; // Primary Index is defined in the CREATE TABLE statement.
            }
            return base.GetCreateIndexSQL(indexDO, supportsAscDescClause);
        }

        /// <summary>
        /// Returns true whenever ExecuteSQL returns normally. The catalog and schema arguments are
        /// not used in the statement.
        /// </summary>
        internal bool RenameTable(string catalog, string schema, string oldTableName, string newTableName)
        {
            string sql = "ALTER TABLE " + GetSchemaSeparatorPrefix() + oldTableName + GetSchemaSeparatorSuffix() + " RENAME TO " 
                + GetSchemaSeparatorPrefix() + newTableName + GetSchemaSeparatorSuffix();

            ExecuteSQL(sql);

            return true;
        }

        /// <summary>
        /// SQLite has no TRUNCATE statement, so an unfiltered DELETE empties the table. The result
        /// is true whatever the row count was.
        /// </summary>
        public override bool TruncateTable(string catalog, string schema, string tableName)
        {
            string sql = "DELETE FROM " + GetFullyQualifiedTableName(catalog, schema, tableName);

            ExecuteSQL(sql);
            return true;
        }

        public override bool DropTable(string catalog, string schema, string tableName)
        {
            return base.DropTable(catalog, schema, tableName);
        }

        public override List<ListOfColumnsDOType> GetTablesByColumnName(string catalog, string schema, string searchString,
            bool searchContaining, bool isExact)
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

        internal void SetCurrentCatalogName(string catalog)
        {
            // Not Applicable for SQLite database.
        }

        internal void SetCurrentSchemaName(string schema)
        {
            // Not Applicable for SQLite database.
        }

        public override DbDataReader GetReader(string selectSQL, DbConnection connection, DbTransaction transaction = null)
        {
            return base.GetReader(selectSQL, connection, transaction);
        }

        public override void ImportData(string tarCatalog, string tarSchema, string srcTableName, DbDataReader reader,
            int commitSize, int tableCopyErrorThreshold, DbCopyStatus dbCopyStatus,
            ProgressDLG progressForm
           )
        {
            base.ImportData(tarCatalog, tarSchema, srcTableName, reader, commitSize, tableCopyErrorThreshold, dbCopyStatus, progressForm);

            return;
        }

        /// <summary>
        /// Only DELETE gets an SQLite-specific prototype. It uses the AUTOTEXT_TABLE_NAME constant
        /// in place of the table name passed in, and every other SQL type comes from the base
        /// class.
        /// </summary>
        public override string GetSQLPrototype(SQLType sqlType, string catalog, string schema, string tableName)
        {
            string sql = null;

            switch (sqlType)
            {
                case SQLType.DELETE:
                    sql = "DELETE FROM " + NonUIConstants.AUTOTEXT_TABLE_NAME;
                    break;

                default:
                    sql = base.GetSQLPrototype(sqlType, catalog, schema, tableName);
                    break;
            }
            return sql;
        }


        /// <summary>
        /// Reads the Tables collection, restricted only by table name, and returns a copy with the
        /// rows ordered by TABLE_NAME. The catalog and schema arguments are not used. A failed
        /// connection returns null before sorting.
        /// </summary>
        internal DataTable GetTables(string catalog, string schema, string pTableName = null)
        {
            DataTable schemaTable = null;

            using (SQLiteConnection conn = (SQLiteConnection)GetConnection())
            {
                if (conn == null)
                    return null;

                string[] restrictions = { null, // Catalog
                                          null, // Schema
                                          pTableName, // TableName
                                          null  // TableType
                                      };

                schemaTable = conn.GetSchema("Tables", restrictions);

            }

            // Sort the table names.
            DataTable sortedTable = schemaTable.Clone();
            string[] tableNames = new string[schemaTable.Rows.Count];
            Dictionary<string, DataRow> dictVals = new Dictionary<string, DataRow>(schemaTable.Rows.Count);
            int indexInt = 0;
            string tableNameStr;

            foreach (DataRow dr in schemaTable.Rows)
            {
                tableNameStr = Convert.ToString(TorlaTra.Public.Utils.Field(dr, "TABLE_NAME"));
                tableNames[indexInt++] = tableNameStr;
                // Names must be unique in the collection, since Dictionary.Add throws on a
                // repeated key.
                dictVals.Add(tableNameStr, dr);
            }
            // Array.Sort on strings uses the current culture's comparison, so for example "b",
            // "A", "a" come out as "a", "A", "b".
            System.Array.Sort(tableNames);

            DataRow drVal;

            foreach (string tableName in tableNames)
            {
                drVal = dictVals[tableName];
                sortedTable.ImportRow(drVal);
            }

            return sortedTable;
        }

        /// <summary>
        /// Same Tables query as GetTables, but the provider's rows are returned unsorted.
        /// </summary>
        private DataTable GetTableDetails(string catalog, string schema, string tableName)
        {
            DataTable schemaTable = null;

            using (SQLiteConnection conn = (SQLiteConnection)GetConnection())
            {
                if (conn == null)
                    return null;

                string[] restrictions = { null, // Catalog
                                          null, // Schema
                                          tableName, // TableName
                                          null  // TableType
                                      };

                schemaTable = conn.GetSchema("Tables", restrictions);
            }

            return schemaTable;
        }

        /// <summary>
        /// Reads the Columns collection for one table, or for every table when tableName is null or
        /// empty. A whole-file result is returned unsorted. A single table's rows are reordered by
        /// ORDINAL_POSITION, and a failed connection returns null.
        /// </summary>
        internal DataTable GetTableColumns(string catalog, string schema, string tableName)
        {
            DataTable schemaTable = null;

            using (SQLiteConnection conn = (SQLiteConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                string[] restrictions = { null,
                                          null,
                                          tableName,
                                          null
                                      };

                schemaTable = conn.GetSchema("Columns", restrictions);

            }

            if (string.IsNullOrEmpty(tableName))
            {
                return schemaTable;
            }

            DataTable sortedTable = schemaTable.Clone();

            Dictionary<int, DataRow> dictVals = new Dictionary<int, DataRow>(schemaTable.Rows.Count);
            int ordinalPosition;

            foreach (DataRow dr in schemaTable.Rows)
            {
                ordinalPosition = Convert.ToInt32(TorlaTra.Public.Utils.Field(dr, "ORDINAL_POSITION"));
                dictVals.Add(ordinalPosition, dr);
            }

            // The lookup uses keys 0 to Count-1, so ordinal positions must be zero-based and
            // contiguous. Positions 0, 1 and 2 for three columns work, but a missing position
            // would throw KeyNotFoundException.
            for (int i = 0; i < schemaTable.Rows.Count; i++)
            {
                DataRow drVal = dictVals[i];
                sortedTable.ImportRow(drVal);
            }

            return sortedTable;
        }

        /// <summary>
        /// Both overloads return an empty string without reading anything, so table descriptions
        /// are always "".
        /// </summary>
        private string GetTableComments(System.Data.DataTable tableDetails)
        {
            return "";
        }

        private string GetTableComments(string catalog, string schema, string tableName)
        {
            return "";
        }

        /// <summary>
        /// Turns Columns rows into ColumnDefinitionType objects in the shape EditTable compares.
        /// Defaults lose one wrapping parenthesis, types are checked against the provider's
        /// DataTypes to decide which size fields to fill, and descriptions come from
        /// GetColumnComments.
        /// </summary>
        private List<ColumnDefinitionType> GetColumnDefsForExistingColumns(string schema, string tableName, DataTable existingColumns)
        {
            Dictionary<string, DataRow> dataTypesDict = new Dictionary<string, DataRow>();
            DataTable schemaTable = GetDataTypes();

            string typeNameStr;
            foreach (DataRow dr in schemaTable.Rows)
            {
                typeNameStr = Convert.ToString(TorlaTra.Public.Utils.Field(dr, "TYPENAME"));
                dataTypesDict.Add(typeNameStr.ToLower(), dr);
            }

            List<ColumnDefinitionType> existingColumnDefs = new List<ColumnDefinitionType>(existingColumns.Rows.Count);
            ColumnDefinitionType colDef;
            DataRow typeNameDataRow = null;
            string typeCreateParamsStr;
            foreach (DataRow dr in existingColumns.Rows)
            {
                colDef = new ColumnDefinitionType();

                colDef.ColumnName = Convert.ToString(TorlaTra.Public.Utils.Field(dr, "COLUMN_NAME"));
                if (TorlaTra.Public.Utils.Field(dr, "COLUMN_DEFAULT") != null)
                {
                    colDef.DefaultValue = Convert.ToString(TorlaTra.Public.Utils.Field(dr, "COLUMN_DEFAULT"));
                }
                // The two trims are independent. "(0)" becomes "0" and "('x')" becomes "'x'", but
                // "(a" also becomes "a". Without them, a default read back from the file would
                // never equal the caller's unparenthesised value in IsColumnChanged.
                if ((colDef.DefaultValue != null) && (colDef.DefaultValue.StartsWith("(")))
                {
                    colDef.DefaultValue = colDef.DefaultValue.Substring(1);
                }
                if ((colDef.DefaultValue != null) && (colDef.DefaultValue.EndsWith(")")))
                {
                    colDef.DefaultValue = colDef.DefaultValue.Substring(0, colDef.DefaultValue.Length - 1);
                }
                colDef.IsNullable = Convert.ToBoolean(TorlaTra.Public.Utils.Field(dr, "IS_NULLABLE"));

                object dataTypeObj = TorlaTra.Public.Utils.Field(dr, "DATA_TYPE");
                object charMaxLenObj = TorlaTra.Public.Utils.Field(dr, "CHARACTER_MAXIMUM_LENGTH");
                object numPrecisionObj = TorlaTra.Public.Utils.Field(dr, "NUMERIC_PRECISION");
                object numScaleObj = TorlaTra.Public.Utils.Field(dr, "NUMERIC_SCALE");

                colDef.DataTypeName = GetDataTypeName(dataTypeObj, charMaxLenObj);

                dataTypesDict.TryGetValue(colDef.DataTypeName.ToLower(), out typeNameDataRow);
                if (typeNameDataRow != null)
                {
                    typeCreateParamsStr = Convert.ToString(TorlaTra.Public.Utils.Field(typeNameDataRow, "CreateParameters"));
                    if (typeCreateParamsStr != null)
                    {
                        // A length type takes MaxSize from the character length. A precision type
                        // sets both MaxSize and DecimalDigits, but only when a scale is present.
                        // Any other type keeps the default size values.
                        if (typeCreateParamsStr.Contains("length"))
                        {
                            if (charMaxLenObj != null)
                            {
                                colDef.MaxSize = Convert.ToInt64(charMaxLenObj);
                            }
                        }
                        else if (typeCreateParamsStr.Contains("precision"))
                        {
                            if (numScaleObj != null)
                            {
                                colDef.MaxSize = Convert.ToInt64(numPrecisionObj);
                                colDef.DecimalDigits = Convert.ToInt32(numScaleObj);
                            }
                        }
                    }
                }

                colDef.Description = GetColumnComments(schema, tableName, colDef.ColumnName);

                existingColumnDefs.Add(colDef);
            }
            return existingColumnDefs;
        }

        /// <summary>
        /// Reports whether two definitions of one column differ. Names and type names compare
        /// without regard to case, so "Varchar" equals "VARCHAR". Sizes, nullability, default and
        /// description compare exactly. Default "0" against "(0)" counts as changed, and null
        /// equals only null.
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
        /// The comment setters, the comment dropper and the lookups below do nothing or return
        /// null, since no comments or named default constraints are read here.
        /// </summary>
        private void SetTableComments(string schema, string tableName, string tableComments)
        {
            return;
        }

        private void SetColumnComments(string schema, string tableName, string columnName, string columnComments)
        {
            return;
        }

        private void DropColumnComments(string schema, string tableName, string columnName)
        {
            return;
        }

        private string GetColumnComments(string schema, string tableName, string columnName)
        {
            return null;
        }

        private string GetColumnDefaultConstraintName(string tableName, string columnName)
        {
            return null;
        }

        /// <summary>
        /// A null default adds nothing. Otherwise one leading and one trailing single quote are
        /// removed, inner quotes are doubled, and the value is rewrapped, so "'O'Brien'" becomes
        /// "'O''Brien'". Table and column names are written without quotes.
        /// </summary>
        private void AddColumnDefaultConstraint(string tableName, string columnName, string columnDefault)
        {
            if (columnDefault == null)
            {
                return;
            }

            string defaultValue = columnDefault;
            if (defaultValue.StartsWith("'"))
            {
                defaultValue = defaultValue.Substring(1);
            }
            if (defaultValue.EndsWith("'"))
            {
                defaultValue = defaultValue.Substring(0, defaultValue.Length - 1);
            }

            string sql = "ALTER TABLE " + tableName + " ADD CONSTRAINT DF_" + tableName + "_" + columnName + " DEFAULT '" + defaultValue.Replace("'", "''") + "' FOR " + columnName;
            ExecuteSQL(sql);
        }

        /// <summary>
        /// GetColumnDefaultConstraintName returns null, so this method builds and runs no
        /// statement.
        /// </summary>
        private void DropColumnDefaultConstraint(string tableName, string columnName)
        {
            string constraintName = GetColumnDefaultConstraintName(tableName, columnName);
            if (constraintName != null)
            {
                string sql = "ALTER TABLE " + tableName + " DROP CONSTRAINT " + constraintName;
                ExecuteSQL(sql);
            }
        }

        /// <summary>
        /// Builds a DROP COLUMN statement against the fully qualified table name with the column
        /// name quoted.
        /// </summary>
        private string GetDropColumnSql(string catalog, string schema, string tableName, string columnName)
        {
            string sql = "ALTER TABLE " + GetFullyQualifiedTableName(catalog, schema, tableName) + " DROP COLUMN " + GetSchemaSeparatorPrefix() + columnName + GetSchemaSeparatorSuffix();
            return sql;
        }

        /// <summary>
        /// Builds an ADD column statement. Size follows MaxSize and DecimalDigits: MaxSize 10 with
        /// DecimalDigits 2 gives "(10,2) ", MaxSize 10 alone gives "(10) ", and MaxSize 0 gives
        /// nothing. A default is always written as a quoted string literal after one outer quote
        /// pair is removed, so "'5'" and "5" both become DEFAULT '5'. A null default omits the
        /// clause, and an empty one gives DEFAULT ''.
        /// </summary>
        private string GetAddColumnSql(string tableName, ColumnDefinitionType columnDef)
        {
            string nullSql = "NOT NULL";
            if (columnDef.IsNullable == true)
            {
                nullSql = "NULL";
            }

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

            string sql = "ALTER TABLE " + GetSchemaSeparatorPrefix() + tableName + GetSchemaSeparatorSuffix()
                + " ADD " + GetSchemaSeparatorPrefix() + columnDef.ColumnName + GetSchemaSeparatorSuffix()
                + " " + columnDef.DataTypeName + " "
                + ((columnDef.MaxSize <= 0) ? "" : ((columnDef.DecimalDigits <= 0) ? "(" + columnDef.MaxSize + ") " : "(" + columnDef.MaxSize + "," + columnDef.DecimalDigits + ") "))
                + nullSql
                + ((defaultValue != null) ? (" DEFAULT '" + defaultValue.Replace("'", "''") + "'") : "");

            return sql;
        }

        /// <summary>
        /// Uses the same size rules as GetAddColumnSql but writes an ALTER COLUMN form and adds no
        /// DEFAULT clause.
        /// </summary>
        private string GetModifiedColumnSql(string tableName, ColumnDefinitionType columnDef, ColumnDefinitionType existingColumnDef)
        {
            string nullSql = "NOT NULL";
            if (columnDef.IsNullable == true)
            {
                nullSql = "NULL";
            }

            string sql = "ALTER TABLE " + GetSchemaSeparatorPrefix() + tableName + GetSchemaSeparatorSuffix() + " ALTER COLUMN " 
                + GetSchemaSeparatorPrefix() + columnDef.ColumnName + GetSchemaSeparatorSuffix() + " "
                + columnDef.DataTypeName + " "
                + ((columnDef.MaxSize <= 0) ? "" : ((columnDef.DecimalDigits <= 0) ? "(" + columnDef.MaxSize + ") " : "(" + columnDef.MaxSize + "," + columnDef.DecimalDigits + ") "))
                + nullSql;

            return sql;
        }

        /// <summary>
        /// Both branches return the DATA_TYPE value cast to string, so the size argument never
        /// changes the result. A null value comes back as null, and a non-string value throws
        /// InvalidCastException.
        /// </summary>
        private string GetDataTypeName(object dataTypeObj, object columnSizeObj)
        {
            if (columnSizeObj == null)
            {
                return (string)dataTypeObj;
            }

            return (string)dataTypeObj;
        }

        /// <summary>
        /// Restricts the Indexes collection by table name only.
        /// </summary>
        internal DataTable GetIndexes(string catalog, string schema, string tableName)
        {
            DataTable schemaTable = null;

            using (SQLiteConnection conn = (SQLiteConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                string[] restrictions = { null,
                                          null,
                                          tableName,
                                          null
                                      };

                schemaTable = conn.GetSchema("Indexes", restrictions);
            }

            return schemaTable;
        }

        /// <summary>
        /// Restricts IndexColumns by table and index name, then returns the rows sorted by
        /// ORDINAL_POSITION. A failed connection returns null before sorting.
        /// </summary>
        private DataTable GetIndexColumns(string catalog, string schema, string tableName, string indexName)
        {
            DataTable schemaTable = null;

            using (SQLiteConnection conn = (SQLiteConnection)GetConnection())
            {
                if (conn == null)
                    return null;
                string[] restrictions = { null,
                                          null,
                                          tableName,
                                          indexName
                                      };

                schemaTable = conn.GetSchema("IndexColumns", restrictions);
            }

            return SortListOfColumnsInIndexByOrdinalPos(schemaTable);
        }

        /// <summary>
        /// Reorders rows by ascending ORDINAL_POSITION, so positions 2, 0, 1 come out as 0, 1, 2.
        /// Gaps are allowed, but a repeated position makes Dictionary.Add throw.
        /// </summary>
        private static DataTable SortListOfColumnsInIndexByOrdinalPos(DataTable listOfColumnsInIndex)
        {
            DataTable sortedTable = listOfColumnsInIndex.Clone();

            int[] indexOrdinals = new int[listOfColumnsInIndex.Rows.Count];

            Dictionary<int, DataRow> indexOrdinalPosToRow = new Dictionary<int, DataRow>(listOfColumnsInIndex.Rows.Count);
            int dictIndex = 0;
            int indexOrdinalPos;

            foreach (DataRow dr in listOfColumnsInIndex.Rows)
            {
                indexOrdinalPos = Convert.ToInt32(TorlaTra.Public.Utils.Field(dr, "ORDINAL_POSITION"));
                indexOrdinals[dictIndex++] = indexOrdinalPos;
                indexOrdinalPosToRow.Add(indexOrdinalPos, dr);
            }
            System.Array.Sort(indexOrdinals);
            
            DataRow row;

            foreach (int ordinalPos in indexOrdinals)
            {
                row = indexOrdinalPosToRow[ordinalPos];
                sortedTable.ImportRow(row);
            }

            return sortedTable;
        }

        /// <summary>
        /// Splits the text after "0x" on commas, skips empty pieces, trims spaces and parses each
        /// piece as base-16. For example "0A, ff,,1" gives {0x0A, 0xFF, 0x01}. A non-hex piece
        /// throws FormatException, and a value above FF throws OverflowException.
        /// </summary>
        private byte[] GetPasswordAsByteArray(string password)
        {
            string[] temp = password.Split(',');
            List<byte> byteArray = new List<byte>();

            byte val;
            foreach (string tempStr in temp)
            {
                if (!string.IsNullOrEmpty(tempStr))
                {
                    val = Convert.ToByte(tempStr.Trim(), 16);
                    byteArray.Add(val);
                }
            }
            return byteArray.ToArray();
        }

        public override bool IsFromClauseRequiredInDeleteStatement()
        {
            return true; // SQLite accepts only DELETE FROM
        }

        public override DbCommandBuilder GetCommandBuilder()
        {
            return new SQLiteCommandBuilder();
        }

        public override DbDataAdapter GetDbDataAdapter(IDbCommand selectCommand)
        {
            // The as cast yields null for a command that is not an SQLiteCommand, and that null is
            // passed on to the adapter.
            return new SQLiteDataAdapter(selectCommand as SQLiteCommand);
        }

        public override void SetIdentityInsertON(DbConnection conn, string tableName)
        {
            // Not Required for SQLite db. No need to do anything.
        }

        /// <summary>
        /// Returns the full connection string from the parameters, not the display form that
        /// GetConnection uses with a binary key.
        /// </summary>
        public override string GetConnectionString()
        {
            return cp.ConnectionString;
        }

        /// <summary>
        /// Returns the provider's shared factory instance instead of creating a new one.
        /// </summary>
        public override DbProviderFactory GetFactory()
        {
            return SQLiteFactory.Instance;
        }
    }
}
