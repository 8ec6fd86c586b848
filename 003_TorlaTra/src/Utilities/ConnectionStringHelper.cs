/*
 * Turns semicolon-separated field lists into connection strings for Access files (.xls/.xlsx
 * workbooks included), SQL Server, MySQL, Oracle and SQLite. Each static method splits its input
 * on ';', dropping empty pieces, and takes values by case-insensitive key prefix. Where the target
 * has a server or port, it fills a default for a missing one, then concatenates that provider's
 * keywords. The methods share no state and don't depend on each other; each calls Split on its
 * argument directly, so a null argument throws NullReferenceException.
 */
using System;

namespace TorlaTra.Utilities
{
    class ConnectionStringHelper
    {
        /// <summary>
        /// Reads the Path and Pwd tokens and returns an OLE DB string naming that file; for
        /// example, "Path=data.mdb;Pwd=abc" gives "Provider=Microsoft.Jet.OLEDB.4.0;Data
        /// Source=data.mdb;Jet OLEDB:Database Password=abc;".
        /// </summary>
        internal static string GetConnectionStringForAccess(string connectionFields)
        {
            string dataSource = string.Empty;
            string dbPassword = string.Empty;

            // Substring skips the key plus exactly one separator character, so the value starts
            // right after "Path=". A token that is only the key, such as "Pwd", throws
            // ArgumentOutOfRangeException, and when a key repeats, the last token wins.
            foreach (string token in connectionFields.Split(new string[] { ";"}, StringSplitOptions.RemoveEmptyEntries))
            {
                if (token.StartsWith("Path", StringComparison.CurrentCultureIgnoreCase))
                    dataSource = token.Substring("Path".Length + 1);
                else if (token.StartsWith("Pwd", StringComparison.CurrentCultureIgnoreCase))
                    dbPassword = token.Substring("Pwd".Length + 1);
            }

            if (dataSource == null)
                return null;

            string connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;";
            connectionString += "Data Source=" + dataSource.Trim() + ";";
            // The extension test uses the untrimmed path and is case-sensitive, so "Book.XLS", or
            // a path with trailing spaces, gets no Excel properties.
            if (dataSource.EndsWith(".xls") || dataSource.EndsWith(".xlsx"))
                connectionString += "Extended Properties=Excel 8.0;";

            // The password keyword is added only when a non-empty Pwd value was parsed.
            if (dbPassword != null && dbPassword.Length > 0)
                connectionString += "Jet OLEDB:Database Password=" + dbPassword + ";";

            return connectionString;
        }

        /// <summary>
        /// For example,
        /// "Server=db1;Instance=SQLEXPRESS;IsWindowsAuthentication=true;InitialCatalog=Sales"
        /// becomes "Data Source=db1\SQLEXPRESS;Initial Catalog=Sales;Integrated Security=True;".
        /// </summary>
        internal static string GetConnectionStringForSQLServer(string connectionFields)
        {
            string serverName = string.Empty;
            string instanceName = string.Empty;
            bool isWindows = false;
            string username = string.Empty;
            string password = string.Empty;
            string dbName = string.Empty;

            // Parsing works as in the Access builder, and a token goes to the first key it starts
            // with; none of these keys is a prefix of another. bool.Parse accepts only true or
            // false, ignoring case and surrounding spaces, so any other value throws
            // FormatException out of this method.
            foreach (string token in connectionFields.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (token.StartsWith("Server", StringComparison.CurrentCultureIgnoreCase))
                    serverName = token.Substring("Server".Length + 1);
                else if (token.StartsWith("Instance", StringComparison.CurrentCultureIgnoreCase))
                    instanceName = token.Substring("Instance".Length + 1);
                else if (token.StartsWith("IsWindowsAuthentication", StringComparison.CurrentCultureIgnoreCase))
                    isWindows = bool.Parse(token.Substring("IsWindowsAuthentication".Length + 1));
                else if (token.StartsWith("UserId", StringComparison.CurrentCultureIgnoreCase))
                    username = token.Substring("UserId".Length + 1);
                else if (token.StartsWith("Pwd", StringComparison.CurrentCultureIgnoreCase))
                    password = token.Substring("Pwd".Length + 1);
                else if (token.StartsWith("InitialCatalog", StringComparison.CurrentCultureIgnoreCase))
                    dbName = token.Substring("InitialCatalog".Length + 1);
            }

            if (serverName == null || serverName.Trim().Length == 0)
                serverName = "(local)"; //Default to the local server

            string connectionString = "Data Source=" + serverName;

            if (instanceName != null && instanceName.Trim().Length > 0)
                connectionString += "\\" + instanceName;

            connectionString += ";";

            if (dbName != null && dbName.Trim().Length > 0)
                connectionString += "Initial Catalog=" + dbName + ";";

            // With Windows authentication no user or password is written; otherwise both are
            // written even when empty, giving "User Id=;Password=;".
            if (isWindows)
                connectionString += "Integrated Security=True;";
            else
                connectionString += "User Id=" + username + ";";

            if (!isWindows)
                connectionString += "Password=" + password + ";";

            return connectionString;
        }

