/*
 * Central store of fixed names, identifiers and texts shared across the program: file names and
 * data-file paths, XML element names, help IDs, key=value prefixes, repository table names, plugin
 * GUIDs and tip messages. Members marked const are literals that the compiler copies into every
 * referencing assembly, so changing one means rebuilding those assemblies. The static fields are
 * read at runtime and get their values from initializers that run in textual order when the class
 * is first used. Several path fields are built from an earlier one, so their declaration order
 * matters.
 */
using System;

namespace TorlaTra
{
   /// <summary>
   /// Holds only const and static members, so nothing here depends on creating an instance.
   /// </summary>
   public class NonUIConstants
   {

      /// <summary>
      /// A plain string literal: if it names a type, renaming that type does not update this value,
      /// and the two must be kept equal by hand.
      /// </summary>
      public const string PLUGIN_INTERFACE_NAME = "PlugInInterface";
      /// <summary>
      /// A verbatim literal holding one backslash character, the same value as the escaped form
      /// "\\".
      /// </summary>
      public const string BACKSLASH = @"\";
      public const string COMMA = ",";
      public const string SEMI_COLON = ";";
      /// <summary>
      /// A file-search wildcard in the form used by Directory.GetFiles search patterns; it matches
      /// names ending in .dll within one folder.
      /// </summary>
      public const string STAR_DOT_DLL = "*.dll";

      /// <summary>
      /// Bare file names. Full local paths are built for six of them further down by prefixing
      /// PATH_TO_DATA_FILES; the log file, the share name and the shared repository name get no
      /// path field in this class.
      /// </summary>
      public const string LOCAL_REPOSITORY_FILE_NAME = "RenneLorLocal.db";
      public const string LOG_FILE_NAME = "RenneLorLog.txt";
      /// <summary>
      /// Carries no file extension, unlike the file names around it.
      /// </summary>
      public const string TORLATRA_REPOSITORY_SHARE_NAME = "RenneLorSharedRepository";
      public const string TORLATRA_REPOSITORY_NAME = "RenneLorRepository.db";
      public const string PLUGIN_CFG_XML_FILE_NAME = "plugin_cfg.xml";
      public const string COLUMNSETS_XML_FILE_NAME = "ColumnSets.xml";
      public const string SAVED_CONNECTIONS_FILE_NAME = "MySavedConnections.txt";
      public const string SAVED_QUERIES_FILE_NAME = "MySavedQueries.txt";
      public const string SETTINGS_DOT_PVT_FILE_NAME = "Settings.pvt";

      // Xml Elements
      public const string XML_ELE_DBX_CONFIG = "DbxPluginConfig";
      /// <summary>
      /// XML element matching is case-sensitive, so readers and writers must use these exact
      /// constants; "Plugin" and "PlugIn" would be two different elements.
      /// </summary>
      public const string XML_ELE_FILE_VERSION = "FileVersion";
      /// <summary>
      /// Spelled "Plugin", while PLUGIN_INTERFACE_NAME and XML_ELE_PLUGIN_NAME_AND_PATH use
      /// "PlugIn"; each literal is matched exactly as written.
      /// </summary>
      public const string XML_ELE_PLUGIN = "Plugin";
      public const string XML_ELE_COLUMNSETGUID = "ColumnSetGuid";
      public const string XML_ELE_NAME = "Name";
      public const string XML_ELE_DESCRIPTION = "Description";
      public const string XML_ELE_PLUGIN_NAME_AND_PATH = "PlugInNameAndPath";
      public const string XML_ELE_IS_DISABLED = "IsDisabled";
      /// <summary>
      /// The plural and singular names differ by one letter, so swapping them still compiles but
      /// addresses a different element.
      /// </summary>
      public const string XML_ELE_COLUMNSETS = "ColumnSets";
      public const string XML_ELE_COLUMNSET = "ColumnSet";
      public const string XML_ELE_CONNECTION_STRING = "ConnectionString";
      public const string XML_ELE_SQL_TYPE = "SqlType";
      public const string XML_ELE_CATALOG = "Catalog";
      public const string XML_ELE_SCHEMA = "Schema";
      public const string XML_ELE_TABLE_NAME = "TableName";
      public const string XML_ELE_SELECTED_COLUMNS = "SelectedColumns";
      public const string XML_ELE_COLUMN_NAME = "ColumnName";

