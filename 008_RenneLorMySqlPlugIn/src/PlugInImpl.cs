/*
 * Connects the host's plug-in base class to MySQL. A connection is set up either by validating the
 * user control from GetConnectionParamsControl or by EstablishConnection from saved parameters.
 * Both paths store a MySqlServerDbManager in DbManager, and most other members simply forward to
 * it, so DbManager must be set before they are called. DecodeConnectionString turns connection
 * text into a ConnectionParamsType, and GetConnectionString rebuilds text from it in a full form
 * and a display form. A few operations return fixed values or do nothing, and PlugInHelper holds a
 * toolbar hook and an assembly-path helper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Solvofen.Shared;
using TorlaTra.Public;
using System.Text;

namespace RenneLorMySqlPlugIn
{
    #region UIConstants

    internal class UIConstants
    {
    }

    #endregion UIConstants

    public class PlugInImpl : BasePlugInImpl
    {
        /// <summary>
        /// These key names are used in two ways: DecodeConnectionString compares them
        /// case-insensitively as prefixes of each pair, and GetConnectionString writes them out.
        /// Changing one affects both reading and writing.
        /// </summary>
        private const string SERVER = "Server";
        private const string PORT = "Port";
        private const string USERID = "User Id";
        private const string PASSWORD = "Password";
        private const string DATABASE = "Database";

        /// <summary>
        /// These alternate spellings are only recognized when reading a connection string.
        /// GetConnectionString never writes them, so a decoded-then-rebuilt string always uses the
        /// longer names.
        /// </summary>
        private const string USER_ID = "UserId";
        private const string PWD = "Pwd";

        /// <summary>
        /// Created once in the constructor and bound to this instance. It is used only to pass
        /// toolbar requests through.
        /// </summary>
        private PlugInHelper plugInHelper;

        /// <summary>
        /// Holds the live MySQL manager. It stays null until ValidateConnectionParamsControl or
        /// EstablishConnection succeeds, and every forwarding member dereferences it without a
        /// check. A failed attempt leaves any earlier manager in place.
        /// </summary>
        internal MySqlServerDbManager DbManager { get; set; }

        public PlugInImpl()
            : base()
        {
            this.plugInHelper = new PlugInHelper(this);
        }

        /* ====================================================================================================================================================== */

        #region BasePlugInImpl Methods

        #region Export and Property Areas

        public override string GetName()
        {
            return "MySQL";
        }

        public override string GetDescription()
        {
            return "MySQL PlugIn for TorlaTra";
        }

        public override DataSourceEnumType GetDataSourceType()
        {
            return DataSourceEnumType.MySql;
        }

        /// <summary>
        /// Capability answers come from the current manager, so they reflect the connection that is
        /// set up, not fixed plug-in values.
        /// </summary>
        public override bool HasCapability(DataSourceCapability capability)
        {
            return this.DbManager.HasCapability(capability);
        }

        public override string GetSQLParameterMarker()
        {
            return this.DbManager.GetSQLParameterMarker();
        }

        public override bool AppendSQLParameterPosition()
        {
            return this.DbManager.AppendSQLParameterPosition();
        }

        public override string GetSchemaSeparatorPrefix()
        {
            return this.DbManager.GetSchemaSeparatorPrefix();
        }

        public override string GetSchemaSeparatorSuffix()
        {
            return this.DbManager.GetSchemaSeparatorSuffix();
        }

        public override string GetColumnNamePrefix()
        {
            return this.DbManager.GetColumnNamePrefix();
        }

        public override string GetColumnNameSuffix()
        {
            return this.DbManager.GetColumnNameSuffix();
        }

        /// <summary>
        /// A fresh control is returned on each call. ValidateConnectionParamsControl casts its
        /// argument back to this same type, so the host must pass back the instance it received
        /// here.
        /// </summary>
        public override UserControl GetConnectionParamsControl()
        {
            return new CreateConnectionUserControl();
        }

        public override void ValidateConnectionParamsControl(UserControl userControl, out ErrorType error, out ConnectionParamsType connectionParams, out bool useableAsPublic)
        {
            // A control of any other type makes this cast throw InvalidCastException before any
            // output parameter is assigned.
            CreateConnectionUserControl createConnectionUserControl = (CreateConnectionUserControl)userControl;
            // The control builds the manager and fills all three out parameters itself. A non-null
            // error means no usable manager was produced.
            MySqlServerDbManager dbManager = createConnectionUserControl.Validate(out error, out connectionParams, out useableAsPublic);
            if (error != null)
            {
                // An error occurred.  It has been logged and displayed.
                return;
            }

            // The new manager replaces any earlier one only on success, so a failed validation
            // keeps the previous connection usable.
            this.DbManager = dbManager;
        }

        /// <summary>
        /// Parses a semicolon-separated MySQL connection string into a ConnectionParamsType. It
        /// then stores both a full and a display string rebuilt from the parsed fields rather than
        /// the input text. For example, "Server=db1;Port=3307;Uid=x" has no recognized user key, so
        /// LoginId stays unset and the rebuilt string has an empty "user id=".
        /// </summary>
        public override ConnectionParamsType DecodeConnectionString(string connectionString)
        {
            ConnectionParamsType cp = new ConnectionParamsType(DataSourceEnumType.MySql);
            // Splitting on ";" with RemoveEmptyEntries drops the empty piece after a trailing
            // separator, so "Server=h;Port=1;" yields two pairs. A value that itself contains ";"
            // is split apart; the password is read again below from the whole string.
            string[] arrayOfPairs = connectionString.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);

            // Pairs that match no known key are ignored. If a key appears twice, the later pair
            // overwrites the earlier value.
            foreach (string pair in arrayOfPairs)
            {
                if (pair.StartsWith(PlugInImpl.SERVER, StringComparison.CurrentCultureIgnoreCase))
                {
                    // The value is everything after the key name plus one character for the '='.
                    // For example, "Server=db1" gives Substring(7), which is "db1".
                    cp.ServerName = pair.Substring(PlugInImpl.SERVER.Length + 1);
                }
                else if (pair.StartsWith(PlugInImpl.PORT, StringComparison.CurrentCultureIgnoreCase))
                {
                    cp.ServerPort = pair.Substring(PlugInImpl.PORT.Length + 1);
                }
                else if (pair.StartsWith(PlugInImpl.USERID, StringComparison.CurrentCultureIgnoreCase))
                {
                    cp.LoginId = pair.Substring(PlugInImpl.USERID.Length + 1);
                }
                else if (pair.StartsWith(PlugInImpl.USER_ID, StringComparison.CurrentCultureIgnoreCase))
                {
                    // "UserId" does not start with "User Id" because of the space, so it reaches
                    // this branch instead. Substring(7) of "UserId=app" gives "app".
                    cp.LoginId = pair.Substring(PlugInImpl.USER_ID.Length + 1);
                }
                else if (pair.StartsWith(PlugInImpl.PWD, StringComparison.CurrentCultureIgnoreCase))
                {
                    cp.Password = pair.Substring(PlugInImpl.PWD.Length + 1);
                }
                else if (pair.StartsWith(PlugInImpl.PASSWORD, StringComparison.CurrentCultureIgnoreCase))
                {
                    cp.Password = pair.Substring(PlugInImpl.PASSWORD.Length + 1);
                }
                else if (pair.StartsWith(PlugInImpl.DATABASE, StringComparison.CurrentCultureIgnoreCase))
                {
                    cp.InitialCatalog = pair.Substring(PlugInImpl.DATABASE.Length + 1);
                }
            }

            // Here the whole string is parsed a second time with the framework builder, which
            // understands quoted values. This lets a password that contains ';' or quotes be
            // recovered intact.
            DbConnectionStringBuilder csb = new DbConnectionStringBuilder();
            // A string the builder cannot parse throws ArgumentException. It is swallowed, so the
            // builder stays empty and the password from the split loop is kept.
            try { csb.ConnectionString = connectionString; } catch (ArgumentException) { }
            object pwd;
            // The builder's keys are case-insensitive. "Password" is tried before "Pwd", so when
            // both are present the "Password" value wins.
            if (csb.TryGetValue(PlugInImpl.PASSWORD, out pwd) || csb.TryGetValue(PlugInImpl.PWD, out pwd))
            {
                // Convert.ToString turns the builder's object value into text. A key that is
                // present always overrides what the split loop found.
                cp.Password = Convert.ToString(pwd);
            }

            // GetConnectionString also fills in "localhost" and "3306" on cp when the server or
            // port is blank. The decoded parameters therefore carry those defaults too.
            cp.ConnectionString = PlugInImpl.GetConnectionString(cp, false);
            // The display form is built second from the same, already defaulted, fields. It
            // differs from the full form only by leaving out the password.
            cp.ConnectionStringForDisplay = PlugInImpl.GetConnectionString(cp, true);

            return cp;
        }

        public override bool EstablishConnection(ConnectionParamsType connectionParams)
        {
            ErrorType error;
            // This uses the same static factory as the connection control, so connections made
            // from saved parameters and from the UI end in the same kind of manager.
            MySqlServerDbManager dbManager = CreateConnectionUserControl.CreateDbManager(connectionParams, out error);
            if (error != null)
            {
                // DbManager is left unchanged on failure. The error detail is not passed back to
                // the caller, only false.
                return false;
            }

            this.DbManager = dbManager;
            return true;
        }

        #endregion Export and Property Areas

        /* ====================================================================================================================================================== */

        #region Transaction Management Area

        public override void StartTransaction() { this.DbManager.StartTransaction(); }

        /// <summary>
        /// Commit and rollback share one manager method and differ only in the flag: true commits
        /// and false rolls back.
        /// </summary>
        public override void CommitTransaction() { this.DbManager.EndTransaction(true); }

        public override void RollbackTransaction() { this.DbManager.EndTransaction(false); }

        #endregion Transaction Management Area

        /* ====================================================================================================================================================== */

        #region Connection and Meta Data Information Area

        public override DbConnection GetConnection()
        {
            // The connection object comes from the manager, so its lifetime and open state are
            // managed there, not by this class.
            return this.DbManager.GetConnection();
        }

        public override string GetConnectionTitle()
        {
            // The title, GUID and display string come from the parameters the current manager was
            // built with. They change whenever DbManager is replaced.
            return this.DbManager.ConnectionParams.Title;
        }

        public override string GetConnectionGuid()
        {
            return this.DbManager.ConnectionParams.ConnectionGuid;
        }

        public override string GetConnectionStringForDisplay()
        {
            return this.DbManager.ConnectionParams.ConnectionStringForDisplay;
        }

        #region Meta-Data Collection Methods

        public override DataTable GetCollection(CollectionIdEnumType collectionIdEnum)
        {
            return this.DbManager.GetCollection(collectionIdEnum);
        }

        #region MetaDataCollection

        public override DataTable GetMetaDataCollections()
        {
            return this.DbManager.GetMetaDataCollections();
        }

        #endregion MetaDataCollection

        public override DataTable GetRestrictions()
        {
            return this.DbManager.GetRestrictions();
        }

        public override DataTable GetDataSourceInformation()
        {
            return this.DbManager.GetDataSourceInformation();
        }

        public override DataTable GetDataTypes()
        {
            return this.DbManager.GetDataTypes();
        }

        public override List<DataTypeDOType> GetDataTypesEx()
        {
            return this.DbManager.GetDataTypesEx();
        }

        #region ReservedWords

        public override DataTable GetReservedWords()
        {
            return this.DbManager.GetReservedWords();
        }

        #endregion ReservedWords

        public override DataTable GetCatalogs()
        {
            // Catalogs are not returned as a table here, unlike GetCatalogNames below, which asks
            // the manager.
            return null;
        }

        public override DataTable GetSchemas(string catalog)
        {
            return this.DbManager.GetSchemas(catalog);
        }

        public override string[] GetCatalogNames()
        {
            return this.DbManager.GetCatalogNames();
        }

        public override string[] GetSchemaNames(string catalog)
        {
            return this.DbManager.GetSchemaNames(catalog);
        }

        #endregion Meta-Data Collection Methods

        /* ================================================================================ */

        #region Table Operations

        public override DataTable GetTables(string catalog, string schema)
        {
            // Only catalog and schema are passed on; the manager's third argument is always null
            // from this entry point.
            return this.DbManager.GetTables(catalog, schema, null);
        }

        public override ListOfTablesDOType[] GetTablesEx(string catalog, string schema, bool fillColumnDetails = true, bool fillRowCounts = true, bool getTableComments = true, string tableName = null)
        {
            // All optional flags and the table-name filter are passed through unchanged, so the
            // defaults here decide what the manager fills in when callers leave them out.
            return this.DbManager.GetTablesEx(catalog, schema, fillColumnDetails, fillRowCounts, getTableComments, tableName);
        }

        public override DataTable GetTableColumns(string catalog, string schema, string tableName)
        {
            // As with GetTables, the manager's extra trailing argument is always null when called
            // through this method.
            return this.DbManager.GetTableColumns(catalog, schema, tableName, null);
        }

        public override List<ListOfColumnsDOType> GetTableColumnsEx(string catalog, string schema, string tableName, string columnNamePattern = null, bool populateOnlyColumnNames = false)
        {
            return this.DbManager.GetTableColumnsEx(catalog, schema, tableName, columnNamePattern, populateOnlyColumnNames);
        }

        public override IndexDO GetPrimaryKeys(string catalog, string schema, string tableName)
        {
            return this.DbManager.GetPrimaryKeys(catalog, schema, tableName);
        }

        public override DataTable GetIndexes(string catalog, string schema, string tableName)
        {
            return this.DbManager.GetIndexes(catalog, schema, tableName);
        }

        public override List<IndexDO> GetIndexesEx(string catalog, string schema, string tableName)
        {
            return this.DbManager.GetIndexesEx(catalog, schema, tableName);
        }

        public override DataTable GetViews(string catalog, string schema, string viewName = null)
        {
            return this.DbManager.GetViews(catalog, schema, viewName);
        }

        public override List<ViewDOType> GetViewsEx(string catalog, string schema, string viewName = null)
        {
            return this.DbManager.GetViewsEx(catalog, schema, viewName);
        }

        public override void CreateView(ViewDOType viewDO)
        {
            this.DbManager.CreateView(viewDO);
        }

        public override void DropView(ViewDOType viewDO)
        {
            this.DbManager.DropView(viewDO);
        }

        public override void EditView(ViewDOType viewDO)
        {
            this.DbManager.EditView(viewDO);
        }

        public override void RenameView(ViewDOType viewDO, string newName)
        {
            this.DbManager.RenameView(viewDO, newName);
        }

        public override DataTable GetViewColumns(string catalog, string schema, string viewName)
        {
            // View columns use the same null trailing argument as GetTableColumns.
            return this.DbManager.GetViewColumns(catalog, schema, viewName, null);
        }

        #endregion Table Operations


        /* ================================================================================ */


        #region Procedures, Triggers, Users [Stubs]

        public override DataTable GetStoredProcedures(string catalog, string schema)
        {
            return this.DbManager.GetStoredProcedures(catalog, schema);
        }

        public override DataTable GetTriggers(string catalog, string schema)
        {
            return this.DbManager.GetTriggers(catalog, schema);
        }

        public override DataTable GetUsers(string catalog, string schema)
        {
            return this.DbManager.GetUsers(catalog, schema);
        }

        #endregion Procedures, Triggers, Users [Stubs]

        #endregion Connection and Meta Data Information Area


        /* ====================================================================================================================================================== */


        #region Database Services

        public override string CreateDatabase()
        {
            // The database name comes from a modal dialog, so this method blocks until the user
            // closes it.
            string dbName = this.GetDatabaseNameToCreate();
            if (String.IsNullOrEmpty(dbName))
            {
                // A cancelled dialog or a blank name returns an empty string without contacting
                // the server.
                return String.Empty;
            }

            if (this.DbManager.CreateDatabase(dbName))
            {
                // The chosen name is returned only when the manager reports success. Otherwise the
                // result is empty, so callers cannot tell a cancel from a failure.
                return dbName;
            }
            else
            {
                return String.Empty;
            }
        }

        public override string CreateSchema()
        {
            // Schema creation is not offered by this plug-in and always yields an empty name.
            return string.Empty;
        }

        public override bool DropDatabase(string databaseName)
        {
            return this.DbManager.DropDatabase(databaseName);
        }

        public override void ShrinkDatabase(string databaseName)
        {
        }

        public override void CreateDatabaseUser()
        {
            this.DbManager.CreateDatabaseUser();
        }

        public override bool RenameDatabase(string oldName, string newName)
        {
            // Always false, which tells callers the rename did not happen.
            return false;
        }

        #region Following Actions are not implemented

        public override void BackupDatabase(string databaseName)
        {
        }

        public override void RestoreDatabase(string databaseName)
        {
        }

        public override bool AttachDatabase()
        {
            return false;
        }

        public override bool DetachDatabase(string databaseName)
        {
            return false;
        }

        public override void ChangeDatabasePassword()
        {
        }

        public override void RepairDatabase()
        {
        }

        /// <summary>
        /// This is not an override, so it can only be reached through a reference typed as
        /// PlugInImpl.
        /// </summary>
        public void CompactDatabase()
        {
        }

        #endregion Following Actions are not implemented

        public override void TruncateAllTables(string catalog, string schema)
        {
            // Truncating and dropping all tables are done entirely by the manager for the given
            // catalog and schema.
            this.DbManager.TruncateAllTables(catalog, schema);
        }

        public override void DropAllTables(string catalog, string schema)
        {
            this.DbManager.DropAllTables(catalog, schema);
        }
        #endregion Database Services


        /* ====================================================================================================================================================== */


        #region Table Services

        public override bool DoesTableExist(string catalog, string schema, string tableName)
        {
            return this.DbManager.DoesTableExist(catalog, schema, tableName);
        }

        public override string CreateTable(TableDefinitionType tableDef)
        {
            return this.DbManager.CreateTable(tableDef);
        }

        public override string GenerateCreateTableSQL(TableDefinitionType tableDef)
        {
            return this.DbManager.GenerateCreateTableSQL(tableDef);
        }

        public override void EditTable(TableDefinitionType tableDef)
        {
            this.DbManager.EditTable(tableDef);
        }

        public override TableDefinitionType GetTableDefinition(string catalog, string schema, string tableName)
        {
            return this.DbManager.GetTableDefinition(catalog, schema, tableName);
        }

        /// <summary>
        /// This gives the same result as GenerateCreateTableSQL. Unlike that method, it is not an
        /// override and is reachable only through PlugInImpl.
        /// </summary>
        public string GetCreateTableScript(TableDefinitionType tableDef)
        {
            string script = this.DbManager.GenerateCreateTableSQL(tableDef);
            return script;
        }

        public override string GetCreateIndexSQL(IndexDO indexDO)
        {
            // The manager is always asked with the flag set to true from this entry point.
            return this.DbManager.GetCreateIndexSQL(indexDO, true);
        }

        public override bool RenameTable(string catalog, string schema, string oldTableName, string newTableName)
        {
            // Catalog and schema are not passed on. Only the two table names reach the manager.
            return this.DbManager.RenameTable(oldTableName, newTableName);
        }

        public override void TruncateTable(string catalog, string schema, string tableName)
        {
            this.DbManager.TruncateTable(catalog, schema, tableName);
        }

        public override bool DropTable(string catalog, string schema, string tableName)
        {
            return this.DbManager.DropTable(catalog, schema, tableName);
        }

        public override List<ListOfColumnsDOType> GetTablesByColumnName(string catalog, string schema, string searchString, bool searchContaining, bool isExact)
        {
            return this.DbManager.GetTablesByColumnName(catalog, schema, searchString, searchContaining, isExact);
        }

        #endregion Table Services


        /* ====================================================================================================================================================== */


        #region Query Services

        public override SolvofenDataTable ExecuteQuery(QueryData qd)
        {
            return this.DbManager.ExecuteQuery(qd);
        }

        public override int ExecuteSQL(string sqlStmt)
        {
            return this.DbManager.ExecuteSQL(sqlStmt);
        }

        public override SolvofenDataTable ExecuteSQL(SQLStatementType sqlStatement)
        {
            return this.DbManager.ExecuteSQL(sqlStatement);
        }

        public override SolvofenDataTable ExecuteSelectSQL(string qryText, object[] parameterValues)
        {
            return this.DbManager.ExecuteSelectSQL(qryText, parameterValues);
        }

        #endregion Query Services

        public void AddItemsToConnectionToolBar(ToolBar toolBar)
        {
            this.plugInHelper.AddItemsToConnectionToolBar(toolBar);
        }

        public override string GetFullyQualifiedCatalogName(string catalog, string schema)
        {
            return this.DbManager.GetFullyQualifiedCatalogName(catalog, schema);
        }

        public override string GetFullyQualifiedTableName(string catalog, string schema, string tableName)
        {
            return this.DbManager.GetFullyQualifiedTableName(catalog, schema, tableName);
        }

        public override void SetCurrentCatalogName(string catalogName)
        {
            // Nothing to do here.
        }

        public override void SetCurrentSchemaName(string schemaName)
        {
            // Schema changes are forwarded to the manager, while catalog changes are ignored
            // above.
            this.DbManager.SetCurrentSchemaName(schemaName);
        }

        public override DbDataReader GetReader(string selectSQL, DbConnection connection)
        {
            // The manager's third argument is always null from this entry point, and the caller
            // supplies the connection.
            return this.DbManager.GetReader(selectSQL, connection, null);
        }

        public override void ImportData(string catalog, string schema, string tableName, DbDataReader reader, int commitSize, int tableCopyErrorThreshold, DbCopyStatus dbCopyStatus, TorlaTra.Dialogs.ProgressDLG progressForm)
        {
            // All import settings, the copy status and the progress dialog go straight to the
            // manager, which does the batching and error counting.
            this.DbManager.ImportData(catalog, schema, tableName, reader, commitSize, tableCopyErrorThreshold, dbCopyStatus, progressForm);
        }

        public override string GetSQLPrototype(SQLType sqlType, string catalog, string schema, string tableName)
        {
            return this.DbManager.GetSQLPrototype(sqlType, catalog, schema, tableName);
        }

        public override string GetSelectSQL(string catalog, string schema, string tableName, string[] whereColumns)
        {
            return this.DbManager.GetSelectSQL(catalog, schema, tableName, whereColumns);
        }

        private string GetDatabaseNameToCreate()
        {
            // The dialog is built with false and shown modally. The value it returns is its
            // DatabaseName property.
            TorlaTra.Dialogs.CreateDatabaseDLG cd = new TorlaTra.Dialogs.CreateDatabaseDLG(false);
            bool? dialogResult = cd.ShowDialog();
            // ShowDialog returns a nullable bool, and only an explicit true counts as
            // confirmation. Both false and null fall through to the empty result.
            if (dialogResult == true)
            {
                return cd.DatabaseName;
            }

            return String.Empty;
        }

        #endregion BasePlugInImpl Methods

        /* ====================================================================================================================================================== */

        #region Database Specific Methods

        public override string[] GetTableSegments(string tableNameUsed)
        {
            return this.DbManager.GetTableSegments(tableNameUsed);
        }

        public override void UpdateRowInTable(string catalog, string schema, string tableName, DataRow dataRow, object[] originalValues)
        {
            this.DbManager.UpdateRowInTable(catalog, schema, tableName, dataRow, originalValues);
        }

        public override void DeleteRowFromTable(string catalog, string schema, string tableName, DataRow dataRow)
        {
            this.DbManager.DeleteRowFromTable(catalog, schema, tableName, dataRow);
        }

        public override void AddRowToTable(string catalog, string schema, string tableName, DataRow dataRow)
        {
            this.DbManager.AddRowToTable(catalog, schema, tableName, dataRow);
        }

        public override string GetSelectSQLForMaxRows(string fqtn, long maxRecsToReturn)
        {
            // MySQL's LIMIT offset,count form is used with offset 0. For example, fqtn
            // "`shop`.`orders`" and 100 give "SELECT * FROM `shop`.`orders` LIMIT 0,100". The
            // table name is inserted exactly as given.
            return "SELECT * FROM " + fqtn + " LIMIT 0," + maxRecsToReturn;
        }

        #endregion Database Specific Methods


        /* ====================================================================================================================================================== */


        internal static string GetConnectionString(ConnectionParamsType cp, bool forDisplay = true)
        {
            // Builds a MySQL connection string from cp. The server and port are written with the
            // constant names, while the database and user keys are written as fixed lower-case
            // text, which DecodeConnectionString still matches because its tests ignore case.
            StringBuilder sb = new StringBuilder();

            // Whitespace-only values count as blank, but a non-blank value is kept with its
            // original spacing.
            if (cp.ServerName == null || cp.ServerName.Trim().Length == 0)
            {
                // These defaults are written back into cp itself, so the caller's object is
                // changed, not just the returned text.
                cp.ServerName = "localhost";
            }

            if (cp.ServerPort == null || cp.ServerPort.Trim().Length == 0)
            {
                cp.ServerPort = "3306";
            }

            sb.Append(PlugInImpl.SERVER + "=" + cp.ServerName + ";");
            sb.Append(PlugInImpl.PORT + "=" + cp.ServerPort + ";");
            // A null catalog or login produces "database=;" or "user id=;". When decoded again,
            // those give empty strings.
            sb.Append("database=" + cp.InitialCatalog + ";");
            sb.Append("user id=" + cp.LoginId + ";");

            if (forDisplay)
            {
                // Display form example: with ServerName null, ServerPort "", catalog "shop" and
                // login "app", the result is "Server=localhost;Port=3306;database=shop;user
                // id=app;" with no password.
                return sb.ToString();
            }

            // The password is always the last key in the full string, and it is quoted only when
            // its value needs it.
            DbConnectionStringBuilder.AppendKeyValuePair(sb, PlugInImpl.PASSWORD, cp.Password);
            // The trailing ';' keeps the full form in the same shape as the display form, where
            // every pair ends in a separator.
            sb.Append(";");
            return sb.ToString();
        }
    }


    /* ====================================================================================================================================================== */


    internal class PlugInHelper
    {
        /// <summary>
        /// Stores the plug-in that created this helper.
        /// </summary>
        private PlugInImpl owner;

        internal PlugInHelper(PlugInImpl owner)
        {
            this.owner = owner;
        }

        internal void AddItemsToConnectionToolBar(ToolBar toolBar)
        {
            // Nothing to Add to tool bar. There is "Database Viewer" tool bar that has all the "generic" items.
        }

        /// <summary>
        /// Returns the folder of the running assembly by cutting the location at its last
        /// backslash. For example, "C:\p\x.dll" becomes "C:\p". A location with no backslash would
        /// make LastIndexOf return -1, and Remove would then throw ArgumentOutOfRangeException.
        /// </summary>
        internal static string GetAssemblyPath()
        {
            string path = System.Reflection.Assembly.GetExecutingAssembly().Location;
            return path.Remove(path.LastIndexOf("\\"));
        }

    }
}
