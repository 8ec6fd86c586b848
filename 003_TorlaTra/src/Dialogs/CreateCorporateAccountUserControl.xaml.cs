/*
 * Lets the user create a corporate account or edit the one already recorded in GlobalData.CorpId,
 * with a company name and an address. A CorpId of zero means create mode and any other value means
 * edit mode; the title message and the Loaded handler both read it. When a positive id is present,
 * the Loaded handler fills the two text boxes from the web service. ValidateData does more than
 * check the fields: once they pass, it submits them to the web service and stores the returned id
 * back into GlobalData.CorpId.
 */
using TorlaTra.DataObjects;
using TorlaTra.RenneLorWebServices;
using TorlaTra.Public;
using System.Windows;

namespace TorlaTra.Dialogs
{
    using System.Windows.Controls;

    /// <summary>
	/// Interaction logic for CreateCorporateAccountUserControl.xaml
	/// </summary>
    public partial class CreateCorporateAccountUserControl : RenneLorUserControl
    {
        #region Constructors (1) 

        public CreateCorporateAccountUserControl()
        {
            this.InitializeComponent();
            txtHelp.Text = "Please read carefully!\n\rA Corporate account is a convenient way to group a set of users.\n\rThe user who creates the corporate account (in this case, 'YOU') is called the 'Owner' or 'Primary' account holder.\n\rOnce you complete and submit this form successfully, a unique Corporate Id will be allocated to your corporation.\n\rOther users will need this corporate Id to join your corporation.";
        }

        #endregion Constructors 

        #region Methods (4) 

        // Public Methods (3) 

        public override string GetTitle()
        {
            return "Create Corporate Account";
        }

        public override string GetInitialMessage()
        {
            // Zero is the only value treated as "no corporation yet"; the Loaded handler instead
            // tests for a positive id.
            if(GlobalData.CorpId==0)
            {
                return "Use this form to create a new corporate account.";
            }

            return "Use this form to edit your corporate details.";
        }

        public override ErrorType ValidateData()
        {
            if(string.IsNullOrEmpty(txtCompanyName.Text.Trim()))
            {
                return new ErrorType("Company's name must be entered", txtCompanyName);
            }

            if(string.IsNullOrEmpty(txtAddress.Text.Trim()))
            {
                return new ErrorType("Company's address must be entered", txtAddress);
            }

            // The web call happens only after both fields pass the blank checks. So a validation
            // failure never reaches the service, and a success here is also the actual save.
            CreateCorporateAccountResponse resp = CreateCorporateAccount();

            if(resp.StatusCode!=STATUS_CODE.Success)
            {
                // This error names no control, so no field is tied to the service's error message.
                return new ErrorType(resp.ErrorMessage);
            }

            // After this line, later calls to GetInitialMessage, the Loaded handler and another
            // submit all treat the account as existing and switch to edit mode.
            GlobalData.CorpId = resp.CorpId;

            return null;
        }

        private CreateCorporateAccountResponse CreateCorporateAccount()
        {
            // The untrimmed text is sent, although validation trimmed it. CorpID is 0 for a new
            // account or the existing id for an edit.
            return WebServicesManager.CreateCorporateAccount(new CorporateAccountInfoType() { CorpID = GlobalData.CorpId, 
                                                                                              CompanyName = txtCompanyName.Text,
                                                                                              Address = txtAddress.Text });
        }
        
        #endregion Methods 

        private void RenneLorUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // A failed details fetch is ignored and leaves the boxes empty, but focus is still
            // set.
            if(GlobalData.CorpId > 0)
            {
                GetCorpDetailsResponse resp = WebServicesManager.GetCorpDetails(GlobalData.CorpId);
                if (resp.StatusCode == STATUS_CODE.Success)
                {
                    txtCompanyName.Text = resp.CorporateAccountInfo.CompanyName;
                    txtAddress.Text = resp.CorporateAccountInfo.Address;
                }
            }

            txtCompanyName.Focus();
        }
    }
}
