using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data;
using System.Text;
using System.Windows.Controls;
using TorlaTra.Dialogs;
using TorlaTra.Public;
using Solvofen.Shared;
using TorlaTra;
using Oracle.ManagedDataAccess.Client;
namespace RenneLorOraclePlugIn
{
	/// <summary>
	/// Oracle plug-in entry point. Most members forward to the OracleDbManager that is set by
	/// ValidateConnectionParamsControl or EstablishConnection, so calling them before either has
	/// succeeded dereferences a null manager.
	/// </summary>
	public class PlugInImpl : BasePlugInImpl
	{
		#region Private Constants

		/// <summary>
		/// Keys matched by prefix in DecodeConnectionString. The "Data Source", "User Id",
		/// "Password" and "DBA Privilege" spellings must stay in step with what GetConnectionString
		/// writes, or a round trip loses fields.
		/// </summary>
		private const string DATA_SOURCE = "Data Source";
		private const string USERID = "User Id";
		private const string PASSWORD = "Password";
		private const string DBA_PRIVILEGE = "DBA Privilege";
		/// <summary>
		/// These markers are matched case-sensitively inside the descriptor, unlike the key
		/// prefixes, which ignore case.
		/// </summary>
		private const string HOST_EQUALS = "HOST=";
		private const string PORT_EQUALS = "PORT=";
		private const string SERVICE_NAME_EQUALS = "SERVICE_NAME=";
		/// <summary>
		/// "Server", "Instance", "UserId" and "Pwd" are read by DecodeConnectionString but never
		/// written by GetConnectionString.
		/// </summary>
		private const string SERVER = "Server";
		private const string INSTANCE = "Instance";
		private const string USER_ID = "UserId";
		private const string PWD = "Pwd";

		#endregion // Private Constants

		#region Private Members

		private PlugInHelper							plugInHelper;
		/// <summary>
		/// Replaced only after a new manager has opened and closed a test connection, so a failed
		/// attempt leaves the previous manager in place.
		/// </summary>
		private OracleDbManager							dbManager;
		internal OracleDbManager DbManager
		{
			get { return dbManager; }
		}

		#endregion // Private Members

		#region Implementation of the IDbExplorerPlugIn interface

		#region Construction and initialization

		public PlugInImpl()
		{
			// The helper keeps a back reference to this instance.
			plugInHelper = new PlugInHelper(this);
		}
		
		#endregion

		#region General Properties

		/// <summary>
		/// Returns the name of the PlugIn.
		/// </summary>
		/// <returns>An information string</returns>
		public override string GetName()
		{
			return "Oracle";
		}

		/// <summary>
		/// Returns a description of the PlugIn.
		/// </summary>
		/// <returns>An information string</returns>
		public override string GetDescription()
		{
			return "Oracle PlugIn for TorlaTra";
		}

		/// <summary>
		/// Returns the data source enum type.
		/// </summary>
		/// <returns>An enum value</returns>
		public override DataSourceEnumType GetDataSourceType()
		{
			return DataSourceEnumType.Oracle;
		}
	
		/// <summary>
		/// Indicates whether this data source has the specified capability.
		/// </summary>
		public override bool HasCapability(DataSourceCapability capability)
		{
			return this.DbManager.HasCapability(capability);
		}

		/// <summary>
		/// Gets the symbol used in parameters in SQL statements.
		/// </summary>
		public override string GetSQLParameterMarker()
		{
			return this.dbManager.GetSQLParameterMarker();
		}

		/// <summary>
		/// Indicates whether parameter positions should be appended to parameter names in parameterized SQL.
		/// </summary>
		public override bool AppendSQLParameterPosition()
		{
			return this.dbManager.AppendSQLParameterPosition();
		}

		/// <summary>
		/// Gets the prefix for a schema name that appears in a SQL statement.
		/// </summary>
		public override string GetSchemaSeparatorPrefix()
		{
			return this.dbManager.GetSchemaSeparatorPrefix();
		}

