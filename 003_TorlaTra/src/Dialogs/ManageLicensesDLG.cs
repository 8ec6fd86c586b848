/*
 * Shows the manage-licenses control as a dialog with its own help id.
 */
namespace TorlaTra.Dialogs
{
    public class ManageLicensesDLG : BaseDialog
    {
        public ManageLicensesDLG()
            : base(new ManageLicensesUserControl())
        {
            HelpLinkID = NonUIConstants.HELP_ID_DLG_MANAGE_LICENSES;
        }
    }
}
