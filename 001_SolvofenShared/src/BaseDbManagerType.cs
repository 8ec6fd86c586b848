using System;
using System.Collections.Generic;
using System.Text;

using System.Data;
using System.Data.Common;

using System.Reflection;

namespace Solvofen.Shared
{
    /// <summary>
    /// BaseDbManagerType class provides an abstract way to INTERACT with different database (EG: Oracle, Microsoft SQL, Microsoft ODBC, MySql, SQLite, etc.) and Data sources(EG:XML)
    ///  This class abstracts the Factory methods provided by Microsoft .Net to Create Database Objects as well as methods related to these Database Objects
    ///  For example, this class provides methods to interact with DbProviderFactory, IDBProviderFactory, DbConnectionStringBuilder, DbConnection, DbCommand, DbDataReader, DbParameter, DbParameterCollection, DbDataAdapter, DbTransaction objects{and few more classes}
    ///  </summary>
    public abstract class BaseDbManagerType
    {
        //Parameters that the user can fill in
        private ConnectionParamsType _connectionParams;
        /// <summary>
        /// Supplies identifier quoting, the parameter marker and its position flag, and the
        /// capability flags; every SQL generator and HasCapability read it.
        /// </summary>
        private DbConfigType _dbConfig;
        /// <summary>
        /// Only ExecuteBatch and CreateTable log through it, and both check it for null first.
        /// </summary>
        private LogManagerType _logManager;  //(optional) default is null

        /// <summary>
        /// Copied from the connection parameters in the constructor; the description and
        /// column-schema helpers return early unless it names their source.
        /// </summary>
        private DataSourceEnumType _dataSourceType; 

        /// <summary>
        /// Set by StartTransaction and cleared only by EndTransaction; while true, connections
        /// obtained through GetDbConnection are left open after each statement.
        /// </summary>
        private bool _inTransaction;  //If an application wants to perform multiple sql's executions in the same transaction, they can call ExecuteBatch while this variable is set to true
        /// <summary>
        /// Begun by GetDbConnection on the first statement after StartTransaction and null
        /// otherwise, so non-transactional commands that copy it get a null Transaction.
        /// </summary>
        private DbTransaction _cachedTransaction;
        /// <summary>
        /// The one connection shared by all statements between StartTransaction and EndTransaction;
        /// EndTransaction closes it and sets it back to null.
        /// </summary>
        private DbConnection _cachedConnection; 

        #region SQLExecution_Events

        public event BeforeSQLExecutionEventHandler BeforeSQLExecution;  //Fired before an Sql is executed
        public event AfterSQLExecutionEventHandler AfterSQLExecution;  //Fired after an Sql is executed
        
        /// <summary>
        /// Raises BeforeSQLExecution with this manager as sender; ExecuteSQL calls it before
        /// validation, so handlers see the statement with its results cleared and before its text
        /// is checked or run.
        /// </summary>
        protected virtual void _BeforeSQLExecution(BeforeSQLExecutionEventArgsType e)
        {
            if (BeforeSQLExecution != null) BeforeSQLExecution(this, e);
        }

        /// <summary>
        /// Raises AfterSQLExecution once DataTableReturned, RecordsImpacted and ExecutionTimeInMS
        /// are set; ExecuteSQL does not reach it when it returns early or throws.
        /// </summary>
        protected virtual void _AfterSQLExecution(AfterSQLExecutionEventArgsType e)
        {
            if (AfterSQLExecution != null) AfterSQLExecution(this, e);
        }

        #endregion //SQLExecution_Events

        //Method with different implementation for each type of database
        public abstract DbConnection GetConnection();
        /// <summary>
        /// Column list used by the INSERT, UPDATE and DELETE helpers; its order fixes the order in
        /// which callers must supply parameter values, and IsAutoIncrement marks the identity
        /// column those helpers skip.
        /// </summary>
        public abstract List<ListOfColumnsDOType> GetTableColumnsEx(String catalog, String schema, String tableName, String columnName = null, Boolean populateOnlyColumnNames = false);
        public abstract String GenerateCreateTableSQL(TableDefinitionType tableDefinition);
        public abstract TableDefinitionType GetTableDefinition(String catalog, String schema, String tableName);
        /// <summary>
        /// Default command timeout, used when a statement's CommandTimeOut is negative and by
        /// commands built outside ExecuteSQL(SQLStatementType).
        /// </summary>
        public abstract Int32 GetExecutionTimeOut();
        /// <summary>
        /// A null result makes the UPDATE and DELETE helpers fall back to the identity column, and
        /// then to all columns.
        /// </summary>
        public abstract IndexDO GetPrimaryKeys(String catalog, String schema, String tableName);
        /// <summary>
        /// Decides whether generated DELETE text reads DELETE FROM or plain DELETE, both in
        /// GetDeleteSQL and in the DELETE prototype.
        /// </summary>
        public abstract Boolean IsFromClauseRequiredInDeleteStatement();
        /// <summary>
        /// The builder and adapter serve ExecuteSQL for SELECT text: the adapter fills the result
        /// and the builder is probed for which of the insert, update and delete commands it can
        /// derive.
        /// </summary>
        public abstract DbCommandBuilder GetCommandBuilder();
        public abstract DbDataAdapter GetDbDataAdapter(IDbCommand selectCommand);

        public DbConfigType DbConfig
        {
            get { return _dbConfig; }
        }
        
        ////////////////////////////////////////
        //Constructor
        ////////////////////////////////////////
        public BaseDbManagerType(
                                ConnectionParamsType connectionParams
                              , DbConfigType dbConfig
                              , LogManagerType logManager = null
                            )
        {
            //Assign details to member variables
            _connectionParams = connectionParams;
            _dbConfig = dbConfig;
            _logManager = logManager;
            
            // connectionParams is dereferenced here, so a null argument fails at construction with
            // NullReferenceException.
            _dataSourceType = _connectionParams.DataSourceType;

        }
        
        /// <summary>
        /// Method to execute a group/batch of SQL statements
        /// </summary>
        /// <param name="sqlStatements"></param>
        /// <returns></returns>
        public virtual Boolean ExecuteBatch(List<SQLStatementType> sqlStatements)
        {
            // A null list throws. An empty list still opens a connection and, outside a user
            // transaction, begins and commits an empty transaction and returns true.
            if (sqlStatements == null)
                throw new ArgumentException("Argument 'sqlStatements' can not be null");
     
            DbConnection conn = null;
            DbTransaction transaction;

            try
            {
                // Inside a user transaction this returns the shared connection, and
                // GetDbConnection has already begun _cachedTransaction on it, which is why the
                // else branch below can use that field.
                conn = GetDbConnection();
                if (conn.State != ConnectionState.Open)
                    conn.Open();

                transaction = null;
                if (!_inTransaction)  //If StartTransaction has not been called
                    transaction = conn.BeginTransaction();   //Start a transaction
                else
                    transaction = _cachedTransaction;  //Use the already present transaction

                try
                {
                    //Execute the SQLs
                    foreach (SQLStatementType sqlStatement in sqlStatements)
                    {
                        // Setting Connection stops ExecuteSQL from getting and closing its own
                        // connection, and setting Transaction puts every statement in the same
                        // unit of work.
                        sqlStatement.Connection = conn;
                        sqlStatement.Transaction = transaction;
                        // Statements run in list order, and the first one that throws skips the
                        // rest. A statement that fails validation only sets its ErrorMessage and
                        // does not stop the batch.
                        this.ExecuteSQL(sqlStatement);
                    }

                    //Commit the transaction, unless the user wants control over commit/rollback
                    if (!_inTransaction) //If StartTransaction has not been called
                        transaction.Commit();

                    return true;
                }
                catch(Exception e)
                {
                    //Rollback the transaction, unless the user wants control over commit/rollback
                    if (!_inTransaction)  //If StartTransaction has not been called
                        transaction.Rollback();

                    // Errors are not rethrown. Outside a user transaction all statements are
                    // rolled back, inside one the caller decides, and in both cases the method
                    // returns false.
                    if (_logManager != null)
                        _logManager.LogException(e);
                }
            }
            finally
            {
                // Only a connection this call owns is closed; the shared connection of a user
                // transaction stays open for EndTransaction.
                if (!_inTransaction && conn != null)  //If StartTransaction has not been called
                     conn.Close();
            }

            // Reached only after an exception was caught above.
            return false;
        }

        /// <summary>
        /// Method to apply the inserts/updates/deletes of a DataTable to a table
        /// </summary>
        /// <returns>The number of rows applied without error</returns>
        public virtual Int64 ExecuteSQLMultiple(DbProviderFactory factory, String connectionString, String catalog, String schema, String tableName, DataTable dataTable)
        {
            // Works on its own connection built from factory and connectionString, apart from
            // GetConnection and any user transaction.
            Int64 lRetVal = 0;
            DbCommand cmd = null;
  
            using (DbConnection conn = factory.CreateConnection())
            {
                try
                {
                    conn.ConnectionString = connectionString;

                    if (conn.State != ConnectionState.Open)
                        conn.Open();

                    String fullyQualifiedTableName = GetFullyQualifiedTableName(catalog, schema, tableName);
                    // The SELECT gives the adapter and command builder the table's schema, and the
                    // builder derives the insert, update and delete commands from it.
                    String selectSQL = "SELECT * FROM " + fullyQualifiedTableName;

                    //Create a DbCommand object
                    cmd = factory.CreateCommand();
                    cmd.CommandText = selectSQL;
                    cmd.Connection = conn;

                    //Open a transaction 
                    cmd.Transaction = conn.BeginTransaction();

                    //Create a Data Adapter
                    DbDataAdapter dataAdapter = factory.CreateDataAdapter();
                    dataAdapter.SelectCommand = cmd;
                    // With this set, a row that fails is marked with a row error and the update
                    // goes on with the next row instead of throwing.
                    dataAdapter.ContinueUpdateOnError = true;

                    //Create a Command Builder ... to let the Data Adapter take care of updating the records
                    DbCommandBuilder cmdBuilder = factory.CreateCommandBuilder();
                    // Quoting uses the same identifier prefix and suffix as the class's generated
                    // SQL, so column names in the derived commands are quoted the same way.
                    cmdBuilder.QuotePrefix = GetColumnNamePrefix();
                    cmdBuilder.QuoteSuffix = GetColumnNameSuffix();
                    cmdBuilder.DataAdapter = dataAdapter;

                    //Update the DataTable
                    dataAdapter.Update(dataTable);

                    //Commit the transaction
                    cmd.Transaction.Commit();

                    //How many Records were updated? (Get a count of 'inserts/updates/deletes' which had no ERROR)
                    foreach (DataRow row in dataTable.Rows)
                    {
                        // Every row still in dataTable without an error is counted, whatever its
                        // RowState, so unchanged rows are counted too.
                        if (! row.HasErrors)
                            lRetVal++;
                    }
                }
                catch(Exception)
                {
                    // Any failure rolls back the whole transaction opened above, while its
                    // connection is still open, and the method then returns the count gathered so
                    // far, normally 0.
                    if ((cmd != null) && (cmd.Transaction != null))
                        cmd.Transaction.Rollback();
                }
            }
            return lRetVal;
        }

