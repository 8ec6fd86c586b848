using System;
using System.Data.Common;
using System.Windows;
using TorlaTra.Dialogs;
using TorlaTra.Public;
using Solvofen.Shared;
using System.Windows.Controls;
namespace RenneLorOraclePlugIn
{
	/// <summary>
	/// Interaction logic for CreateConnectionUserControl.xaml
	/// </summary>
	public partial class CreateConnectionUserControl : RenneLorUserControl
	{
		#region Construction and initialization

		public CreateConnectionUserControl()
		{
			InitializeComponent();

			// Defaults the server to the local machine name.
			txtOracleComputerName.Text = System.Net.Dns.GetHostName();
		}
		#endregion

		#region Validation

		/// <summary>
		/// Checks required fields, builds params and opens a test connection. It returns null with
		/// error set on failure; connectionParams stays null in that case.
		/// </summary>
		internal OracleDbManager Validate(out ErrorType error, out ConnectionParamsType connectionParams, out bool useableAsPublic)
		{
			error = null;
			connectionParams = null;
			useableAsPublic = true;

			// mandatory data missing?
			if (rbOracleOracleAuthentication.IsChecked == true)
			{
				// Values are trimmed, so a whitespace-only user id or password counts as missing.
				if (string.IsNullOrEmpty(txtOracleUserId.Text.Trim())
				|| string.IsNullOrEmpty(txtOraclePassword.Password.Trim()))
				{
					error = new ErrorType("For Oracle Authentication, UserId and Password must be entered.");
					return null;
				}
			}

			// [validate complete; mandatory data present]

			// create the connection-parameters structure
			ConnectionParamsType cp = CreateConnectionParams();

			// validate connection (attempt to connect and see if it works
			OracleDbManager dbManager = CreateDbManager(cp, out error);
			if (error != null)
			{
				return null;
			}

			connectionParams = cp;
			return dbManager;
		}

		private ConnectionParamsType CreateConnectionParams()
		{
			ConnectionParamsType cp = new ConnectionParamsType(DataSourceEnumType.Oracle);
			cp.ServerName = txtOracleComputerName.Text.Trim();
			cp.InstanceName = txtOracleSID.Text.Trim();
			cp.ServerPort = txtPortNbr.Text.Trim();
			cp.IsNTAuthentication = rbOracleWindowsAuthentication.IsChecked == true;
			cp.LoginId = txtOracleUserId.Text.Trim();
			cp.Password = txtOraclePassword.Password.Trim();
			// The selected item's label ("Normal", "SYSDBA", "SYSOPER") is used directly as the
			// privilege value. SelectedIndex starts at 0, so an item is normally selected.
			cp.DbaPrivilege = (string)((ComboBoxItem)cmbConnectAs.SelectedItem).Content;
			// if server port not specified, use default
			if (string.IsNullOrEmpty(cp.ServerPort))
			{
				cp.ServerPort = "1521";
			}
			cp.ConnectionString = PlugInImpl.GetConnectionString(cp, forDisplay: false);
			cp.ConnectionStringForDisplay = PlugInImpl.GetConnectionString(cp, forDisplay: true);

			// create a guid for every new connection
			cp.ConnectionGuid = Guid.NewGuid().ToString();

			return cp;
		}
		#endregion

		#region Event handlers

		private void rbOracleWindowsAuthentication_Checked(object sender, RoutedEventArgs e)
		{
			// Checked can fire during InitializeComponent before the later named fields are
			// assigned.
			if (txtOracleUserId == null)
			{
				// Control is still initializing.
				return;
			}
			txtOracleUserId.IsEnabled = false;
			txtOraclePassword.IsEnabled = false;
		}

		private void rbOracleOracleAuthentication_Checked(object sender, RoutedEventArgs e)
		{
			if (txtOracleUserId == null)
			{
				// Control is still initializing.
				return;
			}
			txtOracleUserId.IsEnabled = true;
			txtOraclePassword.IsEnabled = true;
		}
		#endregion

		#region Static methods

		/// <summary>
		/// Create a PlugIn DB connection manager with the given connection params.
		/// </summary>
		/// <param name="cp">connection params</param>
		/// <param name="error">OUT: error message during parameter check or when trying to establish connection</param>
		/// <returns>PlugIn DB connection manager</returns>
		internal static OracleDbManager CreateDbManager(ConnectionParamsType cp, out ErrorType error)
		{
			error = null;

			// next task: test the connection; this opens it (if it is not opened already)
			OracleDbManager dbManager = new OracleDbManager(cp);
			DbConnection conn = null;

			try
			{
				// GetConnection opens the connection. A null result means the manager caught the
				// failure and kept a message in LastErrorMessage.
				conn = dbManager.GetConnection();
				if (conn == null)
				{
					error = new ErrorType(dbManager.LastErrorMessage);
					return null;
				}
			}
			catch (Exception exc)
			{
				// A missing Oracle client shows up as an assembly load failure; this is matched by
				// message text, so a localized framework message is not recognised.
				if (exc.Message.ToLower().Contains("could not load file or assembly"))
				{
					error = new ErrorType("Please install Oracle Client first.");
				}
				else
				{
					error = new ErrorType(exc.Message);
				}
				// Only the exception path shows a message box; the null-connection path leaves
				// reporting to the caller.
				ShowMessage.ShowError(error.Message);
				return null;
			}
			finally
			{
				if (conn != null)
				{
					// The test connection is always closed, even on success; later work reopens
					// through the manager.
					conn.Close();
				}
			}

			return dbManager;
		}
		#endregion

		private void RenneLorUserControl_Loaded(object sender, RoutedEventArgs e)
		{
			this.AuthenticationTypes.Visibility = Visibility.Collapsed;
			this.rbOracleOracleAuthentication.IsChecked = true;
		}

		private void Hyperlink_Click(object sender, RoutedEventArgs e)
		{
			System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(NonUIConstants.ORACLE_DATA_ACCESS_COMPONENTS_DOWNLOAD_URL) { UseShellExecute = true });
		}
	}
}
