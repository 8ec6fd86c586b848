/*
 * Wraps CreateDatabaseUserControl in a BaseDialog, passes getSchemaName through to it, and exposes
 * the typed database name with surrounding whitespace removed.
 */
namespace TorlaTra.Dialogs
{
	public class CreateDatabaseDLG : BaseDialog
	{
		public CreateDatabaseDLG(bool getSchemaName = false) : base(new CreateDatabaseUserControl(getSchemaName))
		{
			HelpLinkID = NonUIConstants.HELP_ID_DLG_CREATE_DATABASE;
		}

		public string DatabaseName
		{
			get
			{
				CreateDatabaseUserControl userControl = (CreateDatabaseUserControl)UserControl;
				return userControl.txtDatabaseName.Text.Trim();
			}
		}
	}
}