        /// <summary>
        /// Method to execute a SQL statement (with or without returned records)
        /// </summary>
        /// <param name="sqlStatement"></param>
        /// <returns></returns>
        public virtual SolvofenDataTable ExecuteSQL(SQLStatementType sqlStatement)
        {
            if (sqlStatement == null)
                throw new ArgumentException("Argument 'sqlStatement' can not be null");

            // Results from any earlier run of the same statement object are cleared first, so a
            // rerun starts clean.
            sqlStatement.ErrorMessage = null;
            sqlStatement.DataTableReturned = null;
            sqlStatement.ExecutionTimeInMS = TimeSpan.Zero;

            //Fire Event
            _BeforeSQLExecution(new BeforeSQLExecutionEventArgsType(sqlStatement));

            // Validation comes after the Before event, so handlers see statements that are then
            // rejected. A null Sql throws here, while blank text or misplaced parameters only set
            // ErrorMessage, and null is returned.
            ValidateSQLStatement(sqlStatement);
            if (sqlStatement.ErrorMessage != null)
                return null;

            bool bExecuteAsNonQuery = false;
            // The kind of statement is judged from its first word, ignoring case and surrounding
            // whitespace: INSERT, UPDATE and DELETE run as non-queries, and everything else is
            // expected to be able to return rows.
            String trimmedLowerSql = sqlStatement.Sql.Trim().ToLower();
            if (
                      trimmedLowerSql.StartsWith("insert") 
                    || trimmedLowerSql.StartsWith("update")
                    || trimmedLowerSql.StartsWith("delete")
               )
            {
                bExecuteAsNonQuery = true;
            }

            // Timing starts here with DateTime.Now, so opening the connection and binding
            // parameters count toward ExecutionTimeInMS.
            DateTime startDateTime = DateTime.Now;
            SolvofenDataTable solvofenDataTableReturned = null;
            DbConnection conn = null;
            Boolean bConnectionCreated = false;

            // A statement without a connection gets one from GetDbConnection and this call owns
            // it. Inside a user transaction that is the shared connection and transaction;
            // otherwise it is a new connection with a null transaction.
            if (sqlStatement.Connection == null)
            {
                conn = GetDbConnection();
                // A null connection returns null without raising the After event.
                if (conn == null)  //In case not able to connect with database
                    return null;

                bConnectionCreated = true;

                // Stored on the statement so that GetIdentityValue can run its query on the same
                // connection and transaction.
                sqlStatement.Connection = conn;
                sqlStatement.Transaction = _cachedTransaction;
            }
            else
            {
                conn = sqlStatement.Connection;
            }

            try
            {
                // A connection supplied by the caller may arrive closed; it is opened here but,
                // because this call does not own it, it is left open afterwards.
                if (conn.State != ConnectionState.Open)
                    conn.Open();

                DbCommand cmd = conn.CreateCommand();

                // Zero is passed through, and ADO.NET providers treat zero as no time limit; only
                // a negative value selects GetExecutionTimeOut.
                if (sqlStatement.CommandTimeOut >= 0)
                    cmd.CommandTimeout = sqlStatement.CommandTimeOut;
                else
                    cmd.CommandTimeout = GetExecutionTimeOut();

                cmd.CommandText = sqlStatement.Sql;
                cmd.CommandType = CommandType.Text;

                // For a stored procedure, Sql holds the procedure name.
                if (sqlStatement.IsStoredProcedure)
                    cmd.CommandType = CommandType.StoredProcedure;

                // Null outside a user transaction unless the caller supplied one. CreateParameters
                // binds the values positionally next.
                cmd.Transaction = sqlStatement.Transaction;

                //Parameters
                CreateParameters(cmd, sqlStatement);

                // RecordsImpacted takes the provider's affected-row count; no table is built for
                // these statements, so the method returns null for them.
                if (bExecuteAsNonQuery)  //Execute an INSERT/UPDATE/DELETE
                    sqlStatement.RecordsImpacted = cmd.ExecuteNonQuery();
                else
                {
                    solvofenDataTableReturned = new SolvofenDataTable();

                    //Fill the data table
                    if (sqlStatement.Sql.StartsWith("select ", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Only text that starts with "select" plus a space, checked on the
                        // untrimmed Sql, takes the adapter path. Other row-returning text, such as
                        // EXEC or WITH, or a SELECT after leading whitespace, takes the reader
                        // path below.
                        DbDataAdapter dataAdapter = GetDbDataAdapter(cmd);
                        DbCommandBuilder cmdBuilder = GetCommandBuilder();
                        cmdBuilder.DataAdapter = dataAdapter;

                        // A positive MaxRecordsToFetch limits the fill to that many rows starting
                        // at record 0; zero or less fetches every row.
                        if (sqlStatement.MaxRecordsToFetch > 0)
                            sqlStatement.RecordsImpacted = dataAdapter.Fill(0, Convert.ToInt32(sqlStatement.MaxRecordsToFetch), solvofenDataTableReturned);
                        else
                            dataAdapter.Fill(solvofenDataTableReturned);

                        // Each Get...Command call throws when the builder cannot derive that
                        // command, for example for a SELECT over a join or, for update and delete,
                        // a result without key information. The matching flag is then left
                        // unchanged.
                        try
                        {
                            cmdBuilder.GetInsertCommand();
                            solvofenDataTableReturned.CanAddRows = true;
                        }
                        catch (Exception) { }

                        try
                        {
                            cmdBuilder.GetUpdateCommand();
                            solvofenDataTableReturned.CanEditRows = true;
                        }
                        catch (Exception) { }

                        try
                        {
                            cmdBuilder.GetDeleteCommand();
                            solvofenDataTableReturned.CanDeleteRows = true;
                        }
                        catch (Exception) { }
                    }
                    else
                    {
                        DbDataReader dbDataReader = null;
                        try
                        {
                            dbDataReader = cmd.ExecuteReader();
                            // Load takes the column structure and rows from the reader, and
                            // BeginLoadData and EndLoadData bracket it to suspend notifications,
                            // constraints and index maintenance during the load.
                            solvofenDataTableReturned.BeginLoadData();
                            solvofenDataTableReturned.Load(dbDataReader);
                            solvofenDataTableReturned.EndLoadData();
                            dbDataReader.Close();
                        }
                        catch(Exception)
                        {
                            // If no result set can be opened, the command is run as a non-query and
                            // an empty table is returned. A failure while reading one comes after
                            // the command ran, so the reader is closed and the error passed on.
                            if (dbDataReader != null)
                            {
                                dbDataReader.Close();
                                throw;
                            }
                            cmd.ExecuteNonQuery();
                        }
                    }

                    // This overwrites any count from the fill above, so on every row-returning
                    // path RecordsImpacted equals the number of rows in the returned table.
                    sqlStatement.RecordsImpacted = solvofenDataTableReturned.Rows.Count;
                    solvofenDataTableReturned.SQL = sqlStatement.Sql;
                }

                // Runs after the main statement on the same connection and transaction, before the
                // finally block closes an owned connection. GetInsertSQL and AddRowToTable set
                // this flag for tables with an identity column.
                if (sqlStatement.RetrieveIdentityValue)
                    sqlStatement.IdentityValue = GetIdentityValue(sqlStatement);

            }
            finally
            {
                // Only an owned connection is closed, and even that one stays open inside a user
                // transaction because it is then the shared connection.
                if (bConnectionCreated)
                {
                    if (!_inTransaction) // If StartTransaction has not been called
                        conn.Close();
                }

                //Compute how much time the Command took to execute
                TimeSpan timeSpan = DateTime.Now - startDateTime;
                // Set in the finally block, so the elapsed time is recorded even when execution
                // throws.
                sqlStatement.ExecutionTimeInMS = timeSpan;
            }

            // Set only on success, after the finally block; an exception leaves DataTableReturned
            // null from the reset at the start.
            sqlStatement.DataTableReturned = solvofenDataTableReturned;

            //Fire Event
            _AfterSQLExecution(new AfterSQLExecutionEventArgsType(sqlStatement));

            return solvofenDataTableReturned;
        }

        /// <summary>
        /// Builds one DataColumn for each row of the reader's schema table and appends the columns
        /// in schema order. Each attribute is read in its own try block, so a missing schema
        /// column, a DBNull or a failed conversion skips only that attribute; name, AllowDBNull,
        /// AutoIncrement and Unique then fall back to empty or false.
        /// </summary>
        private void FillColumnInfoFromReader(IDataReader reader, SolvofenDataTable dataTable)
        {
            DataTable dataTableSchema = reader.GetSchemaTable();
            foreach (DataRow schemaRow in dataTableSchema.Rows)
            {
                DataColumn dataColumn = new DataColumn();
                try { dataColumn.ColumnName = Convert.ToString(schemaRow["ColumnName"]); }
                catch (Exception) {
                    dataColumn.ColumnName = String.Empty;
                }

                // Any failure here is swallowed, and the column's final position comes from the
                // order of the Add calls below.
                try { dataColumn.SetOrdinal(Convert.ToInt32(schemaRow["ColumnOrdinal"])); }
                catch (Exception) { }

                try
                {
                    // MaxLength comes from ColumnSize only when NumericPrecision reads as 0, so
                    // numeric columns keep the default. A DBNull precision throws in the
                    // conversion and leaves MaxLength unset.
                    if (Convert.ToInt16(schemaRow["NumericPrecision"]) == 0)
                        dataColumn.MaxLength = Convert.ToInt32(schemaRow["ColumnSize"]);
                }
                catch (Exception) { }

                // If the schema value is not a Type, the as cast yields null, and any failure from
                // assigning it is swallowed, so the column keeps its default type.
                try { dataColumn.DataType = schemaRow["DataType"] as Type; }
                catch (Exception) { }

                try { dataColumn.AllowDBNull = Convert.ToBoolean(schemaRow["AllowDBNull"]); }
                catch (Exception)
                {
                    dataColumn.AllowDBNull = false;
                }

                try { dataColumn.AutoIncrement = Convert.ToBoolean(schemaRow["IsAutoIncrement"]); }
                catch (Exception)
                {
                    dataColumn.AutoIncrement = false;
                }

                try { dataColumn.Unique = Convert.ToBoolean(schemaRow["IsUnique"]); }
                catch (Exception)
                {
                    dataColumn.Unique =false;
                }
                dataTable.Columns.Add(dataColumn);
            } //End foreach (DataRow)
        }

        /// <summary>
        /// Copies a window of a reader's rows into dt: first the schema, then the rows from the
        /// 1-based startingRecordNum on, up to maxRecordsToFetch of them, where zero means no
        /// limit. It then reads the rest of the reader only to count it, so totalNbrOfRecsInReader
        /// is the reader's full row count. Example: start 3, max 2, ten rows: rows 3 and 4 are
        /// copied, the loop breaks at record 4, the second loop reads records 5 to 10, and the
        /// total is 10.
        /// </summary>
        private SolvofenDataTable ConvertDataReaderToTableManually(SolvofenDataTable dt, DbDataReader dr, Int64 maxRecordsToFetch, Int64 startingRecordNum, out Int64 totalNbrOfRecsInReader)
        {
            Int64 currentReaderRecNum = 0;

            try
            {
                FillColumnInfoFromReader(dr, dt);

                // A start below 1 begins at the first record, and a negative maximum becomes 0,
                // which means no limit.
                if (startingRecordNum < 1)
                    startingRecordNum = 1;

                if (maxRecordsToFetch < 0)
                    maxRecordsToFetch = 0;

                Int64 populatedCount = 0;

                while (dr.Read())
                {
                    currentReaderRecNum++;
                    if (currentReaderRecNum >= startingRecordNum)
                    {
                        DataRow dtRow = dt.NewRow();

                        // Values are copied by ordinal, which relies on FillColumnInfoFromReader
                        // having added the columns in reader order.
                        for (int c = 0; c < dt.Columns.Count; c++)
                            dtRow[dt.Columns[c]] = dr[c];

                        dt.Rows.Add(dtRow);
                        // Each copied row is accepted, so it is Unchanged rather than Added and a
                        // later adapter update does not insert it.
                        dtRow.AcceptChanges();

                        if (maxRecordsToFetch > 0)
                        {
                            populatedCount++;
                            if (populatedCount == maxRecordsToFetch)
                                break;
                        }
                    }
                } //End while

                while (dr.Read())
                {
                    currentReaderRecNum++;
                };
            }
            catch (Exception)
            {
            }
            finally
            {
                // Set in the finally block, so after a swallowed error the total is the number of
                // records read before it, and dt holds the rows copied so far.
                totalNbrOfRecsInReader = currentReaderRecNum;
            }
            return dt;
        }

        /// <summary>
        /// Runs one statement as a non-query and returns the provider's affected-row count. It
        /// takes its connection from GetDbConnection and uses _cachedTransaction, which is null
        /// outside a user transaction; it raises no events and binds no parameters.
        /// </summary>
        public virtual Int32 ExecuteSQL(String sql)
        {
            Int32 iRetVal = (-1) * ((1 << 15)); //Any Negative Number (1 << 15)= 32768
            DbConnection conn = null;

            try
            {
                //Open the connection
                conn = GetDbConnection();
                if (conn.State != ConnectionState.Open)
                    conn.Open();

                //Execute the 'non-select' statement like 'insert'/'update'/'delete'
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandTimeout = GetExecutionTimeOut();

                cmd.CommandText = sql;
                cmd.CommandType = CommandType.Text;
                cmd.Transaction = _cachedTransaction;

                iRetVal =  cmd.ExecuteNonQuery();
            }
            finally
            {
                // Outside a user transaction the connection belongs to this call and is closed;
                // inside one it is the shared connection and stays open.
                if (! _inTransaction)
                    conn.Close();
            }
              return iRetVal;
        }

        public virtual SolvofenDataTable ExecuteSelectSQL(String sql)
        {
            return ExecuteSelectSQL(sql, null);
        }

        public virtual SolvofenDataTable ExecuteSelectSQL(String sql, Object[] parameterValues)
        {
            // Wraps the text and values in a statement with a null connection, so ExecuteSQL picks
            // or creates one. Any statement text is accepted here, not only SELECT.
            SQLStatementType sqlStatement = new SQLStatementType(sql, parameterValues);
            return ExecuteSQL(sqlStatement);
        }

        public virtual Int64 ExecuteCountSQL(String catalog, String schema, String tableName)
        {
            // Example: an empty catalog, schema dbo and table Orders on a schema-only source
            // quoted with [ and ] give SELECT COUNT(*) FROM [dbo].[Orders].
            String countSQL = "SELECT COUNT(*) FROM " + GetFullyQualifiedTableName(catalog, schema, tableName);
            DataTable dtCount = ExecuteSelectSQL(countSQL, null);

            // -1 marks no result, which ExecuteSQL gives when validation fails or no connection is
            // available; a real count is never negative.
            if (dtCount == null || dtCount.Rows.Count == 0)
                return (-1);

            // The single value in the first row is converted to Int64, whatever numeric type the
            // provider returns.
            return Convert.ToInt64(dtCount.Rows[0].ItemArray[0]);
        }


        ///////////////////////////////////////////////////////////
        //SQL Statements For database related tasks
        ///////////////////////////////////////////////////////////
        public virtual Boolean CreateDatabase(String databaseName)
        {
            // The name is quoted with the identifier prefix and suffix. The method returns true on
            // success, and failures surface only as exceptions from ExecuteSQL.
            String sql = "CREATE DATABASE " + GetSchemaSeparatorPrefix() + databaseName + GetSchemaSeparatorSuffix();
            ExecuteSQL(sql);
            return true;
        }

        public virtual Boolean CreateSchema(String schemaName)
        {
            String sql = "CREATE SCHEMA " + GetSchemaSeparatorPrefix() + schemaName + GetSchemaSeparatorSuffix();
            ExecuteSQL(sql);
            return true;
        }

        public virtual Boolean DropDatabase(String databaseName)
        {
            // Unlike CreateDatabase, this uses the name as given, without identifier quoting.
            String sql = "DROP DATABASE " + databaseName;
            ExecuteSQL(sql);
            return true;
        }
        
        //////////////////////////////////////
        //SQL Statements For Table related tasks
        //////////////////////////////////////
        
        public virtual String CreateTable(TableDefinitionType tableDefinition)
        {
            if (tableDefinition == null)
                throw new ArgumentException("Argument 'tableDefinition' can not be null");

            try
            {
                // Generation, execution and the description step all sit in the try block, so a
                // failure in any of them returns an empty string, even after the table itself was
                // created.
                String sql = GenerateCreateTableSQL(tableDefinition);

                SQLStatementType sqlStatement = new SQLStatementType(sql);
                // Uses the statement overload, so the Before and After events fire for the CREATE
                // TABLE.
                ExecuteSQL(sqlStatement);

                // Stored only after a successful execution, so the definition holds the SQL that
                // actually ran.
                tableDefinition.SetCreateTableSQL(sql);
                // Writes the table and column descriptions, which has an effect only on SQL
                // Server.
                ProcessDescriptions(tableDefinition);
                return sql;
            }
            catch(Exception ex)
            {
                if ((_logManager != null) && (!ex.Message.ToLower().Contains("already exists")))  /// Do not capture "Table / View XXX already exists" type exceptions 
                    _logManager.LogException(ex);
            }

            return String.Empty;
        }
     
        public virtual Boolean DropTable(String catalog, String schema, String tableName)
        {
            // Runs through the non-query overload, so no events fire and any failure propagates to
            // the caller.
            String sql = "DROP TABLE " + GetFullyQualifiedTableName(catalog, schema, tableName);
            ExecuteSQL(sql);
            return true;
        }

        public virtual Boolean TruncateTable(String catalog, String schema, String tableName)
        {
            SQLStatementType  sqlStatement = new SQLStatementType();

            // The table name is qualified and quoted by GetFullyQualifiedTableName, and
            // DoNotfireEvents is set on the statement before it runs.
            sqlStatement.Sql = "TRUNCATE TABLE " + GetFullyQualifiedTableName(catalog, schema, tableName);

            sqlStatement.DoNotfireEvents = true;

            this.ExecuteSQL(sqlStatement);
            return true;
        }

        public virtual Boolean DoesTableExist(String catalog, String schema, String tableName)
        {
            /* -- MsSQL -- Oracle - Bullet Proof. Raises error when table does not exist.
            SELECT 1 FROM USER_TABLES WHERE TABLE_NAME = "TABLENAME"
            --MS-SQL             
            SELECT 1 FROM INFORMATION_SCHEMA.Tables WHERE TABLE_NAME = N'TABLE_NAME'
             */

            String sql = "SELECT 1 FROM " + GetFullyQualifiedTableName(catalog, schema, tableName) + " WHERE 1 = 0";
            // The WHERE 1 = 0 query returns no rows but still needs the table to exist, so any
            // exception from running it counts as the table being absent, whatever caused it.
            Boolean bRetVal = true;
            try
            {
                ExecuteSelectSQL(sql);
            }
            catch (Exception)
            {
                bRetVal = false;
            }
            return bRetVal;
        }

        //////////////////////////////////////
        //SQL Statements For View related tasks
        //////////////////////////////////////
        public virtual void CreateView(ViewDOType viewDO)
        {
            // Name and body are joined as given, so ViewName must already carry any quoting or
            // qualification the source needs.
            String sql = "CREATE VIEW " + viewDO.ViewName + " AS " + viewDO.ViewSQL;
            ExecuteSQL(sql);
        }

        public virtual void DropView(ViewDOType viewDO)
        {
            String sql = "DROP VIEW " + viewDO.ViewName;
            ExecuteSQL(sql);
        }

        public virtual void EditView(ViewDOType viewDO)
        {
            /* 
             Microsoft SQL Server
            ------------------
            IF OBJECT_ID('dbo.vwSimpleTest', 'V') IS NOT NULL
               DROP VIEW  dbo.vwSimpleTest;
            CREATE VIEW dbo.vwSimpleTest
            AS
                 SELECT * FROM dbo.Simple WHERE SimpleID=1)
            CREATE VIEW dbo.vwSimpleTest
            AS
             SELECT SimpleID AS id, SimpleText As simpleText
             FROM dbo.Simple
             WHERE SimpleID=1
            GO
            */
            this.DropView(viewDO);
            // Runs after the drop, so no view of that name exists between the two statements, and
            // if the create throws the view stays dropped.
            this.CreateView(viewDO);
        }

        public virtual void RenameView(ViewDOType viewDO, String newName)
        {
            /* 
             Microsoft SQL Server
             ------------------
            IF OBJECT_ID('dbo.FullName', 'V') IS NOT NULL
                DROP VIEW dbo.FullName
            EXEC sp_rename 'dbo.FullNam', 'dbo.NewFullName';
            CREATE VIEW dbo.NewFullName AS ...
             */
            this.DropView(viewDO);
            // The object is renamed before the create, so viewDO carries the new name afterwards,
            // even when the create throws.
            viewDO.ViewName = newName;
            this.CreateView(viewDO);
        }

        //////////////////////////////////////
        //Util and Accessory methods
        //////////////////////////////////////

        public virtual DbCommand GetCommand(String sql, DbConnection connection, DbTransaction transaction = null)
        {
            // The caller owns the returned command, and the connection must be open before the
            // command executes; the timeout comes from GetExecutionTimeOut.
            DbCommand cmd = connection.CreateCommand();
            cmd.CommandTimeout = GetExecutionTimeOut();

            cmd.CommandText = sql;
            cmd.CommandType = CommandType.Text;
            cmd.Connection = connection;
            cmd.Transaction = transaction;

            return cmd;
        }

        public virtual DbDataReader GetReader(String selectSQL, DbConnection connection, DbTransaction transaction = null)
        {
            // Executes at once, so the connection must already be open; the caller closes the
            // reader, and the command is not kept.
            DbDataReader dr = GetCommand(selectSQL, connection, transaction).ExecuteReader();
            return dr;
        }

        public virtual void ProcessDescriptions(TableDefinitionType td)
        {
            #region Set Table Comments (Description)
            // Each helper returns at once unless the data source is SQL Server, so other sources
            // ignore descriptions.
            SetTableDescriptionForSQLServer(td.Schema, td.TableName, td.Description);

            // Every column's description is dropped and rewritten, using a pair of statements per
            // column.
            foreach(ColumnDefinitionType cd in td.ColumnDefinitions)
                SetColumnDescriptionForSQLServer(td.Schema, td.TableName, cd.ColumnName, cd.Description);

            #endregion //Set Table Comments (Description)
        }

        /// <summary>
        /// Inserts one record and returns the statement, whose ErrorMessage reports a failure
        /// instead of an exception. recordValues must follow GetTableColumnsEx order with the
        /// identity column left out, because GetInsertSQL emits one positional placeholder per
        /// non-identity column; when the table has an identity column, the new value is read into
        /// IdentityValue.
        /// </summary>
        public virtual SQLStatementType Insert(String catalog, String schema, String tableName, Object[] recordValues)  //Returns the SQLStatementType
        {
            /*
             
             INSERT (Transact-SQL) http://msdn.microsoft.com/en-us/library/ms174335(SQL.90).aspx
            ------------------------------------------------------------------------------------
            INSERT INTO table [ (column_list) ] VALUES ( [ expression [, ... n] ] | DEFAULT [, ... n] )  
            INSERT INTO table [ (column_list) ] <select_statement>

            INSERT is subject to the following conditions:
              - table or view can be a local, linked, or remote object.
              - Only a filtered INSTEAD OF trigger developed for updatable views can refer to the inserted and deleted tables and 
                return one row for each row inserted or updated.
              - DEFAULT or NULL values are inserted into columns omitted from the column list.
              - If table contains one identity column, prod is altered to affect/use the column after an INSERT statement, unless the 
                client application's IDENTITY_INSERT property is ON.
              - If the table in which the rows are inserted has a timestamp column, the timestamp data type value cannot be specified.
              - If the table has one identity column, by default, the inserted identity column data type is identical to the column having 
                the IDENTITY property. The inserted value is generated. You do not have to specify the value.
              - If the table has a user_defined data type column for which a default is defined, use the DEFAULT keyword to specify the 
                default value in the INSERT. The user must have EXECUTE permission on the functions used to create the default values.
              - INSERT can be conditioned on rows selected in a SELECT clause.
               */
            
            SQLStatementType sqlStatement = new SQLStatementType();
          
            //Set the generated sql to the sqlStatement
            GetInsertSQL (catalog, schema,  tableName, sqlStatement, false); 

            // Set the values to be inserted to the sqlStatement
            sqlStatement.ParameterValues = recordValues;

            // Exceptions from execution are stored as ErrorMessage, validation failures set it
            // directly, and the statement is returned in every case.
            try
            {
                ExecuteSQL(sqlStatement);
            }
            catch(Exception e)
            {
                sqlStatement.ErrorMessage = e.Message;
            }
            return sqlStatement;
        }

        public virtual String GetInsertSQL(String catalog, String schema, String tableName, SQLStatementType sqlStatement = null, Boolean generateParameterForIdentityColumn = false)//if generateParameterForIdentityColumn = true, the identity column is not excluded
        {
  
            // The column order from GetTableColumnsEx fixes the order of the VALUES placeholders
            // and so of the values callers supply.
            List<ListOfColumnsDOType> tableColumnsList = GetTableColumnsEx(catalog, schema, tableName);
            Boolean hasIdentityColumn = HasIdentityColumn(tableColumnsList);

            Int32 normalizedColumnCount = tableColumnsList.Count;
            if (hasIdentityColumn  && !generateParameterForIdentityColumn)
                normalizedColumnCount--;  //Exclude the Identity column

            StringBuilder insertSQL = new StringBuilder();
            insertSQL.Append("INSERT INTO " + GetFullyQualifiedTableName(catalog, schema, tableName));

            //Append Columns
            if (hasIdentityColumn)
            {
                // A column list is written only when the table has an identity column; without
                // one, the INSERT relies on VALUES matching every column in table order. Example:
                // columns Id (identity), Name and Age, [ ] quoting, marker @ and positions on give
                // INSERT INTO [T] ([Name],[Age]) VALUES (@1,@2).
                Boolean isFirstCol = true;
                insertSQL.Append(" (");
                foreach (ListOfColumnsDOType ti in tableColumnsList)
                {
                    //Skip the Identity Column
                    if (generateParameterForIdentityColumn || !ti.IsAutoIncrement)
                    {
                        if (isFirstCol)
                            isFirstCol = false;
                        else
                            insertSQL.Append(",");

                        insertSQL.Append(GetColumnNamePrefix() + ti.ColumnName + GetColumnNameSuffix());
                    }
                }
                insertSQL.Append(")");
            }

            insertSQL.Append(" VALUES (");

            // Positions start at 1 and rise only for emitted placeholders, matching the names 1 to
            // n that CreateParameters gives the values.
            Int32 parameterIndex = 1;
            Int32 valueCount = 1;

            foreach (ListOfColumnsDOType ti in tableColumnsList)
            {
                 //Skip the Identity Column
                 if (generateParameterForIdentityColumn || !ti.IsAutoIncrement)
                 {
                    if (valueCount > 1)
                        insertSQL.Append(",");

                    insertSQL.Append(_dbConfig.SqlParameterMarker);

                    if (_dbConfig.AppendSQLParameterPosition) 
                    {
                        insertSQL.Append(parameterIndex);
                        parameterIndex++;
                    }
                    valueCount++;
                 }
            }
            insertSQL.Append(")");

            if (sqlStatement != null)
            {
                sqlStatement.Sql = insertSQL.ToString();
                // The identity value is fetched after execution only when the database generates
                // it, that is, when the identity column was left out of the INSERT.
                sqlStatement.RetrieveIdentityValue = hasIdentityColumn && (! generateParameterForIdentityColumn); 
            }
            return insertSQL.ToString();
        }

        public virtual String GetUpdateSQL(String catalog, String schema, String tableName) //WHERE clause will use primary/unique key or the IDENTITY column 
        {
            //Get the primary key info.. else use the identity column
            IndexDO primaryKeys= GetPrimaryKeys(catalog, schema, tableName);
            // WHERE columns come from the primary key, else the identity column, else every
            // column. They are also written into SET, and the overload called below always leaves
            // the identity column out of SET. UpdateRowInTable supplies its values in exactly this
            // layout.
            String[] whereClaseColumns = null;
            if (primaryKeys != null)
            {
                whereClaseColumns = new String[primaryKeys.GetIndexFields().Length];
    
                Int32 i = 0;
                foreach (IndexField primaryKeyColumn in primaryKeys.GetIndexFields())
                    whereClaseColumns[i++] = primaryKeyColumn.ColumnName;
            }
            else
            {
                List<ListOfColumnsDOType> tableColumnsList = GetTableColumnsEx(catalog, schema, tableName);
                Boolean hasIdentityColumn = HasIdentityColumn(tableColumnsList);

                if (hasIdentityColumn)
                {
                    whereClaseColumns = new String[1];
                    int i = 0;
                    foreach(ListOfColumnsDOType tI in tableColumnsList)
                    {
                        if (tI.IsAutoIncrement)
                        {
                            whereClaseColumns[i++] = tI.ColumnName; //IDENTITY Column NAME
                            break;
                        }
                    }
                }
                else
                {
                    // With neither a key nor an identity column, a row is matched on all its
                    // columns, so the statement carries two parameters per column.
                    whereClaseColumns = new String[tableColumnsList.Count];

                    Int32 i = 0;
                    foreach (ListOfColumnsDOType ti in tableColumnsList)
                        whereClaseColumns[i++] = ti.ColumnName; 
                }
            }


            return GetUpdateSQL(catalog, schema, tableName, whereClaseColumns, true);
        }

        public virtual String GetUpdateSQL(String catalog, String schema, String tableName, String[] whereColumns, Boolean includeWhereColumnsInUpdate = false)
        {
            //By default the WHERE Condition Columns are not included in the SET clause
            List<ListOfColumnsDOType> tableColumnsList = GetTableColumnsEx(catalog, schema, tableName);
            
            //Get the 'IDENTITY' Column (Column which uses auto numbering)
            string identityColumnName = GetIdentityColumnName(tableColumnsList);

            Int32 normalizedColumnCount = tableColumnsList.Count;
            if (!String.IsNullOrEmpty(identityColumnName))  //Ignore the column marked as 'IDENTITY/AUTO_INCREMENT/AUTONUMBER' since we can not update this column from the USER end
                normalizedColumnCount--; //Exclude the Identity column

            if(whereColumns != null)
                normalizedColumnCount = normalizedColumnCount - whereColumns.Length; 


            // SET placeholders come first, in table column order, then WHERE placeholders in
            // whereColumns order, sharing one position counter. Example: columns Id (identity),
            // Name and Age, whereColumns {Name}, include false, marker @ with positions give
            // UPDATE [T] SET Age = @1 WHERE Name = @2.
            StringBuilder updateSql= new StringBuilder();
            updateSql.Append("UPDATE " + GetFullyQualifiedTableName(catalog, schema, tableName) + " SET ");

            Int32 parameterIndex = 1;
            foreach(ListOfColumnsDOType tableColumn in tableColumnsList)
            {
                // Column names go into SET unquoted, and the comparisons with the identity and
                // WHERE names ignore case.
                string tableColumnName = tableColumn.ColumnName;

                //Ignore the column marked as 'IDENTITY/AUTO_INCREMENT/AUTONUMBER' since we can not update this column from the USER end
                if (tableColumnName.Equals(identityColumnName, StringComparison.CurrentCultureIgnoreCase))
                    continue;

                //Ignore this column if it is specified in the whereClause and 'includeWhereColumnsInUpdate' is specified as 'false'
                if (! includeWhereColumnsInUpdate) //Ignore if it is specified in the whereClause 
                {
                    // With includeWhereColumnsInUpdate true, this check is skipped and the key
                    // columns are written into SET as well.
                    Boolean bIsWhereColumnsColumn = false;
                    foreach (String strWhereColumn in whereColumns)
                    {
                        if (tableColumnName.Equals(strWhereColumn, StringComparison.CurrentCultureIgnoreCase))
                        {
                            bIsWhereColumnsColumn = true;
                            break;
                        }
                    }

                    if (bIsWhereColumnsColumn)
                        continue;
                }
                
                // parameterIndex also serves as the first-item test, because it rises with every
                // emitted placeholder.
                if (parameterIndex > 1)
                    updateSql.Append(", ");

                updateSql.Append(tableColumnName + " = " + _dbConfig.SqlParameterMarker);
                if (_dbConfig.AppendSQLParameterPosition)
                    updateSql.Append(parameterIndex);

                parameterIndex++;
            }

            updateSql.Append(" WHERE ");
            Int32 whereColNum = 1;
            // Numbering continues after the SET placeholders, so WHERE values must follow the SET
            // values in the parameter array.
            foreach (String strWhereColumn in whereColumns)
            {
                if (whereColNum > 1)
                    updateSql.Append(" AND ");

                updateSql.Append(strWhereColumn + " = " + _dbConfig.SqlParameterMarker);

                if (_dbConfig.AppendSQLParameterPosition)
                    updateSql.Append(parameterIndex);

                parameterIndex++;
                whereColNum++;
            }
            return updateSql.ToString();
        }

        public virtual String GetUpdateSQL(String catalog, String schema, String tableName, String[] columnsToUpdate, String[] whereColumns)
        {
            // Works like the overload above but with an explicit SET list: the columnsToUpdate
            // placeholders come first, then the whereColumns ones, numbered in one sequence. Names
            // are used unquoted, and both arrays must be non-null.
            StringBuilder updateSql = new StringBuilder();
            updateSql.Append("UPDATE " + GetFullyQualifiedTableName(catalog, schema, tableName) + " SET ");

            Int32 parameterIndex = 1;
            foreach (string colToUpdate in columnsToUpdate)
            {
                if (parameterIndex > 1)
                    updateSql.Append(", ");

             
                updateSql.Append(colToUpdate + " = " + _dbConfig.SqlParameterMarker);
                if (_dbConfig.AppendSQLParameterPosition) // Should the PositionalInfo be appended to the sqlParameterMarker?
                    updateSql.Append(parameterIndex);

                parameterIndex++;
            }

            updateSql.Append(" WHERE ");
            Int32 whereColNum = 1;
            foreach (String strWhereColumn in whereColumns)
            {
                if (whereColNum > 1)
                    updateSql.Append(" AND ");

                updateSql.Append(strWhereColumn + " = " + _dbConfig.SqlParameterMarker);

                if (_dbConfig.AppendSQLParameterPosition)
                    updateSql.Append(parameterIndex);

                parameterIndex++;
                whereColNum++;
            }
            return updateSql.ToString();
        }
        
        public virtual String GetDeleteSQL(String catalog, String schema, String tableName, String[] whereColumns, Boolean RequiresFromClause=false)
        {  
            // Only whereColumns placeholders are generated, numbered from 1 in array order.
            // Example: whereColumns {Id} with marker @ and positions give DELETE FROM [T] WHERE Id
            // = @1 when IsFromClauseRequiredInDeleteStatement is true.
            Int32 paramCount = 1;
            Int32 whereColNum = 1;

            StringBuilder deleteSql = new StringBuilder();

            if (IsFromClauseRequiredInDeleteStatement())
                deleteSql.Append("DELETE FROM " + GetFullyQualifiedTableName(catalog, schema, tableName));
            else
                deleteSql.Append("DELETE " + GetFullyQualifiedTableName(catalog, schema, tableName));

            deleteSql.Append(" WHERE ");

            foreach(String strWhereColumn in whereColumns)
            {
                      if(whereColNum > 1)
                       deleteSql.Append(" AND ");
     
                deleteSql.Append(strWhereColumn + " = " + _dbConfig.SqlParameterMarker);

                if(_dbConfig.AppendSQLParameterPosition)
                deleteSql.Append(paramCount);

                paramCount++;
                whereColNum++;
            }
            return deleteSql.ToString();
        }

        public virtual String GetSelectSQL(String catalog, String schema, String tableName, String[] whereColumns)
        {
            Int32 parameterCount = 1;
            Int32 whereColumnCount = 1;

            StringBuilder selectSQL = new StringBuilder();
            selectSQL.Append("SELECT * FROM " + GetFullyQualifiedTableName(catalog, schema, tableName));

            // A null whereColumns gives a plain SELECT * of the whole table; otherwise the
            // conditions are equalities joined by AND, with positional placeholders.
            if (whereColumns != null)
            {
                selectSQL.Append(" WHERE ");
                foreach (String strWhereColumn in whereColumns)
                {
                    if (whereColumnCount > 1)
                        selectSQL.Append(" AND ");

                    selectSQL.Append(strWhereColumn + " = " + _dbConfig.SqlParameterMarker);

                    if (_dbConfig.AppendSQLParameterPosition)
                        selectSQL.Append(parameterCount);

                    parameterCount++;
                    whereColumnCount++;
                }
            }
            return selectSQL.ToString();
        }

        //////////////////////////////////////
        //DataBase Level util methods
        //////////////////////////////////////

        public virtual DataTable GetCatalogs()
        {
            DataTable schema = null;

            using (DbConnection conn = GetConnection())  //Close connection after GetSchema()
            {
                // Returns null, not an empty table, when GetConnection yields no connection.
                if (conn == null)
                    return null;
                if (conn.State != ConnectionState.Open)
                    conn.Open();

                // The columns of the Catalogs schema collection are defined by each provider.
                schema = conn.GetSchema("Catalogs");
            }
            return schema;
        }

        //////////////////////////////////////
        //DO-RDBMS integration methods
        //////////////////////////////////////

        /// <summary>
        /// This method will create and populate an instance of DO with values from a datarow in non-generic version
        /// </summary>
        /// <typeparam name="T"></typeparam>  //Type of the DO
        /// <param name="dataRow"></param>
        /// <returns></returns>
        public virtual  T CreateDO<T>(DataRow dataRow)
        {
            // Creates T by full name through its assembly, which needs a public parameterless
            // constructor, then copies matching columns into writable public properties and public
            // fields. Matching is by column name. A missing column, a DBNull value or a type that
            // SetValue rejects leaves that member at its default, because each assignment has its
            // own try block.
            Type tableDriverType = typeof(T);
            T newInstanceOfTableDriverType = (T)Assembly.GetAssembly(tableDriverType).CreateInstance(tableDriverType.FullName);

            //A.1 Get matching class properties
            PropertyInfo[] propertyInfo = newInstanceOfTableDriverType.GetType().GetProperties();
            foreach (PropertyInfo pi in propertyInfo)
            {
                try
                {
                    //1.1. Skip if datarow does not contain the property name as a column
                    if (dataRow[pi.Name] == DBNull.Value)
                        continue;

                    // A missing column throws from the DataRow indexer and lands in the catch.
                    // Values are assigned without conversion, so the column type must fit the
                    // property type.
                    if (pi.CanWrite)
                        pi.SetValue(newInstanceOfTableDriverType, dataRow[pi.Name], null);
                }
                catch (Exception)
                {
                    //Not all properties can be set via SetValue   
                }
            }

            //A.2 Get matching class fields
            FieldInfo[] fieldInfo = newInstanceOfTableDriverType.GetType().GetFields();
            foreach (FieldInfo fi in fieldInfo)
            {
                try
                {
                   //1.1. Skip if datarow does not contain the property name as a column
                   if (dataRow[fi.Name] == DBNull.Value)
                        continue;

                    // Fields are handled like properties, so a name shared by a property and a
                    // field gets written to both.
                    fi.SetValue(newInstanceOfTableDriverType, dataRow[fi.Name]);
                }
                catch (Exception)
                {
                    //Not all properties can be set via SetValue   
                }
            }
            return newInstanceOfTableDriverType;
        }

        public virtual T[] CreateDOs<T>(DataTable dataTable)
        {
            // Null in gives null out, and an empty table gives an empty array; the array keeps row
            // order.
            if (dataTable == null)
                return null;

            T[] retArray= new T[dataTable.Rows.Count];

            Int32 index= 0;
            foreach (DataRow dataRow in dataTable.Rows)
                retArray[index++] = this.CreateDO<T>(dataRow);

            return retArray;
        }

        public virtual List<T> CreateDOsAsList<T>(DataTable dataTable)
        {
            if (dataTable == null)
                return null;

            List<T> retList = new List<T>(dataTable.Rows.Count);
            foreach (DataRow dataRow in dataTable.Rows)
                retList.Add(this.CreateDO<T>(dataRow));
     
            return retList;
        }

        public virtual String GetSQLPrototype(SQLType sqlType, String catalog,  String schema, String tableName)
        {
            // Returns template text with NonUIConstants placeholders instead of real names, except
            // for CREATE_TABLE, which generates the real statement from the named table's
            // definition. Any other SQLType gives an empty string.
            String prototypeSQL = String.Empty;

            switch (sqlType)
            {
                case SQLType.SELECT: prototypeSQL = ("SELECT " + NonUIConstants.AUTOTEXT_COLUMN_NAMES + " FROM " + NonUIConstants.AUTOTEXT_TABLE_NAME);
                         break;

                case SQLType.INSERT: prototypeSQL = "INSERT INTO " + NonUIConstants.AUTOTEXT_TABLE_NAME + " (" + NonUIConstants.AUTOTEXT_COLUMN_NAMES  + ") VALUES(" + NonUIConstants.AUTOTEXT_PARAMETER_VALUES  + ")";
                         break;

                case SQLType.UPDATE: prototypeSQL = "UPDATE " + NonUIConstants.AUTOTEXT_TABLE_NAME + " SET " + NonUIConstants.AUTOTEXT_LIST_COLUMN_NAME_EQUALTO_VALUE + " WHERE <Condition>" ;
                         break;

                // Follows the same FROM rule as GetDeleteSQL.
                case SQLType.DELETE:  if (IsFromClauseRequiredInDeleteStatement())
                                            prototypeSQL = ("DELETE FROM " + NonUIConstants.AUTOTEXT_TABLE_NAME + " WHERE <Condition>");
                                      else
                                          prototypeSQL = ("DELETE " + NonUIConstants.AUTOTEXT_TABLE_NAME + " WHERE <Condition>");
                         break;

                case SQLType.CREATE_TABLE:
                    TableDefinitionType tableDefinition = GetTableDefinition(catalog, schema, tableName);
                    prototypeSQL = this.GenerateCreateTableSQL(tableDefinition);
                         break;

                case SQLType.DROP_TABLE:
                    prototypeSQL = "DROP TABLE " + NonUIConstants.AUTOTEXT_TABLE_NAME;
                         break;

                case SQLType.TRUNCATE_TABLE:
                    prototypeSQL = "TRUNCATE TABLE " + NonUIConstants.AUTOTEXT_TABLE_NAME;
                         break;

                case SQLType.ADD_COLUMN: prototypeSQL = "ALTER TABLE " + NonUIConstants.AUTOTEXT_TABLE_NAME + " ADD COLUMN " + NonUIConstants.AUTOTEXT_COLUMN_NAME + " " + NonUIConstants.AUTOTEXT_DATA_TYPE +
                                                        " " + NonUIConstants.AUTOTEXT_NULL_OR_NOT_NULL;
                         break;

                case SQLType.DROP_COLUMN: prototypeSQL = "ALTER TABLE " + NonUIConstants.AUTOTEXT_TABLE_NAME + " DROP COLUMN " + NonUIConstants.AUTOTEXT_COLUMN_NAME;
                         break;

                case SQLType.ADD_INDEX: prototypeSQL = ("CREATE INDEX " + NonUIConstants.AUTOTEXT_INDEX_NAME + " ON " + NonUIConstants.AUTOTEXT_TABLE_NAME + " (" + NonUIConstants.AUTOTEXT_LIST_COLUMN_NAME_ASC_OR_DESC + ")");
                         break;

                case SQLType.ADD_UNIQUE_INDEX: prototypeSQL = ("CREATE UNIQUE INDEX " + NonUIConstants.AUTOTEXT_INDEX_NAME + " ON " + NonUIConstants.AUTOTEXT_TABLE_NAME + " (" + NonUIConstants.AUTOTEXT_LIST_COLUMN_NAME_ASC_OR_DESC + ")");
                         break;

                case SQLType.DROP_INDEX:  prototypeSQL = ("DROP INDEX " + NonUIConstants.AUTOTEXT_INDEX_NAME + " ON " + NonUIConstants.AUTOTEXT_TABLE_NAME);
                         break;

                case SQLType.ADD_PRIMARY_KEY: prototypeSQL = ("ALTER TABLE " + NonUIConstants.AUTOTEXT_TABLE_NAME + " ADD CONSTRAINT " + NonUIConstants.AUTOTEXT_CONSTRAINT_NAME +
                                                              " PRIMARY KEY (" + NonUIConstants.AUTOTEXT_COLUMN_NAMES + ")");
                         break;

                case SQLType.DROP_PRIMARY_KEY: prototypeSQL = ("ALTER TABLE " + NonUIConstants.AUTOTEXT_TABLE_NAME + " DROP CONSTRAINT " + NonUIConstants.AUTOTEXT_CONSTRAINT_NAME);
                         break;

            }

            return prototypeSQL;
        }

        public String GetFullyQualifiedTableName(String catalog, String schema, String tableName)
        {
            StringBuilder fqtn = new StringBuilder();

            // Example with [ and ] quoting on a source with catalogs and schemas: catalog Sales,
            // schema dbo and table Orders give [Sales].[dbo].[Orders]; an empty catalog gives
            // [dbo].[Orders], and both empty give [Orders]. The table name gets the prefix and
            // suffix even when there is no path.
            String catalogPath = GetFullyQualifiedCatalogName(catalog, schema);
            if (catalogPath.Length > 0)
                fqtn.Append (catalogPath + "." + _dbConfig.IdentifierPrefix + tableName + _dbConfig.IdentifierSuffix);
            else
                fqtn.Append(_dbConfig.IdentifierPrefix + tableName + _dbConfig.IdentifierSuffix);

            return fqtn.ToString();
        }

        public String GetFullyQualifiedCatalogName(String catalog, String schema) 
        {
            // Builds only the part before the table name. Unsupported levels are dropped and null
            // or empty parts skipped, so a source without catalogs ignores the catalog argument,
            // and one without either level returns an empty string.
            StringBuilder fqCatalogName = new StringBuilder();

            if (_dbConfig.SupportsCatalogs)
            {
                if (_dbConfig.SupportsSchemas)
                {
                    if (!String.IsNullOrEmpty(catalog))
                        fqCatalogName.Append(_dbConfig.IdentifierPrefix + catalog + _dbConfig.IdentifierSuffix);

                    if (!String.IsNullOrEmpty(schema))
                    {
                        if (fqCatalogName.Length > 0)
                            fqCatalogName.Append(".");

                        fqCatalogName.Append(_dbConfig.IdentifierPrefix + schema + _dbConfig.IdentifierSuffix);
                    }
                }
                else
                    if (!String.IsNullOrEmpty(catalog))
                        fqCatalogName.Append(_dbConfig.IdentifierPrefix + catalog + _dbConfig.IdentifierSuffix);
            }
            else //Does not support catalogs
            {
                if (_dbConfig.SupportsSchemas) 
                {
                    if (!String.IsNullOrEmpty(schema))
                        fqCatalogName.Append(_dbConfig.IdentifierPrefix + schema + _dbConfig.IdentifierSuffix);
                }
                else
                    fqCatalogName.Append("");
            }
            return fqCatalogName.ToString();
        }
       

        public virtual String GetSQLParameterMarker()
        {
            return _dbConfig.SqlParameterMarker;
        }
    
        public virtual Boolean AppendSQLParameterPosition()
        {
            return _dbConfig.AppendSQLParameterPosition;
        }

        /// <summary>
        /// Schema and database names use the same identifier quoting as tables and columns.
        /// </summary>
        public virtual String GetSchemaSeparatorPrefix()
        {
            return _dbConfig.IdentifierPrefix;
        }

        public virtual String GetSchemaSeparatorSuffix()
        {
            return _dbConfig.IdentifierSuffix;
        }

        public virtual String GetColumnNamePrefix()
        {
            return _dbConfig.IdentifierPrefix;
        }

        public virtual String GetColumnNameSuffix()
        {
            return _dbConfig.IdentifierSuffix;
        }

        protected String GetIdentityColumnName(String catalog, String schema, String tableName)
        {
            List<ListOfColumnsDOType> tableColumnsList = GetTableColumnsEx(catalog, schema, tableName);
            return GetIdentityColumnName(tableColumnsList);
        }

        /// <summary>
        /// Returns the first column flagged IsAutoIncrement, or an empty string when none is, which
        /// callers test with String.IsNullOrEmpty.
        /// </summary>
        protected String GetIdentityColumnName(List<ListOfColumnsDOType> columns)
        {
            string retColumnName= string.Empty;
              
            foreach (ListOfColumnsDOType tI in columns)
            {
                if (tI.IsAutoIncrement)
                {
                    retColumnName = tI.ColumnName;
                    break;
                }
            }
            return retColumnName;
        }

        protected Boolean HasIdentityColumn(List<ListOfColumnsDOType> columns)
        {
            string identityColumnName = string.Empty;
            identityColumnName = GetIdentityColumnName(columns);

            if (String.IsNullOrEmpty(identityColumnName))
                return false;

            return true;
        }

        private void CreateParameters(DbCommand cmd, SQLStatementType sqlStatement)
        {
            if ((sqlStatement.ParameterValues != null) && (sqlStatement.ParameterValues.Length > 0))
            {
                for (int i = 0; i < sqlStatement.ParameterValues.Length; i++)
                {
                    DbParameter param = cmd.CreateParameter();
                    param.ParameterName = _dbConfig.SqlParameterMarker;

                    if (_dbConfig.AppendSQLParameterPosition)   // For eg: :p1 or @P1
                        param.ParameterName = param.ParameterName + (i + 1);

                    // Null entries are sent as DBNull.Value, the value ADO.NET uses for SQL NULL.
                    if (sqlStatement.ParameterValues[i] != null)  //Support for NULL values
                        param.Value = sqlStatement.ParameterValues[i];
                    else
                        param.Value = DBNull.Value;

                    cmd.Parameters.Add(param);
                }
            }
        }

        //Escapes a value used inside a quoted SQL string literal
        private static String EscapeSqlLiteral(String value)
        {
            // Doubles each single quote so the value stays inside an N'...' literal; null passes
            // through unchanged.
            if (value == null)
                return null;

            return value.Replace("'", "''");
        }

        /// <summary>
        /// SQL Server keeps table comments in the MS_Description extended property. The old
        /// property is dropped first because adding one that already exists fails, and a null
        /// description leaves the table without one.
        /// </summary>
        private void SetTableDescriptionForSQLServer(String schema, String tableName, String tableDescription)
        {
            if (_dataSourceType != DataSourceEnumType.MicrosoftSqlServer)
                return;

            DropTableDescriptionForSQLServer(schema, tableName);

            if (tableDescription != null)
            {
                // Quotes are doubled inline here, the same way EscapeSqlLiteral does for the name
                // parts.
                tableDescription = tableDescription.Replace("'", "''");

                SQLStatementType sqlStatement = new SQLStatementType();
                sqlStatement.Sql = "EXEC sys.sp_addextendedproperty @name=N'MS_Description', @value=N'" + tableDescription + "' ,@level0type=N'SCHEMA', @level0name=N'" + EscapeSqlLiteral(schema) + "', @level1type=N'TABLE', @level1name=N'" + EscapeSqlLiteral(tableName) + "'";
                sqlStatement.DoNotfireEvents = true;

                ExecuteSQL(sqlStatement);
            }
        }

        /// <summary>
        /// Errors are swallowed because the property may not exist yet, and the drop procedure
        /// raises an error in that case.
        /// </summary>
        private void DropTableDescriptionForSQLServer(String schema, String tableName)
        {
            if (_dataSourceType != DataSourceEnumType.MicrosoftSqlServer)
                return;

            SQLStatementType sqlStatement = new SQLStatementType();
            sqlStatement.IsStoredProcedure = false; // Hard-coding since this implementation works only with EXEC statement
            sqlStatement.Sql = "EXEC sys.sp_dropextendedproperty @name=N'MS_Description', @level0type=N'SCHEMA', @level0name=N'" + EscapeSqlLiteral(schema) + "', @level1type=N'TABLE', @level1name=N'" + EscapeSqlLiteral(tableName) + "'";
            sqlStatement.DoNotfireEvents = true;

            try
            {
                ExecuteSQL(sqlStatement);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns an empty string on other sources, but null when SQL Server has no description
        /// for the table; otherwise it reads the first column of the first row from
        /// fn_listextendedproperty.
        /// </summary>
        private String GetTableDescriptionForSQLServer(String schema, String tableName)
        {
            if (_dataSourceType != DataSourceEnumType.MicrosoftSqlServer)
                return string.Empty;

            SQLStatementType sqlStatement = new SQLStatementType();
            String tableDescription=null;
            sqlStatement.Sql = "SELECT VALUE FROM fn_listextendedproperty(N'MS_Description', N'SCHEMA', N'" + EscapeSqlLiteral(schema) + "', N'TABLE', N'" + EscapeSqlLiteral(tableName) + "', NULL, NULL)";
            sqlStatement.DoNotfireEvents = true;

            DataTable dtResult = ExecuteSQL(sqlStatement);
            if (dtResult.Rows.Count > 0)
                tableDescription = Convert.ToString(dtResult.Rows[0][0]);

            return tableDescription;
        }

        /// <summary>
        /// Column-level counterpart of SetTableDescriptionForSQLServer: the property is addressed
        /// by schema, table and column, dropped first and added again only when columnDescription
        /// is not null.
        /// </summary>
        private void SetColumnDescriptionForSQLServer(String schema, String tableName, String columnName, String columnDescription)
        {
            if (_dataSourceType != DataSourceEnumType.MicrosoftSqlServer)
                return;

            DropColumnDescriptionForSQLServer(schema, tableName, columnName);

            if (columnDescription != null)
            {
                columnDescription = columnDescription.Replace("'", "''");

                SQLStatementType sqlStatement = new SQLStatementType();
                sqlStatement.Sql = "EXEC sys.sp_addextendedproperty @name=N'MS_Description', @value=N'" + columnDescription + "' ,@level0type=N'SCHEMA', @level0name=N'" + EscapeSqlLiteral(schema) + "', @level1type=N'TABLE', @level1name=N'" + EscapeSqlLiteral(tableName) + "', @level2type=N'COLUMN', @level2name=N'" + EscapeSqlLiteral(columnName) + "'";
                sqlStatement.DoNotfireEvents = true;

                ExecuteSQL(sqlStatement);
            }
        }

        private void DropColumnDescriptionForSQLServer(String schema, String tableName, String columnName)
        {
            if (_dataSourceType != DataSourceEnumType.MicrosoftSqlServer)
                return;

            SQLStatementType sqlStatement = new SQLStatementType();
            sqlStatement.Sql = "EXEC sys.sp_dropextendedproperty @name=N'MS_Description', @level0type=N'SCHEMA', @level0name=N'" + EscapeSqlLiteral(schema) + "', @level1type=N'TABLE', @level1name=N'" + EscapeSqlLiteral(tableName) + "', @level2type=N'COLUMN', @level2name=N'" + EscapeSqlLiteral(columnName) + "'";
            sqlStatement.DoNotfireEvents = true;

            try
            {
                ExecuteSQL(sqlStatement);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Follows the same result rules as GetTableDescriptionForSQLServer, but for one column.
        /// </summary>
        private String GetColumnDescriptionForSQLServer(String schema, String tableName, String columnName)
        {
            if (_dataSourceType != DataSourceEnumType.MicrosoftSqlServer)
                return string.Empty;

            SQLStatementType sqlStatement = new SQLStatementType();
            String columnDescription=null;
            sqlStatement.Sql = "SELECT VALUE FROM fn_listextendedproperty(N'MS_Description', N'SCHEMA', N'" + EscapeSqlLiteral(schema) + "', N'TABLE', N'" + EscapeSqlLiteral(tableName) + "', N'COLUMN', '" + EscapeSqlLiteral(columnName) + "')";
            sqlStatement.DoNotfireEvents = true;

            DataTable dtResult = ExecuteSQL(sqlStatement);
            if (dtResult.Rows.Count > 0)
                columnDescription = Convert.ToString(dtResult.Rows[0][0]);

            return columnDescription;
        }
        
        //Gets the Table Columns
        private DataTable GetTableColumnsForSQLServer(String catalog, String schema, String tableName)
        {
            if (_dataSourceType != DataSourceEnumType.MicrosoftSqlServer)
                return null;

            DataTable dtRetVal = null;
            // The connection is disposed once GetSchema has produced its table.
            using (DbConnection conn = GetConnection())
            {
                if (conn.State != ConnectionState.Open)
                    conn.Open();
                // The restrictions of the Columns collection are catalog, schema, table and
                // column, and a null entry leaves that level unfiltered, so the query returns
                // every column of the table.
                String[] restrictions = { catalog, schema, tableName, null };
                dtRetVal = conn.GetSchema("Columns", restrictions);
            }
            return dtRetVal;
        }

        //Gets the Table Columns
        private DataTable GetTableColumnsForSQLite(String catalog, String schema, String tableName)
        {
            if (_dataSourceType != DataSourceEnumType.SQLite)
                return null;

            DataTable dtRetVal = null;
            using (DbConnection conn = GetConnection())
            {
                if (conn.State != ConnectionState.Open)
                    conn.Open();

                String[] restrictions = { catalog, schema, tableName, null };
                dtRetVal = conn.GetSchema("Columns", restrictions);
            }
            return dtRetVal;
        }

        private long GetIdentityValue(SQLStatementType sqlStatement)
        {
            // Runs SELECT @@IDENTITY on the statement's own connection and transaction, which the
            // calling ExecuteSQL has left open, so the value comes from the same session as the
            // insert. Returns -1 when no row comes back.
            SQLStatementType selectStatement = new SQLStatementType();
            selectStatement.Sql = "SELECT @@IDENTITY";
            selectStatement.Connection = sqlStatement.Connection;
            selectStatement.Transaction = sqlStatement.Transaction;

            selectStatement.DoNotfireEvents = true;  //To avoid Event-recursion

            IDbCommand cmd = sqlStatement.Connection.CreateCommand();
            cmd.CommandTimeout = GetExecutionTimeOut();

            cmd.CommandText = selectStatement.Sql;
            cmd.CommandType = CommandType.Text;
            cmd.Transaction = sqlStatement.Transaction;

            // Because Connection is set, this nested ExecuteSQL neither gets nor closes a
            // connection of its own.
            DataTable dtIdentityValue = ExecuteSQL(selectStatement);

            long identityValue = -1;
            if (dtIdentityValue != null && dtIdentityValue.Rows.Count > 0)
                identityValue = Convert.ToInt64(dtIdentityValue.Rows[0][0]);

            return identityValue;
        }
        
        /// <summary>
        /// Runs after the Before event. A null Sql throws, while blank text, or parameter values on
        /// anything other than SELECT, INSERT, UPDATE or DELETE, set ErrorMessage, which makes
        /// ExecuteSQL return null.
        /// </summary>
        private void ValidateSQLStatement(SQLStatementType sqlStatement)
        {
            if (sqlStatement.Sql == null)
                throw new ArgumentException("Argument 'sqlStatement' can not be null");

            if (sqlStatement.Sql.Trim().Length == 0)
            {
                sqlStatement.ErrorMessage = "The SQL to execute must be specified";
                return;
            }

            string trimmedLowerSql = sqlStatement.Sql.Trim().ToLower();
            // Example: Sql "exec p" with one parameter value fails this check, while the same text
            // with no values passes.
            if (
                    (sqlStatement.ParameterValues != null) 
                    && (sqlStatement.ParameterValues.Length > 0)
                    && (
                            ! trimmedLowerSql.StartsWith("select")
                        &&  ! trimmedLowerSql.StartsWith("insert")
                        &&  ! trimmedLowerSql.StartsWith("update")
                        &&  ! trimmedLowerSql.StartsWith("delete")
                       )
               )
            {
                sqlStatement.ErrorMessage = "The SQL Parameters can only be specified for 'Select', 'Insert', 'Update' or 'Delete' statements";
            }
        }

        /// <summary>
        /// Runs the command as a non-query and wraps the affected-row count in a one-row table
        /// whose single Int64 column is NBR_IMPACTED.
        /// </summary>
        private SolvofenDataTable ExecuteAsNonQuery(DbCommand cmd)
        {
            int rowsImpacted = cmd.ExecuteNonQuery();

            SolvofenDataTable dtRetVal = new SolvofenDataTable();
            DataColumn column = new DataColumn("NBR_IMPACTED");
            column.Caption = "Number of rows impacted";
            column.DataType = typeof(Int64);
            dtRetVal.Columns.Add(column);

            DataRow dr = dtRetVal.NewRow();
            dr.ItemArray = new object[] { rowsImpacted };

            dtRetVal.Rows.Add(dr);
            return dtRetVal;
        }

        public String[] GetTableSegments(String fqtn)
        {
            if (String.IsNullOrEmpty(fqtn))
                return null;

            // Splits on every dot, including dots inside quoted names, and returns catalog, schema
            // and table in a three-slot array with unused levels null. Two parts mean schema.table
            // when the source has schemas, else catalog.table when it has catalogs. Three parts
            // need both. More than three, or a shape the source cannot hold, give null. Example:
            // [dbo].[Orders] on a schema source gives {null, dbo, Orders}.
            String[] tableSegments = fqtn.Split(".".ToCharArray());
            String[] tableNameWithCatalogAndSchema= new String[3];

            if (tableSegments.Length > 3)
                return null;

            if (tableSegments.Length == 1)
            {
                tableNameWithCatalogAndSchema[0] = null;
                tableNameWithCatalogAndSchema[1] = null;
                tableNameWithCatalogAndSchema[2] = RemoveSchemaPrefixAndSuffix(_dbConfig, tableSegments[0]);

                return tableNameWithCatalogAndSchema;
            }
            

            if (tableSegments.Length == 3)
            {
                if (_dbConfig.SupportsCatalogs && _dbConfig.SupportsSchemas)
                {
                    tableNameWithCatalogAndSchema[0] = RemoveSchemaPrefixAndSuffix(_dbConfig, tableSegments[0]);
                    tableNameWithCatalogAndSchema[1] = RemoveSchemaPrefixAndSuffix(_dbConfig, tableSegments[1]);
                    tableNameWithCatalogAndSchema[2] = RemoveSchemaPrefixAndSuffix(_dbConfig, tableSegments[2]);
                }
                else
                    tableNameWithCatalogAndSchema = null;

                return tableNameWithCatalogAndSchema;
            }

            if (_dbConfig.SupportsSchemas)
            {
                tableNameWithCatalogAndSchema[0] = null;
                tableNameWithCatalogAndSchema[1] = RemoveSchemaPrefixAndSuffix(_dbConfig, tableSegments[0]);
                tableNameWithCatalogAndSchema[2] = RemoveSchemaPrefixAndSuffix(_dbConfig, tableSegments[1]);
            }
            else if (_dbConfig.SupportsCatalogs)
            {
                tableNameWithCatalogAndSchema[0] = RemoveSchemaPrefixAndSuffix(_dbConfig, tableSegments[0]);
                tableNameWithCatalogAndSchema[1] = null;
                tableNameWithCatalogAndSchema[2] = RemoveSchemaPrefixAndSuffix(_dbConfig, tableSegments[1]);
            }
            else
                tableNameWithCatalogAndSchema = null;

            return tableNameWithCatalogAndSchema;
        }

        /// <summary>
        /// Strips one leading prefix and, only when that prefix was present, one trailing suffix.
        /// Example with [ and ]: [Orders] gives Orders, while Orders] stays unchanged.
        /// </summary>
        private static String RemoveSchemaPrefixAndSuffix(DbConfigType dbConfig, String inStr)
        {
            String retRtring= null;
            if (inStr.StartsWith(dbConfig.IdentifierPrefix))
                retRtring = inStr.Substring(dbConfig.IdentifierPrefix.Length);
            else
                return inStr;

            if (retRtring.EndsWith(dbConfig.IdentifierSuffix))
                retRtring = retRtring.Substring(0, retRtring.Length - dbConfig.IdentifierSuffix.Length);

            return retRtring;
        }

        /// <summary>
        /// Maps each capability to its DbConfigType flag; a value without a case returns false.
        /// </summary>
        public Boolean HasCapability(DataSourceCapability capability)
        {
            Boolean retVal = false;
            switch (capability)
            {
                case DataSourceCapability.SupportsCatalogs: retVal = _dbConfig.SupportsCatalogs;
                    break;

                case DataSourceCapability.SupportsSchemas: retVal = _dbConfig.SupportsSchemas;
                    break;

                case DataSourceCapability.SupportsForeignKeys: retVal = _dbConfig.SupportsForeignKeys;
                    break;

                case DataSourceCapability.SupportsForeignKeyColumns: retVal = _dbConfig.SupportsForeignKeyColumns;
                    break;

                case DataSourceCapability.SupportsFunctions: retVal = _dbConfig.SupportsFunctions;
                    break;

                case DataSourceCapability.SupportsIndexColumns: retVal = _dbConfig.SupportsIndexColumns;
                    break;

                case DataSourceCapability.SupportsPrimaryKeys: retVal = _dbConfig.SupportsPrimaryKeys;
                    break;

                case DataSourceCapability.SupportsUniqueKeys: retVal = _dbConfig.SupportsUniqueKeys;
                    break;

                case DataSourceCapability.SupportsStoredProcedures: retVal = _dbConfig.SupportsStoredProcedures;
                    break;

                case DataSourceCapability.SupportsProcedureParameters: retVal = _dbConfig.SupportsProcedureParameters;
                    break;

                case DataSourceCapability.SupportsSequences: retVal = _dbConfig.SupportsSequences;
                    break;

                case DataSourceCapability.SupportsSynonyms: retVal = _dbConfig.SupportsSynonyms;
                    break;

                case DataSourceCapability.SupportsTriggers: retVal = _dbConfig.SupportsTriggers;
                    break;

                case DataSourceCapability.SupportsUDFs: retVal = _dbConfig.SupportsUDFs;
                    break;

                case DataSourceCapability.SupportsUsers: retVal = _dbConfig.SupportsUsers;
                    break;

                case DataSourceCapability.SupportsViewColumns: retVal = _dbConfig.SupportsViewColumns;
                    break;

                case DataSourceCapability.TableCommentsAreSupported: retVal = _dbConfig.SupportsTableComments;
                    break;

                case DataSourceCapability.ColumnCommentsAreSupported: retVal = _dbConfig.SupportsColumnComments;
                    break;

                case DataSourceCapability.AddColumn: retVal = _dbConfig.SupportsAddingTableColumn;
                    break;

                case DataSourceCapability.EditColumn: retVal = _dbConfig.SupportsEditingTableColumn;
                    break;

                case DataSourceCapability.DeleteColumn: retVal = _dbConfig.SupportsDeletingTableColumn;
                    break;

                case DataSourceCapability.SupportsTruncateTable: retVal = _dbConfig.SupportsTruncateTable;
                    break;

                case DataSourceCapability.SupportsEditingView: retVal = _dbConfig.SupportsEditingView;
                    break;

                case DataSourceCapability.SupportsRenaminingView: retVal = _dbConfig.SupportsRenaminingView;
                    break;

                case DataSourceCapability.SupportsCreateDatabase: retVal = _dbConfig.SupportsCreateDatabase;
                    break;

                case DataSourceCapability.SupportsCreateSchema: retVal = _dbConfig.SupportsCreateSchema;
                    break;

                case DataSourceCapability.SupportsDropDatabase: retVal = _dbConfig.SupportsDropDatabase;
                    break;

                case DataSourceCapability.SupportsRenameDatabase: retVal = _dbConfig.SupportsRenameDatabase;
                    break;

                case DataSourceCapability.SupportsBackupRestoreDatabase: retVal = _dbConfig.SupportsBackupRestoreDatabase;
                    break;

                case DataSourceCapability.SupportsAttachDetachDatabase: retVal = _dbConfig.SupportsAttachDetachDatabase;
                    break;

                case DataSourceCapability.SupportsChangeDatabasePassword: retVal = _dbConfig.SupportsChangeDatabasePassword;
                    break;

                case DataSourceCapability.SupportsRepairDatabase: retVal = _dbConfig.SupportsRepairDatabase;
                    break;

                case DataSourceCapability.SupportsCompactDatabase: retVal = _dbConfig.SupportsCompactDatabase;
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Updates one row with the statement from the three-argument GetUpdateSQL and a value
        /// array laid out to match it: the row's current values in column order without the
        /// identity column, then the WHERE values from originalValues, indexed by the row table's
        /// column ordinals. Row columns must follow GetTableColumnsEx order.
        /// </summary>
        public virtual void UpdateRowInTable (String catalog , String schema, String tableName, DataRow row, Object[] originalValues)
        {
            IndexField[] primaryKeyFields = null;
            Object[] primaryKeyOriginalValues = null;
            IndexDO indxDO = GetPrimaryKeys(catalog, schema, tableName);
            if (indxDO != null)
            {
                primaryKeyFields = indxDO.GetIndexFields();
                primaryKeyOriginalValues = new Object[primaryKeyFields.Length];

                Int32 index= 0;
                foreach (IndexField pkField in primaryKeyFields)
                {
                    DataColumn col = row.Table.Columns[pkField.ColumnName];
                    primaryKeyOriginalValues[index++] = originalValues[col.Ordinal];
                }
            }

            String tableIdentityColumnName = GetIdentityColumnName(catalog, schema, tableName);
            Object tableIdentityOriginalValue = null;
            if (!String.IsNullOrEmpty(tableIdentityColumnName))
            {
                DataColumn col = row.Table.Columns[tableIdentityColumnName];
                tableIdentityOriginalValue = originalValues[col.Ordinal];
            }

            Object[] valuesForQueryUpdateStatement = null;
            Int32 arrayCount= 0;

            // The array size equals the placeholder count. Example with 4 columns: no key and no
            // identity give 8 (4 SET, 4 WHERE); identity only gives 4 (3 SET, 1 WHERE); a 1-column
            // key without identity gives 5; a 1-column key with identity gives 4.
            if (primaryKeyFields == null || primaryKeyFields.Length == 0)
            {
                if (String.IsNullOrEmpty(tableIdentityColumnName))
                    arrayCount = row.ItemArray.Length * 2;
                else
                    arrayCount = (row.ItemArray.Length);
                   
            }
            else
            {
                if (String.IsNullOrEmpty(tableIdentityColumnName))
                    arrayCount = row.ItemArray.Length + primaryKeyFields.Length;
                else
                    arrayCount = row.ItemArray.Length - 1 + primaryKeyFields.Length;
            }
            valuesForQueryUpdateStatement = new Object [arrayCount];
            
            Int32 iQueryUpdStmtCount= 0;
            // Current values fill the SET part in column order, skipping the identity column just
            // as GetUpdateSQL does.
            for (Int32 index = 0; index < row.ItemArray.Length; index++)
            {
                if (String.IsNullOrEmpty(tableIdentityColumnName))
                    valuesForQueryUpdateStatement[iQueryUpdStmtCount++] = row[index];
                else if (! row.Table.Columns[index].ColumnName.Equals(tableIdentityColumnName))
                        valuesForQueryUpdateStatement[iQueryUpdStmtCount++] = row[index];
            }

            // The WHERE values follow the same priority as the key choice in GetUpdateSQL: primary
            // key first, then the identity column, then every original value.
            if (primaryKeyOriginalValues != null)
            {
                foreach (Object pkOriginalValue in primaryKeyOriginalValues)
                    valuesForQueryUpdateStatement[iQueryUpdStmtCount++] = pkOriginalValue;

            }
            else if (!String.IsNullOrEmpty(tableIdentityColumnName))
            {
                valuesForQueryUpdateStatement[iQueryUpdStmtCount++] = tableIdentityOriginalValue;
            }
            else
                foreach(Object originalValue in originalValues)
                    valuesForQueryUpdateStatement[iQueryUpdStmtCount++] = originalValue;

            String updateSql = GetUpdateSQL(catalog, schema, tableName);
            SQLStatementType sqlStatement = new SQLStatementType(updateSql, valuesForQueryUpdateStatement);
            ExecuteSQL(sqlStatement);

            // The identity column is never in SET, so the database still holds its original value;
            // if the row's identity value differs, it is set back to match. Both values must
            // convert to Int64.
            if (!String.IsNullOrEmpty (tableIdentityColumnName))
            {
                foreach (DataColumn pkColumn in row.Table.Columns)
                {
                    if (pkColumn.ColumnName.Equals(tableIdentityColumnName))
                    {
                        if (Convert.ToInt64(row[pkColumn]) == Convert.ToInt64(tableIdentityOriginalValue))
                            break;

                        row.BeginEdit();
                        row[pkColumn] = tableIdentityOriginalValue;
                        row.EndEdit();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes one row matched on its original values, with the key chosen as for UPDATE:
        /// primary key columns, else the identity column, else every table column.
        /// DataRowVersion.Original requires a row that has original values, which Added rows lack,
        /// and GetDeleteSQL numbers its placeholders in the same order as these values.
        /// </summary>
        public virtual void DeleteRowFromTable(String catalog, String schema, String tableName, DataRow row)
        {
            String[] pkColumnsNames = null;
            Object[] pkColumnValues = null;

            IndexDO pK = GetPrimaryKeys(catalog, schema, tableName);
            if (pK != null)
            {
                IndexField[] primaryKeyFields = pK.GetIndexFields();
                pkColumnsNames = new String[primaryKeyFields.Length];
                pkColumnValues = new Object[primaryKeyFields.Length];
                Int32 index = 0;
                foreach (IndexField pkField in primaryKeyFields)
                {
                    DataColumn pkColumn = row.Table.Columns[pkField.ColumnName];
                    pkColumnsNames[index] = pkColumn.ColumnName;
                    pkColumnValues[index] = row[pkColumn.Ordinal, DataRowVersion.Original];
                    index++;
                }
            }
            else
            {
                String tableIdentityColumnName = GetIdentityColumnName(catalog, schema, tableName);
                if (!String.IsNullOrEmpty(tableIdentityColumnName))
                {
                    pkColumnsNames = new String[1];
                    pkColumnValues = new Object[1];
                    pkColumnsNames[0] = tableIdentityColumnName;

                    DataColumn pkColumn = row.Table.Columns[tableIdentityColumnName];
                    pkColumnValues[0] = row[pkColumn.Ordinal, DataRowVersion.Original];
                }
                else
                {
                    List <ListOfColumnsDOType> tableColumns = GetTableColumnsEx(catalog, schema, tableName);
                    pkColumnsNames = new String[tableColumns.Count];
                    pkColumnValues = new Object[tableColumns.Count];
                    Int32 index = 0;
                    foreach (ListOfColumnsDOType tableColumn in tableColumns)
                    {
                        DataColumn pkColumn = row.Table.Columns[tableColumn.ColumnName];
                        pkColumnsNames[index] = pkColumn.ColumnName;
                        pkColumnValues[index] = row[pkColumn.Ordinal, DataRowVersion.Original];
                        index++;
                    }
                }
            }

            String deleteSql = GetDeleteSQL(catalog, schema, tableName, pkColumnsNames);
            SQLStatementType sqlStatement = new SQLStatementType(deleteSql, pkColumnValues);
            ExecuteSQL(sqlStatement);
        }

        /// <summary>
        /// Inserts the row's values with the identity column removed, matching GetInsertSQL, which
        /// also leaves that column out; row columns must follow GetTableColumnsEx order. The
        /// identity value fetched afterwards is kept only on the local statement and is not written
        /// back into dataRow.
        /// </summary>
        public virtual void AddRowToTable(String catalog, String schema, String tableName, DataRow dataRow)
        {
            String tableIdentityColumnName = GetIdentityColumnName(catalog, schema, tableName);

            String insertSql = GetInsertSQL (catalog, schema, tableName);
            Object[] parameterValues = null;

            if (String.IsNullOrEmpty(tableIdentityColumnName))
                parameterValues = dataRow.ItemArray;
            else
            {
                parameterValues = new Object[dataRow.ItemArray.Length - 1];
                Int32 iter = 0;
                foreach (DataColumn col in dataRow.Table.Columns)
                {
                    if (!col.ColumnName.Equals(tableIdentityColumnName))
                        parameterValues[iter++] = dataRow[col];
                }
            }

            SQLStatementType sqlStatement = new SQLStatementType(insertSql, parameterValues);
            if (!String.IsNullOrEmpty(tableIdentityColumnName))
                sqlStatement.RetrieveIdentityValue = true;

            ExecuteSQL(sqlStatement);
        }
        #region Transaction specific methods

        /// <summary>
        /// Only sets the flag: GetDbConnection creates the shared connection and transaction when
        /// the first statement runs, and calling this again while already in transaction mode does
        /// nothing.
        /// </summary>
        public void StartTransaction()
        {
            if (_inTransaction)
                return;

            _inTransaction = true;
        }

        public void EndTransaction(Boolean commitTransaction = true)
        {
            // Calling this outside transaction mode does nothing.
            if (!_inTransaction)
                return;

            // The commit or rollback runs on the transaction cached by GetDbConnection. The fields
            // are reset and the shared connection closed in the finally block, so the manager
            // leaves transaction mode even when Commit or Rollback throws.
            try
            {
                // With no statement run since StartTransaction no transaction was begun.
                if (_cachedTransaction == null)
                    return;

                if (commitTransaction)
                    _cachedTransaction.Commit();
                else
                    _cachedTransaction.Rollback();
            }
            finally
            {
                _cachedTransaction = null;
                if (_cachedConnection != null)
                    _cachedConnection.Close();
                _cachedConnection = null;
                _inTransaction = false;
            }
        }

        /// <summary>
        /// Outside transaction mode this returns a new connection from GetConnection, which the
        /// caller must open and close. In transaction mode the first call creates the shared
        /// connection, opens it and begins a transaction, and later calls return that same
        /// connection; a null from GetConnection leaves the cache empty, so the next call tries
        /// again.
        /// </summary>
        private DbConnection GetDbConnection()
        {
            DbConnection retConn;
            if (!_inTransaction)  //If a batch statement calls this method StartTransaction was not called
                retConn = GetConnection();
            else
            {
                if (_cachedConnection == null)
                {
                    _cachedConnection = GetConnection();
                    if (_cachedConnection != null)
                    {
                        // GetConnection may hand back a closed connection, and a transaction can
                        // only begin on an open one.
                        if (_cachedConnection.State != ConnectionState.Open)
                            _cachedConnection.Open();
                        _cachedTransaction = _cachedConnection.BeginTransaction();
                    }
                }

                retConn = _cachedConnection;
            }
            return retConn;
        }

        #endregion //Transaction specific methods
    }
}
