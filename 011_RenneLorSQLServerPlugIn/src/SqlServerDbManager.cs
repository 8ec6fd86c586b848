/*
 * Implements the SQL Server side of the database manager: it reads server metadata through
 * SqlConnection.GetSchema collections and catalog queries, turns table definitions into CREATE
 * TABLE and ALTER TABLE text, keeps table and column comments as MS_Description extended
 * properties, and runs database-level commands such as drop, rename, shrink, attach, detach,
 * backup and restore. Most methods share one piece of state, InitialCatalog, held in the
 * connection parameters. They save it, often switch it to master, open a connection through
 * GetSQLServerConnection, which changes to that database after opening, and put the saved value
 * back in a finally block. Results from the schema collections are usually re-sorted into new
 * tables, and the Ex methods wrap those tables into descriptor objects. A restore runs a second
 * thread that polls the server for progress using the restoring connection's session id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using TorlaTra;
using TorlaTra.Public;
using Solvofen.Shared;
using TorlaTra.Dialogs;

namespace RenneLorSQLServerPlugIn
{
    /// <summary>
    /// Derives from the shared base manager and supplies the SQL Server connection,
    /// schema-collection names, quoting and DDL text; ExecuteSQL and ExecuteSelectSQL come from the
    /// base and run most statements that are not GetSchema calls.
    /// </summary>
    class SqlServerDbManager : RenneLorBaseDbManager
    {
        /// <summary>
        /// This is the same connection-parameters object handed to the base constructor.
        /// InitialCatalog reads and writes go straight through to it, so a change is seen by every
        /// later connection this instance opens.
        /// </summary>
        ConnectionParamsType cp;
        /// <summary>
        /// The base is built with a fresh DbConfigType. SetupDbConfig then runs after the base
        /// constructor and fills that object's capability flags and quoting settings.
        /// </summary>
        internal SqlServerDbManager(ConnectionParamsType cp) : base(cp, new DbConfigType(), null)
        {
            this.cp = cp;
            SetupDbConfig();
        }

        #region Properties
        /// <summary>
        /// Returns the stored parameters object itself, not a copy, so a caller that changes it
        /// changes what this manager connects with.
        /// </summary>
        internal ConnectionParamsType ConnectionParams
        {
            get
            {
                return this.cp;
            }
        }

        /// <summary>
        /// GetSQLServerConnection switches to this database after opening. Many methods below set
        /// it to master, do their work and restore it in finally. Methods that drop, detach, rename
        /// or restore a database instead leave it at a new value: null, the new name or the
        /// restored name.
        /// </summary>
        internal string InitialCatalog
        {
            get
            {
                return this.cp.InitialCatalog;
            }
            set
            {
                this.cp.InitialCatalog = value;
            }
        }
        #endregion

        /// <summary>
        /// Declares which features SQL Server offers here. Catalogs, schemas, keys, procedures,
        /// users, comments, column editing and database administration are on. Triggers, password
        /// change, repair and compact are off, which matches GetTriggers returning null.
        /// </summary>
        private void SetupDbConfig()
        {
            this.DbConfig.SupportsCatalogs = true;
            this.DbConfig.SupportsSchemas = true;
            this.DbConfig.SupportsForeignKeys = true;
            this.DbConfig.SupportsIndexColumns = true;
            this.DbConfig.SupportsStoredProcedures = true;
            this.DbConfig.SupportsProcedureParameters = true;
            this.DbConfig.SupportsTriggers = false;
            this.DbConfig.SupportsUsers = true;
            this.DbConfig.SupportsViewColumns = true;
            this.DbConfig.SupportsTableComments = true;
            this.DbConfig.SupportsColumnComments = true;
            this.DbConfig.SupportsAddingTableColumn = true;
            this.DbConfig.SupportsEditingTableColumn = true;
            this.DbConfig.SupportsDeletingTableColumn = true;
            this.DbConfig.SupportsTruncateTable = true;
            this.DbConfig.SupportsCreateDatabase = true;
            this.DbConfig.SupportsCreateSchema = true;
            this.DbConfig.SupportsDropDatabase = true;
            this.DbConfig.SupportsRenameDatabase = true;
            this.DbConfig.SupportsBackupRestoreDatabase = true;
            this.DbConfig.SupportsAttachDetachDatabase = true;
            this.DbConfig.SupportsChangeDatabasePassword = false;
            this.DbConfig.SupportsRepairDatabase = false;
            this.DbConfig.SupportsCompactDatabase = false;

            // Square brackets are SQL Server's identifier delimiters, so names with spaces or
            // reserved words can be quoted.
            this.DbConfig.IdentifierPrefix = "[";
            this.DbConfig.IdentifierSuffix = "]";
            this.DbConfig.SqlParameterMarker = "@p";
            this.DbConfig.AppendSQLParameterPosition = true;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit between quotes in a T-SQL string literal;
        /// for example, it's becomes it''s. Null stays null, and string concatenation then treats
        /// it as empty. It does not quote identifiers.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region Connection Members
        /// <summary>
        /// Lists databases from the server's Databases schema collection, read on a connection
        /// switched to master, and returns a copy sorted by DATABASE_NAME. It returns null when no
        /// connection could be opened. InitialCatalog is restored in finally in every case,
        /// including that early return.
        /// </summary>
        public override DataTable GetCatalogs()
        {
            DataTable dt = null;
            string saveCatalog = this.InitialCatalog;
            this.InitialCatalog = "master";

            try
            {
                using (SqlConnection conn = GetConnection() as SqlConnection)
                {
                    if (conn == null)
                        return null;

                    dt = conn.GetSchema("Databases");
                }
            }
            finally
            {
                this.InitialCatalog = saveCatalog;
            }

            // Clone copies only the columns, so newDt starts empty and is filled in sorted order
            // below.
            DataTable newDt = dt.Clone();

            // add sorting by database name
            string[] dbNamesArray = new string[dt.Rows.Count];
            // Each name maps back to its row; Dictionary.Add throws ArgumentException if two rows
            // carry the same name.
            Dictionary<string, DataRow> dbNamesDict = new Dictionary<string, DataRow>(dt.Rows.Count);
            int i = 0;
            foreach (DataRow row in dt.Rows)
            {
                string dbName = Convert.ToString(Utils.Field(row, "DATABASE_NAME"));
                dbNamesArray[i++] = dbName;
                dbNamesDict.Add(dbName, row);
            }
            // Uses the default culture-sensitive string sort, so master, model, msdb, Sales and
            // tempdb come out in that order whatever order the server returned them in.
            Array.Sort(dbNamesArray);
            foreach (string dbName in dbNamesArray)
            {
                DataRow row = dbNamesDict[dbName];
                newDt.ImportRow(row);
            }
            return newDt;
        }

        /// <summary>
        /// Reads schema names from sys.schemas, sorted by name, in whatever database the executing
        /// connection is on. Any exception is swallowed and null is returned.
        /// </summary>
        internal DataTable GetSchemas(string catalog)
        {
            string sql = "SELECT name as SCHEMA_NAME FROM sys.schemas ORDER BY name";
            SQLStatementType sqlObject = new SQLStatementType(sql);
            SolvofenDataTable dt = null;
            try
            {
                dt = this.ExecuteSQL(sqlObject);
            }
            catch (Exception)
            {
            }
            return dt;
        }

        /// <summary>
        /// Every GetSchema-based method gets its connection here; the caller owns the returned
        /// connection and disposes it with using.
        /// </summary>
        public override DbConnection GetConnection()
        {
            return GetSQLServerConnection();
        }

        /// <summary>
        /// Opens a new connection from the connection string and, when InitialCatalog is set and
        /// differs from the connection's database, changes to it. It makes up to three attempts,
        /// pausing one second after each failure. LastErrorMessage holds the latest failure. An
        /// error dialog appears only when all attempts failed, in which case null is returned.
        /// </summary>
        private SqlConnection GetSQLServerConnection()
        {
            int maxAttempts = 3;
            int attempt = 0;
            this.LastErrorMessage = string.Empty;
            SqlConnection conn = null;
            // The loop ends on success through break, or when three attempts are used. For
            // example, fail, sleep, then succeed takes two attempts, leaves LastErrorMessage empty
            // and shows no dialog.
            for (; attempt < maxAttempts && conn == null; attempt++)
            {
                try
                {
                    conn = new SqlConnection(cp.ConnectionString);
                    conn.Open();
                    if (!string.IsNullOrEmpty(this.InitialCatalog) && this.InitialCatalog != conn.Database)
                    {
                        conn.ChangeDatabase(this.InitialCatalog);
                    }
                    // Cleared again here so that an earlier failed attempt does not trigger the
                    // error dialog once a later attempt succeeds.
                    this.LastErrorMessage = string.Empty;
                }
                catch (Exception ex)
                {
                    this.LastErrorMessage = ex.Message;
                    conn = null;
                    // This pause is also taken after the third failure, so a total failure costs
                    // about three seconds.
                    System.Threading.Thread.Sleep(1000);
                    continue;
                }
                break;
            }
            if (!string.IsNullOrEmpty(this.LastErrorMessage))
            {
                ShowMessage.ShowError(this.LastErrorMessage);
            }
            return conn;
        }

        private long GetSessionId(SqlConnection conn)
        {
            long sessionId = -1;
            string commandText = "SELECT @@SPID";
            DbCommand cmd = conn.CreateCommand();
            // A CommandTimeout of 0 makes the command wait without a time limit.
            cmd.CommandTimeout = 0;
            cmd.CommandText = commandText;
            cmd.CommandType = CommandType.Text;
            DbDataReader reader = cmd.ExecuteReader();
            SolvofenDataTable dt = new SolvofenDataTable();
            dt.BeginLoadData();
            dt.Load(reader);
            dt.EndLoadData();
            reader.Close();
            if (dt != null && dt.Rows.Count > 0)
            {
                sessionId = Convert.ToInt64(dt.Rows[0].ItemArray[0]);
            }
            return sessionId;
        }

        /// <summary>
        /// Always returns null.
        /// </summary>
        internal DataTable GetServerDetails()
        {
            return null;
        }

        /// <summary>
        /// Delegates to the base implementation unchanged.
        /// </summary>
        public override bool CreateDatabase(string databaseName)
        {
            return base.CreateDatabase(databaseName);
        }

        /// <summary>
        /// Delegates to the base implementation unchanged.
        /// </summary>
        public override bool CreateSchema(string schemaName)
        {
            return base.CreateSchema(schemaName);
        }

        /// <summary>
        /// Drops a database from a connection switched to master. The name is wrapped in identifier
        /// delimiters. SET SINGLE_USER WITH ROLLBACK IMMEDIATE runs first in the same batch,
        /// rolling back and disconnecting other sessions so the DROP is not blocked by open
        /// connections. On success InitialCatalog becomes null. On failure the saved value is put
        /// back, the error is shown and false is returned.
        /// </summary>
        public override bool DropDatabase(string databaseName)
        {
            string saveCatalog = this.InitialCatalog;

            this.InitialCatalog = "master";
            try
            {
                databaseName = this.GetColumnNamePrefix() + databaseName + this.GetColumnNameSuffix();

                string alterDatabaseToSingleUserModeCommandText = "ALTER DATABASE " + databaseName + " SET SINGLE_USER WITH ROLLBACK IMMEDIATE;";

                string dropDatabaseCommandText = "DROP DATABASE " + databaseName + ";";
                this.ExecuteSQL(alterDatabaseToSingleUserModeCommandText + dropDatabaseCommandText);

                // With a null catalog, GetSQLServerConnection skips ChangeDatabase, and later
                // connections stay on the database the connection string opens.
                this.InitialCatalog = null;

                return true;
            }
            catch (Exception ex)
            {
                this.InitialCatalog = saveCatalog;
                ShowMessage.ShowError(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Runs DBCC SHRINKDATABASE on the bracketed name from master and returns false after
        /// showing any error. Unlike DropDatabase, it restores InitialCatalog in finally in every
        /// case.
        /// </summary>
        public bool ShrinkDatabase(string databaseName)
        {
            string saveCatalog = this.InitialCatalog;

            this.InitialCatalog = "master";
            try
            {
                databaseName = this.GetColumnNamePrefix() + databaseName + this.GetColumnNameSuffix();

                string commandText = "DBCC SHRINKDATABASE ( " + databaseName + ");";
                this.ExecuteSQL(commandText);
                return true;
            }
            catch (Exception ex)
            {
                ShowMessage.ShowError(ex.Message);
            }
            finally
            {
                this.InitialCatalog = saveCatalog;
            }
            return false;
        }
        #endregion

        #region Connection Members
        /// <summary>
        /// Asks for a user name and password in a dialog and returns if the dialog was cancelled or
        /// closed. Otherwise it creates a server login and then a database user mapped to it in the
        /// current database.
        /// </summary>
        internal void CreateDatabaseUser()
        {
            CreateDatabaseUserDLG dlg = new CreateDatabaseUserDLG();
            bool? result = dlg.ShowDialog();

            if (result == null || result == false)
                return;

            string commandText = string.Empty;
            SQLStatementType sql = null;

            try
            {
                // Exceptions from CREATE LOGIN are swallowed so the CREATE USER step still runs,
                // even when a login of that name already exists. An exception from CREATE USER is
                // not caught and reaches the caller.
                commandText = "CREATE LOGIN " + dlg.UserName;
                // The password clause is added only for a non-empty password, with its quotes
                // doubled inside the literal.
                if (string.IsNullOrEmpty(dlg.Password) == false)
                    commandText += " WITH PASSWORD ='" + EscapeSqlLiteral(dlg.Password) + "'";

                sql = new SQLStatementType(commandText);
                this.ExecuteSQL(sql);
            }
            catch (Exception)
            {
            }

            commandText = "CREATE USER " + dlg.UserName + " FOR LOGIN " + dlg.UserName;
            sql = new SQLStatementType(commandText);
            this.ExecuteSQL(sql);
        }

        /// <summary>
        /// Renames a database from master. SINGLE_USER with immediate rollback and sp_renamedb run
        /// as one batch, then finally returns the database to MULTI_USER under whatever name it has
        /// at that point. For example, renaming Sales to Sales2 successfully sets MULTI_USER on
        /// Sales2 and leaves InitialCatalog at Sales2. On failure, MULTI_USER is set on Sales and
        /// the saved InitialCatalog is restored.
        /// </summary>
        public bool RenameDatabase(string fromDatabaseName, string toDatabaseName)
        {
            string saveCatalog = this.InitialCatalog;
            this.InitialCatalog = "master";
            bool result = false;

            try
            {
                string commandText = "ALTER DATABASE " + fromDatabaseName + " SET SINGLE_USER WITH ROLLBACK IMMEDIATE;";
                string commandText1 = "EXEC sp_renamedb '" + EscapeSqlLiteral(fromDatabaseName) + "', '" + EscapeSqlLiteral(toDatabaseName) + "'";
                this.ExecuteSQL(commandText + commandText1);
                this.InitialCatalog = toDatabaseName;
                result = true;
            }
            catch (Exception ex)
            {
                ShowMessage.ShowError(ex.Message);
            }
            finally
            {
                // result decides which name the MULTI_USER statement targets. An exception thrown
                // in this block is not caught and replaces the method's return.
                if (result)
                {
                    string commandText = "ALTER DATABASE " + toDatabaseName + " SET MULTI_USER;";
                    this.ExecuteSQL(commandText);
                }
                else
                {
                    string commandText = "ALTER DATABASE " + fromDatabaseName + " SET MULTI_USER;";
                    this.ExecuteSQL(commandText);
                    this.InitialCatalog = saveCatalog;
                }
            }
            return result;
        }


        // Database.Table CustomPlugIns
        internal ListOfTablesDOType[] GetTablesEx(string catalog, string schema, bool fillColumnDetails = true, 
            bool fillRowCounts = true, bool getTableComments = true, string tableName = null)
        {
            // Builds one table object per row of GetTables, in its schema.table order; null means
            // no connection could be opened. Each flag adds queries per table: a comment lookup, a
            // row count and a full column read. Listing many tables with all flags on therefore
            // makes several round trips per table. A failing row count or column read sets that
            // figure to 0 and does not abort the list.
            DataTable dtTables = GetTables(catalog, schema, tableName);
            if (dtTables == null)
                return null;

            ListOfTablesDOType[] listOfTables = new ListOfTablesDOType[dtTables.Rows.Count];
            int index = 0;
            foreach (DataRow row in dtTables.Rows)
            {
                ListOfTablesDOType table = new ListOfTablesDOType();
                listOfTables[index++] = table;
                table.CatalogName = Convert.ToString(row["TABLE_CATALOG"]);
                table.SchemaName = Convert.ToString(row["TABLE_SCHEMA"]);
                table.TableName = Convert.ToString(row["TABLE_NAME"]);

                if (getTableComments)
                {
                    // Only the schema and table name identify the comment; the extended-property
                    // query runs in the database of the executing connection.
                    table.Description = GetTableComments(null, table.SchemaName, table.TableName);
                }
                if (fillRowCounts)
                {
                    try
                    {
                        table.NumberOfRows = ExecuteCountSQL(table.CatalogName, table.SchemaName, table.TableName);
                    }
                    catch (Exception)
                    {
                        table.NumberOfRows = 0;
                    }
                }

                if (fillColumnDetails)
                {
                    try
                    {
                        // Full column details include the primary-key, identity and per-column
                        // comment lookups made by GetTableColumnsEx.
                        table.SetColumns(this.GetTableColumnsEx(table.CatalogName, table.SchemaName, 
                            table.TableName, columnNamePattern: null, populateOnlyColumnNames: false));
                        table.NumberOfColumns = table.GetColumns().Count;
                    }
                    catch (Exception)
                    {
                        table.NumberOfColumns = 0;
                    }
                }
            }
            return listOfTables;
        }

        // Database.Table.Indexes CustomPlugIns
        internal List<IndexDO> GetIndexesEx(string catalog, string schema, string tableName)
        {
            // Returns one IndexDO per row of the Indexes collection for the table. It flags the
            // index whose name equals the primary-key constraint name as primary and unique, and
            // fills each index with its columns in ordinal order from GetIndexColumns. That takes
            // one connection for the index list, one query for the key and one more connection per
            // index.
            DataTable dtIndexes = GetIndexes(catalog, schema, tableName);
            IndexDO thePrimaryKeys = GetPrimaryKeys(catalog, schema, tableName);

            List<IndexDO> indexDOList = new List<IndexDO>(dtIndexes.Rows.Count);
            foreach (DataRow indexRow in dtIndexes.Rows)
            {
                IndexDO indexDO = new IndexDO(this.GetColumnNamePrefix(), this.GetColumnNameSuffix());
                indexDOList.Add(indexDO);
                indexDO.Catalog = catalog;
                indexDO.Schema = schema;
                indexDO.TableName = tableName;
                indexDO.IndexName = Convert.ToString(Utils.Field(indexRow, "INDEX_NAME"));

                if (thePrimaryKeys != null)
                {
                    // SQL Server backs a primary key with an index of the same name, so a name
                    // match identifies it. Equals here is an ordinal, case-sensitive comparison.
                    if (thePrimaryKeys.IndexName.Equals(indexDO.IndexName))
                    {
                        indexDO.IsPrimary = true;
                        indexDO.IsUnique = true;
                    }
                }

                // add details for the index
                DataTable dtIndexDetail = GetIndexColumns(catalog, schema, tableName, indexDO.IndexName);
                foreach (DataRow indexDetailRow in dtIndexDetail.Rows)
                {
                    IndexField indexField = new IndexField();
                    indexField.ColumnName = Convert.ToString(Utils.Field(indexDetailRow, "COLUMN_NAME"));
                    indexField.OrdinalPosition = Convert.ToInt64(Utils.Field(indexDetailRow, "ORDINAL_POSITION"));

                    indexDO.AddIndexField(indexField);
                }
            }
            return indexDOList;
        }

        /// <summary>
        /// Truncates every base table of the schema one at a time, in the sorted order from
        /// GetTablesEx, through the inherited TruncateTable. Column details and row counts are
        /// skipped, but table comments are still fetched because getTableComments is true.
        /// </summary>
        public void TruncateAllTables(string catalog, string schema)
        {
            ListOfTablesDOType[] tables = this.GetTablesEx(catalog, schema, fillColumnDetails: false, fillRowCounts: false, getTableComments: true);

            foreach (ListOfTablesDOType table in tables)
            {
                this.TruncateTable(catalog, schema, table.TableName);
            }
        }

        /// <summary>
        /// Drops every base table of the schema through the inherited DropTable, one call per table
        /// in schema.table order. Table comments are fetched here too, although only the names are
        /// used.
        /// </summary>
        public void DropAllTables(string catalog, string schema)
        {
            ListOfTablesDOType[] tables = this.GetTablesEx(catalog, schema, fillColumnDetails: false, fillRowCounts: false, getTableComments: true);

            foreach (ListOfTablesDOType table in tables)
            {
                this.DropTable(catalog, schema, table.TableName);
            }
        }

        /// <summary>
        /// Calls sp_rename with both names as quoted literals and returns true whenever ExecuteSQL
        /// returns without throwing.
        /// </summary>
        internal bool RenameTable(string oldName, string newName)
        {
            string sql = "sp_rename '" + EscapeSqlLiteral(oldName) + "', '" + EscapeSqlLiteral(newName) + "'";
            this.ExecuteSQL(sql);
            return true;
        }
        #endregion

        #region Database/Connection Members

        // Database.Table
        internal DataTable GetTables(string catalog, string schema, string pTableName = null)
        {
            // Reads base tables through the Tables collection. Restrictions are positional
            // (catalog, schema, table name, table type): a null entry leaves that position
            // unrestricted, and BASE TABLE excludes views. Rows come back in a new table sorted by
            // schema.table, for example dbo.Orders before sales.Customers. InitialCatalog is not
            // changed here, but the saved value is still put back in finally.
            DataTable dt = null;
            string saveCatalog = this.InitialCatalog;

            try
            {
                using (SqlConnection conn = GetConnection() as SqlConnection)
                {
                    if (conn == null)
                        return null;

                    string[] parameterValues = new string[] { catalog, schema, pTableName, "BASE TABLE" };
                    dt = conn.GetSchema("Tables", parameterValues);
                }
            }
            finally
            {
                this.InitialCatalog = saveCatalog;
            }

            DataTable newDt = dt.Clone();

            // add sorting by table name
            string[] tblNamesArray = new string[dt.Rows.Count];
            Dictionary<string, DataRow> tableNamesDict = new Dictionary<string, DataRow>(dt.Rows.Count);
            int i = 0;
            foreach (DataRow row in dt.Rows)
            {
                string schm = Convert.ToString(Utils.Field(row, "TABLE_SCHEMA"));
                string tbl = Convert.ToString(Utils.Field(row, "TABLE_NAME"));
                // The key joins schema and name so that tables with the same name in different
                // schemas stay distinct. A repeated key makes Dictionary.Add throw.
                tblNamesArray[i++] = schm + "." + tbl;
                tableNamesDict.Add(schm + "." + tbl, row);
            }
            Array.Sort(tblNamesArray);
            foreach (string tblName in tblNamesArray)
            {
                DataRow row = tableNamesDict[tblName];
                newDt.ImportRow(row);
            }
            return newDt;
        }

        // Database.Table.View
        internal DataTable GetViews(string catalog, string schema, string viewName = null)
        {
            // Reads the Views collection and adds a VIEW_DEFINITION column, filled for each view
            // from sp_helptext. It takes the first returned row and keeps everything after the
            // first AS surrounded by spaces, so CREATE VIEW v AS SELECT 1 yields SELECT 1. One
            // extra query runs per view while the metadata connection is still open.
            // InitialCatalog is not touched.
            DataTable dtViews = null;

            using (SqlConnection conn = GetConnection() as SqlConnection)
            {
                if (conn == null)
                    return null;

                string[] parameterValues = new string[] { catalog, schema, viewName };
                dtViews = conn.GetSchema("Views", parameterValues);

                DataColumn col = new DataColumn("VIEW_DEFINITION", typeof(System.String));
                dtViews.Columns.Add(col);

                foreach (DataRow row in dtViews.Rows)
                {
                    string cmdText = "EXEC sp_helptext '" + EscapeSqlLiteral(Convert.ToString(row["TABLE_NAME"])) + "'";
                    DataTable dt = this.ExecuteSelectSQL(cmdText);

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        string text = Convert.ToString(dt.Rows[0][0]);
                        int indexOf = text.IndexOf(" AS ");
                        text = text.Substring(indexOf + 4);
                        row[col] = text;
                    }
                }
            }
            return dtViews;
        }

        // Database.Table.View CustomPlugins
        internal List<ViewDOType> GetViewsEx(string catalog, string schema, string viewName)
        {
            // Wraps the rows of GetViews into view objects, returning null when GetViews could not
            // connect. Catalog and schema are copied from the arguments, not from the rows, so a
            // null schema argument gives views with a null schema.
            DataTable dtViews = this.GetViews(catalog, schema, viewName);
            if (dtViews == null)
                return null;

            List<ViewDOType> viewDOTypes = new List<ViewDOType>();
            foreach (DataRow row in dtViews.Rows)
            {
                ViewDOType viewDO = new ViewDOType();
                viewDO.CatalogName = catalog;
                viewDO.SchemaName = schema;
                viewDO.ViewName = Convert.ToString(row["TABLE_NAME"]);
                try
                {
                    // Convert.ToString turns a DBNull definition into an empty string, and the
                    // catch covers a missing column.
                    viewDO.ViewSQL = Convert.ToString(row["VIEW_DEFINITION"]);
                }
                catch (Exception)
                {
                }
                viewDOTypes.Add(viewDO);
            }
            return viewDOTypes;
        }

        // Database.Table.View.Columns
        internal DataTable GetViewColumns(string catalog, string schema, string viewName, string viewColumnName)
        {
            // Reads the ViewColumns collection restricted by catalog, schema, view and column
            // name; each null entry widens the match.
            DataTable dt = null;
            string saveCatalog = this.InitialCatalog;

            try
            {
                using (SqlConnection conn = GetConnection() as SqlConnection)
                {
                    if (conn == null)
                        return null;

                    string[] parameterValues = new string[] { catalog, schema, viewName, viewColumnName };
                    dt = conn.GetSchema("ViewColumns", parameterValues);
                }
            }
            finally
            {
                this.InitialCatalog = saveCatalog;
            }
            return dt;
        }

        // Database.Table.StoredProcedures
        internal DataTable GetStoredProcedures(string catalog, string schema)
        {
            // Reads the Procedures collection restricted by catalog and schema but not by name, so
            // every procedure in the schema is returned.
            DataTable dt = null;
            string saveCatalog = this.InitialCatalog;

            try
            {
                using (SqlConnection conn = GetConnection() as SqlConnection)
                {
                    if (conn == null)
                        return null;

                    string[] parameterValues = new string[] { catalog, schema, null };
                    dt = conn.GetSchema("Procedures", parameterValues);
                }
            }
            finally
            {
                this.InitialCatalog = saveCatalog;
            }
            return dt;
        }

        // Database.Table.Triggers
        internal DataTable GetTriggers(string catalog, string schema)
        {
            return null; // There is no schema for triggers as per sql server catalog/schema specs. 
        }

        // Database.Table.Users
        internal DataTable GetUsers(string catalog, string schema)
        {
            // Reads rows of sys.sysusers with a null altuid in the database of the executing
            // connection. Any exception gives null.
            string sql = "SELECT * FROM sys.sysusers WHERE altuid IS NULL";
            SQLStatementType sqlObject = new SQLStatementType(sql);
            SolvofenDataTable dt = null;
            try
            {
                dt = this.ExecuteSQL(sqlObject);
            }
            catch (Exception)
            {
            }
            return dt;
        }

        // Database.Table.Indexes
        internal DataTable GetIndexes(string catalog, string schema, string tableName)
        {
            // Reads the Indexes collection for one table. The final restriction, the index name,
            // is null, so every index of the table is returned.
            DataTable dt = null;
            string saveCatalog = this.InitialCatalog;

            try
            {
                using (SqlConnection conn = GetConnection() as SqlConnection)
                {
                    if (conn == null)
                        return null;

                    string[] parameterValues = new string[] { catalog, schema, tableName, null };
                    dt = conn.GetSchema("Indexes", parameterValues);
                }
            }
            finally
            {
                this.InitialCatalog = saveCatalog;
            }
            return dt;
        }

        // Database.Table.Indexes.Columns
        internal DataTable GetIndexColumns(string catalog, string schema, string tableName, string indexName)
        {
            // Returns the columns of one index, sorted by ordinal position. The sort keys rows by
            // ordinal, so the restrictions must select a single index; a repeated ordinal would
            // make the dictionary throw.
            DataTable dt = null;
            string saveCatalog = this.InitialCatalog;

            try
            {
                using (SqlConnection conn = GetConnection() as SqlConnection)
                {
                    if (conn == null)
                        return null;

                    string[] parameterValues = new string[] { catalog, schema, tableName, indexName };
                    dt = conn.GetSchema("IndexColumns", parameterValues);
                }
            }
            finally
            {
                this.InitialCatalog = saveCatalog;
            }

            // Sort by ordinal position
            return SortListOfColumnsInIndexByOrdinalPos(dt);
        }

        // Database.Table.Columns CustomPlugIns
        public override List<ListOfColumnsDOType> GetTableColumnsEx(string catalog, string schema, string tableName, 
            string columnNamePattern = null, bool populateOnlyColumnNames = false)
        {
            // A non-empty pattern is wrapped in % wildcards, so id becomes %id% and matches any
            // column name containing it. With populateOnlyColumnNames set, only the four name
            // fields are filled. Otherwise primary-key and identity information are looked up once
            // for the table, and a comment query runs for each column.
            DataTable dtTableColumns = this.GetTableColumns(catalog, schema, tableName, 
                string.IsNullOrEmpty(columnNamePattern)? null : "%" + columnNamePattern + "%");
            if (dtTableColumns == null)
                return null;

            IndexDO primaryKeysDO = null;
            string identityColumn = string.Empty;

            if (populateOnlyColumnNames == false)
            {
                // Primary keys need a specific table; with no table name the restriction covers
                // many tables' columns and no key lookup is made.
                if (!string.IsNullOrEmpty(tableName))
                    primaryKeysDO = this.GetPrimaryKeys(catalog, schema, tableName);
                identityColumn = this.GetIdentityColumnOfTable(GetFullyQualifiedTableName(catalog, schema, tableName));
            }

            List<ListOfColumnsDOType> columns = new List<ListOfColumnsDOType>(dtTableColumns.Rows.Count);
            foreach (DataRow row in dtTableColumns.Rows)
            {
                ListOfColumnsDOType columnDO = new ListOfColumnsDOType();
                columns.Add(columnDO);

                columnDO.CatalogName = Convert.ToString(row["TABLE_CATALOG"]);
                columnDO.SchemaName = Convert.ToString(row["TABLE_SCHEMA"]);
                columnDO.TableName = Convert.ToString(row["TABLE_NAME"]);
                columnDO.ColumnName = Convert.ToString(row["COLUMN_NAME"]);
                
                if (populateOnlyColumnNames == false)
                {
                    columnDO.OrdinalPosition = Convert.ToInt32(row["ORDINAL_POSITION"]);

                    // COLUMN_DEFAULT is kept exactly as the server reports it, usually wrapped in
                    // parentheses such as ((0)). HasDefault is set only when the value is not
                    // DBNull.
                    if (row["COLUMN_DEFAULT"] != DBNull.Value)
                    {
                        columnDO.HasDefault = true;
                        columnDO.DefaultValue = Convert.ToString(row["COLUMN_DEFAULT"]);
                    }
                    // Only the exact text NO marks a column as not nullable; any other value,
                    // including YES, leaves it nullable.
                    if (Convert.ToString(row["IS_NULLABLE"]).Equals("NO"))
                    {
                        columnDO.IsNullable = false;
                    }
                    else
                    {
                        columnDO.IsNullable = true;
                    }
                    columnDO.DataType = Convert.ToString(row["DATA_TYPE"]);
                    if (row["CHARACTER_MAXIMUM_LENGTH"] != DBNull.Value)
                    {
                        columnDO.CharacterMaxLength = Convert.ToInt64(row["CHARACTER_MAXIMUM_LENGTH"]);
                    }
                    if (row["CHARACTER_OCTET_LENGTH"] != DBNull.Value)
                    {
                        columnDO.CharacterOctetLength = Convert.ToInt64(row["CHARACTER_OCTET_LENGTH"]);
                    }
                    if (row["NUMERIC_PRECISION"] != DBNull.Value)
                    {
                        columnDO.NumericPrecision = Convert.ToInt64(row["NUMERIC_PRECISION"]);
                    }
                    if (row["NUMERIC_SCALE"] != DBNull.Value)
                    {
                        columnDO.NumericScale = Convert.ToInt64(row["NUMERIC_SCALE"]);
                    }
                    if (row["DATETIME_PRECISION"] != DBNull.Value)
                    {
                        columnDO.DateTimePrecision = Convert.ToInt64(row["DATETIME_PRECISION"]);
                    }

                    columnDO.Description = GetColumnComments(schema, tableName, columnDO.ColumnName);

                    columnDO.IsPrimaryKey = false;
                    if (primaryKeysDO != null)
                    {
                        // Key columns are matched to this column by lower-cased name.
                        foreach (IndexField field in primaryKeysDO.GetIndexFields())
                        {
                            if (field.ColumnName.ToLower().Equals(columnDO.ColumnName.ToLower()))
                            {
                                columnDO.IsPrimaryKey = true;
                                break;
                            }
                        }
                    }

                    // SQL Server allows at most one identity column per table, so a single name
                    // comparison is enough.
                    if (!string.IsNullOrEmpty(identityColumn) && identityColumn.Equals(columnDO.ColumnName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        columnDO.IsAutoIncrement = true;
                    }

                    // TypeName and NetDataType both receive the server's type name text, such as
                    // nvarchar, not a .NET type.
                    columnDO.TypeName = columnDO.DataType;
                    columnDO.NetDataType = columnDO.DataType;
                }
            }
            return columns;
        }

        // Database.Table.Columns
        internal DataTable GetTableColumns(string catalog, string schema, string tableName, 
            string columnNamePattern = null)
        {
            // Reads the Columns collection with catalog, schema, table and an optional LIKE
            // pattern. With a table name, rows come back sorted by ORDINAL_POSITION through a
            // dictionary keyed by that position, so the restrictions must resolve to a single
            // table. Two same-named tables in different schemas, with a null schema, would repeat
            // positions and make Add throw.
            DataTable dt = null;
            string saveCatalog = this.InitialCatalog;

            try
            {
                using (SqlConnection conn = GetConnection() as SqlConnection)
                {
                    if (conn == null)
                        return null;

                    string[] parameterValues = new string[] { catalog, schema, tableName, columnNamePattern };
                    dt = conn.GetSchema("Columns", parameterValues);
                }
            }
            finally
            {
                this.InitialCatalog = saveCatalog;
            }

            if (string.IsNullOrEmpty(tableName)) // this is a stored procedure or view
            {
                return dt;
            }
            else
            { // sort the column definitions by ordinal position order
                DataTable dtSorted = dt.Clone();
                Dictionary<int, DataRow> dict = new Dictionary<int, DataRow>(dt.Rows.Count);

                foreach (DataRow row in dt.Rows)
                {
                    object ordinalPos = Utils.Field(row, "ORDINAL_POSITION");
                    dict.Add(Convert.ToInt32(ordinalPos), row);
                }
                List<int> ordinals = new List<int>(dict.Keys);
                ordinals.Sort();
                foreach (int ordinal in ordinals)
                {
                    DataRow row = dict[ordinal];
                    dtSorted.ImportRow(row);
                }
                return dtSorted;
            }
        }
        #endregion

        #region Table Members
        /// <summary>
        /// Brings a table in line with a new definition by comparing it with the database's columns
        /// by exact, case-sensitive name (Hashtable keys), so a renamed column appears as one
        /// deletion plus one addition. The steps run in this order: replace the table comment; drop
        /// default constraints of changed and deleted columns; queue DROP, ADD and ALTER statements
        /// and run them in that order; then write comments for added and changed columns once those
        /// columns exist.
        /// </summary>
        internal void EditTable(TableDefinitionType newTableDef)
        {
            DataTable dbTableCols = this.GetTableColumns(newTableDef.Catalog, newTableDef.Schema, newTableDef.TableName);
            List<ColumnDefinitionType> dbColDefs = this.GetColumnDefsForExistingColumns(newTableDef.Schema, newTableDef.TableName, dbTableCols);
            List<ColumnDefinitionType> newColDefs = newTableDef.ColumnDefinitions;

            //check if columns have been deleted
            Hashtable htDbColDefs = new Hashtable();
            foreach (ColumnDefinitionType dbColDef in dbColDefs)
            {
                // Hashtable.Add throws on a repeated column name, so both column lists must have
                // unique names.
                htDbColDefs.Add(dbColDef.ColumnName, dbColDef);
            }
            Hashtable htNewColDefs = new Hashtable();
            foreach (ColumnDefinitionType newColDef in newColDefs)
            {
                htNewColDefs.Add(newColDef.ColumnName, newColDef);
            }

            //Loop to get array of columns that have been deleted
            ArrayList deletedCols = new ArrayList();
            foreach (string dbColName in htDbColDefs.Keys)
            {
                if (htNewColDefs.ContainsKey(dbColName) == false)
                {
                    deletedCols.Add(dbColName);
                }
            }
            //Loop to get array of columns that have been added
            ArrayList newCols = new ArrayList();
            foreach (ColumnDefinitionType newColDef in newColDefs)
            {
                if (htDbColDefs.ContainsKey(newColDef.ColumnName) == false)
                {
                    newCols.Add(newColDef.ColumnName);
                }
            }
            //Loop to get array of columns that have been modified
            ArrayList modifiedCols = new ArrayList();
            foreach (string dbColName in htDbColDefs.Keys)
            {
                if (htNewColDefs.ContainsKey(dbColName))
                {
                    ColumnDefinitionType dbColDef = ((ColumnDefinitionType)htDbColDefs[dbColName]);
                    ColumnDefinitionType newColDef = ((ColumnDefinitionType)htNewColDefs[dbColName]);
                    // Any difference, even in the comment alone, marks the column as modified. A
                    // modified column later has its default constraint dropped and ALTER COLUMN
                    // reissued.
                    bool columnChanged = IsColumnChanged(dbColDef, newColDef);
                    if (columnChanged)
                    {
                        modifiedCols.Add(dbColName);
                    }
                }
            }

            ArrayList arrSql = new ArrayList();
            UpdateTableComments(newTableDef);
            foreach (string modifiedColumn in modifiedCols)
            {
                ColumnDefinitionType newColDef = ((ColumnDefinitionType)htNewColDefs[modifiedColumn]);
                ColumnDefinitionType dbColDef = ((ColumnDefinitionType)htDbColDefs[modifiedColumn]);

                // SQL Server refuses to alter or drop a column that is still bound to a default
                // constraint, so these constraints are removed first.
                this.DropColumnDefaultConstraint(newTableDef.TableName, modifiedColumn);
            }
            
            foreach (string column in deletedCols)
            {
                this.DropColumnDefaultConstraint(newTableDef.TableName, column);
                arrSql.Add(this.GetDropColumnSql(newTableDef.Catalog, newTableDef.Schema, newTableDef.TableName, column));
            }
            foreach (string column in newCols)
            {
                ColumnDefinitionType columnDef = ((ColumnDefinitionType)htNewColDefs[column]);
                arrSql.Add(this.GetAddColumnSql(newTableDef.TableName, columnDef));
            }
            foreach (string modifiedColumn in modifiedCols)
            {
                ColumnDefinitionType newColDef = ((ColumnDefinitionType)htNewColDefs[modifiedColumn]);
                ColumnDefinitionType dbColDef = ((ColumnDefinitionType)htDbColDefs[modifiedColumn]);

                arrSql.Add(this.GetModifiedColumnSql(newTableDef.TableName, newColDef, dbColDef));
                // AddColumnDefaultConstraint executes immediately, before any statement queued in
                // arrSql runs in the loop below.
                if (newColDef.DefaultValue != null)
                    this.AddColumnDefaultConstraint(newTableDef.TableName, modifiedColumn, newColDef.DefaultValue);
            }

            // Statements run one at a time in queued order: drops, then additions, then
            // alterations.
            foreach (string sql in arrSql)
            {
                this.ExecuteSQL(sql);
            }

            // A column comment needs the column to exist, so comments are written only after the
            // queued statements have run.
            foreach (string column in newCols)
            {
                ColumnDefinitionType columnDef = ((ColumnDefinitionType)htNewColDefs[column]);
                this.SetColumnComments(newTableDef.Schema, newTableDef.TableName, column, columnDef.Description);
            }
            foreach (string modifiedColumn in modifiedCols)
            {
                ColumnDefinitionType newColDef = ((ColumnDefinitionType)htNewColDefs[modifiedColumn]);

                this.SetColumnComments(newTableDef.Schema, newTableDef.TableName, modifiedColumn, newColDef.Description);
            }
        }

        /// <summary>
        /// Turns rows of the Columns collection into column definitions that IsColumnChanged can
        /// compare with an edited definition. Each column's type is looked up by lower-cased name
        /// in the DataTypes collection, and its CreateParameters decide whether MaxSize comes from
        /// the character length or from precision and scale. The identity column is found with one
        /// query per table, and comments with one query per column.
        /// </summary>
        internal List<ColumnDefinitionType> GetColumnDefsForExistingColumns(string schema, string tableName, DataTable existingColumns)
        {
            Dictionary<string, DataRow> dataTypeDict = new Dictionary<string, DataRow>();
            DataTable dataTypeDT = GetDataTypes();
            foreach (DataRow dataTypeRow in dataTypeDT.Rows)
            {
                string typeName = Convert.ToString(Utils.Field(dataTypeRow, "TYPENAME"));
                // Dictionary.Add throws if two data types share a name after lower-casing.
                dataTypeDict.Add(typeName.ToLower(), dataTypeRow);
            }

            List<ColumnDefinitionType> colDefs = new List<ColumnDefinitionType>(existingColumns.Rows.Count);
            DataRow dataTypeRow2 = null;
            // Only the bare table name is passed, so object_id resolves it in the current user's
            // default schema.
            string identityColumn = GetIdentityColumnOfTable(tableName);

            foreach (DataRow columnRow in existingColumns.Rows)
            {
                ColumnDefinitionType columnDef = new ColumnDefinitionType();
                columnDef.ColumnName = Convert.ToString(Utils.Field(columnRow, "COLUMN_NAME"));
                if (Utils.Field(columnRow, "COLUMN_DEFAULT") != null)
                {
                    columnDef.DefaultValue = Convert.ToString(Utils.Field(columnRow, "COLUMN_DEFAULT"));
                }
                // Removes one parenthesis from each end of the stored default, so ((0)) becomes
                // (0). This is the form IsColumnChanged compares against the edited definition.
                if (columnDef.DefaultValue != null && columnDef.DefaultValue.StartsWith("("))
                {
                    columnDef.DefaultValue = columnDef.DefaultValue.Substring(1);
                }
                if (columnDef.DefaultValue != null && columnDef.DefaultValue.EndsWith(")"))
                {
                    columnDef.DefaultValue = columnDef.DefaultValue.Substring(0, columnDef.DefaultValue.Length - 1);
                }
                columnDef.IsNullable = (Convert.ToString(Utils.Field(columnRow, "IS_NULLABLE")) == "YES") ? true : false;

                object dataType = Utils.Field(columnRow, "DATA_TYPE");
                object characterMaxLength = Utils.Field(columnRow, "CHARACTER_MAXIMUM_LENGTH");
                object numericPrecision = Utils.Field(columnRow, "NUMERIC_PRECISION");
                object numericScale = Utils.Field(columnRow, "NUMERIC_SCALE");

                // GetDataTypeName returns the DATA_TYPE text unchanged.
                columnDef.DataTypeName = GetDataTypeName(dataType, characterMaxLength);

                dataTypeDict.TryGetValue(columnDef.DataTypeName.ToLower(), out dataTypeRow2);

                if (dataTypeRow2 != null)
                {
                    string createParams = Convert.ToString(Utils.Field(dataTypeRow2, "CreateParameters"));
                    if (createParams != null)
                    {
                        // For example, an nvarchar(50) column gives MaxSize 50 when its
                        // CreateParameters mention length. A decimal(10,2) column gives MaxSize 10
                        // and DecimalDigits 2 when they mention precision and a scale is present.
                        // A type missing from the dictionary leaves both at their defaults.
                        if (createParams.Contains("length"))
                        {
                            if (characterMaxLength != null)
                                columnDef.MaxSize = Convert.ToInt64(characterMaxLength);
                        }
                        else if (createParams.Contains("precision"))
                        {
                            if (numericScale != null)
                            {
                                columnDef.MaxSize = Convert.ToInt64(numericPrecision);
                                columnDef.DecimalDigits = Convert.ToInt32(numericScale);
                            }
                        }
                    }
                }

                columnDef.Description = GetColumnComments(schema, tableName, columnDef.ColumnName);

                if (!string.IsNullOrEmpty(identityColumn) && identityColumn.Equals(columnDef.ColumnName, StringComparison.CurrentCultureIgnoreCase))
                {
                    columnDef.IsIdentity = true;
                }
                
                colDefs.Add(columnDef);
            }
            return colDefs;
        }

        /// <summary>
        /// Reports whether two definitions of a column differ and returns true at the first
        /// difference found. It checks name and type case-insensitively, then size, decimal digits,
        /// nullability, identity, default text and comment. Default and comment use ordinal string
        /// equality, so null and empty count as different, and a default written as (0) differs
        /// from one written as 0.
        /// </summary>
        private bool IsColumnChanged(ColumnDefinitionType existingColumn, ColumnDefinitionType columnToCheck)
        {
            if (existingColumn.ColumnName.Equals(columnToCheck.ColumnName, StringComparison.CurrentCultureIgnoreCase) == false)
                return true;

            if (existingColumn.DataTypeName.Equals(columnToCheck.DataTypeName, StringComparison.CurrentCultureIgnoreCase) == false)
                return true;

            if (existingColumn.MaxSize != columnToCheck.MaxSize)
                return true;

            if (existingColumn.DecimalDigits != columnToCheck.DecimalDigits)
                return true;

            if (existingColumn.IsNullable != columnToCheck.IsNullable)
                return true;

            if (existingColumn.IsIdentity != columnToCheck.IsIdentity)
                return true;

            if (existingColumn.DefaultValue != columnToCheck.DefaultValue)
                return true;

            if (existingColumn.Description != columnToCheck.Description)
                return true;

            return false;
        }

        /// <summary>
        /// Builds ALTER TABLE ... DROP COLUMN against the fully qualified table name, with the
        /// column wrapped in the schema separator prefix and suffix.
        /// </summary>
        private string GetDropColumnSql(string catalog, string schema, string tableName, string columnName)
        {
            string sql = "ALTER TABLE " + GetFullyQualifiedTableName(catalog, schema, tableName) + " DROP COLUMN " + 
                this.GetSchemaSeparatorPrefix() + columnName + this.GetSchemaSeparatorSuffix();
            return sql;
        }

        /// <summary>
        /// Builds ALTER TABLE ... ADD for one column. One quote is stripped from each end of the
        /// default and the text is quoted again, so 'abc' and abc both become DEFAULT 'abc'. A
        /// positive MaxSize adds (size), or (size,digits) when there are decimal digits: nvarchar
        /// with 50 gives nvarchar (50) NOT NULL. A MaxSize of 0 adds no size clause.
        /// </summary>
        private string GetAddColumnSql(string tableName, ColumnDefinitionType columnDef)
        {
            string columnNull = "NOT NULL";
            if (columnDef.IsNullable)
                columnNull = "NULL";

            string defaultValue = columnDef.DefaultValue;
            if (defaultValue != null && defaultValue.StartsWith("'"))
            {
                defaultValue = defaultValue.Substring(1);
            }
            if (defaultValue != null && defaultValue.EndsWith("'"))
            {
                defaultValue = defaultValue.Substring(0, defaultValue.Length - 1);
            }

            string sql = "ALTER TABLE " + this.GetSchemaSeparatorPrefix() + tableName + this.GetSchemaSeparatorSuffix() +
                         " ADD " + this.GetSchemaSeparatorPrefix() + columnDef.ColumnName + this.GetSchemaSeparatorSuffix() + " " + columnDef.DataTypeName +
                         " " + ((columnDef.MaxSize > 0) ? (columnDef.DecimalDigits > 0 ? "(" + columnDef.MaxSize + "," + columnDef.DecimalDigits + ") " : "(" + columnDef.MaxSize + ") ") : "") +
                         columnNull + (defaultValue != null ? " DEFAULT '" + defaultValue + "'" : "");
            return sql;
        }

        /// <summary>
        /// Builds ALTER TABLE ... ALTER COLUMN with the type, size clause, nullability and, when
        /// requested, IDENTITY. Defaults are left out because EditTable handles them as separate
        /// constraints.
        /// </summary>
        private string GetModifiedColumnSql(string tableName, ColumnDefinitionType columnDef, ColumnDefinitionType existingColumnDef)
        {
            string columnNull = "NOT NULL";
            if (columnDef.IsNullable)
                columnNull = "NULL";

            string sql = "ALTER TABLE " + this.GetSchemaSeparatorPrefix() + tableName + this.GetSchemaSeparatorSuffix() 
                + " ALTER COLUMN " + this.GetSchemaSeparatorPrefix() + columnDef.ColumnName + this.GetSchemaSeparatorSuffix() + " " + 
                columnDef.DataTypeName + " " + ((columnDef.MaxSize > 0) ? (columnDef.DecimalDigits > 0 ? "(" + columnDef.MaxSize + "," + 
                columnDef.DecimalDigits + ") " : "(" + columnDef.MaxSize + ") ") : "") + columnNull + (columnDef.IsIdentity ? " IDENTITY" : "");

            return sql;
        }

        /// <summary>
        /// Reads the MS_Description extended property at schema and table level through
        /// fn_listextendedproperty. It returns the first value, or null when there is none.
        /// </summary>
        public string GetTableComments(string catalog, string schema, string tableName)
        {
            string commentsString = null;

            string cmdTextComments = "SELECT VALUE FROM fn_listextendedproperty(N'MS_Description', N'SCHEMA', N'" + EscapeSqlLiteral(schema) + "', N'TABLE', N'" + EscapeSqlLiteral(tableName) + "', NULL, NULL)";
            DataTable dtComments = this.ExecuteSelectSQL(cmdTextComments);
            if (dtComments.Rows.Count > 0)
            {
                commentsString = Convert.ToString(Utils.Field(dtComments.Rows[0], 0));
            }
            return commentsString;
        }

        /// <summary>
        /// Replaces the table's MS_Description by dropping the old property and adding a new one
        /// only when Description is non-null, so a null description removes the comment.
        /// </summary>
        public void UpdateTableComments(TableDefinitionType tableDef)
        {
            this.DropTableComments(tableDef.Catalog, tableDef.Schema, tableDef.TableName);
            if (tableDef.Description != null)
            {
                // The text with doubled quotes is written back into tableDef.Description, so the
                // caller's object keeps the escaped form after this call.
                tableDef.Description = tableDef.Description.Replace("'", "''");
                string cmdTextAddComments = "EXEC sys.sp_addextendedproperty @name=N'MS_Description', @value=N'" + tableDef.Description + "' ," +
                                            "@level0type=N'SCHEMA', @level0name=N'" + EscapeSqlLiteral(tableDef.Schema) + "', @level1type=N'TABLE', @level1name=N'" + EscapeSqlLiteral(tableDef.TableName) + "'";
                this.ExecuteSQL(cmdTextAddComments);
            }
        }

        /// <summary>
        /// sp_dropextendedproperty raises an error when the property does not exist. Errors are
        /// swallowed so the drop-then-add sequence also works on tables without a comment.
        /// </summary>
        public void DropTableComments(string catalog, string schema, string tableName)
        {
            string cmdTextDelComments = "EXEC sys.sp_dropextendedproperty @name=N'MS_Description', @level0type=N'SCHEMA', @level0name=N'" + EscapeSqlLiteral(schema) + "', " +
                                        "@level1type=N'TABLE', @level1name=N'" + EscapeSqlLiteral(tableName) + "'";
            try
            {
                this.ExecuteSQL(cmdTextDelComments);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Performs the same lookup as GetTableComments one level deeper, at column level, and
        /// returns null when the column has no MS_Description.
        /// </summary>
        private string GetColumnComments(string schema, string tableName, string columnName)
        {
            string commentsColString = null;

            string cmdText = "SELECT VALUE FROM fn_listextendedproperty(N'MS_Description', N'SCHEMA', N'" + EscapeSqlLiteral(schema) + "', N'TABLE', N'" + EscapeSqlLiteral(tableName) + "', N'COLUMN', '" + EscapeSqlLiteral(columnName) + "')";
            DataTable commentsColQry = this.ExecuteSelectSQL(cmdText);
            if (commentsColQry.Rows.Count > 0)
            {
                commentsColString = Convert.ToString(Utils.Field(commentsColQry.Rows[0], 0));
            }
            return commentsColString;
        }

        /// <summary>
        /// Rewrites the comment of every column in the definition, with one drop and at most one
        /// add per column.
        /// </summary>
        internal void UpdateColumnComments(TableDefinitionType tableDef)
        {
            foreach (ColumnDefinitionType col in tableDef.ColumnDefinitions)
            {
                this.SetColumnComments(tableDef.Schema, tableDef.TableName, col.ColumnName, col.Description);
            }
        }

        internal void SetColumnComments(string schema, string tableName, string columnName, string columnComments)
        {
            //Drop and Create comments because update does not work for comments on columns in sqlserver
            this.DropColumnComments(schema, tableName, columnName);
            // A null comment leaves the column without a description after the drop. Quotes are
            // doubled only in this local copy of the string.
            if (columnComments != null)
            {
                columnComments = columnComments.Replace("'", "''");
                string cmdTextAddComments = "EXEC sys.sp_addextendedproperty @name=N'MS_Description', @value=N'" + columnComments + "' ," +
                                            "@level0type=N'SCHEMA', @level0name=N'" + EscapeSqlLiteral(schema) + "', @level1type=N'TABLE', @level1name=N'" + EscapeSqlLiteral(tableName) + "', @level2type=N'COLUMN', @level2name=N'" + EscapeSqlLiteral(columnName) + "'";
                this.ExecuteSQL(cmdTextAddComments);
            }
        }

        /// <summary>
        /// Errors are swallowed for the same reason as in DropTableComments: the drop fails when
        /// the property is missing.
        /// </summary>
        private void DropColumnComments(string schema, string tableName, string columnName)
        {
            string cmdTextDelComments = "EXEC sys.sp_dropextendedproperty @name=N'MS_Description', @level0type=N'SCHEMA', @level0name=N'" + EscapeSqlLiteral(schema) + "', " +
                                        "@level1type=N'TABLE', @level1name=N'" + EscapeSqlLiteral(tableName) + "', @level2type=N'COLUMN', @level2name=N'" + EscapeSqlLiteral(columnName) + "'";
            try
            {
                this.ExecuteSQL(cmdTextDelComments);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Schema Members
        /// <summary>
        /// Returns schema names in sys.schemas order, leaving out the built-in ones that
        /// IsSystemSchema flags, or null when the query failed.
        /// </summary>
        internal string[] GetSchemaNames(string catalogName)
        {
            DataTable dt = this.GetSchemas(catalogName);
            if (dt == null)
                return null;

            List<string> ar = new List<string>();

            foreach (DataRow row in dt.Rows)
            {
                string schemaName = Convert.ToString(Utils.Field(row, "SCHEMA_NAME"));
                if (IsSystemSchema(schemaName) == false)
                    ar.Add(Convert.ToString(Utils.Field(row, "SCHEMA_NAME")));
            }

            return ar.ToArray();
        }

        /// <summary>
        /// Returns true only for the listed fixed-role schemas plus guest, INFORMATION_SCHEMA and
        /// sys. The switch compares exactly, so dbo and SYS both count as user schemas.
        /// </summary>
        private bool IsSystemSchema(string schemaName)
        {
            bool retResult = true;
            switch (schemaName)
            {
                case "db_accessadmin":
                case "db_backupoperator":
                case "db_datareader":
                case "db_datawriter":
                case "db_ddladmin":
                case "db_denydatareader":
                case "db_denydatawriter":
                case "db_owner":
                case "db_securityadmin":
                case "guest":
                case "INFORMATION_SCHEMA":
                case "sys":
                    break;
                default:
                    retResult = false;
                    break;
            }
            return retResult;
        }

        #endregion

        /// <summary>
        /// Returns the requested collection from a connection switched to master and restores
        /// InitialCatalog afterwards. Unrestricted collections such as Tables or Columns therefore
        /// describe master's own objects. Catalogs maps to the Databases collection. Schemas is
        /// answered by the sys.schemas query in GetSchemas while InitialCatalog is still master. An
        /// enum value not listed leaves the result null.
        /// </summary>
        internal DataTable GetCollection(CollectionIdEnumType collectionIdEnum)
        {
            DataTable dtCollection = null;
            string saveCatalog = this.InitialCatalog;
            this.InitialCatalog = "master";

            try
            {
                using (SqlConnection conn = GetConnection() as SqlConnection)
                {
                    if (conn == null)
                        return null;

                    switch (collectionIdEnum)
                    {
                        case CollectionIdEnumType.MetaDataCollections:
                            dtCollection = conn.GetSchema("MetaDataCollections");
                            break;
                        case CollectionIdEnumType.Restrictions:
                            dtCollection = conn.GetSchema("Restrictions");
                            break;
                        case CollectionIdEnumType.DataSourceInformation:
                            dtCollection = conn.GetSchema("DataSourceInformation");
                            break;
                        case CollectionIdEnumType.DataTypes:
                            dtCollection = conn.GetSchema("DataTypes");
                            break;
                        case CollectionIdEnumType.ReservedWords:
                            dtCollection = conn.GetSchema("ReservedWords");
                            break;
                        case CollectionIdEnumType.Catalogs:
                            dtCollection = conn.GetSchema("Databases");
                            break;
                        case CollectionIdEnumType.Schemas:
                            dtCollection = this.GetSchemas(catalog: null);
                            break;
                        case CollectionIdEnumType.Columns:
                            dtCollection = conn.GetSchema("Columns");
                            break;
                        case CollectionIdEnumType.ForeignKeys:
                            dtCollection = conn.GetSchema("ForeignKeys");
                            break;
                        case CollectionIdEnumType.Indexes:
                            dtCollection = conn.GetSchema("Indexes");
                            break;
                        case CollectionIdEnumType.IndexColumns:
                            dtCollection = conn.GetSchema("IndexColumns");
                            break;
                        case CollectionIdEnumType.Tables:
                            dtCollection = conn.GetSchema("Tables");
                            break;
                        case CollectionIdEnumType.Triggers:
                            dtCollection = conn.GetSchema("Triggers");
                            break;
                        case CollectionIdEnumType.Users:
                            dtCollection = conn.GetSchema("Users");
                            break;
                        case CollectionIdEnumType.Views:
                            dtCollection = conn.GetSchema("Views");
                            break;
                        case CollectionIdEnumType.ViewColumns:
                            dtCollection = conn.GetSchema("ViewColumns");
                            break;
                        case CollectionIdEnumType.Procedures:
                            dtCollection = conn.GetSchema("Procedures");
                            break;
                        case CollectionIdEnumType.ProcedureParameters:
                            dtCollection = conn.GetSchema("ProcedureParameters");
                            break;
                    }
                }
            }
            finally
            {
                this.InitialCatalog = saveCatalog;
            }
            return dtCollection;
        }

        /// <summary>
        /// Reads one server-wide GetSchema collection on a connection switched to master and
        /// restores InitialCatalog in finally; null means no connection could be opened. The three
        /// helpers below follow the same pattern.
        /// </summary>
        internal DataTable GetMetaDataCollections()
        {
            DataTable dt = null;
            string saveCatalog = this.InitialCatalog;
            this.InitialCatalog = "master";

            try
            {
                using (SqlConnection conn = GetConnection() as SqlConnection)
                {
                    if (conn == null)
                        return null;

                    dt = conn.GetSchema("MetaDataCollections");
                }
            }
            finally
            {
                this.InitialCatalog = saveCatalog;
            }
            return dt;
        }
        /// <summary>
        /// Reads the DataSourceInformation collection, following the same pattern as
        /// GetMetaDataCollections.
        /// </summary>
        internal DataTable GetDataSourceInformation()
        {
            DataTable dt = null;
            string saveCatalog = this.InitialCatalog;
            this.InitialCatalog = "master";

            try
            {
                using (SqlConnection conn = GetConnection() as SqlConnection)
                {
                    if (conn == null)
                        return null;

                    dt = conn.GetSchema("DataSourceInformation");
                }
            }
            finally
            {
                this.InitialCatalog = saveCatalog;
            }
            return dt;
        }
        /// <summary>
        /// Reads the ReservedWords collection, following the same pattern as
        /// GetMetaDataCollections.
        /// </summary>
        internal DataTable GetReservedWords()
        {
            DataTable dt = null;
            string saveCatalog = this.InitialCatalog;
            this.InitialCatalog = "master";

            try
            {
                using (SqlConnection conn = GetConnection() as SqlConnection)
                {
                    if (conn == null)
                        return null;

                    dt = conn.GetSchema("ReservedWords");
                }
            }
            finally
            {
                this.InitialCatalog = saveCatalog;
            }
            return dt;
        }
 
        /// <summary>
        /// Reads the Restrictions collection, which lists the positional restriction names each
        /// collection accepts, such as those used in the string arrays above.
        /// </summary>
        internal DataTable GetRestrictions()
        {
            DataTable dt = null;
            string saveCatalog = this.InitialCatalog;
            this.InitialCatalog = "master";

            try
            {
                using (SqlConnection conn = GetConnection() as SqlConnection)
                {
                    if (conn == null)
                        return null;

                    dt = conn.GetSchema("Restrictions");
                }
            }
            finally
            {
                this.InitialCatalog = saveCatalog;
            }
            return dt;
        }

        /// <summary>
        /// Reads the DataTypes collection. GenerateCreateTableSQL and
        /// GetColumnDefsForExistingColumns key its rows by lower-cased TYPENAME and read
        /// CreateParameters to decide size clauses.
        /// </summary>
        public override DataTable GetDataTypes()
        {
            DataTable dt = null;
            string saveCatalog = this.InitialCatalog;
            this.InitialCatalog = "master";

            try
            {
                using (SqlConnection conn = GetConnection() as SqlConnection)
                {
                    if (conn == null)
                        return null;

                    dt = conn.GetSchema("DataTypes");
                }
            }
            finally
            {
                this.InitialCatalog = saveCatalog;
            }
            return dt;
        }

        // CustomPlugIns
        internal List<DataTypeDOType> GetDataTypesEx()
        {
            // Maps each DataTypes row to a data-type object through the small getters below.
            // Conversion failures in size and fixed length fall back to 0 and false.
            DataTable dtDataTypes = this.GetDataTypes();

            List<DataTypeDOType> dataTypes = new List<DataTypeDOType>(dtDataTypes.Rows.Count);
            foreach (DataRow row in dtDataTypes.Rows)
            {
                DataTypeDOType dataType = new DataTypeDOType();
                dataTypes.Add(dataType);

                dataType.TypeName = GetTypeName(row);
                dataType.DataType = GetDataType(row);
                dataType.ColumnSize = GetColumnSizeForDataType(row);
                dataType.CreateParameters = GetCreateParamsForDataType(row);
                dataType.IsFixedLength = GetIsDataTypeFixedLength(row);
            }
            return dataTypes;
        }

        // CustomPlugIns
        public override TableDefinitionType GetTableDefinition(string catalog, string schema, string tableName)
        {
            // Builds a full table definition. Rows are indexed by ORDINAL_POSITION and then read
            // as positions 1, 2, 3 and so on, so positions must run from 1 without gaps; a missing
            // position makes dict[i + 1] throw. The default value keeps its parentheses here,
            // unlike in GetColumnDefsForExistingColumns. The table comment is fetched last.
            DataTable dtTable = this.GetTableColumns(catalog, schema, tableName);

            Dictionary<int, DataRow> dict = new Dictionary<int, DataRow>(dtTable.Rows.Count);
            foreach (DataRow row in dtTable.Rows)
            {
                object ordinalPos = Utils.Field(row, "ORDINAL_POSITION");
                dict.Add(Convert.ToInt32(ordinalPos), row);
            }

            string identityColumn = this.GetIdentityColumnOfTable(this.GetFullyQualifiedTableName(catalog, schema, tableName));

            List<ColumnDefinitionType> columnDefinitionTypes = new List<ColumnDefinitionType>(dtTable.Rows.Count);
            for (int i = 0; i < dtTable.Rows.Count; i++)
            {
                DataRow row = dict[i + 1];

                ColumnDefinitionType columnDef = new ColumnDefinitionType();
                columnDefinitionTypes.Add(columnDef);

                columnDef.ColumnName = Convert.ToString(Utils.Field(row, "COLUMN_NAME"));
                columnDef.DataTypeName = Convert.ToString(Utils.Field(row, "DATA_TYPE"));
                // MaxSize comes from the character length. If that conversion throws, precision
                // and scale are used instead.
                try
                {
                    columnDef.MaxSize = Convert.ToInt64(Utils.Field(row, "CHARACTER_MAXIMUM_LENGTH"));
                    columnDef.DecimalDigits = 0;
                }
                catch (Exception)
                {
                    columnDef.MaxSize = Convert.ToInt64(Utils.Field(row, "NUMERIC_PRECISION"));
                    columnDef.DecimalDigits = Convert.ToInt32(Utils.Field(row, "NUMERIC_SCALE"));
                }

                columnDef.IsNullable = (Convert.ToString(Utils.Field(row, "IS_NULLABLE")) == "YES") ? true : false;
                if (Utils.Field(row, "COLUMN_DEFAULT") != null)
                {
                    columnDef.DefaultValue = Convert.ToString(Utils.Field(row, "COLUMN_DEFAULT"));
                }
                columnDef.Description = this.GetColumnComments(schema, tableName, columnDef.ColumnName);
                columnDef.OrdinalPosition = Convert.ToInt64(Utils.Field(row, "ORDINAL_POSITION"));

                if (!string.IsNullOrEmpty(identityColumn) && identityColumn.Equals(columnDef.ColumnName, StringComparison.CurrentCultureIgnoreCase))
                {
                    columnDef.IsIdentity = true;
                }
            }

            TableDefinitionType tableDefinition = new TableDefinitionType(catalog, schema, tableName, columnDefinitionTypes);
            tableDefinition.Description = this.GetTableComments(catalog, schema, tableName);
            return tableDefinition;
        }

        /// <summary>
        /// Produces CREATE TABLE text with one tab-indented line per column, separated by commas
        /// and new lines. Each line holds the name, type, optional size, NULL or NOT NULL, optional
        /// IDENTITY and optional DEFAULT. Size clauses follow the type's CreateParameters in the
        /// DataTypes collection; a type not found there gets no size clause.
        /// </summary>
        public override string GenerateCreateTableSQL(TableDefinitionType tableDef)
        {
            string catalog = tableDef.Catalog;
            string schema = tableDef.Schema;
            string tableName = tableDef.TableName;

            Dictionary<string, DataRow> dataTypeDict = new Dictionary<string, DataRow>();
            DataTable dataTypeDT = this.GetDataTypes();
            foreach (DataRow dataTypeRow in dataTypeDT.Rows)
            {
                string typeName = Convert.ToString(Utils.Field(dataTypeRow, "TYPENAME"));
                dataTypeDict.Add(typeName.ToLower(), dataTypeRow);
            }

            string sqlStr = "CREATE TABLE " + this.GetFullyQualifiedTableName(catalog, schema, tableName) + "(" + Environment.NewLine;
            DataRow dataTypeRow2 = null;
            for (int i = 0; i < tableDef.ColumnDefinitions.Count; i++)
            {
                ColumnDefinitionType columnDef = tableDef.ColumnDefinitions[i];

                string columnName = columnDef.ColumnName;
                string columnNull = columnDef.IsNullable ? "NULL" : "NOT NULL";
                string dataTypeName = columnDef.DataTypeName;
                string defaultValue = columnDef.DefaultValue;
                // One parenthesis is removed from each end of the default, so ('abc') becomes
                // 'abc' and is emitted as DEFAULT 'abc'. Text that does not start with a quote is
                // wrapped in quotes.
                if (defaultValue != null && defaultValue.StartsWith("("))
                {
                    defaultValue = defaultValue.Substring(1);
                }
                if (defaultValue != null && defaultValue.EndsWith(")"))
                {
                    defaultValue = defaultValue.Substring(0, defaultValue.Length - 1);
                }

                dataTypeDict.TryGetValue(dataTypeName.ToLower(), out dataTypeRow2);
                long maxSize = columnDef.MaxSize;
                long columnSize = columnDef.MaxSize;
                long decimalDigits = columnDef.DecimalDigits;

                if (i > 0)
                {
                    sqlStr += "," + Environment.NewLine;
                }
                sqlStr += "\t";
                sqlStr += this.GetColumnNamePrefix() + columnName + this.GetColumnNameSuffix() + " " + dataTypeName;

                if (dataTypeRow2 != null)
                {
                    string createParams = Convert.ToString(Utils.Field(dataTypeRow2, "CreateParameters"));
                    if (createParams != null)
                    {
                        // Length types print (n) for a positive size and (max) otherwise, so
                        // nvarchar with MaxSize -1 becomes nvarchar(max). Precision types print
                        // (p) or (p,s), such as decimal(10,2), and nothing when the size is 0.
                        if (createParams.Contains("length"))
                        {
                            if (maxSize > 0)
                            {
                                sqlStr += "(" + maxSize + ")";
                            }
                            else
                            {
                                sqlStr += "(max)";
                            }
                        }
                        else if (createParams.Contains("precision"))
                        {
                            if (columnSize > 0)
                            {
                                sqlStr += "(" + columnSize;
                                if (decimalDigits > 0)
                                {
                                    sqlStr += "," + decimalDigits;
                                }
                                sqlStr += ")";
                            }
                        }
                    }
                }
                sqlStr += " " + columnNull;

                if (columnDef.IsIdentity)
                {
                    sqlStr += " IDENTITY";
                }

                if (defaultValue != null)
                {
                    if (!defaultValue.StartsWith("'"))
                        sqlStr += " DEFAULT '" + defaultValue + "'";
                    else
                        sqlStr += " DEFAULT " + defaultValue;
                }
            }
            sqlStr += ")";

            return sqlStr;
        }

        /// <summary>
        /// These small getters read a DataTypes row for GetDataTypesEx.
        /// </summary>
        public string GetTypeName(DataRow dataTypeRow)
        {
            return Convert.ToString(Utils.Field(dataTypeRow, "TYPENAME"));
        }

        public string GetDataType(DataRow dataTypeRow)
        {
            return Convert.ToString(Utils.Field(dataTypeRow, "DATATYPE"));
        }

        /// <summary>
        /// Returns 0 when ColumnSize cannot be converted.
        /// </summary>
        public long GetColumnSizeForDataType(DataRow dataTypeRow)
        {
            try
            {
                return Convert.ToInt64(Utils.Field(dataTypeRow, "ColumnSize"));
            }
            catch (Exception)
            {
            }
            return 0;
        }

        public string GetCreateParamsForDataType(DataRow dataTypeRow)
        {
            return Convert.ToString(Utils.Field(dataTypeRow, "CreateParameters"));
        }

        /// <summary>
        /// Returns false when IsFixedLength cannot be converted.
        /// </summary>
        public bool GetIsDataTypeFixedLength(DataRow dataTypeRow)
        {
            try
            {
                return Convert.ToBoolean(Utils.Field(dataTypeRow, "IsFixedLength"));
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Runs the same Tables query as GetTables, restricted to base tables, but returns the rows
        /// in server order without re-sorting.
        /// </summary>
        internal DataTable GetTableDetails(string catalog, string schema, string tableName)
        {
            DataTable dt = null;
            string saveCatalog = this.InitialCatalog;
            try
            {
                using (SqlConnection conn = GetConnection() as SqlConnection)
                {
                    if (conn == null)
                        return null;

                    string[] parameterValues = new string[] { catalog, schema, tableName, "BASE TABLE" };
                    dt = conn.GetSchema("Tables", parameterValues);
                }
            }
            finally
            {
                this.InitialCatalog = saveCatalog;
            }
            return dt;
        }

        #region Column Default Members
        /// <summary>
        /// Finds the default constraint bound to a column through the syscolumns compatibility
        /// view: cdefault holds the constraint's object id, and object_name turns it into a name.
        /// The table name is resolved without a schema. The result is null or empty when the column
        /// has no default.
        /// </summary>
        private string GetColumnDefaultConstraintName(string tableName, string columnName)
        {
            string sql = "SELECT object_name(cdefault) FROM syscolumns WHERE id = object_id('" + EscapeSqlLiteral(tableName) + "') AND name = '" + EscapeSqlLiteral(columnName) + "'";
            DataTable dt = this.ExecuteSelectSQL(sql);
            string constraint = null;
            if (dt.Rows.Count > 0)
            {
                constraint = Convert.ToString(Utils.Field(dt.Rows[0], 0));
            }
            return constraint;
        }

        /// <summary>
        /// DROP CONSTRAINT is issued only when a constraint name was found, so columns without a
        /// default are left alone.
        /// </summary>
        private void DropColumnDefaultConstraint(string tableName, string columnName)
        {
            string constraintName = this.GetColumnDefaultConstraintName(tableName, columnName);
            if (!string.IsNullOrEmpty(constraintName))
            {
                string sql = "ALTER TABLE " + tableName + " DROP CONSTRAINT " + constraintName;
                this.ExecuteSQL(sql);
            }
        }

        /// <summary>
        /// Adds a default named DF_&lt;table&gt;_&lt;column&gt;, inserting the expression as given.
        /// For example, table Orders, column Status and default 0 give ALTER TABLE Orders ADD
        /// CONSTRAINT DF_Orders_Status DEFAULT 0 FOR Status.
        /// </summary>
        private void AddColumnDefaultConstraint(string tableName, string columnName, string columnDefault)
        {
            if (columnDefault == null)
                return;

            string sql = "ALTER TABLE " + tableName + " ADD CONSTRAINT DF_" + tableName + "_" + columnName +
                             " DEFAULT " + columnDefault + " FOR " + columnName;
            this.ExecuteSQL(sql);
        }
        #endregion

        // CustomPlugIns
        public override IndexDO GetPrimaryKeys(string catalog, string schema, string tableName)
        {
            // Reads the primary-key columns by joining INFORMATION_SCHEMA.TABLE_CONSTRAINTS with
            // KEY_COLUMN_USAGE on the constraint name, filtered to the given catalog, schema and
            // table and ordered by ordinal. Returns null when the table has no primary key.
            // Otherwise it returns one IndexDO whose name and table come from the first row, with
            // one field per key column.
            string sql = "SELECT KU.* FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS AS TC INNER JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE AS KU " +
                         "ON TC.CONSTRAINT_TYPE = 'PRIMARY KEY' AND TC.CONSTRAINT_NAME = KU.CONSTRAINT_NAME AND KU.TABLE_CATALOG = '" + 
                          EscapeSqlLiteral(catalog) + "' AND KU.TABLE_SCHEMA = '" + EscapeSqlLiteral(schema) + "' AND KU.TABLE_NAME = '" + EscapeSqlLiteral(tableName) + "' " +
                          "ORDER BY KU.ORDINAL_POSITION";
            
            DataTable dt = this.ExecuteSelectSQL(sql);
            if (dt == null || dt.Rows.Count == 0)
                return null;

            IndexDO primaryKeysDO = null;

            DataRow columnRow = dt.Rows[0];
            primaryKeysDO = new IndexDO(this.GetColumnNamePrefix(), this.GetColumnNameSuffix());
            primaryKeysDO.Catalog = Convert.ToString(columnRow["TABLE_CATALOG"]);
            primaryKeysDO.Schema = Convert.ToString(columnRow["TABLE_SCHEMA"]);
            primaryKeysDO.TableName = Convert.ToString(columnRow["TABLE_NAME"]);
            primaryKeysDO.IndexName = Convert.ToString(columnRow["CONSTRAINT_NAME"]);
            primaryKeysDO.IsPrimary = true;
            primaryKeysDO.IsUnique = true;
            foreach (DataRow row in dt.Rows)
            {
                IndexField field = new IndexField();

                field.ColumnName = Convert.ToString(Utils.Field(row, "COLUMN_NAME"));
                field.OrdinalPosition = Convert.ToInt64(Utils.Field(row, "ORDINAL_POSITION"));

                primaryKeysDO.AddIndexField(field);
            }
            return primaryKeysDO;
        }

        /// <summary>
        /// Both paths return dataTypeObj cast to string, so the size argument does not change the
        /// result. A non-string value throws InvalidCastException.
        /// </summary>
        internal string GetDataTypeName(object dataTypeObj, object columnSizeObj)
        {
            if (columnSizeObj == null)
                return (string)dataTypeObj;
            return (string)dataTypeObj;
        }

        /// <summary>
        /// Returns a copy of the rows ordered by ORDINAL_POSITION. The (int) cast unboxes and works
        /// only for a boxed Int32. Ordinals must be unique because they key the dictionary.
        /// </summary>
        internal static DataTable SortListOfColumnsInIndexByOrdinalPos(DataTable listOfColumnsInIndex)
        {
            DataTable sortedDT = listOfColumnsInIndex.Clone();

            int[] ordinalPosArray = new int[listOfColumnsInIndex.Rows.Count];
            Dictionary<int, DataRow> ordinalPosDict = new Dictionary<int, DataRow>(listOfColumnsInIndex.Rows.Count);
            int i = 0;
            foreach (DataRow row in listOfColumnsInIndex.Rows)
            {
                int ordinalPos = (int)Utils.Field(row, "ORDINAL_POSITION");
                ordinalPosArray[i++] = ordinalPos;
                ordinalPosDict.Add(ordinalPos, row);
            }
            Array.Sort(ordinalPosArray);
            foreach (int ordinalPos in ordinalPosArray)
            {
                DataRow row = ordinalPosDict[ordinalPos];
                sortedDT.ImportRow(row);
            }
            return sortedDT;
        }

        /// <summary>
        /// Returns database names in the sorted order produced by GetCatalogs, or null when no
        /// connection could be opened.
        /// </summary>
        internal string[] GetCatalogNames()
        {
            DataTable dt = this.GetCatalogs();

            if (dt == null)
                return null;

            string[] ar = new string[dt.Rows.Count];
            int index = 0;
            foreach (DataRow row in dt.Rows)
            {
                ar[index++] = Convert.ToString(Utils.Field(row, "DATABASE_NAME"));
            }

            return ar;
        }

        /// <summary>
        /// Attaches a database from its data and log files with CREATE DATABASE ... FOR ATTACH on
        /// master, restoring InitialCatalog in finally. The success message is skipped when
        /// ExecuteSQL returns -32768, but true is still returned whenever no exception occurred.
        /// Errors are shown and give false.
        /// </summary>
        internal bool AttachDatabase(string databaseName, string databasePathName, string databaseLogPathName)
        {
            databaseName = this.GetColumnNamePrefix() + databaseName + this.GetColumnNameSuffix();
            string saveCatalog = this.InitialCatalog;
            this.InitialCatalog = "master";

            string commandText = "CREATE DATABASE " + databaseName + " ON ( FILENAME = N'" + EscapeSqlLiteral(databasePathName) + "' ) " +
                                 "LOG ON ( FILENAME = N'" + EscapeSqlLiteral(databaseLogPathName) + "' ) FOR ATTACH;";
            try
            {
                int recordsAffected = this.ExecuteSQL(commandText);
                if (recordsAffected != -32768)
                    ShowMessage.ShowSuccess("Database Successfully Attached");
                return true;
            }
            catch (Exception ex)
            {
                ShowMessage.ShowError(ex.Message);
            }
            finally
            {
                this.InitialCatalog = saveCatalog;
            }
            return false;
        }

        /// <summary>
        /// Detaches a database from master. SINGLE_USER with immediate rollback disconnects other
        /// sessions, then sp_detach_db runs with full-text index files kept. On success
        /// InitialCatalog becomes null. On failure it is set to the detached database's name.
        /// </summary>
        internal bool DetachDatabase(string databaseName)
        {
            string databaseNameQty = databaseName;
            string saveCatalog = this.InitialCatalog;
            this.InitialCatalog = "master";

            try
            {
                string cmdText = "ALTER DATABASE " + this.GetColumnNamePrefix() + databaseName + this.GetColumnNameSuffix() + " SET SINGLE_USER WITH ROLLBACK IMMEDIATE;";
                cmdText += "EXEC master.dbo.sp_detach_db @dbname = N'" + EscapeSqlLiteral(databaseName) + "', @keepfulltextindexfile = N'true';";

                int recordsAffected = this.ExecuteSQL(cmdText);
                if (recordsAffected != -32768)
                    ShowMessage.ShowSuccess("Database Successfully Detached");
                this.InitialCatalog = null;
                return true;
            }
            catch (Exception ex)
            {
                this.InitialCatalog = databaseNameQty;
                ShowMessage.ShowError(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Writes a full backup to the given file. WITH FORMAT starts a new media set, overwriting
        /// backup sets already in that file. It runs on the current InitialCatalog and does not
        /// change it.
        /// </summary>
        internal bool BackupDatabase(string databaseName, string backupFileName)
        {
            databaseName = this.GetColumnNamePrefix() + databaseName + this.GetColumnNameSuffix();
            try
            {
                string commandText = "BACKUP DATABASE " + databaseName + " TO DISK='" + EscapeSqlLiteral(backupFileName) + "' WITH FORMAT";
                this.ExecuteSQL(commandText);
                return true;
            }
            catch (Exception ex)
            {
                ShowMessage.ShowError(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Restores a database from a backup file. It puts the target in single-user mode (errors
        /// ignored), picks the latest backup set in the file and lists that set's files. It then
        /// builds RESTORE DATABASE ... WITH REPLACE with a MOVE for each file and runs it on a
        /// dedicated connection while another thread reports progress. MULTI_USER is set again in
        /// finally whether or not the restore succeeded.
        /// </summary>
        internal bool RestoreDatabase(string databaseName, string backupFileName)
        {
            string databaseNameQty = databaseName;
            databaseName = this.GetColumnNamePrefix() + databaseName + this.GetColumnNameSuffix();

            StatusDLG.Instance.ShowCloseButton = true;
            StatusDLG.Instance.ShowProgressBar = false;
            StatusDLG.Instance.Show();
            StatusDLG.Instance.Message = "Preparing to restore database: " + databaseName;

            System.Threading.Thread progressThread = null;
            try
            {
                this.InitialCatalog = "master";

                string commandText;
                try
                {
                    commandText = "ALTER DATABASE " + databaseName + " SET SINGLE_USER WITH ROLLBACK IMMEDIATE;";
                    this.ExecuteSQL(commandText);
                }
                catch (Exception)
                {
                }

                commandText = "RESTORE HEADERONLY FROM DISK = '" + EscapeSqlLiteral(backupFileName) + "'";
                SolvofenDataTable dataTable = this.ExecuteSelectSQL(commandText);
                // Takes the highest Position in the header list, so a file holding sets at
                // positions 1, 2 and 3 is restored from set 3, and a file with one set gives 1.
                int maxValue = 1;
                foreach (DataRow row in dataTable.Rows)
                {
                    int position = Convert.ToInt32(row["Position"]);
                    if (position > maxValue)
                        maxValue = position;
                }

                commandText = "RESTORE FILELISTONLY FROM DISK = '" + EscapeSqlLiteral(backupFileName) + "' WITH FILE = " + maxValue;
                dataTable = this.ExecuteSelectSQL(commandText);
                Dictionary<string, DataRow> dict = new Dictionary<string, DataRow>();
                foreach (DataRow row in dataTable.Rows)
                {
                    dict.Add(Convert.ToString(row["UniqueId"]), row);
                }

                string sqlQry = string.Empty;
                commandText = "RESTORE DATABASE " + databaseName + " FROM DISK='" + EscapeSqlLiteral(backupFileName) + "' WITH REPLACE, ";
                int cnt = 0;
                string backupFilesFolder = string.Empty;

                // Each backup file is moved onto the existing database file with the same GUID
                // when there is one. Otherwise it goes onto the first existing file of the same
                // type (D, L and F map to ROWS, LOG and FULLTEXT). Failing that, it goes into the
                // folder of the database's data file under its logical name.
                foreach (string uniqueId in dict.Keys)
                {
                    DataRow row = dict[uniqueId];
                    string logicalName = Convert.ToString(row["LogicalName"]);
                    string diskType = Convert.ToString(row["Type"]);

                    sqlQry = "SELECT NAME, PHYSICAL_NAME FROM sys.master_files where database_id = db_id('" + EscapeSqlLiteral(databaseNameQty) + "') and file_guid = '" + EscapeSqlLiteral(uniqueId) + "'";
                    dataTable = this.ExecuteSelectSQL(sqlQry);
                    if (dataTable.Rows.Count > 0)
                    {
                        // cnt only separates the clauses, so the first one starts with MOVE and
                        // later ones with , MOVE.
                        if (cnt == 0)
                        {
                            commandText += "MOVE ";
                        }
                        else
                        {
                            commandText += ", MOVE ";
                        }
                        commandText += "'" + EscapeSqlLiteral(logicalName) + "' TO '" + EscapeSqlLiteral(Convert.ToString(dataTable.Rows[0]["PHYSICAL_NAME"])) + "'";
                    }
                    else
                    {
                        string diskString = string.Empty;
                        if (diskType == "D") // Rows = .mdf
                        {
                            diskString = "ROWS";
                        }
                        else if (diskType == "L") // Log
                        {
                            diskString = "LOG";
                        }
                        else if (diskType == "F") // Fulltext catalog
                        {
                            diskString = "FULLTEXT";
                        }

                        // The data-file folder is looked up once and reused for later files that
                        // have no matching path.
                        if (string.IsNullOrEmpty(backupFilesFolder))
                        {
                            sqlQry = "SELECT NAME, PHYSICAL_NAME FROM sys.master_files where database_id = db_id('" + EscapeSqlLiteral(databaseNameQty) + "') and type_desc = 'ROWS'";
                            dataTable = this.ExecuteSelectSQL(sqlQry);

                            backupFilesFolder = Path.GetDirectoryName(Convert.ToString(dataTable.Rows[0]["PHYSICAL_NAME"]));
                        }

                        sqlQry = "SELECT NAME, PHYSICAL_NAME FROM sys.master_files where database_id = db_id('" + EscapeSqlLiteral(databaseNameQty) + "') and type_desc = '" + diskString + "'";
                        dataTable = this.ExecuteSelectSQL(sqlQry);
                        if (dataTable.Rows.Count > 0)
                        {
                            if (cnt == 0)
                            {
                                commandText += "MOVE ";
                            }
                            else
                            {
                                commandText += ", MOVE ";
                            }
                            commandText += "'" + EscapeSqlLiteral(logicalName) + "' TO '" + EscapeSqlLiteral(Convert.ToString(dataTable.Rows[0]["PHYSICAL_NAME"])) + "'";
                            if (string.IsNullOrEmpty(backupFilesFolder))
                            {
                                backupFilesFolder = Path.GetDirectoryName(Convert.ToString(dataTable.Rows[0]["PHYSICAL_NAME"]));
                            }
                        }
                        else
                        {
                            if (cnt == 0)
                            {
                                commandText += "MOVE ";
                            }
                            else
                            {
                                commandText += ", MOVE ";
                            }
                            commandText += "'" + EscapeSqlLiteral(logicalName) + "' TO '" + EscapeSqlLiteral(Path.Combine(backupFilesFolder, logicalName)) + "'";
                        }
                    }
                    cnt++;
                }

                SQLStatementType sql = new SQLStatementType(commandText);

                // The progress thread starts before the session id is known. GetProgress waits
                // until SessionId is no longer -1, which happens when GetSessionId runs on the
                // restore connection below.
                progressThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(this.GetProgress));
                progressThread.SetApartmentState(System.Threading.ApartmentState.STA);
                progressThread.IsBackground = true; // ends with the restore's request; Thread.Abort is not supported on .NET
                progressThread.Start(sql);

                // The preparation dialog is hidden here; GetProgress shows progress in a separate
                // dialog instance.
                StatusDLG.Instance.Hide();

                // A dedicated connection lets its session id be looked up in sys.dm_exec_requests.
                // CommandTimeOut 0 lets a long restore run without a time limit.
                using (SqlConnection conn = GetSQLServerConnection())
                {
                    sql.Connection = conn;
                    sql.CommandTimeOut = 0;
                    sql.SessionId = this.GetSessionId(conn);
                    this.ExecuteSQL(sql);
                }

                // On success, later connections switch to the restored database; on failure
                // InitialCatalog stays master.
                this.InitialCatalog = databaseNameQty;
                return true;
            }
            catch (Exception ex)
            {
                ShowMessage.ShowError(ex.Message);
            }
            finally
            {
                // Runs even after a failed restore so the database returns to multi-user mode; an
                // exception thrown here is not caught.
                string commandText = "ALTER DATABASE " + databaseName + " SET MULTI_USER;";
                this.ExecuteSQL(commandText);
            }

            return false;
        }

        /// <summary>
        /// Runs on the progress thread. It takes the database name from the statement text, shows
        /// its own status dialog and waits for the session id. It then reads that session's row
        /// from sys.dm_exec_requests once a second and shows PERCENT_COMPLETE. It stops when the
        /// request row is gone or the percentage reaches 100.
        /// </summary>
        private void GetProgress(object objSqlStatementToReportProgressOn)
        {
            SQLStatementType sqlStatementToReportProgressOn = (SQLStatementType)objSqlStatementToReportProgressOn;

            string databaseNameQty = string.Empty;

            // Restore Database [dbName]
            string restoreDlb = "RESTORE DATABASE";
            int indexOfRestoreDlb = sqlStatementToReportProgressOn.Sql.IndexOf(restoreDlb);
            if (indexOfRestoreDlb != -1)
            {
                // The name is cut from the start of the text, which works because the restore
                // statement begins with RESTORE DATABASE: RESTORE DATABASE [Sales] FROM DISK=...
                // gives [Sales].
                string restDbName = sqlStatementToReportProgressOn.Sql.Substring(restoreDlb.Length).Trim();
                indexOfRestoreDlb = restDbName.IndexOf(" ");
                databaseNameQty = restDbName.Substring(0, indexOfRestoreDlb).Trim();
            }

            StatusDLG statusDlg = StatusDLG.NewInstance();
            statusDlg.ShowCloseButton = true;
            statusDlg.ShowProgressBar = true;
            statusDlg.Show();
            statusDlg.Message = "Restoring database: " + databaseNameQty;

            while (sqlStatementToReportProgressOn.SessionId == -1)
            {
                Utils.DoEvents();
                // The one-second sleep keeps this wait from spinning while the other thread opens
                // the restore connection.
                System.Threading.Thread.Sleep(1000);
            }

            string selectCommandText = "SELECT * FROM sys.dm_exec_requests WHERE session_id = " + sqlStatementToReportProgressOn.SessionId;
            SQLStatementType sqlObject = new SQLStatementType(selectCommandText);
            while (true)
            {
                Utils.DoEvents();
                System.Threading.Thread.Sleep(1000);

                // The poll is sent as its own statement, not on the restore's connection.
                SolvofenDataTable dt = this.ExecuteSQL(sqlObject);
                if (dt == null || dt.Rows.Count == 0)
                    return;

                double percent = Convert.ToDouble(dt.Rows[0]["PERCENT_COMPLETE"]);
                if (percent >= 100)
                    break;
                statusDlg.Progress(percent);
            }
            statusDlg.Close();
        }

        /// <summary>
        /// Returns the name of the table's identity column from sys.columns, or null when it has
        /// none. tableName goes through object_id, so it takes either a qualified name or a bare
        /// name resolved in the default schema.
        /// </summary>
        private string GetIdentityColumnOfTable(string tableName)
        {
            string sql = "SELECT * FROM sys.columns WHERE is_identity = 1 AND object_id = object_id('" + EscapeSqlLiteral(tableName) + "')";
            SolvofenDataTable dt = this.ExecuteSelectSQL(sql);
            if (dt == null || dt.Rows.Count == 0)
            {
                return null;
            }
            return Convert.ToString(dt.Rows[0]["name"]);
        }

        /// <summary>
        /// SQL Server accepts DELETE followed directly by the table name, without FROM, so false is
        /// reported here.
        /// </summary>
        public override bool IsFromClauseRequiredInDeleteStatement()
        {
            return false;
        }

        public override DbCommandBuilder GetCommandBuilder()
        {
            return new SqlCommandBuilder();
        }

        /// <summary>
        /// The command is cast with as, so anything that is not a SqlCommand reaches the adapter as
        /// null.
        /// </summary>
        public override DbDataAdapter GetDbDataAdapter(IDbCommand selectCommand)
        {
            return new SqlDataAdapter(selectCommand as SqlCommand);
        }

        /// <summary>
        /// IDENTITY_INSERT is a per-session setting. It is therefore run on the caller's connection
        /// and applies only to statements sent on that same connection.
        /// </summary>
        public override void SetIdentityInsertON(DbConnection conn, string tableName)
        {
            string sql = "SET IDENTITY_INSERT " + tableName + " ON";
            SQLStatementType sqlObject = new SQLStatementType(sql);
            sqlObject.Connection = conn;
            this.ExecuteSQL(sqlObject);
        }

        /// <summary>
        /// Returns the stored connection string; the switch to InitialCatalog happens after
        /// opening, in GetSQLServerConnection.
        /// </summary>
        public override string GetConnectionString()
        {
            return cp.ConnectionString;
        }

        /// <summary>
        /// Returns the SqlClient provider factory.
        /// </summary>
        public override DbProviderFactory GetFactory()
        {
            return SqlClientFactory.Instance;
        }
    }
}
