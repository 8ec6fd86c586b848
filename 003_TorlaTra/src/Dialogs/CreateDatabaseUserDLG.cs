/*
 * Wraps a CreateDatabaseUserUserControl in a BaseDialog, sets its help id, and exposes the user
 * name and password entered in that control as read-only properties.
 */
namespace TorlaTra.Dialogs
{
    public class CreateDatabaseUserDLG : BaseDialog
    {
        public CreateDatabaseUserDLG() : base(new CreateDatabaseUserUserControl()) {
            this.HelpLinkID = NonUIConstants.HELP_ID_DLG_CREATE_DATABASE_USER;
        }
        
        // properties
        public string UserName {
            get { return ((CreateDatabaseUserUserControl)this.UserControl).UserName; }
        }

        public string Password {
            get { return ((CreateDatabaseUserUserControl)this.UserControl).Password; }
        }

    }
}
