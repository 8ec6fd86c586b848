/*
 * Parses parameter placeholders written as <<$...>> in a SQL statement and builds the statement
 * actually sent to the database. ExtractQueryParameterNames finds each placeholder and passes its
 * inner text to CreateQueryParameter. That method splits the text on commas into name, title and
 * type, followed by either a Table[...] spec or min/max counts and options. Any failed rule writes
 * ErrorMessage and stops the scan, and the caller then empties QueryParameters. Otherwise every
 * placeholder is replaced in RealSqlStatement by the current owner's parameter marker, optionally
 * followed by its position.
 */
using System;
using System.Collections.Generic;
using TorlaTra.DataObjects;

namespace TorlaTra.Public
{
    public class QueryData
    {
        /// <summary>
        /// A placeholder reads &lt;&lt;$name[,title[,type[,...]]]&gt;&gt;; these two strings bound
        /// it.
        /// </summary>
        private const string QueryParameterStartString = "<<$";
        private const string QueryParameterEndString = ">>";
        private const string COMMA = ",";

        internal string ConnectionGuid { get; set; }
        internal string Catalog { get; set; }
        internal string Schema { get; set; }
        internal string QueryGuid { get; set; }
        internal string Title { get; set; }
        internal string Description { get; set; }
        internal string SqlStatement { get; set; }
        internal string RealSqlStatement { get; set; }
        internal Solvofen.Shared.SQLStatementType SQLStatementExecuted { get; set; }
        internal List<QueryParameter> QueryParameters { get; set; }
        internal string ErrorMessage { get; set; }
        internal Int64 RecordsImpacted { get; set; }
        internal DateTime StartTime { get; set; }
        internal DateTime EndTime { get; set; }

        private List<String> paramNames = new List<string>();

        /// <summary>
        /// QueryParameters starts empty so that ExtractQueryParameterNames can call Clear on it
        /// directly.
        /// </summary>
        internal QueryData()
        {
            this.QueryParameters = new List<Public.QueryParameter>();
        }

        /// <summary>
        /// SqlStatement must be set first; sqlText is used without a null check, so a null
        /// statement throws a NullReferenceException.
        /// </summary>
        internal void ExtractQueryParameterNames()
        {
            // Results are reset so that a second parse does not keep parameters or output from the
            // previous one.
            QueryParameters.Clear();
            RealSqlStatement = string.Empty;
            
            ErrorMessage = string.Empty;
            string sqlText = this.SqlStatement;
            int start = 0;
            // Tracks lower-cased names already accepted, so a repeated parameter is validated only
            // once. Each occurrence still gets its own entry in QueryParameters, because
            // CreateQueryParameter adds the entry before this check runs.
            IDictionary<string, string> paramName = new Dictionary<string, string>();
            while (true)
            {
                start = sqlText.IndexOf(QueryParameterStartString, start);
                if (start < 0)
                    break;

                // An opening <<$ with no later >> ends the scan without setting an error.
                int end = sqlText.IndexOf(QueryParameterEndString, start);
                if (end < 0)
                    break;
 
                // This works out to end - start - 3, the length of the text between the
                // delimiters. For "<<$ab>>" at 0, end is 5 and length is 2, giving "ab". For
                // "<<$>>", length is 0 and an error is raised.
                int length = (end - start + 1) - (QueryParameterStartString.Length + 1);
                if(length <= 0)
                {
                    this.ErrorMessage = "Missing Parameter Name";
                    break;
                }
                else
                {
                    string paramInfo = sqlText.Substring(start + QueryParameterStartString.Length, length).Trim();
                    QueryParameter queryParameter = CreateQueryParameter(paramInfo);
                    // Null means CreateQueryParameter has already written ErrorMessage.
                    if (queryParameter == null)
                        break;
                    
                    // Names compare case-insensitively, so <<$Id>> and <<$id>> are treated as the
                    // same parameter.
                    if (!paramName.ContainsKey(queryParameter.Name.ToLower()))
                    {
                        bool validQueryParameterNameInfo = CheckQueryParameterNameForValidity(queryParameter.Name);
                        if (!validQueryParameterNameInfo)
                            break;

                        bool validQueryParameterTitleInfo = CheckQueryParameterTitleForValidity(queryParameter.Title);
                        if (!validQueryParameterTitleInfo)
                            break;
                        
                        // The checks run in order (name, title, then type), so the first rule that
                        // fails decides the message.
                        if (queryParameter.Type == QueryParameterType.Invalid)
                        {
                            this.ErrorMessage = "Parameter data type can be one of 'b', 'd', 's', 'n' (or 'bool'/'boolean', " +
                                "'date'/'datetime', 'string', 'numeric'/'number' respectively)";
                            break;
                        }
                        else
                            paramName.Add(queryParameter.Name.ToLower(), null);
                    }
                        
                    // The next search resumes just past this placeholder's closing text.
                    start = end + 1;
                }
            }

            // On any error, no partial parameter list is left behind, and RealSqlStatement stays
            // empty.
            if (this.ErrorMessage != null && this.ErrorMessage.Length > 0)
            {
                this.QueryParameters.Clear();
                return;
            }

            string qparm = GlobalData.CurrentOwner.GetSQLParameterMarker();

            bool isQparmAppend = GlobalData.CurrentOwner.AppendSQLParameterPosition();
            RealSqlStatement = this.SqlStatement;
            int i = 0;
            // Each pass rewrites the first remaining placeholder, so the search always restarts at
            // index 0. The counter i numbers placeholders from 1 in order of appearance, and
            // repeated names get separate positions. With marker M and appending on, "a=<<$x>> and
            // b=<<$x>>" becomes "a=M1 and b=M2".
            while (true)
            {
                i++;

                start = this.RealSqlStatement.IndexOf(QueryParameterStartString);
                if (start < 0)
                    break;

                int end = this.RealSqlStatement.IndexOf(QueryParameterEndString, start);
                if (end < 0)
                    break;

                if (isQparmAppend)
                    RealSqlStatement = RealSqlStatement.Substring(0, start) + qparm + i + RealSqlStatement.Substring(end + QueryParameterEndString.Length);
                else
                    RealSqlStatement = RealSqlStatement.Substring(0, start) + qparm + RealSqlStatement.Substring(end + QueryParameterEndString.Length);
            }
        }

