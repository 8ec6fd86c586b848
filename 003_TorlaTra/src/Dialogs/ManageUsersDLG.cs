using TorlaTra.Public;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Dialog for managing users
    /// </summary>
    class ManageUsersDLG : BaseDialog
    {
        /// <summary>
        /// HelpLinkID selects the online help entry shown by this dialog.
        /// </summary>
        public ManageUsersDLG()
            :
            base(new ManageUsersUserControl())
        {
            // Setup the online help link
            this.HelpLinkID = (int)OnlineHelpLink.ManageUsersDLG;
        }
    }
}
