/*
 * Holds the message texts the plug-in shows. MSG_003 is a format string that takes a failure
 * reason and a connection string.
 */
using System;

namespace RenneLorBDBPlugIn
{
    internal class UIConstants
    {
        #region UI Constants

        internal const String
            MSG_001 = "Database file name must be entered";
        internal const String
            MSG_002 = "A title for this connection must be entered";
        internal const String
            MSG_003 = "Connection failed. \nReason: {0} \nConnection string:\n{1}";
        #endregion
    }
}
