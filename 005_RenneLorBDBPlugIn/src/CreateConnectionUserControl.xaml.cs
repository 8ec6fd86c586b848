/*
 * Collects a database path and password in a WPF control and lets the user pick the path with a
 * Windows Forms file dialog. The entries become connection parameters, which are accepted only if
 * a test connection opens. Validate trims both entries and rejects an empty path. It then builds
 * parameters with a full and a display connection string and a new GUID, and checks them through
 * CreateDbManager. PlugInImpl.EstablishConnection also calls the static CreateDbManager, so saved
 * parameters get the same test.
 */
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

namespace RenneLorBDBPlugIn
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

        private void btnBrowse_Click (object sender, RoutedEventArgs e)
        {
            // CheckFileExists is off so that a name for a file that does not yet exist can be
            // chosen. The current text seeds the dialog and is replaced only when the user presses
            // OK.
            OpenFileDialog dlg = new OpenFileDialog ();
            dlg.FileName = txtPathName.Text;
            dlg.CheckFileExists = false;
            dlg.Filter = "All files(*.*)|*.*;";

            System.Windows.Forms.DialogResult dresult = dlg.ShowDialog ();
            if (dresult == System.Windows.Forms.DialogResult.OK)
                txtPathName.Text = dlg.FileName;
        }

        #endregion

        #region validation logic

        /// <summary>
        /// All out parameters start empty, and connectionParams is set only when the test
        /// connection succeeds. useableAsPublic is decided before the test, so it can be true even
        /// when an error is returned.
        /// </summary>
        internal BerkleyDbManager
            Validate
                (
                    out ErrorType error,
                    out ConnectionParamsType connectionParams,
                    out bool useableAsPublic)
        {
            error = null;
            connectionParams = null;
            useableAsPublic = false;

            // The text is trimmed first, so a path of only blanks counts as empty and gets the
            // same message as no path.
            if (String.IsNullOrEmpty (txtPathName.Text.Trim ()))
            {
                error = new ErrorType (UIConstants.MSG_001, txtPathName);
                return null;
            }

            // A path starting with two backslashes, the form of a UNC network path, marks the
            // connection as usable as public. A local path such as C:\x.db leaves it false.
            if (txtPathName.Text.Trim ().StartsWith ("\\\\"))
            {
                useableAsPublic = true;
            }

            // The password is trimmed as well, so any leading or trailing spaces in it are dropped
            // before the connection string is built.
            ConnectionParamsType cp =
                CreateConnectionParams
                    (
                        txtPathName.Text.Trim (),
                        txtPassword.Password.Trim ());

            BerkleyDbManager dbMgr = CreateDbManager (cp, out error);
            if (error != null)
                return null;

            connectionParams = cp;

            return dbMgr;
        }

        private ConnectionParamsType
            CreateConnectionParams(string dbFullPath, string password)
        {
            ConnectionParamsType cp =
                new ConnectionParamsType (DataSourceEnumType.SQLite);


            cp.FilePath = dbFullPath;
            cp.Password = password;
            cp.ConnectionString = PlugInImpl.GetConnectionString(cp, false);
            cp.ConnectionStringForDisplay = PlugInImpl.GetConnectionString(cp);

            // Each call makes a fresh GUID, so validating the same entries twice gives two
            // different connection GUIDs.
            cp.ConnectionGuid = Guid.NewGuid().ToString();

            return cp;
        }

        internal static BerkleyDbManager
            CreateDbManager (ConnectionParamsType cp, out ErrorType error)
        {
            error = null;

            // Only null is rejected here. An empty path passes on to the test connection, which
            // decides whether it works.
            if (cp.FilePath == null)
            {
                error = new ErrorType (UIConstants.MSG_001);
                return null;
            }

            // Test connection: Create a connection to the Berkley DB source to force a validation of the connection string
            BerkleyDbManager dbMgr = new BerkleyDbManager(cp);
            System.Data.IDbConnection connection = dbMgr.GetConnection ();

            if (connection == null)
            {
                // On failure the manager's LastErrorMessage becomes the error text, and the
                // half-made manager is not returned.
                error = new ErrorType(dbMgr.LastErrorMessage);
                return null;
            }
            // The test connection is closed at once, so a successful check leaves no connection
            // open.
            connection.Close ();

            return dbMgr;
        }
        #endregion
    }
}
