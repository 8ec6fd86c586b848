/*
 * Opens the change-email control for the given customer inside the common dialog frame and sets
 * its help topic.
 */
using TorlaTra.RenneLorWebServices;

namespace TorlaTra.Dialogs
{
    public class ChangeEmailAddressDLG : BaseDialog
    {
        public ChangeEmailAddressDLG(CustomerDOType customerDO):base(new ChangeEmailAddressUserControl(customerDO))
        {
            this.HelpLinkID = NonUIConstants.HELP_ID_DLG_CHANGE_EMAIL_ADDRESS;
        }
    }
}
