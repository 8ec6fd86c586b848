/*
 * Hosts a ManageQueriesUserControl in a BaseDialog, passing the connection, catalog and schema
 * through unchanged, and sets the help link.
 */
namespace TorlaTra.Dialogs
{
    public class ManageQueriesDLG : BaseDialog
    {
        public ManageQueriesDLG(string connectionGuid, string catalogName, string schemaName)
            : base(new ManageQueriesUserControl(connectionGuid, catalogName, schemaName))
        {
            HelpLinkID = NonUIConstants.HELP_ID_DLG_MANAGE_QUERIES;
        }
    }
}
