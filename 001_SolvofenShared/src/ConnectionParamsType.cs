/*
 * Holds the settings for connecting to one data source as a plain property bag. The data source
 * type is fixed by the constructor and cannot be changed afterwards. Every other value, from the
 * connection strings to the server, login and file path fields, is set and read freely with no
 * checks.
 */
using System;

namespace Solvofen.Shared
{
    /// <summary>
    /// What a data source needs to connect: its type, the connection string and the values it is built from.
    /// </summary>
    public class ConnectionParamsType
    {
        private DataSourceEnumType _dataSourceType;

        public ConnectionParamsType(DataSourceEnumType dataSourceType)
        {
            // Stored once here; DataSourceType has no setter, so another type needs a new
            // instance.
            _dataSourceType = dataSourceType;
        }

        public DataSourceEnumType DataSourceType
        {
            get { return _dataSourceType; }
        }

        public String ConnectionGuid { get; set; }
        public String Title { get; set; }
        public String ConnectionString { get; set; }
        public String ConnectionStringForDisplay { get; set; }
        public Boolean AutoOpenAtStartup { get; set; }
        public Boolean IsPublic { get; set; }

        public String FilePath { get; set; }
        public String ServerName { get; set; }
        public String ServerPort { get; set; }
        public String InstanceName { get; set; }
        public String InitialCatalog { get; set; }
        public String LoginId { get; set; }
        public String Password { get; set; }
        public Boolean IsNTAuthentication { get; set; }
        public String DbaPrivilege { get; set; }
    }
}
