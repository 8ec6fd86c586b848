using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using TorlaTra.Public;
using Solvofen.Shared;
using DataSourceEnumType=Solvofen.Shared.DataSourceEnumType;
using System.Windows.Forms;
using Button=System.Windows.Controls.Button;
using TextBox=System.Windows.Controls.TextBox;
using PasswordBox=System.Windows.Controls.PasswordBox;
using UserControl=System.Windows.Controls.UserControl;

namespace RenneLorSQLitePlugIn
{
    /// <summary>
    /// Interaction logic for CreateConnectionUserControl.xaml
    /// </summary>
    public partial class CreateConnectionUserControl : UserControl
    {
        public CreateConnectionUserControl ()
        {
            InitializeComponent ();
        }

        #region Event Handlers

        /// <summary>
        /// Seeds the dialog with the typed path. A new database file may be named only when
        /// "Create a new database file" is checked. Cancel leaves the text unchanged.
        /// </summary>
        private void btnBrowse_Click (object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog ();
            dlg.FileName = txtPathName.Text;
            dlg.CheckFileExists = (chkCreateNew.IsChecked != true);
            dlg.Filter = "SQLite databases(*.db;*.db3;*.sqlite)|*.db;*.db3;*.sqlite|All files(*.*)|*.*";

            System.Windows.Forms.DialogResult dresult = dlg.ShowDialog ();
            if (dresult == System.Windows.Forms.DialogResult.OK)
                txtPathName.Text = dlg.FileName;
        }

        #endregion

        #region validation logic

        /// <summary>
        /// Returns the tested manager, or null with error set. Opening a file that does not exist
        /// creates it, so the file must exist unless a new one is asked for, and must not exist
        /// if it is. The password, when given, becomes the new file's key.
        /// </summary>
        internal SQLiteDbManager
            Validate
                (
                    out ErrorType error,
                    out ConnectionParamsType connectionParams,
                    out bool useableAsPublic)
        {
            error = null;
            connectionParams = null;
            useableAsPublic = false;

            if (String.IsNullOrEmpty (txtPathName.Text.Trim ()))
            {
                error = new ErrorType (UIConstants.MSG_001, txtPathName);
                return null;
            }

            bool fileExists = File.Exists (txtPathName.Text.Trim ());
            if (chkCreateNew.IsChecked == true && fileExists)
            {
                error = new ErrorType (UIConstants.MSG_003, txtPathName);
                return null;
            }
            if (chkCreateNew.IsChecked != true && !fileExists)
            {
                error = new ErrorType (UIConstants.MSG_002, txtPathName);
                return null;
            }

            // A path starting with two backslashes is a UNC network path.
            if (txtPathName.Text.Trim ().StartsWith ("\\\\"))
            {
                useableAsPublic = true;
            }

            ConnectionParamsType cp =
                CreateConnectionParams
                    (
                        txtPathName.Text.Trim (),
                        txtPassword.Password.Trim ());

            SQLiteDbManager dbMgr = CreateDbManager (cp, out error);
            if (error != null)
                return null;

            connectionParams = cp;

            return dbMgr;
        }

        /// <summary>
        /// Each call creates a new ConnectionGuid. ConnectionString carries the password; the
        /// display string leaves it out.
        /// </summary>
        private ConnectionParamsType
            CreateConnectionParams(string dbFullPath, string password)
        {
            ConnectionParamsType cp =
                new ConnectionParamsType (DataSourceEnumType.SQLite);

            cp.FilePath = dbFullPath;
            cp.Password = password;
            cp.ConnectionString = PlugInImpl.GetConnectionString(cp, false);
            cp.ConnectionStringForDisplay = PlugInImpl.GetConnectionString(cp);

            cp.ConnectionGuid = Guid.NewGuid().ToString();

            return cp;
        }

        /// <summary>
        /// Static so that EstablishConnection can run the same test: the manager's GetConnection
        /// opens the file (creating a new one) and is closed at once.
        /// </summary>
        internal static SQLiteDbManager
            CreateDbManager (ConnectionParamsType cp, out ErrorType error)
        {
            error = null;

            if (cp.FilePath == null)
            {
                error = new ErrorType (UIConstants.MSG_001);
                return null;
            }

            SQLiteDbManager dbMgr = new SQLiteDbManager(cp);
            System.Data.IDbConnection connection = dbMgr.GetConnection ();

            if (connection == null)
            {
                error = new ErrorType(dbMgr.LastErrorMessage);
                return null;
            }
            connection.Close ();

            return dbMgr;
        }
        #endregion
    }
}
