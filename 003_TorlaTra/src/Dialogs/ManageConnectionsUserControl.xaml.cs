/*
 * Lets the user review connections in a grid, mark them for removal, and edit their auto-open,
 * public, title and connection-string values, then writes the changes back through
 * GlobalData.DbManager. On load, connections are fetched and their auto-open flag is derived from
 * the user's auto-open list. Their current values are then copied into the Original* properties.
 * When the dialog validates, each connection marked Delete is removed and the rest are compared
 * with their originals. Changed ones are updated and their auto-open entry is added or removed.
 * Validation never reports an error.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using TorlaTra.DataObjects;
using TorlaTra.RenneLorWebServices;
using TorlaTra.Public;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for ManageConnectionsUserControl.xaml
    /// </summary>
    public partial class ManageConnectionsUserControl
    {
        /// <summary>
        /// Connections bound to the grid; filled in InitUI on load and read again on save, so grid
        /// edits land on these same objects.
        /// </summary>
        private ConnectionDOType[] _connectionDOs;
        internal ConnectionDOType[] ConnectionDOs { get { return _connectionDOs; } }

        public ManageConnectionsUserControl()
        {
            InitializeComponent();
            dgcDelete.Header = "Remove?";
            dgcOpenAtStartup.Header = "Open at Startup?";
            dgcIsPublic.Header = "Public?";
            dgcTitle.Header = "Title";
            dgcConnectionString.Header = "Connection string";
            dgcCreatedBy.Header = "Owner";
            dgcLastSyncedStartTime.Header = "Last Sync Start Time";
            dgcLastSyncedEndTime.Header = "Last Sync End Time";
            // The sync-time columns get headers but are hidden.
            dgcLastSyncedStartTime.Visibility = Visibility.Collapsed;
            dgcLastSyncedEndTime.Visibility = Visibility.Collapsed;
        }

        public override string GetTitle()
        {
            return "Manage Connections";
        }

        public override string GetInitialMessage()
        {
            return "Use this form to:" +
                   "\n\r(1) Remove connections you no longer need (You must be the creator or an administrator)" +
                   "\n\r(2) Edit connection properties directly in the grid" +
                   "\n\r(3) Click on 'Save Changes' to save your changes" +
                   "\n\r(4)  Please note that an open connection will be closed if any of its properties are modified";
        }

        public override Button[] GetButtons(Button[] existingButtons)
        {
            existingButtons[0].Content = "Save Changes";
            return existingButtons;
        }

        public override ErrorType ValidateData()
        {
            SaveChangesToRepository();
            return null;
        }

        private void GetAllConnectionsFromRepository()
        {
            List<AutoOpenConnectionDOType> autoOpenConnectionDOs = GlobalData.DbManager.GetAutoOpenConnectionsForUser();
            _connectionDOs = GlobalData.DbManager.GetConnectionsAvailable();
            foreach (ConnectionDOType connectionDO in _connectionDOs)
            {
                // A connection is auto-open when its ConnectionGuid appears in the user's
                // auto-open list.
                connectionDO.IsAutoOpen = IsInAutoOpenList(connectionDO, autoOpenConnectionDOs);

                // These snapshots are what SaveChangesToRepository compares against to decide
                // whether a connection needs updating.
                connectionDO.OriginalIsAutoOpen = connectionDO.IsAutoOpen;
                connectionDO.OriginalIsPublic = connectionDO.IsPublic;
                connectionDO.OriginalTitle = connectionDO.Title;
                connectionDO.OriginalConnectionString = connectionDO.ConnectionString;
            }
        }

        private bool IsInAutoOpenList(ConnectionDOType connectionDO, List<AutoOpenConnectionDOType> _autoOpenConnectionDOs)
        {
            bool retStatus = false;
            foreach (AutoOpenConnectionDOType autoOpenConnectionDO in _autoOpenConnectionDOs)
            {
                if (autoOpenConnectionDO.ConnectionGuid.Equals(connectionDO.ConnectionGuid))
                {
                    retStatus = true;
                    break;
                }
            }
            return retStatus;
        }

        private void SaveChangesToRepository()
        {
            foreach (ConnectionDOType connectionDO in _connectionDOs)
            {
                // Deleted connections skip change detection and auto-open handling entirely.
                if (connectionDO.Delete)
                {
                    GlobalData.DbManager.DeleteConnection(connectionDO.ConnectionGuid);
                    continue;
                }
                connectionDO.isChanged = false;
                if (connectionDO.IsAutoOpen != connectionDO.OriginalIsAutoOpen)
                {
                    connectionDO.isChanged = true;
                }
                // Outside the team edition, IsPublic is forced to false and a change to it never
                // marks the connection as changed.
                if (GlobalData.Edition != EditionType.TeamEdition)
                {
                    connectionDO.IsPublic = false;
                }
                else
                {
                    if (connectionDO.IsPublic != connectionDO.OriginalIsPublic)
                    {
                        connectionDO.isChanged = true;
                    }
                }
                if (connectionDO.Title != connectionDO.OriginalTitle)
                {
                    connectionDO.isChanged = true;
                }
                if (connectionDO.ConnectionString != connectionDO.OriginalConnectionString)
                {
                    connectionDO.isChanged = true;
                }

                if (connectionDO.isChanged)
                {
                    // Once anything has changed, the auto-open entry is added or removed to match
                    // IsAutoOpen, even if only the title or connection string differed. Failures
                    // to add are swallowed silently; failures to remove are written to the
                    // console.
                    GlobalData.DbManager.UpdateConnection(connectionDO);
                    AutoOpenConnectionDOType autoOpenConnectionDO = new AutoOpenConnectionDOType();
                    autoOpenConnectionDO.ConnectionGuid = connectionDO.ConnectionGuid;
                    if (connectionDO.IsAutoOpen)
                    {
                        try
                        {
                            GlobalData.DbManager.AddAutoOpenConnection(autoOpenConnectionDO);
                        }
                        catch (Exception)
                        {
                            // ignore
                        }
                    }
                    else
                    {
                        try
                        {
                            GlobalData.DbManager.DeleteAutoOpenConnection(autoOpenConnectionDO);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e);
                        }
                    }
                }
            }
        }

        private void RenneLorUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            InitUI();
        }

        private void InitUI()
        {
            // The public column is shown only in the team edition, matching the save rule that
            // forces IsPublic to false elsewhere.
            if (GlobalData.Edition != EditionType.TeamEdition)
            {
                dgcIsPublic.Visibility = Visibility.Collapsed;
            }

            GetAllConnectionsFromRepository();
            dgvConnections.ItemsSource = _connectionDOs;
        }
    }
}
