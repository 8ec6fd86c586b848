/*
 * Dialog content that shows the users of the current corporate account in a grid and adds two
 * buttons that send admin-right changes to the web service. Loading the control and each button
 * click re-fetch the list through InitializeGrid, which replaces the corporateUsers field and
 * rebinds the grid. If the service returns no list, the hosting dialog is closed.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using TorlaTra.DataObjects;
using TorlaTra.RenneLorWebServices;
using TorlaTra.Public;


namespace TorlaTra.Dialogs
{
	public partial class ManageLicensesUserControl : RenneLorUserControl
	{
		#region Private Fields

		/// <summary>
		/// Null until InitializeGrid first runs, and set to null again if the service returns null;
		/// both click handlers iterate it.
		/// </summary>
		private List<CustomerDOType> corporateUsers;

		#endregion

		#region Constructors

		public ManageLicensesUserControl()
		{
			InitializeComponent();
		}

		#endregion

		#region Public Methods

		public override string GetTitle()
		{
			return "Manage Licenses";
		}

		public override string GetInitialMessage()
		{
			return "Use this form to manage your corporate licenses";
		}

		public override Button[] GetButtons(Button[] existingButtons)
		{
			Button grantAdminRightsButton = CreateDefaultButton();
			Button revokeAdminRightsButton = CreateDefaultButton();

			grantAdminRightsButton.Content = "Grant Admin Rights";
			grantAdminRightsButton.Click += btnGrantAdminRights_Click;

			revokeAdminRightsButton.Content = "Revoke Admin Rights";
			revokeAdminRightsButton.Click += btnRevokeAdminRights_Click;

			// Expects existingButtons to hold OK and Cancel at indexes 0 and 1; with those two,
			// the new array has four slots, with the admin buttons placed first.
			Button[] buttonArray = new Button[existingButtons.Length + 2];
			buttonArray[0] = grantAdminRightsButton;
			buttonArray[1] = revokeAdminRightsButton;
			buttonArray[2] = existingButtons[0];		// Ok
			buttonArray[3] = existingButtons[1];		// Cancel

			SetButtonDefaults(existingButtons[0]);
			SetButtonDefaults(existingButtons[1]);

			return buttonArray;
		}

		public override ErrorType ValidateData()
		{
			return null;
		}

		#endregion

		#region Private Methods

		private void btnGrantAdminRights_Click(object sender, RoutedEventArgs e)
		{
			// Primary users are forced to admin in memory, then every admin, primary or not, is
			// sent to the service; non-admins are not sent.
			foreach (CustomerDOType user in corporateUsers)
			{
				if (user.IsPrimary)
				{
					user.IsAdmin = true;
				}

				if (user.IsAdmin)
				{
					WebServicesManager.CreateOrUpdateAccount3(user, true);
				}
			}

			InitializeGrid();
		}

		private void btnRevokeAdminRights_Click(object sender, RoutedEventArgs e)
		{
			// Primary users are forced to admin here as well, so only users who are neither
			// primary nor admin reach the service.
			foreach (CustomerDOType user in corporateUsers)
			{
				if (user.IsPrimary)
				{
					user.IsAdmin = true;
				}

				if (!user.IsAdmin)
				{
					WebServicesManager.CreateOrUpdateAccount3(user, true);
				}
			}

			InitializeGrid();
		}

		private void RenneLorUserControl_Loaded(object sender, RoutedEventArgs e)
		{
			InitializeGrid();
		}

		private void InitializeGrid()
		{
			corporateUsers =
				WebServicesManager.GetAllCorpUsers(GlobalData.CorpId, GlobalData.CustomerId);

			// A null list is treated as lack of rights: the dialog held in Tag, which must be a
			// BaseDialog, is closed with a false result and the grid is left as it was.
			if (corporateUsers == null)
			{
				ShowMessage.ShowError("You are not authorized for this view");

				((BaseDialog) Tag).DialogResult = false;
				return;
			}

			dgCorpUsers.ItemsSource = corporateUsers;
			dgCorpUsers.Items.Refresh();
		}

		#endregion
	}
}
