/*
 * Holds connection-parameter keys and row-permission bit flags, plus a base database manager that
 * concrete managers extend by supplying identity insert, type lists, a connection string and a
 * provider factory. ExecuteQuery parses a query's parameters and asks the user for values when
 * there are any. It writes multi-value lists straight into the SQL text and passes single values
 * alongside it before running the statement. ImportData streams rows from a reader into a target
 * table in batches, learning the target columns from an empty SELECT and lining up source values
 * through a cached name-to-ordinal map. The remaining helpers build index DDL and search tables by
 * column name.
 */
using System.Collections.Generic;
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Text;
using TorlaTra.Dialogs;
using Solvofen.Shared;
using TorlaTra.DataObjects;
using System.IO;

namespace TorlaTra.Public
{
    public class SharedConstants
    {
        public const string PATH = "Path";
        public const string PWD = "Pwd";
        public const string ConnectionGuid = "CONGUID";
        public const string ConnectionTitle = "CONTITLE";
        public const string ConnectionAutoOpen = "AUTOOPEN";

        /// <summary>
        /// The flags are distinct bits meant to be combined with OR and tested with AND; for
        /// example 1 | 4 = 5 allows adding and editing but not deleting.
        /// </summary>
        public const int FLAG_ALLOW_USER_TO_ADD_ROWS = 1;
        public const int FLAG_ALLOW_USER_TO_DELETE_ROWS = 2;
        public const int FLAG_ALLOW_USER_TO_EDIT_ROWS = 4;
    }

    /// <summary>
    /// Shared behaviour for database managers. Subclasses provide the four abstract members, and
    /// ImportData relies on GetFactory and GetConnectionString for every batch insert.
    /// </summary>
    public abstract class RenneLorBaseDbManager : BaseDbManagerType
    {
        public string LastErrorMessage { get; set; }

        abstract public void SetIdentityInsertON(DbConnection conn, string tableName);

        abstract public DataTable GetDataTypes();

        abstract public string GetConnectionString();

        abstract public DbProviderFactory GetFactory();


        public RenneLorBaseDbManager(ConnectionParamsType connectionParams, DbConfigType dbConfig, LogManagerType logManager = null) : base(connectionParams, dbConfig, logManager) { }
        
