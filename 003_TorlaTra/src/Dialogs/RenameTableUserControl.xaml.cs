/*
 * Asks for a new table name. The constructor puts the current name in both OldTableName and the
 * editable box, and the Loaded handler selects it so typing replaces it. ValidateData rejects a
 * name that is empty or unchanged, and NewName returns the trimmed entry.
 */
using System.Windows;
using TorlaTra.Public;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for RenameTableUserControl.xaml
    /// </summary>
    public partial class RenameTableUserControl : RenneLorUserControl
    {
        public RenameTableUserControl(string tableName)
        {
            InitializeComponent();
            OldTableName.Text = tableName;
            txtTableName.Text = tableName;
        }

        public override string GetTitle()
        {
            return "Rename Table";
        }

        public override string GetInitialMessage()
        {
            return "Lets you change the name of \rthe currently selected table";
        }

        /// <summary>
        /// The trimmed new name must not be empty and must differ from the current name.
        /// </summary>
        public override ErrorType ValidateData()
        {
            if (string.IsNullOrEmpty(txtTableName.Text.Trim()))
            {
                return new ErrorType("Table name is mandatory.", txtTableName);
            }

            // Only the new name is trimmed, and Equals compares by case, so changing just the
            // letter case counts as a new name.
            if (txtTableName.Text.Trim().Equals(OldTableName.Text))
            {
                return new ErrorType("New name must be different than old name", txtTableName);
            }

            return null;
        }

        public string NewName
        {
            get { return txtTableName.Text.Trim(); }
        }

        private void RenneLorUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            txtTableName.Focus();
            // Selecting the whole name lets the first keystroke replace it.
            txtTableName.SelectAll();
        }
    }
}
