/*
 * Runs the email-verification step. It shows the address the code was sent to, requires a numeric
 * code, sets that code as VerificationCode on the customer object given to the constructor, and
 * passes the object to WebServicesManager.VerifyEmail. The change-email link opens
 * ChangeEmailAddressDLG with the same object and then rebuilds the message from that object's
 * current address.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using TorlaTra.RenneLorWebServices;
using TorlaTra.Public;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for VerifyEmailAddressUserControl.xaml
    /// </summary>
    public partial class VerifyEmailAddressUserControl : RenneLorUserControl
    {
        #region Private Variables

        private CustomerDOType _customerDO;

        /// <summary>
        /// The {0} placeholder receives the customer's email address. The same text is formatted
        /// again after the change-email dialog closes.
        /// </summary>
        private string MSG_0001 = "An email containing your verification code was sent to your registered email address \n\r{0}\n\rEnter that Verification code below.";

        #endregion // Private Variables


        #region Constructors

        /// <summary>
        /// Constructor parameterized
        /// </summary>
        /// <param name="customerDO"></param>
        public VerifyEmailAddressUserControl(CustomerDOType customerDO)
        {
            // Initialize the control
            InitializeComponent();

            _customerDO = customerDO;
        }

        #endregion // Constructors


        #region UserControl members

        public override string GetTitle()
        {
            return "Verify your email address";
        }

        public override string GetInitialMessage()
        {
            return String.Format(MSG_0001, _customerDO.EmailAddress);
        }

        public override ErrorType ValidateData()
        {
            if (String.IsNullOrEmpty(this.txtVerificationCode.Text.Trim()))
            {
                return new ErrorType("Verification Code must be entered", this.txtVerificationCode);
            }

            int verCode = 0;
            // TryParse turns text such as "12ab", or "9999999999" (beyond Int32 range), into an
            // error message rather than an exception.
            if (!Int32.TryParse(this.txtVerificationCode.Text.Trim(), out verCode))
            {
                return new ErrorType("Verification Code is a numeric number", this.txtVerificationCode);
            }
            else
            {
                _customerDO.VerificationCode = verCode;
                VerifyEmailResponse verifyResponse = WebServicesManager.VerifyEmail(_customerDO);
                // A null response counts as success, as does a response with an empty error
                // message. Only a non-empty ErrorMessage is returned as an error, with focus on
                // the code box.
                if (verifyResponse != null && !String.IsNullOrEmpty(verifyResponse.ErrorMessage))
                {
                    return new ErrorType(verifyResponse.ErrorMessage, this.txtVerificationCode);
                }
            }

            return null; // No error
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
            // Should be the first one who gets activated
            this.txtVerificationCode.Focus();
        }

        /// <summary>
        /// Event handler for change email address
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            ChangeEmailAddressDLG dlg = new ChangeEmailAddressDLG(_customerDO);
            // The dialog's result is ignored, so the message below is refreshed whether or not the
            // change went through.
            dlg.ShowDialog();

            ((BaseDialog)(this.Tag)).ShowMessage(String.Format(MSG_0001, _customerDO.EmailAddress), MessageType.Info);
        }

        #endregion // UI Event Handlers
    }
}