        /// <summary>
        /// Returns null when parameter parsing or execution fails, after showing the message. On an
        /// execution failure the message is also stored in qd.ErrorMessage.
        /// </summary>
        public virtual SolvofenDataTable ExecuteQuery(QueryData qd)
        {
            SolvofenDataTable table = null;
            try
            {
                qd.ExtractQueryParameterNames();
                if (qd.ErrorMessage != string.Empty)
                {
                    ShowMessage.ShowError(qd.ErrorMessage);
                    return null;
                }

                //check if user needs to enter any parameter values
                if (qd.QueryParameters.Count > 0)
                {
                    //get user to enter the parameter values
                    GetQueryParametersDLG dlg = new GetQueryParametersDLG(qd);
                    bool? result = dlg.ShowDialog();
                    // A closed or cancelled dialog yields an empty table rather than null, and
                    // nothing is executed, so callers can tell a cancel from an error.
                    if (result == null || result == false)
                    {
                        table = new SolvofenDataTable();
                        return table;
                    }
                }

                //replace the parameter names with the assigned values
                List<QueryParameter> qps = qd.QueryParameters;
                // Values passed with the SQL for its remaining markers, in order. Multi-valued
                // parameters never appear here because they are inlined into the SQL text.
                List<object> assignedValues = new List<object>();
                string sqlParameterMarker = GlobalData.CurrentOwner.GetSQLParameterMarker();
                bool appendParameterPosition = GlobalData.CurrentOwner.AppendSQLParameterPosition();
                string completeSqlStatment = string.Empty;
                string paramTobeReplaced;
                
                // A non-empty RealSqlStatement is run in place of SqlStatement.
                if (qd.RealSqlStatement == null || qd.RealSqlStatement == string.Empty)
                {
                    completeSqlStatment = qd.SqlStatement;
                }
                else
                {
                    completeSqlStatment = qd.RealSqlStatement;
                }
                for (int p = 0; p < qps.Count; p++)
                {
                    QueryParameter param = qps[p];
                    // No value at all and a single null or empty value are both passed as DBNull
                    // rather than as an empty string.
                    if (param.AssignedValues.Length == 0)
                    {
                        assignedValues.Add(DBNull.Value);
                    }
                    else if (param.AssignedValues.Length == 1)
                    {
                        if (param.AssignedValues[0] == null || string.IsNullOrEmpty(param.AssignedValues[0].ToString()))
                        {
                            assignedValues.Add(DBNull.Value);
                        }
                        else
                        {
                            assignedValues.Add(param.AssignedValues[0]);
                        }
                    }
                    else if (param.AssignedValues.Length > 1)
                    {
                        // Multiple values become a comma-separated literal list. For example,
                        // numeric 1 and 2.5 give 1,2.5, and text values a'b and c give 'a''b','c';
                        // the list then replaces the parameter's marker.
                        string valuesAsStr = string.Empty;
                        for (int v = 0; v < param.AssignedValues.Length; v++)
                        {
                            if (v > 0)
                            {
                                valuesAsStr += ",";
                            }
                            if (param.Type == QueryParameterType.Numeric)
                            {
                                valuesAsStr += ToNumericLiteral(param.AssignedValues[v]);
                            }
                            else
                            {
                                valuesAsStr += "'" + EscapeQuotes(param.AssignedValues[v]) + "'";
                            }
                        }
                        paramTobeReplaced = string.Empty;
                        // With positions appended, the marker for p = 1 is the marker followed by
                        // "2". Otherwise the bare markers of the values bound so far are skipped
                        // and the next one is replaced.
                        if (appendParameterPosition)
                        {
                            paramTobeReplaced = sqlParameterMarker + (p + 1);
                        }
                        else
                        {
                            paramTobeReplaced = sqlParameterMarker;
                        }
                        // Example without positions, marker ?: take WHERE a = ? AND b IN (?),
                        // where a has one value and b has two. At p = 1 the first ? is found and
                        // skipped once because assignedValues holds a's value, and the second ? is
                        // replaced by the list.
                        int index = completeSqlStatment.IndexOf(paramTobeReplaced);
                        for (int s = 0; !appendParameterPosition && index >= 0 && s < assignedValues.Count; s++)
                        {
                            index = completeSqlStatment.IndexOf(paramTobeReplaced, index + paramTobeReplaced.Length);
                        }
                        completeSqlStatment = completeSqlStatment.Substring(0, index) + valuesAsStr + completeSqlStatment.Substring(index + paramTobeReplaced.Length);
                    }
                }
                // Start and end times bracket only the execution, not parameter entry.
                qd.StartTime = System.DateTime.Now;
                // The statement actually run, with lists inlined and the remaining values
                // attached, is kept on qd.
                qd.SQLStatementExecuted = new SQLStatementType(completeSqlStatment, assignedValues.ToArray());
                table = ExecuteSQL(qd.SQLStatementExecuted);
                qd.EndTime = DateTime.Now;
            }
            catch (Exception ex)
            {
                qd.ErrorMessage = ex.Message;
                ShowMessage.ShowError(ex.Message);
            }
            return table;
        }

