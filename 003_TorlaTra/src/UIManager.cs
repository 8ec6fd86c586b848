/*
 * Routes a user command, identified by a UseCaseID, either to the active connection tab or to
 * handlers in this class. Those handlers cover the connection lists, the repository and account
 * dialogs that need TeamEdition, preferences, and help-link syncing. A single instance holds the
 * main window, captured when the type initializes, and ExecuteUseCase wraps each command between
 * the window's PreProcessUseCase and PostProcessUseCase calls. Exceptions thrown inside that
 * wrapper are logged and shown to the user rather than propagated. The connection handlers share
 * the main window's AvailableRememberedConnections and CurrentlyOpenConnections lists, rebuilding
 * the first from the database manager minus whatever the second holds.
 */
using System;
using System.Collections.Generic;
using TorlaTra.Dialogs;
using System.Windows;
using TorlaTra.Utilities;
using TorlaTra.Public;
using TorlaTra.DataObjects;
using TorlaTra.RenneLorWebServices;
using System.Windows.Controls;

namespace TorlaTra
{
    /// <summary>
    /// Command dispatcher reached through Instance; its constructor is private, so callers cannot
    /// create another instance.
    /// </summary>
    internal class UIManager
    {
        #region Singleton
        /// <summary>
        /// The field initializer runs the private constructor once, when the type is initialized,
        /// and that constructor reads Application.Current.MainWindow; the type must not initialize
        /// before the application's main window is a MainWindow, or mainWindow ends up null or the
        /// cast throws.
        /// </summary>
        private static UIManager _instance = new UIManager();
        internal static UIManager Instance
        {
            get
            {
                return UIManager._instance;
            }
        }
        /// <summary>
        /// The main window as captured at construction; ExecuteUseCase and MyPreferences use this
        /// field, while the other handlers re-read Application.Current.MainWindow on each call.
        /// </summary>
        private MainWindow mainWindow;
        #endregion

