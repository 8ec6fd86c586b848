/*
 * Connects TorlaTra to SQLite files. Almost every override forwards to one SQLiteDbManager held in
 * dbManager; the rest return null, false or an empty string, or do nothing. A manager is set in
 * one of two ways. The host can show the control from GetConnectionParamsControl and pass it back
 * to ValidateConnectionParamsControl. It can also rebuild saved parameters with
 * DecodeConnectionString and pass them to EstablishConnection. Either way the manager is first
 * tested by opening and closing a connection, and a failed attempt keeps the manager already held.
 * Every member that goes through DbManager or dbManager needs a manager set first.
 * GetConnectionString writes both the full and the display connection strings, and
 * DecodeConnectionString reads them back.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Controls;
using System.Data;
using System.Data.Common;
using TorlaTra.Dialogs;
using TorlaTra.Public;
using Solvofen.Shared;

namespace RenneLorSQLitePlugIn
{
    /// <summary>
    /// Implementation of plugin.
    /// </summary>
    public class PlugInImpl : BasePlugInImpl
    {
        /// <summary>
        /// The manager behind the forwarding members. It is null until
        /// ValidateConnectionParamsControl or EstablishConnection succeeds, and each later success
        /// replaces it, so forwarded calls act on the most recently validated or established
        /// connection.
        /// </summary>
        private SQLiteDbManager dbManager;

        // connection string parameter names
        const string DATA_SOURCE = "Data Source";
        /// <summary>
        /// Path and Pwd are only read by DecodeConnectionString, as other spellings of the path and
        /// password keys; GetConnectionString writes only Data Source and Password.
        /// </summary>
        const string PATH = "Path";
        const string PWD = "Pwd";
        const string PASSWORD = "Password";

        /// <summary>
        /// Returns the field as it stands, so it is null until a connection has been set.
        /// </summary>
        internal SQLiteDbManager DbManager
        {
            get { return dbManager; }
        }

        #region "Basic  setup"

        public override string GetName ()
        {
            return "SQLite";
        }

        public override string GetDescription ()
        {
            return "SQLite PlugIn for TorlaTra";
        }

        /// <summary>
        /// Matches the SQLite value given to every ConnectionParamsType created in this plugin,
        /// both here and in the connection control.
        /// </summary>
        public override DataSourceEnumType GetDataSourceType ()
        {
            return DataSourceEnumType.SQLite;
        }

        /// <summary>
        /// Capabilities and the SQL syntax details below come from the current manager, so they
        /// also need a connection set first.
        /// </summary>
        public override bool HasCapability (DataSourceCapability capability)
        {
            return DbManager.HasCapability (capability);
        }

        public override string GetSQLParameterMarker ()
        {
            return DbManager.GetSQLParameterMarker ();
        }

        public override bool AppendSQLParameterPosition ()
        {
            return DbManager.AppendSQLParameterPosition ();
        }

        public override string GetSchemaSeparatorPrefix ()
        {
            return DbManager.GetSchemaSeparatorPrefix ();
        }

        public override string GetSchemaSeparatorSuffix ()
        {
            return DbManager.GetSchemaSeparatorSuffix ();
        }

        public override string GetColumnNamePrefix ()
        {
            return DbManager.GetColumnNamePrefix ();
        }

        public override string GetColumnNameSuffix ()
        {
            return DbManager.GetColumnNameSuffix ();
        }
        #endregion

        #region "User control"

        /// <summary>
        /// A new control is made on each call; ValidateConnectionParamsControl expects this same
        /// type back and casts to it.
        /// </summary>
        public override UserControl GetConnectionParamsControl ()
        {
            return new CreateConnectionUserControl();
        }

        public override void ValidateConnectionParamsControl (
            UserControl userControl,
            out ErrorType error,
            out ConnectionParamsType connectionParams,
            out bool useableAsPublic)
        {
            // The direct cast throws InvalidCastException for a control of any other type.
            CreateConnectionUserControl UserControl =
                (CreateConnectionUserControl) userControl;
            SQLiteDbManager db =
                UserControl.Validate (out error, out connectionParams, out useableAsPublic);
            // On failure Validate has already set error and left connectionParams null; returning
            // here keeps the previous manager.
            if (error != null)
                return;

            // Only a manager whose test connection succeeded replaces the current one.
            dbManager = db;
        }
        #endregion

        #region "Database connection, version, features"
        public override ConnectionParamsType DecodeConnectionString (string connectionString)
        {
            // Works in two passes. A split on ';' finds the path and the password, then a
            // DbConnectionStringBuilder pass supplies a password that overrides the first one when
            // it finds one.
            ConnectionParamsType cp = new ConnectionParamsType (DataSourceEnumType.SQLite);
            // Empty entries from a trailing ';' are dropped. For "Data Source=C:\x.db;Password=p;"
            // the entries are "Data Source=C:\x.db" and "Password=p".
            string[] splitList =
                connectionString.Split (new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string str in splitList)
            {
                // Prefix tests ignore case, and Length+1 skips the key plus one character, so '='
                // must follow the key directly: "path=C:\x.db" gives "C:\x.db".
                if (str.StartsWith (PATH, StringComparison.CurrentCultureIgnoreCase))
                {
                    cp.FilePath = str.Substring(PATH.Length+1);
                }
                else if (str.StartsWith(DATA_SOURCE, StringComparison.CurrentCultureIgnoreCase))
                {
                    cp.FilePath = str.Substring(DATA_SOURCE.Length + 1);
                }
                else if (str.StartsWith(PWD, StringComparison.CurrentCultureIgnoreCase))
                {
                    cp.Password = str.Substring(PWD.Length+1);
                }
                else
                {
                    // An entry that starts with none of the keys is searched for "Password"
                    // anywhere in it, with a case-sensitive match. The value starts one character
                    // after that key, so "Password=p" gives "p".
                    int n = str.IndexOf(PASSWORD);
                    if (n >= 0)
                        cp.Password = str.Substring(n + PASSWORD.Length + 1);
                }
            }

            // The builder parses quoted values, so a password written quoted, or one holding ';',
            // comes back as its plain text here.
            DbConnectionStringBuilder csb = new DbConnectionStringBuilder ();
            // If the builder cannot parse the string it throws ArgumentException; that is ignored,
            // and the values from the split pass stand.
            try { csb.ConnectionString = connectionString; } catch (ArgumentException) { }
            object pwd;
            // Password is tried before Pwd. The builder's keys ignore case, so "PASSWORD=..."
            // matches as well.
            if (csb.TryGetValue (PASSWORD, out pwd) || csb.TryGetValue (PWD, out pwd))
            {
                cp.Password = Convert.ToString (pwd);
            }

            // Both strings are rebuilt from the parsed fields, not copied from the input. Any
            // other keys are dropped, and the path key is always written back as Data Source.
            cp.ConnectionString = PlugInImpl.GetConnectionString(cp, false);
            cp.ConnectionStringForDisplay = PlugInImpl.GetConnectionString(cp);

            return cp;
        }

        public override bool EstablishConnection (ConnectionParamsType connectionParams)
        {
            ErrorType error = null;
            // Uses the connection control's static check, so a stored connection is tested the
            // same way as one entered in the dialog.
            SQLiteDbManager dbMgr = CreateConnectionUserControl.CreateDbManager (
                connectionParams, out error);

            // On failure only false reaches the caller; the error text is not returned, and the
            // current manager is kept.
            if (error != null)
                return false;

            dbManager = dbMgr;
            return true;
        }

        /// <summary>
        /// The transaction calls use the field directly, so they act on whichever manager was set
        /// last.
        /// </summary>
        public override void StartTransaction ()
        {
            dbManager.StartTransaction ();
        }

        public override void CommitTransaction ()
        {
            // Commit passes true and Rollback passes false to the same EndTransaction call.
            dbManager.EndTransaction (true);
        }

        public override void RollbackTransaction ()
        {
            dbManager.EndTransaction (false);
        }

        public override DbConnection GetConnection ()
        {
            return DbManager.GetConnection ();
        }

        public override String GetConnectionTitle ()
        {
            // Title, guid and display string are read from the ConnectionParams of the current
            // manager.
            return DbManager.ConnectionParams.Title;
        }

        public override string GetConnectionGuid ()
        {
            return DbManager.ConnectionParams.ConnectionGuid;
        }

        public override string GetConnectionStringForDisplay ()
        {
            return DbManager.ConnectionParams.ConnectionStringForDisplay;
        }

        public override DataTable GetCollection (CollectionIdEnumType collectionIdEnum)
        {
            return DbManager.GetCollection (collectionIdEnum);
        }

        public override DataTable GetMetaDataCollections ()
        {
            return DbManager.GetMetaDataCollections ();
        }

        public override DataTable GetRestrictions ()
        {
            return DbManager.GetRestrictions ();
        }

        public override DataTable GetDataSourceInformation ()
        {
            return DbManager.GetDataSourceInformation ();
        }

        public override DataTable GetDataTypes ()
        {
            return DbManager.GetDataTypes ();
        }

        public override List<DataTypeDOType> GetDataTypesEx ()
        {
            return DbManager.GetDataTypesEx ();
        }

        public override DataTable GetReservedWords ()
        {
            return DbManager.GetReservedWords ();
        }
        #endregion

        #region "Adiminstration"

        /// <summary>
        /// Catalogs are read from the Catalogs collection rather than from a dedicated call.
        /// </summary>
        public override DataTable GetCatalogs ()
        {
            return DbManager.GetCollection (CollectionIdEnumType.Catalogs);
        }

        public override DataTable GetSchemas (string catalog)
        {
            // No schemas are listed for this data source: both schema methods return null, and
            // CreateSchema returns an empty string.
            return null;
        }

        /// <summary>
        /// The names are the CATALOG_NAME column of the Catalogs collection.
        /// </summary>
        public override string[] GetCatalogNames ()
        {
            // When GetCatalogs returns null, null is passed on, not an empty array.
            DataTable schemaTable = GetCatalogs ();
            if (schemaTable == null)
                return null;

            // The array is sized to the row count and filled in row order, one name per row.
            string[] catalogs = new string[schemaTable.Rows.Count];
            int counter = 0;
            foreach (DataRow dr in schemaTable.Rows)
                catalogs[counter++] = Convert.ToString (Utils.Field (dr, "CATALOG_NAME"));
            return catalogs;
        }

        public override string[] GetSchemaNames (string sourceCatalog)
        {
            return null;
        }

        public override DataTable GetTables (string catalog, string schema)
        {
            return DbManager.GetTables (catalog, schema, null);
        }

        public override ListOfTablesDOType [] GetTablesEx (
            string catalog,
            string schema,
            bool fillColumnDetails = true,
            bool fillRowCounts = true,
            bool getTableComments = true,
            string tableName = null)
        {
            // The flags and the optional table name are passed through unchanged, defaults
            // included.
            return DbManager.GetTablesEx (catalog, schema, fillColumnDetails,
                                          fillRowCounts, getTableComments,tableName);
        }

        public override DataTable GetTableColumns (
            string catalog,
            string schema,
            string tableName)
        {
            return DbManager.GetTableColumns (catalog, schema, tableName);
        }

        public override List<ListOfColumnsDOType> GetTableColumnsEx (
            string catalog,
            string schema,
            string tableName,
            string columnNamePattern = null,
            bool populateOnlyColumnNames = false)
        {
            return DbManager.GetTableColumnsEx (catalog, schema, tableName,
                columnNamePattern, populateOnlyColumnNames);
        }

        public override IndexDO
            GetPrimaryKeys (string catalog, string schema, string tableName)
        {
            return DbManager.GetPrimaryKeys (catalog, schema, tableName);
        }

        public override DataTable GetIndexes (
            string catalog,
            string schema,
            string tableName)
        {
            return DbManager.GetIndexes (catalog, schema, tableName);
        }

        public override List<IndexDO> GetIndexesEx (
            string catalog,
            string schema,
            string tableName)
        {
            return DbManager.GetIndexesEx (catalog, schema, tableName);
        }

        public override DataTable GetViews (
            string catalog,
            string schema,
            string viewName = null)
        {
            return DbManager.GetViews (catalog, schema, viewName);
        }

        public override List<ViewDOType> GetViewsEx (
            string catalog,
            string schema,
            string viewName = null)
        {
            return DbManager.GetViewsEx (catalog, schema, viewName);
        }

        public override void CreateView (ViewDOType viewDO)
        {
            DbManager.CreateView (viewDO);
        }

        public override void DropView (ViewDOType viewDO)
        {
            DbManager.DropView (viewDO);
        }

        public override void EditView (ViewDOType viewDO)
        {
            DbManager.EditView (viewDO);
        }

        public override void RenameView (ViewDOType viewDO, string newName)
        {
            DbManager.RenameView (viewDO, newName);
        }

        public override DataTable GetViewColumns (
            string catalog,
            string schema,
            string viewName)
        {
            return DbManager.GetViewColumns (catalog, schema, viewName, null);
        }

        public override DataTable GetStoredProcedures (string catalog, string schema)
        {
            return DbManager.GetStoredProcedures (catalog, schema);
        }

        public override DataTable GetTriggers (string catalog, string schema)
        {
            return DbManager.GetTriggers (catalog, schema);
        }

        public override DataTable GetUsers (string catalog, string schema)
        {
            // No users are listed for this data source; the result is null.
            return null;
        }

        public override string CreateDatabase ()
        {
            return DbManager.CreateDatabase ();
        }

        public override string CreateSchema ()
        {
            return String.Empty;
        }

        public override bool DropDatabase (string catalog)
        {
            return DbManager.DropDatabase (catalog);
        }

        /// <summary>
        /// Shrink, user creation, backup, restore, password change and repair have empty bodies
        /// here, and Attach and Detach return false.
        /// </summary>
        public override void ShrinkDatabase (string databaseName)
        {
        }

        public override void CreateDatabaseUser ()
        {
        }

        public override bool RenameDatabase (string oldName, string newName)
        {
            return DbManager.RenameDatabase (oldName, newName);
        }

        public override void BackupDatabase (string databaseName)
        {
        }

        public override void RestoreDatabase (string databaseName)
        {
        }

        public override bool AttachDatabase ()
        {
            return false;
        }

        public override bool DetachDatabase (string databaseName)
        {
            return false;
        }

        public override void ChangeDatabasePassword ()
        {
        }

        public override void RepairDatabase ()
        {
        }
        #endregion

        #region "Table functions"

        /// <summary>
        /// The bulk table actions and the table methods below forward their catalog, schema and
        /// names as given.
        /// </summary>
        public override void TruncateAllTables (string catalog, string schema)
        {
            DbManager.TruncateAllTables (catalog, schema);
        }

        public override void DropAllTables (string catalog, string schema)
        {
            DbManager.DropAllTables (catalog, schema);
        }

        public override bool DoesTableExist (
            string catalog,
            string schema,
            string tableName)
        {
            return DbManager.DoesTableExist (catalog, schema, tableName);
        }

        public override string CreateTable (TableDefinitionType tableDef)
        {
            return DbManager.CreateTable (tableDef);
        }
        public override string GenerateCreateTableSQL(TableDefinitionType tableDef)
        {
            return DbManager.GenerateCreateTableSQL(tableDef);
        }
        public override void EditTable (TableDefinitionType tableDef)
        {
            DbManager.EditTable (tableDef);
        }

        public override TableDefinitionType GetTableDefinition(
            string catalog,
            string schema,
            string tableName)
        {
            return DbManager.GetTableDefinition (catalog, schema, tableName);
        }

        public override string GetCreateIndexSQL (IndexDO indexDO)
        {
            return DbManager.GetCreateIndexSQL (indexDO, true);
        }

        public override bool RenameTable (
            string catalog,
            string schema,
            string oldTableName,
            string newTableName)
        {
            return DbManager.RenameTable (catalog, schema, oldTableName, newTableName);
        }

        public override
            void TruncateTable (string catalog, string schema, string tableName)
        {
            DbManager.TruncateTable (catalog, schema, tableName);
        }

        public override bool DropTable (string catalog, string schema, string tableName)
        {
            return DbManager.DropTable (catalog, schema, tableName);
        }

        public override List<ListOfColumnsDOType>
            GetTablesByColumnName (
                string catalog,
                string schema,
                string searchString,
                bool searchContaining,
                bool isExact)
        {
            return DbManager.GetTablesByColumnName (
                catalog, schema, searchString, searchContaining,isExact);
        }
        #endregion

        #region "QUERY OPERATION"
        public override SolvofenDataTable ExecuteQuery (QueryData qd)
        {
            // ExecuteQuery, both ExecuteSQL overloads and ExecuteSelectSQL each forward to the
            // manager's method of the same name and arguments.
            return DbManager.ExecuteQuery (qd);
        }

        /// <summary>
        /// Executes any SQL with no parameters and no return rows.
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public override int ExecuteSQL (String sql)
        {
            return DbManager.ExecuteSQL (sql);
        }

        public override SolvofenDataTable ExecuteSQL (SQLStatementType sqlStatement)
        {
            return DbManager.ExecuteSQL (sqlStatement);
        }

        public override SolvofenDataTable ExecuteSelectSQL (
            String qryText,
            object[] parameterValues)
        {
            return DbManager.ExecuteSelectSQL (qryText, parameterValues);
        }
        #endregion

        #region "Import-export support"

        #region Import Export Tables

        public override String GetFullyQualifiedCatalogName (String catalog, string schema)
        {
            return DbManager.GetFullyQualifiedCatalogName(catalog, schema);
        }

        public override String GetFullyQualifiedTableName (String catalog, string schema, String tableName)
        {
            return DbManager.GetFullyQualifiedTableName(catalog, schema, tableName);
        }

        public override void SetCurrentCatalogName (string catalog)
        {
            DbManager.SetCurrentCatalogName (catalog);
        }

        public override void SetCurrentSchemaName (String schema)
        {
            DbManager.SetCurrentSchemaName (schema);
        }

        public override
            DbDataReader GetReader (string selectSQL, DbConnection connection)
        {
            return DbManager.GetReader (selectSQL, connection, null);
        }


        public override void
            ImportData (
                string tarCatalog,
                string tarSchema,
                string srcTableName,
                DbDataReader reader,
                int commitSize,
                int tableCopyErrorThreshold,
                DbCopyStatus dbCopyStatus,
                ProgressDLG progressForm)
        {
            // The caller's DbCopyStatus, which holds the outcome of copying one table, goes to the
            // manager together with the commit size, the error threshold and the progress dialog.
            DbManager.ImportData (tarCatalog, tarSchema, srcTableName, reader, commitSize,
                                  tableCopyErrorThreshold, dbCopyStatus, progressForm);
        }

        public override String
            GetSQLPrototype (
                SQLType sqlType,
                string catalog,
                string schema,
                string tableName)
        {
            return DbManager.GetSQLPrototype (sqlType, catalog,schema, tableName);
        }

        public override string
            GetSelectSQL (
                string catalog,
                string schema,
                string tableName,
                string[] whereColumns)
        {
            return DbManager.GetSelectSQL (
                catalog, schema, tableName, whereColumns);
        }

        public override string[] GetTableSegments (string tableNameUsed)
        {
            return DbManager.GetTableSegments (tableNameUsed);
        }

        #endregion

        #region "Table data"

        /// <summary>
        /// Updates a row in the table with data in the row.  Call this
        /// method after a row is editted from the Query Window, Export Table
        /// Window or Edit Row Window.
        /// </summary>
        /// <param name="tableName">The database table name in which row is to be updated</param>
        /// <param name="dataRow">The row being updated with a new data</param>
        /// <param name="originalValues">The original value of the row before edit</param>
        public override void
            UpdateRowInTable (string catalog, string schema, String tableName, DataRow dataRow, object[] originalValues)
        {
            // Catalog and schema are passed first, ahead of the table name and the row values.
            DbManager.UpdateRowInTable (catalog,schema, tableName, dataRow,originalValues);
        }

        /// <summary>
        /// Deletes the specific row from the table.  Call this method
        /// after a row is deleted from the Query Window, Export Table
        /// Window or Edit Row Window.
        /// </summary>
        /// <param name="tableName">The database table name in which row is to be deleted</param>
        /// <param name="dataRow">The row being deleted</param>
        public override void
            DeleteRowFromTable (string catalog, string schema, String tableName, DataRow dataRow)
        {
            DbManager.DeleteRowFromTable (catalog, schema, tableName, dataRow);
        }

        /// <summary>
        /// Adds the specific row to the table.  Call this method
        /// after a row is added from the Query Window, Export Table
        /// Window or Edit Row Window.
        /// </summary>
        /// <param name="tableName">The database table name in which row is to be added</param>
        /// <param name="dataRow">The row being added</param>
        public override void
            AddRowToTable (string catalog, string schema, string tableName, DataRow dataRow)
        {
            DbManager.AddRowToTable (catalog, schema, tableName, dataRow);
        }
        #endregion
        #endregion

        /// <summary>
        /// forDisplay defaults to true, so a call without the flag leaves the password out. With
        /// FilePath "C:\x.db" and Password "p", display gives "Data Source=C:\x.db;" and the full
        /// form gives "Data Source=C:\x.db;Password=p;". A null or empty password adds no Password
        /// entry. The path is written as it is; the password is quoted when its value needs it.
        /// </summary>
        internal static string GetConnectionString (ConnectionParamsType cp, bool forDisplay = true)
        {
            StringBuilder sb = new StringBuilder ();
            // Data Source always comes first, so the display form is a prefix of the full form.
            sb.Append (DATA_SOURCE + "=" + cp.FilePath + ";");

            // This early return is the only thing keeping the password out of the display string.
            if (forDisplay)
                return sb.ToString ();

            if (!String.IsNullOrEmpty (cp.Password))
            {
                // AppendKeyValuePair adds no separator here because the builder already ends in
                // ';'. It quotes the value when needed, for example a password containing ';'.
                DbConnectionStringBuilder.AppendKeyValuePair (sb, PASSWORD, cp.Password);
                // The trailing ';' matches the Data Source entry and gives the full form shown in
                // the summary.
                sb.Append (";");
            }

            return sb.ToString ();
        }
    }
}
