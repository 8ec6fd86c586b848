/*
 * Lists accounts awaiting approval and sends each approve or reject choice to the web service.
 * When the control loads, InitializeGrid fetches the pending customers and copies them into
 * bindable rows for the grid's radio buttons. ValidateData then walks those rows and passes each
 * marked one to UpdateAccountStatus. That method finds the matching fetched customer by id, sets
 * its status and sends it back. Both fields are filled by InitializeGrid, so ValidateData depends
 * on the grid having been loaded first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace TorlaTra.Dialogs
{
    //======================================================================================================================

    public partial class UsersPendingApprovalUserControl : RenneLorUserControl
    {
        /// <summary>
        /// Fetched customer objects, kept so that an update sends back the full record the service
        /// returned, with only Status changed.
        /// </summary>
        RenneLorWebServices.CustomerDOType[] accountsPendingApproval;
        /// <summary>
        /// Bindable copies of the fetched customers in the same order, holding the user's Approve
        /// and Reject selections.
        /// </summary>
        List<DataObjects.AccountDOType> accountDOs;

        //------------------------------------------------------------------------

        public UsersPendingApprovalUserControl()
        {
            InitializeComponent();
        }

        //------------------------------------------------------------------------

        public override string GetTitle()
        {
            return "Users Pending Approval";
        }

        //------------------------------------------------------------------------

        public override string GetInitialMessage()
        {
            return "Use this form to approve or reject user accounts";
        }

        //------------------------------------------------------------------------

        public override Public.ErrorType ValidateData()
        {
            bool allSuccessful = true;

            //go through the grid rows and update accounts depending on what is checked
            foreach (DataObjects.AccountDOType accountDO in accountDOs)
            {
                // Reject is tested first, so a row with both flags set is rejected; a row with
                // neither flag is left untouched.
                if (accountDO.Reject)
                {
                    if (!UpdateAccountStatus(accountDO.CustomerId, false))
                        allSuccessful = false;
                }
                else if (accountDO.Approve)
                {
                    if (!UpdateAccountStatus(accountDO.CustomerId, true))
                        allSuccessful = false;
                }
            }

            // A failure does not stop the loop, so the other marked accounts are still sent; null
            // is returned only when every call succeeded.
            if (!allSuccessful)
            {
                InitializeGrid(); //needed to reset all the radio buttons to false...
                return new Public.ErrorType("One or more accounts could not be updated. Please try again.");
            }

            else
                return null;
        }

        //------------------------------------------------------------------------

        bool UpdateAccountStatus(long customerId, bool approved)
        {
            bool successful = true;

            // The loop does not stop at the first match. Every entry with this id is updated, and
            // any failed call makes the result false. If no entry matches, no call is made and the
            // result stays true.
            foreach (RenneLorWebServices.CustomerDOType customerDO in accountsPendingApproval)
            {
                if (customerDO.CustomerId == customerId)
                {
                    //the update method does not automatically know we are changing the status
                    if (approved)
                        customerDO.Status = RenneLorWebServices.AccountStatus.Active;
                    else
                        customerDO.Status = RenneLorWebServices.AccountStatus.RejectedByCorpAdmin;

                    // Status is written onto the cached object before this call, so it stays
                    // changed even if the call fails.
                    RenneLorWebServices.CreateAccountV3Response response = WebServicesManager.CreateOrUpdateAccount3(customerDO, false); //only change the status

                    //only continue if there was a successful update
                    if (response == null || response.StatusCode != RenneLorWebServices.STATUS_CODE.Success ||
                        !String.IsNullOrEmpty(response.ErrorMessage))
                    {
                        // A null response, any status code other than Success, or a non-empty
                        // error message each count as a failed update.
                        successful = false;
                    }
                }
            }

            return successful;
        }

        //------------------------------------------------------------------------

        void RenneLorUserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            InitializeGrid();
        }

        //------------------------------------------------------------------------

        void InitializeGrid()
        {
            // A null result is treated as lack of authorization. An empty array instead yields an
            // empty grid.
            accountsPendingApproval = WebServicesManager.GetPendingApprovals();

            if (accountsPendingApproval == null)
            {
                // Setting DialogResult to false on the host dialog held in Tag closes the view.
                Public.ShowMessage.ShowError("You are not authorized for this view");
                ((BaseDialog)Tag).DialogResult = false;
                return;
            }

            //the grid has bindings to control radio button selections, so we need a bindable data object instead
            //of RenneLorWebServices.CustomerDOType because there's no easy way to add non-members to a dynamic object

            accountDOs = new List<DataObjects.AccountDOType>(accountsPendingApproval.Length);

            foreach (RenneLorWebServices.CustomerDOType customerDO in accountsPendingApproval)
            {
                DataObjects.AccountDOType accountDO = new DataObjects.AccountDOType();
                accountDOs.Add(accountDO);

                accountDO.CustomerId = customerDO.CustomerId;
                accountDO.FirstName = customerDO.FirstName;
                accountDO.MiddleInitial = customerDO.MiddleInitial;
                accountDO.LastName = customerDO.LastName;
                accountDO.EmailAddress = customerDO.EmailAddress;
            }

            // The grid is bound to a plain List, which raises no change notifications; the Refresh
            // call makes it redraw from the rebuilt list after a reload.
            dgPendingApprovals.ItemsSource = accountDOs;
            dgPendingApprovals.Items.Refresh();
        }

        //------------------------------------------------------------------------
    }
}
