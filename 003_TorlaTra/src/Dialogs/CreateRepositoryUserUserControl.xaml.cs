using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using TorlaTra.Public;
using TorlaTra.DataObjects;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for CreateRepositoryUserUserControl.xaml
    /// </summary>
    public partial class CreateRepositoryUserUserControl : RenneLorUserControl
    {
        private UserDOType _userDO;
        private CreateRepositoryUserDLG owner;
        /// <summary>
        /// This is set in Loaded and only in create mode. Until then it stays 0, which
        /// GetInitialMessage reports as an empty repository.
        /// </summary>
        private long numUsers;
        private bool modeIsCreate;


        /// <summary>
        /// User ID entered by user
        /// </summary>
        internal string UserID { get { return txtUserID.Text.Trim(); } }
        
        /// <summary>
        /// User Password entered by user
        /// </summary>
        internal string Password { get { return txtPassword.Password.Trim(); } }

        /// <summary>
        /// User Password Verified entered by user
        /// </summary>
        internal string Password2 { get { return txtPassword2.Password.Trim(); } }
        
        /// <summary>
        /// Is Create As Admin selected by user?
        /// </summary>
        internal bool CreateAsAdmin { get { return rbYes.IsChecked.GetValueOrDefault() == true; }}

        /// <summary>
        /// Constructor:
        /// </summary>
        /// <param name="userDO">User to edit; null to create a new user</param>
        public CreateRepositoryUserUserControl(UserDOType userDO = null)
        {
            InitializeComponent();

            // A null user selects create mode with a fresh UserDOType.
            _userDO = userDO;
            if (_userDO == null)
            {
                _userDO = new UserDOType();
                modeIsCreate = true;
            }
            else
                modeIsCreate = false;

            txtRepositoryComputerName.Text = GlobalData.RepositoryUNCPath;
        }

        /// <summary>
        /// Return title for this User Control (used in parent dialog)
        /// </summary>
        public override string GetTitle()
        {
            if (modeIsCreate)
                return ("Create Repository User");
            else
                return ("Edit Repository User");
        }

        /// <summary>
        /// Return the initial instructions message to display in parent dialog
        /// </summary>
        public override string GetInitialMessage()
        {
            if (modeIsCreate)
            {
                if (numUsers <= 0)
                    return ("There are currently no user accounts in the repository.\n\rYou would be granted 'Administrator' privileges by default.");
                else
                    return ("Every user must have an account in the repository.\n\rUse this form to create an account.");
            }
            else
                return("You are editing user with UserId: " + _userDO.UserID);
        }

        /// <summary>
        /// Validate Data in User Control.
        /// Return null if all is OK
        /// Return ERROR FLAG and message if error
        /// </summary>
        /// <returns></returns>
        public override ErrorType ValidateData()
        {
            // Edit mode skips these checks and goes straight to saving, because only the admin
            // flag can change there.
            if (modeIsCreate)
            {
                if (string.IsNullOrEmpty(txtUserID.Text.Trim()))
                    return new ErrorType("UserID must be entered", txtUserID);

                // Both password boxes left empty passes, so an account may be created with an
                // empty password.
                if (string.IsNullOrEmpty(txtPassword.Password.Trim()))
                {
                    if (!string.IsNullOrEmpty(txtPassword2.Password.Trim()))
                        return new ErrorType("Passwords entered do not match", txtPassword);
                }
                else
                    if (!txtPassword2.Password.Equals(txtPassword.Password.Trim()))
                        return new ErrorType("Passwords entered do not match", txtPassword);

            }

            // Validation also saves, so a null return means the user is already stored; an
            // exception's message becomes the error shown.
            try
            {
                if (!SaveUserToDatabase())
                {
                    return new ErrorType("An error occurred while trying to add user to the database");
                }
            }
            catch (System.Exception ex)
            {
                return new ErrorType(ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Save User to the repository database. Return True if success, otherwise False.
        /// </summary>
        private bool SaveUserToDatabase()
        {
            if (modeIsCreate)
            {
                _userDO.UserID = txtUserID.Text.Trim();
                _userDO.Pwd = txtPassword.Password;
                _userDO.IsAdmin = rbYes.IsChecked.GetValueOrDefault() == true;
                return GlobalData.DbManager.AddUser(_userDO);
            }
            else
            {
                _userDO.IsAdmin = rbYes.IsChecked.GetValueOrDefault() == true;
                return GlobalData.DbManager.EditUser(_userDO);
            }
        }

        /// <summary>
        /// Setup this User Control when loaded into parent dialog
        /// </summary>
        private void RenneLorUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Tag must hold the owning CreateRepositoryUserDLG, or this cast throws.
            owner = (CreateRepositoryUserDLG)this.Tag;

            if (modeIsCreate)
            {
                numUsers = GlobalData.DbManager.GetNumberOfUsers();

                // When there are no accounts or the current user is not an administrator, the
                // choice is hidden. rbNo stays checked from the markup, so IsAdmin is saved as
                // false from this control.
                if (numUsers <= 0 || !GlobalData.IsAdministrator)
                {
                    lblCreateAsAdmin.Visibility = Visibility.Hidden;
                    pnlCreateAsAdmin.Visibility = Visibility.Hidden;
                }
                txtUserID.Focus();
            }
            else
            {
                if (!GlobalData.IsAdministrator)
                {
                    // Setting DialogResult closes the dialog for non-administrators. Returning
                    // here leaves the fields unfilled.
                    owner.DialogResult = false;
                    return;
                }

                // Only the administrator choice is editable here. The hidden fields are still
                // filled, but saving in edit mode copies only IsAdmin.
                lblUserID.Visibility = Visibility.Hidden;
                lblPassword.Visibility = Visibility.Hidden;
                lblPassword2.Visibility = Visibility.Hidden;
                txtUserID.Visibility = Visibility.Hidden;
                txtPassword.Visibility = Visibility.Hidden;
                txtPassword2.Visibility = Visibility.Hidden;

                txtUserID.Text = _userDO.UserID;
                txtPassword.Password = _userDO.Pwd;
                txtPassword2.Password = _userDO.Pwd;

                // Setting rbYes to false leaves rbNo checked from the markup.
                rbYes.IsChecked = _userDO.IsAdmin;
            }
        }
    }
}