        /// <summary>
        /// Runs one command: pre-processing, the matching case, then post-processing in finally, so
        /// PostProcessUseCase runs whether the case returns normally or throws. An id with no case
        /// still gets both calls and does nothing in between.
        /// </summary>
        internal void ExecuteUseCase(UseCaseID useCaseID)
        {
            // Read before the try, so an exception from this lookup is not caught below and
            // neither PreProcessUseCase nor PostProcessUseCase runs. Cases handled by this class
            // ignore the value.
            ConnectionTabItemUserControl currentConnection = this.mainWindow.GetActiveConnectionTabItemUserControl();

            try
            {
                // Inside the try, so a failure here is reported by the catch and
                // PostProcessUseCase still runs.
                this.mainWindow.PreProcessUseCase();

                switch (useCaseID)
                {
                    // The four connection-list commands are handled here, not by the active tab,
                    // because they act on the main window's lists as a whole.
                    case UseCaseID.OpenConnections:
                        this.OpenConnections();
                        break;
                    case UseCaseID.ManageConnections:
                        this.ManageConnections();
                        break;
                    case UseCaseID.CloseAllConnections:
                        this.CloseAllConnections();
                        break;
                    case UseCaseID.CloseConnection:
                        currentConnection.CloseConnection();
                        break;
                    case UseCaseID.RefreshConnections:
                        this.RefreshRememberedConnections();
                        break;
                    case UseCaseID.ExecuteSQL:
                        currentConnection.ExecuteSQL(null);
                        break;
                    case UseCaseID.DoCut:
                        currentConnection.DoCut();
                        break;
                    case UseCaseID.DoCopy:
                        currentConnection.DoCopy();
                        break;
                    case UseCaseID.DoPaste:
                        currentConnection.DoPaste();
                        break;
                    case UseCaseID.DoUndo:
                        currentConnection.DoUndo();
                        break;
                    case UseCaseID.DoRedo:
                        currentConnection.DoRedo();
                        break;
                    case UseCaseID.DoChangeFont:
                        currentConnection.DoChangeFont();
                        break;
                    case UseCaseID.DoClear:
                        currentConnection.DoClear();
                        break;
                    case UseCaseID.LoadFromFile:
                        currentConnection.OpenQueryFile();
                        break;
                    case UseCaseID.SaveToFile:
                        currentConnection.SaveToQueryFile();
                        break;
                    case UseCaseID.DoInsertTableName:
                        currentConnection.DoInsertTableName();
                        break;
                    case UseCaseID.DoInsertDataType:
                        currentConnection.DoInsertDataType();
                        break;
                    // Both column-insertion commands share DoInsertColumnNames; false here and
                    // true for DoSelectAndInsertWhereColumns below select which variant the tab
                    // runs.
                    case UseCaseID.DoSelectAndInsertColumns:
                        currentConnection.DoInsertColumnNames(false);
                        break;
                    case UseCaseID.DoSelectAndInsertWhereColumns:
                        currentConnection.DoInsertColumnNames(true);
                        break;
                    
                    case UseCaseID.ShowMetadataCollections:
                        currentConnection.ShowMetadataCollections();
                        break;
                    case UseCaseID.ShowRestrictions:
                        currentConnection.ShowRestrictions();
                        break;
                    case UseCaseID.ShowDataSourceInformation:
                        currentConnection.ShowDataSourceInformation();
                        break;
                    case UseCaseID.ShowDataTypes:
                        currentConnection.ShowDataTypes();
                        break;
                    case UseCaseID.ShowReservedWords:
                        currentConnection.ShowReservedWords();
                        break;
                        
                    case UseCaseID.ShowCatalogs:
                        currentConnection.ShowCatalogs();
                        break;
                    case UseCaseID.ShowSchemas:
                        currentConnection.ShowSchemas();
                        break;
                    case UseCaseID.ShowTables:
                        currentConnection.ShowTables();
                        break;
                    case UseCaseID.ShowViews:
                        currentConnection.ShowViews();
                        break;
                    case UseCaseID.ShowStoredProcedures:
                        currentConnection.ShowStoredProcedures();
                        break;
                    case UseCaseID.ShowTriggers:
                        currentConnection.ShowTriggers();
                        break;
                    case UseCaseID.ShowUsers:
                        currentConnection.ShowUsers();
                        break;
                        
                    case UseCaseID.CreateDatabase:
                        currentConnection.CreateDatabase();
                        break;
                    case UseCaseID.CreateSchema:
                        currentConnection.CreateSchema();
                        break;
                    case UseCaseID.DropDatabase:
                        currentConnection.DropDatabase();
                        break;
                    case UseCaseID.RenameDatabase:
                        currentConnection.RenameDatabase();
                        break;
                    case UseCaseID.BackupDatabase:
                        currentConnection.BackupDatabase();
                        break;
                    case UseCaseID.RestoreDatabase:
                        currentConnection.RestoreDatabase();
                        break;
                    case UseCaseID.AttachDatabase:
                        currentConnection.AttachDatabase();
                        break;
                    case UseCaseID.DetachDatabase:
                        currentConnection.DetachDatabase();
                        break;
                    case UseCaseID.ChangeDatabasePassword:
                        currentConnection.ChangeDatabasePassword();
                        break;
                    case UseCaseID.RepairDatabase:
                        currentConnection.RepairDatabase();
                        break;
                    case UseCaseID.CompactDatabase:
                        currentConnection.CompactDatabase();
                        break;
                    case UseCaseID.CreateDatabaseUser:
                        currentConnection.CreateDatabaseUser();
                        break;
                    case UseCaseID.RefreshCatalogs:
                        currentConnection.RefreshCatalogs();
                        break;
                    case UseCaseID.GenerateHTML:
                        currentConnection.GenerateHTML();
                        break;

                    case UseCaseID.FindSchemaDifferences:
                        this.FindSchemaDifferences();
                        break;

                    case UseCaseID.RefreshSchemas:
                        currentConnection.RefreshSchemas();
                        break;
                    case UseCaseID.GenerateSQL:
                        currentConnection.GenerateSQL();
                        break;
                    case UseCaseID.BrowseTable:
                        currentConnection.BrowseTable(false);
                        break;
                    case UseCaseID.InsertIntoTable:
                        currentConnection.InsertIntoTable();
                        break;
                    case UseCaseID.CreateTable:
                        currentConnection.CreateTable();
                        break;
                    case UseCaseID.EditTable:
                        currentConnection.EditTable();
                        break;
                    case UseCaseID.ShowTableColumns:
                        currentConnection.ShowTableColumns();
                        break;
                    case UseCaseID.ShowTableIndexes:
                        currentConnection.ShowTableIndexes();
                        break;
                    case UseCaseID.TruncateTable:
                        currentConnection.TruncateTable();
                        break;
                    case UseCaseID.DropTable:
                        currentConnection.DropTable();
                        break;
                    case UseCaseID.RenameTable:
                        currentConnection.RenameTable();
                        break;

                    case UseCaseID.ExportTable:
                        currentConnection.ExportTable();
                        break;

                    case UseCaseID.FindDataDifferences:
                        currentConnection.FindDataDifferences();
                        break;

                    case UseCaseID.GenerateCSharpEntityClass:
                        currentConnection.GenerateCSharpEntityClass();
                        break;

                    case UseCaseID.TruncateAllTablesInSchema:
                        currentConnection.TruncateAllTablesInSchema();
                        break;

                    case UseCaseID.DropAllTablesInSchema:
                        currentConnection.DropAllTablesInSchema();
                        break;

                    // ExportAllTablesInSchema is served by the tab's ExportSchema method.
                    case UseCaseID.ExportAllTablesInSchema:
                        currentConnection.ExportSchema();
                        break;

                    case UseCaseID.SearchTablesByColumnName:
                        currentConnection.SearchTablesByColumnName();
                        break;

                    case UseCaseID.GenerateCSharpEntityClasses:
                        currentConnection.GenerateCSharpEntityClasses();
                        break;

                    case UseCaseID.AssociateWithSchemaGroup:
                        currentConnection.AssociateWithSchemaGroup();
                        break;

                    case UseCaseID.RefreshTables:
                        currentConnection.RefreshTables();
                        break;

                    case UseCaseID.CreateView:
                        currentConnection.CreateView();
                        break;
                        
                    case UseCaseID.DropAllViewsInSchema:
                        currentConnection.DropAllViewsInSchema();
                        break;

                    case UseCaseID.ExecuteView:
                        currentConnection.ExecuteView();
                        break;

                    case UseCaseID.EditView:
                        currentConnection.EditView();
                        break;

                    case UseCaseID.RenameView:
                        currentConnection.RenameView();
                        break;

                    case UseCaseID.DropView:
                        currentConnection.DropView();
                        break;

                    case UseCaseID.ManageEnums:
                        currentConnection.ManageEnums();
                        break;

                    case UseCaseID.ManageQueries:
                        currentConnection.ManageQueries();
                        break;

                    case UseCaseID.ExecuteQuery:
                        currentConnection.ExecuteQuery();
                        break;

                    case UseCaseID.CreateQuery:
                        currentConnection.CreateQuery();
                        break;

                    case UseCaseID.EditQuery:
                        currentConnection.EditQuery();
                        break;

                    case UseCaseID.DeleteQuery:
                        currentConnection.DeleteQuery();
                        break;                    

                    case UseCaseID.RefreshQueries:
                        currentConnection.RefreshQueriesCombo();
                        break;

                    case UseCaseID.ManageFilters:
                        currentConnection.ManageFilters();
                        break;

                    // Filter and relation refreshes go to the connection's active results tab, not
                    // to the connection tab itself.
                    case UseCaseID.RefreshFilters:
                        currentConnection.GetActiveResultsTab().RefreshFiltersCombo();
                        break;

                    case UseCaseID.ManageRelations:
                        currentConnection.ManageRelations();
                        break;

                    case UseCaseID.RefreshRelations:
                        currentConnection.GetActiveResultsTab().RefreshRelationsCombo();
                        break;

                    case UseCaseID.GenerateSQLForColumnSet:
                        currentConnection.GenerateSQLForColumnSet();
                        break;

                    case UseCaseID.ManageColumnSets:
                        currentConnection.ManageColumnSets();
                        break;

                    case UseCaseID.RefreshColumnSets:
                        currentConnection.RefreshColumnSetsCombo();
                        break;
                        
                    case UseCaseID.ExecuteColumnSet:
                        currentConnection.ExecuteColumnSet();
                        break;

                    // Repository, account and license commands are handled in this class, and each
                    // handler first checks that the edition is TeamEdition.
                    case UseCaseID.ConnectOrCreateRepository:
                        this.ConnectOrCreateRepository();
                        break;
                    case UseCaseID.ManageRepositoryUsers:
                        this.ManageRepositoryUsers();
                        break;
                    case UseCaseID.ChangeRepositoryPassword:
                        this.ChangeRepositoryPassword();
                        break;

                    case UseCaseID.CreateCorporateAccount:
                        this.CreateCorporateAccount();
                        break;
                    case UseCaseID.AccountsPendingApproval:
                        this.AccountsPendingApproval();
                        break;
                    case UseCaseID.ManageLicenses:
                        this.ManageLicenses();
                        break;
                    

                    case UseCaseID.MyPreferences:
                        this.MyPreferences();
                        break;

                    // Called without forceUpdate, so links are fetched only when no help version
                    // is stored or the server reports a newer one.
                    case UseCaseID.RefreshHelpLinks:
                        RefreshHelpLinks();
                        break;

                    case UseCaseID.AddNewResultsTab:
                        currentConnection.AddNewResultsTab();
                        break;

                    case UseCaseID.RemoveCurrentResultsTab:
                        currentConnection.RemoveCurrentResultsTab();
                        break;
            }
        }
        catch(Exception ex)
        {
            // OperationEnded is called first, then the exception goes to ErrorHandler and its
            // message to the user; it is not rethrown, so callers of ExecuteUseCase never see it.
            Utils.OperationEnded();
            ErrorHandler.HandleError(ex);
            ShowMessage.ShowError(ex.Message);
        }
        finally
        {
            // Runs after every outcome, including handler early returns and handled exceptions.
            this.mainWindow.PostProcessUseCase();
        }
    }


