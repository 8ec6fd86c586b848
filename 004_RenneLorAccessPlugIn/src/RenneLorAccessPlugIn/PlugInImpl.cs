using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Windows.Controls;

using Solvofen.Shared;
using TorlaTra.Public;
using RenneLorAccessPlugIn.Dialogs;
using TorlaTra.Dialogs;

using ADODB;
using ADOX;

/*
 *  Summary: 
 *      This class inherits from BasePluginImpl which is defined in the TorlaTra i.torlaTra.exe.
 *      That assembly is written generically for any database. 
 * 
 *  References: 
 *   (1)  https://msdn.microsoft.com/en-us/library/system.data.odbc.odbcconnection_methods.aspx
 *   (2)  http://www.connectionstrings.com/access-2007
 *      
 */
namespace RenneLorAccessPlugIn
{
    /// <summary>
    /// Since this class is implementing this interface, let us take a look at it.
    /// 
    /// 1. GetName - return a name for this plug-in
    /// 2. GetDescription - returns a description for this plugin. When the user is sifting through plugins, they can view this.
    /// 3. GetDataSourceType - returns the type of datasource - see DataSourceEnumType
    /// 4. GetConnectionParamsControl - the field that is used to construct a user control that allows the user to enter connection params, such as db server etc..
    /// 5. ValidateConnectionParamsControl - returns an error control - can be used when the user clicks ok on the connectionform window - don't close and present the error. 
    /// 6. DecodeConnectionString - pass in a connection string and it returns a ConnectionParamsType object
    /// </summary>
    public class PlugInImpl : BasePlugInImpl
    {
        #region Private Constants
        /// <summary>
        /// Matched by prefix in DecodeConnectionString, so a component such as "Data
        /// Source=x.accdb" sets FilePath.
        /// </summary>
        private const string DATA_SOURCE = "Data Source";
        /// <summary>
        /// Checked before DATA_SOURCE; the value starts one character after this prefix, which
        /// assumes the "=" follows immediately with no spaces.
        /// </summary>
        private const string PATH = "Path";
        /// <summary>
        /// Checked before the generic Password fallback, so "Pwd=abc" yields "abc".
        /// </summary>
        private const string PWD = "Pwd";
        /// <summary>
        /// Used case-sensitively through IndexOf, so it also matches inside longer keys such as
        /// "Jet OLEDB:Database Password=abc".
        /// </summary>
        private const string PASSWORD = "Password";
        /// <summary>
        /// GetConnectionString writes the provider literal itself rather than reading this
        /// constant.
        /// </summary>
        private const string ACCESS_DOTNET_PROVIDER = "Microsoft.ACE.OLEDB.12.0;"; 
        #endregion

        #region Public Properties
        /// Microsoft Access db manager used to execute queries against Microsoft Access...
        internal AccessDbManager DbManager
        {
            get { return dbManager;  }
        }

        #endregion

        #region Private Fields
        /// <summary>
        /// Null until ValidateConnectionParamsControl or EstablishConnection succeeds; every
        /// forwarding method below dereferences it without a check.
        /// </summary>
        private AccessDbManager dbManager;
        private PlugInHelper plugInHelper; 
        #endregion

        #region Constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        public PlugInImpl()
        {
            // The helper receives this instance so password change, repair and compaction can
            // reach the current connection through it.
            plugInHelper = new PlugInHelper(this);
        } 
        #endregion

        #region IPlugIn Implementation

        #region Plugin Specific
        /// <summary>
        /// The GetName overridden method is used to return a name for this plug-in.
        /// </summary>
        /// <returns>The name of this plug-in</returns>
        public override string GetName()
        {
            return "Access";
        }

        /// <summary>
        /// The GetDescription is overridden method so we can return a
        /// description of this plugin that will be used in  the interface.
        /// </summary>
        /// <returns>The description of this plug-in</returns>
        public override string GetDescription()
        {
            return "Microsoft Access PlugIn for TorlaTra";
        }

        /// <summary>
        /// The GetDataSourceType method returns the data source type
        /// </summary>
        /// <returns>Returns the database type tat grid will be shown from.</returns>
        public override DataSourceEnumType GetDataSourceType()
        {
            return DataSourceEnumType.MicrosoftAccess;
        } 
        #endregion

        #region Provider specific stuff

