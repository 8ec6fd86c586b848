using System;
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
        /// Seeds the dialog with the typed path. CheckFileExists is false so the user can name a
        /// file that does not exist yet. Cancel leaves the text unchanged.
        /// </summary>
        private void btnBrowse_Click (object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog ();
            dlg.FileName = txtPathName.Text;
            dlg.CheckFileExists = false;
            dlg.Filter = "SQLite databases(*.db;*.db3;*.sqlite)|*.db;*.db3;*.sqlite|All files(*.*)|*.*";

            System.Windows.Forms.DialogResult dresult = dlg.ShowDialog ();
            if (dresult == System.Windows.Forms.DialogResult.OK)
                txtPathName.Text = dlg.FileName;
        }

        #endregion

        #region validation logic

        /// <summary>
        /// Returns the tested manager, or null with error set. Opening a file that does not exist
        /// creates it; the password, when given, becomes the new file's key.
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
