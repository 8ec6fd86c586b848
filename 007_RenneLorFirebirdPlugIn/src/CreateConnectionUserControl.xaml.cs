/*
 * A WPF control that either opens an existing Firebird database file or creates a new one, then
 * proves the connection before handing it back. The host calls Validate, which chooses the open or
 * create path from the radio buttons, checks the text boxes, builds a ConnectionParamsType through
 * CreateConnectionParams and test-connects through CreateDbManager. Input problems come back as an
 * ErrorType tied to the offending control rather than as exceptions. The browse buttons and radio
 * handlers only fill text boxes and switch which group box is visible.
 */
namespace RenneLorFirebirdPlugIn {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.IO;
    using System.Diagnostics;
    using Solvofen.Shared;
    using FirebirdSql.Data.FirebirdClient;
    using Microsoft.Win32;
    using System.Data;
    using TorlaTra.Public;

    /// <summary>
    /// Interaction logic for CreateConnectionUserControl.xaml
    /// </summary>
    public partial class CreateConnectionUserControl : UserControl {
        private const string DEFAULT_EXTN = ".fdb";

        public CreateConnectionUserControl() {
            InitializeComponent();
        }

        private void btnBrowse_Click(object sender, RoutedEventArgs e) {
            // CheckFileExists is off, so the dialog accepts any path; Validate checks that the
            // file exists when opening an existing database.
            System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
            ofd.CheckFileExists = false;
            ofd.Filter = "Firebird database (*.fdb)|*.fdb|All files(*.*)|*.*;";
            System.Windows.Forms.DialogResult dr = ofd.ShowDialog();
            if (dr == System.Windows.Forms.DialogResult.OK) {
                this.txtDatabaseFilePath.Text = ofd.FileName;
            }
            // The dialog is disposed only after FileName has been copied into the text box.
            ofd.Dispose();
        }

        private void btnSelectFolder_Click(object sender, RoutedEventArgs e) {
            System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
            fbd.Description = "Select folder in which to create the database";
            fbd.ShowNewFolderButton = true;
            System.Windows.Forms.DialogResult dr = fbd.ShowDialog();
            if (dr != System.Windows.Forms.DialogResult.OK) {
                return;
            }
            this.txtCreationPath.Text = fbd.SelectedPath;
        }

        /// <summary>
        /// On failure this returns null with error set and connectionParams left null. On success
        /// error is null and both the manager and its parameters are returned.
        /// </summary>
        internal FirebirdDbManager Validate(out ErrorType error, out ConnectionParamsType connectionParams, out bool useableAsPublic) {
            error = null;
            connectionParams = null;
            // useableAsPublic is set before any input is checked, so it can be true even when
            // validation then fails.
            useableAsPublic = false;

            // First check if this connection would be possible as a public connection given its path
            if (this.rbCreate.IsChecked == true) {
                // Using UNC path, so guaranteed to be useableAsPublic
                if (!string.IsNullOrEmpty(this.txtCreationPath.Text.Trim()) && this.txtCreationPath.Text.Trim().StartsWith(@"\\")) {
                    // Only a path starting with a double backslash counts here; a drive-letter
                    // path leaves the flag false.
                    useableAsPublic = true;
                }
            } else {
                // Connecting to existing: Using UNC path, so guaranteed to be useableAsPublic
                if (!string.IsNullOrEmpty(this.txtDatabaseFilePath.Text.Trim()) && this.txtDatabaseFilePath.Text.Trim().StartsWith(@"\\")) {
                    useableAsPublic = true;
                }
            }

            if (this.rbCreate.IsChecked == true) {
                // Creation does its own checks and reports through the same out parameters.
                return CreateDatabase(out error, out connectionParams);
            }

            // Connect to an existing database
            if (string.IsNullOrEmpty(this.txtDatabaseFilePath.Text.Trim())) {
                error = new ErrorType("Database file name must be entered", this.txtDatabaseFilePath);
                return null;
            }
            // The file is checked only for existence; whether it is a valid database is found out
            // when CreateDbManager opens a connection.
            if (!File.Exists(this.txtDatabaseFilePath.Text.Trim())) {
                error = new ErrorType("File does not exist", this.txtDatabaseFilePath);
                return null;
            }

            // Create the connection params
            ConnectionParamsType cp = CreateConnectionParams(this.txtComputerName.Text.Trim(), this.txtPort.Text.Trim(), this.txtLoginId.Text, this.txtPassword.Password, this.txtDatabaseFilePath.Text.Trim());

            // Connect
            FirebirdDbManager dbManager = CreateDbManager(cp, out error);
            // A failed test connection returns null and leaves connectionParams null, so the
            // caller never gets parameters that could not connect.
            if (error != null) {
                return null;
            }
            connectionParams = cp;
            return dbManager;
        }