		/// <summary>
		/// Gets the suffix for a schema name that appears in a SQL statement.
		/// </summary>
		public override string GetSchemaSeparatorSuffix()
		{
			return this.dbManager.GetSchemaSeparatorSuffix();
		}

		/// <summary>
		/// Gets the prefix to put before a column name within a SQL statement.
		/// </summary>
		public override string GetColumnNamePrefix()
		{
			return this.dbManager.GetColumnNamePrefix();
		}

		/// <summary>
		/// Gets the suffix to put after a column name within a SQL statement.
		/// </summary>
		public override string GetColumnNameSuffix()
		{
			return this.dbManager.GetColumnNameSuffix();
		}
		#endregion

		#region Connection Support

		/// <summary>
		/// Returns the UserControl used to enter connection information.
		/// </summary>
		public override UserControl GetConnectionParamsControl()
		{
			UserControl		uc = new CreateConnectionUserControl();
			return uc;
		}

		/// <summary>
		/// Validates the specified connection-params control.
		/// </summary>
		/// <param name="userControl">User control to validate.</param>
		/// <param name="error">Param didn't validate if not null.</param>
		/// <param name="connectionParams">Return value containing connection parameters.</param>
		/// <param name="useableAsPublic">is the connection suitable to be used as a public connection</param>
		public override void ValidateConnectionParamsControl(
			UserControl userControl, out ErrorType error, out ConnectionParamsType connectionParams, out bool useableAsPublic)
		{
			CreateConnectionUserControl ucCreateConnection = (CreateConnectionUserControl)userControl;

			// validate data and create the connection manager if all is OK
			OracleDbManager	tempConnMngr = ucCreateConnection.Validate(out error, out connectionParams, out useableAsPublic);
			if (error != null)
			{
				// nothing to do here - stay on page and let user fix the problem
				return;
			}
			// Assigned only on success, so an invalid form keeps the old manager.
			this.dbManager = tempConnMngr;
		}

