/*
 * Shows a list of column objects and returns the ones the user picks. Callers fill it with
 * SetListBoxItems and read ItemsSelected after the dialog closes. ValidateData accepts any state,
 * including an empty selection.
 */
using System.Collections.Generic;
using TorlaTra.Public;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for QuickColumnSelectorUserControl.xaml
    /// </summary>
    public partial class QuickColumnSelectorUserControl : RenneLorUserControl
    {
        public QuickColumnSelectorUserControl()
        {
            InitializeComponent();
        }

        public override string GetTitle()
        {
            return "Quick Column Selector";
        }

        public override string GetInitialMessage()
        {
            return "Use this dialog to select one or more \r\ncolumns to place them in the SQL Editor area";
        }

        public override ErrorType ValidateData()
        {
            return null;
        }

        public void SetListBoxItems<T>(IEnumerable<T> items)
        {
            // Each item is displayed by its ColumnName property, resolved by path at runtime.
            lbColumns.DisplayMemberPath = "ColumnName";
            lbColumns.ItemsSource = items;
            lbColumns.Items.Refresh();
        }

        public List<T> ItemsSelected<T>()
        {
            var items = new List<T>();
            // Each selected item is cast to T, so T must match the type passed to SetListBoxItems
            // or the cast throws.
            foreach (T item in lbColumns.SelectedItems)
            {
                items.Add(item);
            }
            return items;
        }
    }
}