      // Setup sites
      public const string DBX_SETUP_URL_CE = @"http://www.product-site.example/downloads/Windows/x86/CE/setup.exe";
      public const string DBX_SETUP_URL_PE = @"http://www.product-site.example/downloads/Windows/x86/PE/setup.exe";
      public const string DBX_SETUP_URL_TE = @"http://www.product-site.example/downloads/Windows/x86/TE/setup.exe";
      public const string DBX_DISCUSSION_BOARDS_URL = "http://boards.product-site.example";
      public const string DBX_FREQUENTLY_ASKED_QUESTIONS = "http://www.product-site.example/RenneLorBoards/RenneLorBoards?cn=shfaqs";
      public const string DBX_USERS_GUIDE = "http://www.product-site.example/help/";
      public const string DBX_WWW_URL = "http://www.product-site.example/";

      public static byte[] LOCAL_SQLITE_ENC_KEY = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
      public static byte[] SHARED_SQLITE_ENC_KEY = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
      // For debugging
      public static byte[] LOCAL_SQLITE_ENC_KEY_DEBUG = new byte[] { };
      public static byte[] SHARED_SQLITE_ENC_KEY_DEBUG = new byte[] { };

      /// <summary>
      /// Built from the per-user roaming application-data folder returned by
      /// Environment.GetFolderPath. The trailing backslash lets each file name below be appended
      /// directly. Static initializers run top to bottom, so this field must stay above the fields
      /// that use it. If it were moved below them, they would read null, and because C# treats null
      /// as empty in string concatenation each would hold only its bare file name.
      /// </summary>
      public static string PATH_TO_DATA_FILES = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\BraleDex\TorlaTraFramework\";
      /// <summary>
      /// Each path is computed once, when the class initializes. Reassigning PATH_TO_DATA_FILES
      /// later leaves these unchanged, since they already hold finished strings.
      /// </summary>
      public static string LOCAL_REPOSITORY_FILE_PATH_AND_NAME = PATH_TO_DATA_FILES + LOCAL_REPOSITORY_FILE_NAME;
      public static string PLUGIN_CFG_XML_FILE_PATH_AND_NAME = PATH_TO_DATA_FILES + PLUGIN_CFG_XML_FILE_NAME;
      public static string COLUMNSETS_XML_FILE_PATH_AND_NAME = PATH_TO_DATA_FILES + COLUMNSETS_XML_FILE_NAME;
      public static string SAVED_CONNECTIONS_FILE_PATH_AND_NAME = PATH_TO_DATA_FILES + SAVED_CONNECTIONS_FILE_NAME;
      public static string SAVED_QUERIES_FILE_PATH_AND_NAME = PATH_TO_DATA_FILES + SAVED_QUERIES_FILE_NAME;
      public static string SETTINGS_DOT_PVT_FILE_PATH_AND_NAME = PATH_TO_DATA_FILES + SETTINGS_DOT_PVT_FILE_NAME;
      /// <summary>
      /// Element names for mail-server settings. They are const like the other element names, so
      /// their position after the static path fields has no effect on initialization order.
      /// </summary>
      public const string XML_ELE_EMAIL_CONFIG = "EmailConfig";
      public const string XML_ELE_SERVER_NAME = "ServerName";
      public const string XML_ELE_PORT = "Port";
      public const string XML_ELE_USERNAME = "Username";
      public const string XML_ELE_PASSWORD = "Password";
      public const string XML_ELE_USE_SSL = "UseSSL";
      public const string XML_ELE_FROM = "From";
      public const string XML_ELE_TO = "To";
      /// <summary>
      /// Element names for the main window's state, position and size. The values are generic words
      /// such as "Width" and "Height", so any other constant with the same text would address the
      /// same element.
      /// </summary>
      public const string XML_ELE_MAIN_FORM_DETAILS = "MainFormDetails";
      public const string XML_ELE_MAIN_FORM_STATE = "State";
      public const string XML_ELE_MAIN_FORM_LOCATION_X = "LocationX";
      public const string XML_ELE_MAIN_FORM_LOCATION_Y = "LocationY";
      public const string XML_ELE_MAIN_FORM_WIDTH = "Width";
      public const string XML_ELE_MAIN_FORM_HEIGHT = "Height";

