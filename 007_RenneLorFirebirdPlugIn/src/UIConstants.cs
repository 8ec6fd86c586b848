/*
 * Holds the fixed text the plug-in's forms can show: validation and status messages, tooltips,
 * dialog titles and button captions. Every member is an internal const, so its value is compiled
 * into each use within the assembly and the class carries no state. Some messages hold
 * composite-format placeholders such as {0} that must be filled before display.
 */
using System.Windows;

namespace RenneLorFirebirdPlugIn
{
    /// <summary>
    /// Declares only constants, so nothing in it needs an instance.
    /// </summary>
    class UIConstants
    {
        #region Controls messages constants 

        /// <summary>
        /// MSG_001 to MSG_007 word checks on empty or invalid folder, name, title and file entries,
        /// while MSG_008 takes the failure reason as {0} and the connection string as {1}, each
        /// after a line break.
        /// </summary>
        internal const string MSG_001 = "You must enter the folder in which you would like to create the database";
        internal const string MSG_002 = "You must enter the name of the database to create";
        internal const string MSG_003 = "A title for this connection must be entered";
        internal const string MSG_004 = "The folder you selected for creating the database does not exist";
        internal const string MSG_005 = "The file name you entered for creating the database already exists";
        internal const string MSG_006 = "Database file name must be entered";
        internal const string MSG_007 = "File does not exist";
        internal const string MSG_008 = "Connection failed. \nReason: {0} \nConnection string:\n{1}";        
        
        internal const string MSG_009 = "The database file Name was not specified";
        
        /// <summary>
        /// Joining string literals with + still yields a compile-time constant, and the embedded \n
        /// breaks the text into lines.
        /// </summary>
        internal const string MSG_010 = "Use this form to set / reset your Microsoft Access database password. \n" +
                           "Once your password change is successful, the connection will close. \n" +
                           "If this database is shared with other users, \n" +
                           "ensure that you inform them of the password change!";
        internal const string MSG_011 = "Database compaction in progress...\n\n" +
                             "This may take a few minutes depending on the size of your database.";
        internal const string MSG_012 = "Database compacted";
        /// <summary>
        /// {0} takes the error detail, as in MSG_016.
        /// </summary>
        internal const string MSG_013 = "An error was encountered while compacting the database.\n{0}";
        internal const string MSG_014 = "Database reapir in progress...\n\n" +
                             "This may take a few minutes depending on the size of your database.";
        internal const string MSG_015 = "Database successfully repaired";
        internal const string MSG_016 = "Repair Failed:\n{0}";

        #endregion 

        #region Tooltip messages constants 
        /// <summary>
        /// These tooltip texts match the dialog titles and the password button caption below.
        /// </summary>
        internal const string TOOLTIP_CHANGE_PASSWORD = "Change Password";
        internal const string TOOLTIP_REPAIR_DATABASE = "Repair Database";
        internal const string TOOLTIP_COMPACT_DATABASE = "Compact Database";
        #endregion 
            
        #region Dialog titles constants 

        internal const string DLG_TITLE_CHANGE_DATABASE_PASSWORD = "Change Database Password";
        internal const string DLG_TITLE_COMPACT_DATABASE = "Compact Database";
        internal const string DLG_TITLE_REPAIR_DATABASE = "Repair Database";
        
        internal const string BTN_CHANGE_PASSWORD = "Change Password";
        internal const string BTN_CLOSE = "Close";

        #endregion 

    }
}