        /// <summary>
        /// Private, so the instance in _instance is the only one.
        /// </summary>
        private UIManager()
        {
            this.mainWindow = (MainWindow)System.Windows.Application.Current.MainWindow;
        }
        #region UI Manager executing functions
        
        /// <summary>
        /// Shows the open-connections dialog over the main window's remembered-connection list,
        /// then opens each connection the user picked, in the order the dialog returns them.
        /// </summary>
        private void OpenConnections()
        {
            MainWindow containerWindow = (MainWindow)System.Windows.Application.Current.MainWindow;

            OpenConnectionsDLG dlg = new OpenConnectionsDLG(containerWindow.AvailableRememberedConnections);

            bool? result = dlg.ShowDialog();
            // A null or false result opens nothing; ReferenceEquals on an empty bool? is true
            // because an empty nullable boxes to null.
            if (Object.ReferenceEquals(result, null) || !result.Value) return;

            foreach (ConnectionDOType connDO in dlg.ConnectionsToOpen)
                containerWindow.OpenConnection(connDO);
        }

        /// <summary>
        /// Lets the user edit the remembered connections, then closes or drops affected ones before
        /// rebuilding the remembered list.
        /// </summary>
        private void ManageConnections()
        {
            ManageConnectionsDLG dlg = new ManageConnectionsDLG();

            bool? result = dlg.ShowDialog();
            if(Object.ReferenceEquals(result, null) || !result.Value) return;

            MainWindow containerWindow = (MainWindow)System.Windows.Application.Current.MainWindow;
            foreach (ConnectionDOType connDO in dlg.ConnectionDOs)
            {
                // Any connection that was edited or marked for deletion is closed; an edited one
                // is closed but stays in the available list.
                if (connDO.isChanged || connDO.Delete)
                    containerWindow.CloseConnection(connDO);

                // Deleted connections also leave the available list, although
                // RefreshRememberedConnections below reloads that list from the database manager
                // anyway.
                if (connDO.Delete)
                    containerWindow.RemoveConnectionDOFromListOfAvailableConnections(connDO);
            }

            this.RefreshRememberedConnections();
        }

