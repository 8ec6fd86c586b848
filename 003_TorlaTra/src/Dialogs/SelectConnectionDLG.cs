/*
 * Hosts a SelectConnectionUserControl inside a BaseDialog, sets its help ID and exposes the chosen
 * connection by casting the hosted control.
 */
namespace TorlaTra.Dialogs
{
	public class SelectConnectionDLG : BaseDialog
	{
		public SelectConnectionDLG(string dialogTitle)
			: base(new SelectConnectionUserControl(dialogTitle))
		{
			this.HelpLinkID = NonUIConstants.HELP_ID_DLG_SELECT_CONNECTION;
		}
		
		internal TorlaTra.Public.ConnectionDOType ConnectionDO
		{
			get
			{
				return ((SelectConnectionUserControl)(this.UserControl)).ConnectionDO;
			}
		}
	}
}
