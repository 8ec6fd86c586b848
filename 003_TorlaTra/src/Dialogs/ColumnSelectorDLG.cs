/*
 * Hosts a ColumnSelectorUserControl in a dialog and reads the chosen columns back from it.
 */
using System.Collections.Generic;
using Solvofen.Shared;


namespace TorlaTra.Dialogs
{
    public class ColumnSelectorDLG : BaseDialog
    {
		public ColumnSelectorDLG(List<ListOfColumnsDOType> availableColumns, List<ListOfColumnsDOType> selectedColumns) : base(new ColumnSelectorUserControl(availableColumns, selectedColumns))
		{
			HelpLinkID = NonUIConstants.HELP_ID_DLG_COLUMN_SELECTOR;
		}
		
		public List<ListOfColumnsDOType> SelectedColumns
		{
			get
			{
				// The cast relies on the base holding the ColumnSelectorUserControl that the
				// constructor passed in.
				return ((ColumnSelectorUserControl)UserControl).SelectedColumns;
			}
		}
    }
}
