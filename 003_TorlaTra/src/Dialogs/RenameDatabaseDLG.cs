/*
 * Shows the rename-database control for the current name as a dialog with its help id.
 * NewDatabaseName returns the name the control holds.
 */
namespace TorlaTra.Dialogs
{
    public class RenameDatabaseDLG : BaseDialog
    {
        public RenameDatabaseDLG(string oldDatabaseName)
            : base(new RenameDatabaseUserControl(oldDatabaseName))
        {
            HelpLinkID = NonUIConstants.HELP_ID_DLG_RENAME_DATABASE;
        }

        public string NewDatabaseName
        {
            get { return ((RenameDatabaseUserControl)UserControl).NewDatabaseName; }
        }
    }
}