        /// <summary>
        /// The fields are name, title and type, then either "table[...]" or MinValues, MaxValues
        /// and options. For example, "st,State,s,1,0,CA|California,NY" gives name st, title State,
        /// Min 1, Max 0, and two options.
        /// </summary>
        private QueryParameter CreateQueryParameter(string paramData)
        {
            int i = 0;
            QueryParameter queryParameter = new Public.QueryParameter();
            // The entry is added before validation; on failure the caller clears the whole list.
            QueryParameters.Add(queryParameter);
            // The text is split on every comma, so no field (title, option or table spec) can
            // contain a comma.
            string[] qparam = paramData.Split(COMMA.ToCharArray());
            
            queryParameter.Name = qparam[i].Trim();
            i++;

            // With only a name, the title copies the name and Type keeps whatever QueryParameter
            // sets by default.
            if (qparam.Length == 1)
            {
                queryParameter.Title = queryParameter.Name;
                return queryParameter;
            }

            queryParameter.Title = qparam[i].Trim();
            i++;
            if (qparam.Length == 2)
                return queryParameter;

            queryParameter.Type = QueryParameter.QueryType(qparam[i].Trim());
            i++;
            if (qparam.Length == 3)
                return queryParameter;

            // The keyword is matched case-insensitively. At this point i is 3, so qparam[3] below
            // is the same field, and any later comma fields are ignored.
            if (qparam[i].Trim().ToLower().StartsWith("table"))
            {
                string tableSpecs = qparam[3].Trim().Substring("table".Length).Trim();
                if(!tableSpecs.StartsWith("["))
                {
                    this.ErrorMessage = "The 'Table' keyword must be followed by '['";
                    return null;
                }

                // The square brackets are stripped so that only the pipe-separated spec passes on
                // to the next step.
                tableSpecs = tableSpecs.Substring(1).Trim();
                if (!tableSpecs.EndsWith("]"))
                {
                    this.ErrorMessage = "The 'Table' keyword must end with ']'";
                    return null;
                }

                tableSpecs = tableSpecs.Substring(0, tableSpecs.Length - 1).Trim();
                if(!SetParameterDetailsFromTableFragment(queryParameter, tableSpecs))
                {
                    return null;
                }

                return queryParameter;
            }


            try
            {
                queryParameter.MinValues = Convert.ToInt32(qparam[i]);
            }
            catch (System.Exception)
            {
                this.ErrorMessage = "MinValue must be numeric and >= 1";
                return null;
            }

            i++;

            // With exactly four fields, qparam[i] is past the end of the array. The resulting
            // exception is caught here and reported as the MaxValue message.
            try
            {
                queryParameter.MaxValues = Convert.ToInt32(qparam[i]);
                // A MaxValues of 0 skips the comparison, so Min 3 with Max 0 passes, while Min 3
                // with Max 2 fails.
                if(queryParameter.MaxValues > 0 && queryParameter.MinValues > queryParameter.MaxValues)
                {
                    this.ErrorMessage = "MinValue can not be more than MaxValue";
                    return null;
                }
            }
            catch (System.Exception)
            {
                this.ErrorMessage = "MaxValue must be numeric and >= 0";
                return null;
            }

            i++;
            // Every remaining field becomes one domain option.
            for (; i < qparam.Length; i++)
            {
                CreateOptionFromOptionFragment(queryParameter, qparam[i].Trim());
            }

            return queryParameter;
        }

