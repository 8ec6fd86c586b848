/*
 * Lets the user pick one connection from a combo box filled with a copy of the connections
 * GlobalData.DbManager reports as available. The user can also create a connection through
 * NewConnectionDLG, which is then added to the combo and selected. ValidateData rejects an empty
 * selection, and ConnectionDO returns the selected item, or null when nothing is selected.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using TorlaTra.Public;
using TorlaTra.DataObjects;

namespace TorlaTra.Dialogs
{
    public partial class SelectConnectionUserControl : RenneLorUserControl
    {
        private string dialogTitle;
        private List<ConnectionDOType> connectionDOs;

        public SelectConnectionUserControl(string dialogTitle)
        {
            this.InitializeComponent();

            this.dialogTitle = dialogTitle;

            // Because the items are copied into a private list, the Add in BtnNewConnection_Click
            // changes only this combo's source, not the collection DbManager returned.
            this.connectionDOs = new List<ConnectionDOType>(GlobalData.DbManager.GetConnectionsAvailable());
            this.cmbConnections.ItemsSource = this.connectionDOs;
            this.cmbConnections.DisplayMemberPath = "Title";
        }

        public override string GetTitle()
        {
            if (!string.IsNullOrEmpty(dialogTitle))
                return dialogTitle;

            return "Select Connection";
        }

        public override string GetInitialMessage()
        {
            return "Choose a connection";
        }

        public override ErrorType ValidateData()
        {
            if (cmbConnections.SelectedItem == null)
                return new ErrorType("You must select a connection");

            return null;
        }

        private void BtnNewConnection_Click(object sender, RoutedEventArgs e)
        {
            NewConnectionDLG dlg = new NewConnectionDLG();
            if (dlg.ShowDialog() != true)
                return;

            connectionDOs.Add(dlg.NewConnectionDO);
            // A List does not tell WPF about additions, so the items view is refreshed before the
            // new entry can be selected.
            cmbConnections.Items.Refresh();
            cmbConnections.SelectedItem = dlg.NewConnectionDO;
        }

        internal ConnectionDOType ConnectionDO
        {
            get
            {
                return (ConnectionDOType)cmbConnections.SelectedItem;
            }
        }
    }
}
