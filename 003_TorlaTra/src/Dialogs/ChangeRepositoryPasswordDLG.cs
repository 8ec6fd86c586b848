/*
 * Wraps a ChangeRepositoryPasswordUserControl in the shared dialog frame and sets its help topic.
 */
namespace TorlaTra.Dialogs
{
	public class ChangeRepositoryPasswordDLG : BaseDialog
	{
		#region Constructor
		
		public ChangeRepositoryPasswordDLG() : base(new ChangeRepositoryPasswordUserControl())
		{
			HelpLinkID = NonUIConstants.HELP_ID_DLG_CHANGE_REPOSITORY_PASSWORD;
		}
		
		#endregion
	}
}
