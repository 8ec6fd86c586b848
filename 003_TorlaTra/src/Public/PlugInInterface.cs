using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Windows.Controls;
using TorlaTra.DataObjects;
using TorlaTra.Dialogs;
using Solvofen.Shared;

namespace TorlaTra.Public
{
    #region Enumerations

    /// <summary>
    /// Selects the collection GetCollection returns. Every member carries an explicit number, so
    /// any code that stores these values or casts them from int relies on them. Leave existing
    /// numbers as they are and give a new member the next free number, 25.
    /// </summary>
    public enum CollectionIdEnumType
    {
        /// <summary>
        /// The names of members 0 to 4 match the common schema collections of ADO.NET's
        /// DbConnection.GetSchema. The names from Catalogs onward are not part of that common set,
        /// so a provider may lack some of them.
        /// </summary>
        MetaDataCollections = 0,
        Restrictions = 1,
        DataSourceInformation = 2,
        DataTypes = 3,
        ReservedWords = 4,
        Catalogs = 5,
        Schemas = 6,
        Columns = 7,
        ForeignKeys = 8,
        ForeignKeyColumns = 9,
        Functions = 10,
        Indexes = 11,
        IndexColumns = 12,
        PrimaryKeys = 13,
        Procedures = 14,
        ProcedureParameters = 15,
        Sequences = 16,
        Synonyms = 17,
        Tables = 18,
        Triggers = 19,
        UDF = 20,
        UniqueKeys = 21,
        Users = 22,
        Views = 23,
        ViewColumns = 24,
    };

    /// <summary>
    /// Declared without an access modifier, so it is internal. It cannot appear in the signature of
    /// any member of the public PlugInInterface, since a public signature may not expose an
    /// internal type.
    /// </summary>
    enum QueryParameterType
    {
        /// <summary>
        /// Only Boolean is fixed at 0; the rest count up in declaration order (Numeric 1, String 2,
        /// Date 3, Invalid 4), so inserting or reordering members shifts every later number.
        /// </summary>
        Boolean = 0,
        Numeric,
        String,
        Date,
        Invalid,
    };

    #endregion

    /// <summary>
    /// This interface represents a "Plug-In" for the TorlaTra framework.  Provides access
    /// to a database of different implementations.
    /// </summary>
    public interface PlugInInterface
    {
        #region PlugIn Identification and Capabilities

        string GetName();
        string GetDescription();
        DataSourceEnumType GetDataSourceType();
        /// <summary>
        /// Every member below must still be implemented even where an engine lacks the feature,
        /// since a C# interface has no optional members. This query is the one place a plug-in can
        /// report what it supports.
        /// </summary>
        bool HasCapability(DataSourceCapability capability);
        /// <summary>
        /// The returned text ends up in SQL for this plug-in's own provider, so it must match that
        /// provider's parameter syntax rather than a common form.
        /// </summary>
        string GetSQLParameterMarker();
        /// <summary>
        /// Read together with GetSQLParameterMarker: it tells callers whether a position belongs
        /// after each marker, as positional and named parameter styles differ between providers.
        /// </summary>
        bool AppendSQLParameterPosition();
        /// <summary>
        /// Prefix and suffix are separate calls so an engine whose quoting opens and closes with
        /// different characters can return each side; both must come from the same style.
        /// </summary>
        string GetSchemaSeparatorPrefix();
        string GetSchemaSeparatorSuffix();
        /// <summary>
        /// Same prefix and suffix split as above, kept apart from the schema pair since an engine
        /// may quote column names differently from schema separators.
        /// </summary>
        string GetColumnNamePrefix();
        string GetColumnNameSuffix();

        #endregion

        #region Connection

        /// <summary>
        /// Returns the user control that will be used to capture the connection parameters
        /// for this PlugIn.
        /// </summary>
        /// <returns></returns>
        UserControl GetConnectionParamsControl();

        /// <summary>
        /// Validates the connection params UI to make sure all required fields are filled in.
        /// </summary>
        /// <param name="userControl"></param>
        /// <param name="error"></param>
        /// <param name="connectionParams"></param>
        void ValidateConnectionParamsControl(UserControl userControl, out ErrorType error, out ConnectionParamsType connectionParams, out bool useableAsPublic);