		/// <summary>
		/// Parses a "key=value;" connection string into connection params. The port starts at
		/// "1521" and only a Data Source descriptor overrides it. Each value is taken as everything
		/// after the key plus one character, so "User Id=scott" yields "scott", while "User Id =
		/// scott" yields " = scott".
		/// </summary>
		public override ConnectionParamsType DecodeConnectionString(string connectionString)
		{
			ConnectionParamsType cp;

			cp = new ConnectionParamsType(DataSourceEnumType.Oracle);
			cp.ServerPort = "1521";
			// Empty pieces are dropped, so a trailing ';' is harmless. A password containing ';'
			// is split apart; it is read again below from the whole string.
			string[] strArrayPieces = connectionString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
			int idxStart = 0, idxEnd = 0;
			foreach (string substr in strArrayPieces)
			{
				// Order matters. "USERID" must be tested after "User Id" and "PASSWORD" after
				// "Pwd", since each pair starts differently; a new key must not be a prefix of an
				// earlier one, or it is swallowed by that branch.
				if (substr.StartsWith(DATA_SOURCE, StringComparison.CurrentCultureIgnoreCase))
				{
					// Data Source=(DESCRIPTION=(ADDRESS=(PROTOCOL=TCP)(HOST=<server>)(PORT=1521))(CONNECT_DATA=(SERVICE_NAME=ORCL)))
					idxStart = substr.IndexOf(HOST_EQUALS);
					if (idxStart >= 0)
					{
						idxStart += HOST_EQUALS.Length;
						idxEnd = substr.IndexOf(")", idxStart);
						if (idxEnd >= 0)
							cp.ServerName = substr.Substring(idxStart, idxEnd - idxStart);
					}
					idxStart = substr.IndexOf(SERVICE_NAME_EQUALS);
					if (idxStart >= 0)
					{
						idxStart += SERVICE_NAME_EQUALS.Length;
						idxEnd = substr.IndexOf(")", idxStart);
						if (idxEnd >= 0)
							cp.InstanceName = substr.Substring(idxStart, idxEnd - idxStart);
					}
					idxStart = substr.IndexOf(PORT_EQUALS);
					if (idxStart >= 0)
					{
						idxStart += PORT_EQUALS.Length;
						idxEnd = substr.IndexOf(")", idxStart);
						if (idxEnd >= 0)
							cp.ServerPort = substr.Substring(idxStart, idxEnd - idxStart);
					}
				}
				else if (substr.StartsWith(SERVER, StringComparison.CurrentCultureIgnoreCase))
				{
					// Skips "Server" plus the '=' sign: "Server=db1" gives "db1".
					cp.ServerName = substr.Substring(SERVER.Length + 1);
				}
				else if (substr.StartsWith(INSTANCE, StringComparison.CurrentCultureIgnoreCase))
				{
					cp.InstanceName = substr.Substring(INSTANCE.Length + 1);
				}
				else if (substr.StartsWith(USERID, StringComparison.CurrentCultureIgnoreCase))
				{
					cp.LoginId = substr.Substring(USERID.Length + 1);
				}
				else if (substr.StartsWith(USER_ID, StringComparison.CurrentCultureIgnoreCase))
				{
					cp.LoginId = substr.Substring(USER_ID.Length + 1);
				}
				else if (substr.StartsWith(PWD, StringComparison.CurrentCultureIgnoreCase))
				{
					cp.Password = substr.Substring(PWD.Length + 1);
				}
				else if (substr.StartsWith(PASSWORD, StringComparison.CurrentCultureIgnoreCase))
				{
					cp.Password = substr.Substring(PASSWORD.Length + 1);
				}
				else if (substr.StartsWith(DBA_PRIVILEGE, StringComparison.CurrentCultureIgnoreCase))
				{
					cp.DbaPrivilege = substr.Substring(DBA_PRIVILEGE.Length + 1);
				}
			}

			DbConnectionStringBuilder csb = new DbConnectionStringBuilder();
			try { csb.ConnectionString = connectionString; } catch (ArgumentException) { }
			object pwd;
			if (csb.TryGetValue(PASSWORD, out pwd) || csb.TryGetValue(PWD, out pwd))
			{
				cp.Password = Convert.ToString(pwd);
			}

			// Both strings are rebuilt in the canonical descriptor form, so Server/Instance input
			// is normalised and the stored string can differ from what was passed in.
			cp.ConnectionString = PlugInImpl.GetConnectionString(cp, false);
			// The display form leaves out the password.
			cp.ConnectionStringForDisplay = PlugInImpl.GetConnectionString(cp, true);

			return cp;
		}

		/// <summary>
		/// Establishes a connection to the database.
		/// </summary>
		/// <param name="connectionParams">connection parameters</param>
		/// <returns>indicates whether the connection was established successfully</returns>
		public override bool EstablishConnection(ConnectionParamsType connectionParams)
		{
			ErrorType						error = null;

			// validate data and create the connection manager if all is OK
			OracleDbManager tempConnMngr = CreateConnectionUserControl.CreateDbManager(connectionParams, out error);
			if (error != null)
			{
				return false;
			}
			this.dbManager = tempConnMngr;
			return true;
		}

		/// <summary>
		///  Starts a database transaction.
		/// </summary>
		public override void StartTransaction()
		{
			this.dbManager.StartTransaction();
		}

		/// <summary>
		/// Commits a database transaction.
		/// </summary>
		public override void CommitTransaction()
		{
			this.dbManager.EndTransaction(true);
		}

		/// <summary>
		/// Rolls back a database transaction.
		/// </summary>
		public override void RollbackTransaction()
		{
			this.dbManager.EndTransaction(false);
		}

		/// <summary>
		/// Gets the current connection.
		/// </summary>
		public override DbConnection GetConnection()
		{
			return this.dbManager.GetConnection();
		}

