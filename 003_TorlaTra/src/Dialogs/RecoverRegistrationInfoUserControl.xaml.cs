/*
 * Recovers a customer's registration on this computer. ValidateData checks the entered customer id
 * and email against the record from WebServicesManager, and checks which computer the id is
 * assigned to. Only when every check passes does it store the customer and corp ids in GlobalData
 * and persist them as local user settings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TorlaTra.DataObjects;
using mdl = TorlaTra.DataObjects.GlobalData;
using TorlaTra.RenneLorWebServices;
using TorlaTra.Public;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for RecoverRegistrationInfoUserControl.xaml
    /// </summary>
    public partial class RecoverRegistrationInfoUserControl : RenneLorUserControl
    {
        public RecoverRegistrationInfoUserControl()
        {
            InitializeComponent();
        }

        public override string GetTitle()
        {
            return "Recover Registration Information";
        }

        public override string GetInitialMessage()
        {
            return "Please fill-in the details below to recover your account information";
        }

        /// <summary>
        /// Checks run in order and the first failure returns an ErrorType with its message and the
        /// control it names; a null return means success and has already saved the ids.
        /// </summary>
        public override ErrorType ValidateData()
        {
            if (string.IsNullOrEmpty(txtCustomerId.Text.Trim()))
            {
                return new ErrorType("Please enter your Customer Id", txtCustomerId);
            }

            if (string.IsNullOrEmpty(txtEmailAddress.Text.Trim()))
            {
                return new ErrorType("Please enter your registered email address", txtEmailAddress);
            }

            long customerId = 0;
            // Non-numeric ids such as "12a", unknown ids and email mismatches all return the same
            // message.
            if (!long.TryParse(txtCustomerId.Text.Trim(), out customerId))
            {
                return new ErrorType("This customer Id and/or registered email address is not valid", txtCustomerId);
            }

            var cust = WebServicesManager.GetCustomerDetails(customerId);
            if (cust == null)
            {
                return new ErrorType("This customer Id and/or registered email address is not valid", txtCustomerId);
            }

            if (!cust.EmailAddress.Equals(txtEmailAddress.Text.Trim()))
            {
                return new ErrorType("This customer Id and/or registered email address is not valid", txtCustomerId);
            }

            // An empty ComputerName passes; otherwise it must exactly match this machine's DNS
            // host name.
            if (!string.IsNullOrEmpty(cust.ComputerName) 
                && !cust.ComputerName.Equals(System.Net.Dns.GetHostName()))
            {
                return new ErrorType(
                    "This customer Id is assigned to another computer." + 
                    "\n\r" + "Your system administrator can re-assign this customer Id.", 
                    txtCustomerId);
            }
            
            // These are set before saving because SaveCustomerIdAndCorpIdInLocalRepository reads
            // them from GlobalData.
            mdl.CustomerId = customerId;
            mdl.CorpId = cust.CorpId;
            SaveCustomerIdAndCorpIdInLocalRepository();

            return null;
        }

        /// <summary>
        /// Writes two settings for the current Windows user, each keyed by the SettingID enum's
        /// integer value as a string.
        /// </summary>
        void SaveCustomerIdAndCorpIdInLocalRepository()
        {
            UserSettingsDOType userSettingsSetup = new UserSettingsDOType();
            userSettingsSetup.UserID = mdl.WindowsUserName;
            userSettingsSetup.SettingID = ((int)SettingID.CustomerId).ToString();
            userSettingsSetup.Value = mdl.CustomerId.ToString();
            mdl.LocalSysDbManager.SaveUserSettings(userSettingsSetup);

            userSettingsSetup = new UserSettingsDOType();
            userSettingsSetup.UserID = mdl.WindowsUserName;
            userSettingsSetup.SettingID = ((int)SettingID.CorpId).ToString();
            userSettingsSetup.Value = mdl.CorpId.ToString();
            mdl.LocalSysDbManager.SaveUserSettings(userSettingsSetup);
        }
    }
}
