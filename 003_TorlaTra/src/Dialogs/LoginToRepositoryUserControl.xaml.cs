using System.Windows;
using TorlaTra.DataObjects;
using TorlaTra.Public;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for LoginToRepositoryUserControl.xaml
    /// </summary>
    public partial class LoginToRepositoryUserControl : RenneLorUserControl
    {
        private bool _autoLogin;

        internal string UserID { get { return txtUserID.Text.Trim(); } }

        internal string Password { get { return txtPassword.Password.Trim(); } }

        /// <summary>
        /// userID and password fill the fields; with autoLogin they are tried as soon as the
        /// control loads, and the dialog closes if they are accepted.
        /// </summary>
        public LoginToRepositoryUserControl(string userID, string password, bool autoLogin)
        {
            InitializeComponent();
            txtUserID.Text = userID;
            txtPassword.Password = password;
            _autoLogin = autoLogin;
            txtRepositoryTitle.Text = GlobalData.RepositoryTitle + " (" + GlobalData.RepositoryUNCPath + ")";
        }

        public override string GetTitle()
        {
            return "Login to Repository";
        }

        public override string GetInitialMessage()
        {
            return "Enter your UserID and Password for this repository";
        }

        /// <summary>
        /// Checks the UserID and Password against the repository's users.
        /// </summary>
        public override ErrorType ValidateData()
        {
            if (string.IsNullOrEmpty(UserID))
                return new ErrorType("UserID must be entered", txtUserID);

            UserDOType userDO = new UserDOType();
            userDO.UserID = UserID;
            userDO.Pwd = Password;
            if (!GlobalData.DbManager.LoginUser(userDO))
                return new ErrorType("UserID and/or Password is not valid", txtPassword);

            GlobalData.IsAdministrator = userDO.IsAdmin;
            return null;
        }

        private void RenneLorUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (_autoLogin && ValidateData() == null)
            {
                ((BaseDialog)Tag).DialogResult = true;
                return;
            }

            if (string.IsNullOrEmpty(txtUserID.Text))
                txtUserID.Focus();
            else
                txtPassword.Focus();
        }
    }
}
