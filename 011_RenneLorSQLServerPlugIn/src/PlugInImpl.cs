/*
 * Implements the SQL Server data-source plug-in by holding one SqlServerDbManager and forwarding
 * most metadata, DDL, query and row-editing calls to it. The manager is assigned only after a
 * connection succeeds, either from the connection dialog's control through
 * ValidateConnectionParamsControl or from stored parameters through EstablishConnection, so one of
 * those must run before any forwarding member is used. DecodeConnectionString and
 * GetConnectionString convert between a connection string and ConnectionParamsType, and decoding
 * rebuilds the stored string from the parsed fields. Backup, restore, attach and detach go through
 * a PlugInHelper built with this instance, while database and schema creation first prompt for a
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Common;
using System.Windows.Controls;

using TorlaTra.Public;
using TorlaTra.Dialogs;

using Solvofen.Shared;

namespace RenneLorSQLServerPlugIn
{
	/// <summary>
	/// The SQLServer data source plug in for TorlaTra
	/// </summary>
	public class PlugInImpl : BasePlugInImpl
	{
		// =========================================================================
		private const string DATA_SOURCE = "Data Source";
		/// <summary>
		/// These are connection-string keys that DecodeConnectionString matches as case-insensitive
		/// prefixes of each ';'-separated segment. The value is read from one character past the
		/// key, so each key must be followed directly by '='; no spaces are trimmed.
		/// </summary>
		private const string SERVER = "Server";
		private const string INSTANCE = "Instance";
		/// <summary>
		/// DecodeConnectionString reads this as a true/false flag, but GetConnectionString never
		/// writes it. A decoded string therefore comes back with Integrated Security instead.
		/// </summary>
		private const string ISWINDOWSAUTHENTICATION = "IsWindowsAuthentication";
		private const string PERSIST_SECURITY_INFO = "Persist Security Info";
		private const string INTEGRATED_SECURITY = "Integrated Security";
		private const string INITIAL_CATALOG = "Initial Catalog";
		private const string USERID = "User ID";
		private const string PASSWORD = "Password";
		/// <summary>
		/// These alternative spellings are accepted only when decoding; GetConnectionString writes
		/// only User ID and Password.
		/// </summary>
		private const string USER_ID = "UserId";
		private const string PWD = "Pwd";

		/// <summary>
		/// Built with this instance, so the backup, restore, attach and detach code receives the
		/// plug-in itself.
		/// </summary>
		private PlugInHelper plugInHelper;

		// =========================================================================
		internal SqlServerDbManager DbManager { get; set; }

		// =========================================================================
		public PlugInImpl()
		{
			this.plugInHelper = new PlugInHelper(this);
		}

		// =========================================================================
		public override string GetName()
		{
			// The name, description and data-source type are fixed values that need no connection,
			// so they can be read before DbManager is set.
			return "MSSQLServer";
		}

		// =========================================================================
		public override string GetDescription()
		{
			return "Microsoft SQL Server PlugIn for TorlaTra";
		}

		// =========================================================================
		public override DataSourceEnumType GetDataSourceType()
		{
			return DataSourceEnumType.MicrosoftSqlServer;
		}

		// =========================================================================
		public override bool HasCapability(DataSourceCapability capability)
		{
			// Capabilities, the parameter marker and the quoting prefixes and suffixes for schema
			// and column names all come from the connected manager. Each of these members
			// therefore needs DbManager to be set.
			bool ret = this.DbManager.HasCapability(capability);
			return ret;
		}

		// =========================================================================
		public override string GetSQLParameterMarker()
		{
			string ret = this.DbManager.GetSQLParameterMarker();
			return ret;
		}

		// =========================================================================
		public override bool AppendSQLParameterPosition()
		{
			bool ret = this.DbManager.AppendSQLParameterPosition();
			return ret;
		}

		// =========================================================================
		public override string GetSchemaSeparatorPrefix()
		{
			var ret = this.DbManager.GetSchemaSeparatorPrefix();
			return ret;
		}

		// =========================================================================
		public override string GetSchemaSeparatorSuffix()
		{
			var ret = this.DbManager.GetSchemaSeparatorSuffix();
			return ret;
		}

		// =========================================================================
		public override string GetColumnNamePrefix()
		{
			var ret = this.DbManager.GetColumnNamePrefix();
			return ret;
		}

		// =========================================================================
		public override string GetColumnNameSuffix()
		{
			var ret = this.DbManager.GetColumnNameSuffix();
			return ret;
		}
		// =========================================================================
		public override UserControl GetConnectionParamsControl()
		{
			// A new control is created on every call, and ValidateConnectionParamsControl expects
			// to be handed this same type back.
			return new CreateConnectionUserControl();
		}

		// =========================================================================
		public override void ValidateConnectionParamsControl(UserControl userControl, out ErrorType error,
			out ConnectionParamsType connectionParams, out bool useableAsPublic)
		{
			// The cast throws InvalidCastException if a control of any other type is passed.
			CreateConnectionUserControl uc = (CreateConnectionUserControl)userControl;
			var dbManager = uc.Validate( out error, out connectionParams, out useableAsPublic);

			// On error, the out values are exactly what Validate produced, and any manager held
			// from an earlier connection stays in place.
			if (error != null)
				return;

			this.DbManager = dbManager;
		} // ValidateConnectionParamsControl() 
		// =========================================================================
		public override ConnectionParamsType DecodeConnectionString(string connectionString)
		{
			// Tests each segment against the keys in a fixed order. A segment that matches none,
			// such as a timeout setting, is ignored, and a later segment for the same field
			// overwrites an earlier one.
			ConnectionParamsType cp = new ConnectionParamsType(DataSourceEnumType.MicrosoftSqlServer);

			string[] strArray;
			string[] stringSeparators = new string[] { ";" };
			// A null connectionString throws here, before any field is set.
			strArray = connectionString.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);

			foreach (string oneString in strArray)
			{

				if (oneString.StartsWith(PlugInImpl.SERVER, StringComparison.CurrentCultureIgnoreCase))
				{
					// A value with a backslash is split at the first backslash: for
					// "Server=db01\SQLEXPRESS", Substring(7) gives "db01\SQLEXPRESS", so
					// ServerName is "db01" and InstanceName is "SQLEXPRESS".
					if (oneString.IndexOf("\\") != -1)
					{
						var serverAndInstance = oneString.Substring(PlugInImpl.SERVER.Length + 1);
						cp.ServerName = serverAndInstance.Substring(0, serverAndInstance.IndexOf("\\"));
						cp.InstanceName = serverAndInstance.Substring(serverAndInstance.IndexOf("\\") + 1);
						continue;
					}

					// Without a backslash the whole value becomes the server, and InstanceName
					// keeps whatever an Instance segment or the constructor set.
					cp.ServerName = oneString.Substring(PlugInImpl.SERVER.Length + 1);
					continue;
				}

				// A separate Instance segment sets only the instance; a later Server or Data
				// Source value containing a backslash overwrites it.
				if (oneString.StartsWith(PlugInImpl.INSTANCE, StringComparison.CurrentCultureIgnoreCase))
				{
					cp.InstanceName = oneString.Substring(PlugInImpl.INSTANCE.Length + 1);
					continue;
				}

				// Handled like Server: the 11 characters of the key plus one for '=' are skipped,
				// so "Data Source=(local)" yields ServerName "(local)".
				if (oneString.StartsWith(PlugInImpl.DATA_SOURCE, StringComparison.CurrentCultureIgnoreCase))
				{
					if (oneString.IndexOf("\\") != -1)
					{
						var serverAndInstance = oneString.Substring(PlugInImpl.DATA_SOURCE.Length + 1);
						cp.ServerName = serverAndInstance.Substring(0, serverAndInstance.IndexOf("\\"));
						cp.InstanceName = serverAndInstance.Substring(serverAndInstance.IndexOf("\\") + 1);
						continue;
					}

					cp.ServerName = oneString.Substring(PlugInImpl.DATA_SOURCE.Length + 1);
					continue;
				}

				if (oneString.StartsWith(PlugInImpl.ISWINDOWSAUTHENTICATION, StringComparison.CurrentCultureIgnoreCase))
				{
					// bool.Parse accepts only true or false, in any case and with surrounding
					// whitespace, and throws FormatException otherwise.
					cp.IsNTAuthentication = bool.Parse(oneString.Substring(PlugInImpl.ISWINDOWSAUTHENTICATION.Length + 1));
					continue;
				}

				if (oneString.StartsWith(PlugInImpl.PERSIST_SECURITY_INFO, StringComparison.CurrentCultureIgnoreCase))
				{
					// The Persist Security Info value does not select the authentication mode,
					// so it is skipped here.
					continue;
				}

				if (oneString.StartsWith(PlugInImpl.INTEGRATED_SECURITY, StringComparison.CurrentCultureIgnoreCase))
				{
					// Unlike the flag above, this also accepts SSPI, yes and no.
					cp.IsNTAuthentication = ParseIntegratedSecurity(oneString.Substring(PlugInImpl.INTEGRATED_SECURITY.Length + 1));
					continue;
				}

				if (oneString.StartsWith(PlugInImpl.USERID, StringComparison.CurrentCultureIgnoreCase))
				{
					cp.LoginId = oneString.Substring(PlugInImpl.USERID.Length + 1);
					continue;
				}

				if (oneString.StartsWith(PlugInImpl.USER_ID, StringComparison.CurrentCultureIgnoreCase))
				{
					cp.LoginId = oneString.Substring(PlugInImpl.USER_ID.Length + 1);
					continue;
				}

				// The password from this split is provisional: a quoted password containing ';' is
				// cut short here, and the builder pass below replaces it.
				if (oneString.StartsWith(PlugInImpl.PASSWORD, StringComparison.CurrentCultureIgnoreCase))
				{
					cp.Password = oneString.Substring(PlugInImpl.PASSWORD.Length + 1);
					continue;
				}

				if (oneString.StartsWith(PlugInImpl.PWD, StringComparison.CurrentCultureIgnoreCase))
				{
					cp.Password = oneString.Substring(PlugInImpl.PWD.Length + 1);
					continue;
				}

				if (oneString.StartsWith(PlugInImpl.INITIAL_CATALOG, StringComparison.CurrentCultureIgnoreCase))
				{
					cp.InitialCatalog = oneString.Substring(PlugInImpl.INITIAL_CATALOG.Length + 1);
					continue;
				}


			} // foreach()

			// DbConnectionStringBuilder parses quoting and escaping, so a Password or Pwd value it
			// finds overrides the split result. If the string is malformed, the ArgumentException
			// is swallowed, the new builder yields no password and the split value stands.
			DbConnectionStringBuilder csb = new DbConnectionStringBuilder();
			try { csb.ConnectionString = connectionString; } catch (ArgumentException) { }
			object pwd;
			// Password is looked up before Pwd, so when both are present the Password value is
			// used.
			if (csb.TryGetValue(PlugInImpl.PASSWORD, out pwd) || csb.TryGetValue(PlugInImpl.PWD, out pwd))
			{
				cp.Password = Convert.ToString(pwd);
			}

			// Both strings are rebuilt from the parsed fields rather than copied from the input,
			// so unrecognised keys are dropped; only the non-display form carries the password.
			cp.ConnectionString = GetConnectionString(cp, forDisplay: false);
			cp.ConnectionStringForDisplay = GetConnectionString(cp);
			return cp;
		} // DecodeConnectionString() 

		// =========================================================================
		public override bool EstablishConnection(ConnectionParamsType connectionParams)
		{
			ErrorType err = null;

			// Builds a manager from stored parameters without showing the connection dialog. On
			// failure the error detail is discarded, only false is returned, and any earlier
			// manager is kept.
			var dbManager = CreateConnectionUserControl.CreateDbManager(connectionParams, out err);

			if (err != null)
			{
				return false;
			}

			this.DbManager = dbManager;

			return true;
		} // EstablishConnection()

		// =========================================================================
		public override void StartTransaction()
		{
			// Commit and rollback both end through EndTransaction, with true for commit and false
			// for rollback.
			this.DbManager.StartTransaction();
		} // StartTransaction()

		// =========================================================================
		public override void CommitTransaction()
		{
			this.DbManager.EndTransaction(true);
		} // CommitTransaction()

		// =========================================================================
		public override void RollbackTransaction()
		{
			this.DbManager.EndTransaction(false);
		} // RollbackTransaction()

		// =========================================================================
		public override DbConnection GetConnection()
		{
			var ret = this.DbManager.GetConnection();
			return ret;

		} // GetConnection()

		// =========================================================================
		public override string GetConnectionTitle()
		{
			// Title, GUID and display string are read from the parameters the current manager was
			// built with; this class keeps no copy of its own.
			var ret = this.DbManager.ConnectionParams.Title;
			return ret;
		} // GetConnectionTitle()

		// =========================================================================
		public override string GetConnectionGuid()
		{
			var ret = this.DbManager.ConnectionParams.ConnectionGuid;
			return ret;
		} // GetConnectionGuid()

		// =========================================================================
		public override string GetConnectionStringForDisplay()
		{
			var ret = this.DbManager.ConnectionParams.ConnectionStringForDisplay;
			return ret;
		} // GetConnectionStringForDisplay()

		// =========================================================================
		public override DataTable GetCollection(CollectionIdEnumType collectionIdEnum)
		{
			// The collection and metadata readers from here down to GetDataTypesEx hand back the
			// manager's tables and lists unchanged.
			return this.DbManager.GetCollection(collectionIdEnum);
		}

		// =========================================================================
		public override DataTable GetMetaDataCollections()
		{
			DataTable collections = this.DbManager.GetMetaDataCollections();
			return collections;
		} // GetMetaDataCollections()

		// =========================================================================
		public override DataTable GetRestrictions()
		{
			DataTable restrictions = this.DbManager.GetRestrictions();
			return restrictions;
		} // GetRestrictions()

		// =========================================================================
		public override DataTable GetDataSourceInformation()
		{
			DataTable dataSourceInfo = this.DbManager.GetDataSourceInformation();
			return dataSourceInfo;
		} // GetDataSourceInformation()

		// =========================================================================
		public override DataTable GetDataTypes()
		{
			DataTable dataTypes = this.DbManager.GetDataTypes();
			return dataTypes;
		} // GetDataTypes()

		// =========================================================================
		public override System.Collections.Generic.List<DataTypeDOType> GetDataTypesEx()
		{
			var dataTypes = this.DbManager.GetDataTypesEx();
			return dataTypes;
		} // GetDataTypesEx()

		// =========================================================================
		public override DataTable GetReservedWords()
		{
			DataTable reservedWords = this.DbManager.GetReservedWords();
			return reservedWords;
		} // GetReservedWords()

		// =========================================================================
		public override DataTable GetCatalogs()
		{
			var catalogs = this.DbManager.GetCatalogs();
			return catalogs;
		} // GetCatalogs()

		// =========================================================================
		public override DataTable GetSchemas(string catalog)
		{

			DataTable schemas = this.DbManager.GetSchemas(catalog);
			return schemas;
		} // GetSchemas()

		// =========================================================================
		public override string[] GetCatalogNames()
		{
			string[] catalogNames = this.DbManager.GetCatalogNames();
			return catalogNames;
		} // GetCatalogNames()

		// =========================================================================
		public override string[] GetSchemaNames(string catalogName)
		{
			string[] schemaNames = this.DbManager.GetSchemaNames(catalogName);
			return schemaNames;
		} // GetSchemaNames()

		// =========================================================================
		public override DataTable GetTables(string catalog, string schema)
		{
			// Only catalog and schema are exposed here; the manager's extra fourth argument is
			// passed as null, as GetTableColumns and GetViewColumns also do.
			DataTable dt = this.DbManager.GetTables(catalog, schema, null);
			return dt;
		} // GetTables()

		// =========================================================================
		public override ListOfTablesDOType[] GetTablesEx(string catalog, string schema,
			bool fillColumnDetails = true, bool fillRowCounts = true,
			bool getTableComments = true, string tableName = null)
		{
			// The optional flags and table-name filter pass through unchanged, with defaults of
			// true, true, true and null.
			var tables = this.DbManager.GetTablesEx(catalog, schema, fillColumnDetails, fillRowCounts, getTableComments, tableName);
			return tables;
		} // GetTablesEx()

		// =========================================================================
		public override System.Data.DataTable GetTableColumns(string catalog, string schema, string tableName)
		{
			var columnList = this.DbManager.GetTableColumns(catalog, schema, tableName, null);
			return columnList;
		} // GetTableColumns()

		// =========================================================================
		public override System.Collections.Generic.List<ListOfColumnsDOType> GetTableColumnsEx(string catalog, string schema, string tableName,
			string columnNamePattern = null, bool populateOnlyColumnNames = false)
		{
			var columnList = this.DbManager.GetTableColumnsEx(catalog, schema, tableName, columnNamePattern, populateOnlyColumnNames);
			return columnList;
		} // GetTableColumnsEx()

		// =========================================================================
		public override IndexDO GetPrimaryKeys(string catalog, string schema, string tableName)
		{
			IndexDO pkInfo = this.DbManager.GetPrimaryKeys(catalog, schema, tableName);
			return pkInfo;
		} // GetPrimaryKeys()

		// =========================================================================
		public override DataTable GetIndexes(string catalog, string schema, string tableName)
		{
			var indexInfo = this.DbManager.GetIndexes(catalog, schema, tableName);
			return indexInfo;
		} // GetIndexes()

		// =========================================================================
		public override List<IndexDO> GetIndexesEx(string catalog, string schema, string tableName)
		{
			var indexInfo = this.DbManager.GetIndexesEx(catalog, schema, tableName);
			return indexInfo;
		} // GetIndexesEx()

		// =========================================================================
		public DataTable GetIndexColumns(string catalog, string schema, string tableName, string indexName)
		{
			var columns = this.DbManager.GetIndexColumns(catalog, schema, tableName, indexName);
			return columns;
		} // GetIndexColumns()

		// =========================================================================
		public override DataTable GetViews(string catalog, string schema, string viewName = null)
		{
			var dt = this.DbManager.GetViews(catalog, schema, viewName);
			return dt;
		} // GetViews()

		// =========================================================================
		public override List<ViewDOType> GetViewsEx(string catalog, string schema, string viewName = null)
		{
			var ret = this.DbManager.GetViewsEx(catalog, schema, viewName);
			return ret;
		} // GetViewsEx()

		// =========================================================================
		public override void CreateView(ViewDOType viewDO)
		{
			this.DbManager.CreateView(viewDO);
		} // CreateView()

		// =========================================================================
		public override void DropView(ViewDOType viewDO)
		{
			this.DbManager.DropView(viewDO);
		} // DropView()

		// =========================================================================
		public override void EditView(ViewDOType viewDO)
		{
			this.DbManager.EditView(viewDO);
		} // EditView()

		// =========================================================================
		public override void RenameView(ViewDOType viewDO, string newName)
		{
			this.DbManager.RenameView(viewDO, newName);
		} // RenameView()

		// =========================================================================
		public override DataTable GetViewColumns(string catalog, string schema, string viewName)
		{
			var dt = this.DbManager.GetViewColumns(catalog, schema, viewName, null);
			return dt;
		} // GetViewColumns()

		// =========================================================================
		public override DataTable GetStoredProcedures(string catalog, string schema)
		{
			var dt = this.DbManager.GetStoredProcedures(catalog, schema);
			return dt;
		} // GetStoredProcedures()

		#pragma warning disable 1998
		// =========================================================================
		public override DataTable GetTriggers(string catalog, string schema)
		{
			var dt = this.DbManager.GetTriggers(catalog, schema);
			return dt;
		} // GetTriggers()

		// =========================================================================
		public override DataTable GetUsers(string catalog, string schema)
		{
			var users = this.DbManager.GetUsers(catalog, schema);
			return users;
		} // GetUsers()

		// =========================================================================
		public override string CreateDatabase()
		{
			// An empty result means either the dialog was not confirmed or the manager reported
			// failure; the caller cannot tell which.
			string databaseName = GetDatabaseName();

			if (string.IsNullOrEmpty(databaseName))
			{
				return string.Empty;
			}
			else
			{
				bool ok = this.DbManager.CreateDatabase(databaseName);

				if (ok)
				{
					return databaseName;
				}
				else
				{
					return string.Empty;
				}
			}

		} // CreateDatabase()

		// =========================================================================
		public override string CreateSchema()
		{
			// Uses CreateDatabaseDLG in schema mode and reads the entered name from its
			// DatabaseName property. An empty result has the same two causes as in CreateDatabase.
			string schemaName = GetSchemaName();

			if (string.IsNullOrEmpty(schemaName))
			{
				return string.Empty;
			}
			else
			{
				if (this.DbManager.CreateSchema(schemaName))
				{
					return schemaName;
				}
				else
				{
					return string.Empty;
				}
			}

		} // CreateSchema()

		// =========================================================================
		public override bool DropDatabase(string databaseName)
		{
			bool ok = this.DbManager.DropDatabase(databaseName);
			return ok;
		} // DropDatabase()

		// =========================================================================
		public override bool RenameDatabase(string oldName, string newName)
		{
			bool ok = this.DbManager.RenameDatabase(oldName, newName);
			return ok;
		} // RenameDatabase()

		// =========================================================================
		public override void BackupDatabase(string databaseName)
		{
			// Backup and restore return nothing, while attach and detach report success as the
			// bool the helper returns.
			this.plugInHelper.BackupDatabase(databaseName);
		} // BackupDatabase()

		// =========================================================================
		public override void RestoreDatabase(string databaseName)
		{
			this.plugInHelper.RestoreDatabase(databaseName);
		} // RestoreDatabase()

		// =========================================================================
		// ========================================================================
		public override bool AttachDatabase()
		{
			bool ok = this.plugInHelper.AttachDatabase();
				return ok;
		} // AttachDatabase()

		    // =========================================================================
		public override bool DetachDatabase(string databaseName)
		{
			bool ok = this.plugInHelper.DetachDatabase(databaseName);
				return ok;
		} // DetachDatabase()

		// =========================================================================
		public override void ChangeDatabasePassword()
		{
		} // ChangeDatabasePassword()

		// =========================================================================
		public override void RepairDatabase()
		{

		} // RepairDatabase()


		// =========================================================================
		public void CompactDatabase()
		{

		} // CompactDatabase()

		// =========================================================================
		public override void ShrinkDatabase(string databaseName)
		{
			this.DbManager.ShrinkDatabase(databaseName);
		} // ShrinkDatabase()

		// =========================================================================
		public override void CreateDatabaseUser()
		{
			DbManager.CreateDatabaseUser();
		} // CreateDatabaseUser()

		// =========================================================================
		public override void TruncateAllTables(string catalog,string schema)
		{
			DbManager.TruncateAllTables(catalog, schema);
		}

		// =========================================================================
		public override void DropAllTables(string catalog,string schema)
		{
			DbManager.DropAllTables(catalog, schema);
		} // DropAllTables()

		// =========================================================================
		public override bool DoesTableExist(string catalog, string schema, string tableName)
		{
			bool ret = DbManager.DoesTableExist(catalog, schema, tableName);
			return ret;
		} // DoesTableExist()

		// =========================================================================
		public override string CreateTable(TableDefinitionType tableDef)
		{
			// The comment updates run only after ExecuteSQL has created the table, and if it
			// throws no comment is written. The generated SQL is returned as well.
			string sql = this.DbManager.GenerateCreateTableSQL(tableDef);

			this.DbManager.ExecuteSQL(sql);

			this.DbManager.UpdateTableComments(tableDef);
			this.DbManager.UpdateColumnComments(tableDef);

			return sql;
		} // CreateTable()

		// =========================================================================
		public override string GenerateCreateTableSQL(TableDefinitionType tableDef)
		{
			// Produces the same SQL that CreateTable would run, without executing it.
			var sql = this.DbManager.GenerateCreateTableSQL(tableDef);
			return sql;
		} // GenerateCreateTableSQL()

		public override void EditTable(TableDefinitionType tableDef)
		{
			DbManager.EditTable(tableDef);
		} // EditTable()

		// =========================================================================
		public override TableDefinitionType GetTableDefinition(string catalog, string schema, string tableName)
		{
			var ret = DbManager.GetTableDefinition(catalog, schema, tableName);
			return ret;
		} // GetTableDefinition()

		// =========================================================================
		public override string GetCreateIndexSQL(IndexDO indexDO)
		{
			var ret = DbManager.GetCreateIndexSQL(indexDO,true);
			return ret;
		} // GetCreateIndexSQL()

		// =========================================================================
		public override bool RenameTable(string catalog,string schema,string oldTableName, string newTableName)
		{
			bool ok = this.DbManager.RenameTable(oldTableName, newTableName);
			return ok;
		} // RenameTable()

		// =========================================================================
		public override void TruncateTable(string catalog, string schema, string tableName)
		{
			this.DbManager.TruncateTable(catalog, schema, tableName);
		} // TruncateTable()

		// =========================================================================
		public override bool DropTable(string catalog, string schema, string tableName)
		{
			bool ok = this.DbManager.DropTable(catalog, schema, tableName);
			return ok;
		} // DropTable()

		// =========================================================================
		public override List<ListOfColumnsDOType> GetTablesByColumnName(string catalog, string schema, string searchString,
			bool searchContaining, bool isExact)
		{
			// The search flags reach the manager unchanged, and the matching rules are applied
			// there.
			var tables = this.DbManager.GetTablesByColumnName(catalog, schema, searchString, searchContaining, isExact);
			return tables;

		} // GetTablesByColumnName()

		// =========================================================================
		public override SolvofenDataTable ExecuteQuery(QueryData qd)
		{
			var dt = this.DbManager.ExecuteQuery( qd);
			return dt;
		} // ExecuteQuery()

		// =========================================================================
		public override int ExecuteSQL(string sqlStmt)
		{
			// This overload returns the manager's integer result for a plain statement; the
			// SQLStatementType overload below returns a table instead.
			var ret = this.DbManager.ExecuteSQL(sqlStmt);
			return ret;
		} // ExecuteSQL()

		// =========================================================================
		public override SolvofenDataTable ExecuteSQL(SQLStatementType sqlStatement)
		{
			var ret = this.DbManager.ExecuteSQL(sqlStatement);
			return ret;
		} // ExecuteSQL()

		// =========================================================================
		public override SolvofenDataTable ExecuteSelectSQL(string qryText, object[] parameterValues)
		{
			var ret = this.DbManager.ExecuteSelectSQL(qryText, parameterValues);
			return ret;
		} // ExecuteSelectSQL()

		// =========================================================================
		public override string GetFullyQualifiedCatalogName(string catalog, string schema)
		{
			var ret = this.DbManager.GetFullyQualifiedCatalogName(catalog, schema);
			return ret;
		} // GetFullyQualifiedCatalogName()

		// =========================================================================
		public override string GetFullyQualifiedTableName(string catalog, string schema, string tableName)
		{
			var ret = this.DbManager.GetFullyQualifiedTableName(catalog, schema, tableName);
			return ret;
		} // GetFullyQualifiedTableName()

		// =========================================================================
		public override void SetCurrentCatalogName(string catalogName)
		{
			// Changes only the manager's InitialCatalog property.
			this.DbManager.InitialCatalog = catalogName;
		} // SetCurrentCatalogName()

		// =========================================================================
		public override void SetCurrentSchemaName(string schemaName)
		{
		} // SetCurrentSchemaName()

		// =========================================================================
		public override DbDataReader GetReader(string selectSQL, DbConnection connection)
		{
			// The manager's reader is cast to DbDataReader, which throws InvalidCastException for
			// any other non-null type; the third argument is passed as null.
			var dbDR = (DbDataReader)this.DbManager.GetReader(selectSQL, connection, null);
			return dbDR;
		} // GetReader()

		// =========================================================================
		public override void ImportData(string catalog, string schema, string tableName, DbDataReader reader,
		int commitSize, int tableCopyErrorThreshold, DbCopyStatus dbCopyStatus, ProgressDLG progressForm)
		{
			this.DbManager.ImportData(catalog,schema, tableName, reader,
				commitSize, tableCopyErrorThreshold, dbCopyStatus, progressForm);
		} // ImportData()

		// =========================================================================
		public override string GetSQLPrototype(SQLType sqlType, string catalog, string schema, string tableName)
		{
			var ret = this.DbManager.GetSQLPrototype(sqlType, catalog, schema, tableName);
			return ret;
		} // GetSQLPrototype()

		// =========================================================================
		public override string GetSelectSQL(string catalog, string schema, string tableName, string[] whereColumns)
		{
			var ret = DbManager.GetSelectSQL(catalog, schema, tableName, whereColumns);
			return ret;
		} // GetSelectSQL()

		// =========================================================================
		public override string[] GetTableSegments(string tableNameUsed)
		{
			var ret = this.DbManager.GetTableSegments(tableNameUsed);
			return ret;
		} // GetTableSegments()

		// =========================================================================
		public override void UpdateRowInTable(string catalog,string schema,string tableName, DataRow dataRow, object[] originalValues)
		{
			this.DbManager.UpdateRowInTable(catalog, schema, tableName, dataRow, originalValues);
		} // UpdateRowInTable()

		// =========================================================================
		public override void DeleteRowFromTable(string catalog,string schema,string tableName, DataRow dataRow)
		{
			this.DbManager.DeleteRowFromTable(catalog, schema, tableName, dataRow);
		} // DeleteRowFromTable()

		// =========================================================================
		public override void AddRowToTable(string catalog,string schema,string tableName, DataRow dataRow)
		{
			this.DbManager.AddRowToTable(catalog, schema, tableName, dataRow);
		} // AddRowToTable()

		#pragma warning restore 1998

		// =========================================================================
		public override string GetSelectSQLForMaxRows(string fqtn, long maxRecsToReturn)
		{
			// Uses SQL Server's TOP clause and inserts fqtn as given, so it must already be a
			// qualified, quoted name. For example, 100 and "[dbo].[Orders]" give "SELECT TOP(100)
			// * FROM [dbo].[Orders]".
			string selectSQL = "SELECT TOP(" + maxRecsToReturn + ") * FROM " + fqtn + string.Empty;
			return selectSQL;
		} // GetSelectSQLForMaxRows()

		// ========================================================================================
		private string GetDatabaseName()
		{
			// ShowDialog returns bool?, and both null and false count as cancelled, giving an
			// empty string.
			var tialog = new TorlaTra.Dialogs.CreateDatabaseDLG(false);
			bool? ret = tialog.ShowDialog();

			if ((ret == null) || (ret == false))
			{
				return string.Empty;
			}

			return tialog.DatabaseName;

		} // GetDatabaseName()

		// ========================================================================================
		private string GetSchemaName()
		{
			var tialog = new TorlaTra.Dialogs.CreateDatabaseDLG(getSchemaName: true);
			bool? ret = tialog.ShowDialog();

			if ((ret == null) || (ret == false))
			{
				return string.Empty;
			}

			return tialog.DatabaseName;

		} // GetSchemaName()

		// ========================================================================================
		private static bool ParseIntegratedSecurity(string value)
		{
			// The value is trimmed, then SSPI or yes mean true and no means false, ignoring case.
			// Anything else goes to bool.Parse, so "True" works and "1" throws FormatException.
			string v = value.Trim();
			if (string.Equals(v, "SSPI", StringComparison.OrdinalIgnoreCase) || string.Equals(v, "yes", StringComparison.OrdinalIgnoreCase))
				return true;
			if (string.Equals(v, "no", StringComparison.OrdinalIgnoreCase))
				return false;
			return bool.Parse(v);
		} // ParseIntegratedSecurity()

		// ========================================================================================
		/// <summary>
		/// Returns the connection String
		/// </summary>
		/// <param name="forDisplay">If false, password is appended to the connection string</param>
		/// <returns>Connection String</returns>
		internal static string GetConnectionString(ConnectionParamsType cp, bool forDisplay = true)
		{
			// @"Data Source=(local);Initial Catalog=Northwind;Integrated Security=True";
			// @"Data Source=(local)\ExpressInstance2;Initial Catalog=Northwind;Integrated Security=True";

			StringBuilder sb = new StringBuilder();

			// A null server becomes "(local)" and is written back into cp, so the caller's
			// parameters change. An empty string is left as it is.
			if (cp.ServerName == null)
			{
				cp.ServerName = "(local)";
			}

			// Connection String Reference https://connectionstrings.com/

			if (cp.IsNTAuthentication)
			{
				// With Windows authentication, Initial Catalog appears only when set. Server
				// "db01", instance "SQLEXPRESS" and catalog "Sales" give "Data
				// Source=db01\SQLEXPRESS;Initial Catalog=Sales;Integrated Security=True", with no
				// trailing ';'.
				sb.Append("Data Source=" + cp.ServerName
					+ (string.IsNullOrEmpty(cp.InstanceName) ? "" : "\\" + cp.InstanceName)
					+ ";"
					+ (string.IsNullOrEmpty(cp.InitialCatalog) ? "" : "Initial Catalog=" + cp.InitialCatalog + ";")
					+ "Integrated Security=True"
				);
			}
			else
			{
				// With SQL authentication, Initial Catalog and User ID are always written, even
				// when empty, and the string ends with ';' so the password can follow directly.
				sb.Append("Data Source=" + cp.ServerName + (string.IsNullOrEmpty(cp.InstanceName) ? "" : "\\" + cp.InstanceName)
					+ ";Initial Catalog=" + cp.InitialCatalog
					+ ";User ID=" + cp.LoginId + ";"
				);
			}

			// The display form never contains a password, and for Windows authentication both
			// forms are identical.
			if (forDisplay)
			{
				return sb.ToString();
			}
			else
			{
				if (!cp.IsNTAuthentication)
				{
					// AppendKeyValuePair quotes the password when it holds characters such as ';'
					// or quotes; the other values above are inserted as they stand.
					DbConnectionStringBuilder.AppendKeyValuePair(sb, PASSWORD, cp.Password);
					sb.Append(";");
				}

				return sb.ToString();
			}

		} // GetConnectionString()

	} // class PlugInImpl

} // namespace RenneLorSQLServerPlugIn
