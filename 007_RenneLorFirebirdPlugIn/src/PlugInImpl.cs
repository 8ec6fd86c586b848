/*
 * Adapts the host's plug-in contract to a Firebird database by forwarding most calls to one
 * FirebirdDbManager. That manager is built either from the connection dialog by
 * ValidateConnectionParamsControl or from stored parameters by EstablishConnection. Metadata, DDL,
 * query, row-editing, transaction and import calls all go through it, so one of those two methods
 * must succeed first. DecodeConnectionString turns a saved connection string back into
 * ConnectionParamsType fields and rebuilds both connection strings from them. Catalog, schema,
 * user and several database-administration operations are answered here with null, empty, false or
 * nothing, without touching the manager.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Data;
using System.Data.Common;

using FirebirdSql.Data.FirebirdClient;

using Solvofen.Shared;
using TorlaTra.Public;
using TorlaTra.Dialogs;


namespace RenneLorFirebirdPlugIn {
    /// <summary>
    /// Holds the only Firebird-specific state, the current manager, and otherwise delegates. Names,
    /// descriptions and the data-source type are fixed values, so they work even before a
    /// connection exists.
    /// </summary>
    public class PlugInImpl : BasePlugInImpl {

        /// <summary>
        /// Each key is matched case-insensitively as a prefix of a name=value pair in
        /// DecodeConnectionString. The value is taken from the character after the key plus one,
        /// which skips the '=' sign. A pair whose key matches none of these is ignored.
        /// </summary>
        private const string DATA_SOURCE = "data source";
        private const string PORT = "port number";
        private const string USERID = "user id";
        private const string PASSWORD = "password";
        private const string INITIAL_CATALOG = "initial catalog";
        private const string CHARACTER_SET = "character set";
        private const string POOLING = "pooling";

        /// <summary>
        /// Stays null until ValidateConnectionParamsControl or EstablishConnection succeeds. A
        /// later successful call replaces it, and a failed call leaves the previous manager in
        /// place.
        /// </summary>
        private FirebirdDbManager dbManager;
        /// <summary>
        /// Read-only access to the current manager for code in the same assembly. Every member that
        /// dereferences it throws NullReferenceException while no connection has been made.
        /// </summary>
        internal FirebirdDbManager DbManager {
            get {
                return dbManager;
            }
        }


        public PlugInImpl() : base() { }

        public override string GetName() {
            return "Firebird";
        }

        public override string GetDescription() {
            return "Firebird PlugIn for TorlaTra";
        }

        public override DataSourceEnumType GetDataSourceType() {
            return DataSourceEnumType.Firebird;
        }

        /// <summary>
        /// Capabilities come from the connected manager, so this cannot be asked before a
        /// connection exists.
        /// </summary>
        public override bool HasCapability(DataSourceCapability capability) {
            return this.DbManager.HasCapability(capability);
        }        

        public override string GetSQLParameterMarker() {
            return this.DbManager.GetSQLParameterMarker();
        }

        public override bool AppendSQLParameterPosition() {
            return this.DbManager.AppendSQLParameterPosition();
        }
        
        public override string GetSchemaSeparatorPrefix() {
            return this.DbManager.GetSchemaSeparatorPrefix();
        }

        public override string GetSchemaSeparatorSuffix() {
            return this.DbManager.GetSchemaSeparatorSuffix();
        }

        public override string GetColumnNamePrefix() {
            return DbManager.GetColumnNamePrefix();
        }

        public override string GetColumnNameSuffix() {
            return DbManager.GetColumnNameSuffix();
        }
        
        /// <summary>
        /// Creates a fresh control on every call, so no entered values carry over between dialogs.
        /// The same control must later be passed back to ValidateConnectionParamsControl.
        /// </summary>
        public override UserControl GetConnectionParamsControl() {
            return new CreateConnectionUserControl();
        }

        public override void ValidateConnectionParamsControl(UserControl userControl, out ErrorType error,
            out ConnectionParamsType connectionParams, out bool useableAsPublic) {

            // The cast throws InvalidCastException if the host passes a control other than the one
            // built by GetConnectionParamsControl.
            CreateConnectionUserControl cuc = (CreateConnectionUserControl)userControl;
            // The control validates its own fields and fills all three out parameters, which reach
            // the caller unchanged whether or not validation succeeds.
            FirebirdDbManager dbManager = cuc.Validate(out error, out connectionParams, out useableAsPublic);
            // On a validation error the previously connected manager, if any, is kept.
            if (error != null)
                return;

            this.dbManager = dbManager;
        }

        /// <summary>
        ///     Decodes the connection string to populate the ConnectionParms object.
        /// </summary>
        public override ConnectionParamsType DecodeConnectionString(string connectionString) {
            // Every field left unmatched below keeps whatever default the ConnectionParamsType
            // constructor gives it.
            ConnectionParamsType connectionParams = new ConnectionParamsType(DataSourceEnumType.Firebird);

            string[] stringSeparators = new string[] { ";" };
            // Empty segments, such as one after a trailing ';', are dropped. For example, "data
            // source=srv;port number=3050;" yields two pairs.
            string[] nameValuePairs = connectionString.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < nameValuePairs.Length; i++) {
                string nameValuePair = nameValuePairs[i];

                if (nameValuePair.StartsWith(DATA_SOURCE, StringComparison.CurrentCultureIgnoreCase)) {
                    // With "data source=srv", DATA_SOURCE.Length + 1 skips 12 characters and
                    // leaves "srv".
                    connectionParams.ServerName = nameValuePair.Substring(DATA_SOURCE.Length + 1);
                }
                else if (nameValuePair.StartsWith(PORT, StringComparison.CurrentCultureIgnoreCase)) {
                    connectionParams.ServerPort = nameValuePair.Substring(PORT.Length + 1);
                }
                else if (nameValuePair.StartsWith(INITIAL_CATALOG, StringComparison.CurrentCultureIgnoreCase)) {
                    // Quotes are stripped so that a quoted path such as "\"C:\\x.fdb\"" is stored
                    // as C:\x.fdb.
                    connectionParams.FilePath = nameValuePair.Substring(INITIAL_CATALOG.Length + 1);
                    connectionParams.FilePath = connectionParams.FilePath.Replace("\"", "");
                }
                else if (nameValuePair.StartsWith(USERID, StringComparison.CurrentCultureIgnoreCase)) {
                    connectionParams.LoginId = nameValuePair.Substring(USERID.Length + 1);
                }
                else if (nameValuePair.StartsWith(PASSWORD, StringComparison.CurrentCultureIgnoreCase)) {
                    // Splitting on ";" cuts a password that contains ";"; it is read again below
                    // from the whole string.
                    connectionParams.Password = nameValuePair.Substring(PASSWORD.Length + 1);
                }
                else if (nameValuePair.StartsWith(CHARACTER_SET, StringComparison.CurrentCultureIgnoreCase)) {
                }
                else if (nameValuePair.StartsWith(POOLING, StringComparison.CurrentCultureIgnoreCase)) {
                }
            }

            // A second, full parse with the standard builder reads quoted values correctly,
            // including a password that contains ';'.
            DbConnectionStringBuilder csb = new DbConnectionStringBuilder();
            // A string the builder cannot parse is ignored. The password then stays as the split
            // loop found it.
            try { csb.ConnectionString = connectionString; } catch (ArgumentException) { }
            object pwd;
            // Runs after the loop, so a password found by the builder overrides the one cut by
            // splitting.
            if (csb.TryGetValue(PASSWORD, out pwd)) {
                connectionParams.Password = Convert.ToString(pwd);
            }

            // Both strings are rebuilt from the decoded fields rather than copied from the input.
            // The non-display form is the one stored for opening connections, as
            // GetConnectionString requires.
            connectionParams.ConnectionString = GetConnectionString(connectionParams, false);
            connectionParams.ConnectionStringForDisplay = GetConnectionString(connectionParams, true);

            return connectionParams;
        }

        /// <summary>
        /// Connects from stored parameters without showing the dialog. The error detail is
        /// discarded, and the caller only sees false.
        /// </summary>
        public override bool EstablishConnection(ConnectionParamsType connectionParams) {
            ErrorType error = null;
            FirebirdDbManager dbManager = CreateConnectionUserControl.CreateDbManager(connectionParams, out error);
            if (error != null) {
                return false;
            }
            // Only reached when creation reported no error. On failure the earlier manager, if
            // any, remains current.
            this.dbManager = dbManager;
            return true;
        }

        /// <summary>
        /// Begins a transaction on the manager. It must be paired with CommitTransaction or
        /// RollbackTransaction, which both end it through the same EndTransaction call.
        /// </summary>
        public override void StartTransaction() {
            this.dbManager.StartTransaction();
        }

        /// <summary>
        /// true commits the open transaction, while RollbackTransaction passes false to the same
        /// method.
        /// </summary>
        public override void CommitTransaction() {
            this.dbManager.EndTransaction(true);
        }

        public override void RollbackTransaction() {
            this.dbManager.EndTransaction(false);
        }
 
        public override System.Data.Common.DbConnection GetConnection() {
            return this.DbManager.GetConnection();
        }

        public override string GetConnectionTitle() {
            // Title, GUID and display string come from the parameters the current manager was
            // built with, not from the last decoded string.
            return DbManager.ConnectionParams.Title;
        }

        public override string GetConnectionGuid() {
            return DbManager.ConnectionParams.ConnectionGuid;
        }

        public override string GetConnectionStringForDisplay() {
            return DbManager.ConnectionParams.ConnectionStringForDisplay;
        }

        public override DataTable GetCollection(CollectionIdEnumType collectionIdEnum) {
            return this.DbManager.GetCollection(collectionIdEnum);
        }

        public override DataTable GetMetaDataCollections() {
            return this.DbManager.GetMetaDataCollections();
        }

        public override DataTable GetRestrictions() {
            return this.DbManager.GetRestrictions();
        }

        public override DataTable GetDataSourceInformation() {
            return this.DbManager.GetDataSourceInformation();
        }

        public override DataTable GetDataTypes() {
            return this.DbManager.GetDataTypes();
        }

        public override List<DataTypeDOType> GetDataTypesEx() {
            return this.DbManager.GetDataTypesEx();
        }

        public override DataTable GetReservedWords() {
            return this.DbManager.GetReservedWords();
        }
                
        /// <summary>
        /// No catalog or schema list is exposed. These four methods return null, so callers must
        /// handle a null result.
        /// </summary>
        public override DataTable GetCatalogs() {
            return null;
        }

        public override DataTable GetSchemas(string catalog) {
            return null;
        }
        
        public override string[] GetCatalogNames() {
            return null;
        }

        public override string[] GetSchemaNames(string sourceCatalog) {
            return null;
        }
        
        public override DataTable GetTables(string catalog, string schema) {
            return this.DbManager.GetTables(catalog, schema, null);
        }

        public override ListOfTablesDOType[] GetTablesEx(string catalog, string schema, bool fillColumnDetails = true, 
                bool fillRowCounts = true, bool getTableComments = true, string tableName = null) {
            return this.DbManager.GetTablesEx(catalog, schema, fillColumnDetails, fillRowCounts, getTableComments, tableName);
        }

        public override DataTable GetTableColumns(string catalog, string schema, string tableName) {
            return this.DbManager.GetTableColumns(catalog, schema, tableName, null);
        }

        public override List<ListOfColumnsDOType> GetTableColumnsEx(string catalog, string schema, string tableName,
                string columnNamePattern = null, bool populateOnlyColumnNames = false) {
            return this.DbManager.GetTableColumnsEx(catalog, schema, tableName, columnNamePattern, populateOnlyColumnNames);
        }

        public override IndexDO GetPrimaryKeys(string catalog, string schema, string tableName) {
            return this.DbManager.GetPrimaryKeys(catalog, schema, tableName);
        }

        public override DataTable GetIndexes(string catalog, string schema, string tableName) {
            return this.DbManager.GetIndexes(catalog, schema, tableName, null);
        }

        public override List<IndexDO> GetIndexesEx(string catalog, string schema, string tableName) {
            return this.DbManager.GetIndexesEx(catalog, schema, tableName, null);
        }

        public override DataTable GetViews(string catalog, string schema, string viewName = null) {
            return this.DbManager.GetViews(catalog, schema, viewName);
        }

        public override List<ViewDOType> GetViewsEx(string catalog, string schema, string viewName = null) {
            return this.DbManager.GetViewsEx(catalog, schema, viewName);
        }

        public override void CreateView(ViewDOType viewDO) {
            this.DbManager.CreateView(viewDO);
        }

        public override void DropView(ViewDOType viewDO) {
            this.DbManager.DropView(viewDO);
        }

        public override void EditView(ViewDOType viewDO) {
            this.DbManager.EditView(viewDO);
        }

        public override void RenameView(ViewDOType viewDO, string newName) {
            this.DbManager.RenameView(viewDO, newName);
        }

        public override DataTable GetViewColumns(string catalog, string schema, string viewName) {
            return this.DbManager.GetViewColumns(catalog, schema, viewName, null);
        }

        public override DataTable GetStoredProcedures(string catalog, string schema) {
            return this.DbManager.GetStoredProcedures(catalog, schema);
        }

        public override DataTable GetTriggers(string catalog, string schema) {
            return this.DbManager.GetTriggers(catalog, schema);
        }

        /// <summary>
        /// No user list is produced and null is returned.
        /// </summary>
        public override DataTable GetUsers(string catalog, string schema) {
            return null;
        }

        /// <summary>
        /// Database and schema creation return an empty string rather than SQL. Drop, rename,
        /// attach and detach below return false without doing anything.
        /// </summary>
        public override string CreateDatabase() {
            return string.Empty;
        }

        public override string CreateSchema() {
            return string.Empty;
        }

        public override bool DropDatabase(string catalog) {
            return false;
        }

        public override bool RenameDatabase(string oldName, string newName) {
            return false;
        }

        /// <summary>
        /// Uses the field directly, so it behaves like the other delegating calls and needs a
        /// connection first.
        /// </summary>
        public override void BackupDatabase(string databaseName) {
            this.dbManager.BackupDatabase(databaseName);
        }

        /// <summary>
        /// Restore, password change, repair, shrink and user creation are no-ops here.
        /// </summary>
        public override void RestoreDatabase(string databaseName) {
        }

        public override bool AttachDatabase() {
            return false;
        }

        public override bool DetachDatabase(string databaseName) {
            return false;
        }

        public override void ChangeDatabasePassword() {
        }

        public override void RepairDatabase() {

        }

        public override void ShrinkDatabase(string databaseName) {
                        
        }

        public override void CreateDatabaseUser() {

        }

        public override void TruncateAllTables(string catalog, string schema) {
            this.DbManager.TruncateAllTables(catalog, schema);
        }

        public override void DropAllTables(string catalog, string schema) {
            this.DbManager.DropAllTables(catalog, schema);
        }

        public override bool DoesTableExist(string catalog, string schema, string tableName) {
            return this.DbManager.DoesTableExist(catalog, schema, tableName);
        }

        /// <summary>
        /// Generates the CREATE TABLE text, executes it, and returns the same text. If execution
        /// throws, nothing is returned and the caller gets the exception.
        /// </summary>
        public override string CreateTable(TableDefinitionType tableDefinition) {
            string sql = this.DbManager.GenerateCreateTableSQL(tableDefinition);
            this.DbManager.ExecuteSQL(sql);
            return sql;
        }

        public override string GenerateCreateTableSQL(TableDefinitionType tableDef) {
            return this.DbManager.GenerateCreateTableSQL(tableDef);
        }

        public override void EditTable(TableDefinitionType tableDef) {
            this.DbManager.EditTable(tableDef);
        }

        public override TableDefinitionType GetTableDefinition(string catalog, string schema, string tableName) {
            return this.DbManager.GetTableDefinition(catalog, schema, tableName);
        }

        /// <summary>
        /// This function doesn't return Full SQL i.e. doesn't contain 'create index' or any other prefix
        /// </summary>
        public override string GetCreateIndexSQL(IndexDO indexDO) {            
            return this.DbManager.GetCreateIndexSQL(indexDO, true);
        }

        /// <summary>
        /// Table renaming is not attempted. The method always reports false and leaves the database
        /// unchanged.
        /// </summary>
        public override bool RenameTable(string catalog, string schema, string oldTableName, string newTableName) {
            return false;
        }

        public override void TruncateTable(string catalog, string schema, string tableName) {
            this.DbManager.TruncateTable(catalog, schema, tableName);
        }

        public override  bool DropTable(string catalog, string schema, string tableName) {
            return this.DbManager.DropTable(catalog, schema, tableName);
        }

        public override List<ListOfColumnsDOType> GetTablesByColumnName(string catalog, string schema, string searchString, 
                bool searchContaining, bool isExact) {
            return this.DbManager.GetTablesByColumnName(catalog, schema, searchString, searchContaining, isExact);
        }

        public override SolvofenDataTable ExecuteQuery(QueryData qd) {
            return this.DbManager.ExecuteQuery(qd);
        }

        public override int ExecuteSQL(string sqlStmt) {
            return this.DbManager.ExecuteSQL(sqlStmt);            
        }

        public override SolvofenDataTable ExecuteSQL(SQLStatementType sqlStatement) {
            return this.DbManager.ExecuteSQL(sqlStatement);
        }

        public override SolvofenDataTable ExecuteSelectSQL(string qryText, object[] parameterValues) {
            return this.DbManager.ExecuteSelectSQL(qryText, parameterValues);
        }

        public override string GetFullyQualifiedCatalogName(string catalog, string schema) {
            return DbManager.GetFullyQualifiedCatalogName(null, null);
        }

        public override string GetFullyQualifiedTableName(string catalog, string schema, string tableName) {
            return DbManager.GetFullyQualifiedTableName(catalog, schema, tableName);
        }

        /// <summary>
        /// Setting the current catalog or schema has no effect, matching the null catalog and
        /// schema lists above.
        /// </summary>
        public override void SetCurrentCatalogName(string catalog) {
        }

        public override void SetCurrentSchemaName(string schema) {
        }

        /// <summary>
        /// The reader is opened on the connection supplied by the caller, not necessarily the
        /// manager's own connection.
        /// </summary>
        public override DbDataReader GetReader(string selectSQL, DbConnection connection) {
            return this.DbManager.GetReader(selectSQL, connection, null);
        }

        #region IMPORT TABLE SECTION

        /// <summary>
        /// Copies rows from any reader into the named table. commitSize, the error threshold, the
        /// status object and the progress dialog are all handed to the manager unchanged.
        /// </summary>
        public override void ImportData(string catalog, string schema, string tableName, 
                DbDataReader reader, int commitSize, int tableCopyErrorThreshold, DbCopyStatus dbCopyStatus, ProgressDLG progressForm) {
            this.DbManager.ImportData(catalog, schema, tableName, reader, commitSize, tableCopyErrorThreshold, dbCopyStatus, progressForm);
        }
        #endregion 
        // SQL

        public override string GetSQLPrototype(SQLType sqlType, string catalog, string schema, string tableName) {
            return this.DbManager.GetSQLPrototype(sqlType, catalog, schema, tableName);
        }

        public override string GetSelectSQL(string catalog, string schema, string tableName, string[] whereColumns) {
            return this.DbManager.GetSelectSQL(catalog, schema, tableName, whereColumns);
        }

        public override string[] GetTableSegments(string tableNameUsed) {
            return this.DbManager.GetTableSegments(tableNameUsed);
        }
        
        public override void UpdateRowInTable(string catalog, string schema, string tableName, DataRow dataRow, object[] originalValues) {
            this.DbManager.UpdateRowInTable(catalog, schema, tableName, dataRow, originalValues);
        }

        public override void DeleteRowFromTable(string catalog, string schema, string tableName, DataRow dataRow) {
            this.DbManager.DeleteRowFromTable(catalog, schema, tableName, dataRow);
        }

        public override void AddRowToTable(string catalog, string schema, string tableName, DataRow dataRow) {
            this.DbManager.AddRowToTable(catalog, schema, tableName, dataRow);
        }
        
        /// <summary>
        /// Uses Firebird's FIRST clause. For example, fqtn "T" and 100 give "SELECT FIRST 100 *
        /// FROM T". fqtn is concatenated exactly as given, so it must already be a valid,
        /// quoted-as-needed table name.
        /// </summary>
        public override string GetSelectSQLForMaxRows(string fqtn, long maxRecsToReturn) {
            return "SELECT FIRST " + maxRecsToReturn + " * FROM " + fqtn;
        }
        
        #region MISC FUNCTIONS

        /// <summary>
        /// returns the connection string which is used to open a db connection
        /// If you have customized the name-values pairs (for example when storing extra tags such as title)
        /// this function will get it into a usable format
        /// This function should only be used wth a 'false' value for the 'forDIsplay' argument and stored in 
        /// the connectionString member object
        /// </summary>
        internal static string GetConnectionString(ConnectionParamsType cp, bool forDisplay = true) {
            return FirebirdDbManager.GetConnectionString(cp, forDisplay);
        }        
        #endregion
    }
}
