/*
 * Dialog hosting the repository login control, prefilled with an optional user ID, password and
 * auto-login flag. It exposes the control's current UserID and Password as read-only properties.
 */
namespace TorlaTra.Dialogs
{
    public class LoginToRepositoryDLG : TorlaTra.Dialogs.BaseDialog
    {
		public LoginToRepositoryDLG(string userID = null, string password = null, bool autoLogin = false)
            : base(new LoginToRepositoryUserControl(userID, password, autoLogin))
        {
            HelpLinkID = NonUIConstants.HELP_ID_DLG_LOGIN_TO_SHARED_REPOSITORY;
        }
        public string UserID
        {
            get { return ((LoginToRepositoryUserControl)UserControl).UserID; }
        }
        public string Password
        {
            get { return ((LoginToRepositoryUserControl)UserControl).Password; }
        }
	}
}