        /// <summary>
        /// Indicates whether the underlying provider has specific capabilities
        /// </summary>
        /// <param name="capability">capability enum</param>
        /// <returns>true - if feature is supported</returns>
        public override bool HasCapability(DataSourceCapability capability)
        {
            // Throws NullReferenceException if called before a connection has been established.
            return DbManager.HasCapability(capability);
        }

        /// <summary>
        /// Returns the SQL parameter marker
        /// </summary>
        /// <returns></returns>
        public override string GetSQLParameterMarker()
        {
            return DbManager.GetSQLParameterMarker();
        }

        /// <summary>
        /// Indicates whether the position of parameters as they appear in the SQL needs to be appended
        /// when commands are prepared
        /// </summary>
        public override bool AppendSQLParameterPosition()
        {
            return DbManager.AppendSQLParameterPosition();
        }

        /// <summary>
        /// Gets the catalog/schema separator
        /// </summary>
        /// <returns></returns>
        public override string GetSchemaSeparatorPrefix()
        {
            return DbManager.GetSchemaSeparatorPrefix();
        }

        /// <summary>
        /// Gets the catalog/schema separator
        /// </summary>
        /// <returns></returns>
        public override string GetSchemaSeparatorSuffix()
        {
            return DbManager.GetSchemaSeparatorSuffix();
        }

        /// <summary>
        /// Proper column name specification
        /// </summary>
        /// <returns></returns>
        public override string GetColumnNamePrefix()
        {
            return DbManager.GetColumnNamePrefix();
        }

        /// <summary>
        /// Proper column name specification
        /// </summary>
        /// <returns></returns>
        public override string GetColumnNameSuffix()
        {
            return DbManager.GetColumnNameSuffix();
        }


        #endregion

        #region Connection Specific
        /// <summary>
        /// Used by the plugin to get a user control defined in the plugin, so it can start gathering connection
        /// parameters for this plugin
        /// </summary>
        /// <returns></returns>
        public override UserControl GetConnectionParamsControl()
        {
            return new CreateConnectionUserControl();
        }

        /// <summary>
        /// Verify connection parameters and returns a value or an error control
        /// </summary>
        /// <param name="userControl">Takes a usercontrol and cast to CreateConnectionUserControl</param>
        /// <param name="error">Null if no error or an error control . It can be null whilst the connection paramaters are okay. null means no error</param>
        /// <param name="connectionParams">connection parameters built out of the sate of the User Control</param>
        /// <param name="useableAsPublic">Tells us whether this connection will/can be used by other users</param>
        public override void ValidateConnectionParamsControl(UserControl userControl, out ErrorType error, out ConnectionParamsType connectionParams, out bool useableAsPublic)
        {
            CreateConnectionUserControl cntrl = (CreateConnectionUserControl)userControl;

            // The control builds a candidate manager; it is kept only when validation reports no
            // error.
            AccessDbManager lvDbManager = cntrl.Validate(out error, out connectionParams, out useableAsPublic);

            // On error the previous dbManager is left untouched, so an earlier working connection
            // survives a failed validation.
            if(error != null)
                return;

            this.dbManager = lvDbManager;

        }

        /// <summary>
        /// Decodes an Access connectionstring into a connection params type that can then be
        /// shown on a UI.
        /// </summary>
        /// <param name="connectionString"></param>
        /// <returns><see cref="ConnectionParamsType"/></returns>
        public override ConnectionParamsType DecodeConnectionString(string connectionString)
        {
            ConnectionParamsType cp = new ConnectionParamsType(DataSourceEnumType.MicrosoftAccess);

            // Empty segments from trailing or doubled semicolons are dropped. A value that contains
            // ";" is split apart; the password is read again below from the whole string.
            string[] components = connectionString.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries );

            foreach (string component in components)
            {
                // The comparison is case-insensitive and by prefix, so "path=C:\db.mdb" gives
                // "C:\db.mdb". Substring skips exactly one character after the key, the "=".
                if (component.StartsWith(PATH, StringComparison.CurrentCultureIgnoreCase))
                    cp.FilePath = component.Substring(PATH.Length + 1); // excluding =

                else if (component.StartsWith(DATA_SOURCE, StringComparison.CurrentCultureIgnoreCase))
                    cp.FilePath = component.Substring(DATA_SOURCE.Length + 1);

                else if (component.StartsWith(PWD, StringComparison.CurrentCultureIgnoreCase))
                    cp.Password = component.Substring(PWD.Length + 1);

                else
                {
                    // Only reached for components that match none of the prefixes above. For "Jet
                    // OLEDB:Database Password=abc", the value starts at index + 8 + 1.
                    int pwdIdx = component.IndexOf(PASSWORD);

                    if (pwdIdx >= 0)
                        cp.Password = component.Substring(pwdIdx + PASSWORD.Length + 1);
                }
            }

