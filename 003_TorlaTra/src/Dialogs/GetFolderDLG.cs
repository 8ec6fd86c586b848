/*
 * Wraps a GetFolderUserControl with a fixed prompt about where generated .html files go; reads and
 * writes of SelectedPath pass straight through to that control.
 */
namespace TorlaTra.Dialogs
{
	internal class GetFolderDLG : BaseDialog
	{
		public GetFolderDLG() : base(new GetFolderUserControl("Select directory in which to store the generated .html files"))
		{
			HelpLinkID = NonUIConstants.HELP_ID_DLG_GET_FOLDER;
		}

		public string SelectedPath
		{
			get
			{
				return ((GetFolderUserControl)UserControl).SelectedPath;
			}
			set
			{
				((GetFolderUserControl)UserControl).SelectedPath = value;
			}
		}
	}
}