        /// <summary>
        /// Returns the same ConnectionParamsType that EstablishConnection takes, so a saved
        /// connection string can be turned back into input for connecting.
        /// </summary>
        ConnectionParamsType DecodeConnectionString(string connectionString);

        /// <summary>
        /// Establish a connection to the database using the parameters passed in
        /// </summary>
        /// <param name="connectionParams"></param>
        /// <returns></returns>
        bool EstablishConnection(ConnectionParamsType connectionParams);

        /// <summary>
        /// Begins a transaction.
        /// </summary>
        void StartTransaction();

        /// <summary>
        /// Commits a previously started transaction.
        /// </summary>
        void CommitTransaction();

        /// <summary>
        /// Rolls back a previously started transaction.
        /// </summary>
        void RollbackTransaction();

        /// <summary>
        /// Returns the underlying connection for this plugIn
        /// </summary>
        /// <returns></returns>
        DbConnection GetConnection();

        /// <summary>
        /// Returns the "Title" of this connection.  Used to display the name
        /// of the connection in the left-side tree control of the main form.
        /// </summary>
        /// <returns></returns>
        string GetConnectionTitle();

        /// <summary>
        /// Returns the unique identifier for this connection.
        /// </summary>
        /// <returns></returns>
        string GetConnectionGuid();

        /// <summary>
        /// Returns the connection string used to connect to the database that can be displayed
        /// to the used when viewing properties
        /// </summary>
        /// <returns></returns>
        string GetConnectionStringForDisplay();

        #endregion

        #region Data Source Information


        /// <summary>
        /// Returns a snapshot of a metadata collection from the provides.  This will vary depending
        /// on the underlying provider (SQL Server, Oracle, ODBC, etc.)
        /// </summary>
        DataTable GetCollection(CollectionIdEnumType collectionIdEnum);

        /// <summary>
        /// Returns a list of the metadata collections available from this provider
        /// </summary>
        /// <returns></returns>
        DataTable GetMetaDataCollections();

        /// <summary>
        /// Returns a list of the different restrictions the underlying provider supports
        /// </summary>
        /// <returns></returns>
        DataTable GetRestrictions();

        /// <summary>
        /// Returns basic information about the underlying provider and version, etc.
        /// </summary>
        /// <returns></returns>
        DataTable GetDataSourceInformation();

        /// <summary>
        /// Returns a list of the data types supported by this plugIn
        /// </summary>
        /// <returns></returns>
        DataTable GetDataTypes();

        /// <summary>
        /// Returns a list of all data types for this datasource.
        /// </summary>
        /// <returns></returns>
        List<DataTypeDOType> GetDataTypesEx();

        /// <summary>
        /// Returns a list of reserved words for this datasource
        /// </summary>
        /// <returns></returns>
        DataTable GetReservedWords();

        #endregion

        #region Catalogs and Schemas

        /// <summary>
        /// Returns a list of the 'catalogs' available via this connection.
        /// </summary>
        /// <returns></returns>
        DataTable GetCatalogs();

        /// <summary>
        /// Returns a list of the schmeas that exist within a specified catalog.
        /// </summary>
        /// <param name="catalog"></param>
        /// <returns></returns>
        DataTable GetSchemas(string catalog);

        /// <summary>
        /// Name-only form of GetCatalogs; returns a plain string array rather than a DataTable.
        /// </summary>
        string[] GetCatalogNames();

        /// <summary>
        /// Scoped by catalog, as GetSchemas is.
        /// </summary>
        string[] GetSchemaNames(string catalog);

        #endregion

        #region Tables

        DataTable GetTables(string catalog, string schema);

        /// <summary>
        /// All three fill flags default to true, so a caller that wants less work done must pass
        /// false explicitly; tableName defaults to null. These defaults come from this declaration
        /// whenever a call goes through PlugInInterface, because C# compiles default values into
        /// the caller. An implementing class's own defaults apply only when called through the
        /// class type, and changing one here needs callers rebuilt.
        /// </summary>
        ListOfTablesDOType[] GetTablesEx(string catalog, string schema, bool fillColumnDetails = true, bool fillRowCounts = true, bool getTableComments = true, string tableName = null);