            DbConnectionStringBuilder csb = new DbConnectionStringBuilder();
            try { csb.ConnectionString = connectionString; } catch (ArgumentException) { }
            object pwd;
            if (csb.TryGetValue("Jet OLEDB:Database Password", out pwd) || csb.TryGetValue(PWD, out pwd))
            {
                cp.Password = Convert.ToString(pwd);
            }

            // The stored string includes the password; the display string built next omits it.
            cp.ConnectionString = GetConnectionString(cp, false);
            cp.ConnectionStringForDisplay = GetConnectionString(cp);

            return cp;
        }

        /// <summary>
        /// Called to establish a connection 
        /// </summary>
        /// <param name="connectionParams"></param>
        /// <returns></returns>
        public override bool EstablishConnection(ConnectionParamsType connectionParams)
        {
            ErrorType error = null;

            // Builds and tests a manager from saved parameters without showing the connection UI.
            AccessDbManager lvDbManager = CreateConnectionUserControl.CreateDbManager(connectionParams, out error);

            // On failure the current manager is kept and the caller only receives false.
            if (error != null)
                return false;

            // set here
            this.dbManager = lvDbManager;
            
            return true;
        }

        /// <summary>
        /// Calls the corresponding method on the db manager
        /// </summary>
        public override void StartTransaction()
        {
            dbManager.StartTransaction();
        }

        /// <summary>
        /// Calls the corresponding method on the db manager
        /// </summary>
        public override void CommitTransaction()
        {
            // true commits the transaction and false, below, rolls it back.
            dbManager.EndTransaction(true);
        }

        /// <summary>
        /// Calls the corresponding method on the db manager
        /// </summary>
        public override void RollbackTransaction()
        {
            dbManager.EndTransaction(false);
        }


        /// <summary>
        /// Calls the corresponding method on the db manager
        /// </summary>
        /// <returns></returns>
        public override DbConnection GetConnection()
        {
            return DbManager.GetConnection();
        }

        /// <summary>
        /// Gets connectoin title
        /// </summary>
        /// <returns></returns>
        public override string GetConnectionTitle()
        {
            return DbManager.ConnectionParams.Title;
        }

        /// <summary>
        /// Gets connection guid
        /// </summary>
        /// <returns></returns>
        public override string GetConnectionGuid()
        {
            return DbManager.ConnectionParams.ConnectionGuid;
        }

        /// <summary>
        /// Gets connection string used 
        /// </summary>
        /// <returns></returns>
        public override string GetConnectionStringForDisplay()
        {
            return DbManager.ConnectionParams.ConnectionStringForDisplay;
        }
        #endregion

        #region Metadata - Connection

        /// <summary>
        /// Calls the corresponding method on the db manager
        /// Returns an object that returns schema information for the selected connection...
        /// </summary>
        /// <returns>An <see cref="System.Data.DataTable"/> with the schema information...</returns>
        public override DataTable GetCollection(CollectionIdEnumType collectionIdEnum)
        {
            return DbManager.GetCollection(collectionIdEnum);
        }


        /// <summary>
        /// Gets a list of metadata collection names
        /// </summary>
        /// <returns>A <see cref="System.Data.DataTable"/> with the metadata collections</returns>
        public override DataTable GetMetaDataCollections()
        {
            return DbManager.GetMetaDataCollections();
        }

        /// <summary>
        /// Gets restrictions that are supported by this data provider
        /// </summary>
        /// <returns>A <see cref="System.Data.DataTable"/> of restrictions</returns>
        public override DataTable GetRestrictions()
        {
            return DbManager.GetRestrictions();
        }

        /// <summary>
        /// Gets information about the data source
        /// </summary>
        /// <returns>A <see cref="System.Data.DataTable"/> of a single row with column name values detailing important vitals of the database</returns>
        public override DataTable GetDataSourceInformation()
        {
            return DbManager.GetDataSourceInformation();
        }

