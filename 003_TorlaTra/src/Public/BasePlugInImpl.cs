/*
 * Gives data-source plugins a base class that implements PlugInInterface with one virtual member
 * per operation: connection setup and transactions, metadata queries, DDL, SQL execution, data
 * import and inline row edits. A concrete plugin derives from it and overrides only what its data
 * source supports. Every member left alone throws NotImplementedException, except
 * GetSelectSQLForMaxRows, which returns null. The class has no fields, so it keeps no connection
 * or other state of its own; any state lives in the subclass. Because the members are virtual,
 * calls made through PlugInInterface run the subclass override.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Windows.Controls;
using Solvofen.Shared;
using TorlaTra.Dialogs;

namespace TorlaTra.Public
{
    /// <summary>
    /// A default implementation of the plugin methods.
    /// </summary>
    public abstract class BasePlugInImpl : PlugInInterface
    {
        public virtual string GetName()
        {
            // A plugin that does not override this fails at the first call with an exception; it
            // does not get back an empty name.
            throw new NotImplementedException();
        }

        public virtual string GetDescription()
        {
            throw new NotImplementedException();
        }

        public virtual DataSourceEnumType GetDataSourceType()
        {
            throw new NotImplementedException();
        }

        public virtual bool HasCapability(DataSourceCapability capability)
        {
            // The base does not answer false for capabilities it does not know. It throws, so a
            // caller that probes capabilities on a plugin without an override gets an exception,
            // not a "no".
            throw new NotImplementedException();
        }

        public virtual string GetSQLParameterMarker()
        {
            // No default marker is supplied. A plugin used to build parameterized SQL needs its
            // own override of this member and of AppendSQLParameterPosition, or the first call
            // throws.
            throw new NotImplementedException();
        }

        public virtual bool AppendSQLParameterPosition()
        {
            throw new NotImplementedException();
        }

        public virtual string GetSchemaSeparatorPrefix()
        {
            // Each prefix and suffix getter throws on its own, so a plugin that overrides only one
            // half of a pair still fails on the other half.
            throw new NotImplementedException();
        }

        public virtual string GetSchemaSeparatorSuffix()
        {
            throw new NotImplementedException();
        }

        public virtual string GetColumnNamePrefix()
        {
            throw new NotImplementedException();
        }

        public virtual string GetColumnNameSuffix()
        {
            throw new NotImplementedException();
        }

        public virtual UserControl GetConnectionParamsControl()
        {
            throw new NotImplementedException();
        }

        public virtual void ValidateConnectionParamsControl(UserControl userControl, out ErrorType error,
                                                            out ConnectionParamsType connectionParams, out bool useableAsPublic)
        {
            // C# requires an override to assign all three out parameters on every path that
            // returns normally. The base throws before assigning any of them, so a caller never
            // sees partly filled results from it.
            throw new NotImplementedException();
        }

        public virtual ConnectionParamsType DecodeConnectionString(string connectionString)
        {
            // This produces the same ConnectionParamsType that ValidateConnectionParamsControl
            // outputs and EstablishConnection takes, so connection parameters can come either from
            // a string or from the control.
            throw new NotImplementedException();
        }

        public virtual bool EstablishConnection(ConnectionParamsType connectionParams)
        {
            // The base throws instead of returning false, so an unsupported plugin shows up as an
            // exception, not as a failed connection attempt.
            throw new NotImplementedException();
        }

        public virtual void StartTransaction()
        {
            // Start, commit and rollback each throw here on their own. A plugin that overrides
            // StartTransaction alone still has CommitTransaction and RollbackTransaction throwing.
            throw new NotImplementedException();
        }

        public virtual void CommitTransaction()
        {
            throw new NotImplementedException();
        }

        public virtual void RollbackTransaction()
        {
            throw new NotImplementedException();
        }

        public virtual DbConnection GetConnection()
        {
            // GetReader takes a DbConnection as a parameter, so the connection an override returns
            // here is one value a caller can pass to it.
            throw new NotImplementedException();
        }

        public virtual string GetConnectionTitle()
        {
            throw new NotImplementedException();
        }

        public virtual string GetConnectionGuid()
        {
            throw new NotImplementedException();
        }

        public virtual string GetConnectionStringForDisplay()
        {
            throw new NotImplementedException();
        }

        public virtual DataTable GetCollection(CollectionIdEnumType collectionIdEnum)
        {
            // The DataTable getters from GetCollection through GetReservedWords are independent.
            // Overriding GetDataTypes does not make GetDataTypesEx work, or the other way round,
            // because neither base version calls the other.
            throw new NotImplementedException();
        }

        public virtual DataTable GetMetaDataCollections()
        {
            throw new NotImplementedException();
        }

        public virtual DataTable GetRestrictions()
        {
            throw new NotImplementedException();
        }

        public virtual DataTable GetDataSourceInformation()
        {
            throw new NotImplementedException();
        }

        public virtual DataTable GetDataTypes()
        {
            throw new NotImplementedException();
        }

        public virtual List<DataTypeDOType> GetDataTypesEx()
        {
            throw new NotImplementedException();
        }

        public virtual DataTable GetReservedWords()
        {
            throw new NotImplementedException();
        }

        public virtual DataTable GetCatalogs()
        {
            throw new NotImplementedException();
        }

        public virtual DataTable GetSchemas(string catalog)
        {
            // The catalog string is not checked here for null or empty values; any checking of
            // catalog names is left to the override.
            throw new NotImplementedException();
        }

        public virtual string[] GetCatalogNames()
        {
            throw new NotImplementedException();
        }

        public virtual string[] GetSchemaNames(string catalog)
        {
            throw new NotImplementedException();
        }

        public virtual DataTable GetTables(string catalog, string schema)
        {
            throw new NotImplementedException();
        }

        /// <param name="tableName">Can be a single table name, or a search pattern. E.g. "employee","employee*", etc.</param>
        public virtual ListOfTablesDOType[] GetTablesEx(string catalog, string schema, bool fillColumnDetails = true, bool fillRowCounts = true,
                                                        bool getTableComments = true, string tableName = null)
        {
            // The optional arguments default to full detail and no name filter. C# takes
            // optional-argument defaults from the compile-time type used in the call, so an
            // override that declares other defaults only changes calls made through the subclass
            // type.
            throw new NotImplementedException();
        }

        public virtual DataTable GetTableColumns(string catalog, string schema, string tableName)
        {
            throw new NotImplementedException();
        }

        public virtual List<ListOfColumnsDOType> GetTableColumnsEx(string catalog, string schema, string tableName, string columnNamePattern = null,
                                                                   bool populateOnlyColumnNames = false)
        {
            // When only catalog, schema and table are passed, columnNamePattern is null and
            // populateOnlyColumnNames is false; what a null pattern means is decided by the
            // override.
            throw new NotImplementedException();
        }

        public virtual IndexDO GetPrimaryKeys(string catalog, string schema, string tableName)
        {
            // This returns a single IndexDO, unlike GetIndexesEx, which returns a list.
            throw new NotImplementedException();
        }

        public virtual DataTable GetIndexes(string catalog, string schema, string tableName)
        {
            throw new NotImplementedException();
        }

        public virtual List<IndexDO> GetIndexesEx(string catalog, string schema, string tableName)
        {
            throw new NotImplementedException();
        }

        public virtual DataTable GetViews(string catalog, string schema, string viewName = null)
        {
            // viewName defaults to null, so a call without it passes null to the override, which
            // decides whether that means all views.
            throw new NotImplementedException();
        }

        public virtual List<ViewDOType> GetViewsEx(string catalog, string schema, string viewName = null)
        {
            throw new NotImplementedException();
        }

        public virtual void CreateView(ViewDOType viewDO)
        {
	        // The view DDL members take a ViewDOType, not catalog, schema and name strings, so
	        // everything that identifies the view comes from that object; RenameView also takes
	        // the new name as a separate argument.
	        throw new NotImplementedException();
        }

        public virtual void DropView(ViewDOType viewDO)
        {
	        throw new NotImplementedException();
        }

        public virtual void EditView(ViewDOType viewDO)
        {
	        throw new NotImplementedException();
        }

        public virtual void RenameView(ViewDOType viewDO, string newName)
        {
	        throw new NotImplementedException();
        }

        public virtual DataTable GetViewColumns(string catalog, string schema, string viewName)
        {
            throw new NotImplementedException();
        }

        public virtual DataTable GetStoredProcedures(string catalog, string schema)
        {
            throw new NotImplementedException();
        }

        public virtual DataTable GetTriggers(string catalog, string schema)
        {
            throw new NotImplementedException();
        }

        public virtual DataTable GetUsers(string catalog, string schema)
        {
            throw new NotImplementedException();
        }

        public virtual string CreateDatabase()
        {
            throw new NotImplementedException();
        }

        public virtual string CreateSchema()
        {
            throw new NotImplementedException();
        }

        public virtual bool DropDatabase(string catalog)
        {
            // The database members that return bool throw here instead of returning false, so an
            // unsupported operation shows up as NotImplementedException, not as a false result.
            throw new NotImplementedException();
        }

        public virtual bool RenameDatabase(string oldName, string newName)
        {
            throw new NotImplementedException();
        }

        public virtual void BackupDatabase(string databaseName)
        {
            throw new NotImplementedException();
        }

        public virtual void RestoreDatabase(string databaseName)
        {
            throw new NotImplementedException();
        }

        public virtual bool AttachDatabase()
        {
            throw new NotImplementedException();
        }

        public virtual bool DetachDatabase(string databaseName)
        {
            throw new NotImplementedException();
        }

        public virtual void ChangeDatabasePassword()
        {
            throw new NotImplementedException();
        }

        public virtual void RepairDatabase()
        {
            throw new NotImplementedException();
        }

        public virtual void ShrinkDatabase(string databaseName)
        {
            throw new NotImplementedException();
        }

        public virtual void CreateDatabaseUser()
        {
            throw new NotImplementedException();
        }

        public virtual void TruncateAllTables(string catalog, string schema)
        {
            // These act on a whole catalog and schema in one call. The base throws before doing
            // anything, so calling them on a plugin without an override changes no data.
            throw new NotImplementedException();
        }

        public virtual void DropAllTables(string catalog, string schema)
        {
            throw new NotImplementedException();
        }

        public virtual bool DoesTableExist(string catalog, string schema, string tableName)
        {
            throw new NotImplementedException();
        }

        public virtual string CreateTable(TableDefinitionType tableDef)
        {
            // CreateTable and GenerateCreateTableSQL are independent here. Overriding the SQL
            // generator does not give CreateTable a working default, because the base CreateTable
            // does not call it.
            throw new NotImplementedException();
        }

        public virtual string GenerateCreateTableSQL(TableDefinitionType tableDef)
        {
            throw new NotImplementedException();
        }

        public virtual void EditTable(TableDefinitionType tableDef)
        {
            throw new NotImplementedException();
        }

        public virtual TableDefinitionType GetTableDefinition(string srcCatalog, string srcSchema, string srcTableName)
        {
            throw new NotImplementedException();
        }

        public virtual string GetCreateIndexSQL(IndexDO indexDO)
        {
            throw new NotImplementedException();
        }
        
        public virtual bool RenameTable(string catalog, string schema, string oldTableName, string newTableName)
        {
            throw new NotImplementedException();
        }

        public virtual void TruncateTable(string catalog, string schema, string tableName)
        {
            throw new NotImplementedException();
        }

        public virtual bool DropTable(string catalog, string schema, string tableName)
        {
            throw new NotImplementedException();
        }

        public virtual List<ListOfColumnsDOType> GetTablesByColumnName(string catalog, string schema, string searchString, bool searchContaining, bool isExactSearch = false)
        {
            // isExactSearch is optional and defaults to false, so a call with four arguments runs
            // the non-exact form in any override that keeps this declaration.
            throw new NotImplementedException();
        }

        public virtual SolvofenDataTable ExecuteQuery(QueryData qd)
        {
            throw new NotImplementedException();
        }

        public virtual int ExecuteSQL(string sql)
        {
            // ExecuteSQL has two overloads. The string form returns an int, and the
            // SQLStatementType form returns a SolvofenDataTable; the compiler chooses between them
            // by the type of the argument.
            throw new NotImplementedException();
        }

        public virtual SolvofenDataTable ExecuteSQL(SQLStatementType sqlStatement)
        {
            throw new NotImplementedException();
        }

        public virtual SolvofenDataTable ExecuteSelectSQL(string qryText, object[] parameterValues)
        {
            throw new NotImplementedException();
        }

        public virtual string GetSelectSQLForMaxRows(string fqtn, Int64 maxRecsToReturn)
        {
            // This is the only member that does not throw by default. It returns null, so
            // GetSelectSQLForMaxRows("x", 100) gives null on a plugin without an override, and
            // callers have to handle a null string, not an exception.
            return null;
        }

        public virtual string GetFullyQualifiedCatalogName(string catalog, string schema)
        {
            throw new NotImplementedException();
        }

        public virtual string GetFullyQualifiedTableName(string catalog, string schema, string tableName)
        {
            throw new NotImplementedException();
        }

        public virtual void SetCurrentCatalogName(string catalog)
        {
            // Nothing is stored by the base, because the class has no fields. Remembering a
            // current catalog or schema is entirely up to the override.
            throw new NotImplementedException();
        }

        public virtual void SetCurrentSchemaName(string schema)
        {
            throw new NotImplementedException();
        }

        public virtual DbDataReader GetReader(string selectSQL, DbConnection connection)
        {
            // The connection is passed in rather than taken from GetConnection, so a reader can be
            // opened on any DbConnection the caller supplies.
            throw new NotImplementedException();
        }

        public virtual void ImportData(string tarCatalog, string tarSchema, string srcTableName, DbDataReader reader, int commitSize,
                                       int tableCopyErrorThreshold, DbCopyStatus dbCopyStatus, ProgressDLG progressForm)
        {
            // The base throws before touching the reader, so the reader keeps its current
            // position, is not closed, and stays the caller's to dispose.
            throw new NotImplementedException();
        }

        public virtual string GetSQLPrototype(SQLType sqlType, string catalog, string schema, string tableName)
        {
            throw new NotImplementedException();
        }

        public virtual string GetSelectSQL(string catalog, string schema, string tableName, string[] whereColumns)
        {
            throw new NotImplementedException();
        }

        public virtual string[] GetTableSegments(string tableNameUsed)
        {
            throw new NotImplementedException();
        }

        // used for inline grid update
        public virtual void UpdateRowInTable(string catalog, string schema, string tableName, DataRow dataRow, object[] originalValues)
        {
            // Only this member receives the pre-edit values as a separate array;
            // DeleteRowFromTable and AddRowToTable get just the DataRow.
            throw new NotImplementedException();
        }

        // used for inline grid update
        public virtual void DeleteRowFromTable(string catalog, string schema, string tableName, DataRow dataRow)
        {
            // As with updates, the row is identified only through the DataRow handed in; the base
            // throws before reading it.
            throw new NotImplementedException();
        }

        // used for inline grid update
        public virtual void AddRowToTable(string catalog, string schema, string tableName, DataRow dataRow)
        {
            // The base throws without touching dataRow, so a failed add leaves the grid's row
            // exactly as the caller passed it.
            throw new NotImplementedException();
        }
    }
}