		/// <summary>
		/// Gets the current connection title.
		/// </summary>
		public override string GetConnectionTitle()
		{
			// Title and guid come from the stored params; the manager's params are the ones passed
			// in when it was created.
			return this.dbManager.ConnectionParams.Title;
		}

		/// <summary>
		/// Gets the guid for the currently mapped data source.
		/// </summary>
		public override string GetConnectionGuid()
		{
			return this.dbManager.ConnectionParams.ConnectionGuid;
		}

		/// <summary>
		/// Gets the connection string.
		/// </summary>
		public override string GetConnectionStringForDisplay()
		{
			return this.dbManager.ConnectionParams.ConnectionStringForDisplay;
		}

		#endregion

		#region Retrieval of metadata and objects

		/// <summary>
		/// Retrieves database metadata, based on the specified collection-ID.
		/// Used to execute the "GetSchema" method of ADO.Net.
		/// </summary>
		/// <param name="collectionIdEnum">CollectionId identifying the schema information to be returned</param>
		/// <returns>Data Table containing requested schema information</returns>
		public override DataTable GetCollection(CollectionIdEnumType collectionIdEnum)
		{
			return this.DbManager.GetCollection(collectionIdEnum);
		}

		/// <summary>
		/// Retrieves database metadata.
		/// Executes the "GetSchema" method of ADO.Net with no arguments.
		/// </summary>
		/// <returns>Data Table containing requested schema information</returns>
		public override System.Data.DataTable GetMetaDataCollections()
		{
			return this.dbManager.GetMetaDataCollections();
		}

		/// <summary>
		/// Returns a DataTable containing the programmatic requirements for connecting to the data source,
		/// in terms of which restrictions that can be specified in what order.
		/// </summary>
		/// <returns>DataTable</returns>
		public override DataTable GetRestrictions()
		{
			return this.dbManager.GetRestrictions();
		}

		/// <summary>
		/// Returns a DataTable containing data source information.
		/// </summary>
		/// <returns>DataTable</returns>
		public override DataTable GetDataSourceInformation()
		{
			return this.dbManager.GetDataSourceInformation();
		}

		/// <summary>
		/// Returns a DataTable containing data types supported by this data source,
		/// sorted by TypeName.
		/// </summary>
		/// <returns>DataTable</returns>
		public override DataTable GetDataTypes()
		{
			return this.dbManager.GetDataTypes();
		}

		/// <summary>
		/// Returns a list of data types for this data source,
		/// sorted by TypeName.
		/// The information is obtained from GetDataTypes.
		/// </summary>
		/// <returns>List of DataTypeType</returns>
		public override List<DataTypeDOType> GetDataTypesEx()
		{
			return (this.dbManager.GetDataTypesEx());
		}

		/// <summary>
		/// Returns a DataTable containing reserved words for this data source,
		/// sorted by ReservedWord.
		/// </summary>
		/// <returns>DataTable</returns>
		public override DataTable GetReservedWords()
		{
			return (this.dbManager.GetReservedWords());
		}

		/// <summary>
		/// Retrieves the catalogs in this database.
		/// </summary>
		/// <returns>Data table containing query catalog names for other methods</returns>
		public override DataTable GetCatalogs()
		{
			// No catalog level is offered for Oracle; callers get null, not an empty table.
			return null;
		}

		/// <summary>
		/// Retrieves the schemas (owners) in this database.
		/// </summary>
		/// <returns>Data table containing query schema names for other methods</returns>
		public override DataTable GetSchemas(string catalog)
		{
			DataTable dt = this.dbManager.GetSchemas(catalog);
			return dt;
		}

		/// <summary>
		/// Gets an array containing catalog names specific to the PlugIn.
		/// </summary>
		/// <remarks>Required because not all PlugIns support catalogs.</remarks>
		public override string[] GetCatalogNames()
		{
			return this.dbManager.GetCatalogNames();
		}