        /// <summary>
        /// returns a <see cref="System.Data.DataTable"/> with defined data types for the underlying provider
        /// </summary>
        /// <returns></returns>
        public override DataTable GetDataTypes()
        {
            return DbManager.GetDataTypes();
        }

        /// <summary>
        /// Returns a list of data types supported by the provider
        /// </summary>
        /// <returns>List of <see cref=" TorlaTra.Public.DataTypeDOType"/></returns>
        public override List<DataTypeDOType> GetDataTypesEx()
        {
            return DbManager.GetDataTypesEx();
        }

        /// <summary>
        /// Gets a collection of reserved words for the provider
        /// </summary>
        /// <returns>A <see cref="System.Data.DataTable"/></returns>
        public override DataTable GetReservedWords()
        {
            return DbManager.GetReservedWords();
        }
        #endregion

        #region Database Methods
        /// <summary>
        /// Catalogs are not supported by this plug-in
        /// </summary>
        /// <returns>null</returns>
        public override DataTable GetCatalogs()
        {
            // Access has a single file-level database, so catalog and schema queries return null
            // and callers must handle null.
            return null;
        }

        /// <summary>
        /// Schemas are not supported by this plug-in
        /// </summary>
        /// <returns>null</returns>
        public override DataTable GetSchemas(string catalog)
        {
            return null;
        }

        /// <summary>
        /// Catalogs are not supported by this plug-in
        /// </summary>
        /// <returns>null</returns>
        public override string[] GetCatalogNames()
        {
                        return null;
                    }

        /// <summary>
        /// Schemas are not supported by this plug-in
        /// </summary>
        /// <param name="sourceCatalog">Database name</param>
        /// <returns>null</returns>
        public override string[] GetSchemaNames(string sourceCatalog)
        {
            return null;
        }


        #endregion

        #region Tables

        #region Common
        /// <summary>
        /// Returns list of tables for this connection
        /// </summary>
        /// <returns></returns>
        public override DataTable GetTables(string catalog, string schema)
        {
            // The null third argument leaves the table list unfiltered.
            return DbManager.GetTables(catalog, schema, null);
        } 
        #endregion

        #region TorlaTra API Methods 

        /// <summary>
        /// Exposes interval methody to the plugin interface - no touch
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="fillColumnDetails"></param>
        /// <param name="fillRowCounts"></param>
        /// <param name="getTableComments"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public override ListOfTablesDOType[] GetTablesEx(string catalog, string schema, bool fillColumnDetails = true, bool fillRowCounts = true, bool getTableComments = true, string tableName = null)
        {
            return DbManager.GetTablesEx(catalog, schema, fillColumnDetails, fillRowCounts, getTableComments, tableName);
        }
        #endregion


        #region Table Columns

        /// <summary>
        /// Get the table columns for the specified catalog, schema and tablename
        /// </summary>
        /// <param name="catalog">Catalog eg. Database</param>
        /// <param name="schema"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public override DataTable GetTableColumns(string catalog, string schema, string tableName)
        {
            return DbManager.GetTableColumns( catalog,  schema,  tableName, null);
        }


        /// <summary>
        /// Retrieves table column information
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="tableName"></param>
        /// <param name="columnNamePattern"></param>
        /// <param name="populateOnlyColumnNames"></param>
        /// <returns></returns>
        public override List<ListOfColumnsDOType> GetTableColumnsEx(string catalog, string schema, string tableName, string columnNamePattern = null, bool populateOnlyColumnNames = false)
        {
            return DbManager.GetTableColumnsEx(catalog, schema, tableName, columnNamePattern, populateOnlyColumnNames);
        } 
        #endregion

        #region Primary Keys
        /// <summary>
        /// Get the Primary keys of the table - overload provided for the grid widget that depends only on TorlaTra.Public dll
        /// </summary>
        /// <param name="catalog">Database</param>
        /// <param name="schema"></param>
        /// <param name="tableName">Table name</param>
        /// <returns></returns>
        public override IndexDO GetPrimaryKeys(string catalog, string schema, string tableName)
        {
            return DbManager.GetPrimaryKeys(catalog, schema, tableName);     
        } 
        #endregion

        #region Indexes