        /// <summary>
        /// Create the database
        /// </summary>
        private FirebirdDbManager CreateDatabase(out ErrorType error, out ConnectionParamsType connectionParams) {
            error = null;
            connectionParams = null;

            if (string.IsNullOrEmpty(this.txtCreationPath.Text.Trim())) {
                error = new ErrorType("You must enter the folder in which you would like to create the database", this.txtCreationPath);
                return null;
            }
            if (string.IsNullOrEmpty(this.txtDatabaseNameToCreate.Text.Trim())) {
                error = new ErrorType("You must enter the name of the database to create", this.txtDatabaseNameToCreate);
                return null;
            }

            // Check if creation folder exists
            if (!Directory.Exists(this.txtCreationPath.Text.Trim())) {
                error = new ErrorType("The folder you selected for creating the database does not exist", this.txtCreationPath);
                return null;
            }

            // Any dot in the name is treated as an extension being present. For example, "sales"
            // becomes "sales.fdb", while "sales.db" is used unchanged.
            bool dotExists = false;
            if (this.txtDatabaseNameToCreate.Text.Trim().Contains(".")) {
                dotExists = true;
            }

            string fileNamePath = null;
            // A separator is added only when the folder lacks a trailing backslash. "C:\Data\"
            // plus "sales" and "C:\Data" plus "sales" both give "C:\Data\sales.fdb".
            if (this.txtCreationPath.Text.Trim().EndsWith("\\")) {
                fileNamePath = this.txtCreationPath.Text.Trim() + this.txtDatabaseNameToCreate.Text.Trim() + (dotExists ? "" : CreateConnectionUserControl.DEFAULT_EXTN);
            } else {
                fileNamePath = this.txtCreationPath.Text.Trim() + @"\" + this.txtDatabaseNameToCreate.Text.Trim() + (dotExists ? "" : CreateConnectionUserControl.DEFAULT_EXTN);
            }

            // Check if file doesn't already exist
            if (File.Exists(fileNamePath)) {
                // The error is attached to the folder box, even though the clash comes from the
                // combined folder and name.
                error = new ErrorType("The file name you entered for creating the database already exists", this.txtCreationPath);
                return null;
            }

            string computerName = this.txtComputerName.Text;
            string port = this.txtPort.Text;
            string userId = this.txtLoginId.Text;
            string password = this.txtPassword.Password;

            // Create the connection params
            ConnectionParamsType cp = CreateConnectionParams(computerName, port, userId, password, fileNamePath);

            // Create the database
            try {
                // Any exception from creation is turned into an error holding only its message, so
                // the caller sees a message rather than an exception.
                FirebirdDbManager.CreateNewDatabase(cp);
            } catch (Exception ex) {
                error = new ErrorType(ex.Message);
                return null;
            }

            // Connect
            FirebirdDbManager dbManager = CreateDbManager(cp, out error);
            if (error != null) {
                return null;
            }

            connectionParams = cp;

            return dbManager;
        }

        private ConnectionParamsType CreateConnectionParams(string computerName, string port, string userId, string password, string dbFullPath) {
            ConnectionParamsType cp = new ConnectionParamsType(DataSourceEnumType.Firebird);
            cp.ServerName = computerName;
            cp.ServerPort = port;
            cp.LoginId = userId;
            cp.Password = password;
            cp.FilePath = dbFullPath;

            // The connection string is built from the fields already set above, so those
            // assignments must come first. The second call passes true, and its result is the copy
            // stored for display.
            cp.ConnectionString = PlugInImpl.GetConnectionString(cp, false);
            cp.ConnectionStringForDisplay = PlugInImpl.GetConnectionString(cp, true);
            // A fresh GUID is issued on every call, so each successful validation yields a
            // connection with a new identity.
            cp.ConnectionGuid = System.Guid.NewGuid().ToString();

            return cp;
        }

        /// <summary>
        /// Being internal static, this can test any parameters without a control instance.
        /// </summary>
        internal static FirebirdDbManager CreateDbManager(ConnectionParamsType cp, out ErrorType error) {
            error = null;
            if (cp.FilePath == null) {
                error = new ErrorType("Database file name must be entered");
                return null;
            }

            // Connect to DB
            FirebirdDbManager dbManager = new FirebirdDbManager(cp);
            // A null connection means the manager failed to connect, and its LastErrorMessage
            // becomes the error text.
            IDbConnection conn = dbManager.GetConnection();
            if (conn == null) {
                error = new ErrorType(dbManager.LastErrorMessage);
                return null;
            }
            // The connection exists only to prove the parameters work; it is closed at once, and
            // the manager is returned for later use.
            conn.Close();
            return dbManager;
        }

        private void rbOpen_Checked(object sender, RoutedEventArgs e) {
            // May be raised while InitializeComponent is still running, before gbOpen is set
            if (this.gbOpen == null) {
                // We're still initializing
                return;
            }

            this.gbOpen.Visibility = System.Windows.Visibility.Visible;
            this.gbCreate.Visibility = System.Windows.Visibility.Hidden;
            this.txtDatabaseFilePath.Focus();
        }

        private void rbCreate_Checked(object sender, RoutedEventArgs e) {
            this.gbOpen.Visibility = System.Windows.Visibility.Hidden;
            this.gbCreate.Visibility = System.Windows.Visibility.Visible;
            this.txtCreationPath.Focus();
        }

        /// <summary>
        /// These defaults are applied each time the control loads. Checking rbOpen raises
        /// rbOpen_Checked, so the open-existing group starts visible with focus on the file path
        /// box.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            this.txtComputerName.Text = "localhost";
            this.txtPort.Text = "3050";
            this.txtLoginId.Text = "SYSDBA";
            this.txtPassword.Password = "masterkey";
            this.rbOpen.IsChecked = true;
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e) {
            // UseShellExecute makes the constant open in the system's default handler rather than
            // being run as a program.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(NonUIConstants.FIREBIRD_DATABASE_CLIENT_DOWNLOAD_URL) { UseShellExecute = true });
        }
    }
}