        /// <summary>
        /// The spec reads min|max|table|valueColumn[|displayColumn...]. For example,
        /// "1|5|States|code|name|abbr" gives Min 1, Max 5, table States, value column code, and
        /// display columns name and abbr.
        /// </summary>
        private bool SetParameterDetailsFromTableFragment(QueryParameter queryParameter, string tableSpecs)
        {
            string[] tableSpec = tableSpecs.Split("|".ToCharArray());
            if(tableSpec == null || tableSpec.Length < 4)
            {
                this.ErrorMessage = "The 'Table' specification must include at a minimum, the minValue, the maxValue, the table name and the value column name";
                return false;
            }

            try
            {
                queryParameter.MinValues = Convert.ToInt32(tableSpec[0].Trim());
                if (queryParameter.MinValues < 1)
                {
                    this.ErrorMessage = "The Minimum Value parameter in the 'Table' specification must be 1 or greater";
                    return false;
                }
            }
            catch 
            {
                this.ErrorMessage = "The Minimum Value parameter in the 'Table' specification must be a integer number";
                return false;
            }

            try
            {
                queryParameter.MaxValues = Convert.ToInt32(tableSpec[1].Trim());
                if (queryParameter.MaxValues < 0)
                {
                    this.ErrorMessage = "The Maximum Value parameter in the 'Table' specification must be 0 or greater";
                    return false;
                }

                if (queryParameter.MaxValues > 0 && queryParameter.MinValues > queryParameter.MaxValues)
                {
                    this.ErrorMessage = "The Minimum Value parameter in the 'Table' specification can not be more than the Maximum Value";
                    return false;
                }
            }
            catch
            {
                this.ErrorMessage = "The Maximum Value parameter in the 'Table' specification must be a integer number";
                return false;
            }

            queryParameter.TableName = tableSpec[2].Trim();
            queryParameter.ValueColumnName = tableSpec[3].Trim();

            // When no display columns are given, this is an empty array rather than null.
            queryParameter.DisplayColumnNames = new string[0];
            if (tableSpec.Length > 4)
            {
                queryParameter.DisplayColumnNames = new string[tableSpec.Length - 4];
                for (int i = 4; i < tableSpec.Length; i++)
                {
                    queryParameter.DisplayColumnNames[i - 4] = tableSpec[i].Trim();
                }
            }
            return true;
        }

        /// <summary>
        /// "CA|California" gives Name CA and Value California. Text after the first pipe, including
        /// any further pipes, becomes the value. Without a pipe, Name and Value are both the whole
        /// fragment.
        /// </summary>
        private void CreateOptionFromOptionFragment(QueryParameter queryParameter, string domainString)
        {
            NameValuePair nameValue = new NameValuePair();
            queryParameter.DomainValues.Add(nameValue);
            int index = domainString.IndexOf("|");
            if (index >= 0)
            {
                nameValue.Name = domainString.Substring(0, index).Trim();
                try
                {
                    nameValue.Value = domainString.Substring(index + 1).Trim();
                }
                catch (System.Exception)
                {
                    nameValue.Value = string.Empty;
                }
            }
            else
            {
                nameValue.Value = domainString;
                nameValue.Name = Convert.ToString(nameValue.Value);
            }
        }

        /// <summary>
        /// After lower-casing, the first character must be a to z, and the rest may be a to z, 0 to
        /// 9 or underscore. For example, "my_id2" passes, "2nd" fails on the first character,
        /// "my-id" fails on '-', and an empty name gets the alpha message.
        /// </summary>
        private bool CheckQueryParameterNameForValidity(string paramName)
        {
            char[] nameChars = paramName.ToLower().ToCharArray();
            if (nameChars.Length == 0 || nameChars[0] < 'a' || nameChars[0] > 'z')
            {
                this.ErrorMessage = "Parameter name must start with an Alpha character";
                return false;
            }
            else
            {
                bool retVal = true;
                for (int i = 0; i < nameChars.Length; i++)
                {
                    if (nameChars[i] < 'a' || nameChars[i] > 'z')
                    {
                        if (nameChars[i] < '0' || nameChars[i] > '9')
                        {
                            if (nameChars[i] != '_')
                            {
                                this.ErrorMessage = "Parameter name can contain alpha, numeric and/or underscore (_) characters only";
                                retVal = false;
                                break;
                            }
                        }
                    }
                }

                return retVal;
            }
        }

        private bool CheckQueryParameterTitleForValidity(string paramTitle)
        {
            // Lower-casing does not affect the comma search; the first comma found ends the check.
            char[] titleChars = paramTitle.ToLower().ToCharArray();
            bool returnValue = true;

            for (int i = 0; i < titleChars.Length; i++)
            {
                if(titleChars[i] == ',')
                {
                    this.ErrorMessage = "Parameter title can not contain a comma character";
                    returnValue = false;
                    break;
                }
            }

            return returnValue;
        }
    }
}
