/*
 * Dialog that hosts a ManageFiltersUserControl for the given connection, catalog, schema and
 * optional table, using the manage-filters help ID.
 */
namespace TorlaTra.Dialogs
{
    public class ManageFiltersDLG : BaseDialog
    {
        public ManageFiltersDLG(string connectionGuid, string catalogName, string schemaName, string tableName = null)
            : base(new ManageFiltersUserControl(connectionGuid, catalogName, schemaName, tableName))
        {
            HelpLinkID = NonUIConstants.HELP_ID_DLG_MANAGE_FILTERS;
        }
    }
}