		/// <summary>
		/// Gets an array containing schema names specific to the PlugIn.
		/// </summary>
		/// <remarks>Required because not all PlugIns support schemas.</remarks>
		public override string[] GetSchemaNames(string catalog)
		{
			return this.dbManager.GetSchemaNames(catalog);
		}

		/// <summary>
		/// Retrieves the table names in this database.
		/// </summary>
		/// <returns>Data table containing query table names for other methods</returns>
		public override DataTable GetTables(string catalog, string schema)
		{
			DataTable dt = this.dbManager.GetUserTables(catalog, schema, null);
			return dt;
		}

		/// <summary>
		/// Retrieves the table names in this database.
		/// </summary>
		/// <returns>Data table containing query table names for other methods</returns>
		public override ListOfTablesDOType[] GetTablesEx(string catalog, string schema,
			bool fillColumnDetails = true, bool fillRowCounts = true, bool getTableComments = true,
			string tableName = null)
		{
			ListOfTablesDOType[] lot = this.dbManager.GetTablesEx(catalog, schema,
				fillColumnDetails, fillRowCounts, getTableComments, tableName);
			return lot;
		}

		/// <summary>
		/// Retrieves the column information for the specified table name.
		/// </summary>
		/// <returns>Data table containing query column names for other methods</returns>
		public override DataTable GetTableColumns(string catalog, string schema, string tableName)
		{
			return this.dbManager.GetTableColumns(catalog, schema, tableName);
		}

		/// <summary>
		/// Retrieves the column information for the specified table name.
		/// </summary>
		/// <returns>Data table containing query column names for other methods</returns>
		public override List<ListOfColumnsDOType> GetTableColumnsEx(
			string catalog, string schema, string tableName,
			string columnNamePattern = null, bool populateOnlyColumnNames = false)
		{
			return (this.dbManager.GetTableColumnsEx(catalog, schema, tableName,
				columnNamePattern, populateOnlyColumnNames));
		}

		/// <summary>
		/// Gets information about the primary keys for the specfied table.
		/// </summary>
		/// <remarks>If not primary key exists, the method shoudl return null.</remarks>
		public override IndexDO GetPrimaryKeys(string catalog, string schema, string tableName)
		{
			return this.dbManager.GetPrimaryKeys(catalog, schema, tableName);
		}

		/// <summary>
		/// Retrieves the index information for the specified table name.
		/// </summary>
		/// <returns>Data table containing query index names for other methods</returns>
		public override DataTable GetIndexes(string catalog, string schema, string tableName)
		{
			return this.dbManager.GetIndexes(catalog, schema, tableName);
		}

		/// <summary>
		/// Returns list of indexes for the specified table.
		/// </summary>
		/// <returns>List of IndexDO objects</returns>
		public override List<IndexDO> GetIndexesEx(string catalog, string schema, string tableName)
		{
			return this.dbManager.GetIndexesEx(catalog, schema, tableName);
		}

		/// <summary>
		/// Retrieves the view names in this database, optionally filtering on the viewName, if one is specified.
		/// </summary>
		/// <returns>Data table containing query view names for other methods</returns>
		public override DataTable GetViews(string catalog, string schema, string viewName = null)
		{
			DataTable dt = this.dbManager.GetViews(catalog, schema, viewName);
			return dt;
		}

		/// <summary>
		/// Retrieves the view names in this database, optionally filtering on the viewName, if one is specified.
		/// </summary>
		/// <returns>List of ViewDOType</returns>
		public override List<ViewDOType> GetViewsEx(string catalog, string schema, string viewName = null)
		{
			List<ViewDOType> dt = this.DbManager.GetViewsEx(catalog, schema, viewName);
			return dt;
		}

		/// <summary>
		/// Creates a view in the database.
		/// </summary>
		public override void CreateView(ViewDOType viewDO)
		{
			this.DbManager.CreateView(viewDO);
		}

