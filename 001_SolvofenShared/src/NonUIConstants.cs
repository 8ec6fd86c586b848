using System;

namespace Solvofen.Shared
{
    /// <summary>
    /// Place holders in the SQL prototypes, replaced by the program with the names the user picks,
    /// and the download pages of the client software the data sources need.
    /// </summary>
    public class NonUIConstants
    {
        public const String AUTOTEXT_TABLE_NAME = "<Table Name>";
        public const String AUTOTEXT_COLUMN_NAMES = "<Column Names>";
        public const String AUTOTEXT_COLUMN_NAME = "<Column Name>";
        public const String AUTOTEXT_PARAMETER_VALUES = "<Parameter Values>";
        public const String AUTOTEXT_LIST_COLUMN_NAME_EQUALTO_VALUE = "<Column Name = Value, ...>";
        public const String AUTOTEXT_LIST_COLUMN_NAME_ASC_OR_DESC = "<Column Name ASC|DESC, ...>";
        public const String AUTOTEXT_DATA_TYPE = "<Data Type>";
        public const String AUTOTEXT_NULL_OR_NOT_NULL = "<NULL|NOT NULL>";
        public const String AUTOTEXT_NOT_NULL = "NOT NULL";
        public const String AUTOTEXT_INDEX_NAME = "<Index Name>";
        public const String AUTOTEXT_CONSTRAINT_NAME = "<Constraint Name>";

        public const String MICROSOFT_DATABASE_ENGINE_DOWNLOAD_URL = "https://www.microsoft.com/en-us/download/details.aspx?id=54920";
        public const String FIREBIRD_DATABASE_CLIENT_DOWNLOAD_URL = "https://firebirdsql.org/en/downloads/";
        public const String ORACLE_DATA_ACCESS_COMPONENTS_DOWNLOAD_URL = "https://www.oracle.com/database/technologies/appdev/ocmt.html";
    }
}
