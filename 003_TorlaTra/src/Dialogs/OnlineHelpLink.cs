namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Help ids of dialogs that name theirs by enum; the values are NonUIConstants' HELP_ID_DLG_* ids.
    /// </summary>
    public enum OnlineHelpLink
    {
        ManageUsersDLG = NonUIConstants.HELP_ID_DLG_MANAGE_USERS,
        SelectTableDLG = NonUIConstants.HELP_ID_DLG_SELECT_TABLE
    }
}
