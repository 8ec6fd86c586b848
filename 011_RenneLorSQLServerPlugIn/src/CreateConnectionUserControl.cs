/*
 * Collects SQL Server connection settings from the form and proves them by opening and closing a
 * connection. Validate checks the credential rule. CreateConnectionParams copies the controls into
 * a ConnectionParamsType with two connection strings and a new GUID, and CreateDbManager builds a
 * SqlServerDbManager from it and tests it. The two Checked handlers enable or disable the
 * credential boxes.
 */
using TorlaTra.Public;

using System.Windows.Controls;
using System;
using System.Data.SqlClient;
using System.Net;
using TorlaTra.Dialogs;

using System.Windows;
using Solvofen.Shared;

namespace RenneLorSQLServerPlugIn
{
    public partial class CreateConnectionUserControl : UserControl
    {
        public CreateConnectionUserControl()
        {
            this.InitializeComponent();

            this.txtSQLComputerName.Text = Dns.GetHostName();
            this.txtSQLInstanceName.Text = "SQLEXPRESS";
            this.rbSQLAuthentication.IsChecked = true;
        }
        internal SqlServerDbManager Validate(out ErrorType error,
                                                    out ConnectionParamsType connectionParams,
                                                    out bool useableAsPublic)
        {
            error = null;
            connectionParams = null;
            useableAsPublic = true;
            // IsChecked is a nullable bool, so false and null both mean this button is off; in
            // that case a login and password are required, and whitespace-only entries are
            // rejected even though the untrimmed text is what gets stored.
            if (this.rbSQLAuthentication.IsChecked == false || this.rbSQLAuthentication.IsChecked == null)
            {
                if (this.txtUserId.Text.Trim().Length == 0 || this.txtPassword.Password.Trim().Length == 0)
                {
                    error = new ErrorType("For SQL Server Authentication, UserId and Password must be entered.");
                    return null;
                }
            }
            var cp =  CreateConnectionParams();
            var dbMgr = CreateDbManager(cp, out error);
            if (error != null)
            {
                return null;
            }
            // connectionParams stays null on every failure path and is set only after the test
            // connection has succeeded.
            connectionParams = cp;
            return dbMgr;
        }
        private ConnectionParamsType CreateConnectionParams()
        {
            var cp = new ConnectionParamsType(DataSourceEnumType.MicrosoftSqlServer);
            cp.ServerName = this.txtSQLComputerName.Text;
            cp.InstanceName = this.txtSQLInstanceName.Text;
            // Checking this button marks the connection as NT authentication; the login and
            // password are copied either way.
            cp.IsNTAuthentication = this.rbSQLAuthentication.IsChecked == true;
            cp.LoginId = this.txtUserId.Text;
            cp.Password = this.txtPassword.Password;
            // The false flag builds the string used to connect, the true flag the one meant for
            // display.
            cp.ConnectionString = PlugInImpl.GetConnectionString(cp, false);
            cp.ConnectionStringForDisplay = PlugInImpl.GetConnectionString(cp, true);
            cp.ConnectionGuid = Guid.NewGuid().ToString();
            return cp;
        }
        private void rbSQLWindowsAuthentication_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            this.txtUserId.IsEnabled = false;
            this.txtPassword.IsEnabled = false;
        }

        private void rbSQLServerAuthentication_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            this.txtUserId.IsEnabled = true;
            this.txtPassword.IsEnabled = true;
        }
        internal static SqlServerDbManager CreateDbManager(ConnectionParamsType cp, out ErrorType error)
        {
            error = null;
            SqlServerDbManager dbManager = new SqlServerDbManager(cp);
            // Failure comes back as a null connection with the reason in LastErrorMessage, not as
            // an exception, which is why the result is checked here.
            SqlConnection conn = (SqlConnection)dbManager.GetConnection();
            if (conn == null)
            {
                error = new ErrorType(dbManager.LastErrorMessage);
                return null;
            }
            // The connection only proves that the settings work; it is closed at once and the
            // manager is returned for later use.
            conn.Close();
            return dbManager;

        }
    }

}