        /// <summary>
        /// Closes every connection in the main window's CurrentlyOpenConnections.
        /// </summary>
        private void CloseAllConnections()
        {
            MainWindow containerWindow = (MainWindow)System.Windows.Application.Current.MainWindow;
            // Counting down from the last index keeps each remaining index valid if
            // CloseConnection removes the entry from CurrentlyOpenConnections.
            for (int i = containerWindow.CurrentlyOpenConnections.Count - 1; i >= 0 ; i-- )
                containerWindow.CloseConnection( containerWindow.CurrentlyOpenConnections[i]);
        }

        /// <summary>
        /// Rebuilds the list behind cmbRememberedConnections: every connection the database manager
        /// returns, sorted, minus those currently open as tabs.
        /// </summary>
        private void RefreshRememberedConnections()
        {
            MainWindow containerWindow = (MainWindow)System.Windows.Application.Current.MainWindow;

            // Clearing before reloading means connections no longer returned by the database
            // manager also leave the list.
            containerWindow.AvailableRememberedConnections.Clear();
            containerWindow.AvailableRememberedConnections.AddRange(GlobalData.DbManager.GetConnectionsAvailable());

            // A new ConnectionDOType instance is passed as the comparer, so ConnectionDOType
            // itself defines the sort order.
            containerWindow.AvailableRememberedConnections.Sort(new ConnectionDOType());
            foreach (ConnectionDOType connDO in containerWindow.CurrentlyOpenConnections)
            {
                //leave out those connections which are currently open as connection tabs
                containerWindow.AvailableRememberedConnections.Remove(connDO); 
            }
            // The list was changed in place, so the combo box is told to re-read its items.
            containerWindow.cmbRememberedConnections.Items.Refresh();
        }

