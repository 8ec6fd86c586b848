using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;

using TorlaTra.DataObjects;
using TorlaTra.RenneLorWebServices;
using TorlaTra.Public;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for RegistrationUserControl.xaml
    /// </summary>
    public partial class RegistrationUserControl : RenneLorUserControl
    {
        #region Private Variables

        RegistrationDLG ownerWindow;
        string _message = null;

        /// <summary>
        /// These are captured in GetAccountInfo and restored when re-verification of a changed
        /// email is abandoned.
        /// </summary>
        string _originalEmailAddress;
        bool _originalIsEmailVerified;
        CustomerDOType _customerDO;
        #endregion //Private Variables


        #region Constructors

        /// <summary>
        /// Default Constructor 
        /// </summary>
        public RegistrationUserControl(string message = null)
        {
            // Initialize the control
            InitializeComponent();

            _message = message;
        }

        #endregion // Constructors


        #region Properties

        /// <summary>
        /// CustomerDO that was created using the Account info
        /// </summary>
        internal CustomerDOType AccountInfo
        {
            get { return _customerDO; }
        }

        #endregion // Properties


        #region UserControl members

        /// <summary>
        /// Return the Title to this usercontrol
        /// </summary>
        /// <returns></returns>
        public override string GetTitle()
        {
            return "Registration";
        }

        /// <summary>
        /// Return the Message to be displayed when this usercontrol is created
        /// </summary>
        /// <returns></returns>
        public override string GetInitialMessage()
        {
            // Precedence is the explicit message, then the stored customer id, then the default
            // introduction.
            if (!string.IsNullOrEmpty(_message))
            {
                return _message;
            }
            else if (GlobalData.CustomerId > 0)
            {
                return "Your unique customer Id is: " + GlobalData.CustomerId.ToString();
            }
            else
            {
                return "Use this form to register your copy of TorlaTra software." +
                    "\n\rUpon successful registration, license keys will be obtained automatically from " +
                    "BraleDex servers.";
            }
        }

        /// <summary>
        /// COmmand handler. Calls the service interface
        /// and returns the result of the call
        /// </summary>
        /// <returns>ErrorType, null when there is no error</returns>
        public override ErrorType ValidateData()
        {
            ErrorType err = null;

            // Get the First name
            if (this.txtFirstName.Text == null || this.txtFirstName.Text.Trim().Length == 0)
            {
                return new ErrorType("First name must be entered", this.txtFirstName);
            }

            // Get the Last name
            if (this.txtLastName.Text == null || this.txtLastName.Text.Trim().Length == 0)
            {
                return new ErrorType("Last name must be entered", this.txtLastName);
            }

            // Email Address must be enterer
            if (this.txtEmailAddress.Text == null || this.txtEmailAddress.Text.Trim().Length == 0)
            {
                return new ErrorType("Email address must be entered", this.txtEmailAddress);
            }

            // Corp Id, if entered, validate it
            if (!string.IsNullOrEmpty(this.txtCorpId.Text.Trim()))
            {
                // Lets see if it is valid corp Id
                try
                {
                    // long.Parse throws on non-numeric or out-of-range text. The catch below
                    // reports that, and any exception from the lookup, as an invalid corporate id.
                    long corpId = long.Parse(this.txtCorpId.Text.Trim());
                    if (0 >= corpId)
                    {
                        return new ErrorType("Corporate Id you entered is invalid", this.txtCorpId);
                    }

                    // If its the same as before, there is no need to do this again
                    if (GlobalData.CorpId != corpId)
                    {
                        GetCorpDetailsResponse resp = WebServicesManager.GetCorpDetails(corpId);
                        if (STATUS_CODE.Success != resp.StatusCode)
                        {
                            return new ErrorType(resp.ErrorMessage, this.txtCorpId);
                        }
                        GlobalData.CorpId = corpId;
                    }
                }
                catch (Exception)
                {
                    return new ErrorType("Corporate Id you entered is invalid", this.txtCorpId);
                }
            }

            // UserID must be entered
            if (this.txtUserID.Text == null || this.txtUserID.Text.Trim().Length == 0)
            {
                return new ErrorType("UserID must be entered", this.txtUserID);
            }

            // Password must be entered
            if (this.txtPassword.Password == null || this.txtPassword.Password.Trim().Length == 0)
            {
                return new ErrorType("Password must be entered", this.txtPassword);
            }

            // Confirm Password must be confirmed
            if (this.txtConfirmPassword.Password == null || this.txtConfirmPassword.Password.Trim().Length == 0)
            {
                return new ErrorType("Confirm Password must be entered", this.txtConfirmPassword);
            }

            // Finally
            // Validate password entered in the 2 fields
            // to make sure that it matches
            if (this.txtPassword.Password != this.txtConfirmPassword.Password)
            {
                return new ErrorType("Passwords entered do not match", this.txtConfirmPassword);
            }

            if (null == err)
            {
                // Most likely to succeed. Disable the buttons to prevent from multiple attempts
                ownerWindow.GetOkButton().IsEnabled = false;
                // The buttons stay disabled on success. The finally block re-enables them only
                // when an error is returned, so the user can correct the form.
                ownerWindow.GetCancelButton().IsEnabled = false;
                Utils.DoEvents();

                // The default busy cursor gets shown in the parent owner window
                // Hence, explicitly, activating our modeless dialog
                try
                {
                    StatusDLG.Instance.Reset();
                    StatusDLG.Instance.Message = "Setting up your account...\n\rPlease wait...";
                    StatusDLG.Instance.Show();
                    err = SetupNewAccount();
                }
                finally
                {
                    // The status dialog is hidden even if SetupNewAccount throws.
                    StatusDLG.Instance.Hide();

                    if (null != err)
                    {
                        ownerWindow.GetOkButton().IsEnabled = true;
                        ownerWindow.GetCancelButton().IsEnabled = true;
                    }
                }
            }

            return err;
        }

        /// <summary>
        /// Can be called from many places
        /// - Newly created account and
        /// - Verify Email failed and needs to be updated to the user specified email address
        /// </summary>
        /// <returns></returns>
        private ErrorType SetupNewAccount()
        {
            // A failed account lookup, here or in GetAccountInfo, leaves no object.
            if (null == _customerDO)
            {
                return new ErrorType("Account information could not be obtained at this time. Please try again later.");
            }

            // Fields not on the form keep the values _customerDO already has, either loaded in
            // GetAccountInfo or defaulted in InitializeUI.
            _customerDO.FirstName = this.txtFirstName.Text;
            _customerDO.MiddleInitial = this.txtMiddleInitial.Text;
            _customerDO.LastName = this.txtLastName.Text;
            _customerDO.EmailAddress = this.txtEmailAddress.Text;
            _customerDO.CompanyName = this.txtCompanyName.Text;
            _customerDO.TelephoneNumber = this.txtTelNumber.Text;
            _customerDO.UserId = this.txtUserID.Text;
            _customerDO.Password = this.txtPassword.Password;
            // With an empty box, CorpId keeps whatever value the object already carried.
            if (!string.IsNullOrEmpty(this.txtCorpId.Text))
            {
                _customerDO.CorpId = long.Parse(this.txtCorpId.Text);
            }
            _customerDO.ComputerName = Dns.GetHostName();

            // Generate the request
            CreateAccountV3Request req = new CreateAccountV3Request();
            req.Credentials = AppCredentials.GetCredentials();
            req.CustomerDO = _customerDO;

            // Call the service interface
            RenneLorWebServicesSoapClient mydbTServicesClient = new RenneLorWebServicesSoapClient();
            CreateAccountV3Response resp = null;
            try
            {
                // This is valid only for Personal edition 
                // For Team edition, Corporate License will be assumed, and hence No need to generate Keys at startup
                resp = mydbTServicesClient.CreateAccount3(req);
                if (null == resp)
                {
                    // long.MaxValue, not zero, marks the attempt as deferred. Returning null lets
                    // the dialog finish without an error, so the user keeps using the application.
                    GlobalData.CustomerId = long.MaxValue; // Defer to next attempt
                    ShowMessage.ShowError("Account could not be created at this time. " +
                        "\n\rPlease continue to use TorlaTra. " +
                        "\n\rYou will be asked to Register again when you start TorlaTra next time." +
                        "\n\rWe regret the inconvenience caused.");
                    return null; // This not a fatal error. User can continue to use the app
                }
            }
            catch (Exception)
            {
                GlobalData.CustomerId = long.MaxValue; // Defer to next attempt
                ShowMessage.ShowError("Account could not be created at this time. " +
                    "\n\rPlease continue to use TorlaTra. " +
                    "\n\rYou will be asked to Register again when you start TorlaTra next time." +
                    "\n\rWe regret the inconvenience caused.");
                return null; // This not a fatal error. User can continue to use the app
            }

            // Since its been created successfully, get the CustomerId
            if (0 == resp.CustomerId) // Should not happen when status code is 0
            {
                // Most likey user is trying to use our page to 
                // modify his account
                if (resp.ErrorMessage.ToLower().Contains("duplicate"))
                {
                    return new ErrorType("This userId has already been taken. Please try a different one."); ;
                }
                GlobalData.CustomerId = long.MaxValue; // Defer to next attempt
                ShowMessage.ShowError("Account could not be created at this time. " +
                    "\n\rPlease continue to use TorlaTra. " +
                    "\n\rYou will be asked to Register again when you start TorlaTra next time." +
                    "\n\rWe regret the inconvenience caused.");
                return null;
            }

            // Success:Account has been created/Account Info has been updated
            // Get the Account information after creating the account,
            // since the customer Id gets generated on the Web server
            _customerDO = WebServicesManager.GetCustomerDetails(resp.CustomerId);
            if (null == _customerDO)
            {
                return new ErrorType("Account information could not be obtained at this time. Please try again later.");
            }

            // verify email when email is not yet verified
            if (GlobalData.CustomerId == 0)
            {
                VerifyEmailAddressDLG dlg = new VerifyEmailAddressDLG(_customerDO);
                bool? bRet = dlg.ShowDialog();
                if (!bRet.GetValueOrDefault() || !bRet.HasValue)
                {
                    // Go back to the main Registration form for correction
                    ownerWindow.DialogResult = false; // Not successful
                    return null;
                }

                _customerDO.IsEmailVerified = true;

                // GlobalData must be set before saving, because the save reads the ids from
                // GlobalData rather than from _customerDO.
                GlobalData.CustomerId = _customerDO.CustomerId;
                GlobalData.CorpId = _customerDO.CorpId;

                SaveCustomerIdAndCorpIdInLocalRepository();

                // License keys are fetched only after the ids are stored locally, and only on
                // first registration.
                WebServicesManager.GenerateLicenseKeysAndSaveInLocalRepository(GlobalData.PlugInDOs);
            }
            else
            {
                // If the Email Address has been changed, ask for verification code again
                if (!_customerDO.IsEmailVerified)
                {
                    VerifyEmailAddressDLG dlg = new VerifyEmailAddressDLG(_customerDO);
                    bool? bRet = dlg.ShowDialog();
                    if (!bRet.GetValueOrDefault() || !bRet.HasValue)
                    {
                        // The original email and verified flag are restored before the request is
                        // sent again.
                        _customerDO.EmailAddress = _originalEmailAddress;
                        _customerDO.IsEmailVerified = _originalIsEmailVerified;
                        mydbTServicesClient.CreateAccount3(req);

                        // Go back to the main Registration form for correction
                        ownerWindow.DialogResult = false; // Not successful
                        return null;
                    }

                    _customerDO.IsEmailVerified = true;
                }

                // Make sure that it updates the local repository
                GlobalData.CustomerId = _customerDO.CustomerId;
                GlobalData.CorpId = _customerDO.CorpId;
                SaveCustomerIdAndCorpIdInLocalRepository();
            }

            return null;
        }

        #endregion // UserControl members


        #region UI Event Handlers

        /// <summary>
        /// Form Loaded event: Set the context on the form
        /// and populate the UI
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RenneLorUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Tag must be the RegistrationDLG, or the cast throws. ValidateData depends on
            // ownerWindow being set here.
            ownerWindow = (RegistrationDLG)this.Tag;
            this.InitializeUI();
        }

        /// <summary>
        /// Make UI ready for user input
        /// Additionally help the user a bit, if applicable
        /// </summary>
        private void InitializeUI()
        {
            // A registered user's object is replaced by GetAccountInfo. New users fill this blank
            // one.
            _customerDO = new CustomerDOType();

            // CorpId must not be visible if edition is personal, since 
            // If that Lable is not visible, its alignment is off
            if (GlobalData.Edition != EditionType.TeamEdition)
            {
                // The label and the panel are collapsed together so the grid rows stay aligned.
                this.lblCorpId.Visibility = Visibility.Collapsed;
                this.pnlCorpId.Visibility = Visibility.Collapsed;
            }

            // Start filling up form elements
            // We may have to collect really a lot
            if (0 < GlobalData.CustomerId)
            {
                // Get the info and display it
                this.GetAccountInfo();

                // Hide the Recover Registration Border
                this.RecoverRegistrationBorder.Visibility = Visibility.Collapsed;

                // You may be able to change everything
                // but dont allow fiddling with UserID
                this.txtUserID.IsEnabled = false;

                // Focus on the first field
                this.txtFirstName.Focus();
            }
            else
            {
                // Ask for CorpID only in case of Team Edition
                if (GlobalData.Edition == EditionType.TeamEdition)
                {
                    // May be specifying corpId is the first thing
                    this.txtCorpId.Focus();
                }
                else
                {
                    this.txtFirstName.Focus();
                }
            }
        }

        /// <summary>
        /// Saved the CustomerId and CorpId in the local repository
        /// </summary>
        private void SaveCustomerIdAndCorpIdInLocalRepository()
        {
            // Settings are keyed by Windows user name plus the numeric setting id as text, so each
            // Windows user keeps separate ids.
            UserSettingsDOType userSettingsDO = new UserSettingsDOType();
            userSettingsDO.UserID = GlobalData.WindowsUserName;
            userSettingsDO.SettingID = ((int)SettingID.CustomerId).ToString();
            userSettingsDO.Value = GlobalData.CustomerId.ToString();
            GlobalData.LocalSysDbManager.SaveUserSettings(userSettingsDO);

            userSettingsDO = new UserSettingsDOType();
            userSettingsDO.UserID = GlobalData.WindowsUserName;
            userSettingsDO.SettingID = ((int)SettingID.CorpId).ToString();
            userSettingsDO.Value = GlobalData.CorpId.ToString();
            GlobalData.LocalSysDbManager.SaveUserSettings(userSettingsDO);
        }

        /// <summary>
        /// Get the account information for the registered user
        /// and fill up the fields
        /// </summary>
        private void GetAccountInfo()
        {
            // On failure the form stays empty, and the original email and verified flag are left
            // unset.
            _customerDO = WebServicesManager.GetCustomerDetails(GlobalData.CustomerId);
            if (null == _customerDO)
            {
                ShowMessage.ShowError("Account information could not be obtained at this time. Please try again later.");
                return;
            }

            // A CorpId of zero means no corporation, so the box is left empty rather than showing
            // 0.
            if (0 < _customerDO.CorpId)
            {
                this.txtCorpId.Text = _customerDO.CorpId.ToString();
            }
            else
            {
                this.txtCorpId.Text = string.Empty;
            }

            // Company name is filled after the corporate id. Setting txtCorpId.Text fires the
            // TextChanged handler, which clears the company name whenever an id is present.
            this.txtFirstName.Text = _customerDO.FirstName;
            this.txtMiddleInitial.Text = _customerDO.MiddleInitial;
            this.txtLastName.Text = _customerDO.LastName;
            this.txtEmailAddress.Text = _customerDO.EmailAddress;
            this.txtCompanyName.Text = _customerDO.CompanyName;
            this.txtTelNumber.Text = _customerDO.TelephoneNumber;
            this.txtUserID.Text = _customerDO.UserId;

            // You cannot change Corp Info 
            // according to the architecture in place
            // For person to person licenses, its allowed.
            // It defaults to zero
            if (0 < _customerDO.CorpId)
            {
                this.txtCorpId.IsEnabled = false;
                this.btnCreateNewCorporation.IsEnabled = false;
                this.txtCompanyName.IsEnabled = false;
            }

            // Save it, since it will be used as a flag on what
            // we need to send back to create account
            _originalEmailAddress = _customerDO.EmailAddress;
            _originalIsEmailVerified = _customerDO.IsEmailVerified;
        }
        /// <summary>
        /// Click event for the Create New Corporate Account button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCreateNewCorporation_Click(object sender, RoutedEventArgs e)
        {
            // The corporate dialog reports its result only through GlobalData.CorpId.
            CreateCorporateAccountDLG dlg = new CreateCorporateAccountDLG(this.ownerWindow);
            dlg.ShowDialog();
            // Any positive CorpId fills and locks the box, including one that was set before the
            // dialog opened.
            if (0 < GlobalData.CorpId)
            {
                // Setting the text also fires txtCorpId_TextChanged, which clears the company
                // name.
                this.txtCorpId.Text = GlobalData.CorpId.ToString();
                this.txtCorpId.IsEnabled = false; // User should not modify this any further
                this.txtCompanyName.IsEnabled = false;
            }
        }

        private void RecoverRegistrationInfoButton_Click(object sender, RoutedEventArgs e)
        {
            RecoverRegistrationInfoDLG dlg = new RecoverRegistrationInfoDLG();
            bool? bRet = dlg.ShowDialog();
            // Only a true result closes the registration dialog as successful. False or null
            // leaves the form open.
            if (!bRet.GetValueOrDefault() || !bRet.HasValue)
            {
                return;
            }

            ((BaseDialog)this.Tag).DialogResult = true; // Successful
        }

        /// <summary>
        /// Whenever CorpId is not an empty string, Company Name must not be enabled.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtCorpId_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The text is not trimmed, so a box holding only spaces still clears and disables the
            // company name.
            if (string.IsNullOrEmpty(this.txtCorpId.Text))
            {
                this.txtCompanyName.IsEnabled = true;
            }
            else
            {
                this.txtCompanyName.Text = string.Empty;
                this.txtCompanyName.IsEnabled = false;
            }
        }

        #endregion // UI Event Handlers
    }
}
