/*
 * Lists the user's saved connections in a grid, lets them create a new one, and collects the ones
 * flagged to open. The constructor keeps the caller's list, and the Loaded handler binds the grid
 * to it. The "Create New..." button, added by GetButtons, runs a NewConnectionDLG and appends the
 * result to that same list, already marked Open. ValidateData then rebuilds ConnectionsToOpen from
 * every connection whose Open flag is set.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using TorlaTra.Public;
using TorlaTra.DataObjects;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for OpenConnectionsUserControl.xaml
    /// </summary>
    public partial class OpenConnectionsUserControl : RenneLorUserControl
    {
        #region Properties

        /// <summary>
        /// Holds the list reference passed to the constructor, so connections added through "Create
        /// New..." also appear in the caller's list.
        /// </summary>
        List<ConnectionDOType> availableConnections;
        internal List<ConnectionDOType> ConnectionsToOpen { get { return this.connectionsToOpen; } }
        /// <summary>
        /// Builds a new array from the list on every access.
        /// </summary>
        public ConnectionDOType[] ConnectionDOs { get { return this.availableConnections.ToArray(); } }
        #endregion

        List<ConnectionDOType> connectionsToOpen = new List<ConnectionDOType>();
        OpenConnectionsDLG ownerWindow;

        #region Public Methods
        public OpenConnectionsUserControl(List<ConnectionDOType> availableConnections)
		{
			InitializeComponent();
            LastSyncStartTime.Visibility = Visibility.Collapsed;
            LastSyncEndTime.Visibility = Visibility.Collapsed;

			this.availableConnections = availableConnections;
		}
        #endregion

        #region Event Handlers
        private void btnCreateNewConnection_Click(object sender, RoutedEventArgs e)
        {
            DisplayNewConnectionDialog();
        }
        private void RenneLorUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The hosting code must put the OpenConnectionsDLG in Tag before Loaded fires;
            // otherwise this cast throws.
            ownerWindow = (OpenConnectionsDLG)this.Tag;
            dgvConnections.ItemsSource = availableConnections;
            dgvConnections.Items.Refresh();
        }
        #endregion
        #region Abstract Methods

        public override String GetTitle()
        {
            return "Open Connections";
        }

        public override String GetInitialMessage()
        {
            return "Below is the list of your saved connections." +
                           "\n\r Click on one or more checkboxes under the 'Open' column to open those connections. " +
                           "\n\r" +
                           "If the connection you want to open is not listed, click the 'Create New...' button";
        }

        public override Button[] GetButtons(Button[] existingButtons)
        {
            // Places "Create New..." first, followed by the two existing buttons. This requires
            // existingButtons to hold at least two entries.
            Button[] buttons = new Button[3];

            Button btnCreate = CreateDefaultButton();

            btnCreate.Content = "Create New...";

            buttons[0] = btnCreate;
            buttons[1] = existingButtons[0];
            buttons[2] = existingButtons[1];

            // Relabel the first default button
            existingButtons[0].Content = "Open Selected";

			SetButtonDefaults(buttons[1]);
			SetButtonDefaults(buttons[2]);

            btnCreate.Click += new RoutedEventHandler(btnCreateNewConnection_Click);

            return buttons;
        }

        /// <summary>
        /// Rebuilds the selection from scratch each time, so validating twice never adds a
        /// connection twice.
        /// </summary>
        public override ErrorType ValidateData()
        {
            // Clear any previous selections
            connectionsToOpen.Clear();

            // Add any newly checked items
            foreach (ConnectionDOType connectionDO in ConnectionDOs)
            {
               if (connectionDO.Open)
                    connectionsToOpen.Add(connectionDO);
            }

            return null;
        }
        #endregion

        #region Helper Methods

        private Boolean DisplayNewConnectionDialog()
        {
            // If the dialog is cancelled, this returns false and leaves the list and grid
            // untouched.
            NewConnectionDLG newConnectionDLG = new NewConnectionDLG(null, false);

            if (newConnectionDLG.ShowDialog() != true)
                return false;

            // Set the auto open behaviour for the new connection
            newConnectionDLG.NewConnectionDO.Open = true;

            // Add the new connection to the list of available connections
            availableConnections.Add(newConnectionDLG.NewConnectionDO);

            // Refresh the list of available connections
            dgvConnections.Items.Refresh();

            // The click handler ignores this result.
            return true;
        }
        #endregion
    }
}