        /// <summary>
        /// PersonalEdition gets an error instead of the dialog; any other edition opens
        /// FindSchemaDifferencesDLG.
        /// </summary>
        private void FindSchemaDifferences()
        {
            if (GlobalData.Edition == EditionType.PersonalEdition)
            {
                ShowMessage.ShowError("This feature is available in Personal and Team Edition Only.");
                return;
            }

            FindSchemaDifferencesDLG dlg = new FindSchemaDifferencesDLG();
            dlg.ShowDialog();
        }

        /// <summary>
        /// In TeamEdition, connects to the shared repository and acts only if that call returns
        /// true.
        /// </summary>
        private void ConnectOrCreateRepository()
        {
            if (GlobalData.Edition != EditionType.TeamEdition)
            {
                // The status dialog is hidden before the error box, as in each of the other
                // TeamEdition checks below.
                StatusDLG.Instance.Hide();
                ShowMessage.ShowError("This feature is available in Team Edition Only.");
                return;
            }
    
            MainWindow containerWindow = (MainWindow)System.Windows.Application.Current.MainWindow;

            if (containerWindow.appInitializer.ConnectToSharedRepository())
            {
                // The status bar text joins the current user and the repository title with "@",
                // e.g. user1 and Repo give "user1@Repo".
                containerWindow.ShowRepositoryDetailsOnStatusBar(GlobalData.CurrentUser + "@" + GlobalData.RepositoryTitle);
                // Open connections are closed before InitializeConnections runs, so none stays
                // open across the repository switch.
                this.CloseAllConnections();
                containerWindow.InitializeConnections();
                
            }
        }

        /// <summary>
        /// Two checks in order: the edition must be TeamEdition, then the current user must be a
        /// repository administrator; failing either hides the status dialog and shows an error.
        /// </summary>
        private void ManageRepositoryUsers()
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

            ManageUsersDLG dlg = new ManageUsersDLG();
            dlg.ShowDialog();
        }

        private void ChangeRepositoryPassword()
        {
            if (GlobalData.Edition != EditionType.TeamEdition)
            {
                StatusDLG.Instance.Hide();
                ShowMessage.ShowError("This feature is available in Team Edition Only.");
                return;
            }

            ChangeRepositoryPasswordDLG dlg = new ChangeRepositoryPasswordDLG();
            dlg.ShowDialog();
        }

