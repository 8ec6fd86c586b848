/*
 * Runs the application's main window. Startup reads command-line switches, records edition and
 * version, and shows a splash while an initializer runs; it then opens connections and restores
 * window geometry, and closing saves geometry, each open editor's text and the list of open
 * connections. Connection records move between two lists, remembered and open, each bound to a
 * combo box, and an opened record gets a tab whose Tag is that same record instance and whose
 * content is a per-connection user control. Selecting a tab sets GlobalData.CurrentOwner and
 * reshapes the menus, whose MouseEnter handlers enable items from the owner's capabilities and the
 * tab's current catalog, schema and table. Click handlers turn a menu item's header text into a
 * use case ID run through UIManager, bracketed by PreProcessUseCase and PostProcessUseCase, which
 * share one flag for the busy cursor and status text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Security.Principal;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using TorlaTra.DataObjects;
using TorlaTra.Dialogs;
using TorlaTra.RenneLorWebServices;
using TorlaTra.Public;
using TorlaTra.Utilities;
using Solvofen.Shared;

namespace TorlaTra
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Created in InitializeApp before Initialize runs. Window_Closing reads its
        /// InitializationFailed flag to decide whether window and connection state are saved, and
        /// the About menu's Register item calls its RegisterThisCopy with an empty string.
        /// </summary>
        internal AppInitializerType appInitializer;
        /// <summary>
        /// Receives the window's cursor in PreProcessUseCase just before the wait cursor replaces
        /// it.
        /// </summary>
        private Cursor currentCursor;
        /// <summary>
        /// To avoid multiple calls to BeforeUseCase and AfterUseCase, we will use this flag.
        /// This flag will be set at the Menu Event Level in the MainWindow.
        /// </summary>
        private bool _useCasePreprocessed;
        /// <summary>
        /// Records whose connection was established and that have a tab. The list is the
        /// ItemsSource of cmbOpenConnections, and List&lt;T&gt; raises no change notifications, so
        /// each Add, Remove or Sort here is followed by cmbOpenConnections.Items.Refresh().
        /// OpenConnection moves a record here from AvailableRememberedConnections, and
        /// CloseConnection moves it back.
        /// </summary>
        public List<ConnectionDOType> CurrentlyOpenConnections { get; set; }
        /// <summary>
        /// Records the user can still open, shown by cmbRememberedConnections through their Title
        /// property. InitializeConnections reloads it from GlobalData.DbManager. It is sorted with
        /// a ConnectionDOType instance passed as the comparer and refreshed on its combo after
        /// changes, for the same reason as CurrentlyOpenConnections.
        /// </summary>
        public List<ConnectionDOType> AvailableRememberedConnections { get; set; }
        /// <summary>
        /// Text shown on the splash screen after the "Release date: " prefix; nothing else in this
        /// window reads it.
        /// </summary>
        string ReleaseDate = "May 8, 2012 23:00 PST";
        /// <summary>
        /// Builds only the controls declared in XAML; application state, bindings and connections
        /// are set up later by InitializeApp, which Window_Initialized calls.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
        }

        private void Window_Initialized(object sender, EventArgs e)
        {
            InitializeApp();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Saves state before tearing down shared services: window geometry and open connections
        /// are written first, and only then are the status dialog and the log manager closed, so
        /// the closing log entry is written while the log manager is still open.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Utils.LogIt(LogCategory.Info, "Window Closing...");
            // When the initializer reported failure, neither geometry nor connections are saved,
            // so whatever the last successful session stored stays in place.
            if (!appInitializer.InitializationFailed)
            {
                SaveWindowSizeAndPosition();
                SaveCurrentConnections();
            }
            StatusDLG.Instance.Close();
            // GlobalData.LogManager can be null at this point; it is closed only when set.
            if (GlobalData.LogManager != null)
            {
                GlobalData.LogManager.Close();
            }
        }

        #region Initialization

        /// <summary>
        /// Startup sequence, run from Window_Initialized. Order matters here. Menu headers are set
        /// before anything can be clicked, because every click handler dispatches on header text.
        /// The two connection lists are created and bound before the initializer or
        /// InitializeConnections can fill them. SetWindowTitle, InitializeConnections and
        /// SetWindowSizeAndPosition run only after the initializer succeeded. The finally block
        /// customizes the menus and closes the splash on every path: the early returns after a
        /// failed initialization or a missing repository login, and an exception thrown by the
        /// initializer.
        /// </summary>
        private void InitializeApp()
        {
			//NOTE: MAKE SURE THESE TWO PARAMETERS ARE CORRECTLY SET BEFORE PRODUCTION RELEASE
            // ************************
            GlobalData.Edition = EditionType.CommunityEdition;
            // The edition set here drives much of the window: SetWindowTitle's suffix, the refusal
            // in the Queries, Filters, Relations and ColumnSets click handlers, the Team-only
            // paths in InitializeApp and CreateRepositoryUser, and which setup RunSetup launches.
            GlobalData.ReleaseType = ReleaseTypeEnum.Production;
            // ************************
            
            GlobalData.WindowsUserName = GetWindowsUserName();
            // Every argument is compared whole and case-insensitively against the two switches, so
            // "/LOG" turns logging on while "-log" or "/log:1" are ignored. Flags are only ever
            // set to true in this loop, so repeating a switch changes nothing and no switch can
            // turn a flag off.
            var args = Environment.GetCommandLineArgs();
            foreach (var arg in args)
            {
                if (string.IsNullOrEmpty(arg)) continue;
                //args[0] always contains the full path to the executable
                string switchArg = arg.ToLower();
                if (StringComparer.CurrentCultureIgnoreCase.Equals(switchArg, "/log"))
                {
                    GlobalData.LoggingEnabled = true;
                }
                if (StringComparer.CurrentCultureIgnoreCase.Equals(switchArg, "/ignoreconnectionerrors"))
                {
                    GlobalData.IgnoreConnectionErrors = true;
                }
            }

            // *****************************************
            SetMenuHeaders();
            // Only Major and Minor of the executing assembly's version are used; Build and
            // Revision are dropped from both the display string and the numeric fields stored in
            // GlobalData.
            var assem = System.Reflection.Assembly.GetExecutingAssembly();
            var n = assem.GetName();
            var ver = n.Version;
            // Only major and minor go into the string, with a leading space. Major 1 and Minor 4
            // give " 1.4", which SetWindowTitle appends to the title as "TorlaTra 1.4
            // (Community Edition)".
            var version = " " + ver.Major + "." + ver.Minor;
            GlobalData.Version = version;
            GlobalData.MajorVersion = ver.Major;
            GlobalData.MinorVersion = ver.Minor;
            // The lists are created and bound before any connection opens. DisplayMemberPath makes
            // both combos show each record's Title. Because each ItemsSource is a plain List,
            // later code must call Items.Refresh() after changing it, or the combos keep showing
            // the old contents.
            AvailableRememberedConnections = new List<ConnectionDOType>();
            CurrentlyOpenConnections = new List<ConnectionDOType>();
            cmbRememberedConnections.ItemsSource = AvailableRememberedConnections;
            cmbRememberedConnections.DisplayMemberPath = "Title";
            cmbOpenConnections.ItemsSource = CurrentlyOpenConnections;
            cmbOpenConnections.DisplayMemberPath = "Title";
            // *****************************************

            var splashForm = new SplashForm();
            splashForm.txtReleaseDate.Text = "Release date: " + ReleaseDate;
            // The splash stays up for the whole initialization; its Message is updated as steps
            // progress, and the finally block closes it.
            splashForm.Show();
            try
            {
                // Failure is read from InitializationFailed. An exception from the constructor or
                // from Initialize is not caught in this method, so after the finally block it
                // propagates out of InitializeApp.
                appInitializer = new AppInitializerType(this, splashForm);
                appInitializer.Initialize();
                if (appInitializer.InitializationFailed) return;
                // In Team Edition the rest of startup depends on a repository login: without one,
                // title, connections and geometry are skipped. With one, the status label shows
                // user@repository, for example user1@Main for CurrentUser user1 and
                // RepositoryTitle Main, and the tooltip repeats it so the full text is readable
                // when the label is narrow.
                if (GlobalData.Edition == EditionType.TeamEdition)
                {
                    if (!GlobalData.LoggedInToRepository) return;
                        lblRepositoryDetails.Content = GlobalData.CurrentUser + "@" + GlobalData.RepositoryTitle;
                        lblRepositoryDetails.ToolTip = lblRepositoryDetails.Content;
                }
                // Failures in the remaining steps are logged and swallowed, so a bad stored
                // setting leaves the window usable instead of aborting startup.
                try
                {
                    SetWindowTitle();

                    splashForm.Message = "Opening Auto Open Connections...";
                    // Opens the connections chosen by the auto-open setting; each one that opens
                    // gets a tab, and selecting that tab sets GlobalData.CurrentOwner.
                    InitializeConnections();
                            // Geometry is applied after connections are opened.
                            // SetWindowSizeAndPosition swallows its own errors, so a malformed
                            // stored value only keeps the XAML size.
                            SetWindowSizeAndPosition();

                            //show a random tip on the web browser
                            webBrowser1.NavigateToString(Utils.GetRandomTip());
                        }
                catch (Exception Ex)
                {
                    Utils.LogIt(Ex);
                }
            }
            finally
            {
                // With no tab selected, CustomizeMainMenuForCurrentOwner collapses every
                // connection-specific menu, so a startup that opened nothing shows only the
                // general menus.
                CustomizeMainMenuForCurrentOwner();
                splashForm.Message = "Done Initialization...";
                splashForm.Close();
            }
        }

        /// <summary>
        /// Persists the text of each open connection's query editor, then the comma-separated list
        /// of open connection GUIDs in list order. InitializeConnections reads that list back when
        /// the auto-open behaviour is not AutoOpenAsMarked. One UserSettingsDOType object is
        /// reused, and only ConnectionGuid and Value change between saves. Example: open
        /// connections g1 and g2 give the stored list g1,g2 plus one editor-text setting for each.
        /// </summary>
        private void SaveCurrentConnections()
        {
            var setting = new UserSettingsDOType();
            //saving last executed query/statement
            setting.SettingID = ((int)SettingID.EditorTextForConnection).ToString();
            string connectionGuids = string.Empty;
            foreach (var connDo in CurrentlyOpenConnections)
            {
                // A comma goes only before the second and later GUIDs: one connection gives g1,
                // and none leaves the string empty.
                if (!string.IsNullOrEmpty(connectionGuids))
                {
                    connectionGuids += ",";
                }
                connectionGuids += connDo.ConnectionGuid;
                // The tab is found by reference, because OpenConnection sets each tab's Tag to the
                // very record it adds to CurrentlyOpenConnections.
                TabItem tabItem = null;
                foreach (TabItem item in tcConnections.Items)
                {
                    if (item.Tag == connDo)
                    {
                        tabItem = item;
                        break;
                    }
                }
                // A record without a tab still goes into the GUID list; only its editor text is
                // not saved.
                if (tabItem != null)
                {
                    var uc = (ConnectionTabItemUserControl)tabItem.Content;
                    setting.SettingID = ((int)SettingID.EditorTextForConnection).ToString();
                    setting.ConnectionGuid = connDo.ConnectionGuid;
                    setting.Value = uc.tbQuery.Text;
                    GlobalData.LocalSysDbManager.SaveUserSettings(setting);
                }
            }
            //Save the list of connections that are open
            GlobalData.DbManager.DeleteUserSettings(SettingID.ConnectionOpenOnAppClose, GlobalData.RepositoryGuid);
            GlobalData.LocalSysDbManager.SaveUserSettings(SettingID.ConnectionOpenOnAppClose, connectionGuids, GlobalData.RepositoryGuid);
        }

        /// <summary>
        /// SelectionChanged is a bubbling routed event, so selection changes in combo boxes, lists
        /// or grids inside a tab's content also arrive here. Marking it handled stops it from
        /// travelling further. The exact-type check on OriginalSource lets only the tab control's
        /// own change go on to set GlobalData.CurrentOwner, sync the open-connections combo and
        /// reshape the menus.
        /// </summary>
        private void tcConnections_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;
            if (e.OriginalSource.GetType() != typeof(TabControl))
            {
                return;
            }
            Utils.LogIt(LogCategory.Info, "Connections Tab Control Selection Changed...");
            //show a random tip on the web browser
            webBrowser1.NavigateToString(Utils.GetRandomTip());

            // SelectedItem is null when no tab is left; CloseConnection then clears the owner and
            // recomputes the menus itself.
            if (tcConnections.SelectedItem == null) return;
            var tabItem = (TabItem)tcConnections.SelectedItem;
            // Every menu MouseEnter handler reads capabilities from GlobalData.CurrentOwner, so it
            // must be set before CustomizeMainMenuForCurrentOwner runs below.
            GlobalData.CurrentOwner = ((ConnectionTabItemUserControl)tabItem.Content).Owner;
            // The reference check keeps the two selection handlers from re-triggering each other.
            // Selecting in the combo selects this tab; this handler then finds the combo already
            // on the same record and stops.
            if (cmbOpenConnections.SelectedItem != tabItem.Tag)
            {
                cmbOpenConnections.SelectedItem = tabItem.Tag;
            }
            CustomizeMainMenuForCurrentOwner();
        }

        /// <summary>
        /// Choosing a remembered connection opens it right away. On success OpenConnection removes
        /// the record from this combo's list and selects its new tab; on failure the record stays
        /// in the list.
        /// </summary>
        private void cmbRememberedConnections_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Utils.LogIt(LogCategory.Info, "Remembered Connections Selection Changed...");
            //show a random tip on the web browser
            webBrowser1.NavigateToString(Utils.GetRandomTip());

            if (cmbRememberedConnections.SelectedItem == null) return;
            var connectionDo = (ConnectionDOType)cmbRememberedConnections.SelectedItem;
            OpenConnection(connectionDo);
        }

        /// <summary>
        /// Finds the tab whose Tag is the selected record (the same instance, not a GUID match) and
        /// selects it. That raises tcConnections_SelectionChanged, which updates the owner and
        /// menus. The check against the current tab avoids a redundant selection when the tab
        /// handler itself set the combo.
        /// </summary>
        private void cmbOpenConnections_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Utils.LogIt(LogCategory.Info, "Open Connections Selection Changed...");
            //show a random tip on the web browser
            webBrowser1.NavigateToString(Utils.GetRandomTip());
            
            if (cmbOpenConnections.SelectedItem == null) return;
            var selectedConnection = (ConnectionDOType)cmbOpenConnections.SelectedItem;
            foreach (TabItem tabItem in tcConnections.Items)
            {
                if (tabItem.Tag == selectedConnection)
                {
                    if (tcConnections.SelectedItem != tabItem)
                    {
                        tcConnections.SelectedItem = tabItem;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Shows or hides the connection-specific top menus. With no selected tab all ten are
        /// collapsed, which is what lets their MouseEnter handlers call
        /// GetActiveConnectionTabItemUserControl without a null check. Otherwise all are made
        /// visible and the editor commands are aimed at the active tab's query box; of the ten,
        /// only the Schemas menu depends on a capability of GlobalData.CurrentOwner.
        /// </summary>
        private void CustomizeMainMenuForCurrentOwner()
        {
            Utils.LogIt(LogCategory.Info, "Customizing Main Menu...");
            
            if (GetActiveConnectionTabItemUserControl() == null)
            {
                miEditor.Visibility = Visibility.Collapsed;
                miObjectExplorer.Visibility = Visibility.Collapsed;
                miCatalogs.Visibility = Visibility.Collapsed;
                miSchemas.Visibility = Visibility.Collapsed;
                miTables.Visibility = Visibility.Collapsed;
                miColumns.Visibility = Visibility.Collapsed;
                miQueries.Visibility = Visibility.Collapsed;
                miFilters.Visibility = Visibility.Collapsed;
                miRelations.Visibility = Visibility.Collapsed;
                miColumnSets.Visibility = Visibility.Collapsed;
                return;
            }

            // enable Editor
            miEditor.Visibility = Visibility.Visible;
            // CommandTarget routes Cut, Copy, Paste, Undo and Redo to this tab's query text box
            // even when keyboard focus is elsewhere. It is reassigned each time the active tab
            // changes.
            miCut.CommandTarget = GetActiveConnectionTabItemUserControl().tbQuery;
            miCopy.CommandTarget = GetActiveConnectionTabItemUserControl().tbQuery;
            miPaste.CommandTarget = GetActiveConnectionTabItemUserControl().tbQuery;
            miUndo.CommandTarget = GetActiveConnectionTabItemUserControl().tbQuery;
            miRedo.CommandTarget = GetActiveConnectionTabItemUserControl().tbQuery;

            // enable Object Explorer
            miObjectExplorer.Visibility = Visibility.Visible;

            // enable Catalogs menu item
            miCatalogs.Visibility = Visibility.Visible;

            // The Schemas menu is collapsed unless the owner reports SupportsSchemas. In
            // that case the two schema commands appear under Catalogs after their separator
            // instead. The flag is used exactly as written here and in miSchemas_MouseEnter, so
            // keep them consistent.
            if (!GlobalData.CurrentOwner.HasCapability(DataSourceCapability.SupportsSchemas))
            {
                miSchemas.Visibility = Visibility.Collapsed;
                SeparatorForMenuItemsAlsoInSchema.Visibility = Visibility.Visible;
                miGenerateHTML2.Visibility = Visibility.Visible;
                miFindSchemaDifferences2.Visibility = Visibility.Visible;
            }
            else
            {
                miSchemas.Visibility = Visibility.Visible;
                SeparatorForMenuItemsAlsoInSchema.Visibility = Visibility.Collapsed;
                miGenerateHTML2.Visibility = Visibility.Collapsed;
                miFindSchemaDifferences2.Visibility = Visibility.Collapsed;
            }

            // enable Tables menu item
            miTables.Visibility = Visibility.Visible;

            // enable Columns menu item
            miColumns.Visibility = Visibility.Visible;
            
            // enable Queries menu item
            miQueries.Visibility = Visibility.Visible;
            
            // enable Filters menu item
            miFilters.Visibility = Visibility.Visible;

            // enable Relations menu item
            miRelations.Visibility = Visibility.Visible;
            
            // enable ColumnSets menu item
            miColumnSets.Visibility = Visibility.Visible;
            
        }
        #endregion

        /// <summary>
        /// Only Exit is handled, and Close raises Window_Closing, which saves window and connection
        /// state. This handler does not use PreProcessUseCase, so no busy state is shown.
        /// </summary>
        private void FileMenuItem_Click(object sender, RoutedEventArgs e)
        {
            //show a random tip on the web browser
            webBrowser1.NavigateToString(Utils.GetRandomTip());
            try
            {
                var menuItem = (MenuItem)sender;
                var headerText = menuItem.Header.ToString();
                switch (headerText)
                {
                    case "Exit":
                        Close();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception Ex)
            {
                ShowMessage.ShowError(Ex.Message);
            }
        }

        #region Connections Menu

        /// <summary>
        /// Runs each time the pointer enters the Connections menu, so the enabled state reflects
        /// the current owner at that moment: both close items need an active connection.
        /// </summary>
        private void miConnections_MouseEnter(object sender, RoutedEventArgs e)
        {
            if (GlobalData.CurrentOwner == null)
            {
                miCloseConnection.IsEnabled = false;
                miCloseAllConnections.IsEnabled = false;
            }
            else
            {
                miCloseConnection.IsEnabled = true;
                miCloseAllConnections.IsEnabled = true;
            }
        }

        /// <summary>
        /// Pattern shared by the use-case click handlers below. The clicked item's Header string is
        /// the key and must match exactly, punctuation included, the texts assigned in
        /// SetMenuHeaders; an unmatched header does nothing. PreProcessUseCase runs before the try
        /// and PostProcessUseCase in finally, so the wait cursor and busy status are cleared even
        /// when a use case throws. The catch ends the operation, passes the exception to
        /// ErrorHandler and shows its message.
        /// </summary>
        private void ConnectionsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            PreProcessUseCase();
            try
            {
                var menuItem = (MenuItem)sender;
                var headerText = menuItem.Header.ToString();
                switch (headerText)
                {
                    case "Open Connections...":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.OpenConnections);
                        break;
                    case "Manage Connections...":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.ManageConnections);
                        break;
                    case "Close all Connections":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.CloseAllConnections);
                        break;
                    case "Close Current Connection":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.CloseConnection);
                        break;
                    case "Refresh List of Connections":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.RefreshConnections);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception Ex)
            {
                Utils.OperationEnded();
                ErrorHandler.HandleError(Ex);
                ShowMessage.ShowError(Ex.Message);
            }
            finally
            {
                PostProcessUseCase();
            }
        }



        #endregion

        #region Editor Menu
        /// <summary>
        /// Filled lazily on hover: once the submenu has items it is left as it is. Each item's
        /// header is a data type's TypeName from the active tab's cmbDataTypes, and its click goes
        /// to EditorMenuItem_Click, which maps the header back to that data type.
        /// </summary>
        private void miDataTypes_MouseEnter(object sender, MouseEventArgs e)
        {
            if (miInsertDataType.Items.Count > 0) return;
            foreach (DataTypeDOType dto in GetActiveConnectionTabItemUserControl().cmbDataTypes.Items)
            {
                var newMenuItem = new MenuItem();
                newMenuItem.Header = dto.TypeName;
                newMenuItem.Click += EditorMenuItem_Click;
                miInsertDataType.Items.Add(newMenuItem);
            }
        }

        /// <summary>
        /// Data type items are checked first. When the header equals a TypeName in the active tab's
        /// cmbDataTypes, that data type is selected in the combo and DoInsertDataType runs with it
        /// as the combo's selection. Only when no type matches is the header treated as an editor
        /// command. Because of this order, a data type whose name equals a command header, such as
        /// one named Copy, is inserted rather than copied.
        /// </summary>
        private void EditorMenuItem_Click(object sender, RoutedEventArgs e)
        {
            PreProcessUseCase();
            try
            {
                var menuItem = (MenuItem)sender;
                DataTypeDOType dt = null;
                var headerText = menuItem.Header.ToString();
                foreach (DataTypeDOType dto in GetActiveConnectionTabItemUserControl().cmbDataTypes.Items)
                {
                    // The comparison is ordinal and case-sensitive, so a header that differs from
                    // a type name only in case does not match.
                    if (headerText.Equals(dto.TypeName))
                    {
                        dt = dto;
                        break;
                    }
                }
                if (dt != null)
                {
                    var cmb = GetActiveConnectionTabItemUserControl().cmbDataTypes;
                    cmb.SelectedItem = dt;
                    UIManager.Instance.ExecuteUseCase(UseCaseID.DoInsertDataType);
                }
                else
                {
                    switch (menuItem.Header.ToString())
                    {
                        case "Execute Selected SQL":
                            UIManager.Instance.ExecuteUseCase(UseCaseID.ExecuteSQL);
                            break;
                        case "Cut":
                            UIManager.Instance.ExecuteUseCase(UseCaseID.DoCut);
                            break;
                        case "Copy":
                            UIManager.Instance.ExecuteUseCase(UseCaseID.DoCopy);
                            break;
                        case "Paste":
                            UIManager.Instance.ExecuteUseCase(UseCaseID.DoPaste);
                            break;
                        case "Undo":
                            UIManager.Instance.ExecuteUseCase(UseCaseID.DoUndo);
                            break;
                        case "Redo":
                            UIManager.Instance.ExecuteUseCase(UseCaseID.DoRedo);
                            break;
                        case "Change Font...":
                            UIManager.Instance.ExecuteUseCase(UseCaseID.DoChangeFont);
                            break;
                        case "Clear Editor Window":
                            UIManager.Instance.ExecuteUseCase(UseCaseID.DoClear);
                            break;
                        case "Insert Current Table Name":
                            UIManager.Instance.ExecuteUseCase(UseCaseID.DoInsertTableName);
                            break;
                        case "Insert Column Names...":
                            UIManager.Instance.ExecuteUseCase(UseCaseID.DoSelectAndInsertColumns);
                            break;
                        case "Insert WHERE Column Names...":
                            UIManager.Instance.ExecuteUseCase(UseCaseID.DoSelectAndInsertWhereColumns);
                            break;
                        case "Load from File...":
                            UIManager.Instance.ExecuteUseCase(UseCaseID.LoadFromFile);
                            break;
                        case "Save to File...":
                            UIManager.Instance.ExecuteUseCase(UseCaseID.SaveToFile);
                            break;
                    }
                }
            }
            catch (Exception Ex)
            {
                Utils.OperationEnded();
                ErrorHandler.HandleError(Ex);
                ShowMessage.ShowError(Ex.Message);
            }
            finally
            {
                PostProcessUseCase();
            }
        }
        #endregion

        #region Object Explorer
        /// <summary>
        /// Show Tables needs a selection at each level the source supports. With catalogs and
        /// schemas, both CurrentCatalogName and CurrentSchemaName must be non-empty; with catalogs
        /// only, the catalog name; with schemas only, the schema name; with neither, it is always
        /// enabled. For example, a source with catalogs but no schemas and catalog Sales selected
        /// enables it. Views follow Show Tables directly, while stored procedures, triggers and
        /// users need Show Tables plus their own capability.
        /// </summary>
        private void miObjectExplorer_MouseEnter(object sender, MouseEventArgs e)
        {
            // Show Catalogs follows the SupportsCatalogs flag directly: enabled when it is
            // set, disabled when not. Show Schemas follows SupportsSchemas the same way.
            bool hasCap = GetActiveConnectionTabItemUserControl().Owner.HasCapability(DataSourceCapability.SupportsCatalogs);
            if (!hasCap)
            {
                miShowCatalogs.IsEnabled = false;
            }
            else
            {
                miShowCatalogs.IsEnabled = true;
            }
            bool hasCap1 = GetActiveConnectionTabItemUserControl().Owner.HasCapability(DataSourceCapability.SupportsSchemas);
            if (!hasCap1)
            {
                miShowSchemas.IsEnabled = false;
            }
            else
            {
                miShowSchemas.IsEnabled = true;
            }

            // Starts disabled; each branch below enables it only when its required names are
            // present.
            miShowTables.IsEnabled = false;
            if (hasCap)
            {
                var catName = GetActiveConnectionTabItemUserControl().CurrentCatalogName;
                if (!string.IsNullOrEmpty(catName))
                {
                    if (hasCap1)
                    {
                        var schName = GetActiveConnectionTabItemUserControl().CurrentSchemaName;
                        if (!string.IsNullOrEmpty(schName))
                        {
                            miShowTables.IsEnabled = true;
                        }
                    }
                    else
                    {
                        miShowTables.IsEnabled = true;
                    }
                }
            }
            else
            {
                if (hasCap1)
                {
                    var schName = GetActiveConnectionTabItemUserControl().CurrentSchemaName;
                    if (!string.IsNullOrEmpty(schName))
                    {
                        miShowTables.IsEnabled = true;
                    }
                }
                else
                {
                    miShowTables.IsEnabled = true;
                }
            }

            // The other object lists reuse the table decision as their precondition, so with Show
            // Tables disabled all four are disabled regardless of capabilities.
            if (!miShowTables.IsEnabled)
            {
                miShowViews.IsEnabled = false;
                miShowStoredProcs.IsEnabled = false;
                miShowTriggers.IsEnabled = false;
                miShowUsers.IsEnabled = false;
            }
            else
            {
                miShowViews.IsEnabled = true;
                if (GetActiveConnectionTabItemUserControl().Owner.HasCapability(DataSourceCapability.SupportsStoredProcedures))
                {
                    miShowStoredProcs.IsEnabled = true;
                }
                else
                {
                    miShowStoredProcs.IsEnabled = false;
                }
                if (GetActiveConnectionTabItemUserControl().Owner.HasCapability(DataSourceCapability.SupportsTriggers))
                {
                    miShowTriggers.IsEnabled = true;
                }
                else
                {
                    miShowTriggers.IsEnabled = false;
                }
                
                if (GetActiveConnectionTabItemUserControl().Owner.HasCapability(DataSourceCapability.SupportsUsers))
                {
                    miShowUsers.IsEnabled = true;
                }
                else
                {
                    miShowUsers.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Headers map one-to-one onto the Show use cases; unlike the Editor and Tables handlers,
        /// no submenu items here are generated at run time.
        /// </summary>
        private void ObjectExplorerMenuItem_Click(object sender, RoutedEventArgs e)
        {
            PreProcessUseCase();
            try
            {
                var menuItem = (MenuItem)sender;
                switch (menuItem.Header.ToString())
                {
                    case "Show Metadata Information":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.ShowMetadataCollections);
                        break;
                    case "Show Restrictions":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.ShowRestrictions);
                        break;
                    case "Show DataSource Information":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.ShowDataSourceInformation);
                        break;
                    case "Show Data Types":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.ShowDataTypes);
                        break;
                    case "Show Reserved Words":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.ShowReservedWords);
                        break;
                    case "Show Catalogs":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.ShowCatalogs);
                        break;
                    case "Show Schemas":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.ShowSchemas);
                        break;
                    case "Show Tables":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.ShowTables);
                        break;
                    case "Show Views":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.ShowViews);
                        break;
                    case "Show Stored Procedures":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.ShowStoredProcedures);
                        break;
                    case "Show Triggers":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.ShowTriggers);
                        break;
                    case "Show Users":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.ShowUsers);
                        break;
                }
            }
            catch (Exception Ex)
            {
                Utils.OperationEnded();
                ErrorHandler.HandleError(Ex);
                ShowMessage.ShowError(Ex.Message);
            }
            finally
            {
                PostProcessUseCase();
            }
        }
        #endregion

        #region Catalogs Menu
        /// <summary>
        /// Each database command below mirrors exactly one capability flag; Backup and Restore
        /// share one flag, and Attach and Detach share another. Refresh is enabled unless the
        /// source supports neither catalogs nor schemas, which is the case in which the connection
        /// title is shown.
        /// </summary>
        private void miCatalogs_MouseEnter(object sender, MouseEventArgs e)
        {
            var name = string.Empty;
            var catName = GetActiveConnectionTabItemUserControl().CurrentCatalogName;
            var schName = GetActiveConnectionTabItemUserControl().CurrentSchemaName;
            miRefreshCatalogs.IsEnabled = true;
            // Choice of the displayed name: the catalog name if SupportsCatalogs is set,
            // else the schema name if SupportsSchemas is set, else the connection title. An
            // empty result shows the "<No database selected>" placeholder.
            if (GetActiveConnectionTabItemUserControl().Owner.HasCapability(DataSourceCapability.SupportsCatalogs))
            {
                name = catName;
            }
            else if (GetActiveConnectionTabItemUserControl().Owner.HasCapability(DataSourceCapability.SupportsSchemas))
            {
                name = schName;
            }
            else
            {
                name = GetActiveConnectionTabItemUserControl().Owner.GetConnectionTitle();
                miRefreshCatalogs.IsEnabled = false;
            }
            if (string.IsNullOrEmpty(name))
            {
                miDisplayCatalogName.Header = "<No database selected>";
            }
            else
            {
                miDisplayCatalogName.Header = name;
            }
            if (GetActiveConnectionTabItemUserControl().Owner.HasCapability(DataSourceCapability.SupportsCreateDatabase))
            {
                miCreateDatabase.IsEnabled = true;
            }
            else
            {
                miCreateDatabase.IsEnabled = false;
            }
            if (GetActiveConnectionTabItemUserControl().Owner.HasCapability(DataSourceCapability.SupportsDropDatabase))
            {
                miDropDatabase.IsEnabled = true;
            }
            else
            {
                miDropDatabase.IsEnabled = false;
            }
            if (GetActiveConnectionTabItemUserControl().Owner.HasCapability(DataSourceCapability.SupportsRenameDatabase))
            {
                miRenameDatabase.IsEnabled = true;
            }
            else
            {
                miRenameDatabase.IsEnabled = false;
            }
            if (GetActiveConnectionTabItemUserControl().Owner.HasCapability(DataSourceCapability.SupportsBackupRestoreDatabase))
            {
                miBackupDatabase.IsEnabled = true;
                miRestoreDatabase.IsEnabled = true;
            }
            else
            {
                miBackupDatabase.IsEnabled = false;
                miRestoreDatabase.IsEnabled = false;
            }
            if (GetActiveConnectionTabItemUserControl().Owner.HasCapability(DataSourceCapability.SupportsAttachDetachDatabase))
            {
                miAttachDatabase.IsEnabled = true;
                miDetachDatabase.IsEnabled = true;
            }
            else
            {
                miAttachDatabase.IsEnabled = false;
                miDetachDatabase.IsEnabled = false;
            }
            if (GetActiveConnectionTabItemUserControl().Owner.HasCapability(DataSourceCapability.SupportsChangeDatabasePassword))
            {
                miChangeDatabasePwd.IsEnabled = true;
            }
            else
            {
                miChangeDatabasePwd.IsEnabled = false;
            }
            if (GetActiveConnectionTabItemUserControl().Owner.HasCapability(DataSourceCapability.SupportsRepairDatabase))
            {
                miRepairDatabase.IsEnabled = true;
            }
            else
            {
                miRepairDatabase.IsEnabled = false;
            }
            if (GetActiveConnectionTabItemUserControl().Owner.HasCapability(DataSourceCapability.SupportsCompactDatabase))
            {
                miCompactDatabase.IsEnabled = true;
            }
            else
            {
                miCompactDatabase.IsEnabled = false;
            }
        }

        /// <summary>
        /// Headers must match SetMenuHeaders exactly: Repair Database and Compact Database carry no
        /// trailing ellipsis, while the other database commands do.
        /// </summary>
        private void CatalogsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            PreProcessUseCase();
            try
            {
                var menuItem = (MenuItem)sender;
                switch (menuItem.Header.ToString())
                {
                    case "Refresh List of Catalogs":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.RefreshCatalogs);
                        break;
                    case "Create Database...":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.CreateDatabase);
                        break;
                    case "Drop Database...":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.DropDatabase);
                        break;
                    case "Rename Database...":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.RenameDatabase);
                        break;
                    case "Backup Database...":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.BackupDatabase);
                        break;
                    case "Restore Database...":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.RestoreDatabase);
                        break;
                    case "Attach Database...":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.AttachDatabase);
                        break;
                    case "Detach Database...":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.DetachDatabase);
                        break;
                    case "Change Database Password...":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.ChangeDatabasePassword);
                        break;
                    case "Repair Database":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.RepairDatabase);
                        break;
                    case "Compact Database":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.CompactDatabase);
                        break;
                }
            }
            catch (Exception Ex)
            {
                Utils.OperationEnded();
                ErrorHandler.HandleError(Ex);
                ShowMessage.ShowError(Ex.Message);
            }
            finally
            {
                PostProcessUseCase();
            }
        }
        #endregion

        #region Schemas Menu
        /// <summary>
        /// Refresh Schemas is set only for sources with catalogs, and there it needs a selected
        /// catalog; for other sources its enabled state is left unchanged. The schema name alone
        /// decides the placeholder and whether Generate HTML and Find Schema Differences are
        /// enabled.
        /// </summary>
        private void miSchemas_MouseEnter(object sender, MouseEventArgs e)
        {
            if (GlobalData.CurrentOwner.HasCapability(DataSourceCapability.SupportsCatalogs))
            {
                var catName = GetActiveConnectionTabItemUserControl().CurrentCatalogName;
                if (string.IsNullOrEmpty(catName))
                {
                    miRefreshSchemas.IsEnabled = false;
                }
                else
                {
                    miRefreshSchemas.IsEnabled = true;
                }
            }
            var schemaName = GetActiveConnectionTabItemUserControl().CurrentSchemaName;
            if (string.IsNullOrEmpty(schemaName))
            {
                miDisplaySchemaName.Header = "<No schema selected>";
                miGenerateHTML.IsEnabled = false;
                miFindSchemaDifferences.IsEnabled = false;
            }
            else
            {
                miDisplaySchemaName.Header = schemaName;
                miGenerateHTML.IsEnabled = true;
                miFindSchemaDifferences.IsEnabled = true;
            }
        }

        /// <summary>
        /// miGenerateHTML and miGenerateHTML2, like the two Find Schema Differences items, get
        /// identical headers in SetMenuHeaders, so whichever item of a pair raised the click maps
        /// to the same use case here.
        /// </summary>
        private void SchemasMenuItem_Click(object sender, RoutedEventArgs e)
        {
            PreProcessUseCase();
            try
            {
                var menuItem = (MenuItem)sender;
                switch (menuItem.Header.ToString())
                {
                    case "Generate HTML...":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.GenerateHTML);
                        break;
                    case "Find Schema Differences...":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.FindSchemaDifferences);
                        break;
                    case "Refresh List of Schemas":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.RefreshSchemas);
                        break;
                }
            }
            catch (Exception Ex)
            {
                Utils.OperationEnded();
                ErrorHandler.HandleError(Ex);
                ShowMessage.ShowError(Ex.Message);
            }
            finally
            {
                PostProcessUseCase();
            }
        }
        #endregion

        #region Tables Menu
        /// <summary>
        /// The container name is resolved with schemas before catalogs, the reverse of
        /// miCatalogs_MouseEnter. A source with both capabilities uses CurrentSchemaName, so with
        /// catalog Sales but no schema selected, Create and Refresh are disabled. Single-table
        /// commands need CurrentTable and show its TableName in the header; the whole-schema
        /// commands need GetCountOfTables() to be non-zero.
        /// </summary>
        private void miTables_MouseEnter(object sender, MouseEventArgs e)
        {
            var catOrSchName = string.Empty;
            if (GlobalData.CurrentOwner.HasCapability(DataSourceCapability.SupportsSchemas))
            {
                catOrSchName = GetActiveConnectionTabItemUserControl().CurrentSchemaName;
            }
            else if (GlobalData.CurrentOwner.HasCapability(DataSourceCapability.SupportsCatalogs))
            {
                catOrSchName = GetActiveConnectionTabItemUserControl().CurrentCatalogName;
            }
            else
            {
                catOrSchName = GlobalData.CurrentOwner.GetConnectionTitle();
            }
            var table = GetActiveConnectionTabItemUserControl().CurrentTable;
            if (string.IsNullOrEmpty(catOrSchName))
            {
                miCreateTable.IsEnabled = false;
                miRefreshTables.IsEnabled = false;
            }
            else
            {
                miCreateTable.IsEnabled = true;
                miRefreshTables.IsEnabled = true;
            }
            if (table == null)
            {
                miDisplayTableName.Header = "<No table selected>";
                miGenerateSQL.IsEnabled = false;
                miBrowseTable.IsEnabled = false;
                miEditTable.IsEnabled = false;
                miShowColumnsInTable.IsEnabled = false;
                miShowIndexesForTable.IsEnabled = false;
                miTruncateTable.IsEnabled = false;
                miDropTable.IsEnabled = false;
                miRenameTable.IsEnabled = false;
                miExportTableData.IsEnabled = false;
                miFindDataDifferences.IsEnabled = false;
                miGenerateCSharpEntityClass.IsEnabled = false;
            }
            else
            {
                miDisplayTableName.Header = table.TableName;
                miGenerateSQL.IsEnabled = true;
                miBrowseTable.IsEnabled = true;
                miEditTable.IsEnabled = true;
                miShowColumnsInTable.IsEnabled = true;
                miShowIndexesForTable.IsEnabled = true;
                miTruncateTable.IsEnabled = true;
                miDropTable.IsEnabled = true;
                miRenameTable.IsEnabled = true;
                miExportTableData.IsEnabled = true;
                miFindDataDifferences.IsEnabled = true;
                miGenerateCSharpEntityClass.IsEnabled = true;
            }
            if (GetActiveConnectionTabItemUserControl().GetCountOfTables() == 0)
            {
                miTruncateAllTables.IsEnabled = false;
                miDropAllTables.IsEnabled = false;
                miExportTables.IsEnabled = false;
                miSearchTablesByColumnName.IsEnabled = false;
                miCSharpGenerateEntityClassesForSchema.IsEnabled = false;
                miAssociateWithSchemaGroup.IsEnabled = false;
            }
            else
            {
                miTruncateAllTables.IsEnabled = true;
                miDropAllTables.IsEnabled = true;
                miExportTables.IsEnabled = true;
                miSearchTablesByColumnName.IsEnabled = true;
                miCSharpGenerateEntityClassesForSchema.IsEnabled = true;
                miAssociateWithSchemaGroup.IsEnabled = true;
            }
        }

        /// <summary>
        /// Built once, from the active tab's cmbGenerateDefaultSQLStmts. Every entry must be a
        /// ComboBoxItem, and its Content text becomes the header that TablesMenuItem_Click later
        /// matches back to the entry.
        /// </summary>
        private void miGenerateSQL_MouseEnter(object sender, MouseEventArgs e)
        {
            if (miGenerateSQL.Items.Count > 0) return;
            foreach (ComboBoxItem cboItem in GetActiveConnectionTabItemUserControl().cmbGenerateDefaultSQLStmts.Items)
            {
                var newMenuItem = new MenuItem();
                newMenuItem.Header = cboItem.Content.ToString();
                newMenuItem.Click += TablesMenuItem_Click;
                miGenerateSQL.Items.Add(newMenuItem);
            }
        }

        /// <summary>
        /// Generated-SQL entries take precedence: if the header equals the Content text of an item
        /// in cmbGenerateDefaultSQLStmts, that item is selected in the combo and GenerateSQL runs
        /// with it as the choice. Only other headers are treated as table commands, so an entry
        /// whose text equals a command header such as Browse runs GenerateSQL instead.
        /// </summary>
        private void TablesMenuItem_Click(object sender, RoutedEventArgs e)
        {
            PreProcessUseCase();
            try
            {
                var menuItem = (MenuItem)sender;
                ComboBoxItem cboItem = null;
                var headerText = menuItem.Header.ToString();
                foreach (ComboBoxItem item in GetActiveConnectionTabItemUserControl().cmbGenerateDefaultSQLStmts.Items)
                {
                    if (headerText.Equals(item.Content.ToString()))
                    {
                        cboItem = item;
                        break;
                    }
                }
                if (cboItem != null)
                {
                    var cmb = GetActiveConnectionTabItemUserControl().cmbGenerateDefaultSQLStmts;
                    cmb.SelectedItem = cboItem;
                    UIManager.Instance.ExecuteUseCase(UseCaseID.GenerateSQL);
                }
                else
                {
                    switch (menuItem.Header.ToString())
                    {
                        case "Browse":
                            UIManager.Instance.ExecuteUseCase(UseCaseID.BrowseTable);
                            break;
                        case "Create...":
                            UIManager.Instance.ExecuteUseCase(UseCaseID.CreateTable);
                            break;
                        case "Edit...":
                            UIManager.Instance.ExecuteUseCase(UseCaseID.EditTable);
                            break;
                        case "Show Columns":
                            UIManager.Instance.ExecuteUseCase(UseCaseID.ShowTableColumns);
                            break;
                        case "Show Indexes":
                            UIManager.Instance.ExecuteUseCase(UseCaseID.ShowTableIndexes);
                            break;
                        case "Truncate...":
                            UIManager.Instance.ExecuteUseCase(UseCaseID.TruncateTable);
                            break;
                        case "Drop...":
                            UIManager.Instance.ExecuteUseCase(UseCaseID.DropTable);
                            break;
                        case "Rename...":
                            UIManager.Instance.ExecuteUseCase(UseCaseID.RenameTable);
                            break;
                        case "Export Data...":
                            UIManager.Instance.ExecuteUseCase(UseCaseID.ExportTable);
                            break;
                        case "Find Data Differences...":
                            UIManager.Instance.ExecuteUseCase(UseCaseID.FindDataDifferences);
                            break;
                        case "Generate C# Entity Class...":
                            UIManager.Instance.ExecuteUseCase(UseCaseID.GenerateCSharpEntityClass);
                            break;
                        case "Truncate All Tables...":
                            UIManager.Instance.ExecuteUseCase(UseCaseID.TruncateAllTablesInSchema);
                            break;
                        case "Drop All Tables...":
                            UIManager.Instance.ExecuteUseCase(UseCaseID.DropAllTablesInSchema);
                            break;
                        case "Export Tables...":
                            UIManager.Instance.ExecuteUseCase(UseCaseID.ExportAllTablesInSchema);
                            break;
                        case "Search Tables by Column Name...":
                            UIManager.Instance.ExecuteUseCase(UseCaseID.SearchTablesByColumnName);
                            break;
                        case "Generate C# Entity Classes...":
                            UIManager.Instance.ExecuteUseCase(UseCaseID.GenerateCSharpEntityClasses);
                            break;
                        case "Associate with Schema Group...":
                            UIManager.Instance.ExecuteUseCase(UseCaseID.AssociateWithSchemaGroup);
                            break;
                        case "Refresh List of Tables":
                            UIManager.Instance.ExecuteUseCase(UseCaseID.RefreshTables);
                            break;
                    }
                }
            }
            catch (Exception Ex)
            {
                Utils.OperationEnded();
                ErrorHandler.HandleError(Ex);
                ShowMessage.ShowError(Ex.Message);
            }
            finally
            {
                PostProcessUseCase();
            }
        }
        #endregion

        #region Columns Menu
        /// <summary>
        /// Manage Enums needs a container name resolved as in miTables_MouseEnter: schema first,
        /// then catalog, then the connection title for sources with neither.
        /// </summary>
        private void miColumns_MouseEnter(object sender, MouseEventArgs e)
        {
            var catOrSchName = string.Empty;
            if (GlobalData.CurrentOwner.HasCapability(DataSourceCapability.SupportsSchemas))
            {
                catOrSchName = GetActiveConnectionTabItemUserControl().CurrentSchemaName;
            }
            else if (GlobalData.CurrentOwner.HasCapability(DataSourceCapability.SupportsCatalogs))
            {
                catOrSchName = GetActiveConnectionTabItemUserControl().CurrentCatalogName;
            }
            else
            {
                catOrSchName = GlobalData.CurrentOwner.GetConnectionTitle();
            }
            if (string.IsNullOrEmpty(catOrSchName))
            {
                miManageEnums.IsEnabled = false;
            }
            else
            {
                miManageEnums.IsEnabled = true;
            }
        }

        private void ColumnsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            PreProcessUseCase();
            try
            {
                var menuItem = (MenuItem)sender;
                switch (menuItem.Header.ToString())
                {
                    case "Manage Enums...":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.ManageEnums);
                        break;
                }
            }
            catch (Exception Ex)
            {
                Utils.OperationEnded();
                ErrorHandler.HandleError(Ex);
                ShowMessage.ShowError(Ex.Message);
            }
            finally
            {
                PostProcessUseCase();
            }
        }
        #endregion

        #region Queries Menu
        /// <summary>
        /// Besides the container check, the header shows the name returned by GetSelectedQuery, or
        /// a placeholder when that is null or empty.
        /// </summary>
        private void miQueries_MouseEnter(object sender, MouseEventArgs e)
        {
            var catOrSchName = string.Empty;
            if (GlobalData.CurrentOwner.HasCapability(DataSourceCapability.SupportsSchemas))
            {
                catOrSchName = GetActiveConnectionTabItemUserControl().CurrentSchemaName;
            }
            else if (GlobalData.CurrentOwner.HasCapability(DataSourceCapability.SupportsCatalogs))
            {
                catOrSchName = GetActiveConnectionTabItemUserControl().CurrentCatalogName;
            }
            else
            {
                catOrSchName = GlobalData.CurrentOwner.GetConnectionTitle();
            }
            if (string.IsNullOrEmpty(catOrSchName))
            {
                miManageQueries.IsEnabled = false;
                miRefreshQueries.IsEnabled = false;
            }
            else
            {
                miManageQueries.IsEnabled = true;
                miRefreshQueries.IsEnabled = true;
            }
            var queryName = GetActiveConnectionTabItemUserControl().GetSelectedQuery();
            if (string.IsNullOrEmpty(queryName))
            {
                miDisplayQueryName.Header = "<No query selected>";
            }
            else
            {
                miDisplayQueryName.Header = queryName;
            }
        }

        /// <summary>
        /// The edition check comes before PreProcessUseCase and returns before the try, so a
        /// refused click in Community Edition leaves the cursor, the status and the busy flag
        /// untouched. The Filters, Relations and ColumnSets handlers use the same guard.
        /// </summary>
        private void QueriesMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (GlobalData.Edition == EditionType.CommunityEdition)
            {
                ShowMessage.ShowError("This feature is available in Personal and Team Edition Only.");
                return;
            }
            PreProcessUseCase();
			//show a random tip on the web browser
			webBrowser1.NavigateToString(Utils.GetRandomTip());

            try
            {
                var menuItem = (MenuItem)sender;
                switch (menuItem.Header.ToString())
                {
                    case "Manage Queries...":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.ManageQueries);
                        break;
                    case "Execute":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.ExecuteQuery);
                        break;
                    case "Create...":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.CreateQuery);
                        break;
                    case "Edit...":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.EditQuery);
                        break;
                    case "Delete":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.DeleteQuery);
                        break;
                    case "Refresh List of Queries":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.RefreshQueries);
                        break;
                }
            }
            catch (Exception Ex)
            {
                Utils.OperationEnded();
                ErrorHandler.HandleError(Ex);
                ShowMessage.ShowError(Ex.Message);
            }
            finally
            {
                PostProcessUseCase();
            }
        }

        #endregion

        #region Filters Menu
        /// <summary>
        /// Same container resolution as the other per-schema menus; Manage and Refresh are enabled
        /// together or not at all.
        /// </summary>
        private void miFilters_MouseEnter(object sender, MouseEventArgs e)
        {
            var catOrSchName = string.Empty;
            if (GlobalData.CurrentOwner.HasCapability(DataSourceCapability.SupportsSchemas))
            {
                catOrSchName = GetActiveConnectionTabItemUserControl().CurrentSchemaName;
            }
            else if (GlobalData.CurrentOwner.HasCapability(DataSourceCapability.SupportsCatalogs))
            {
                catOrSchName = GetActiveConnectionTabItemUserControl().CurrentCatalogName;
            }
            else
            {
                catOrSchName = GlobalData.CurrentOwner.GetConnectionTitle();
            }
            if (string.IsNullOrEmpty(catOrSchName))
            {
                miManageFilters.IsEnabled = false;
                miRefreshFilters.IsEnabled = false;
            }
            else
            {
                miManageFilters.IsEnabled = true;
                miRefreshFilters.IsEnabled = true;
            }
        }

        /// <summary>
        /// Help appears under both Filters and Relations; the separate handlers send it to
        /// HelpFilter here and to HelpRelation in RelationsMenuItem_Click.
        /// </summary>
        private void FiltersMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (GlobalData.Edition == EditionType.CommunityEdition)
            {
                ShowMessage.ShowError("This feature is available in Personal and Team Edition Only.");
                return;
            }
            PreProcessUseCase();
			//show a random tip on the web browser
			webBrowser1.NavigateToString(Utils.GetRandomTip());

            try
            {
                var menuItem = (MenuItem)sender;
                switch (menuItem.Header.ToString())
                {
                    case "Manage Filters...":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.ManageFilters);
                        break;
                    case "Refresh Filters":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.RefreshFilters);
                        break;
                    case "Help":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.HelpFilter);
                        break;
                }
            }
            catch (Exception Ex)
            {
                Utils.OperationEnded();
                ErrorHandler.HandleError(Ex);
                ShowMessage.ShowError(Ex.Message);
            }
            finally
            {
                PostProcessUseCase();
            }
        }

        #endregion

        #region Relations Menu
        /// <summary>
        /// Enables Manage and Refresh Relations under the same container rule as Filters and
        /// Queries.
        /// </summary>
        private void miRelations_MouseEnter(object sender, MouseEventArgs e)
        {
            var catOrSchName = string.Empty;
            if (GlobalData.CurrentOwner.HasCapability(DataSourceCapability.SupportsSchemas))
            {
                catOrSchName = GetActiveConnectionTabItemUserControl().CurrentSchemaName;
            }
            else if (GlobalData.CurrentOwner.HasCapability(DataSourceCapability.SupportsCatalogs))
            {
                catOrSchName = GetActiveConnectionTabItemUserControl().CurrentCatalogName;
            }
            else
            {
                catOrSchName = GlobalData.CurrentOwner.GetConnectionTitle();
            }
            if (string.IsNullOrEmpty(catOrSchName))
            {
                miManageRelations.IsEnabled = false;
                miRefreshRelations.IsEnabled = false;
            }
            else
            {
                miManageRelations.IsEnabled = true;
                miRefreshRelations.IsEnabled = true;
            }
        }

        /// <summary>
        /// Same edition guard and busy bracketing as QueriesMenuItem_Click; only the three relation
        /// headers are recognised.
        /// </summary>
        private void RelationsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (GlobalData.Edition == EditionType.CommunityEdition)
            {
                ShowMessage.ShowError("This feature is available in Personal and Team Edition Only.");
                return;
            }
            PreProcessUseCase();
			//show a random tip on the web browser
			webBrowser1.NavigateToString(Utils.GetRandomTip());

            try
            {
                var menuItem = (MenuItem)sender;
                switch (menuItem.Header.ToString())
                {
                    case "Manage Relations...":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.ManageRelations);
                        break;
                    case "Refresh Relations":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.RefreshRelations);
                        break;
                    case "Help":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.HelpRelation);
                        break;
                }
            }
            catch (Exception Ex)
            {
                Utils.OperationEnded();
                ErrorHandler.HandleError(Ex);
                ShowMessage.ShowError(Ex.Message);
            }
            finally
            {
                PostProcessUseCase();
            }
        }

        #endregion

        #region ColumnSets Menu
        /// <summary>
        /// The column set part is independent of the container check: Generate SQL needs a
        /// CurrentColumnSet, whose Name is shown in the header, while Manage and Refresh need only
        /// the container name.
        /// </summary>
        private void miColumnSets_MouseEnter(object sender, MouseEventArgs e)
        {
            var catOrSchName = string.Empty;
            if (GlobalData.CurrentOwner.HasCapability(DataSourceCapability.SupportsSchemas))
            {
                catOrSchName = GetActiveConnectionTabItemUserControl().CurrentSchemaName;
            }
            else if (GlobalData.CurrentOwner.HasCapability(DataSourceCapability.SupportsCatalogs))
            {
                catOrSchName = GetActiveConnectionTabItemUserControl().CurrentCatalogName;
            }
            else
            {
                catOrSchName = GlobalData.CurrentOwner.GetConnectionTitle();
            }
            if (string.IsNullOrEmpty(catOrSchName))
            {
                miManageColumnSets.IsEnabled = false;
                miRefreshColumnSets.IsEnabled = false;
            }
            else
            {
                miManageColumnSets.IsEnabled = true;
                miRefreshColumnSets.IsEnabled = true;
            }
            if (GetActiveConnectionTabItemUserControl().CurrentColumnSet == null)
            {
                miDisplayColumnSetName.Header = "<No ColumnSet selected>";
                miGenerateSQLForColumnSet.IsEnabled = false;
            }
            else
            {
                miDisplayColumnSetName.Header = GetActiveConnectionTabItemUserControl().CurrentColumnSet.Name;
                miGenerateSQLForColumnSet.IsEnabled = true;
            }
        }

        /// <summary>
        /// Its header Generate SQL is also the header SetMenuHeaders gives the Tables menu's
        /// miGenerateSQL; this handler maps it to GenerateSQLForColumnSet.
        /// </summary>
        private void ColumnSetsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (GlobalData.Edition == EditionType.CommunityEdition)
            {
                ShowMessage.ShowError("This feature is available in Personal and Team Edition Only.");
                return;
            }
            PreProcessUseCase();
			//show a random tip on the web browser
			webBrowser1.NavigateToString(Utils.GetRandomTip());

            try
            {
                var menuItem = (MenuItem)sender;
                switch (menuItem.Header.ToString())
                {
                    case "Generate SQL":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.GenerateSQLForColumnSet);
                        break;
                    case "Manage...":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.ManageColumnSets);
                        break;
                    case "Refresh List of ColumnSets":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.RefreshColumnSets);
                        break;
                }
            }
            catch (Exception Ex)
            {
                Utils.OperationEnded();
                ErrorHandler.HandleError(Ex);
                ShowMessage.ShowError(Ex.Message);
            }
            finally
            {
                PostProcessUseCase();
            }
        }
        #endregion

        #region Tools Menu
        /// <summary>
        /// Repository and account items; no edition check is made here, unlike in the Queries,
        /// Filters, Relations and ColumnSets handlers.
        /// </summary>
        private void ToolsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            PreProcessUseCase();
            try
            {
                var menuItem = (MenuItem)sender;
                switch (menuItem.Header.ToString())
                {
                    case "Connect or Create Repository...":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.ConnectOrCreateRepository);
                        break;
                    case "Manage Repository Users...":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.ManageRepositoryUsers);
                        break;
                    case "Change Repository Password...":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.ChangeRepositoryPassword);
                        break;
                    case "Create Corporate Account...":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.CreateCorporateAccount);
                        break;
                    case "Accounts Pending Approval...":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.AccountsPendingApproval);
                        break;
                    case "Manage Licenses...":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.ManageLicenses);
                        break;
                    case "My Preferences...":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.MyPreferences);
                        break;
                    case "Refresh Help Links...":
                        UIManager.Instance.ExecuteUseCase(UseCaseID.RefreshHelpLinks);
                        break;
                }
            }
            catch (Exception Ex)
            {
                Utils.OperationEnded();
                ErrorHandler.HandleError(Ex);
                ShowMessage.ShowError(Ex.Message);
            }
            finally
            {
                PostProcessUseCase();
            }
        }
        #endregion

        #region About Menu
        /// <summary>
        /// Most About items call helpers in this window rather than UIManager use cases, but they
        /// still run inside the busy bracket; Credits... is recognised and does nothing.
        /// </summary>
        private void AboutMenuItem_Click(object sender, RoutedEventArgs e)
        {
            PreProcessUseCase();
            try
            {
                var mi = (MenuItem)sender;
                switch (mi.Header.ToString())
                {
                    case "Contact us...":
                        ShowContactUsDLG();
                        break;
                    case "TorlaTra...":
                        DisplayAboutDbExplorerDLG();
                        break;
                    case "Check for Updates...":
                        DisplayCheckForUpdatesDLG();
                        break;
                    case "System Information...":
                        ShowSystemInformation();
                        break;
                    case "Register...":
                        appInitializer.RegisterThisCopy(string.Empty);
                        break;
                    case "Discussion Boards":
                        ShowDiscussionBoards();
                        break;
                    case "Frequently Asked Questions":
                        ShowFAQs();
                        break;
                    case "User's Guide...":
                        ShowUsersGuide();
                        break;
                    case "Credits...":
                        break;
                    case "Make Payment...":
                        MakePayment();
                        break;
                }
            }
            catch (Exception Ex)
            {
                Utils.OperationEnded();
                ErrorHandler.HandleError(Ex);
                ShowMessage.ShowError(Ex.Message);
            }
            finally
            {
                PostProcessUseCase();
            }
        }
        #endregion

        #region Repository User Handling
        /// <summary>
        /// Two guards come first, Team Edition and administrator rights, and each hides the shared
        /// status dialog before showing its error. The dialog is created with a null argument.
        /// </summary>
        private void CreateRepositoryUser()
        {
            if (GlobalData.Edition != EditionType.TeamEdition)
            {
                StatusDLG.Instance.Hide();
                ShowMessage.ShowError("This feature is available in Team Edition Only.");
                return;
            }
            if (!GlobalData.IsAdministrator)
            {
                StatusDLG.Instance.Hide();
                ShowMessage.ShowError("Only repository administrators can create new user accounts.");
                return;
            }
            var dialog = new CreateRepositoryUserDLG(null);
            dialog.ShowDialog();
        }
        #endregion

        #region GUI Helper Methods
        /// <summary>
        /// Appends to the Title set in XAML: first the version string from InitializeApp, which
        /// starts with a space, then the edition suffix. It is called once, from InitializeApp;
        /// each further call would append again.
        /// </summary>
        private void SetWindowTitle()
        {
            Title += GlobalData.Version;
            if (GlobalData.Edition == EditionType.TeamEdition)
            {
                Title += " (Team Edition)";
            }
            else if (GlobalData.Edition == EditionType.PersonalEdition)
            {
                Title += " (Personal Edition)";
            }
            else if (GlobalData.Edition == EditionType.CommunityEdition)
            {
                Title += " (Community Edition)";
            }
        }

        internal void InitializeConnectionsNEW()
        {
            var uc = new ConnectionTabItemUserControl1();
            var item = new TabItem();
            item.Content = uc;
            tcConnections.Items.Add(item);
            tcConnections.Items.Refresh();
        }
        /// <summary>
        /// Rebuilds both connection lists and opens the startup set. The behaviour defaults to
        /// AutoOpenAsMarked; a stored setting is parsed with Enum.Parse, which accepts a member
        /// name or a numeric string and throws on anything else, and that exception reaches the
        /// caller. AutoOpenAsMarked opens the connections flagged for auto-open; any other
        /// behaviour reopens the GUID list saved by SaveCurrentConnections. In both branches only
        /// records present in AvailableRememberedConnections are opened.
        /// </summary>
        internal void InitializeConnections()
        {
            Utils.LogIt(LogCategory.Info, "Opening Auto Open Connections...");
            AvailableRememberedConnections.Clear();
            CurrentlyOpenConnections.Clear();
            AvailableRememberedConnections.AddRange(GlobalData.DbManager.GetConnectionsAvailable());
            AvailableRememberedConnections.Sort(new ConnectionDOType());
            cmbRememberedConnections.Items.Refresh();
            cmbOpenConnections.Items.Refresh();

            //Determining which connections to auto open
            AutoOpenBehaviourType autoOpenBehaviour = AutoOpenBehaviourType.AutoOpenAsMarked;
            var settings = GlobalData.LocalSysDbManager.GetUserSettings(SettingID.AutoOpenBehaviour, null, null);
            if (settings != null && settings.Length > 0)
            {
                autoOpenBehaviour = (AutoOpenBehaviourType)Enum.Parse(typeof(AutoOpenBehaviourType), settings[0].Value);
            }
            if (autoOpenBehaviour == AutoOpenBehaviourType.AutoOpenAsMarked)
            {
                var autoOpenConnections = GlobalData.DbManager.GetAutoOpenConnectionsForUser();
                foreach (var autoConn in autoOpenConnections)
                {
                    foreach (var connDo in AvailableRememberedConnections)
                    {
                        if (connDo.ConnectionGuid.Equals(autoConn.ConnectionGuid))
                        {
                            OpenConnection(connDo);
                            // This break is needed: a successful open removes the record from
                            // AvailableRememberedConnections, the list being enumerated, and
                            // continuing the loop would throw.
                            break;
                        }
                    }
                }
            }
            else
            {
                // Reads the list that SaveCurrentConnections stored for the current repository at
                // the last close.
                settings = GlobalData.LocalSysDbManager.GetUserSettings(SettingID.ConnectionOpenOnAppClose, GlobalData.RepositoryGuid, null);
                if (settings != null && settings.Length > 0)
                {
                    var setting = settings[0];
                    // Example: a stored value g1,g2,g1 opens g1 and then g2; when the first open
                    // of g1 succeeded, the second g1 finds nothing, because g1 has already left
                    // the remembered list.
                    var guids = setting.Value.ToString().Split(",".ToCharArray());
                    foreach (var guid in guids)
                    {
                        foreach (var connDo in AvailableRememberedConnections)
                        {
                            if (connDo.ConnectionGuid.Equals(guid))
                            {
                                OpenConnection(connDo);
                                break;
                            }
                        }
                    }
                }
            }
        }

        
        /// <summary>
        /// Reads the value written by SaveWindowSizeAndPosition, lowercased first so the state
        /// words match in any case. For a normal window the first field is the state word and the
        /// numbers follow: normal,100,50,600,800 sets Left 100, Top 50, Height 600 and Width 800.
        /// Fields are parsed with the invariant culture to match how they were written, and a short
        /// or malformed value throws inside the try and is ignored, keeping the XAML size.
        /// </summary>
        private void SetWindowSizeAndPosition()
        {
            try
            {
                var settings = GlobalData.DbManager.GetUserSettings(SettingID.WindowSizeAndPosition, null, null);
                if (settings == null || settings.Length == 0) return;
                
                var sizeAndPos = settings[0].Value.ToLower();
                if (sizeAndPos.Contains("maximized"))
                {
                    WindowState = WindowState.Maximized;
                }
                else if (sizeAndPos.Contains("minimized"))
                {
                    WindowState = WindowState.Minimized;
                }
                else
                {
                    WindowState = WindowState.Normal;
                    var arr = sizeAndPos.Split(",".ToCharArray());
                    Left = Convert.ToDouble(arr[1], CultureInfo.InvariantCulture);
                    Top = Convert.ToDouble(arr[2], CultureInfo.InvariantCulture);
                    Height = Convert.ToDouble(arr[3], CultureInfo.InvariantCulture);
                    Width = Convert.ToDouble(arr[4], CultureInfo.InvariantCulture);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Format: Maximized, Minimized, or Normal,Left,Top,Height,Width. The numbers use the
        /// invariant culture because the comma is also the field separator: in a culture with a
        /// decimal comma, Left 12.5 would be written 12,5 and shift every later field. A maximized
        /// or minimized window stores no geometry. The value is saved only when
        /// GlobalData.SharedSysDbManager is set.
        /// </summary>
        private void SaveWindowSizeAndPosition()
        {
            var setting = new UserSettingsDOType();
            setting.SettingID = ((int)SettingID.WindowSizeAndPosition).ToString();
            var value = new StringBuilder();
            if (WindowState == WindowState.Maximized)
            {
                value.Append("Maximized");
            }
            else if (WindowState == WindowState.Minimized)
            {
                value.Append("Minimized");
            }
            else
            {
                value.Append("Normal");
                value.Append(",");
                value.Append(Left.ToString(CultureInfo.InvariantCulture));
                value.Append(",");
                value.Append(Top.ToString(CultureInfo.InvariantCulture));
                value.Append(",");
                value.Append(Height.ToString(CultureInfo.InvariantCulture));
                value.Append(",");
                value.Append(Width.ToString(CultureInfo.InvariantCulture));
            }
            setting.Value = value.ToString();
            if (GlobalData.SharedSysDbManager!=null)
            {
                GlobalData.DbManager.SaveUserSettings(setting);
            }
        }
        /// <summary>
        /// Opens one remembered connection and gives it a tab. It finds the plugin by the record's
        /// AssemblyGuid and stops silently when none is registered. It then creates the plugin's
        /// handler, marks AutoOpenAtStartup when the record's GUID is among the user's auto-open
        /// connections, decodes the connection string and establishes the connection. Lists and
        /// tabs change only after EstablishConnection returns true, so a failed attempt leaves the
        /// record in the remembered list. Exceptions are logged, not shown.
        /// </summary>
        internal void OpenConnection(ConnectionDOType pConnectionDO)
        {
            try
            {
                Utils.LogIt(LogCategory.Info, "Opening Connection: " + pConnectionDO.Title);
                //First let us find the right plugin DO that is associated with this connection DO
                PlugInDOType plugInDO = GlobalData.FindPlugInDOByGUID(pConnectionDO.AssemblyGuid);
                if (plugInDO == null) return;

                //Then let us create an instance of the PlugInInterface
                PlugInInterface pluginHandler = plugInDO.CreateImplementation();

                //Determine if this connection needs to be auto open
                var autoOpenConnections = GlobalData.DbManager.GetAutoOpenConnectionsForUser();
                bool autoOpen = false;
                foreach (var autoConn in autoOpenConnections)
                {
                    if (autoConn.ConnectionGuid.Equals(pConnectionDO.ConnectionGuid))
                    {
                        autoOpen = true;
                        break;
                    }
                }

                //Then let us decode the connection string in a ConnectionParamsType structure
                ConnectionParamsType connParams = pluginHandler.DecodeConnectionString(pConnectionDO.ConnectionString);
                // AutoOpenAtStartup, ConnectionGuid and Title are assigned from the auto-open
                // check and the record after decoding, replacing whatever DecodeConnectionString
                // put in those fields.
                connParams.AutoOpenAtStartup = autoOpen;
                connParams.ConnectionGuid = pConnectionDO.ConnectionGuid;
                connParams.Title = pConnectionDO.Title;

                //NOW CONNECT TO THE DATA SOURCE
                Utils.LogIt(LogCategory.Info, "Establishing Connection: " + pConnectionDO.Title);
                bool success = pluginHandler.EstablishConnection(connParams);
                if (!success) return;
                Utils.LogIt(LogCategory.Info, "Connection successfully established: " + pConnectionDO.Title);

                // The record moves between the lists by reference, and the same instance becomes
                // the tab's Tag below; CloseConnection, SaveCurrentConnections and the combo
                // handler all find tabs by that reference.
                AvailableRememberedConnections.Remove(pConnectionDO);
                CurrentlyOpenConnections.Add(pConnectionDO);
                CurrentlyOpenConnections.Sort(new ConnectionDOType());
                cmbOpenConnections.Items.Refresh();
                cmbRememberedConnections.Items.Refresh();

                //Next create a tab page for this connection in the main window
                ConnectionTabItemUserControl uc = new ConnectionTabItemUserControl(this, pluginHandler);
                TabItem item = new TabItem();
                try
                {
                    item.Template = (ControlTemplate)FindResource("TabItemControlTemplate");
                }
                catch (Exception)
                {
                    //ControlTemplate "TabItemControlTemplate" may not be available, so just ignore.
                }
                item.Header = pConnectionDO.Title;
                item.Content = uc;
                item.Tag = pConnectionDO;
                item.ToolTip = pluginHandler.GetConnectionStringForDisplay();
                // Button.Click is a bubbling event, so a handler on the tab item hears clicks from
                // every button in its template and content; btnCloseTabItem_Click acts only on the
                // close button's clicks.
                item.AddHandler(Button.ClickEvent, new RoutedEventHandler(btnCloseTabItem_Click));
                tcConnections.Items.Add(item);
                tcConnections.Items.Refresh();
                // Selecting the new tab raises tcConnections_SelectionChanged, which sets
                // GlobalData.CurrentOwner to this connection and reshapes the menus.
                tcConnections.SelectedItem = item;
                cmbOpenConnections.SelectedItem = pConnectionDO;
                
            }
            catch (Exception Ex)
            {
                Utils.LogIt(LogCategory.Exception, "Exception while Opening Connection: " + pConnectionDO.Title);
                Utils.LogIt(Ex);
            }
        }
        #endregion

        /// <summary>
        /// OpenConnection attaches this handler to each tab, so sender is that tab and
        /// OriginalSource is the button actually clicked. Only a button named btnCloseTabItem
        /// closes the connection; any other button click is left unhandled and keeps bubbling.
        /// </summary>
        private void btnCloseTabItem_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is TabItem)) return;
            if (!(e.OriginalSource is Button)) return;
            var btn = e.OriginalSource as Button;
            if (btn.Name != "btnCloseTabItem") return;
            var item = sender as TabItem;
            if (item.Tag == null) return;
            if (!(item.Tag is ConnectionDOType)) return;
            CloseConnection(item.Tag as ConnectionDOType);
            e.Handled = true;
        }
        /// <summary>
        /// Closes the open connection with this GUID, if there is one. The break is required
        /// because CloseConnection removes the record from CurrentlyOpenConnections while this loop
        /// enumerates it.
        /// </summary>
        internal void CloseConnection(string connectionGuid)
        {
            foreach (var connDo in CurrentlyOpenConnections)
            {
                if (connDo.ConnectionGuid.Equals(connectionGuid))
                {
                    CloseConnection(connDo);
                    break;
                }
            }
        }
        /// <summary>
        /// The record is resolved by GUID, so a different instance with the same GUID closes the
        /// open one, and a record that is not open is ignored. The record first moves back to the
        /// remembered list. Its tab is then removed, and the break there is needed because removal
        /// changes Items. If it was the current owner, GlobalData.CurrentOwner is cleared and the
        /// first remaining tab is selected, whose selection event sets the new owner. The menus are
        /// recomputed last and collapse when no tab is left.
        /// </summary>
        internal void CloseConnection(ConnectionDOType pConnectionDO)
        {
            //First let us find the right connection DO that is associated with the guid of this connection DO from the open connections list
            ConnectionDOType conn = FindConnectionDOInListOfOpenConnections(pConnectionDO);
            if (conn == null) return;

            CurrentlyOpenConnections.Remove(conn);
            AvailableRememberedConnections.Add(conn);
            AvailableRememberedConnections.Sort(new ConnectionDOType());
            cmbOpenConnections.Items.Refresh();
            cmbRememberedConnections.Items.Refresh();

            //Next, let us close and remove the tabItem hosting this connection
            foreach (TabItem item in tcConnections.Items)
            {
                if (item.Tag == conn)
                {
                    tcConnections.Items.Remove(item);
                    break;
                }
            }
            //Finally let us remove the selected connection
            if (GlobalData.CurrentOwner.GetConnectionGuid().Equals(pConnectionDO.ConnectionGuid))
            {
                GlobalData.CurrentOwner = null;
                if (tcConnections.Items.Count > 0)
                {
                    tcConnections.SelectedItem = tcConnections.Items[0];
                }
            }
            tcConnections.Items.Refresh();
            CustomizeMainMenuForCurrentOwner();
        }

        /// <summary>
        /// Linear search by GUID; returns null when the connection is not open.
        /// </summary>
        private ConnectionDOType FindConnectionDOInListOfOpenConnections(ConnectionDOType pConnectionDO)
        {
            ConnectionDOType conn = null;
            foreach (ConnectionDOType item in CurrentlyOpenConnections)
            {
                if (item.ConnectionGuid.Equals(pConnectionDO.ConnectionGuid))
                {
                    conn = item;
                    break;
                }
            }
            return conn;
        }

        /// <summary>
        /// Removes a remembered record matched by GUID. When none matches, Remove(null) finds no
        /// null entry and the list stays as it was.
        /// </summary>
        internal void RemoveConnectionDOFromListOfAvailableConnections(ConnectionDOType pConnectionDO)
        {
            ConnectionDOType conn = null;
            foreach (ConnectionDOType item in AvailableRememberedConnections)
            {
                if (item.ConnectionGuid.Equals(pConnectionDO.ConnectionGuid))
                {
                    conn = item;
                    break;
                }
            }
            AvailableRememberedConnections.Remove(conn);
            cmbRememberedConnections.Items.Refresh();
        }

        private void ShowContactUsDLG()
        {
            var dialog = new ContactUsDLG();
            dialog.ShowDialog();
        }
        private void DisplayAboutDbExplorerDLG()
        {
            var dialog = new AboutDbExplorerDLG();
            dialog.ShowDialog();
        }

        /// <summary>
        /// The update check runs before the status dialog is hidden. OK on the upgrade prompt runs
        /// RunSetup, which launches the setup and closes this window; Cancel changes nothing.
        /// </summary>
        private void DisplayCheckForUpdatesDLG()
        {
            var available = WebServicesManager.CheckForUpdates();
            StatusDLG.Instance.Hide();
            if (available)
            {
                var strMsg = "A new version of TorlaTra is available. \n\rWe strongly recommend that you upgrade. \n\rIf you do decide to upgrade, the application will close and the Upgrade Setup will launch in your browser.";
                strMsg += " \n\r\n\rDo you want to upgrade?";
                var response = MessageBox.Show(strMsg, "Upgrade Notification", MessageBoxButton.OKCancel, MessageBoxImage.Question);
                if (response == MessageBoxResult.OK)
                {
                    RunSetup();
                }
            }
            else
            {
                MessageBox.Show("No new version of TorlaTra is available at this time.\n\rPlease check back later.", "Upgrade Notification", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }
        /// <summary>
        /// Shows the credentials hint first, then opens the page. Process.Start opens an address
        /// only through the shell, so UseShellExecute is set explicitly; on runtimes where it
        /// defaults to false, the launch would fail without it. Launch errors are shown as a
        /// message.
        /// </summary>
        private void ShowDiscussionBoards()
        {
            try
            {
                StatusDLG.Instance.Hide();
                MessageBox.Show("To Login to Discussion Boards, Use the same UserID and Password that you used during the Registration Process ", "Discussion Boards Credentials", MessageBoxButton.OK, MessageBoxImage.Information);
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://boards.vendor.example") { UseShellExecute = true });
            }
            catch(Exception Ex) {ShowMessage.ShowError(Ex.Message);}
        }

        private void ShowSystemInformation()
        {
            var dialog = new SystemInfoDLG();
            dialog.ShowDialog();
        }

        /// <summary>
        /// Opens the FAQ page in the default browser the same way as ShowDiscussionBoards; failures
        /// are shown, not logged.
        /// </summary>
        private void ShowFAQs()
        {
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://www.vendor.example/boards?cn=shfaqs") { UseShellExecute = true });
            }
            catch (Exception Ex) { ShowMessage.ShowError(Ex.Message); }
        }

        private void ShowUsersGuide()
        {
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://www.vendor.example/help/") { UseShellExecute = true });
            }
            catch (Exception Ex) { ShowMessage.ShowError(Ex.Message); }
        }
        private void MakePayment()
        {
        }

        /// <summary>
        /// Chooses the setup matching GlobalData.Edition, then closes the window, which runs
        /// Window_Closing and saves state. The window closes even when no edition matches and
        /// nothing was launched.
        /// </summary>
        internal void RunSetup()
        {
            if (GlobalData.Edition == EditionType.CommunityEdition)
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://www.vendor.example/downloads/Windows/x86/CE/setup.exe") { UseShellExecute = true });
            }
            else if (GlobalData.Edition == EditionType.PersonalEdition)
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://www.vendor.example/downloads/Windows/x86/PE/setup.exe") { UseShellExecute = true });
            }
            else if (GlobalData.Edition == EditionType.TeamEdition)
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://www.vendor.example/downloads/Windows/x86/TE/setup.exe") { UseShellExecute = true });
            }
            Close();
        }

        /// <summary>
        /// Call this method from anywhere to show a tip on the web browser.
        /// </summary>
        /// <param name="tip"></param>
        internal void ShowTip(string tip)
        {
            webBrowser1.NavigateToString(tip);
        }
        /// <summary>
        /// Call this method from anywhere to show a URL.
        /// </summary>
        /// <param name="url"></param>
        internal void ShowURL(string url)
        {
            // Uri(string) throws for a relative or malformed address, so callers must pass an
            // absolute URL.
            webBrowser1.Navigate(new Uri(url));
        }
        /// <summary>
        /// Opening the expander shows its border and narrows the tab control to one grid column;
        /// collapsing widens it back to two. The null checks let the handler run before these named
        /// elements are assigned.
        /// </summary>
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            if (expanderBorder != null)
            {
                expanderBorder.Visibility = Visibility.Visible;
            }
            if (tcConnections != null)
            {
                tcConnections.SetValue(Grid.ColumnSpanProperty, 1);
            }
            UpdateLayout();
        }

        /// <summary>
        /// Returns early while tcConnections is unassigned; otherwise hides the border and lets the
        /// tab control span both columns.
        /// </summary>
        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            if (tcConnections == null) return;
            expanderBorder.Visibility = Visibility.Collapsed;
            tcConnections.SetValue(Grid.ColumnSpanProperty, 2);
            UpdateLayout();
        }
        /// <summary>
        /// Call this method anywhere to show a status message on the StatusBar in the MainWindow.
        /// Set the asBusy parameter to true if you want the busy indicator on the StatusBar to be enabled.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="asBusy"></param>
        internal void ShowStatusMessage(string message, bool asBusy = false)
        {
            // The item's IsEnabled state doubles as the busy indicator: true while a use case runs
            // and false for Ready. The tooltip repeats the text so that a long message clipped by
            // the status bar stays readable.
            sbiMessage.Content = message;
            if (asBusy)
            {
                sbiMessage.IsEnabled = true;
            }
            else
            {
                sbiMessage.IsEnabled = false;
            }
            sbiMessage.ToolTip = sbiMessage.Content;
            Utils.DoEvents();
        }
        /// <summary>
        /// Call this method anyhwere to update the status bar with the Repository Details.
        /// </summary>
        /// <param name="repositoryDetails"></param>
        internal void ShowRepositoryDetailsOnStatusBar(string repositoryDetails)
        {
            lblRepositoryDetails.Content = repositoryDetails;
            lblRepositoryDetails.ToolTip = lblRepositoryDetails.Content;
            Utils.DoEvents();
        }
        /// <summary>
        /// Returns null when no tab is selected; the menu MouseEnter handlers rely on their menus
        /// being collapsed in that state. The cast throws for a tab whose content is another
        /// control type.
        /// </summary>
        internal ConnectionTabItemUserControl GetActiveConnectionTabItemUserControl()
        {
            if (tcConnections.SelectedItem == null) return null;
            var tabItem = (TabItem)tcConnections.SelectedItem;
            return (ConnectionTabItemUserControl)tabItem.Content;
        }

        private void RefreshRememberedConnectionsButton_Click(object sender, RoutedEventArgs e)
        {
            UIManager.Instance.ExecuteUseCase(UseCaseID.RefreshConnections);
        }

        /// <summary>
        /// This method returns current user (as currently logged into windows)
        /// </summary>
        /// <returns></returns>
        private string GetWindowsUserName()
        {
            var userName = WindowsIdentity.GetCurrent().Name;
            while (userName.Contains(@"\"))
            {
                userName = userName.Substring(userName.IndexOf(@"\") + 1);
            }
            return userName;
        }

        /// <summary>
        /// Precondition: a tab must be selected; this asks that tab's control to reload its
        /// catalogs combo.
        /// </summary>
        internal void RefreshCatalogs()
        {
            var tabItem = (TabItem)tcConnections.SelectedItem;
            var uc = (ConnectionTabItemUserControl)tabItem.Content;
            uc.RefreshCatalogsCombo();
        }
        /// <summary>
        /// This method returns true if the Results Grid has a currently selected row and the grid is populated with data from a DataTable (rather than from a Query)
        /// </summary>
        /// <returns></returns>
        private bool IsGridHavingDataTableToExecuteRelation()
        {
            var grid = GetActiveConnectionTabItemUserControl().GetActiveResultsGrid();
            if (grid == null) return false;
            if (grid.ItemsSource == null) return false;
            if (grid.ItemsSource.GetType() != typeof(DataView)) return false;
            if (((DataView)grid.ItemsSource).Table.GetType() != typeof(SolvofenDataTable))
            {
                return false;
            }
            if (grid.CurrentItem == null) return false;
            return true;
        }

        #region Header Text Setting
        /// <summary>
        /// Headers set here are the dispatch keys of the click handlers, so each text must equal a
        /// case label character for character, ellipsis included. Changing one here without the
        /// matching case makes that item do nothing. This runs early in InitializeApp, before any
        /// menu can be used.
        /// </summary>
        private void SetMenuHeaders()
        {
            // File Menu
            miExit.Header = "Exit";

            // Connections Menu
            miCloseConnection.Header = "Close Current Connection";
            miOpenConnections.Header = "Open Connections...";
            miManageConnections.Header = "Manage Connections...";
            miCloseAllConnections.Header = "Close all Connections";
            miRefreshConnections.Header = "Refresh List of Connections";

            // Editor Menu
            miExecuteSQL.Header = "Execute Selected SQL";
            miCut.Header = "Cut";
            miCopy.Header = "Copy";
            miPaste.Header = "Paste";
            miUndo.Header = "Undo";
            miRedo.Header = "Redo";
            miFont.Header = "Change Font...";
            miClear.Header = "Clear Editor Window";
            miInsertTableName.Header = "Insert Current Table Name";
            miInsertColumnNames.Header = "Insert Column Names...";
            miInsertWhereColumnNames.Header = "Insert WHERE Column Names...";
            miLoadFile.Header = "Load from File...";
            miSaveToFile.Header = "Save to File...";
            miInsertDataType.Header = "Insert DataType";

            // ObjectExplorer
            miShowMetaDataCollections.Header = "Show Metadata Information";
            miShowRestrictions.Header = "Show Restrictions";
            miShowDataSourceInformation.Header = "Show DataSource Information";
            miShowDataTypes.Header = "Show Data Types";
            miShowReservedWords.Header = "Show Reserved Words";
            miShowCatalogs.Header = "Show Catalogs";
            miShowSchemas.Header = "Show Schemas";
            miShowTables.Header = "Show Tables";
            miShowViews.Header = "Show Views";
            miShowStoredProcs.Header = "Show Stored Procedures";
            miShowTriggers.Header = "Show Triggers";
            miShowUsers.Header = "Show Users";

            // Catalogs Menu
            miRefreshCatalogs.Header = "Refresh List of Catalogs";
            miCreateDatabase.Header = "Create Database...";
            miDropDatabase.Header = "Drop Database...";
            miRenameDatabase.Header = "Rename Database...";
            miBackupDatabase.Header = "Backup Database...";
            miRestoreDatabase.Header = "Restore Database...";
            miAttachDatabase.Header = "Attach Database...";
            miDetachDatabase.Header = "Detach Database...";
            miChangeDatabasePwd.Header = "Change Database Password...";
            miRepairDatabase.Header = "Repair Database";
            miCompactDatabase.Header = "Compact Database";

            // Schema Menu
            miGenerateHTML2.Header = "Generate HTML...";
            miFindSchemaDifferences2.Header = "Find Schema Differences...";
            miRefreshSchemas.Header = "Refresh List of Schemas";
            miGenerateHTML.Header = "Generate HTML...";
            miFindSchemaDifferences.Header = "Find Schema Differences...";

            // Table Menu
            miGenerateSQL.Header = "Generate SQL";
            miBrowseTable.Header = "Browse";
            miCreateTable.Header = "Create...";
            miEditTable.Header = "Edit...";
            miShowColumnsInTable.Header = "Show Columns";
            miShowIndexesForTable.Header = "Show Indexes";
            miTruncateTable.Header = "Truncate...";
            miDropTable.Header = "Drop...";
            miRenameTable.Header = "Rename...";
            miExportTableData.Header = "Export Data...";
            miFindDataDifferences.Header = "Find Data Differences...";
            miGenerateCSharpEntityClass.Header = "Generate C# Entity Class...";
            miRefreshTables.Header = "Refresh List of Tables";
            miTruncateAllTables.Header = "Truncate All Tables...";
            miDropAllTables.Header = "Drop All Tables...";
            miExportTables.Header = "Export Tables...";
            miSearchTablesByColumnName.Header = "Search Tables by Column Name...";
            miCSharpGenerateEntityClassesForSchema.Header = "Generate C# Entity Classes...";
            miAssociateWithSchemaGroup.Header = "Associate with Schema Group...";

            // Columns
            miManageEnums.Header = "Manage Enums...";

            // Queries
            miManageQueries.Header = "Manage Queries...";
            miRefreshQueries.Header = "Refresh List of Queries";

            // Filters
            miManageFilters.Header = "Manage Filters...";
            miRefreshFilters.Header = "Refresh Filters";

            // Relations
            miManageRelations.Header = "Manage Relations...";
            miRefreshRelations.Header = "Refresh Relations";

            // ColumnSets
            miRefreshColumnSets.Header = "Refresh List of ColumnSets";
            miGenerateSQLForColumnSet.Header = "Generate SQL";
            miManageColumnSets.Header = "Manage...";

            // Tools
            miconnectOrCreateRepository.Header = "Connect or Create Repository...";
            miManageRepositoryUsers.Header = "Manage Repository Users...";
            miChangeRepositoryPassword.Header = "Change Repository Password...";
            miCreateCorporateAccount.Header = "Create Corporate Account...";
            miAccountsPendingApproval.Header = "Accounts Pending Approval...";
            miManageLicenses.Header = "Manage Licenses...";
            miMyPreferences.Header = "My Preferences...";
            miRefreshHelpLinks.Header = "Refresh Help Links...";

            // About
            miContactUs.Header = "Contact us...";
            miTorlaTra.Header = "TorlaTra...";
            miCheckForUpdates.Header = "Check for Updates...";
            miSystemInformation.Header = "System Information...";
            miRegister.Header = "Register...";
            miDiscussionBoards.Header = "Discussion Boards";
            miFAQs.Header = "Frequently Asked Questions";
            miUsersGuide.Header = "User's Guide...";
        }

        #endregion

        /// <summary>
        /// Enters the busy state once per user action. It does nothing while the window is not
        /// visible, as during InitializeApp, which runs from the Initialized event before the
        /// window is shown. The flag makes a second call before PostProcessUseCase a no-op, so the
        /// cursor saved by the first call is not overwritten by the wait cursor. The flag is set
        /// last, after the wait cursor and the busy status are in place.
        /// </summary>
        internal void PreProcessUseCase()
        {
            if (!IsVisible) return; //PreProcess/PostProcess UseCase using this Busy methodology only if the MainForm is visible
            
            //Ensure that it is called only once
            if (_useCasePreprocessed) return;

            Utils.OperationStarting();
            //show a random tip on the web browser
            webBrowser1.NavigateToString(Utils.GetRandomTip());

            currentCursor = Cursor;
            Cursor = Cursors.Wait;
            ShowStatusMessage("Operation in progress. Please wait...", true);
            _useCasePreprocessed = true;
        }
        /// <summary>
        /// Undoes PreProcessUseCase only when the flag is set, so a call paired with a skipped
        /// pre-process, for example while the window was hidden, changes nothing. It sets the arrow
        /// cursor, shows Ready... and clears the flag for the next action.
        /// </summary>
        internal void PostProcessUseCase()
        {
            //Ensure that PreProcess Use case has been called
            if (!_useCasePreprocessed) return;
            ShowStatusMessage("Ready...", false);
            Cursor = Cursors.Arrow;
            Utils.OperationEnded();
            _useCasePreprocessed = false;
        }

    }
}
