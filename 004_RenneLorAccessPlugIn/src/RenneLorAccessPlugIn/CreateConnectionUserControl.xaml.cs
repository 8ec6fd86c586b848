using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Data;
using TorlaTra.Public;
using Solvofen.Shared;

namespace RenneLorAccessPlugIn
{
	/// <summary>
	/// Interaction logic for CreateConnectionUserControl.xaml
	/// </summary>
	public partial class CreateConnectionUserControl : UserControl
	{
        private const string DEFAULT_EXTN = ".accdb";

        #region Constructors
        public CreateConnectionUserControl()
		{
			InitializeComponent();
        }
        #endregion Constructors

        #region Private Methods
        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            // CheckFileExists is off so any name can be picked; Validate checks that the file
            // exists.
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.CheckFileExists = false;
            dlg.Filter = "Access File(*.mdb,*.accdb)|*.mdb;*.accdb|All files(*.*)|*.*;";

            System.Windows.Forms.DialogResult result = dlg.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                txtAccessDatabaseFilePath.Text = dlg.FileName;
            }

            dlg.Dispose();
        }

        private void btnSelectFolder_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();
            dlg.Description = "Select folder in which to create the Access database";
            dlg.ShowNewFolderButton = true;

            System.Windows.Forms.DialogResult result = dlg.ShowDialog();
            if (result != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            txtCreationPath.Text = dlg.SelectedPath;
        }
        #endregion Private Methods

        #region Public Methods
        /// <summary>
        /// Opens or creates a database depending on the radio buttons. Returns a manager whose
        /// connection was opened once, or null with error set.
        /// </summary>
        internal AccessDbManager Validate(out ErrorType error
                                        , out ConnectionParamsType connectionParams
                                        , out bool useableAsPublic)
        {
            error = null;
            connectionParams = null;
            useableAsPublic = false;

            // useableAsPublic is set before any validation, so it is reported even when null is
            // returned. It is true only for a trimmed path starting with \\, e.g.
            // \\host\share\db.accdb.
            if (rbCreate.IsChecked == true)
            {
                if (!string.IsNullOrEmpty(txtCreationPath.Text.Trim())
                    && txtCreationPath.Text.Trim().StartsWith(@"\\"))
                {
                    useableAsPublic = true;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(txtAccessDatabaseFilePath.Text.Trim())
                    && txtAccessDatabaseFilePath.Text.Trim().StartsWith(@"\\"))
                {
                    useableAsPublic = true;
                }
            }

            if (rbCreate.IsChecked == true)
            {
                return (CreateDatabase(out error, out connectionParams));
            }

            if (string.IsNullOrEmpty(txtAccessDatabaseFilePath.Text.Trim()))
            {
                error = new ErrorType("Database file name must be entered",
                                            txtAccessDatabaseFilePath);
                return (null);
            }

            if (!File.Exists(txtAccessDatabaseFilePath.Text.Trim()))
            {
                error = new ErrorType("File does not exist",
                                            txtAccessDatabaseFilePath);
                return (null);
            }

            ConnectionParamsType cp = CreateConnectionParams(txtAccessDatabaseFilePath.Text.Trim()
                                                            , txtAccessDbPwd.Password);

            AccessDbManager dbManager = CreateDbManager(cp, out error);
            if (error != null)
            {
                return (null);
            }
            connectionParams = cp;
            return (dbManager);
        }

        private AccessDbManager CreateDatabase(out ErrorType error
                                                , out ConnectionParamsType connectionParams)
        {
            error = null;
            connectionParams = null;

            if (string.IsNullOrEmpty(txtCreationPath.Text.Trim()))
            {
                error = new ErrorType("You must enter the folder in which you would " + 
                                        "like to create the database",
                                            txtCreationPath);
                return (null);
            }

            if (string.IsNullOrEmpty(txtDatabaseNameToCreate.Text.Trim()))
            {
                error = new ErrorType("You must enter the name of the database to create",
                                            txtDatabaseNameToCreate);
                return (null);
            }

            if (!Directory.Exists(txtCreationPath.Text.Trim()))
            {
                error = new ErrorType("The folder you selected for creating the database " +
                                        "does not exist",
                                            txtCreationPath);
                return (null);
            }
            
            // mdb files were still considered as the 'delault' files by the developers of 
            // Microsoft Access Database Engine unless the user explicitly specifies the file 
            // extension when he creates a new .accdb file

            bool hasExtn = false;
            // Any dot counts as an extension, so "Sales.mdb" and "my.db" are kept as typed and
            // only a dotless name gets .accdb appended.
            if (txtDatabaseNameToCreate.Text.Trim().Contains(@"."))
            {
                hasExtn = true;
            }

            string dbNewName = null;
            // Avoids a doubled separator: folder C:\ with name Sales gives C:\Sales.accdb, and
            // C:\Data with Sales gives C:\Data\Sales.accdb.
            if (txtCreationPath.Text.Trim().EndsWith(@"\"))
            {
                dbNewName = txtCreationPath.Text.Trim() + 
                            txtDatabaseNameToCreate.Text.Trim() + 
                            (hasExtn ? "" : DEFAULT_EXTN);
            }
            else
            {
                dbNewName = txtCreationPath.Text.Trim() + @"\" + 
                            txtDatabaseNameToCreate.Text.Trim() + 
                            (hasExtn ? "" : DEFAULT_EXTN);
            }

            // Existing files are refused rather than overwritten.
            if (File.Exists(dbNewName))
            {
                error = new ErrorType("The file name you entered for creating the database " +
                                        "already exists",
                                            txtCreationPath);
                return (null);
            }

            // Engine failures are turned into an error that names no control to focus.
            try
            {
                AccessDbManager.CreateNewDatabase(dbNewName);
            }
            catch (Exception ex)
            {
                error = new ErrorType(ex.Message);
                return (null);
            }

            // A database created here has no password, so none is passed.
            ConnectionParamsType cp = CreateConnectionParams(dbNewName, null);
            AccessDbManager dbManager = CreateDbManager(cp, out error);
            if (error != null)
            {
                return (null);
            }

            connectionParams = cp;
            return (dbManager);
        }

        /// <summary>
        /// Builds two connection strings, the real one and the display form (flag true). Each call
        /// gets a fresh ConnectionGuid, so repeated validation gives distinct identifiers.
        /// </summary>
        private ConnectionParamsType CreateConnectionParams(string dbFullPath, string password)
        {
            ConnectionParamsType cp = new ConnectionParamsType(Solvofen.Shared.DataSourceEnumType.MicrosoftAccess);
            cp.FilePath = dbFullPath;
            cp.Password = password;
            cp.ConnectionString = PlugInImpl.GetConnectionString(cp, false);
            cp.ConnectionStringForDisplay = PlugInImpl.GetConnectionString(cp, true);
            cp.ConnectionGuid = Guid.NewGuid().ToString();
            return(cp);
        }
        #endregion Public Methods

        #region Static Public Methods
        /// <summary>
        /// Proves the parameters by opening and closing one connection. Only a null FilePath is
        /// rejected here, not an empty one.
        /// </summary>
        static internal AccessDbManager CreateDbManager(ConnectionParamsType cp, 
                                                        out ErrorType error)
        {
            error = null;
            if (cp.FilePath == null)
            {
                error = new ErrorType("Database file name must be entered");
                return (null);
            }

            AccessDbManager dbManager = new AccessDbManager(cp);

            IDbConnection openConnection = dbManager.GetConnection();
            if (openConnection == null)
            {
                // GetConnection returns null on failure, so the manager's LastErrorMessage is the
                // only detail available.
                error = new ErrorType(dbManager.LastErrorMessage);
                return (null);
            }
            openConnection.Close();

            return (dbManager);
        }
        #endregion Static Public Methods

        #region Event Handlers
        private void rbOpen_Checked(object sender, RoutedEventArgs e)
        {
            // The handler can run before the named elements are connected, while gbOpen is still
            // null.
            if (gbOpen == null)
            {
                return;
            }

            gbOpen.Visibility = Visibility.Visible;
            gbCreate.Visibility = Visibility.Collapsed;
            txtAccessDatabaseFilePath.Focus();
        }

        private void rbCreate_Checked(object sender, RoutedEventArgs e)
        {
            gbOpen.Visibility = Visibility.Collapsed;
            gbCreate.Visibility = Visibility.Visible;
            txtCreationPath.Focus();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // rbOpen is not checked in XAML, so this raises rbOpen_Checked, which shows the open
            // panel and focuses the file path box.
            this.rbOpen.IsChecked = true;
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(NonUIConstants.MICROSOFT_DATABASE_ENGINE_DOWNLOAD_URL);
        }   
        #endregion Event Handlers
    }
}