      // Help Links are defined here
      public const int BASE_HELP_LINK_ID = 1000;

      // Help Dialogs numbering is from 5000
      public const int HELP_ID_DLG_ABOUT_DBEXPLORER = 5010;
      /// <summary>
      /// IDs rise in steps of ten in declaration order, with half-steps (5085, 5095, 5145, 5175,
      /// 5255) fitted between them. 5220 is unused and every value is distinct. A new dialog can
      /// take any free number, but reusing one would give two dialogs the same help ID.
      /// </summary>
      public const int HELP_ID_DLG_CREATE_SCHEMA_GROUP = 5020;
      public const int HELP_ID_DLG_CHANGE_EMAIL_ADDRESS = 5030;
      public const int HELP_ID_DLG_CHANGE_REPOSITORY_PASSWORD = 5040;
      public const int HELP_ID_DLG_COLUMN_SELECTOR = 5050;
      public const int HELP_ID_DLG_CONFIGURE_SMTP_SETTINGS = 5060;
      public const int HELP_ID_DLG_CONNECT_TO_REPOSITORY = 5070;
      public const int HELP_ID_DLG_CONTACT_US = 5080;
      public const int HELP_ID_DLG_COPY_DATABASE_OPTIONS = 5085;
      public const int HELP_ID_DLG_CREATE_CORPORATE_ACCOUNT = 5090;
      public const int HELP_ID_DLG_ENTER_LICENSE_KEY = 5095;
      public const int HELP_ID_DLG_CREATE_DATABASE = 5100;
      public const int HELP_ID_DLG_CREATE_DATABASE_USER = 5110;
      public const int HELP_ID_DLG_CREATE_FILTER = 5120;
      public const int HELP_ID_DLG_MANAGE_COLUMNSETS = 5130;
      public const int HELP_ID_DLG_CREATE_OR_EDIT_TABLE = 5140;
      public const int HELP_ID_DLG_CREATE_OR_EDIT_VIEW = 5145;
      public const int HELP_ID_DLG_CREATE_QUERY = 5150;
      public const int HELP_ID_DLG_CREATE_RELATION = 5160;
      public const int HELP_ID_DLG_CREATE_REPOSITORY_USER = 5170;
      public const int HELP_ID_DLG_LOGIN_TO_SHARED_REPOSITORY = 5175;
      public const int HELP_ID_DLG_FIND_SCHEMA_DIFFERENCES = 5180;
      public const int HELP_ID_DLG_GET_FOLDER = 5190;
      public const int HELP_ID_DLG_GET_OPTIONS_FOR_GENERATED_CLASS_FILES = 5200;
      public const int HELP_ID_DLG_GET_QUERY_PARAMETERS = 5210;
      public const int HELP_ID_DLG_MANAGE_CONNECTIONS = 5230;
      public const int HELP_ID_DLG_MANAGE_FILTERS = 5240;
      public const int HELP_ID_DLG_MANAGE_LICENSES = 5250;
      public const int HELP_ID_DLG_MANAGE_ENUMS = 5255;
      public const int HELP_ID_DLG_MANAGE_QUERIES = 5260;
      public const int HELP_ID_DLG_MANAGE_RELATIONS = 5270;
      public const int HELP_ID_DLG_MANAGE_USERS = 5280;
      public const int HELP_ID_DLG_MY_PREFERENCES = 5290;
      public const int HELP_ID_DLG_NEW_CONNECTION = 5300;
      public const int HELP_ID_DLG_OPEN_CONNECTIONS = 5310;
      public const int HELP_ID_DLG_PROGRESS = 5320;
      public const int HELP_ID_DLG_QUICK_COLUMN_SELECTOR = 5330;
      public const int HELP_ID_DLG_RECOVER_REGISTRATION_INFO = 5340;
      public const int HELP_ID_DLG_REGISTRATION = 5350;
      public const int HELP_ID_DLG_RENAME_DATABASE = 5360;
      /// <summary>
      /// Assigned to HelpLinkID in RenameTableDLG's constructor.
      /// </summary>
      public const int HELP_ID_DLG_RENAME_TABLE = 5370;
      /// <summary>
      /// Assigned to HelpLinkID in SearchTablesByColumnNameDLG's constructor.
      /// </summary>
      public const int HELP_ID_DLG_SEARCH_TABLES_BY_COLUMN_NAME = 5380;
      public const int HELP_ID_DLG_SELECT_CONNECTION = 5390;
      public const int HELP_ID_DLG_SELECT_SCHEMA = 5400;
      public const int HELP_ID_DLG_SELECT_SCHEMA_GROUP = 5410;
      public const int HELP_ID_DLG_SELECT_TABLE = 5420;
      public const int HELP_ID_DLG_SYSTEM_INFO = 5430;
      public const int HELP_ID_DLG_USERS_PENDING_APPROVAL = 5440;
      public const int HELP_ID_DLG_VERIFY_EMAIL_ADDRESS = 5450;
      public const string DEFAULT_RENNELOR_EMAIL_ID = "support@product-site.example";

