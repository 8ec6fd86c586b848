/*
 * Shows the new-connection control as a dialog. The optional form title and hide-title flag go to
 * the control, and NewConnectionDO returns the control's connection.
 */
namespace TorlaTra.Dialogs
{
    public class NewConnectionDLG : BaseDialog
    {
        public NewConnectionDLG(string formTitle = null, bool hideConnectionTitle = false)
            : base(new NewConnectionUserControl(formTitle, hideConnectionTitle))
        {
            HelpLinkID = NonUIConstants.HELP_ID_DLG_NEW_CONNECTION;
        }

        internal Public.ConnectionDOType NewConnectionDO
        {
            get { return ((NewConnectionUserControl)UserControl).NewConnectionDO; }
        }
    }
}