        /// <summary>
        /// Get the indexes for the specified database and tablename
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public override DataTable GetIndexes(string catalog, string schema, string tableName)
        {
            return DbManager.GetIndexes(catalog, schema, tableName);
        }

        /// <summary>
        /// Get the foreign keys for the specified database and tablename
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public DataTable GetForeignKeys(string catalog, string schema, string tableName)
        {
            return DbManager.GetForeignKeys(catalog, schema, tableName);
        }

        /// <summary>
        /// Get the indexes for the specified database and tablename
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public override List<IndexDO> GetIndexesEx(string catalog, string schema, string tableName)
        {
            return DbManager.GetIndexesEx(catalog, schema, tableName);
        }
        #endregion
        #endregion

        #region Views

        /// <summary>
        /// Gets a list of database view names with or without arguments
        /// </summary>
        /// <returns></returns>
        public override DataTable GetViews(string catalog, string schema, string viewName = null)
        {
            return DbManager.GetViews(catalog, schema, viewName);
        }

        /// <summary>
        /// Similar to Get views but returns a list versus a data table
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="viewName"></param>
        /// <returns></returns>
        public override List<ViewDOType> GetViewsEx(string catalog, string schema, string viewName = null)
        {
            return DbManager.GetViewsEx(catalog, schema, viewName);
        }

        /// <summary>
        /// Create a database view to the specification of the view do
        /// </summary>
        /// <param name="viewDO"></param>
        public override void CreateView(ViewDOType viewDO)
        {
            dbManager.CreateView(viewDO);
        }

        /// <summary>
        /// Drop a database view to the specification of the view do
        /// </summary>
        /// <param name="viewDO"></param>
        public override void DropView(ViewDOType viewDO)
        {
            dbManager.DropView(viewDO);
        }

        /// <summary>
        /// Edit a database view to the specification of the view do
        /// </summary>
        /// <param name="viewDO"></param>
        public override void EditView(ViewDOType viewDO)
        {
            dbManager.EditView(viewDO);
        }

        /// <summary>
        /// Rename a database view to the specification of the view do
        /// </summary>
        /// <param name="viewDO"></param>
        /// <param name="newName"></param>
        public override void RenameView(ViewDOType viewDO, string newName)
        {
            dbManager.RenameView(viewDO, newName);
        }

        /// <summary>
        /// Gets a list of database view columns
        /// </summary>
        /// <returns></returns>
        public override DataTable GetViewColumns(string catalog, string schema, string viewName)
        {

            return DbManager.GetViewColumns(catalog, schema, viewName);
        }

        #endregion

        #region Stored Proceddures and Triggers
        /// <summary>
        /// Get list of database stored procedures
        /// </summary>
        /// <returns></returns>
        public override DataTable GetStoredProcedures(string catalog, string schema)
        {
            return DbManager.GetStoredProcedures(catalog, schema);

        }

        /// <summary>
        /// Triggers are not supported by this plug-in
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <returns>null</returns>
        public override DataTable GetTriggers(string catalog, string schema)
        {
            return null;
        }

        /// <summary>
        /// Users are not supported by this plug-in, so this returns null.
        /// </summary>
        public override DataTable GetUsers(string catalog, string schema)
        {
            return null;
        }

        #endregion

        #region Database Level and User Level methods
        /// <summary>
        /// Creating a database is not supported by this plug-in
        /// </summary>
        /// <returns>An empty string</returns>
        public override string CreateDatabase()
        {
            return string.Empty;
        }

        /// <summary>
        /// Creating a schema is not supported, so this returns an empty string.
        /// </summary>
        public override string CreateSchema()
        {
            return string.Empty;
        }

        /// <summary>
        /// Dropping a database is not supported by this plug-in
        /// </summary>
        /// <returns>false</returns>
        public override bool DropDatabase(string catalog)
        {
            return false;
        }


        /// <summary>
        /// Renaming a database is not supported by this plug-in
        /// </summary>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        /// <returns>false</returns>
        public override bool RenameDatabase(string oldName, string newName)
        {
            return false;
        }

        /// <summary>
        /// Backing up a database is not supported by this plug-in
        /// </summary>
        /// <param name="databaseName"></param>
        public override void BackupDatabase(string databaseName)
        {
        }



        /// <summary>
        /// Restoring a database is not supported by this plug-in
        /// </summary>
        /// <param name="databaseName"></param>
        public override void RestoreDatabase(string databaseName)
        {
        }


