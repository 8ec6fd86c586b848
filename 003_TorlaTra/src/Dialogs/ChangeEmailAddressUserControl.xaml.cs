/*
 * Dialog content for changing a customer's email address. The constructor shows the current
 * address, and ValidateData, run when OK is pressed, checks the new address and sends the updated
 * account to the web service. The address is written onto the shared customer object before the
 * call. It is restored on an exception, a null response, a non-success status or an error message,
 * so the caller's object keeps the new address only when the service accepts it.
 */
using System;
using System.Windows;
using TorlaTra.Public;
using TorlaTra.RenneLorWebServices;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for ChangeEmailAddressUserControl.xaml
    /// </summary>
    public partial class ChangeEmailAddressUserControl : RenneLorUserControl
    {
        /// <summary>
        /// The caller's own object, changed in place rather than copied.
        /// </summary>
        private CustomerDOType _customerDO;

        /// <summary>
        /// On OK the customer's account is updated with the new address; customerDO then holds it.
        /// </summary>
        public ChangeEmailAddressUserControl(CustomerDOType customerDO)
        {
            InitializeComponent();
            _customerDO = customerDO;
            txtOldEmailAddress.Text = customerDO.EmailAddress;
        }

        public override string GetTitle()
        {
            return "Change Email Address";
        }

        public override string GetInitialMessage()
        {
            return "Enter the email address the verification code should be sent to";
        }

        public override ErrorType ValidateData()
        {
            string newEmailAddress = txtNewEmailAddress.Text.Trim();
            if (string.IsNullOrEmpty(newEmailAddress))
                return new ErrorType("Email address must be entered", txtNewEmailAddress);

            // Only the new value is trimmed, and case is ignored, so an address that differs from
            // the current one only in letter case counts as unchanged.
            if (newEmailAddress.Equals(txtOldEmailAddress.Text, StringComparison.CurrentCultureIgnoreCase))
                return new ErrorType("New email address must be different than the current one", txtNewEmailAddress);

            // The account keeps its old address unless the service accepts the new one.
            string oldEmailAddress = _customerDO.EmailAddress;
            _customerDO.EmailAddress = newEmailAddress;
            CreateAccountV3Response response;
            try
            {
                response = WebServicesManager.CreateOrUpdateAccount3(_customerDO);
            }
            catch (Exception ex)
            {
                _customerDO.EmailAddress = oldEmailAddress;
                return new ErrorType(ex.Message, txtNewEmailAddress);
            }

            // A success status is not enough on its own; a non-empty ErrorMessage also counts as
            // failure and restores the old address.
            if (response == null || response.StatusCode != STATUS_CODE.Success ||
                !string.IsNullOrEmpty(response.ErrorMessage))
            {
                _customerDO.EmailAddress = oldEmailAddress;
                // Falls back to a generic message when there is no response or the service gave no
                // text.
                if (response == null || string.IsNullOrEmpty(response.ErrorMessage))
                    return new ErrorType("The email address could not be changed", txtNewEmailAddress);
                return new ErrorType(response.ErrorMessage, txtNewEmailAddress);
            }

            return null;
        }

        private void RenneLorUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            txtNewEmailAddress.Focus();
        }
    }
}
