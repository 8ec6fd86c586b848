/*
 * Fixed user-facing text for the Access plug-in. It covers validation and error messages, progress
 * and result messages for compaction and repair, and labels for tooltips, dialog titles and
 * buttons. Several messages break their lines with embedded \n. MSG_008, MSG_013 and MSG_016 hold
 * composite format placeholders that must be filled before display.
 */
namespace RenneLorAccessPlugIn
{
    internal class  UIConstants
    {
        internal const string MSG_001 = "You must enter the folder in which you would like to create the database";
        internal const string MSG_002 = "You must enter the name of the database to create";
        internal const string MSG_003 = "A title for this connection must be entered";
        internal const string MSG_004 = "The folder you selected for creating the database does not exist";
        internal const string MSG_005 = "The file name you entered for creating the database already exists";
        internal const string MSG_006 = "Database file name must be entered";
        internal const string MSG_007 = "File does not exist";
        /// <summary>
        /// Takes two placeholders: {0} is the failure reason and {1} is the connection string. If
        /// string.Format supplies fewer than two arguments, it throws FormatException.
        /// </summary>
        internal const string MSG_008 = "Connection failed. \nReason: {0} \nConnection string:\n{1}";
        internal const string MSG_009 = "The database file Name was not specified";
        internal const string MSG_010 = "Use this form to set / reset your Microsoft Access database password. \nOnce your password change is successful, the connection will close. \nIf this database is shared with other users, \nensure that you inform them of the password change!";
        internal const string MSG_011 = "Database compaction in progress...\n\nThis may take a few minutes depending on the size of your database.";
        internal const string MSG_012 = "Database compacted";
        /// <summary>
        /// {0} receives the compaction error detail on the line after the fixed text.
        /// </summary>
        internal const string MSG_013 = "An error was encountered while compacting the database.\n{0}";
                
        internal const string MSG_014 = "Database reapir in progress...\n\nThis may take a few minutes depending on the size of your database.";        
        internal const string MSG_015 = "Database successfully repaired";
        /// <summary>
        /// {0} receives the repair error detail after the line break.
        /// </summary>
        internal const string MSG_016 = "Repair Failed:\n{0}";

        internal const string TOOLTIP_CHANGE_PASSWORD = "Change Password";
        internal const string TOOLTIP_REPAIR_DATABASE = "Repair Database";
        internal const string TOOLTIP_COMPACT_DATABASE = "Compact Database";

        internal const string DLG_TITLE_CHANGE_DATABASE_PASSWORD = "Change Database Password";
        internal const string DLG_TITLE_COMPACT_DATABASE = "Compact Database";
        internal const string DLG_TITLE_REPAIR_DATABASE = "Repair Database";

        internal const string BTN_CHANGE_PASSWORD = "Change Password";
        internal const string BTN_CLOSE = "Close";
    }
}