        #endregion

        #region Columns

        /// <summary>
        /// Returns a list of columns in the specified table
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        DataTable GetTableColumns(string catalog, string schema, string tableName);

        /// <summary>
        /// By default every column detail is requested; populateOnlyColumnNames set to true asks
        /// for names only, and columnNamePattern defaults to null. The same call-site rule for
        /// defaults applies as on GetTablesEx.
        /// </summary>
        List<ListOfColumnsDOType> GetTableColumnsEx(string catalog, string schema, string tableName, string columnNamePattern = null, bool populateOnlyColumnNames = false);

        #endregion

        #region Index and Primary Keys

        /// <summary>
        /// Returns a list and information about the primary keys in the specified table
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        IndexDO GetPrimaryKeys(string catalog, string schema, string tableName);

        /// <summary>
        /// Returns a list of indexes for the specified table
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        DataTable GetIndexes(string catalog, string schema, string tableName);

        /// <summary>
        /// Returns a list of indexes for the specified table
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        List<IndexDO> GetIndexesEx(string catalog, string schema, string tableName);

        #endregion

        #region Views


        /// <summary>
        /// viewName is optional in both view listings and defaults to null; keep the two
        /// declarations' defaults alike so the DataTable and typed forms are called the same way
        /// when it is left out.
        /// </summary>
        DataTable GetViews(string catalog, string schema, string viewName = null);
        List<ViewDOType> GetViewsEx(string catalog, string schema, string viewName = null);

        /// <summary>
        /// Creates a view using the View definition object.
        /// </summary>
        /// <param name="viewDO"></param>
        void CreateView(ViewDOType viewDO);

        /// <summary>
        /// Drops an existing view using the underlying View definition object.
        /// </summary>
        /// <param name="viewDO"></param>
        void DropView(ViewDOType viewDO);

        /// <summary>
        /// Allows the user to edit the view.
        /// </summary>
        /// <param name="viewDO"></param>
        void EditView(ViewDOType viewDO);

        /// <summary>
        /// Renames an existing view
        /// </summary>
        /// <param name="viewDO"></param>
        /// <param name="newName"></param>
        void RenameView(ViewDOType viewDO, string newName);

        /// <summary>
        /// Takes a single view name, unlike the listings above, where it is optional.
        /// </summary>
        DataTable GetViewColumns(string catalog, string schema, string viewName);

        #endregion

        #region Other Database Objects

        /// <summary>
        /// These three listings are scoped by catalog and schema only and come back as DataTables.
        /// </summary>
        DataTable GetStoredProcedures(string catalog, string schema);

        DataTable GetTriggers(string catalog, string schema);

        DataTable GetUsers(string catalog, string schema);

        #endregion

        #region Create, Drop, Rename Database and Schema

        /// <summary>
        /// Displays a database creation dialog (UI) to the user which allows the
        /// database to be created.
        /// </summary>
        /// <returns></returns>
        string CreateDatabase();

        /// <summary>
        /// Creates a schema within the database/catalog (if the underlying RDBMS supports
        /// this construct).
        /// </summary>
        /// <returns></returns>
        string CreateSchema();

        /// <summary>
        /// Drops a database (schema) from the database.
        /// </summary>
        /// <param name="catalog"></param>
        /// <returns></returns>
        bool DropDatabase(string catalog);

        /// <summary>
        /// Reports the outcome as a bool, like DropDatabase, while CreateDatabase and CreateSchema
        /// return strings.
        /// </summary>
        bool RenameDatabase(string oldName, string newName);

        #endregion

        #region Backup, Restore Databases

        /// <summary>
        /// Backs up a database/schema.
        /// </summary>
        /// <param name="databaseName"></param>
        void BackupDatabase(string databaseName);

        /// <summary>
        /// ESTABLISH CONNECTION FIRST!
        /// 
        /// Restores a database that was previously backed up.
        /// </summary>
        /// <param name="databaseName"></param>
        void RestoreDatabase(string databaseName);

