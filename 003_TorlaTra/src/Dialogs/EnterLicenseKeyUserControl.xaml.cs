/*
 * Dialog content that collects a license key, supplying a title and opening message and checking
 * the entered text before the dialog accepts it.
 */
using System.Windows;
using TorlaTra.Public;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for EnterLicenseKeyUserControl.xaml
    /// </summary>
    public partial class EnterLicenseKeyUserControl : RenneLorUserControl
    {
        public EnterLicenseKeyUserControl()
        {
            // Builds the XAML-defined controls, including txtLicenseKey, which ValidateData reads.
            InitializeComponent();
        }

        public override string GetTitle()
        {
            return "Enter License Key";
        }

        public override string GetInitialMessage()
        {
            return "Please enter your license key";
        }

        /// <summary>
        /// Returns null when the input passes; otherwise an ErrorType pairing a message with
        /// txtLicenseKey. The empty check comes first, so a blank box reports the missing key
        /// rather than an invalid one.
        /// </summary>
        public override ErrorType ValidateData()
        {
            if (string.IsNullOrEmpty(txtLicenseKey.Text))
            {
                return new ErrorType("License key must be entered.", txtLicenseKey);
            }
            else if (!IsLicenceKeyValid())
            {
                return new ErrorType("The license key you entered is not valid.", txtLicenseKey);
            }
            return null;
        }

        private bool IsLicenceKeyValid()
        {
            return true;
        }
    }
}