      /// <summary>
      /// A const string, so it can be used wherever a compile-time constant is required, such as a
      /// default parameter value.
      /// </summary>
      public const string DEFAULT_STATUSBAR_TEXT = "Ready";
      /// <summary>
      /// Prefixes that end in "=", so appending a value yields a key=value token: CONTITLE_EQUALS +
      /// "Sales" gives "CONTITLE=Sales". Default .NET string comparisons are case-sensitive, so
      /// code matching these must use the exact constant and not a differently cased spelling.
      /// </summary>
      public const string GUID_EQUALS = "GUID=";
      public const string CONGUID_EQUALS = "CONGUID=";
      public const string CONTITLE_EQUALS = "CONTITLE=";
      public const string AUTOOPEN_EQUALS = "AUTOOPEN=";
      public const string LAST_SYNC_START_TIME_EQUALS = "LASTSYNCSTARTTIME=";
      public const string LAST_SYNC_END_TIME_EQUALS = "LASTSYNCENDTIME=";
      /// <summary>
      /// The query prefixes use mixed-case names and values, unlike the upper-case ones above, but
      /// work the same way: QrySqlEquals + "SELECT 1" gives "QrySql=SELECT 1".
      /// </summary>
      public const string QryDatabaseEquals = "QryDatabase=";
      public const string QryTitleEquals = "QryTitle=";
      public const string QryDescEquals = "QryDesc=";
      public const string QrySqlEquals = "QrySql=";
      public const string QryGuidEquals = "QryGuid=";

      // Plugin GUIDs
      public const string GUID_FRAMEWORK = "7c62489d-35e3-4b53-b98a-125317e05aa5";
      public const string GUID_ACCESS_PLUGIN = "ba0310c5-6ee0-4114-ad2b-933ae12ec84b";
      public const string GUID_SQL_SERVER_PLUGIN = "6c900562-d74c-476d-bbac-ea80f1cba933";
      public const string GUID_MYSQL_PLUGIN = "98ed16fb-c513-4935-ab7e-c1cedb0eb37a";
      public const string GUID_ORACLE_PLUGIN = "e38544b5-f4fc-4b26-bce9-12359df45138";
      public const string GUID_DB2_PLUGIN = "e1256dd8-3076-452c-a496-5c7a0d125ba1";
      public const string GUID_SQLITE_PLUGIN = "c15d16e7-12e1-4977-9c12-8f618df14b1e";

      /// <summary>
      /// These follow the same prefix pattern under an "_EQUALS_TO" suffix; each value still ends
      /// in "=".
      /// </summary>
      public const string REPOSITORY_FULL_PATH_NAME_EQUALS_TO = "RepositoryFullPathName=";
      public const string USERID_EQUALS_TO = "UserID=";
      public const string SALT_EQUALS_TO = "Salt=";
      /// <summary>
      /// Matches the "Data Source=" keyword of ADO.NET-style connection strings, including the
      /// space, so dropping the space would produce a different key.
      /// </summary>
      public const string DATA_SOURCE_EQUALS_TO = "Data Source=";
      public const string PATH_EQUALS_TO = "Path=";