        #endregion

        #region Attach, Detach, Backup, Restore, Shrink, Change Password

        /// <summary>
        /// Attach the designated database
        /// </summary>
        /// <returns></returns>
        bool AttachDatabase();

        /// <summary>
        /// Detach the designated database.
        /// </summary>
        /// <param name="databaseName"></param>
        /// <returns></returns>
        bool DetachDatabase(string databaseName);

        /// <summary>
        /// Changes the password for a database
        /// </summary>
        void ChangeDatabasePassword();

        /// <summary>
        /// Repairs a database
        /// </summary>
        void RepairDatabase();

        /// <summary>
        /// Shrinks the database
        /// </summary>
        /// <param name="databaseName"></param>
        void ShrinkDatabase(string databaseName);

        /// <summary>
        /// Creates a new database user for the database
        /// </summary>
        void CreateDatabaseUser();

        #endregion

        #region Table "Admin"

        /// <summary>
        /// Truncates all of the tables in the effective catalog and schema
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        void TruncateAllTables(string catalog, string schema);

        /// <summary>
        /// Drops all of the tables in the effective catalog and schema
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        void DropAllTables(string catalog, string schema);

        /// <summary>
        /// Checks to see if a table of this name exists.
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        bool DoesTableExist(string catalog, string schema, string tableName);

        /// <summary>
        /// Creates a table will the specified attributes
        /// </summary>
        string CreateTable(TableDefinitionType tableDef);

        /// <summary>
        /// Generates a "create table" SQL statement for the table described in the 'tableDef' parameter
        /// </summary>
        /// <param name="tableDef"></param>
        /// <returns></returns>
        string GenerateCreateTableSQL(TableDefinitionType tableDef);

        /// <summary>
        /// Allows the user to edit the definition of the passed table
        /// </summary>
        /// <param name="tableDef"></param>
        void EditTable(TableDefinitionType tableDef);

        /// <summary>
        /// Returns the type that CreateTable, GenerateCreateTableSQL, EditTable and the host's
        /// CompareDataInTablesUI accept, so a definition read through one plug-in can be handed to
        /// another plug-in's CreateTable. The src prefix marks the table being read.
        /// </summary>
        TableDefinitionType GetTableDefinition(string srcCatalog, string srcSchema, string srcTableName);

        /// <summary>
        /// Given an index definition object, generates the CREATE INDEX script/sql for the object
        /// </summary>
        /// <param name="indexDO"></param>
        /// <returns></returns>
        string GetCreateIndexSQL(IndexDO indexDO);

        /// <summary>
        /// Renames a table in the specified catalog and schema.
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="oldTableName"></param>
        /// <param name="newTableName"></param>
        bool RenameTable(string catalog, string schema, string oldTableName, string newTableName);

        /// <summary>
        /// Truncates the specified table (removes all records from the table).
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="tableName"></param>
        void TruncateTable(string catalog, string schema, string tableName);

        /// <summary>
        /// Drops the specified table.
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="tableName"></param>
        bool DropTable(string catalog, string schema, string tableName);

        /// <summary>
        /// Returns a list of tables that have a column whose name matches the specified search parameters.
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="searchString"></param>
        /// <param name="searchContaining"></param>
        /// <param name="isExactSearch"></param>
        /// <returns></returns>
        List<ListOfColumnsDOType> GetTablesByColumnName(string catalog, string schema, string searchString, bool searchContaining, bool isExactSearch = false);

        #endregion

        #region SQL Execution / Query Return Functions

        /// <summary>
        /// Executes a 'Select' SQL query using the specified object in the variable 'QueryData'.
        /// </summary>
        /// <param name="qd"></param>
        /// <returns></returns>
        SolvofenDataTable ExecuteQuery(QueryData qd);

        /// <summary>
        /// Executes arbitrary SQL text against the datasource.
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        int ExecuteSQL(string sql);

        /// <summary>
        /// Executes a SQL statement that consists of a SQL text and a collection of parameters.
        /// </summary>
        /// <param name="sqlStatement"></param>
        /// <returns></returns>
        SolvofenDataTable ExecuteSQL(SQLStatementType sqlStatement);

