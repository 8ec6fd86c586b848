/*
 * Asks for a new database name while showing the old one. The entry is accepted only when, after
 * trimming, it is non-empty and differs from the old name ignoring case under the current culture.
 * Callers read the result from NewDatabaseName.
 */
using System.Windows;
using System.Windows.Controls;
using TorlaTra.Public;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for RenameDatabaseUserControl.xaml
    /// </summary>
    public partial class RenameDatabaseUserControl
    {
        public RenameDatabaseUserControl(string oldDatabaseName)
        {
            InitializeComponent();
            OldDatabaseName.Text = oldDatabaseName;
        }

        public override string GetTitle()
        {
            return "Rename Database";
        }

        public override string GetInitialMessage()
        {
            return "Lets you change the name of \rthe currently selected database";
        }

        public override ErrorType ValidateData()
        {
            ErrorType codeError = null;
            if (string.IsNullOrEmpty(txtDatabaseName.Text.Trim()))
            {
                codeError = new ErrorType("Database name is mandatory.", txtDatabaseName);
                return codeError;
            }

            // The new name is trimmed but the old one is not: old name "Sales" and entry " sales "
            // count as the same name.
            if (txtDatabaseName.Text.Trim().Equals(OldDatabaseName.Text, System.StringComparison.CurrentCultureIgnoreCase))
            {
                codeError = new ErrorType("New name must be different than old name", txtDatabaseName);
                return codeError;
            }

            return null;
        }

        public string NewDatabaseName
        {
            // Returns the trimmed text, the same form that ValidateData checked.
            get { return txtDatabaseName.Text.Trim(); }
        }

        private void RenneLorUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            txtDatabaseName.Focus();
        }
    }
}