        /// <summary>
        /// Doubles single quotes so a value stays inside its quoted literal; null becomes an empty
        /// string.
        /// </summary>
        private static string EscapeQuotes(object value)
        {
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// A value is written as-is when its invariant-culture text parses as a decimal (exponents
        /// allowed, e.g. 1E3). Anything else is quoted like text, so 12abc becomes '12abc'.
        /// </summary>
        private static string ToNumericLiteral(object value)
        {
            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
            decimal number;
            if (decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return text;
            }
            return "'" + EscapeQuotes(value) + "'";
        }

        /// <summary>
        /// Copies the reader's rows into the target table, buffering them in a DataTable and
        /// inserting commitSize rows at a time. Counts and elapsed time go to dbCopyStatus only
        /// when the method completes normally.
        /// </summary>
        public virtual void ImportData(string catalog, string schema, string tableName, DbDataReader reader, int commitSize, int tableCopyErrorThreshold, DbCopyStatus dbCopyStatus, ProgressDLG progressForm)
        {
            // File.CreateText recreates the error log on each call, so it holds only this table's
            // errors.
            string dirPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal)+@"\ImportErrors.log";
            StreamWriter streamWriter = null;
            try
            {
                streamWriter = File.CreateText(dirPath);
                dbCopyStatus.TableName = tableName;
                long numRead = 0, numCopied = 0, numWritten = 0, numInError = 0;
                // Only the first 10 row errors are written to the log, but every one is counted.
                long maxErrorsToBeLogged = 10, numErrorsLogged = 0;
                DateTime startTime = DateTime.Now;
                // WHERE 1 = 0 returns no rows but gives insertTable the target's column layout,
                // which GetValuesToInsert uses to order values.
                String selectSQL = "SELECT * FROM "+ GetFullyQualifiedTableName(catalog, schema, tableName)+ " WHERE 1 = 0";
                DataTable insertTable = ExecuteSelectSQL(selectSQL);
                // Filled on the first row and reused afterwards, so source ordinals are looked up
                // by name once per table.
                Dictionary<string, int> dictOfColumnNameToIndex = new Dictionary<string, int>();
                while (reader.Read())
                {
                    Utils.DoEvents();
                    numRead++;
                    try
                    {
                        object[] valuesToInsert = GetValuesToInsert(insertTable, reader, dictOfColumnNameToIndex);
                        DataRow row = insertTable.NewRow();
                        row.ItemArray = valuesToInsert;
                        insertTable.Rows.Add(row);
                        numWritten++;
                    }
                    catch (Exception ex)
                    {
                        if (numErrorsLogged < maxErrorsToBeLogged)
                        {
                            streamWriter.Write("Exception: " + ex.Message + Environment.NewLine + ex.StackTrace);
                            WriteRecordValues(reader, streamWriter);
                            numErrorsLogged++;
                        }
                        numInError++;
                        dbCopyStatus.Message = ex.Message + Environment.NewLine + "Total # of errors so far: " + numInError;
                    }
                    // Rows the batch insert does not report as inserted are added to the error
                    // count; e.g. commitSize 500 with 497 inserted adds 3. A commitSize below 1
                    // never matches once a row has been buffered, so those rows wait for the final
                    // flush.
                    if (numWritten == commitSize)
                    {
                        long numRecordsInserted = ExecuteSQLMultiple(GetFactory(), GetConnectionString(), catalog, schema, tableName, insertTable);
                        numCopied += numRecordsInserted;
                        numInError += (numWritten - numRecordsInserted);
                        numWritten = 0;
                        progressForm.DisplayStatus("# of records copied so far: " + numCopied + ", in Error: " + numInError);
                        insertTable.Rows.Clear();
                    }
                    // A threshold of 0 or less disables the limit. The count includes batch
                    // shortfalls, and rows already buffered are still flushed after the break.
                    if(tableCopyErrorThreshold > 0 && numInError >= tableCopyErrorThreshold)
                    {
                        break;
                    }
                }
                //Insert the last bits and pieces
                if (numWritten > 0)
                {
                    long numRecordsInserted = ExecuteSQLMultiple(GetFactory(), GetConnectionString(), catalog, schema, tableName, insertTable);
                    numCopied += numRecordsInserted;
                    numInError += (numWritten - numRecordsInserted);
                    progressForm.DisplayStatus("# of records copied so far: " + numCopied + ", in Error: " + numInError);
                    insertTable.Rows.Clear();
                }
                DateTime endTime = DateTime.Now;
                TimeSpan span = endTime.Subtract(startTime);
                dbCopyStatus.NumberRead = numRead;
                dbCopyStatus.NumberWritten = numCopied;
                dbCopyStatus.NumberInError = numInError;
                dbCopyStatus.TimeTaken = span;
            }
            catch(Exception exc)
            {
                // This handles failures outside the per-row handling; the dbCopyStatus counts are
                // not set in that case. The error is logged where the log file exists and always
                // goes to the caller.
                if (streamWriter == null)
                {
                    throw;
                }
                streamWriter.Write("Exception: " + exc.Message + Environment.NewLine + exc.StackTrace);
                WriteRecordValues(reader, streamWriter);
                throw;
            }
            finally
            {
                // The reader is closed here in every case, so the caller cannot keep reading from
                // it after the call.
                if (reader != null)
                {
                    reader.Close();
                }
                if (streamWriter != null)
                {
                    streamWriter.Close();
                }
            }
        }

        /// <summary>
        /// Primary keys become ALTER TABLE name ADD PRIMARY KEY (cols), using the bare table name
        /// wrapped in prefix and suffix. Other indexes become CREATE [UNIQUE] INDEX name ON
        /// qualified-table (cols). With double quotes as prefix and suffix, a non-unique index IX
        /// over A and B yields CREATE INDEX "IX" ON &lt;table&gt; ("A","B").
        /// </summary>
        public  virtual string GetCreateIndexSQL(IndexDO indexDO, Boolean supportsAscDescClause = true)
        {
            StringBuilder indexASQL = new StringBuilder();
            if (indexDO.IsPrimary)
            {
                indexASQL.Append("ALTER TABLE " + GetColumnNamePrefix() + indexDO.TableName + GetColumnNameSuffix() + " ADD PRIMARY KEY (");
            }
            else if (indexDO.IsUnique)
            {
                indexASQL.Append("CREATE UNIQUE INDEX ");
            }
            else
            {
                indexASQL.Append("CREATE INDEX ");
            }
            // The primary-key branch has already opened its column list, so only the other index
            // kinds need the name and ON clause.
            if (!indexDO.IsPrimary)
            {
                indexASQL.Append(GetColumnNamePrefix() + indexDO.IndexName + GetColumnNameSuffix() + " ON " + GetFullyQualifiedTableName(null, indexDO.Schema, indexDO.TableName) + " (");
            }
            bool firstTime = true;
            foreach(IndexField indexField in indexDO.GetIndexFields())
            {
                if(!firstTime)
                {
                    indexASQL.Append(",");
                }
                indexASQL.Append(GetColumnNamePrefix() + indexField.ColumnName + GetColumnNameSuffix());
                firstTime = false;
            }
            indexASQL.Append(")");
            return indexASQL.ToString();
        }