        /// <summary>
        /// Returns a table as the result of executing the passed 'select' statement
        /// and collection of parameters.
        /// </summary>
        /// <param name="qryText"></param>
        /// <param name="parameterValues"></param>
        /// <returns></returns>
        SolvofenDataTable ExecuteSelectSQL(string qryText, object[] parameterValues);

        #endregion

        #region SQL and Table/Schema Generation

        /// <summary>
        /// Returns a string which is used to help build a fully qualified [schema].[tablename] or [catalog].[schema].[tablename]
        /// </summary>
        /// <returns></returns>
        string GetFullyQualifiedCatalogName(string catalog, string schema);

        /// <summary>
        /// Takes the same catalog and schema as GetFullyQualifiedCatalogName plus the table name.
        /// </summary>
        string GetFullyQualifiedTableName(string catalog, string schema, string tableName);

        /// <summary>
        /// Sets the current catalog (this is typically set before queries are run)
        /// </summary>
        /// <param name="catalog"></param>
        void SetCurrentCatalogName(string catalog);

        /// <summary>
        /// Sets the current database schema (typically set before queries are run).
        /// </summary>
        /// <param name="schema"></param>
        void SetCurrentSchemaName(string schema);

        #endregion

        #region Data Copy Support

        /// <summary>
        /// Returns a reader for the current select SQL. Used for copy.
        /// </summary>
        /// <param name="selectSQL"></param>
        /// <param name="connection"></param>
        /// <returns></returns>
        DbDataReader GetReader(string selectSQL, DbConnection connection);

        /// <summary>
        /// Imports data from another source/query (i.e. copies the data to a table in this datasource).
        /// </summary>
        /// <param name="tarCatalog"></param>
        /// <param name="tarSchema"></param>
        /// <param name="srcTableName"></param>
        /// <param name="reader"></param>
        /// <param name="commitSize"></param>
        /// <param name="tableCopyErrorThreshold"></param>
        /// <param name="dbCopyStatus"></param>
        /// <param name="progressForm"></param>
        void ImportData(string tarCatalog, string tarSchema, string srcTableName, DbDataReader reader, int commitSize, int tableCopyErrorThreshold, DbCopyStatus dbCopyStatus, ProgressDLG progressForm);

        #endregion

        #region SQL Statement/Script Generation

        /// <summary>
        /// Takes catalog, schema and table separately rather than one qualified name, leaving the
        /// plug-in to quote and join them.
        /// </summary>
        string GetSQLPrototype(SQLType sqlType, string catalog, string schema, string tableName);

        /// <summary>
        /// Returns a select sql using the indicated table and set of where columns
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        string GetSelectSQL(string catalog, string schema, string tableName, string[] whereColumns);

        /// <summary>
        /// Returns an array of string containing the 'segments' of the passed table name
        /// </summary>
        /// <param name="tableNameUsed"></param>
        /// <returns></returns>
        string[] GetTableSegments(string tableNameUsed);

        #endregion

        #region Table/Row CRUD Operations

        /// <summary>
        /// Updates a row in the specified table (catalog and schema).
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="tableName"></param>
        void UpdateRowInTable(string catalog, string schema, string tableName, DataRow dataRow, object[] originalValues);

        /// <summary>
        /// Deletes a row from the specified table (catalog and schema).
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="tableName"></param>
        /// <param name="dataRow"></param>
        void DeleteRowFromTable(string catalog, string schema, string tableName, DataRow dataRow);

        /// <summary>
        /// Adds a new row to the specified table (catalog and schema)
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="schema"></param>
        /// <param name="tableName"></param>
        /// <param name="dataRow"></param>
        void AddRowToTable(string catalog, string schema, string tableName, DataRow dataRow);

        #endregion

        #region Misc Functions

        /// <summary>
        /// Takes a select query and turns it into a version that should only return a max
        /// number of rows.  Used to take queries and return the first page or two of data
        /// quickly.
        /// </summary>
        /// <returns></returns>
        string GetSelectSQLForMaxRows(string fqtn, long maxRecsToReturn);

        #endregion
    }
}