        private void CreateCorporateAccount()
        {
            if (GlobalData.Edition != EditionType.TeamEdition)
            {
                StatusDLG.Instance.Hide();
                ShowMessage.ShowError("This feature is available in Team Edition Only.");
                return;
            }
            
            MainWindow containerWindow = (MainWindow)System.Windows.Application.Current.MainWindow;

            // The only dialog in this group that receives the main window through its constructor.
            CreateCorporateAccountDLG dlg = new CreateCorporateAccountDLG(containerWindow);
            dlg.ShowDialog();
        }

        private void AccountsPendingApproval()
        {
            if (GlobalData.Edition != EditionType.TeamEdition)
            {
                StatusDLG.Instance.Hide();
                ShowMessage.ShowError("This feature is available in Team Edition Only.");
                return;
            }

            UsersPendingApprovalDLG dlg = new UsersPendingApprovalDLG();
            dlg.ShowDialog();
        }

        private void ManageLicenses()
        {
            if (GlobalData.Edition != EditionType.TeamEdition)
            {
                StatusDLG.Instance.Hide();
                ShowMessage.ShowError("This feature is available in Team Edition Only.");
                return;
            }

            ManageLicensesDLG dlg = new ManageLicensesDLG();
            dlg.ShowDialog();
        }

        /// <summary>
        /// The font size is applied once the dialog closes, whether it was confirmed or cancelled;
        /// FontSize is assigned only when it differs from GlobalData.SystemFontSize.
        /// </summary>
        private void MyPreferences()
        {
            MyPreferencesDLG dlg = new MyPreferencesDLG();
            dlg.ShowDialog();

            if (this.mainWindow.FontSize != GlobalData.SystemFontSize)
            {
                this.mainWindow.FontSize = GlobalData.SystemFontSize;
            }
        }

        /// <summary>
        /// Copies help links from the web service into user settings. Without forceUpdate it first
        /// returns when the server version is negative or the stored version is at least as new;
        /// with forceUpdate it skips those checks and always fetches.
        /// </summary>
        internal void RefreshHelpLinks(bool forceUpdate = false)
        {
            //get server help version
            float helpVersion = WebServicesManager.GetHelpVersion();

            //check local version
            if (!forceUpdate)
            {
                // A negative server version ends the refresh here, leaving the stored links and
                // version untouched.
                if (helpVersion < 0)
                    return;

                bool fetchHelpFromServer = false;
                // Reads the stored HelpVersion setting; only its first entry is used.
                UserSettingsDOType[] arr = GlobalData.DbManager.GetUserSettings((int)SettingID.HelpVersion, null, null);
                if (arr == null || arr.Length == 0)
                {
                    fetchHelpFromServer = true;
                }
                else
                {
                    // Example: stored "2.0" and server 2.5 lead to a fetch, while stored "2.5" and
                    // server 2.5 return without one; no stored entry also leads to a fetch.
                    float localHelpVersion = Single.Parse(arr[0].Value);
                    if (localHelpVersion < helpVersion)
                    {
                        fetchHelpFromServer = true;
                    }
                }

                if (!fetchHelpFromServer)
                    return;
            }

            // A null reply ends the method before anything is saved, so the stored version stays
            // old and the next call tries again.
            IdValuePairType[] helpLinks = WebServicesManager.GetAllHelpLinks();
            if (helpLinks == null)
                return;
            // Each link is stored under the key UserDefinedHelp plus its Id, written as a string;
            // a link with Id 3 goes under the integer value of UserDefinedHelp plus 3.
            foreach (IdValuePairType pair in helpLinks)
                GlobalData.DbManager.SaveUserSettings(((int)SettingID.UserDefinedHelp + pair.Id).ToString(), pair.Value);

            // The version is written last, so it changes only after every link is saved; if a save
            // throws, the next call still sees the old version and fetches again.
            GlobalData.DbManager.SaveUserSettings(((int)SettingID.HelpVersion).ToString(), helpVersion.ToString());
        }
        #endregion
    }
}