        /// <summary>
        /// Unlike the SQL Server builder, database, user id and Password are always written, even
        /// when empty; for example, "Server=h1;UserId=app" gives
        /// "Server=h1;Port=3306;database=;user id=app;Password=;".
        /// </summary>
        internal static string GetConnectionStringForMySQL(string connectionFields)
        {
            string serverName = string.Empty;
            string portNumber = string.Empty;
            string username = string.Empty;
            string password = string.Empty;
            string dbName = string.Empty;

            foreach (string token in connectionFields.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (token.StartsWith("Server", StringComparison.CurrentCultureIgnoreCase))
                    serverName = token.Substring("Server".Length + 1);
                else if (token.StartsWith("Port", StringComparison.CurrentCultureIgnoreCase))
                    portNumber = token.Substring("Port".Length + 1);
                else if (token.StartsWith("UserId", StringComparison.CurrentCultureIgnoreCase))
                    username = token.Substring("UserId".Length + 1);
                else if (token.StartsWith("Pwd", StringComparison.CurrentCultureIgnoreCase))
                    password = token.Substring("Pwd".Length + 1);
                else if (token.StartsWith("InitialCatalog", StringComparison.CurrentCultureIgnoreCase))
                    dbName = token.Substring("InitialCatalog".Length + 1);
            }

            // The server and port are trimmed only for this blank check; non-blank values go into
            // the string as parsed.
            if (serverName == null || serverName.Trim().Length == 0)
                serverName = "localhost";

            if (portNumber == null || portNumber.Trim().Length == 0)
                portNumber = "3306";

            string connectionString = "Server=" + serverName + ";";
            connectionString += "Port=" + portNumber + ";";
            connectionString += "database=" + dbName + ";";
            connectionString += "user id=" + username + ";";
            connectionString += "Password=" + password + ";";

            return connectionString;
        }