        /// <summary>
        /// Attaching a database is not supported by this plug-in
        /// </summary>
        /// <returns>false</returns>
        public override bool AttachDatabase()
        {
            return false;
        }

        /// <summary>
        /// Detaching a database is not supported by this plug-in
        /// </summary>
        /// <param name="databaseName"></param>
        /// <returns>false</returns>
        public override bool DetachDatabase(string databaseName)
        {
            return false;
        }

        /// <summary>
        /// Changes password for a database
        /// </summary>
        public override void ChangeDatabasePassword()
        {
            plugInHelper.ChangePassword();
        }

        /// <summary>
        /// Calls repair thorugh COM
        /// </summary>
        public override void RepairDatabase()
        {
            plugInHelper.RepairDatabase();
        }

        /// <summary>
        /// Compacts database using COM backend
        /// </summary>
        /// <param name="databaseName"></param>
        public override void ShrinkDatabase(string databaseName)
        {
            plugInHelper.CompactDatabase();
        }

        /// <summary>
        /// Creating database users is not supported by this plug-in
        /// </summary>
        public override void CreateDatabaseUser()
        {
        }
        #endregion

        #region Table Level
        /// <summary>
        /// Truncate all the tables in the database
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        public override void TruncateAllTables(string catalog, string schema)
        {
            DbManager.TruncateAllTables(catalog, schema);
        }

        /// <summary>
        /// Drop all the tables in a database without destroying the database
        /// itself.
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        public override void DropAllTables(string catalog, string schema)
        {
            DbManager.DropAllTables(catalog, schema);
        }

        /// <summary>
        /// Returns whether the table exists in the database
        /// </summary>
        /// <returns></returns>
        public override bool DoesTableExist(string catalog, string schema, string tableName)
        {
            return DbManager.DoesTableExist(catalog, schema, tableName);
        }

        /// <summary>
        /// The create table sql command after generating the script
        /// </summary>
        /// <param name="tableDef"></param>
        /// <returns></returns>
        public override string CreateTable(TableDefinitionType tableDef)
        {
            // The SQL is generated once and used both to run and as the return value, so callers
            // see exactly what was executed.
            string sql = dbManager.GenerateCreateTableSQL(tableDef);

            dbManager.ExecuteSQL(sql);

            // Comments are written only after the table exists; if ExecuteSQL throws, no comments
            // are written.
            DbManager.UpdateTableComments(tableDef);
            DbManager.UpdateColumnComments(tableDef);

            return sql;
        }


        /// <summary>
        /// Genrates an sql script for detailing the members of the tableDef object,
        /// which in turn models the table in the database.
        /// </summary>
        /// <param name="tableDef"></param>
        /// <returns></returns>
        public override string GenerateCreateTableSQL(TableDefinitionType tableDef)
        {
            return dbManager.GenerateCreateTableSQL(tableDef);
        }

        /// <summary>
        /// Edits the table to match the definition
        /// </summary>
        /// <param name="tableDef"></param>
        public override void EditTable(TableDefinitionType tableDef)
        {
            DbManager.EditTable(tableDef);
        }

        /// <summary>
        /// This returns a TableDefinitionType object which models the table.
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public override TableDefinitionType GetTableDefinition(string catalog, string schema, string tableName)
        {
            return dbManager.GetTableDefinition(catalog, schema, tableName);
        }

        /// <summary>
        /// The true flag is passed through unchanged to the manager.
        /// </summary>
        public override string GetCreateIndexSQL(IndexDO indexDO)
        {
            return dbManager.GetCreateIndexSQL(indexDO , true);
        }

        /// <summary>
        /// Renames a table in the database
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="oldTableName">The current name of the table</param>
        /// <param name="newTableName">The new table name</param>
        /// <returns></returns>
        public override bool RenameTable(string catalog, string schema,  string oldTableName, string newTableName)
        {
            // Catalog and schema are ignored because Access has no such levels.
            return dbManager.RenameTable(oldTableName, newTableName);
        }

        /// <summary>
        /// Truncates the table in the database
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="tableName"></param>
        public override void TruncateTable(string catalog, string schema, string tableName)
        {
            dbManager.TruncateTable(catalog, schema, tableName);
        }