      // Base Tables
      public const string TN_Users = "Users";
      /// <summary>
      /// Table names are string literals. TN_ColumnSets has the same text as XML_ELE_COLUMNSETS,
      /// but the two constants are independent, so editing one leaves the other unchanged.
      /// </summary>
      public const string TN_Connections = "Connections";
      public const string TN_Queries = "Queries";
      public const string TN_Filters = "Filters";
      public const string TN_Relations = "Relations";
      public const string TN_RelationFields = "RelationFields";
      public const string TN_AutoOpenConnections = "AutoOpenConnections";
      public const string TN_ColumnSets = "ColumnSets";
      public const string TN_ColumnSetColumnNames = "ColumnSetColumnNames";
      public const string TN_ListOfTables = "ListOfTables";
      public const string TN_ListOfColumns = "ListOfColumns";
      public const string TN_UserDataTypeMappings = "UserDataTypeMappings";
      public const string TN_SchemaGroups = "SchemaGroups";
      public const string TN_SchemaGroupMembers = "SchemaGroupMembers";

      /// <summary>
      /// Set apart by a blank line only; it is a table-name constant like the ones above.
      /// </summary>
      public const string TN_EnumDescriptions = "EnumDescriptions";

      /// <summary>
      /// Declared in a separate group, but like every TN_ member it is a plain const string with no
      /// link to the others.
      /// </summary>
      public const string TN_UserSettings = "UserSettings";
      public const string TN_MyRepositories = "MyRepositories";

      /// <summary>
      /// Static arrays of tip texts. Unlike const members they are mutable: any code can replace an
      /// element or the whole array at runtime. Their lengths differ (18 here, 19 in the first
      /// plugin array, 12 in the second, 11 in each of the rest), so code picking a tip by index
      /// must bound it by that array's own Length, for example Random.Next(tips.Length).
      /// </summary>
      public static string[] SYSTEM_MESSAGES = {
       "TorlaTra is free for personal use. For business licenses, please contact us using About -> Contact Us form from the application"
      , "TorlaTra licensing requires every user to Register separately"
      , "TorlaTra is a framework and by definition, can support any database as long as there is a plugin available for it. As of now, plugIns are available for Microsoft Access database, Microsoft SQL Server, Oracle, MySQL and IBM DB2"
      ,"Do you know that TorlaTra can connect to virtually any relational database backend"
      ,"TorlaTra is built using open APIs. Thus, anybody can extend its functionality by creating new plugIns"
      , "You can open multiple SQL execution windows (tabs) per connection"
      , "You can open multiple connections simultaneously to different types of databases"
      , "TorlaTra lets you do schema comparisons across different databases, e.g. you can compare schema of a Microsoft SQL Server database to a schema of Oracle database"
      , "Using TorlaTra you can consolidate multiple database schemas into a single schema"
      , "You can use an Microsoft Access database without actually installing Access"
      , "You can save your query SQL statements and they will be displayed under the 'My Queries' node in the left hand TreeView"
      , "All the connections you open are automatically remembered. Next time, when you need to re-open any of the previously opened connection, just use the 'File->Open Connections...'"
      , "Ability to save and open your previous connections can save you considerable time, particularly if you need to open multiple connections regularly."
      ,"Ability to save your queries and then execute them just by clicking on the query's name, is a big productivity booaster"
      ,"TorlaTra supports creating and saving dynamic queries"
      ,"For dynamic queries, you can define a query parameter whose values come from a database table"
      ,"For a dynamic query, you can define runtime query parameters once. When the query is executed, the framework automatically creates a dialog to ask for query parameters!"
      ,"Look for Help while creating your queries"
      };

