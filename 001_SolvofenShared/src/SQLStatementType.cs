/*
 * Carries one SQL statement through execution on a single mutable object. The caller fills the
 * inputs: SQL text, positional parameter values, an optional connection and transaction, limits
 * and flags. The executor writes the error message, returned rows, timing, affected count and
 * identity value back onto the same object. The two event argument types hand that same object to
 * handlers before and after execution.
 */
using System;
using System.Data.Common;

namespace Solvofen.Shared
{
    /// <summary>
    /// One SQL statement to execute, with its parameter values, and what its execution returned.
    /// </summary>
    public class SQLStatementType
    {
        public SQLStatementType()
        {
            // Both start at -1 rather than 0, and the other constructors chain to this one, so
            // every instance starts that way; MaxRecordsToFetch and IdentityValue start at 0.
            CommandTimeOut = -1;
            SessionId = -1;
        }

        public SQLStatementType(String sql) : this()
        {
            Sql = sql;
        }

        public SQLStatementType(String sql, Object[] parameterValues) : this(sql)
        {
            ParameterValues = parameterValues;
        }

        public String Sql { get; set; }
        public Object[] ParameterValues { get; set; }
        public DbConnection Connection { get; set; }
        public DbTransaction Transaction { get; set; }
        public Int32 CommandTimeOut { get; set; }
        public Boolean IsStoredProcedure { get; set; }
        public Int64 MaxRecordsToFetch { get; set; }
        public Boolean RetrieveIdentityValue { get; set; }
        public Boolean DoNotfireEvents { get; set; }
        public Int64 SessionId { get; set; }

        public String ErrorMessage { get; set; }
        public SolvofenDataTable DataTableReturned { get; set; }
        public TimeSpan ExecutionTimeInMS { get; set; }
        public Int64 RecordsImpacted { get; set; }
        public Int64 IdentityValue { get; set; }
    }

    public class BeforeSQLExecutionEventArgsType : EventArgs
    {
        public BeforeSQLExecutionEventArgsType(SQLStatementType sqlStatement)
        {
            SQLStatement = sqlStatement;
        }

        public SQLStatementType SQLStatement { get; private set; }
    }

    public class AfterSQLExecutionEventArgsType : EventArgs
    {
        public AfterSQLExecutionEventArgsType(SQLStatementType sqlStatement)
        {
            SQLStatement = sqlStatement;
        }

        public SQLStatementType SQLStatement { get; private set; }
    }
}