		/// <summary>
		/// Retrieves the column names in for the specified view name .
		/// </summary>
		/// <returns>Data table containing query view names for other methods</returns>
		public override DataTable GetViewColumns(string catalog, string schema, string viewName)
		{
			DataTable dt = this.dbManager.GetViewColumns(catalog, schema, viewName, null);
			return dt;
		}

		/// <summary>
		/// Retrieves the stored procedures in this database.
		/// </summary>
		/// <returns>Data table containing query storeProc names for other methods</returns>
		public override DataTable GetStoredProcedures(string catalog, string schema)
		{
			DataTable dt = this.dbManager.GetStoredProcedures(catalog, schema);
			return dt;
		}

		/// <summary>
		/// Retrieves the trigger names in this database.
		/// </summary>
		/// <returns>Data table containing query trigger names for other methods</returns>
		public override DataTable GetTriggers(string catalog, string schema)
		{
			DataTable dt = dbManager.GetTriggers(catalog, schema);
			return dt;
		}

		/// <summary>
		/// Retrieves a list of existing users.
		/// </summary>
		/// <returns>A table with users</returns>
		public override DataTable GetUsers(string catalog, string schema)
		{
			DataTable dt = this.dbManager.GetUsers(catalog, schema);
			return dt;
		}
		#endregion

		#region Database level operations

		public override string CreateDatabase()
		{
			return this.dbManager.CreateDatabase();
		}