      /// <summary>
      /// Tips for one plugin. Its pairing with a plugin GUID above rests only on naming, since no
      /// member of this class maps a GUID to an array.
      /// </summary>
      public static string[] ACCESS_PLUGIN_MESSAGES = {
"Do you know that you can create new Access database even if Microsoft Access is not installed on your computer?"
,"Using Access PlugIn, you can generate HTML for your database"
,"You can export your entire Access database to any other type of database, e.g. Microsoft SQL Server, Oracle etc"
,"Need to set/reset your database password? TorlaTra lets you accomplish that easily"
,"Having trouble accessing your database. Try 'Compacting' your database"
,"TorlaTra lets you visually create and/or edit your Access table structure"
,"Yes, you can find all those tables that have a specified column name"
,"Easily duplicate tables by generating 'CREATE TABLE' SQL statement"
,"View data in any Access table and export it in multiple formats like Comma-Separated Values, HTML or as EXCEL worksheet"
,"Easily change a table's name by Renaming it"
,"Need to do cleanup? TorlaTra easily lets you drop your reduntant Access tables"
,"Need to remove all data from an Access table? No problem, just 'Truncate' it"
,"Want to view your Access table schema and dependant objects? TorlaTra lets you view the columns, indexes and foreign keys for any table"
,"You can view all your Access tables, views and even stored procedures"
,"Using 'Data Source Information', you can see the details of your Access data source"
,"You know you can Right-Click on the results grid to export the data in a variety of formats"
,"TorlaTra's User Interface is designed to enhance user productivity. Multiple SQL Execution windows can be opened simultaneously"
,"In each SQL Execution window, you can write multiple SQL statements"
,"If you have multiple SQL statements in the SQL Execution window, you can highlight any one of them and then 'Execute' it by pressing 'F9'"
      };

      /// <summary>
      /// Entries are separated by leading commas. C# does not join adjacent string literals, so a
      /// dropped comma is a compile error rather than two tips silently merged.
      /// </summary>
      public static string[] SQL_SERVER_PLUGIN_MESSAGES = {
"Do you know that you can create a new SQL Server database using TorlaTra?"
,"Do you know that you can attach or detach a SQL Server database using TorlaTra?"
,"No longer need a database? TorlaTra lets you drop a reduntant SQL Server database"
,"Need to do cleanup? TorlaTra easily lets you drop your reduntant SQL Server tables"
,"Using SQL Server PlugIn, you can generate HTML for your entire database"
,"You can export your entire SQL Server database to any other type of database, e.g. MySQL, Oracle, DB2 etc"
,"TorlaTra lets you visually create and/or edit your SQL Server table structure"
,"Want an easy way to create similar tables? Just generate the 'CREATE TABLE' SQL script, make minor edits as needed and execute it!"
,"View data in any SQL Server database table and export it in multiple formats like Comma-Separated Values, HTML or as EXCEL worksheet"
,"Need to remove all data from a SQL Server table? No problem, just 'Truncate' it"
,"Want to view your SQL Server table schema and dependant objects? TorlaTra lets you view the columns, indexes and foreign keys for any table"
,"You can view all your SQL Server tables, views and even stored procedures"
      };

      /// <summary>
      /// Same shape as the arrays above, an initializer list of single-sentence strings whose order
      /// has no meaning within this class.
      /// </summary>
      public static string[] MYSQL_PLUGIN_MESSAGES = {
"Do you know that you can create a new MySQL database using TorlaTra?"
,"No longer need a database? TorlaTra lets you drop a reduntant MySQL database"
,"Need to cleanup your MySQL installation? TorlaTra easily lets you drop your reduntant MySQL database tables"
,"Using MySQL PlugIn, you can generate HTML for your entire database"
,"You can export your entire MySQL database to any other type of database, e.g. SQL Server, Oracle, DB2 etc"
,"TorlaTra lets you visually create and/or edit your MySQL table structure"
,"Want an easy way to create similar tables? Just generate the 'CREATE TABLE' SQL script, make minor edits as needed and execute it!"
,"View data in any MySQL database table and export it in multiple formats like Comma-Separated Values, HTML or as EXCEL worksheet"
,"Need to remove all data from a MySQL database table? Use 'Truncate' to delete all data from a table"
,"Want to view your MySQL table schema and dependant objects? TorlaTra lets you view the columns, indexes and foreign keys for any table"
,"You can view all your MySQL database tables, views and even stored procedures"
      };

