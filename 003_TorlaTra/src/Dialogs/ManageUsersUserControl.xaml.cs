/*
 * Lists repository users in a grid and lets the user add, edit and delete them, acting as the body
 * of a host dialog that asks it for a title, message and buttons. Editing runs through
 * ValidateData, which opens the user editor for the selected row. Add and Delete are handled by
 * their own click handlers. Each completed add, edit or delete ends with RefreshGrid, which
 * reloads all users from the shared database manager. The owner window is read from Tag on load,
 * so Delete's error message relies on Loaded having run first.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using TorlaTra.Public;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for ManageUsersUserControl.xaml
    /// </summary>
    public partial class ManageUsersUserControl : RenneLorUserControl
    {
        /// <summary>
        /// Taken from Tag in the Loaded handler and null until then.
        /// </summary>
        private BaseDialog ownerWindow;
        List<DataObjects.UserDOType> _userDOs;

        public ManageUsersUserControl()
        {
            InitializeComponent();
        }

        public override string GetTitle()
        {
            return "Manage Repository Users";
        }

        public override string GetInitialMessage()
        {
            return "Use this form to Add, Edit or remove repository users.";
        }

        public override System.Windows.Controls.Button[] GetButtons(System.Windows.Controls.Button[] existingButtons)
        {
            // Four slots are filled, so the host must pass exactly two buttons; the final order is
            // Add, Edit, Delete, then the host's second button.
            System.Windows.Controls.Button[] retValue = new System.Windows.Controls.Button[existingButtons.Length + 2];
            System.Windows.Controls.Button addSelectedBtn = this.CreateDefaultButton();
            addSelectedBtn.Content = "Add";
            addSelectedBtn.Click += new RoutedEventHandler(btnAddSelected_Click);

            System.Windows.Controls.Button deleteSelectedBtn = this.CreateDefaultButton();
            deleteSelectedBtn.Content = "Delete";
            deleteSelectedBtn.Click += new RoutedEventHandler(btnDeleteSelected_Click);

            existingButtons[0].Content = "Edit";
            this.SetButtonDefaults(existingButtons[0]);
            this.SetButtonDefaults(existingButtons[1]);
            retValue[0] = addSelectedBtn;
            retValue[1] = existingButtons[0];
            retValue[2] = deleteSelectedBtn;
            retValue[3] = existingButtons[1];

            return retValue;
        }

        /// <summary>
        /// Serves as the Edit action rather than a field check. An empty message comes back for no
        /// selection, cancel and success alike; only the own-account case returns text.
        /// </summary>
        public override TorlaTra.Public.ErrorType ValidateData()
        {
            if (this.dgUsers.SelectedItem == null)
            {
                return new TorlaTra.Public.ErrorType("");
            }
            TorlaTra.DataObjects.UserDOType ud = (TorlaTra.DataObjects.UserDOType)this.dgUsers.SelectedItem;
            // Users are matched by UserID against GlobalData.CurrentUser, which blocks changes to
            // the signed-in account.
            if (ud.UserID.Equals(DataObjects.GlobalData.CurrentUser))
            {
                return new TorlaTra.Public.ErrorType("You can not be edit or delete your own account");
            }
            
            CreateRepositoryUserDLG dlg = new CreateRepositoryUserDLG(ud);
            bool? result = dlg.ShowDialog();
            // Both false and null count as a cancel, and either skips the reload.
            if (result == false || result == null)
            {
                return new TorlaTra.Public.ErrorType("");
            }
            this.RefreshGrid();
            
            return new TorlaTra.Public.ErrorType("");
        }

        void btnAddSelected_Click(object sender, RoutedEventArgs e)
        {
            // Null is passed in place of a user, unlike the edit path, which passes the selected
            // row.
            CreateRepositoryUserDLG dlg = new CreateRepositoryUserDLG(null);
            bool? result = dlg.ShowDialog();
            if (result == false || result == null)
            {
                return;
            }
            this.RefreshGrid();
        }

        void btnDeleteSelected_Click(object sender, RoutedEventArgs e)
        {
            if(this.dgUsers.SelectedItem == null)
            {                
                return;
            }
            TorlaTra.DataObjects.UserDOType ud = (TorlaTra.DataObjects.UserDOType)this.dgUsers.SelectedItem;
            if (ud.UserID.Equals(DataObjects.GlobalData.CurrentUser))
            {
                this.ownerWindow.ShowMessage("You can not be edit or delete your own account", MessageType.Error);
                return;
            }
            // The user is deleted at once with no confirmation, then the grid reloads.
            DataObjects.GlobalData.DbManager.DeleteUser(ud.UserID);
            this.RefreshGrid();
        }

        private void RenneLorUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Tag must hold a BaseDialog set by the host, or this cast throws.
            this.ownerWindow = (BaseDialog)this.Tag;
            this.RefreshGrid();
        }

        private void RefreshGrid()
        {
            // A fresh list is fetched on every call; Items.Refresh makes the grid redraw even
            // though a List raises no change events.
            this._userDOs = DataObjects.GlobalData.DbManager.GetAllUsers();
            this.dgUsers.ItemsSource = _userDOs;
            this.dgUsers.Items.Refresh();
        }
    }
}
