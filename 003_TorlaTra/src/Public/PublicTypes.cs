using System;
using System.Collections.Generic;

namespace TorlaTra.Public
{
    /// <summary>
    /// Kind of a message shown by BaseDialog.ShowMessage.
    /// </summary>
    public enum MessageType
    {
        Info,
        Success,
        Error,
    }

    /// <summary>
    /// One &lt;&lt;$name, title, type, ...&gt;&gt; placeholder of a query (see QueryData). Without a
    /// type field it is a string.
    /// </summary>
    internal class QueryParameter
    {
        internal string Name { get; set; }
        internal string Title { get; set; }
        internal QueryParameterType Type { get; set; }
        internal int MinValues { get; set; }
        internal int MaxValues { get; set; }
        internal List<NameValuePair> DomainValues { get; set; }
        internal string TableName { get; set; }
        internal string ValueColumnName { get; set; }
        internal string[] DisplayColumnNames { get; set; }
        internal object[] AssignedValues { get; set; }

        internal QueryParameter()
        {
            Type = QueryParameterType.String;
            DomainValues = new List<NameValuePair>();
        }

        /// <summary>
        /// 'b'/'bool'/'boolean', 'd'/'date'/'datetime', 's'/'string', 'n'/'numeric'/'number' in
        /// any letter case; anything else is Invalid.
        /// </summary>
        internal static QueryParameterType QueryType(string type)
        {
            switch (type.ToLower())
            {
                case "b":
                case "bool":
                case "boolean":
                    return QueryParameterType.Boolean;
                case "d":
                case "date":
                case "datetime":
                    return QueryParameterType.Date;
                case "s":
                case "string":
                    return QueryParameterType.String;
                case "n":
                case "numeric":
                case "number":
                    return QueryParameterType.Numeric;
                default:
                    return QueryParameterType.Invalid;
            }
        }
    }

    /// <summary>
    /// Outcome of copying one table (Dms and ImportData). Each public property becomes a column of
    /// the copy log, in this order.
    /// </summary>
    public class DbCopyStatus
    {
        public string TableName { get; set; }
        public long NumberRead { get; set; }
        public long NumberWritten { get; set; }
        public long NumberInError { get; set; }
        public TimeSpan TimeTaken { get; set; }
        public string CreateTableSQL { get; set; }
        public string Message { get; set; }
    }
}