      /// <summary>
      /// Declared public static without readonly, so the field itself can be reassigned, and
      /// readers see whatever array it holds at the time of reading.
      /// </summary>
      public static string[] ORACLE_PLUGIN_MESSAGES = {
"Do you know that you can create a new Oracle database using TorlaTra?"
,"No longer need a database? TorlaTra lets you drop a reduntant Oracle database"
,"Need to cleanup your Oracle installation? TorlaTra easily lets you drop your reduntant tables"
,"Using Oracle PlugIn, you can generate HTML for your entire database"
,"You can export your entire Oracle database to any other type of database, e.g. SQL Server, Oracle, DB2 etc"
,"TorlaTra lets you visually create and/or edit your Oracle table structure"
,"Want an easy way to create similar tables? Just generate the 'CREATE TABLE' SQL script, make minor edits as needed and execute it!"
,"View data in any Oracle database table and export it in multiple formats like Comma-Separated Values, HTML or as EXCEL worksheet"
,"Need to remove all data from a Oracle database table? Use 'Truncate' to delete all data from a table"
,"Want to view your Oracle table schema and dependant objects? TorlaTra lets you view the columns, indexes and foreign keys for any table"
,"You can view all your Oracle database tables, views and even stored procedures"
      };

      /// <summary>
      /// Eleven entries; the array's length comes entirely from the initializer, so adding a tip
      /// needs no other change in this class.
      /// </summary>
      public static string[] DB2_PLUGIN_MESSAGES = {
"Do you know that you can create a new IBM DB2 database using TorlaTra?"
,"No longer need a database? TorlaTra lets you drop a reduntant IBM DB2 database"
,"Need to cleanup your IBM DB2 installation? TorlaTra easily lets you drop your reduntant tables"
,"Using IBM DB2 PlugIn, you can generate HTML for your entire database"
,"You can export your entire IBM DB2 database to any other type of database, e.g. SQL Server, IBM DB2, Oracle etc"
,"TorlaTra lets you visually create and/or edit your IBM DB2 table structure"
,"Want an easy way to create similar tables? Just generate the 'CREATE TABLE' SQL script, make minor edits as needed and execute it!"
,"View data in any IBM DB2 database table and export it in multiple formats like Comma-Separated Values, HTML or as EXCEL worksheet"
,"Need to remove all data from a IBM DB2 database table? Use 'Truncate' to delete all data from a table"
,"Want to view your IBM DB2 table schema and dependant objects? TorlaTra lets you view the columns, indexes and foreign keys for any table"
,"You can view all your IBM DB2 database tables, views and even stored procedures"
      };

      /// <summary>
      /// The last tip array. Like the others it is created once during static initialization and
      /// shared by every reader.
      /// </summary>
      public static string[] SQLITE_PLUGIN_MESSAGES = {
"Do you know that you can create a new SQLite database using TorlaTra?"
,"No longer need a database? TorlaTra lets you drop a reduntant SQLite database"
,"Need to cleanup your SQlite installation? TorlaTra easily lets you drop your reduntant tables"
,"Using SQLite PlugIn, you can generate HTML for your entire database"
,"You can export your entire SQLite database to any other type of database, e.g. SQL Server, IBM DB2, Oracle etc"
,"TorlaTra lets you visually create and/or edit your SQLite table structure"
,"Want an easy way to create similar tables? Just generate the 'CREATE TABLE' SQL script, make minor edits as needed and execute it!"
,"View data in any SQLite database table and export it in multiple formats like Comma-Separated Values, HTML or as EXCEL worksheet"
,"Need to remove all data from a SQLite database table? Use 'Truncate' to delete all data from a table"
,"Want to view your SQLite table schema and dependant objects? TorlaTra lets you view the columns, indexes and foreign keys for any table"
,"You can view all your SQlite database tables, views and even triggers"
      };

      /// <summary>
      /// Static rather than const, so unlike the constants it is read at each use and can be
      /// reassigned at runtime.
      /// </summary>
      public static string DOTYPE = "DOType"; // Dynamic Object Type, such as Connection, Query
      /// <summary>
      /// Includes the leading dot, so a base name plus this gives a file name such as
      /// "Customer.cs".
      /// </summary>
      public static string DOT_CS = ".cs";

      public static string TORLATRA_FTP_SERVER_ADDRESS = "ftp.product-site.example:8888";
      public static string TORLATRA_FTP_SERVER_USERNAME = "anonymous";
      public static string TORLATRA_FTP_SERVER_PASSWORD = "anonymous@anonymous.com";

   }
}
