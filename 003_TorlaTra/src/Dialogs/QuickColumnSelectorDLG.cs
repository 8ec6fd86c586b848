/*
 * Dialog that hosts a QuickColumnSelectorUserControl and caps its height at 400. It fills the list
 * and reads back the chosen items by casting the base dialog's UserControl to that control type.
 */
namespace TorlaTra.Dialogs
{
    public class QuickColumnSelectorDLG : BaseDialog
    {
        public QuickColumnSelectorDLG() : base(new TorlaTra.Dialogs.QuickColumnSelectorUserControl())
        {
            MaxHeight = 400;
            HelpLinkID = NonUIConstants.HELP_ID_DLG_QUICK_COLUMN_SELECTOR;
        }

        /// <summary>
        /// Generic, so callers choose the item type; the call is passed straight to the hosted
        /// control.
        /// </summary>
        public void SetListBoxItems<T>(System.Collections.Generic.IEnumerable<T> items)
        {
            ((TorlaTra.Dialogs.QuickColumnSelectorUserControl)this.UserControl).SetListBoxItems(items);
        }

        public System.Collections.Generic.List<T> ItemsSelected<T>()
        {
            return ((TorlaTra.Dialogs.QuickColumnSelectorUserControl)this.UserControl).ItemsSelected<T>();
        }
    }
}
