/*
 * Gathers the program's user-visible English text as compile-time string constants: edition and
 * release-stage names, and labels grouped by name prefix (MI_, Msg_ and MSG_, DLG_TITLE_,
 * GRID_TITLE_, BTN_TEXT_). The class holds no state and has no methods, and every member is an
 * internal const, so only code in the same assembly can read them. Some messages carry
 * String.Format placeholders such as {0}, {1} and {2}. Callers must fill these with matching
 * arguments before display. A literal brace added to such a message has to be written doubled, as
 * {{ or }}.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;

namespace TorlaTra
{
    /// <summary>
    /// Public type whose members are all internal, so other assemblies can name the class but read
    /// none of its values. A const is implicitly static, so each value is read through the class
    /// name, for example UIConstants.MI_FILE_EXIT.
    /// </summary>
    public class UIConstants
    {
        // UI Constants - embedded strings
        internal const String COMMUNITY_EDITION = "Community Edition";
        /// <summary>
        /// Edition names. If code compares them with == or String.Equals without options, the
        /// comparison is ordinal and case-sensitive, so "team edition" would not equal
        /// TEAM_EDITION.
        /// </summary>
        internal const String PERSONAL_EDITION = "Personal Edition";
        internal const String TEAM_EDITION = "Team Edition";

        /// <summary>
        /// Release-stage labels, each a separate literal with no numeric order; an ordinal
        /// comparison orders them only by character codes, which gives Alpha, Beta, RC1, RC2.
        /// </summary>
        internal const String ALPHA = "Alpha";
        internal const String BETA = "Beta";
        internal const String RC1 = "RC1";
        internal const String RC2 = "RC2";

        /// <summary>
        /// Msg_0030 quotes the text 'Create New...' in its instructions, so changing CREATE_NEW
        /// without changing that message leaves the two texts out of step.
        /// </summary>
        internal const String CREATE_NEW = "Create New...";
        internal const String OPEN_SELECTED = "Open Selected";
        internal const String OPEN_CONNECTIONS = "Open Connections";
        internal const String CREATE_CONNECTION = "Create Connection";

        // Menu Items
        internal const String MI_FILE_EXIT = "Exit";

        /// <summary>
        /// Connection labels; the trailing ellipsis is part of each string value itself.
        /// </summary>
        internal const String MI_CONNECTIONS_CLOSE_CONNECTION = "Close Current Connection";
        internal const String MI_CONNECTIONS_OPEN_CONNECTIONS = "Open Connections...";
        internal const String MI_CONNECTIONS_MANAGE_CONNECTIONS = "Manage Connections...";
        internal const String MI_CONNECTIONS_CLOSE_ALL_CONNECTIONS = "Close all Connections";
        internal const String MI_CONNECTIONS_REFRESH_CONNECTIONS = "Refresh List of Connections";

        /// <summary>
        /// Because these are const, the compiler copies each value into the code that reads it;
        /// code built against an older value keeps showing the older text until it is recompiled.
        /// </summary>
        internal const String MI_EDITOR_EXECUTE_SELECTED_SQL = "Execute Selected SQL";
        internal const String MI_EDITOR_CUT = "Cut";
        internal const String MI_EDITOR_COPY = "Copy";
        internal const String MI_EDITOR_PASTE = "Paste";
        internal const String MI_EDITOR_UNDO = "Undo";
        internal const String MI_EDITOR_REDO = "Redo";
        internal const String MI_EDITOR_FONT = "Change Font...";
        internal const String MI_EDITOR_CLEAR = "Clear Editor Window";
        internal const String MI_EDITOR_INSERT_TABLE_NAME = "Insert Current Table Name";
        internal const String MI_EDITOR_INSERT_COLUMN_NAMES = "Insert Column Names...";
        internal const String MI_EDITOR_INSERT_WHERE_COLUMN_NAMES = "Insert WHERE Column Names...";
        internal const String MI_EDITOR_LOAD_FILE = "Load from File...";
        internal const String MI_EDITOR_SAVE_TO_FILE = "Save to File...";

        internal const String MI_EDITOR_INSERT_DATA_TYPE = "Insert DataType";

        /// <summary>
        /// Object-explorer labels with no placeholders, so they need no String.Format call.
        /// </summary>
        internal const String MI_OBJECT_EXPLORER_SHOW_METADATA_COLLECTIONS = "Show Metadata Information";
        internal const String MI_OBJECT_EXPLORER_SHOW_RESTRICTIONS = "Show Restrictions";
        internal const String MI_OBJECT_EXPLORER_SHOW_DATASOURCE_INFORMATION = "Show DataSource Information";
        internal const String MI_OBJECT_EXPLORER_SHOW_DATA_TYPES = "Show Data Types";
        internal const String MI_OBJECT_EXPLORER_SHOW_RESERVED_WORDS = "Show Reserved Words";

        internal const String MI_OBJECT_EXPLORER_SHOW_CATALOGS = "Show Catalogs";
        internal const String MI_OBJECT_EXPLORER_SHOW_SCHEMAS = "Show Schemas";
        internal const String MI_OBJECT_EXPLORER_SHOW_TABLES = "Show Tables";
        internal const String MI_OBJECT_EXPLORER_SHOW_VIEWS = "Show Views";
        internal const String MI_OBJECT_EXPLORER_SHOW_STORED_PROCS = "Show Stored Procedures";
        internal const String MI_OBJECT_EXPLORER_SHOW_TRIGGERS = "Show Triggers";
        internal const String MI_OBJECT_EXPLORER_SHOW_USERS = "Show Users";

        /// <summary>
        /// Catalog labels; entries with an ellipsis and those without it (Shrink, Repair, Compact,
        /// Refresh) differ only in their stored text.
        /// </summary>
        internal const String MI_CATALOGS_CREATE_DATABASE = "Create Database...";
        internal const String MI_CATALOGS_DROP_DATABASE = "Drop Database...";
        internal const String MI_CATALOGS_SHRINK_DATABASE = "Shrink Database";
        internal const String MI_CATALOGS_RENAME_DATABASE = "Rename Database...";
        internal const String MI_CATALOGS_BACKUP_DATABASE = "Backup Database...";
        internal const String MI_CATALOGS_RESTORE_DATABASE = "Restore Database...";
        internal const String MI_CATALOGS_ATTACH_DATABASE = "Attach Database...";
        internal const String MI_CATALOGS_DETACH_DATABASE = "Detach Database...";
        internal const String MI_CATALOGS_CHANGE_DATABASE_PWD = "Change Database Password...";
        internal const String MI_CATALOGS_REPAIR_DATABASE = "Repair Database";
        internal const String MI_CATALOGS_COMPACT_DATABASE = "Compact Database";
        internal const String MI_CATALOGS_REFRESH_CATALOGS = "Refresh List of Catalogs";

        internal const String MI_SCHEMAS_GENERATE_HTML = "Generate HTML...";
        internal const String MI_SCHEMAS_FIND_SCHEMA_DIFFERENCES = "Find Schema Differences...";
        internal const String MI_SCHEMAS_REFRESH_SCHEMAS = "Refresh List of Schemas";

        /// <summary>
        /// MI_TABLES_GENERATE_SQL and MI_COLUMN_SETS_GENERATE_SQL_FOR_COLUMN_SET both hold
        /// "Generate SQL"; they are separate constants, so editing one leaves the other unchanged.
        /// </summary>
        internal const String MI_TABLES_GENERATE_SQL = "Generate SQL";
        /// <summary>
        /// Single-word labels matching SQL statement names; they are only display text and hold no
        /// SQL.
        /// </summary>
        internal const String MI_TABLES_GENERATE_SQL_SELECT = "Select";
        internal const String MI_TABLES_GENERATE_SQL_INSERT = "Insert";
        internal const String MI_TABLES_GENERATE_SQL_UPDATE = "Update";
        internal const String MI_TABLES_GENERATE_SQL_DELETE = "Delete";
        internal const String MI_TABLES_GENERATE_SQL_CREATE_TABLE = "Create Table";
        internal const String MI_TABLES_GENERATE_SQL_DROP_TABLE = "Drop Table";
        internal const String MI_TABLES_GENERATE_SQL_TRUNCATE_TABLE = "Truncate Table";
        internal const String MI_TABLES_GENERATE_SQL_ADD_COLUMN = "Add Column";
        internal const String MI_TABLES_GENERATE_SQL_DROP_COLUMN = "Drop Column";
        internal const String MI_TABLES_GENERATE_SQL_ADD_INDEX = "Add Index";
        internal const String MI_TABLES_GENERATE_SQL_ADD_UNIQUE_INDEX = "Add Unique Index";
        internal const String MI_TABLES_GENERATE_SQL_DROP_INDEX = "Drop Index";
        internal const String MI_TABLES_GENERATE_SQL_ADD_PRIMARY_KEY = "Add Primary Key";
        internal const String MI_TABLES_GENERATE_SQL_DROP_PRIMARY_KEY = "Drop Primary Key";

        /// <summary>
        /// "Create..." and "Edit..." here equal MI_QUERIES_CREATE_QUERY and MI_QUERIES_EDIT_QUERY.
        /// Any code that tells items apart by their text would find these pairs equal, so the label
        /// text alone does not identify the group.
        /// </summary>
        internal const String MI_TABLES_BROWSE_TABLE = "Browse";
        internal const String MI_TABLES_CREATE_TABLE = "Create...";
        internal const String MI_TABLES_EDIT_TABLE = "Edit...";
        internal const String MI_TABLES_SHOW_COLUMNS = "Show Columns";
        internal const String MI_TABLES_SHOW_INDEXES = "Show Indexes";
        internal const String MI_TABLES_TRUNCATE_TABLE = "Truncate...";
        internal const String MI_TABLES_DROP_TABLE = "Drop...";
        internal const String MI_TABLES_RENAME_TABLE = "Rename...";
        internal const String MI_TABLES_EXPORT_TABLE_DATA = "Export Data...";
        internal const String MI_TABLES_FIND_DATA_DIFFERENCES = "Find Data Differences...";
        internal const String MI_TABLES_GEN_CSHARP_ENTITY_CLASS = "Generate C# Entity Class...";
        internal const String MI_TABLES_REFRESH_TABLES = "Refresh List of Tables";
        internal const String MI_TABLES_TRUNCATE_ALL_TABLES = "Truncate All Tables...";
        internal const String MI_TABLES_DROP_ALL_TABLES = "Drop All Tables...";
        internal const String MI_TABLES_EXPORT_TABLES = "Export Tables...";
        internal const String MI_TABLES_SEARCH_TABLES_BY_COLUMN_NAME = "Search Tables by Column Name...";
        internal const String MI_TABLES_GEN_CSHARP_ENTITY_CLASSES = "Generate C# Entity Classes...";
        internal const String MI_TABLES_ASSOCIATE_WITH_SCHEMA_GROUP = "Associate with Schema Group...";

        internal const String MI_COLUMNS_MANAGE_ENUMS = "Manage Enums...";

        internal const String MI_QUERIES_MANAGE_QUERIES = "Manage Queries...";
        internal const String MI_QUERIES_REFRESH_QUERIES = "Refresh List of Queries";
        internal const String MI_QUERIES_EXECUTE_QUERY = "Execute";
        internal const String MI_QUERIES_CREATE_QUERY = "Create...";
        internal const String MI_QUERIES_EDIT_QUERY = "Edit...";
        internal const String MI_QUERIES_DELETE_QUERY = "Delete";
        /// <summary>
        /// MI_QUERIES_HELP_QUERY, MI_FILTERS_HELP_FILTER and MI_RELATIONS_HELP_RELATION all hold
        /// "Help"; each can be reworded on its own without affecting the others.
        /// </summary>
        internal const String MI_QUERIES_HELP_QUERY = "Help";

        internal const String MI_FILTERS_MANAGE_FILTERS = "Manage Filters...";
        internal const String MI_FILTERS_REFRESH_FILTERS = "Refresh Filters";
        internal const String MI_FILTERS_HELP_FILTER = "Help";

        internal const String MI_RELATIONS_MANAGE_RELATIONS = "Manage Relations...";
        internal const String MI_RELATIONS_REFRESH_RELATIONS = "Refresh Relations";
        internal const String MI_RELATIONS_HELP_RELATION = "Help";

        internal const String MI_COLUMN_SETS_REFRESH_COLUMN_SETS = "Refresh List of ColumnSets";
        internal const String MI_COLUMN_SETS_GENERATE_SQL_FOR_COLUMN_SET = "Generate SQL";
        internal const String MI_COLUMN_SETS_MANAGE_COLUMN_SETS = "Manage...";

        /// <summary>
        /// Repository and account labels; each ends in an ellipsis that is part of the displayed
        /// text.
        /// </summary>
        internal const String MI_TOOLS_CONNECT_OR_CREATE_REPOSITORY = "Connect or Create Repository...";
        internal const String MI_TOOLS_MANAGE_REPOSITORY_USERS = "Manage Repository Users...";
        internal const String MI_TOOLS_CHANGE_REPOSITORY_PASSWORD = "Change Repository Password...";
        internal const String MI_TOOLS_CREATE_CORPORATE_ACCOUNT = "Create Corporate Account...";
        internal const String MI_TOOLS_ACCOUNTS_PENDING_APPROVAL = "Accounts Pending Approval...";
        internal const String MI_TOOLS_MANAGE_LICENSES = "Manage Licenses...";
        internal const String MI_TOOLS_MY_PREFERENCES = "My Preferences...";
        internal const String MI_TOOLS_REFRESH_HELP_LINKS = "Refresh Help Links...";

        internal const String MI_ABOUT_CONTACT_US = "Contact us...";
        internal const String MI_ABOUT_TORLATRA = "TorlaTra...";
        internal const String MI_ABOUT_CHECK_FOR_UPDATES = "Check for Updates...";
        internal const String MI_ABOUT_SYSTEM_INFORMATION = "System Information...";
        internal const String MI_ABOUT_REGISTER = "Register...";
        internal const String MI_ABOUT_DISCUSSION_BOARDS = "Discussion Boards";
        internal const String MI_ABOUT_FAQS = "Frequently Asked Questions";
        internal const String MI_ABOUT_USERS_GUIDE = "User's Guide...";
        internal const String MI_ABOUT_CREDITS = "Credits...";
        internal const String MI_ABOUT_MAKE_PAYMENT = "Make Payment...";

        // Message Constants
        internal const String Msg_0003 = "A title for this connection must be entered";
        /// <summary>
        /// The compiler turns each \n and \r into a single control character, so the stored text
        /// holds line-break characters rather than backslashes. Four such characters sit between
        /// the last statement and the closing question.
        /// </summary>
        internal const String Msg_0011 = "A new version of TorlaTra is available. \n\rWe strongly recommend that you upgrade. \n\rIf you do decide to upgrade, the application will close and the Upgrade Setup will launch in your browser. \n\r\n\rDo you want to upgrade?";
        internal const String Msg_0012 = "Upgrade Notification";
        internal const String Msg_0013 = "Thank you for installing TorlaTra. Please enter the following information in order to proceed.";
        internal const String Msg_0014 = "License key is invalid.";
        internal const String Msg_0015 = "No more License keys are available.";
        internal const String Msg_0020 = "Select DataSource to Export to";
        internal const String Msg_0021 = "Unable to share the selected directory";
        internal const String Msg_0022 = "UNC Path must be entered";
        internal const String Msg_0023 = "UserID must be entered";
        /// <summary>
        /// Msg_0024, Msg_0109 and PasswordsEnteredDoNotMatch hold identical text, as do Msg_0023
        /// and Msg_0106. They are separate constants, so rewording one leaves the others as they
        /// are.
        /// </summary>
        internal const String Msg_0024 = "Passwords entered do not match";
        internal const String Msg_0025 = "You can login only after you have connected to TorlaTra Repository";
        internal const String Msg_0026 = "Login";
        internal const String Msg_0027 = "You can add a new user only after you have connected to TorlaTra Repository";
        internal const String Msg_0028 = "Create User";
        internal const String Msg_0029 = "An error occurred while trying to add user to the database";
        /// <summary>
        /// The + pieces are joined at compile time, because concatenating constant strings is
        /// itself a constant expression; the result is one literal. It quotes the 'Open' column and
        /// the 'Create New...' button text, and the latter has to be kept in step with CREATE_NEW
        /// by hand.
        /// </summary>
        internal const String Msg_0030 = "Below is the list of your saved connections.\n\r " +
            "Click on one or more checkboxes under the 'Open' column to open those connections. \n\r" +
            "If the connection you want to open is not listed, click the 'Create New...' button";
        internal const String Msg_0031 = "Invalid UserID and/or Password";
        internal const String Msg_0032 = "Directory Name must be entered";
        internal const String Msg_0033 = "Directory does not exist";
        internal const String Msg_0037 = "Path can not be left blank";
        /// <summary>
        /// Five pieces joined at compile time into a single constant; each escape sequence is one
        /// control character in the stored value.
        /// </summary>
        internal const String Msg_0038 = "Each data type supported by the source database must be mapped to a suitable data type for the target database. \r" +
            "The table below shows the system generated data type mapping. \r" +
            "Please ensure that the data types are compatible. \n\r" +
            "If a source data type could not be auto-mapped, then, you must select an appropriate target data type and size (if applicable) for it.\n\r" +
            "Depending on your Operating System, you may have to click twice to select a 'New Target Type Name'.";
        internal const String Msg_0039 = "Each source data type must be mapped to a target data type";

        /// <summary>
        /// Required-field messages from Msg_0101 to Msg_0109; each names one empty field and takes
        /// no placeholder.
        /// </summary>
        internal const String Msg_0101 = "First name must be entered";
        internal const String Msg_0102 = "Last name must be entered";
        internal const String Msg_0103 = "Email address must be entered";
        internal const String Msg_0104 = "Company Name must be entered";
        internal const String Msg_0105 = "Telephone number must be entered";
        internal const String Msg_0106 = "UserID must be entered";
        internal const String Msg_0107 = "Password must be entered";
        internal const String Msg_0108 = "Confirm Password must be entered";
        internal const String Msg_0109 = "Passwords entered do not match";
        /// <summary>
        /// The prefix here is MSG_, while its neighbours use Msg_. C# names are case-sensitive, so
        /// a reference must use the exact case shown.
        /// </summary>
        internal const String MSG_0110 = "Executing SQL, Please wait...";
        /// <summary>
        /// {0} takes the table name: String.Format(MSG_0111, "Orders") gives "Are you sure you want
        /// to remove all data from table 'Orders'?". Calling Format with no argument throws
        /// FormatException, because index 0 has no value.
        /// </summary>
        internal const String MSG_0111 = "Are you sure you want to remove all data from table '{0}'?";
        internal const String Msg_0112 = "Truncate Table";
        internal const String Msg_0113 = "Drop Table";
        /// <summary>
        /// Same single placeholder as MSG_0111; {0} is filled with the name of the table being
        /// dropped.
        /// </summary>
        internal const String MSG_0114 = "Are you sure you want to drop table '{0}'";
        internal const String Msg_0115 = "New name for the table must be entered";
        internal const String Msg_0116 = "Rename Table";
        internal const String Msg_0118 = "Progress";
        internal const String Msg_0119 = "Select Catalog";
        internal const String Msg_0120 = "Select Schema";
        internal const String Msg_0121 = "Next";
        internal const String Msg_0122 = "Previous";
        internal const String Msg_0123 = "Select Options for Database Copy";
        /// <summary>
        /// Quotes 'Run Setup', the same text as BTN_TEXT_RUN_SETUP, so the two must be changed
        /// together to stay consistent.
        /// </summary>
        internal const String Msg_0124 = "TorlaTra will automatically close if you chose to 'Run Setup'";
        internal const String Msg_0125 = "Select directory in which to store the generated .html files";
        /// <summary>
        /// Msg_0126 to Msg_0139 are headings and progress lines; those with {0} take a name to
        /// insert between the quotes.
        /// </summary>
        internal const String Msg_0126 = "TorlaTra - Schema Objects";
        internal const String Msg_0127 = "Generating HTML for Index of Schema Objects...";
        internal const String Msg_0128 = "Index of Schema Objects";
        internal const String Msg_0129 = "Index of Schema Objects in '{0}'";
        internal const String Msg_0130 = "Completed HTML Generation for Index of Schema Objects...";
        internal const String Msg_0131 = "Generating Style Sheet...";
        internal const String Msg_0132 = "All Done...";
        internal const String Msg_0133 = "Reading List of Tables...";
        /// <summary>
        /// {0} takes a count: String.Format(Msg_0134, 12) gives "List of Tables Read. Found 12
        /// tables...". Format converts the argument to text, so an int or a long works equally.
        /// </summary>
        internal const String Msg_0134 = "List of Tables Read. Found {0} tables...";
        internal const String Msg_0135 = "Generating HTML for List of Tables...";
        internal const String Msg_0136 = "List of Tables";
        internal const String Msg_0137 = "List of Tables in '{0}'";
        internal const String Msg_0138 = "Generating HTML for List of Columns in Table: '{0}'";
        internal const String Msg_0139 = "List of Columns in Table: '{0}'";

        /// <summary>
        /// Confirmation text for emptying every table; MSG_0184 asks the same question limited to
        /// one catalog.
        /// </summary>
        internal const String MSG_0140 = "Are you sure you want to remove all data from every table?";
        internal const String Msg_0141 = "Truncate All Tables";
        internal const String MSG_0142 = "Are you sure you want to drop All tables?";
        internal const String Msg_0143 = "Drop All Tables";
        internal const String Msg_0144 = "Column name to search must be entered";
        /// <summary>
        /// Two wordings for a column-name search, contains versus starts with. {0} is the searched
        /// text, so "id" gives "With Column names containing 'id'".
        /// </summary>
        internal const String Msg_0145 = "With Column names containing '{0}'";
        internal const String Msg_0146 = "With Column names starting with '{0}'";
        /// <summary>
        /// Column validation messages; {0} takes the column name.
        /// </summary>
        internal const String Msg_0147 = "Duplicate Column Name: {0}";
        internal const String Msg_0148 = "Column: {0} was deleted and then added back";
        internal const String Msg_0149 = "Table name must be entered";
        internal const String Msg_0150 = "Table must have at least one column";
        internal const String Msg_0151 = "No DataType selected for Column: {0}";
        internal const String Msg_0152 = "A Query is any executable SQL statement stored under a given name. \n\r" +
            "Queries are public entities and are thus, visible to all repository users.";
        internal const String Msg_0153 = "Missing Parameter Name";
        /// <summary>
        /// The letters pair with the words by position: 'b' with bool or boolean, 'd' with date or
        /// datetime, 's' with string, 'n' with numeric or number. The text only describes the
        /// accepted forms and checks nothing itself.
        /// </summary>
        internal const String Msg_0154 = "Parameter data type can be one of 'b', 'd', 's', 'n' (or 'bool'/'boolean', 'date'/'datetime', 'string', 'numeric'/'number' respectively)";
        /// <summary>
        /// Msg_0155 to Msg_0165 describe a 'Table' specification. It is the keyword followed by a
        /// bracketed part holding at least minValue, maxValue, a table name and a value column
        /// name.
        /// </summary>
        internal const String Msg_0155 = "The 'Table' keyword must be followed by '['";
        internal const String Msg_0156 = "The 'Table' keyword must end with ']'";
        /// <summary>
        /// Together these texts state the range rule: MinValue is an integer of at least 1,
        /// MaxValue is an integer of at least 0, and MinValue is not above MaxValue. A min of 0
        /// breaks the first part, and a min of 5 with a max of 3 breaks the ordering.
        /// </summary>
        internal const String Msg_0157 = "MinValue must be numeric and >= 1";
        internal const String Msg_0158 = "MinValue can not be more than MaxValue";
        internal const String Msg_0159 = "MaxValue must be numeric and >= 0";
        internal const String Msg_0160 = "The 'Table' specification must include at a minimum, the minValue, the maxValue, the table name and the value column name";
        internal const String Msg_0161 = "The Minimum Value parameter in the 'Table' specification must be 1 or greater";
        internal const String Msg_0162 = "The Minimum Value parameter in the 'Table' specification must be a integer number";
        internal const String Msg_0163 = "The Maximum Value parameter in the 'Table' specification must be 0 or greater";
        internal const String Msg_0164 = "The Minimum Value parameter in the 'Table' specification can not be more than the Maximum Value";
        internal const String Msg_0165 = "The Maximum Value parameter in the 'Table' specification must be a integer number";

        /// <summary>
        /// These texts state the name rule: the first character is a letter, and the rest are
        /// letters, digits or underscores. "_id" breaks the first part, "id-2" breaks the second,
        /// and "row_2" meets both.
        /// </summary>
        internal const String Msg_0166 = "Parameter name must start with an Alpha character";
        internal const String Msg_0167 = "Parameter name can contain alpha, numeric and/or underscore (_) characters only";
        internal const String Msg_0168 = "Parameter title can not contain a comma character";
        internal const String Msg_0169 = "Verification Succesful";
        /// <summary>
        /// {0} takes the error text, so "Timeout" gives "Query execution failed with error message:
        /// Timeout". Braces inside the argument are copied as they are, because only the format
        /// string is parsed for placeholders.
        /// </summary>
        internal const String Msg_0170 = "Query execution failed with error message: {0}";
        internal const String Msg_0171 = "Query successfully saved";
        internal const String Msg_0172 = "Query could not be saved";
        internal const String Msg_0173 = "Please select a query first!";
        internal const String Msg_0175 = "Operation in progress. Please wait...";

        /// <summary>
        /// ColumnSet messages; Msg_0180 is the only one in this group that describes a name clash.
        /// </summary>
        internal const String Msg_0176 = "You must select or enter a name for the ColumnSet";
        internal const String Msg_0177 = "ColumnSet name must be entered";
        internal const String Msg_0178 = "ColumnSet successfully saved";
        internal const String Msg_0179 = "ColumnSet successfully deleted";
        internal const String Msg_0180 = "A ColumnSet by this name already exists. Please use a different name";

        /// <summary>
        /// {0} names the thing to be created, so "database" gives "The name of the database to
        /// create must be entered".
        /// </summary>
        internal const String Msg_0181 = "The name of the {0} to create must be entered";

        /// <summary>
        /// {0} takes the database name. Any extra arguments passed to String.Format are ignored,
        /// because the text has no further placeholder.
        /// </summary>
        internal const String MSG_0182 = "Are you sure you want to drop database '{0}'";
        internal const String Msg_0183 = "Drop Database";

        /// <summary>
        /// Catalog-scoped forms of MSG_0140 and MSG_0142; {0} takes the catalog name, so "Sales"
        /// gives "...drop All tables in catalog 'Sales'?".
        /// </summary>
        internal const String MSG_0184 = "Are you sure you want to remove all data from every table in catalog '{0}'?";
        internal const String MSG_0185 = "Are you sure you want to drop All tables in catalog '{0}'?";

        /// <summary>
        /// Primary-key checks for comparing two tables: the texts require that both tables have a
        /// primary key and that both keys cover the same columns.
        /// </summary>
        internal const String MSG_0186 = "The reference table does not have a Primary key";
        internal const String MSG_0187 = "The table being compared to does not have a Primary key";
        internal const String MSG_0188 = "The tables being compared do not same columns in their Primary keys";
        /// <summary>
        /// {0} takes the connection target, so "Local" gives "Unable to establish connection to:
        /// Local".
        /// </summary>
        internal const String MSG_0189 = "Unable to establish connection to: {0}";
        /// <summary>
        /// Three placeholders in order: table, rows shown, total rows. String.Format(MSG_0190,
        /// "Orders", 100, 2500) gives "Showing data from table 'Orders'. Number of rows displayed:
        /// 100 out of 2500". Supplying only two arguments throws FormatException at {2}.
        /// </summary>
        internal const String MSG_0190 = "Showing data from table '{0}'. Number of rows displayed: {1} out of {2}";
        internal const String MSG_0191 = "Columns in table";
        /// <summary>
        /// {0} is the table name and {1} the row count, so "Orders" and 3 give "Showing Indexes of
        /// table 'Orders'. Number of rows: 3".
        /// </summary>
        internal const String MSG_0192 = "Showing Indexes of table '{0}'. Number of rows: {1}";
        /// <summary>
        /// {0} takes a query title, and {1} takes free text appended after the period.
        /// </summary>
        internal const String MSG_0193 = "Query: '{0}'. {1}";
        internal const String MSG_0194 = "When file name is specified, the directory name must also be specified";
        internal const String MSG_0195 = "The specified directory does not exist";
        /// <summary>
        /// {0} is the subject of each sentence, the thing that lacks the support, so "X" gives "X
        /// does not support editing existing columns". MSG_0196 covers both editing and deleting,
        /// while MSG_0197 and MSG_0198 cover one each.
        /// </summary>
        internal const String MSG_0196 = "{0} does not support editing or deleting existing columns";
        internal const String MSG_0197 = "{0} does not support editing existing columns";
        internal const String MSG_0198 = "{0} does not support deleting existing columns";
        internal const String MSG_0199 = "{0} does not support the selected operation";

        internal const String MSG_0200 = "You must select a connection";
        internal const String MSG_0201 = "Connection to target data source could not be established.";
        internal const String MSG_0202 = "Directory could not be shared.";

        internal const String MSG_0203 = "Warning!";
        /// <summary>
        /// Same pattern as MSG_0196 to MSG_0199, with {0} as the subject of the sentence.
        /// </summary>
        internal const String MSG_0204 = "{0} does not support truncating a table";
        internal const String MSG_0205 = "You must login to the selected repository before proceeding";
        internal const String MSG_0206 = "Only repository administrators can create new user accounts.";
        internal const String Msg_0207 = "Repository Title must be entered";
        internal const String Msg_0208 = "Company's name must be entered";
        internal const String Msg_0209 = "Company's address must be entered";
        internal const String Msg_0210 = "Corporate Id you entered is invalid";
        internal const String Msg_0211 = "Please select a table first!";
        internal const String Msg_0212 = "Please select a filter first!";
        internal const String Msg_0213 = "Please select a relation first!";
        internal const String Msg_0214 = "Please execute a SQL statement to create a Result Grid first!";
        internal const String Msg_0215 = "The query that produced the Result Grid does not support relations";
        internal const String Msg_0216 = "This customer Id and/or registered email address is not valid";
        /// <summary>
        /// Two pieces joined at compile time; the \n\r between them places the administrator
        /// sentence after line-break characters.
        /// </summary>
        internal const String Msg_0217 = "This customer Id is assigned to another computer.\n\r" +
            "Your system administrator can re-assign this customer Id.";
        /// <summary>
        /// These sentences repeat the edition names held in PERSONAL_EDITION and TEAM_EDITION as
        /// separate literal text, so renaming an edition does not update them.
        /// </summary>
        internal const String Msg_0218 = "This feature is available in Team Edition Only.";
        internal const String Msg_0219 = "This feature is available in Personal and Team Edition Only.";
        /// <summary>
        /// {0} takes the database name, as in MSG_0182.
        /// </summary>
        internal const String MSG_0220 = "Are you sure you want to shrink database '{0}'";
        internal const String Msg_0221 = "Shrink Database";
        /// <summary>
        /// {0} takes the path that could not be found.
        /// </summary>
        internal const String Msg_0222 = "UNC Path {0} not found";
        /// <summary>
        /// In a regular literal each \\ is one backslash, so the stored text reads
        /// '\\ComputerName\ShareName', with two leading backslashes and a single separator.
        /// </summary>
        internal const String Msg_0223 = "UNC Path has the format '\\\\ComputerName\\ShareName'";
        internal const String Msg_0224 = "No new version of TorlaTra is available at this time.\n\rPlease check back later.";
        internal const String Msg_0225 = "Your account has been rejected by your Corporate owner or an administrator.";
        internal const String Msg_0226 = "You must select at least one column";
        internal const String Msg_0227 = "View name must be entered";
        internal const String Msg_0228 = "View SQL must be entered";
        /// <summary>
        /// View counterparts of MSG_0185 and MSG_0142: {0} in MSG_0229 takes the catalog name,
        /// while MSG_0230 has no placeholder.
        /// </summary>
        internal const String MSG_0229 = "Are you sure you want to drop All views in catalog '{0}'?";
        internal const String MSG_0230 = "Are you sure you want to drop All views?";
        internal const String Msg_0231 = "Drop All Views";

        internal const String Msg_Ready = "Ready...";

        /// <summary>
        /// Query form validation: the title, description and SQL statement are each required, and
        /// none may contain a semicolon.
        /// </summary>
        internal const String TitleIsMandatory = "You must enter a unique title for the query";
        internal const String TitleHasSemiColon = "Title must not contain a semi-colon";
        internal const String DescriptionIsMandatory = "You must enter a desciption for the query";
        internal const String DescriptionHasSemiColon = "Description must not contain a semi-colon";
        internal const String SQLStatementIsMandatory = "You must enter the SQL Statement for the query";
        internal const String SQLStatementHasSemiColon = "SQL Statement must not contain a semi-colon";
        internal const String DatabaseNameIsMandatory = "Database name is mandatory.";
        internal const String NewNameMustBeDifferentThanOldName = "New name must be different than old name";
        internal const String MustSelectATable = "You must select a table";
        internal const String UserNameMustBeEntered = "User name must be entered";
        internal const String PasswordMustBeEntered = "Password must be entered";
        internal const String PasswordsEnteredDoNotMatch = "Passwords entered do not match";

        // Dialog box constants - window titles
        internal const String DLG_TITLE_MANAGE_CONNECTIONS = "Manage Connections";
        /// <summary>
        /// Dialog window titles. DLG_TITLE_MANAGE_CONNECTIONS matches
        /// MI_CONNECTIONS_MANAGE_CONNECTIONS without its ellipsis, and the two are held separately.
        /// </summary>
        internal const String DLG_TITLE_SYSTEM_INFORMATION = "System Information";
        internal const String DLG_TITLE_ABOUT_DBEXPLORER = "About TorlaTra";
        internal const String DLG_TITLE_CONTACT_US = "Contact Us";
        internal const String DLG_TITLE_CONFIGURE_SMTP_SETTINGS = "Configure SMTP Settings";
        internal const String DLG_TITLE_CHECK_FOR_UPDATES = "Check for Updates";
        internal const String DLG_TITLE_SELECT_FOLDER = "Select Folder";
        internal const String DLG_TITLE_FIND_SCHEMA_DIFFERENCES = "Find Schema Differences";
        internal const String DLG_TITLE_SEARCH_TABLES_BY_COLUMN_NAME = "Search Tables By Column Name";
        /// <summary>
        /// Holds the same text, "Create Table", as MI_TABLES_GENERATE_SQL_CREATE_TABLE, as a
        /// separate constant.
        /// </summary>
        internal const String DLG_TITLE_CREATE_TABLE = "Create Table";
        internal const String DLG_TITLE_EDIT_TABLE = "Edit Table";
        internal const String DLG_TITLE_CREATE_VIEW = "Create View";
        internal const String DLG_TITLE_EDIT_VIEW = "Edit View";
        internal const String DLG_TITLE_RENAME_VIEW = "Rename View";
        internal const String DLG_TITLE_DROP_VIEW = "Drop View";
        internal const String DLG_TITLE_CREATE_QUERY = "Create Query";
        internal const String DLG_TITLE_EDIT_QUERY = "Edit Query";
        internal const String DLG_TITLE_GET_QUERY_PARAMETERS = "Get Query Parameters";
        internal const String DLG_TITLE_SELECT_COLUMNS = "Select Columns";
        internal const String DLG_TITLE_MANAGE_COLUMNSETS = "Manage ColumnSets";
        internal const String DLG_TITLE_CREATE_DATABASE = "Create Database";
        internal const String DLG_TITLE_CREATE_SCHEMA = "Create Schema";
        internal const String DLG_TITLE_RENAME_DATABASE = "Rename Database";
        internal const String DLG_TITLE_SELECT_TABLE_TO_COMPARE_WITH = "Select Table to compare with";
        internal const String DLG_TITLE_OPTIONS_FOR_GENERATED_CLASS_FILES = "Options for generated class files";
        internal const String DLG_TITLE_SELECT_CONNECTION = "Select Connection";
        internal const String DLG_TITLE_CREATE_REPOSITORY_USER = "Create Repository User";
        internal const String DLG_TITLE_EDIT_REPOSITORY_USER = "Edit Repository User";
        internal const String DLG_TITLE_CONNECT_OR_CREATE_SHARED_REPOSITORY = "Connect to a Shared Repository";
        internal const String DLG_TITLE_LOGIN_TO_SHARED_REPOSITORY = "Login to a Shared Repository";

        // Datagrid Headings
        internal const String GRID_TITLE_REMOVE = "Remove?";
        /// <summary>
        /// Grid column headings; several end in a question mark, which is part of the stored text.
        /// </summary>
        internal const String GRID_TITLE_OPEN_AT_STARTUP = "Open at Startup?";
        internal const String GRID_TITLE_IS_PUBLIC = "Public?";
        internal const String GRID_TITLE_TITLE = "Title";
        internal const String GRID_TITLE_CONNECTION_STRING = "Connection string";
        internal const String GRID_TITLE_CREATED_BY = "Owner";
        internal const String GRID_TITLE_LAST_SYNC_START_TIME = "Last Sync Start Time";
        internal const String GRID_TITLE_LAST_SYNC_END_TIME = "Last Sync End Time";

        // Button Text
        internal const String BTN_TEXT_RENAME = "Rename";
        /// <summary>
        /// Button captions. BTN_TEXT_EXECUTE and MI_QUERIES_EXECUTE_QUERY both hold "Execute", and
        /// BTN_TEXT_CREATE differs from the "Create..." labels only by the ellipsis.
        /// </summary>
        internal const String BTN_TEXT_SAVE_CHANGES = "Save Changes";
        internal const String BTN_TEXT_CLOSE = "Close";
        internal const String BTN_TEXT_SEND = "Send";
        internal const String BTN_TEXT_RUN_SETUP = "Run Setup";
        internal const String BTN_TEXT_FIND_DIFFERENCES = "Find Differences";
        internal const String BTN_TEXT_FIND = "Find";
        internal const String BTN_TEXT_CREATE = "Create";
        internal const String BTN_TEXT_EXECUTE = "Execute";
        internal const String BTN_TEXT_SAVE = "Save";
        internal const String BTN_TEXT_SAVE_AS = "Save As";
    }
}
