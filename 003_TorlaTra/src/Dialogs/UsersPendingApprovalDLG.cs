namespace TorlaTra.Dialogs
{
    class UsersPendingApprovalDLG : BaseDialog
    {
        internal UsersPendingApprovalDLG()
            : base(new UsersPendingApprovalUserControl())
        {
            // The user control is built and passed to BaseDialog before HelpLinkID is set.
            HelpLinkID = 5440;
        }
    }
}