        /// <summary>
        /// Drops the table in the database
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="tableName"></param>
        public override bool DropTable(string catalog, string schema, string tableName)
        {
            return dbManager.DropTable(catalog, schema, tableName);
        }

        /// <summary>
        /// Gets a list of tables by column name
        /// </summary>
        /// <returns></returns>
        public override List<ListOfColumnsDOType> GetTablesByColumnName(string catalog, string schema, string searchString, bool searchContaining, bool isExact)
        {
            return DbManager.GetTablesByColumnName(catalog, schema, searchString, searchContaining, isExact);
        }

        /// <summary>
        /// Runs a query and returns <see cref="SolvofenDataTable"/>
        /// </summary>
        /// <param name="qd"></param>
        /// <returns></returns>
        public override SolvofenDataTable ExecuteQuery(QueryData qd)
        {
            return DbManager.ExecuteQuery(qd);
        }
        #endregion

        #region SQL Methods

        #region Old

        /// <summary>
        /// Executes sql and returns the number of affected rows
        /// </summary>
        /// <param name="sqlStmt">SQL statement, such as create table, insert, alter, drop etc...</param>
        /// <returns>the number of rows affected</returns>
        public override int ExecuteSQL(string sqlStmt)
        {
            return dbManager.ExecuteSQL(sqlStmt);
        }

        /// <summary>
        /// Executes sql described by a <see cref="SQLStatementType"/>
        /// </summary>
        /// <returns>The resulting <see cref="SolvofenDataTable"/></returns>
        public override SolvofenDataTable ExecuteSQL(SQLStatementType sqlStatement)
        {
            return dbManager.ExecuteSQL(sqlStatement);
        }


        /// <summary>
        /// Executes a select query and returns the SolvofenDataTable
        /// </summary>
        /// <param name="qryText"></param>
        /// <param name="parameterValues"></param>
        /// <returns></returns>
        public override SolvofenDataTable ExecuteSelectSQL(string qryText, object[] parameterValues)
        {
            return dbManager.ExecuteSelectSQL(qryText, parameterValues);
        }
        #endregion

        /// <summary>
        /// Returns the fully qualified catalog name
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <returns></returns>
        public override string GetFullyQualifiedCatalogName(string catalog, string schema)
        {
            // The incoming catalog and schema are deliberately replaced by null, since an Access
            // file has no catalog or schema to qualify.
            return dbManager.GetFullyQualifiedCatalogName(null, null);
        }

        /// <summary>
        /// Returns the fully qualified table name
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>

        public override string GetFullyQualifiedTableName(string catalog, string schema, string tableName)
        {
            return dbManager.GetFullyQualifiedTableName(catalog, schema, tableName);
        }

        /// <summary>
        /// Sets the current catalog name
        /// </summary>
        /// <param name="catalogName"></param>
        public override void SetCurrentCatalogName(string catalogName)
        {
            // Intentionally a no-op, because there is no current catalog to switch.
            return;
        }

        /// <summary>
        /// Sets the current schema name
        /// </summary>
        /// <param name="schemaName"></param>
        public override void SetCurrentSchemaName(string schemaName)
        {
            return;
        }
        #endregion

        #region Data Reading/Writing

        /// <summary>
        /// Gets an <see cref="DbDataReader"/>
        /// </summary>
        /// <param name="selectSQL"></param>
        /// <param name="connection"></param>
        /// <returns></returns>
        public override DbDataReader GetReader(string selectSQL, DbConnection connection)
        {
            // The null third argument passes no transaction or parameters through to the manager.
            return dbManager.GetReader(selectSQL, connection, null);
        }

        /// <summary>
        /// Imports data from a <see cref="DbDataReader"/> to a system table without specifying the columns
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="tableName"></param>
        /// <param name="reader"></param>
        /// <param name="commitSize"></param>
        /// <param name="tableCopyErrorThreshold"></param>
        /// <param name="dbCopyStatus"></param>
        /// <param name="progressForm"></param>
        public override void ImportData(string catalog, string schema, string tableName, DbDataReader reader, int commitSize, int tableCopyErrorThreshold, DbCopyStatus dbCopyStatus, TorlaTra.Dialogs.ProgressDLG progressForm)
        {
            DbManager.ImportData(catalog, schema, tableName, reader, commitSize, tableCopyErrorThreshold, dbCopyStatus, progressForm);
        }

        #endregion

