using System;

namespace RenneLorSQLitePlugIn
{
    /// <summary>
    /// Message texts for this add-in.
    /// </summary>
    internal class UIConstants
    {
        #region UI Constants

        internal const String
            MSG_001 = "Database file name must be entered";
        #endregion
    }
}