        /// <summary>
        /// Loads the column list from GetTableColumnsEx, then filters it case-insensitively.
        /// isExact wins over srchContaining, and with neither set the column must start with
        /// columnName. For id, exact matches ID, containing also matches CustomerId, and prefix
        /// matches IdCode.
        /// </summary>
        public virtual List<ListOfColumnsDOType> GetTablesByColumnName(string catalog, string schema, string columnName, bool srchContaining, bool isExact)
        {
            List<ListOfColumnsDOType> tables = this.GetTableColumnsEx(catalog, schema, null, columnName, false);
            List<ListOfColumnsDOType> selectedTables = new List<ListOfColumnsDOType>();
            foreach(ListOfColumnsDOType table in tables)
            {
                if(isExact)
                {
                    if (table.ColumnName.ToLower().Equals(columnName.ToLower()))
                    {
                        selectedTables.Add(table);
                    }
                }
                else if(srchContaining)
                {
                    if (table.ColumnName.ToLower().IndexOf(columnName.ToLower()) >=0)
                    {
                        selectedTables.Add(table);
                    }
                }
                else if (table.ColumnName.ToLower().StartsWith(columnName.ToLower()))
                {
                    selectedTables.Add(table);
                }
            }
            return selectedTables;
        }

        /// <summary>
        /// Binds each reader field to the command parameter at the same position, falling back to
        /// the value's string form when the assignment throws. It then runs the insert and reports
        /// one row.
        /// </summary>
        private int InsertRecord(DbDataReader reader, DbCommand cmdInsert, List<ListOfColumnsDOType> columns)
        {
            int index=0;
            for (int i = 0; i < reader.FieldCount; i++)
            {
                object value = reader.GetValue(i);
                try
                {
                    cmdInsert.Parameters[index].Value = reader.GetValue(i);
                }
                catch(Exception)
                {
                    cmdInsert.Parameters[index].Value = value.ToString();
                }
                index++;
            }
            cmdInsert.ExecuteNonQuery();
            return 1;
        }

        /// <summary>
        /// Builds one row in insertTable's column order, and target columns the reader lacks stay
        /// null. Example: target (ID, NAME, NOTE) and source (NAME, ID) give [reader[1], reader[0],
        /// null].
        /// </summary>
        private object[] GetValuesToInsert(DataTable dataTable, DbDataReader reader, Dictionary<String, int> dictOfColumnNameToIndex)
        {
            bool firstTime = false;
            // If no column matched on an earlier call, the map is still empty, so the GetOrdinal
            // lookup runs again for this row.
            if (dictOfColumnNameToIndex == null || dictOfColumnNameToIndex.Count == 0)
            {
                firstTime = true;
            }
            object[] valuesToInsert = new object[dataTable.Columns.Count];
            for (int i = 0; i < dataTable.Columns.Count; i++)
            {
                int sourceColumnIndex = -1;
                string columnName = dataTable.Columns[i].ColumnName;
                if (firstTime)
                {
                    try
                    {
                        sourceColumnIndex = reader.GetOrdinal(columnName);
                        dictOfColumnNameToIndex.Add(columnName, sourceColumnIndex);
                    }
                    catch (Exception)
                    {
                        sourceColumnIndex = -1;
                    }
                }
                else
                {
                    try
                    {
                        sourceColumnIndex = dictOfColumnNameToIndex[columnName];
                    }
                    catch (Exception)
                    {
                        sourceColumnIndex = -1;
                    }
                    
                }
                if (sourceColumnIndex >= 0)
                {
                    valuesToInsert[i] = reader[sourceColumnIndex];
                }
            }
            return valuesToInsert;
        }

        /// <summary>
        /// Writes each field of the current record in single quotes, separated by a comma and line
        /// breaks.
        /// </summary>
        private void WriteRecordValues(DbDataReader reader, StreamWriter sw)
        {
            try
            {
                sw.WriteLine(Environment.NewLine + "Record Values are: ");
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    if (i > 0)
                    {
                        sw.WriteLine(", " + Environment.NewLine);
                    }
                    sw.Write("'" + reader[i] + "'");
                }
                sw.WriteLine();
            }
            catch (Exception)
            {
                //Ignored. Avoiding double exception
            }
        }

        /// <summary>
        /// Every manager uses the one application-wide timeout from GlobalData rather than a
        /// per-connection value.
        /// </summary>
        public override int GetExecutionTimeOut()
        {
            return GlobalData.ExecutionTimeOut;
        }
    }
}