        #region Editable DataGrid Methods
        /// <summary>
        /// Returns an INSERT/SELECT/UPDATE/DELETE statement with placeholders to be used in a command
        /// </summary>
        /// <param name="sqlType"></param>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public override string GetSQLPrototype(SQLType sqlType, string catalog, string schema, string tableName)
        {
            return dbManager.GetSQLPrototype(sqlType, catalog, schema, tableName);
        }

        /// <summary>
        /// Constructs a select SQL statement
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="tableName"></param>
        /// <param name="whereColumns"></param>
        /// <returns></returns>
        public override string GetSelectSQL(string catalog, string schema, string tableName, string[] whereColumns)
        {
            return dbManager.GetSelectSQL(catalog, schema, tableName, whereColumns);
        }

        /// <summary>
        /// Returns a string representing quoted catalog, schema and tablenames
        /// </summary>
        /// <param name="tableNameUsed"></param>
        /// <returns></returns>
        public override string[] GetTableSegments(string tableNameUsed)
        {
            return dbManager.GetTableSegments(tableNameUsed);
        }


        /// <summary>
        /// Updates the changed row in a table by generating an SQL using prepared statement
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="tableName"></param>
        /// <param name="dataRow"></param>
        /// <param name="originalValues"></param>
        public override void UpdateRowInTable(string catalog, string schema, string tableName, DataRow dataRow, object[] originalValues)
        {
            dbManager.UpdateRowInTable(catalog, schema, tableName, dataRow, originalValues);
        }

        /// <summary>
        /// Deletes a row in a table by using a prepared statement
        /// </summary>
        public override void DeleteRowFromTable(string catalog, string schema, string tableName, DataRow dataRow)
        {
            dbManager.DeleteRowFromTable(catalog, schema, tableName, dataRow);
        }

        /// <summary>
        /// Adds a row to a table
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="tableName"></param>
        /// <param name="dataRow"></param>
        public override void AddRowToTable(string catalog, string schema, string tableName, DataRow dataRow)
        {
            dbManager.AddRowToTable(catalog, schema, tableName, dataRow);
        }
        #endregion
        #endregion

        /// <summary>
        /// Returns a dbmanager specific "select top" clause
        /// </summary>
        /// <param name="fqtn"></param>
        /// <param name="maxRecsToReturn"></param>
        /// <returns></returns>
        public override string GetSelectSQLForMaxRows(string fqtn, long maxRecsToReturn)
        {
            // Access paging syntax. For example, maxRecsToReturn 100 and fqtn [Orders] give
            // "SELECT TOP 100 * FROM [Orders]". fqtn is concatenated as given, so it must already
            // be quoted.
            return "SELECT TOP " + maxRecsToReturn + " * FROM " + fqtn;
        }

        #region Internal Methods
        /// <summary>
        /// Builds a connection string from the supplied parameters 
        /// </summary>
        /// <param name="cp">Connection param</param>
        /// <param name="forDisplay">Used to filter certain pieces of the connectoin string</param>
        /// <returns></returns>
        internal static string GetConnectionString(ConnectionParamsType cp, bool forDisplay = true)
        {
            StringBuilder connectionString = new StringBuilder();

            // The ACE 12.0 provider opens both Access and Excel files.
            connectionString.Append("Provider=Microsoft.ACE.OLEDB.12.0;");

            // FilePath must be non-null, or Trim throws. The path is trimmed here, but the
            // extension test below uses the untrimmed value.
            connectionString.Append("Data Source=" + cp.FilePath.Trim() + ";");

            // The test is case-sensitive, so ".XLSX" gets no Excel extended property. Both
            // extensions are tagged Excel 8.0.
            if (cp.FilePath.EndsWith(".xls") || cp.FilePath.EndsWith(".xlsx"))
                connectionString.Append("Extended Properties=Excel 8.0;");

            // The display form stops here, so the password never appears in text shown to the
            // user.
            if (forDisplay)
                return connectionString.ToString();

            // An empty or null password adds no password key, which leaves an unprotected file
            // openable.
            if (cp.Password != null && cp.Password.Length > 0)
            {
                DbConnectionStringBuilder.AppendKeyValuePair(connectionString, "Jet OLEDB:Database Password", cp.Password);
                connectionString.Append(";");
            }

            return connectionString.ToString();
        } 
        #endregion
    }
}
