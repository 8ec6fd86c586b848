namespace TorlaTra.Dialogs
{
	public class CreateDatabaseDLG : BaseDialog
	{
		public CreateDatabaseDLG(bool getSchemaName = false) : base(new CreateDatabaseUserControl(getSchemaName))
		{
			HelpLinkID = 5100;
		}

		public string DatabaseName
		{
			get
			{
				CreateDatabaseUserControl userControl = (CreateDatabaseUserControl)UserControl;
				// Trimmed, so a whitespace-only entry comes back as an empty name.
				return userControl.txtDatabaseName.Text.Trim();
			}
		}
	}
}