		public override string CreateSchema()
		{
			// No schema creation is done here; the empty string stands for no generated script.
			return string.Empty;
		}
		public override bool DropDatabase(string catalog)
		{
			return this.dbManager.DropDatabase(catalog);
		}
		public override void ShrinkDatabase(string databaseName)
		{
		}
		public override void CreateDatabaseUser()
		{
		}
		public override bool RenameDatabase(string oldName, string newName)
		{
			return this.dbManager.RenameDatabase(oldName, newName);
		}
		public override void BackupDatabase(string databaseName)
		{
		}
		public override void RestoreDatabase(string databaseName)
		{
		}
		public override bool AttachDatabase()
		{
			// Attach and detach are not supported and always report failure.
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
		public void CompactDatabase()
		{
		}

		#endregion

		#region Table level operations

		/// <summary>
		/// Truncates all tables in the specified catalog or schema.
		/// </summary>
		public override void TruncateAllTables(string catalog, string schema)
		{
			this.dbManager.TruncateAllTables(catalog, schema);
		}

		/// <summary>
		/// Drops all tables in the specified catalog or schema.
		/// </summary>
		public override void DropAllTables(string catalog, string schema)
		{
			this.dbManager.DropAllTables(catalog, schema);
		}

		/// <summary>
		/// Check if the given table name already exists in the database.
		/// </summary>
		public override bool DoesTableExist(string catalog, string schema, string tableName)
		{
			return this.dbManager.DoesTableExist(catalog, schema, tableName);
		}

		/// <summary>
		/// Creates a database table.
		/// </summary>
		/// <param name="tableDef">Table definition.</param>
		public override string CreateTable(TableDefinitionType tableDef)
		{
			return this.dbManager.CreateTable(tableDef);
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

		/// <summary>
		/// Gets the CREATE TABLE DDL for specified table.
		/// </summary>
		public override string GenerateCreateTableSQL(TableDefinitionType tableDef)
		{
			return this.dbManager.GenerateCreateTableSQL(tableDef);
		}

		/// <summary>
		/// Edits a database table.
		/// </summary>
		/// <param name="tableDef">Table definition.</param>
		public override void EditTable(TableDefinitionType tableDef)
		{
			this.dbManager.EditTable(tableDef);
		}

		/// <summary>
		/// Gets database information about the specified table.
		/// </summary>
		public override TableDefinitionType GetTableDefinition(string catalog, string schema, string tableName)
		{
			TableDefinitionType tableDef;
			tableDef = this.dbManager.GetTableDefinition(catalog, schema, tableName);
			return tableDef;
		}

		/// <summary>
		/// Gets definition of the specified table.
		/// </summary>
		public string GetCreateTableScript(TableDefinitionType tableDef)
		{
			return (this.dbManager.GetCreateTableScript(tableDef));
		}

		public override string GetCreateIndexSQL(IndexDO indexDO)
		{
			return (this.dbManager.GetCreateIndexSQL(indexDO, true));
		}

		/// <summary>
		/// Renames a database table.
		/// </summary>
		/// <returns>success = true</returns>
		public override bool RenameTable(string catalog, string schema, string oldTableName, string newTableName)
		{
			return this.dbManager.RenameTable(catalog, schema, oldTableName, newTableName);
		}

		/// <summary>
		/// Truncates a database table.
		/// </summary>
		public override void TruncateTable(string catalog, string schema, string tableName)
		{
			this.dbManager.TruncateTable(catalog, schema, tableName);
		}

		/// <summary>
		/// Drops a database table.
		/// </summary>
		/// <param name="catalog">Catalog owner</param>
		/// <param name="schema">Schema owner</param>
		/// <param name="tableName">Table name</param>
		/// <returns>success = true</returns>
		public override bool DropTable(string catalog, string schema, string tableName)
		{
			return this.dbManager.DropTable(catalog, schema, tableName);
		}

		/// <summary>
		/// Gets a table list matching the specified search criteria.
		/// </summary>
		public override List<ListOfColumnsDOType> GetTablesByColumnName(string catalog, string schema,
			string searchString, bool searchContaining, bool isExact)
		{
			return this.dbManager.GetTablesByColumnName(catalog, schema, searchString, searchContaining, isExact);
		}

		/// <summary>
		/// Common ExecuteQuery method to be used in all cases
		/// </summary>
		/// <param name="qd">query data</param>
		/// <returns>the result of the query</returns>
		public override SolvofenDataTable ExecuteQuery(QueryData qd)
		{
			return this.dbManager.ExecuteQuery(qd);
		}

		/// <summary>
		/// Executes the specified SQL Statement, returning the number of rows that are affected.
		/// </summary>
		public override int ExecuteSQL(string sql)
		{
			return this.dbManager.ExecuteSQL(sql);
		}

		public override SolvofenDataTable ExecuteSQL(SQLStatementType sqlStatement)
		{
			return this.DbManager.ExecuteSQL(sqlStatement);
		}

		public override SolvofenDataTable ExecuteSelectSQL(string qryText, object[] parameterValues)
		{
			return this.dbManager.ExecuteSelectSQL(qryText, parameterValues);
		}
		//
		// methods used by this PlugIn
		//

		public void AddItemsToConnectionToolBar(ToolBar toolbar)
		{
			this.plugInHelper.AddItemsToConnectionToolBar(toolbar);
		}

		/// <summary>
		/// Gets a fully-qualified catalog name, to be used when doing simple writes (not creates or drops) in a driver-specific way.
		/// </summary>
		public override string GetFullyQualifiedCatalogName(string catalog, string schema)
		{
			return (this.dbManager.GetFullyQualifiedCatalogName(catalog, schema));
		}

		/// <summary>
		/// Gets a fully-qualified table name, to be used when doing simple writes (not creates or drops) in a driver-specific way.
		/// </summary>
		public override string GetFullyQualifiedTableName(string catalog, string schema, string tableName)
		{
			return (this.dbManager.GetFullyQualifiedTableName(catalog, schema, tableName));
		}

		/// <summary>
		/// Sets the current catalog name.
		/// </summary>
		public override void SetCurrentCatalogName(string catalog)
		{
		}

		/// <summary>
		/// Sets the current schema name.
		/// </summary>
		public override void SetCurrentSchemaName(string schema)
		{
			// Oracle has no separate catalog, so the schema name is stored in the manager's
			// InitialCatalog and SetCurrentCatalogName does nothing.
			this.DbManager.InitialCatalog = schema;
		}

		/// <summary>
		/// Returns a generic DbDataReader
		/// </summary>
		public override DbDataReader GetReader(string selectSQL, DbConnection connection)
		{
			return this.dbManager.GetReader(selectSQL, connection, null);
		}

		public override void ImportData(string tarCatalog, string tarSchema, string srcTableName,
			DbDataReader reader,
			int commitSize, int tableCopyErrorThreshold,
			DbCopyStatus dbCopyStatus, ProgressDLG progressForm)
		{
			this.dbManager.ImportData(tarCatalog, tarSchema, srcTableName, reader,
				commitSize, tableCopyErrorThreshold,
				dbCopyStatus, progressForm);
		}

		public override string GetSQLPrototype(SQLType sqlType, string catalog, string schema, string tableName)
		{
			return this.dbManager.GetSQLPrototype(sqlType, catalog, schema, tableName);
		}

		public override string GetSelectSQL(string catalog, string schema, string tableName, string[] whereColumns)
		{
			return this.DbManager.GetSelectSQL(catalog, schema, tableName, whereColumns);
		}

		public override string[] GetTableSegments(string tableNameUsed)
		{
			return this.DbManager.GetTableSegments(tableNameUsed);
		}

		public override void UpdateRowInTable(string catalog, string schema, string tableName,
			DataRow dataRow, object[] originalValues)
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

		/// <summary>
		/// ROWNUM limits rows before any ORDER BY is applied. For example fqtn "HR.EMP" and 100
		/// give "SELECT * FROM HR.EMP WHERE ROWNUM &lt;= 100". The table name is concatenated as
		/// given, so it must already be quoted.
		/// </summary>
		public override string GetSelectSQLForMaxRows(string fqtn, long maxRecsToReturn)
		{
			return "SELECT * FROM " + fqtn + " WHERE ROWNUM <= " + maxRecsToReturn;
		}

		#endregion // Table level operations

		#endregion // Implementation of the IDbExplorerPlugIn interface

		#region Static methods

		/// <summary>
		/// Builds the TCP descriptor string. Values other than the password are inserted unescaped,
		/// so a ';' or ')' in them corrupts the result. forDisplay leaves out the password; the
		/// non-display string holds it in plain text.
		/// </summary>
		internal static string GetConnectionString(ConnectionParamsType cp, bool forDisplay = true)
		{
			StringBuilder sb = new StringBuilder();

			if (forDisplay)
			{
				sb.Append("Data Source=(DESCRIPTION=(ADDRESS=(PROTOCOL=TCP)(HOST=" + cp.ServerName +
					")(PORT=" + cp.ServerPort + "))(CONNECT_DATA=(SERVICE_NAME=" + cp.InstanceName + ")));" +
					"User Id=" + cp.LoginId + ";");
			}
			else
			{
				sb.Append("Data Source=(DESCRIPTION=(ADDRESS=(PROTOCOL=TCP)(HOST=" + cp.ServerName +
					")(PORT=" + cp.ServerPort + "))(CONNECT_DATA=(SERVICE_NAME=" + cp.InstanceName + ")));" +
					"User Id=" + cp.LoginId + ";");
				DbConnectionStringBuilder.AppendKeyValuePair(sb, PASSWORD, cp.Password);
				sb.Append(";");
			}
			// "Normal" (any case), null or empty adds no "DBA Privilege" entry. "SYSDBA" or
			// "SYSOPER" is appended as given.
			if (!string.IsNullOrEmpty(cp.DbaPrivilege) && !cp.DbaPrivilege.Equals("normal", StringComparison.CurrentCultureIgnoreCase))
			{
				sb.Append("DBA Privilege=" + cp.DbaPrivilege + ";");
			}

			return sb.ToString();
		}
		#endregion // Static methods
	}
}
