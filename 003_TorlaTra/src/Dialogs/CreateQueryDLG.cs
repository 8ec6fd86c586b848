/*
 * Shows the create-query control for the given query object as a dialog with its help id.
 */
namespace TorlaTra.Dialogs
{
    public class CreateQueryDLG : BaseDialog
    {
        public CreateQueryDLG(DataObjects.QueryDOType queryDO)
            : base(new CreateQueryUserControl(queryDO))
        {
            HelpLinkID = NonUIConstants.HELP_ID_DLG_CREATE_QUERY;
        }
    }
}
