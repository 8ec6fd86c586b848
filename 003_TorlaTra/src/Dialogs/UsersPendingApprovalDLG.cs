/*
 * Hosts the UsersPendingApprovalUserControl in a BaseDialog, creatable only within the assembly,
 * and sets its help link.
 */
namespace TorlaTra.Dialogs
{
    class UsersPendingApprovalDLG : BaseDialog
    {
        internal UsersPendingApprovalDLG()
            : base(new UsersPendingApprovalUserControl())
        {
            HelpLinkID = NonUIConstants.HELP_ID_DLG_USERS_PENDING_APPROVAL;
        }
    }
}