        /// <summary>
        /// Builds an inline TNS descriptor rather than a named alias; for example,
        /// "Server=ora1;Instance=ORCL;UserId=u;Pwd=p;DBA Privilege=normal" gives HOST=ora1,
        /// PORT=1521 and SERVICE_NAME=ORCL, then "User Id=u;Password=p;" with no privilege entry.
        /// </summary>
        internal static string GetConnectionStringForOracle(string connectionFields)
        {
            string serverName = string.Empty;
            string portNumber = string.Empty;
            string instanceName = string.Empty;
            bool isWindowsAuthentication = false;
            string dbaPrivilege = string.Empty;
            string username = string.Empty;
            string password = string.Empty;

            // The "DBA Privilege" key contains a space and must match that way, so its token reads
            // "DBA Privilege=SYSDBA".
            foreach (string token in connectionFields.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (token.StartsWith("Server", StringComparison.CurrentCultureIgnoreCase))
                    serverName = token.Substring("Server".Length + 1);
                else if (token.StartsWith("Instance", StringComparison.CurrentCultureIgnoreCase))
                    instanceName = token.Substring("Instance".Length + 1);
                else if (token.StartsWith("Port", StringComparison.CurrentCultureIgnoreCase))
                    portNumber = token.Substring("Port".Length + 1);
                else if (token.StartsWith("IsWindowsAuthentication", StringComparison.CurrentCultureIgnoreCase))
                    isWindowsAuthentication = bool.Parse(token.Substring("IsWindowsAuthentication".Length + 1));
                else if (token.StartsWith("UserId", StringComparison.CurrentCultureIgnoreCase))
                    username = token.Substring("UserId".Length + 1);
                else if (token.StartsWith("Pwd", StringComparison.CurrentCultureIgnoreCase))
                    password = token.Substring("Pwd".Length + 1);
                else if (token.StartsWith("DBA Privilege", StringComparison.CurrentCultureIgnoreCase))
                    dbaPrivilege = token.Substring("DBA Privilege".Length + 1);
            }

            if (serverName == null || serverName.Trim().Length == 0)
                serverName = "localhost";

            // A missing port falls back to 1521, and a missing instance leaves SERVICE_NAME empty.
            if (portNumber == null || portNumber.Trim().Length == 0)
                portNumber = "1521";

            string connectionString = "";

            // With Windows authentication, the user, password and DBA privilege tokens are parsed
            // but not written.
            if (isWindowsAuthentication)
                connectionString = "Data Source=" + 
                    "(DESCRIPTION=" +
                        "(ADDRESS=" +
                            "(PROTOCOL=TCP)" +
                            "(HOST=" + serverName + ")" +
                            "(PORT=" + portNumber + ")" +
                        ")" +
                        "(CONNECT_DATA=" +
                            "(SERVICE_NAME=" + instanceName + ")" +
                        ")" +
                    ");" +
                    "Integrated Security = yes;";
            else
            {
                connectionString = "Data Source=" + 
                    "(DESCRIPTION=" +
                        "(ADDRESS=" +
                            "(PROTOCOL=TCP)" +
                            "(HOST=" + serverName + ")" +
                            "(PORT=" + portNumber + ")" +
                        ")" +
                        "(CONNECT_DATA=" +
                            "(SERVICE_NAME=" + instanceName + ")" +
                        ")" +
                    ");" +
                    "User Id=" + username + ";" +
                    "Password=" + password + ";";
                // Any privilege other than "normal" (ignoring case) is appended; for example,
                // "SYSDBA" adds "DBA Privilege=SYSDBA;".
                if (!dbaPrivilege.Equals("normal", StringComparison.CurrentCultureIgnoreCase))
                    connectionString += "DBA Privilege=" + dbaPrivilege + ";";
            }

            return connectionString;
        }

        /// <summary>
        /// Reads the Data Source and Password tokens. There is no default data source, so a missing
        /// one yields "Data Source=;", and the password is appended only when non-empty.
        /// </summary>
        internal static string GetConnectionStringForSQLite(string connectionFields)
        {
            string dataSource = string.Empty;
            string password = string.Empty;

            // The "Data Source" key contains a space; for example, "Data
            // Source=app.db;Password=pw" gives "Data Source=app.db;Password=pw;".
            foreach (string token in connectionFields.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (token.StartsWith("Data Source", StringComparison.CurrentCultureIgnoreCase))
                    dataSource = token.Substring("Data Source".Length + 1);
                else if (token.StartsWith("Password", StringComparison.CurrentCultureIgnoreCase))
                    password = token.Substring("Password".Length + 1);
            }

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("Data Source=" + dataSource + ";");
            if (!string.IsNullOrEmpty(password))
                sb.Append("Password=" + password + ";");

            return sb.ToString();
        }
    }
}
