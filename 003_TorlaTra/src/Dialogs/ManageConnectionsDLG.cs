/*
 * Shows the manage-connections control as a dialog with its help id and passes through the
 * control's ConnectionDOs array.
 */
namespace TorlaTra.Dialogs
{
    public class ManageConnectionsDLG : BaseDialog
    {
        public ManageConnectionsDLG()
            : base(new ManageConnectionsUserControl())
        {
            HelpLinkID = NonUIConstants.HELP_ID_DLG_MANAGE_CONNECTIONS;
        }

        internal Public.ConnectionDOType[] ConnectionDOs
        {
            get { return ((ManageConnectionsUserControl)UserControl).ConnectionDOs; }
        }
    }
}
