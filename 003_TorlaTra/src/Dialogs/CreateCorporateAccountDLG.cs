/*
 * Shows the create-corporate-account control as a dialog, centred on the given owner window, with
 * its own help id.
 */
using System.Windows;

namespace TorlaTra.Dialogs
{
    public class CreateCorporateAccountDLG : BaseDialog
    {
        public CreateCorporateAccountDLG(Window owner)
            : base(new CreateCorporateAccountUserControl())
        {
            // CenterOwner places the window relative to Owner, so Owner is set first.
            Owner = owner;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            HelpLinkID = NonUIConstants.HELP_ID_DLG_CREATE_CORPORATE_ACCOUNT;
        }
    }
}
