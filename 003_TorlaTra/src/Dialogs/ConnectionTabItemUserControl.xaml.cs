/*
 * Provides the workspace for one open database connection. It holds toolbars with catalog, schema,
 * table, query, column-set and data-type combos, a SQL editor (tbQuery), a schema explorer tree
 * driven by TreeViewManager, and a tab control of result grids. Button and menu handlers mostly
 * pass a UseCaseID to UIManager.Instance.ExecuteUseCase, and the internal methods here do the
 * actual work by calling the PlugInInterface owner and writing into the selected results tab. The
 * current catalog, schema, table, query, column set and view are cached in fields that the combo
 * handlers and the Refresh*Combo methods keep in step with the combos: a catalog change clears
 * everything below it and reloads schemas and tables, and a schema change clears the table, query
 * and column set. PreProcessUseCase and PostProcessUseCase bracket an operation with a wait cursor
 * and must run as a pair, because the second restores the cursor that the first saved.
 */
#define CODE_ANALYSIS
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using TorlaTra.Public;
using TorlaTra.DataObjects;
using TorlaTra.RenneLorWebServices;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Diagnostics.CodeAnalysis;
using Solvofen.Shared;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for ConnectionTabItemUserControl.xaml
    /// </summary>
    public partial class ConnectionTabItemUserControl : UserControl
    {
        /// <summary>
        /// Window that hosts this tab. It shows status bar text and closes the connection when
        /// given the owner's connection Guid.
        /// </summary>
        private MainWindow _parentWindow;
        /// <summary>
        /// Data-source plug-in for this connection. Nearly every database call and every
        /// HasCapability check in this control goes through it, and the toolbars and menus change
        /// shape according to the capabilities it reports.
        /// </summary>
        private PlugInInterface _owner;
        /// <summary>
        /// List bound as the column-set combo's ItemsSource. RefreshColumnSetsCombo clears and
        /// refills this same instance instead of binding a new list, so it has to follow up with
        /// Items.Refresh.
        /// </summary>
        private List<ColumnSetDOType> _availableColumnSets;
        /// <summary>
        /// Cursor saved by PreProcessUseCase so that PostProcessUseCase can put it back. It holds
        /// nothing until the first PreProcessUseCase call.
        /// </summary>
        private Cursor _currentCursor;
        /// <summary>
        /// Builds the schema explorer tree and handles its expand, select and context-menu clicks.
        /// It is created with both this control and the owner.
        /// </summary>
        private TreeViewManager _treeViewManager;
        /// <summary>
        /// Cached catalog name that mirrors cmbCatalogs. Most operations read this field rather
        /// than the combo, so code that changes the combo must also keep this field in step.
        /// Without catalog support it stays null.
        /// </summary>
        private string _currentCatalogName;
        /// <summary>
        /// Cached schema name that mirrors cmbSchemas. RefreshTablesCombo refuses to list tables
        /// while this is empty and the source supports schemas.
        /// </summary>
        private string _currentSchemaName;
        /// <summary>
        /// Cached table that mirrors cmbTables. BrowseTable, GenerateSQL, WHERE-only queries and
        /// column sets all depend on it, and it is null when no table is chosen.
        /// </summary>
        private ListOfTablesDOType _currentTable;
        /// <summary>
        /// Saved query chosen in cmbQueries. ExecuteQuery, EditQuery and DeleteQuery do nothing, or
        /// only show a status message, while it is null.
        /// </summary>
        private QueryDOType _currentQuery;
        /// <summary>
        /// Column set chosen in cmbColumnSets. It only has entries once a table is selected,
        /// because RefreshColumnSetsCombo loads sets per table.
        /// </summary>
        private ColumnSetDOType _currentColumnSet;
        /// <summary>
        /// View to act on. No combo backs it and only the CurrentView setter writes it, so the view
        /// operations return at once while it is null.
        /// </summary>
        private ViewDOType _currentView;

        /// <summary>
        /// Static, so results tab numbers keep counting across every connection tab in the process.
        /// For example, the first connection's initial tab is "Results: 1", a second connection's
        /// initial tab is "Results: 2", and the next results tab opened in either connection is
        /// "Results: 3".
        /// </summary>
        private static long _nextResultsTabID = 1;
        /// <summary>
        /// While true, cmbTables_SelectionChanged leaves the active grid and its table context
        /// alone. ResultsTabControl_SelectionChanged sets it while it restores a tab's table, so
        /// switching tabs does not wipe that tab's results.
        /// </summary>
        private bool _doNotSetResultGridItemSource = false;
        /// <summary>
        /// Records whether StartTransaction was called without a commit or rollback after it.
        /// UserControl_Loaded uses it to set the three transaction buttons each time the control is
        /// loaded.
        /// </summary>
        private bool _transactionOpen = false;

        #region Accessors
        /// <summary>
        /// Lets other classes in the assembly change the table selection without clearing the
        /// active results grid. They set the flag around their change the way
        /// ResultsTabControl_SelectionChanged does.
        /// </summary>
        internal bool DoNotSetResultGridItemSource
        {
            get { return _doNotSetResultGridItemSource; }
            set { _doNotSetResultGridItemSource = value; }
        }

        /// <summary>
        /// Read-only access to the plug-in for other classes in the assembly. It is the same
        /// instance passed to the constructor.
        /// </summary>
        internal PlugInInterface Owner
        {
            get { return _owner; }
        }

        /// <summary>
        /// Writing a different name first hands it to the owner. Only if the owner then returns a
        /// connection is that connection closed and the cache and combo updated. With no
        /// connection, the owner holds the new name while the cache keeps the old one. Writing the
        /// same name again only re-sends it to the owner.
        /// </summary>
        public string CurrentCatalogName
        {
            get
            {
                return _currentCatalogName;
            }
            set
            {
                // Compares string values, so "Sales" and "sales" count as different names and take
                // the switching path.
                if (_currentCatalogName != value)
                {
                    Utils.LogIt(LogCategory.Debug, "CurrentCatalogName set to: " + value);
                    _owner.SetCurrentCatalogName(value);
                    var connection = _owner.GetConnection();
                    if (connection != null)
                    {
                        // The connection is closed after the owner has the new catalog name, and
                        // only then is the cache updated to match.
                        connection.Close();
                        _currentCatalogName = value;
                        // When this changes the combo's item it raises
                        // cmbCatalogs_SelectionChanged. That handler repeats the owner call and
                        // the close, clears the cached schema, table, query and column set, and
                        // reloads schemas and tables.
                        cmbCatalogs.SelectedItem = value;
                    }
                }
                else
                {
                    _owner.SetCurrentCatalogName(value);
                }
            }
        }

        /// <summary>
        /// With catalog support, a schema only narrows the chosen catalog, so the new name is
        /// cached and shown without telling the owner. Without catalogs, the schema stands in for
        /// the database and follows the same owner, connection and close path as
        /// CurrentCatalogName. An unchanged name is re-sent to the owner in both cases.
        /// </summary>
        public string CurrentSchemaName
        {
            get
            {
                return _currentSchemaName;
            }
            set
            {
                if (_currentSchemaName != value)
                {
                    Utils.LogIt(LogCategory.Debug, "CurrentSchemaName set to: " + value);
                    if (_owner.HasCapability(DataSourceCapability.SupportsCatalogs))
                    {
                        // No connection is closed here. The catalog already determines the
                        // connection, and the schema only filters tables and queries.
                        _currentSchemaName = value;
                        cmbSchemas.SelectedItem = value;
                    }
                    else
                    {
                        // The owner must hold the new schema before GetConnection is asked, since
                        // the connection returned is the one whose close marks the switch as
                        // accepted.
                        _owner.SetCurrentSchemaName(value);
                        var connection = _owner.GetConnection();
                        if (connection != null)
                        {
                            connection.Close();
                            _currentSchemaName = value;
                            cmbSchemas.SelectedItem = value;
                        }
                    }
                }
                else
                {
                    _owner.SetCurrentSchemaName(value);
                }
            }
        }

        /// <summary>
        /// Compares the incoming table with the combo's item by catalog, schema and table name
        /// rather than by reference. A different object that names the same table leaves the combo
        /// untouched, so no SelectionChanged fires and queries and column sets are not reloaded.
        /// For example, passing a new object for table "orders" in schema "s1" while the combo
        /// already holds "orders" in "s1" skips the assignment.
        /// </summary>
        public ListOfTablesDOType CurrentTable
        {
            get
            {
                return _currentTable;
            }
            set
            {
                if (value != null)
                {
                    var temp = (ListOfTablesDOType)cmbTables.SelectedItem;
                    if (temp != null)
                    {
                        if ((temp.CatalogName != value.CatalogName) ||
                            (temp.SchemaName != value.SchemaName) ||
                            (temp.TableName != value.TableName))
                        {
                            Utils.LogIt(LogCategory.Debug, "CurrentTable set to: " + value.TableName);
                            // Setting SelectedItem raises cmbTables_SelectionChanged, which
                            // reloads queries and column sets and, unless
                            // DoNotSetResultGridItemSource is set, clears the active grid.
                            cmbTables.SelectedItem = value;
                        }
                    }
                    else
                    {
                        Utils.LogIt(LogCategory.Debug, "CurrentTable set to: " + value.TableName);
                        cmbTables.SelectedItem = value;
                    }
                }
                else
                {
                    Utils.LogIt(LogCategory.Debug, "CurrentTable set to: null");
                    // Index -1 clears the combo. If something was selected, this raises the
                    // selection handler with a null item.
                    cmbTables.SelectedIndex = -1;
                }
                // Assigned after the combo so the field ends up holding value, whatever the
                // selection handler stored. When value matched the combo item by name, the field
                // holds the caller's object while the combo keeps its own.
                _currentTable = value;
            }
        }

        public ViewDOType CurrentView
        {
            get
            {
                return _currentView;
            }
            set
            {
                _currentView = value;
            }
        }

        /// <summary>
        /// Setting the combo raises cmbQueries_SelectionChanged, which copies the combo's item into
        /// the field. The assignment at the end then stores value itself, including null.
        /// </summary>
        public QueryDOType CurrentQuery
        {
            get
            {
                return _currentQuery;
            }
            set
            {
                if (value != null)
                {
                    Utils.LogIt(LogCategory.Debug, "CurrentQuery set to: " + value.Title);
                    cmbQueries.SelectedItem = value;
                }
                else
                {
                    Utils.LogIt(LogCategory.Debug, "CurrentQuery set to: null");
                    cmbQueries.SelectedIndex = -1;
                }
                _currentQuery = value;
            }
        }

        /// <summary>
        /// Follows the same pattern as CurrentQuery: the combo is set first, its handler copies the
        /// selection, and then the field is overwritten with value.
        /// </summary>
        public ColumnSetDOType CurrentColumnSet
        {
            get
            {
                return _currentColumnSet;
            }
            set
            {
                if (value != null)
                {
                    Utils.LogIt(LogCategory.Debug, "CurrentColumnSet set to: " + value.Name);
                    cmbColumnSets.SelectedItem = value;
                }
                else
                {
                    Utils.LogIt(LogCategory.Debug, "CurrentColumnSet set to: null");
                    cmbColumnSets.SelectedIndex = -1;
                }
                _currentColumnSet = value;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// InitializeComponent has to come first, because AddNewResultsTab uses ResultsTabControl
        /// and FindResource. The control starts with one results tab, and the two removal methods
        /// keep at least one. The combos are filled later in UserControl_Loaded, not here.
        /// </summary>
        public ConnectionTabItemUserControl(MainWindow parentWindow, PlugInInterface owner)
        {
            InitializeComponent();
            _parentWindow = parentWindow;
            _owner = owner;
            _availableColumnSets = new List<ColumnSetDOType>();

            _treeViewManager = new TreeViewManager(this, owner);
            // Creates and selects a results tab before anything can call GetActiveResultsGrid.
            // That method casts the selected tab without a null check.
            AddNewResultsTab();
            ShowMessageOnMainWindowStatusBar("Ready...");
        }
        #endregion

        #region Event Handlers
        #region UI Events
        /// <summary>
        /// Hides the toolbars for levels the source lacks and fills every combo. The order matters
        /// because RefreshTablesCombo returns early while a required catalog or schema is empty. On
        /// a source with catalogs, no tables are listed until the user picks a catalog.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Utils.LogIt(LogCategory.Debug, "Connection Tab Item User Control Load Event Handler Invoked");

            if (!_owner.HasCapability(DataSourceCapability.SupportsCatalogs))
            {
                catalogsToolBar.Visibility = Visibility.Collapsed;
            }
            else
            {
                // RefreshCatalogsCombo reselects the previous item. On the first load nothing is
                // selected, so _currentCatalogName becomes null and the schema and table loads
                // below return early.
                RefreshCatalogsCombo();
            }

            if (!_owner.HasCapability(DataSourceCapability.SupportsSchemas))
            {
                schemasToolBar.Visibility = Visibility.Collapsed;
            }
            else
            {
                // When catalogs are supported, schemas are listed per catalog, so
                // cmbCatalogs_SelectionChanged fills them once a catalog is chosen.
                if (!_owner.HasCapability(DataSourceCapability.SupportsCatalogs))
                {
                    RefreshSchemasCombo();
                }
            }

            RefreshTablesCombo();
            RefreshQueriesCombo();
            RefreshDataTypesCombo();
            RefreshColumnSetsCombo();
            // Restores the editor text that UserControl_Unloaded saved under this connection's
            // Guid. Only the first setting returned is used, and an empty result leaves the editor
            // unchanged.
            var usl = GlobalData.LocalSysDbManager.GetUserSettings((int)SettingID.EditorTextForConnection, _owner.GetConnectionGuid(), null);
            if (usl != null && usl.Length > 0)
            {
                tbQuery.Text = usl[0].Value;
            }

            // Loaded runs again each time the control re-enters the visual tree, such as on
            // returning to its tab. The transaction buttons therefore follow the tracked
            // transaction state without asking the owner.
            startTransactionButton.IsEnabled = !_transactionOpen;
            commitTransactionButton.IsEnabled = _transactionOpen;
            rollbackTransactionButton.IsEnabled = _transactionOpen;

            e.Handled = true;
        }

        /// <summary>
        /// Saves the editor text under the connection Guid each time the control leaves the visual
        /// tree. Together with the restore in Loaded, this keeps the typed SQL when the user moves
        /// between connection tabs.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Utils.LogIt(LogCategory.Debug, "Connection Tab Item User Control UnLoad Event Handler Invoked");

            GlobalData.LocalSysDbManager.SaveUserSettings(SettingID.EditorTextForConnection, tbQuery.Text, _owner.GetConnectionGuid());
            e.Handled = true;
        }

        /// <summary>
        /// The owner receives the new catalog before GetConnection is asked. A null connection is
        /// taken to mean the catalog cannot be used, so the combo, the cache and the owner are all
        /// reset to null. Schema, table, query and column set caches are cleared either way, but
        /// schemas and tables are reloaded only when a connection came back.
        /// </summary>
        private void cmbCatalogs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Utils.LogIt(LogCategory.Debug, "Catalogs Combo Selection Changed Event Handler Invoked");

            var newCatalogName = (string)cmbCatalogs.SelectedItem;
            _owner.SetCurrentCatalogName(newCatalogName);
            var connection = _owner.GetConnection();
            if (connection != null)
            {
                connection.Close();
                _currentCatalogName = newCatalogName;
            }
            else
            {
                _currentCatalogName = null;
                // Setting null re-enters this handler once with a null item, and the nested run
                // goes through the same steps. Setting null a second time changes nothing and
                // raises no further event.
                cmbCatalogs.SelectedItem = null;
                _owner.SetCurrentCatalogName(null);
            }
            // Only the caches are cleared, not the combos. RefreshSchemasCombo and
            // RefreshTablesCombo then try to reselect the earlier items. For example, if schema
            // "dbo" was selected and the new catalog also has "dbo", it is chosen again and
            // _currentSchemaName becomes "dbo".
            _currentSchemaName = null;
            _currentTable = null;
            _currentQuery = null;
            _currentColumnSet = null;

            if (connection != null)
            {
                RefreshSchemasCombo();
                // Runs after RefreshSchemasCombo so that _currentSchemaName is already set.
                // Otherwise RefreshTablesCombo would return early on sources with schemas.
                RefreshTables();
            }
            e.Handled = true;
        }

        private void cmbSchemas_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Utils.LogIt(LogCategory.Debug, "Schemas Combo Selection Changed Event Handler Invoked");

            // Set only when the new schema has been accepted. The tables combo is reloaded only in
            // that case.
            bool canRefresh = false;

            var newSchemaName = (string)cmbSchemas.SelectedItem;
            // Without catalogs the schema is the database, so the owner switches to it and its
            // connection is closed, just as a catalog change does.
            if (!_owner.HasCapability(DataSourceCapability.SupportsCatalogs))
            {
                _owner.SetCurrentSchemaName(newSchemaName);
                var connection = _owner.GetConnection();
                if (connection != null)
                {
                    connection.Close();
                    _currentSchemaName = newSchemaName;
                    canRefresh = true;
                }
                else
                {
                    // Clearing the combo re-enters this handler with a null item, and the nested
                    // run sets the same null state.
                    _currentSchemaName = null;
                    cmbSchemas.SelectedItem = null;
                    _owner.SetCurrentSchemaName(null);
                }
            }
            else
            {
                // With catalogs the schema only filters within the catalog, so it is cached and
                // tables are always reloaded.
                _currentSchemaName = newSchemaName;
                canRefresh = true;
            }
            _currentTable = null;
            _currentQuery = null;
            _currentColumnSet = null;
            if (canRefresh)
            {
                RefreshTablesCombo();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Tracks the new table and reloads queries and column sets. Unless a results tab is being
        /// restored, it also empties the active grid and records the new table as that tab's
        /// context.
        /// </summary>
        private void cmbTables_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Utils.LogIt(LogCategory.Debug, "Tables Combo Selection Changed Event Handler Invoked");

            _currentTable = (ListOfTablesDOType)cmbTables.SelectedItem;
            // The cached column set is cleared, but RefreshColumnSetsCombo reads the combo's own
            // selection again. It keeps that set only if the new table's list still contains it.
            _currentColumnSet = null;
            RefreshQueriesCombo();
            RefreshColumnSetsCombo();
            if (!_doNotSetResultGridItemSource)
            {
                GetActiveResultsGrid().ItemsSource = null;
                // Gives the results tab the current catalog, schema and table name so that later
                // browsing or editing knows which table the grid belongs to. The table name is
                // null when the selection was cleared.
                GetActiveResultsTab().ClearTableContext(_currentCatalogName, _currentSchemaName, _currentTable == null ? null : _currentTable.TableName);
            }
            e.Handled = true;
        }

        private void cmbQueries_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _currentQuery = (QueryDOType)cmbQueries.SelectedItem;
            e.Handled = true;
        }

        private void cmbColumnSets_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _currentColumnSet = (ColumnSetDOType)cmbColumnSets.SelectedItem;
            e.Handled = true;
        }

        /// <summary>
        /// Expanded bubbles up from nested tree items, so checking OriginalSource makes only the
        /// node that actually expanded load its children. The event is marked handled so parent
        /// nodes do not act on it as well.
        /// </summary>
        private void tvSchemaExplorer_Expanded(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is DbxTreeNode)
            {
                e.Handled = true;
                DbxTreeNode tvNode = (DbxTreeNode)e.OriginalSource;
                // Focus is set and Utils.DoEvents runs before the tree manager does its expansion
                // work for the node.
                tvNode.Focus();
                Utils.DoEvents();
                _treeViewManager.ExpandNode(tvNode);
            }
        }

        /// <summary>
        /// This is a mouse button event, so OriginalSource would be an inner visual of the item.
        /// e.Source gives the tree node itself.
        /// </summary>
        private void tvSchemaExplorer_Selected(object sender, MouseButtonEventArgs e)
        {
            if (e.Source is DbxTreeNode)
            {
                e.Handled = true;
                DbxTreeNode tvNode = (DbxTreeNode)e.Source;
                tvNode.Focus();
                Utils.DoEvents();
                _treeViewManager.DbxTreeNodeSelected(tvNode);
            }
        }

        /// <summary>
        /// Runs inside the open dialog's FileOk event. The file's text is put before the current
        /// editor content with a newline in between, so the loaded SQL appears at the top. For
        /// example, loading "select 1" into an editor holding "x" gives "select 1", a newline, then
        /// "x".
        /// </summary>
        private void OpenFileDialog1_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog fileDialog = (System.Windows.Forms.OpenFileDialog)sender;
            System.IO.TextReader reader = new System.IO.StreamReader(fileDialog.FileName);
            tbQuery.Text = reader.ReadToEnd() + Environment.NewLine + tbQuery.Text;
            reader.Close();
        }

        /// <summary>
        /// StreamWriter(path) creates the file or overwrites an existing one, and writes the whole
        /// editor text.
        /// </summary>
        private void SaveFileDialog1_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog fileDialog = (System.Windows.Forms.SaveFileDialog)sender;
            System.IO.TextWriter writer = new System.IO.StreamWriter(fileDialog.FileName);
            writer.Write(tbQuery.Text);
            writer.Close();
        }

        /// <summary>
        /// KeyUp acts once when the key is released, even if it was held down. F9 goes through the
        /// use-case path. F8, F7 and F6 call the insert helpers directly: F7 inserts a column list
        /// and F6 inserts WHERE conditions for the picked columns.
        /// </summary>
        private void TbQuery_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F9)
            {
                ExecuteUseCase(UseCaseID.ExecuteSQL);
            }
            else if (e.Key == Key.F8)
            {
                DoInsertTableName();
            }
            else if (e.Key == Key.F7)
            {
                DoInsertColumnNames(false);
            }
            else if (e.Key == Key.F6)
            {
                DoInsertColumnNames(true);
            }
        }

        /// <summary>
        /// The menu and toolbar handlers below each forward to one use case and mark the event
        /// handled, so the Click does not bubble to handlers higher in the tree.
        /// </summary>
        private void ExecuteMenuItem_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.ExecuteSQL);
            e.Handled = true;
        }

        /// <summary>
        /// The context menu calls DoInsertTableName directly, while InsertTableNameButton_Click
        /// goes through UIManager with UseCaseID.DoInsertTableName.
        /// </summary>
        private void InsertTableNameMenuItem_Click(object sender, RoutedEventArgs e)
        {
            DoInsertTableName();
            e.Handled = true;
        }

        private void InsertColumnNamesMenuItem_Click(object sender, RoutedEventArgs e)
        {
            DoInsertColumnNames(false);
            e.Handled = true;
        }

        private void InsertColumnNamesForWhereClauseMenuItem_Click(object sender, RoutedEventArgs e)
        {
            DoInsertColumnNames(true);
            e.Handled = true;
        }

        /// <summary>
        /// The editor menu's Cut, Copy and Paste call the editor methods directly. The toolbar
        /// buttons reach them through use cases.
        /// </summary>
        private void CutMenuItem_Click(object sender, RoutedEventArgs e)
        {
            DoCut();
            e.Handled = true;
        }

        private void CopyMenuItem_Click(object sender, RoutedEventArgs e)
        {
            DoCopy();
            e.Handled = true;
        }

        private void PasteMenuItem_Click(object sender, RoutedEventArgs e)
        {
            DoPaste();
            e.Handled = true;
        }

        private void CloseConnectionButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.CloseConnection);
            e.Handled = true;
        }

        private void GenerateHTMLButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.GenerateHTML);
            e.Handled = true;
        }

        /// <summary>
        /// Sends the same use case as ExportAllTablesButton_Click.
        /// </summary>
        private void ExportSchemaButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.ExportAllTablesInSchema);
            e.Handled = true;
        }

        private void RefreshCatalogsButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.RefreshCatalogs);
            e.Handled = true;
        }

        private void CreateDatabaseButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.CreateDatabase);
            e.Handled = true;
        }

        private void DropDatabaseButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.DropDatabase);
            e.Handled = true;
        }

        private void RenameDatabaseButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.RenameDatabase);
            e.Handled = true;
        }

        private void RefreshSchemasButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.RefreshSchemas);
            e.Handled = true;
        }

        private void RefreshTablesButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.RefreshTables);
            e.Handled = true;
        }

        private void TruncateAllTablesButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.TruncateAllTablesInSchema);
            e.Handled = true;
        }

        private void DropAllTablesButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.DropAllTablesInSchema);
            e.Handled = true;
        }

        private void ExportAllTablesButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.ExportAllTablesInSchema);
            e.Handled = true;
        }

        private void SearchTablesByColumnNameButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.SearchTablesByColumnName);
            e.Handled = true;
        }

        private void GenerateCSharpEntityClassesButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.GenerateCSharpEntityClasses);
            e.Handled = true;
        }

        private void AssociateWithSchemaGroupButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.AssociateWithSchemaGroup);
            e.Handled = true;
        }

        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.BrowseTable);
            e.Handled = true;
        }

        private void InsertButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.InsertIntoTable);
            e.Handled = true;
        }

        private void CreateTableButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.CreateTable);
            e.Handled = true;
        }

        private void EditTableButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.EditTable);
            e.Handled = true;
        }

        private void ShowTableColumnsButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.ShowTableColumns);
            e.Handled = true;
        }

        private void ShowTableIndexesButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.ShowTableIndexes);
            e.Handled = true;
        }

        private void TruncateTableButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.TruncateTable);
            e.Handled = true;
        }

        private void DropTableButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.DropTable);
            e.Handled = true;
        }

        private void RenameTableButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.RenameTable);
            e.Handled = true;
        }

        private void ExportTableButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.ExportTable);
            e.Handled = true;
        }

        private void FindDataDifferenceButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.FindDataDifferences);
            e.Handled = true;
        }

        private void GenerateCSharpEntityClassButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.GenerateCSharpEntityClass);
            e.Handled = true;
        }

        private void GenerateSQLForColumnSetButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.GenerateSQLForColumnSet);
            e.Handled = true;
        }

        private void ManageColumnSetsButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.ManageColumnSets);
            e.Handled = true;
        }

        private void ExecuteQueryButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.ExecuteQuery);
            e.Handled = true;
        }

        private void ExecuteFilterButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.ExecuteFilter);
            e.Handled = true;
        }

        private void CreateQueryButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.CreateQuery);
            e.Handled = true;
        }

        private void EditQueryButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.EditQuery);
            e.Handled = true;
        }

        private void DeleteQueryButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.DeleteQuery);
            e.Handled = true;
        }

        private void HelpQueryButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.HelpQuery);
            e.Handled = true;
        }

        private void CreateFilterButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.CreateFilter);
            e.Handled = true;
        }

        private void EditFilterButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.EditFilter);
            e.Handled = true;
        }

        private void DeleteFilterButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.DeleteFilter);
            e.Handled = true;
        }

        private void HelpFilterButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.HelpFilter);
            e.Handled = true;
        }

        private void CreateRelationButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.CreateRelation);
            e.Handled = true;
        }

        private void EditRelationButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.EditRelation);
            e.Handled = true;
        }

        private void DeleteRelationButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.DeleteRelation);
            e.Handled = true;
        }

        private void HelpRelationButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.HelpRelation);
            e.Handled = true;
        }

        private void ExecuteButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.ExecuteSQL);
            e.Handled = true;
        }

        private void OpenQueryFileButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.LoadFromFile);
            e.Handled = true;
        }

        private void SaveToQueryFileButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.SaveToFile);
            e.Handled = true;
        }

        private void CutButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.DoCut);
            e.Handled = true;
        }

        private void CopyButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.DoCopy);
            e.Handled = true;
        }

        private void PasteButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.DoPaste);
            e.Handled = true;
        }

        private void UndoButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.DoUndo);
            e.Handled = true;
        }

        private void RedoButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.DoRedo);
            e.Handled = true;
        }

        private void FontButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.DoChangeFont);
            e.Handled = true;
        }

        private void ClearButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.DoClear);
            e.Handled = true;
        }

        private void InsertTableNameButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.DoInsertTableName);
            e.Handled = true;
        }

        private void InsertDataTypeButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.DoInsertDataType);
            e.Handled = true;
        }

        /// <summary>
        /// Runs the column-picker use case meant for a SELECT list. The WHERE variant is handled by
        /// the next button.
        /// </summary>
        private void SelectColumnsButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.DoSelectAndInsertColumns);
            e.Handled = true;
        }

        private void SelectWhereColumnsButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.DoSelectAndInsertWhereColumns);
            e.Handled = true;
        }

        private void GenerateSQLButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.GenerateSQL);
            e.Handled = true;
        }

        private void AddNewResultsTabButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.AddNewResultsTab);
            e.Handled = true;
        }

        private void RemoveCurrentResultsTabButton_Click(object sender, RoutedEventArgs e)
        {
            ExecuteUseCase(UseCaseID.RemoveCurrentResultsTab);
            e.Handled = true;
        }
        #endregion

        /// <summary>
        /// Every forwarded action goes through the UIManager singleton by its ID. Nothing here
        /// calls this control's own methods for that action.
        /// </summary>
        private void ExecuteUseCase(UseCaseID useCaseID)
        {
            UIManager.Instance.ExecuteUseCase(useCaseID);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// The parent window identifies the connection to close by the owner's connection Guid.
        /// </summary>
        internal void CloseConnection()
        {
            _parentWindow.CloseConnection(_owner.GetConnectionGuid());
        }

        /// <summary>
        /// Uses the cached catalog and schema names, either of which may be null on sources that
        /// lack that level.
        /// </summary>
        internal void GenerateHTML()
        {
            DbxFrameworkImpl.Instace.GenerateSchemaHTML(_owner, _currentCatalogName, _currentSchemaName);
        }

        /// <summary>
        /// The edition check comes first, so on the CommunityEdition value the user sees the error
        /// and no export starts. Passes null as the table name, where ExportTable passes the
        /// selected table.
        /// </summary>
        internal void ExportSchema()
        {
            if (GlobalData.Edition == EditionType.CommunityEdition)
            {
                ShowMessage.ShowError("This feature is available in Personal and Team Edition Only.");
                return;
            }

            DbxFrameworkImpl.Instace.ExportTable(_owner, _currentCatalogName, _currentSchemaName, null);
        }

        /// <summary>
        /// Reloads the top level the source has: catalogs if it supports them, otherwise schemas.
        /// Queries are reloaded in every case because they are listed per catalog and schema.
        /// </summary>
        internal void RefreshCatalogs()
        {
            if (_owner.HasCapability(DataSourceCapability.SupportsCatalogs))
            {
                RefreshCatalogsCombo();
            }
            else if (_owner.HasCapability(DataSourceCapability.SupportsSchemas))
            {
                RefreshSchemasCombo();
            }
            RefreshQueriesCombo();
        }

        /// <summary>
        /// The owner returns the new name, or null or empty, in which case nothing changes. After
        /// the reload, the new name is selected in the catalog combo, or in the schema combo for
        /// sources without catalogs. That selection raises the matching handler, which switches the
        /// owner to the new database and closes the connection.
        /// </summary>
        internal void CreateDatabase()
        {
            var dbName = _owner.CreateDatabase();
            if (!String.IsNullOrEmpty(dbName))
            {
                RefreshCatalogs();
                if (_owner.HasCapability(DataSourceCapability.SupportsCatalogs))
                {
                    cmbCatalogs.SelectedItem = dbName;
                }
                else
                {
                    cmbSchemas.SelectedItem = dbName;
                }
            }
        }

        /// <summary>
        /// RefreshSchemas returns early on catalog sources while no catalog is chosen. In that case
        /// the new schema may not be in the combo, and selecting it has no effect.
        /// </summary>
        internal void CreateSchema()
        {
            var schemaName = _owner.CreateSchema();
            if (!String.IsNullOrEmpty(schemaName))
            {
                RefreshSchemas();
                cmbSchemas.SelectedItem = schemaName;
            }
        }

        /// <summary>
        /// The target is the cached catalog, or the cached schema for sources without catalogs. If
        /// that is empty, the user picks one in SelectCatalogOrSchema.
        /// </summary>
        internal void DropDatabase()
        {
            string dbName = GetSelectedCatalogOrSchema();

            if (String.IsNullOrEmpty(dbName))
            {
                dbName = SelectCatalogOrSchema("Drop Database");
                if (String.IsNullOrEmpty(dbName))
                {
                    return;
                }
            }

            string caption = String.Format("Are you sure you want to drop database '{0}'", dbName);
            string title = "Drop Database";
            // Hides the status dialog so the confirmation box is not covered, and shows it again
            // once the user confirms with OK.
            StatusDLG.Instance.Hide();
            if (MessageBox.Show(caption, title, MessageBoxButton.OKCancel, MessageBoxImage.Question) != MessageBoxResult.OK)
            {
                return;
            }
            StatusDLG.Instance.Show();
            // The lists are reloaded only when the owner reports that the drop succeeded.
            if (_owner.DropDatabase(dbName))
            {
                RefreshCatalogs();
            }
        }

        /// <summary>
        /// Unlike DropDatabase, this neither checks a capability nor asks for a name. The owner
        /// receives whatever GetSelectedCatalogOrSchema returns after the user confirms with OK.
        /// </summary>
        internal void ShrinkDatabase()
        {
            string dbName = GetSelectedCatalogOrSchema();
            string caption = String.Format("Are you sure you want to shrink database '{0}'", dbName);
            string title = "Shrink Database";
            if (MessageBox.Show(caption, title, MessageBoxButton.OKCancel, MessageBoxImage.Question) != MessageBoxResult.OK)
            {
                return;
            }
            _owner.ShrinkDatabase(dbName);
        }

        /// <summary>
        /// Checks the capability before the selection, so unsupported sources show an error without
        /// opening any dialog. The target comes from the cache or, if empty, from
        /// SelectCatalogOrSchema. The new name comes from RenameDatabaseDLG, and a cancelled dialog
        /// returns without changes.
        /// </summary>
        internal void RenameDatabase()
        {
            if (!_owner.HasCapability(DataSourceCapability.SupportsRenameDatabase))
            {
                ShowMessage.ShowError(String.Format("{0} does not support the selected operation", _owner.GetName()));
                return;
            }

            string dbName = GetSelectedCatalogOrSchema();

            if (String.IsNullOrEmpty(dbName))
            {
                dbName = SelectCatalogOrSchema("Rename Database");
                if (String.IsNullOrEmpty(dbName))
                {
                    return;
                }
            }

            var renameDbDLG = new RenameDatabaseDLG(dbName);
            var response = renameDbDLG.ShowDialog();
            if (response == null || !(bool)response)
            {
                return;
            }
            // On success the lists are reloaded and the new name is selected in the matching combo
            // and pushed to the owner. For example, renaming "sales" to "sales2" on a catalog
            // source selects "sales2" in cmbCatalogs and sets it as the owner's current catalog.
            if (_owner.RenameDatabase(dbName, renameDbDLG.NewDatabaseName))
            {
                RefreshCatalogs();
                if (_owner.HasCapability(DataSourceCapability.SupportsCatalogs))
                {
                    cmbCatalogs.SelectedItem = renameDbDLG.NewDatabaseName;
                    _owner.SetCurrentCatalogName(renameDbDLG.NewDatabaseName);
                }
                else if (_owner.HasCapability(DataSourceCapability.SupportsSchemas))
                {
                    cmbSchemas.SelectedItem = renameDbDLG.NewDatabaseName;
                    _owner.SetCurrentSchemaName(renameDbDLG.NewDatabaseName);
                }
            }
        }

        /// <summary>
        /// Uses the same capability check and target selection as RenameDatabase. The owner does
        /// the backup itself, and no combo is reloaded afterwards.
        /// </summary>
        internal void BackupDatabase()
        {
            if (!_owner.HasCapability(DataSourceCapability.SupportsBackupRestoreDatabase))
            {
                ShowMessage.ShowError(String.Format("{0} does not support the selected operation", _owner.GetName()));
                return;
            }

            string dbName = GetSelectedCatalogOrSchema();

            if (String.IsNullOrEmpty(dbName))
            {
                dbName = SelectCatalogOrSchema("Backup Database");
                if (String.IsNullOrEmpty(dbName))
                {
                    return;
                }
            }

            _owner.BackupDatabase(dbName);
        }

        /// <summary>
        /// Uses the same capability and target rules as BackupDatabase. The restore is left
        /// entirely to the owner.
        /// </summary>
        internal void RestoreDatabase()
        {
            if (!_owner.HasCapability(DataSourceCapability.SupportsBackupRestoreDatabase))
            {
                ShowMessage.ShowError(String.Format("{0} does not support the selected operation", _owner.GetName()));
                return;
            }
            string dbName = GetSelectedCatalogOrSchema();

            if (String.IsNullOrEmpty(dbName))
            {
                dbName = SelectCatalogOrSchema("Restore Database");
                if (String.IsNullOrEmpty(dbName))
                {
                    return;
                }
            }

            _owner.RestoreDatabase(dbName);
        }

        /// <summary>
        /// The owner collects whatever it needs for the attach. The lists are reloaded only when it
        /// reports success.
        /// </summary>
        internal void AttachDatabase()
        {
            if (!_owner.HasCapability(DataSourceCapability.SupportsAttachDetachDatabase))
            {
                ShowMessage.ShowError(String.Format("{0} does not support the selected operation", _owner.GetName()));
                return;
            }

            if (_owner.AttachDatabase())
            {
                RefreshCatalogs();
            }
        }

        /// <summary>
        /// Picks the target the same way as DropDatabase but asks for no confirmation. The lists
        /// are reloaded only after a successful detach.
        /// </summary>
        internal void DetachDatabase()
        {
            if (!_owner.HasCapability(DataSourceCapability.SupportsAttachDetachDatabase))
            {
                ShowMessage.ShowError(String.Format("{0} does not support the selected operation", _owner.GetName()));
                return;
            }
            string dbName = GetSelectedCatalogOrSchema();

            if (String.IsNullOrEmpty(dbName))
            {
                dbName = SelectCatalogOrSchema("Detach Database");
                if (String.IsNullOrEmpty(dbName))
                {
                    return;
                }
            }

            if (_owner.DetachDatabase(dbName))
            {
                RefreshCatalogs();
            }
        }

        internal void ChangeDatabasePassword()
        {
            _owner.ChangeDatabasePassword();
        }

        internal void RepairDatabase()
        {
            _owner.RepairDatabase();
        }

        /// <summary>
        /// Compact runs the shrink path, including its confirmation prompt.
        /// </summary>
        internal void CompactDatabase()
        {
            ShrinkDatabase();
        }

        internal void CreateDatabaseUser()
        {
            _owner.CreateDatabaseUser();
        }

        /// <summary>
        /// Reloads queries together with schemas because saved queries are stored per catalog and
        /// schema.
        /// </summary>
        internal void RefreshSchemas()
        {
            RefreshSchemasCombo();
            RefreshQueriesCombo();
        }

        internal void RefreshTables()
        {
            RefreshTablesCombo();
        }

        /// <summary>
        /// The confirmation defaults to No. The owner call uses the cached names, while the prompt
        /// text reads the combo. Both normally agree because the selection handler copies the combo
        /// into the cache. The tables combo is reloaded afterwards.
        /// </summary>
        internal void TruncateAllTablesInSchema()
        {
            string caption = String.Empty;
            if (_owner.HasCapability(DataSourceCapability.SupportsCatalogs))
            {
                caption = String.Format("Are you sure you want to remove all data from every table in catalog '{0}'?", (string)cmbCatalogs.SelectedItem);
            }
            else
            {
                caption = "Are you sure you want to remove all data from every table?";
            }
            string title = "Truncate All Tables";
            if (MessageBox.Show(caption, title, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
            {
                return;
            }
            _owner.TruncateAllTables(_currentCatalogName, _currentSchemaName);
            RefreshTables();
        }

        /// <summary>
        /// Follows the same confirmation and call pattern as TruncateAllTablesInSchema, but drops
        /// the tables. The reload removes them from the tables combo.
        /// </summary>
        internal void DropAllTablesInSchema()
        {
            string caption = String.Empty;
            if (_owner.HasCapability(DataSourceCapability.SupportsCatalogs))
            {
                caption = String.Format("Are you sure you want to drop All tables in catalog '{0}'?", (string)cmbCatalogs.SelectedItem);
            }
            else
            {
                caption = "Are you sure you want to drop All tables?";
            }
            string title = "Drop All Tables";
            if (MessageBox.Show(caption, title, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
            {
                return;
            }
            _owner.DropAllTables(_currentCatalogName, _currentSchemaName);
            RefreshTables();
        }

        /// <summary>
        /// Asks for a search string and a contains-or-starts-with mode, then searches the combos'
        /// catalog and schema, each null when nothing is selected. The column list is bound
        /// straight into the active grid. The two branches differ only in the status wording.
        /// </summary>
        internal void SearchTablesByColumnName()
        {
            SearchTablesByColumnNameDLG searchTablesByColumnNameDLG = new SearchTablesByColumnNameDLG();
            var result = searchTablesByColumnNameDLG.ShowDialog();
            if (result == null || !(bool)result)
            {
                return;
            }

            string catalogName = null;
            string schemaName = null;
            if (cmbCatalogs.SelectedItem != null)
            {
                catalogName = (string)cmbCatalogs.SelectedItem;
            }
            if (cmbSchemas.SelectedItem != null)
            {
                schemaName = (string)cmbSchemas.SelectedItem;
            }
            // Wall-clock timing covers only the owner's search, not building the status text.
            DateTime start = DateTime.Now;
            List<ListOfColumnsDOType> listOfColumnDOs = _owner.GetTablesByColumnName(catalogName, schemaName,
                searchTablesByColumnNameDLG.SearchString, searchTablesByColumnNameDLG.SearchContaining);

            TimeSpan totalTime = DateTime.Now - start;


            GetActiveResultsGrid().ItemsSource = listOfColumnDOs;

            if (searchTablesByColumnNameDLG.SearchContaining)
            {
                GetActiveResultsTab().SetSQLExecutedStatus(String.Format("With Column names containing '{0}'",
                    searchTablesByColumnNameDLG.SearchString));
                GetActiveResultsTab().SetSQLExecutionStatsStatus(listOfColumnDOs.Count, totalTime);
            }
            else
            {
                GetActiveResultsTab().SetSQLExecutedStatus(String.Format("With Column names starting with '{0}'",
                    searchTablesByColumnNameDLG.SearchString));
                GetActiveResultsTab().SetSQLExecutionStatsStatus(listOfColumnDOs.Count, totalTime);
            }

        }

        /// <summary>
        /// Runs two statements on the selected table: a COUNT(*) for the total, then a row-limited
        /// select for display. For example, with MaxRecordsToShowWhileBrowsingTable at 500 and a
        /// table of 12000 rows, the grid shows up to 500 rows and the stats report 12000 as the
        /// total. It returns at once when no table is selected.
        /// </summary>
        internal void BrowseTable(bool initForInsertsOnly = false)
        {
            if (_currentTable == null)
            {
                return;
            }
            var fqtn = _owner.GetFullyQualifiedTableName(_currentCatalogName, _currentSchemaName, _currentTable.TableName);
            var countSql = "SELECT COUNT(*) FROM " + fqtn;
            var sqlStatement = new SQLStatementType(countSql);
            sqlStatement.MaxRecordsToFetch = 0;
            SolvofenDataTable sampleDataTable = _owner.ExecuteSQL(sqlStatement);
            long totalRows = 0;
            // A null or empty count result leaves totalRows at 0.
            if (sampleDataTable != null && ((DataTable)sampleDataTable).Rows.Count > 0)
            {
                totalRows = Convert.ToInt64(((DataTable)sampleDataTable).Rows[0][0]);
            }
            // The owner may return its own limited select. An empty or blank answer falls back to
            // SELECT * FROM the name returned by GetFullyQualifiedTableName, and MaxRecordsToFetch
            // below caps the rows.
            string maxSQL = _owner.GetSelectSQLForMaxRows(fqtn, GlobalData.MaxRecordsToShowWhileBrowsingTable);
            if (String.IsNullOrWhiteSpace(maxSQL))
            {
                maxSQL = "SELECT * FROM " + fqtn;
            }
            if (initForInsertsOnly)
            {
                // Insert mode uses a condition that is never true, so the statement returns the
                // table's columns with no rows. It is not appended to maxSQL, which may end in a
                // row limit (LIMIT, ROWNUM) that no WHERE clause may follow.
                maxSQL = "SELECT * FROM " + fqtn + " WHERE 1 = 0";
            }

            sqlStatement = new SQLStatementType(maxSQL);
            sqlStatement.MaxRecordsToFetch = GlobalData.MaxRecordsToShowWhileBrowsingTable;
            sampleDataTable = _owner.ExecuteSQL(sqlStatement);
            // Set on the second statement object after it runs, so the stats line below shows the
            // counted total rather than anything from the select.
            sqlStatement.RecordsImpacted = totalRows;

            // Records which table the rows came from so the results tab can tie the grid back to
            // that table. The DataTable's own name is set to the qualified name.
            sampleDataTable.PrimaryCatalog = _currentCatalogName;
            sampleDataTable.PrimarySchema = _currentSchemaName;
            sampleDataTable.PrimaryTableName = _currentTable.TableName;
            ((DataTable)sampleDataTable).TableName = fqtn;

            DataRow dr = null;
            // In insert mode, and for an addable table that returned no rows, one blank row is
            // added inside BeginLoadData before the grid is bound. In browse mode that row is
            // removed after binding. In insert mode it stays as the row the user fills in.
            if (initForInsertsOnly || (sampleDataTable.CanAddRows && ((DataTable)sampleDataTable).Rows.Count == 0))
            {
                dr = ((DataTable)sampleDataTable).NewRow();
                ((DataTable)sampleDataTable).BeginLoadData();
                ((DataTable)sampleDataTable).Rows.Add(dr);
            }

            // Columns are reordered before binding, so the grid builds its columns in the new
            // order.
            SortDataTableColumnNames(sampleDataTable);

            // CellOrRowHeader lets the user select single cells, or whole rows through the row
            // header.
            GetActiveResultsGrid().SelectionUnit = System.Windows.Controls.DataGridSelectionUnit.CellOrRowHeader;
            GetActiveResultsGrid().ItemsSource = ((DataTable)sampleDataTable).DefaultView;
            GetActiveResultsGrid().Items.Refresh();
            if (dr != null && !initForInsertsOnly)
            {
                // Errors from removing the blank row are ignored, as the existing note says.
                try
                {
                    ((DataTable)sampleDataTable).Rows.Remove(dr);
                    ((DataTable)sampleDataTable).EndLoadData();
                }
                catch (Exception)
                {
                    // We want to intercept this and squelch it since we will have errors about
                    // the row not being in the table.
                }
            }
            // In both modes the tab's table context is taken from the bound DataTable. Insert mode
            // shows no query result, so it clears the two status lines instead of filling them.
            if (!initForInsertsOnly)
            {
                GetActiveResultsTab().SetTableContextFromResultGridDataTable();
                GetActiveResultsTab().SetSQLExecutedStatus(sqlStatement.Sql);
                GetActiveResultsTab().SetSQLExecutionStatsStatus(((DataTable)sampleDataTable).Rows.Count, sqlStatement.RecordsImpacted, sqlStatement.ExecutionTimeInMS);
            }
            else
            {
                GetActiveResultsTab().SetTableContextFromResultGridDataTable();
                GetActiveResultsTab().ResetSQLExecutedStatus();
                GetActiveResultsTab().ResetSQLExecutionStatsStatus();
            }
        }

        /// <summary>
        /// Insert mode browses with SELECT * ... WHERE 1 = 0, so the grid shows the table's columns
        /// and only the one blank row added for input.
        /// </summary>
        internal void InsertIntoTable()
        {
            BrowseTable(true);
        }

        /// <summary>
        /// With no name, CreateOrEditTable opens the dialog on an empty definition. Tables are
        /// reloaded after the dialog closes, so a created table appears in the combo.
        /// </summary>
        internal void CreateTable()
        {
            CreateOrEditTable();
            RefreshTables();
        }

        /// <summary>
        /// Checks the combo but reads _currentTable. The two agree once cmbTables_SelectionChanged
        /// has run. Tables are not reloaded after editing.
        /// </summary>
        internal void EditTable()
        {
            if (cmbTables.SelectedItem == null)
            {
                return;
            }
            var tableName = _currentTable.TableName;
            CreateOrEditTable(tableName);
        }

        /// <summary>
        /// Opens the view dialog in its default Create mode with no view.
        /// </summary>
        internal void CreateView()
        {
            CreateOrEditView();
        }

        /// <summary>
        /// Passes the current view with Edit mode. The dialog does the work, and nothing is
        /// reloaded afterwards.
        /// </summary>
        internal void EditView()
        {
            if (_currentView == null)
            {
                return;
            }
            CreateOrEditView(_currentView, ViewModeEnumType.Edit);
        }

        /// <summary>
        /// Passes the current view with Drop mode. The dialog receives both and handles the drop.
        /// </summary>
        internal void DropView()
        {
            if (_currentView == null)
            {
                return;
            }
            CreateOrEditView(_currentView, ViewModeEnumType.Drop);
        }

        /// <summary>
        /// The confirmation defaults to No. The views are listed and dropped through
        /// GlobalData.CurrentOwner, not through this control's _owner, one call per view. A null
        /// list ends the method quietly, and no combo or tree is reloaded afterwards.
        /// </summary>
        internal void DropAllViewsInSchema()
        {
            string caption = String.Empty;
            if (_owner.HasCapability(DataSourceCapability.SupportsCatalogs))
            {
                caption = String.Format("Are you sure you want to drop All views in catalog '{0}'?", (string)cmbCatalogs.SelectedItem);
            }
            else
            {
                caption = "Are you sure you want to drop All views?";
            }
            string title = "Drop All Views";
            if (MessageBox.Show(caption, title, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
            {
                return;
            }
            List<ViewDOType> views = GlobalData.CurrentOwner.GetViewsEx(_currentCatalogName, _currentSchemaName);
            if (views == null)
            {
                return;
            }
            foreach (ViewDOType viewDO in views)
            {
                GlobalData.CurrentOwner.DropView(viewDO);
            }
        }

        /// <summary>
        /// Passes the current view with Rename mode. The dialog collects the new name.
        /// </summary>
        internal void RenameView()
        {
            if (_currentView == null)
            {
                return;
            }
            CreateOrEditView(_currentView, ViewModeEnumType.Rename);
        }

        /// <summary>
        /// Times only the owner's column lookup with DateTime.Now. The column objects are bound
        /// straight into the grid, and the count shown is the number of columns, not rows.
        /// </summary>
        internal void ShowTableColumns()
        {
            if (cmbTables.SelectedItem == null)
            {
                return;
            }
            var tableName = ((ListOfTablesDOType)cmbTables.SelectedItem).TableName;
            var start = DateTime.Now;
            var listOfColumnDOs = _owner.GetTableColumnsEx(_currentCatalogName, _currentSchemaName, tableName);
            TimeSpan totalTime = DateTime.Now - start;

            var fqtn = _owner.GetFullyQualifiedTableName(_currentCatalogName, _currentSchemaName, tableName);
            GetActiveResultsGrid().ItemsSource = listOfColumnDOs;
            GetActiveResultsTab().SetSQLExecutedStatus("Columns in table");
            GetActiveResultsTab().SetSQLExecutionStatsStatus(listOfColumnDOs.Count, totalTime);
            GetActiveResultsGrid().Items.Refresh();

        }

        /// <summary>
        /// Works the same way as ShowTableColumns but lists the table's indexes. The index count
        /// goes into the stats line.
        /// </summary>
        internal void ShowTableIndexes()
        {
            if (cmbTables.SelectedItem == null)
            {
                return;
            }
            var tableName = ((ListOfTablesDOType)cmbTables.SelectedItem).TableName;
            var start = DateTime.Now;
            var indexDOList = _owner.GetIndexesEx(_currentCatalogName, _currentSchemaName, tableName);
            TimeSpan totalTime = DateTime.Now - start;

            var fqtn = _owner.GetFullyQualifiedTableName(_currentCatalogName, _currentSchemaName, tableName);
            GetActiveResultsGrid().ItemsSource = indexDOList;
            GetActiveResultsTab().SetSQLExecutedStatus("Showing Indexes of table '{0}'. Number of rows: {1}");
            GetActiveResultsTab().SetSQLExecutionStatsStatus(indexDOList.Count, totalTime);
            GetActiveResultsGrid().Items.Refresh();
        }

        /// <summary>
        /// The status dialog is hidden while the confirmation is open and shown again afterwards
        /// only if it was visible before, on both the Yes and No paths. For example, if it was
        /// hidden to begin with, it stays hidden after the truncate.
        /// </summary>
        internal void TruncateTable()
        {
            if (_currentTable == null)
            {
                return;
            }

            bool wasOn = false;
            if (StatusDLG.Instance.IsVisible)
            {
                wasOn = true;
                StatusDLG.Instance.Hide();
            }

            var caption = String.Format("Are you sure you want to remove all data from table '{0}'?", _currentTable.TableName);
            var title = "Truncate Table";
            if (MessageBox.Show(caption, title, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
            {
                if (wasOn)
                {
                    StatusDLG.Instance.Show();
                }
                return;
            }
            if (wasOn)
            {
                StatusDLG.Instance.Show();
            }
            _owner.TruncateTable(_currentCatalogName, _currentSchemaName, _currentTable.TableName);
            RefreshTables();
        }

        /// <summary>
        /// Uses the same status-dialog handling and No default as TruncateTable. The tables combo
        /// is reloaded after the drop.
        /// </summary>
        internal void DropTable()
        {
            if (_currentTable == null)
            {
                return;
            }

            bool wasOn = false;
            if (StatusDLG.Instance.IsVisible)
            {
                wasOn = true;
                StatusDLG.Instance.Hide();
            }
            var caption = String.Format("Are you sure you want to drop table '{0}'", _currentTable.TableName);
            var title = "Drop Table";
            if (MessageBox.Show(caption, title, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
            {
                if (wasOn)
                {
                    StatusDLG.Instance.Show();
                }
                return;
            }
            if (wasOn)
            {
                StatusDLG.Instance.Show();
            }
            _owner.DropTable(_currentCatalogName, _currentSchemaName, _currentTable.TableName);
            RefreshTables();
        }

        /// <summary>
        /// Checks the capability before the selection, so unsupported sources get an info message
        /// even when no table is picked. The new name comes from RenameTableDLG. The status dialog
        /// is restored the same way as in TruncateTable.
        /// </summary>
        internal void RenameTable()
        {
            if (!_owner.HasCapability(DataSourceCapability.SupportsRenameTable))
            {
                ShowMessage.ShowInfo("This datasource does not support renaming a table");
                return;
            }

            if (cmbTables.SelectedItem == null)
            {
                return;
            }
            bool wasOn = false;
            if (StatusDLG.Instance.IsVisible)
            {
                wasOn = true;
                StatusDLG.Instance.Hide();
            }
            var tableName = ((ListOfTablesDOType)cmbTables.SelectedItem).TableName;
            var renameTableDLG = new RenameTableDLG(tableName);
            var result = renameTableDLG.ShowDialog();
            if (result == null || !(bool)result)
            {
                if (wasOn)
                {
                    StatusDLG.Instance.Show();
                }
                return;
            }
            if (wasOn)
            {
                StatusDLG.Instance.Show();
            }
            _owner.RenameTable(_currentCatalogName, _currentSchemaName, tableName, renameTableDLG.NewName);
            RefreshTables();
        }

        /// <summary>
        /// Gated on the edition like ExportSchema, then exports only the table selected in the
        /// combo. It returns quietly when none is selected.
        /// </summary>
        internal void ExportTable()
        {
            if (GlobalData.Edition == EditionType.CommunityEdition)
            {
                ShowMessage.ShowError("This feature is available in Personal and Team Edition Only.");
                return;
            }

            if (cmbTables.SelectedItem == null)
            {
                return;
            }
            var tableName = ((ListOfTablesDOType)cmbTables.SelectedItem).TableName;
            DbxFrameworkImpl.Instace.ExportTable(_owner, _currentCatalogName, _currentSchemaName, tableName);
        }

        /// <summary>
        /// Loads the full table definition from the owner and hands it to the data-compare UI along
        /// with the owner.
        /// </summary>
        internal void FindDataDifferences()
        {
            if (GlobalData.Edition == EditionType.CommunityEdition)
            {
                ShowMessage.ShowError("This feature is available in Personal and Team Edition Only.");
                return;
            }

            if (cmbTables.SelectedItem == null)
            {
                return;
            }
            var tableName = ((ListOfTablesDOType)cmbTables.SelectedItem).TableName;
            TableDefinitionType tableDefinition = _owner.GetTableDefinition(_currentCatalogName, _currentSchemaName, tableName);
            DbxFrameworkImpl.Instace.CompareDataInTablesUI(_owner, tableDefinition);
        }

        /// <summary>
        /// Each level the source supports must have a selection, or the method returns quietly. The
        /// default file name joins the selected parts: catalog "shop" and schema "dbo" give
        /// "shop_dbo", catalog alone gives "shop", and schema alone gives "dbo". The user's dialog
        /// answers become the generation options for the whole schema.
        /// </summary>
        internal void GenerateCSharpEntityClasses()
        {
            if (GlobalData.Edition == EditionType.CommunityEdition)
            {
                ShowMessage.ShowError("This feature is available in Personal and Team Edition Only.");
                return;
            }

            var catalogName = String.Empty;
            var schemaName = String.Empty;
            if (_owner.HasCapability(DataSourceCapability.SupportsCatalogs))
            {
                if (cmbCatalogs.SelectedItem == null)
                {
                    return;
                }
                catalogName = Convert.ToString(cmbCatalogs.SelectedItem);
            }
            if (_owner.HasCapability(DataSourceCapability.SupportsSchemas))
            {
                if (cmbSchemas.SelectedItem == null)
                {
                    return;
                }
                schemaName = Convert.ToString(cmbSchemas.SelectedItem);
            }
            GetOptionsForGeneratedClassFilesDLG getOptionsForGeneratedClassFilesDLG = new GetOptionsForGeneratedClassFilesDLG();
            getOptionsForGeneratedClassFilesDLG.FileName = String.Empty;
            if (String.IsNullOrEmpty(catalogName))
            {
                if (!String.IsNullOrEmpty(schemaName))
                {
                    getOptionsForGeneratedClassFilesDLG.FileName = schemaName;
                }
            }
            else
            {
                if (String.IsNullOrEmpty(schemaName))
                {
                    getOptionsForGeneratedClassFilesDLG.FileName = catalogName;
                }
                else
                {
                    getOptionsForGeneratedClassFilesDLG.FileName = catalogName + "_" + schemaName;
                }
            }
            getOptionsForGeneratedClassFilesDLG.ClassNameSuffix = NonUIConstants.DOTYPE;
            var result = getOptionsForGeneratedClassFilesDLG.ShowDialog();
            if (result == null || !(bool)result)
            {
                return;
            }
            if (!String.IsNullOrEmpty(getOptionsForGeneratedClassFilesDLG.FileName))
            {
                System.IO.Path.Combine(getOptionsForGeneratedClassFilesDLG.DirectoryName,
                    getOptionsForGeneratedClassFilesDLG.FileName + getOptionsForGeneratedClassFilesDLG.ClassNameSuffix + NonUIConstants.DOT_CS);
            }
            // The options record the suffix, directory and file name exactly as the user left them
            // in the dialog.
            CSharpEntityClassGenerationOptions entityClassGenerationOptions = new CSharpEntityClassGenerationOptions();
            entityClassGenerationOptions.classNameSuffix = getOptionsForGeneratedClassFilesDLG.ClassNameSuffix;
            entityClassGenerationOptions.saveInDirectory = getOptionsForGeneratedClassFilesDLG.DirectoryName;
            entityClassGenerationOptions.saveToFile = getOptionsForGeneratedClassFilesDLG.FileName;

            CSharpEntityClassGenerationOptions optionsForCSharpEntityClassGeneration = entityClassGenerationOptions;
            var genCSharp = new CSharpEntityClassGenerator(_owner);
            genCSharp.GenerateEntityClassesForSchema(catalogName, schemaName, optionsForCSharpEntityClassGeneration);
        }

        /// <summary>
        /// Only the TeamEdition value may use this. An existing group membership for this
        /// connection, catalog and schema is loaded. If there is none, a new membership object is
        /// filled with those three values before the dialog is shown.
        /// </summary>
        internal void AssociateWithSchemaGroup()
        {
            if (GlobalData.Edition != EditionType.TeamEdition)
            {
                ShowMessage.ShowError("This feature is available in Team Edition Only.");
                return;
            }

            SchemaGroupMembersDOType schemaGroupMembersDO = GlobalData.DbManager.
                GetSchemaGroupMembershipDetailsForMember(_owner.GetConnectionGuid(), _currentCatalogName, _currentSchemaName);
            if (schemaGroupMembersDO == null)
            {
                schemaGroupMembersDO = new SchemaGroupMembersDOType();
                schemaGroupMembersDO.ConnectionGuid = _owner.GetConnectionGuid();
                schemaGroupMembersDO.CatalogName = _currentCatalogName;
                schemaGroupMembersDO.SchemaName = _currentSchemaName;
            }
            var selectSchemaGroupDLG = new SelectSchemaGroupDLG(schemaGroupMembersDO);
            selectSchemaGroupDLG.ShowDialog();
        }

        /// <summary>
        /// The default file name is the table name. If the user clears the name, saveFileName stays
        /// empty and goes to the generator as such. The generated class text is put at the top of
        /// the editor.
        /// </summary>
        internal void GenerateCSharpEntityClass()
        {
            if (GlobalData.Edition == EditionType.CommunityEdition)
            {
                ShowMessage.ShowError("This feature is available in Personal and Team Edition Only.");
                return;
            }

            if (cmbTables.SelectedItem == null)
            {
                return;
            }
            var tableName = ((ListOfTablesDOType)cmbTables.SelectedItem).TableName;

            GetOptionsForGeneratedClassFilesDLG getOptionsForGeneratedClassFilesDLG = new GetOptionsForGeneratedClassFilesDLG();
            getOptionsForGeneratedClassFilesDLG.FileName = tableName;
            getOptionsForGeneratedClassFilesDLG.ClassNameSuffix = NonUIConstants.DOTYPE;
            var result = getOptionsForGeneratedClassFilesDLG.ShowDialog();
            if (result == null || !(bool)result)
            {
                return;
            }
            String saveFileName = String.Empty;
            if (!String.IsNullOrEmpty(getOptionsForGeneratedClassFilesDLG.FileName))
            {
                // The path is the dialog's directory joined with FileName, ClassNameSuffix and
                // NonUIConstants.DOT_CS.
                saveFileName = System.IO.Path.Combine(getOptionsForGeneratedClassFilesDLG.DirectoryName,
                    getOptionsForGeneratedClassFilesDLG.FileName + getOptionsForGeneratedClassFilesDLG.ClassNameSuffix + NonUIConstants.DOT_CS);
            }

            TableDefinitionType tableDefinition = _owner.GetTableDefinition(_currentCatalogName, _currentSchemaName, tableName);

            var genCSharp = new CSharpEntityClassGenerator(_owner);
            var classText = genCSharp.GenerateEntityClass(tableDefinition,
                getOptionsForGeneratedClassFilesDLG.ClassNameSuffix,
                saveFileName);
            tbQuery.Text = classText + Environment.NewLine + tbQuery.Text;
        }

        /// <summary>
        /// Needs a table, a column set and a statement kind. The owner's SQL template for that kind
        /// is filled with the qualified table name, the set's column names, one parameter marker
        /// per set column, and name = marker pairs. The result goes at the top of the editor.
        /// </summary>
        internal void GenerateSQLForColumnSet()
        {
            if (_currentTable == null)
            {
                return;
            }

            if (_currentColumnSet == null)
            {
                return;
            }

            if (cmbGenerateSQLForColumnSet.SelectedValue == null)
            {
                return;
            }

            // The column set's own column names come from the application database by the set's
            // Guid. The full column list of the table comes from the owner.
            ColumnSetColumnNameDOType[] selectedColumns = GlobalData.DbManager.GetColumnSetColumnNamesByColumnSetGuid(_currentColumnSet.ColumnSetGuid);
            List<ListOfColumnsDOType> allColumns = _owner.GetTableColumnsEx(_currentCatalogName, _currentSchemaName, _currentTable.TableName);
            String sqlTemplate = String.Empty;
            // The combo item's displayed text is lower-cased and matched against "select",
            // "insert" and "update". Any other text leaves the template empty.
            string buttonText = ((ComboBoxItem)cmbGenerateSQLForColumnSet.SelectedValue).Content.ToString().ToLower();
            switch (buttonText)
            {
                case "select":
                    sqlTemplate = _owner.GetSQLPrototype(SQLType.SELECT, _currentCatalogName, _currentSchemaName, _currentTable.TableName);
                    break;
                case "insert":
                    sqlTemplate = _owner.GetSQLPrototype(SQLType.INSERT, _currentCatalogName, _currentSchemaName, _currentTable.TableName);
                    break;
                case "update":
                    sqlTemplate = _owner.GetSQLPrototype(SQLType.UPDATE, _currentCatalogName, _currentSchemaName, _currentTable.TableName);
                    break;
            }

            var fqtn = _owner.GetFullyQualifiedTableName(_currentCatalogName, _currentSchemaName, _currentTable.TableName);
            sqlTemplate = sqlTemplate.Replace(Solvofen.Shared.NonUIConstants.AUTOTEXT_TABLE_NAME, fqtn);
            sqlTemplate = sqlTemplate.Replace(Solvofen.Shared.NonUIConstants.AUTOTEXT_COLUMN_NAMES, GetColumnNamesAsString(_owner, selectedColumns));
            sqlTemplate = sqlTemplate.Replace(Solvofen.Shared.NonUIConstants.AUTOTEXT_PARAMETER_VALUES, GenerateParameters(allColumns, selectedColumns));
            sqlTemplate = sqlTemplate.Replace(Solvofen.Shared.NonUIConstants.AUTOTEXT_LIST_COLUMN_NAME_EQUALTO_VALUE, GenerateColumnNameEqualToValue(selectedColumns));

            // The generated text goes before the existing editor text and is selected and focused,
            // so typing at once replaces it.
            tbQuery.Text = sqlTemplate + Environment.NewLine + tbQuery.Text;
            tbQuery.CaretIndex = sqlTemplate.Length;
            tbQuery.ScrollToHome();
            tbQuery.Select(0, sqlTemplate.Length);
            tbQuery.Focus();
        }

        /// <summary>
        /// Pairs each column-set column with a parameter marker, separated by commas, and numbers
        /// the markers from 1 when the owner asks for positions. For example, if the marker were
        /// "?" without positions, columns id and name give "id = ?, name = ?". With positions they
        /// give "id = ?1, name = ?2". Names are not wrapped in the owner's prefix and suffix.
        /// </summary>
        internal string GenerateColumnNameEqualToValue(ColumnSetColumnNameDOType[] selectedColumns)
        {
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < selectedColumns.Length; i++)
            {
                ColumnSetColumnNameDOType column = selectedColumns[i];
                if (i > 0)
                {
                    stringBuilder.Append(", ");
                }
                stringBuilder.Append(column.ColumnName + " = ");
                if (_owner.AppendSQLParameterPosition())
                {
                    stringBuilder.Append(_owner.GetSQLParameterMarker() + (i + 1));
                }
                else
                {
                    stringBuilder.Append(_owner.GetSQLParameterMarker());
                }
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Wraps each name in the owner's prefix and suffix, and uses a &lt;&lt;$...&gt;&gt;
        /// placeholder from GenerateParameterForColumn for each value instead of a plain marker.
        /// </summary>
        internal string GenerateColumnNameEqualToValue(List<ListOfColumnsDOType> allColumns)
        {
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < allColumns.Count; i++)
            {
                ListOfColumnsDOType column = allColumns[i];
                if (i > 0)
                {
                    stringBuilder.Append(", ");
                }
                stringBuilder.Append(_owner.GetColumnNamePrefix() + column.ColumnName + _owner.GetColumnNameSuffix() + " = ");
                stringBuilder.Append(GenerateParameterForColumn(column));
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// With no column set, or an empty one, it builds one &lt;&lt;$...&gt;&gt; placeholder per
        /// table column. Otherwise it builds one marker per selected column. For example, three
        /// selected columns with positions on and a marker of ":p" give ":p1, :p2, :p3".
        /// </summary>
        internal string GenerateParameters(List<ListOfColumnsDOType> allColumns, ColumnSetColumnNameDOType[] selectedColumns)
        {
            StringBuilder stringBuilder = new StringBuilder();
            if (selectedColumns == null || selectedColumns.Length == 0)
            {
                for (int i = 0; i < allColumns.Count; i++)
                {
                    if (i > 0)
                    {
                        stringBuilder.Append(", ");
                    }
                    stringBuilder.Append(GenerateParameterForColumn(allColumns[i]));
                }
            }
            else
            {
                for (int i = 0; i < selectedColumns.Length; i++)
                {
                    if (i > 0)
                    {
                        stringBuilder.Append(", ");
                    }
                    if (_owner.AppendSQLParameterPosition())
                    {
                        stringBuilder.Append(_owner.GetSQLParameterMarker() + (i + 1));
                    }
                    else
                    {
                        stringBuilder.Append(_owner.GetSQLParameterMarker());
                    }
                }
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Builds "&lt;&lt;$name,name,type&gt;&gt;", where type is d for datetime and timestamp, b
        /// for boolean, n for the listed numeric types, and s for anything else. For example,
        /// column Qty with NetDataType "System.Int32" gives "&lt;&lt;$Qty,Qty,n&gt;&gt;". If the
        /// column has enum descriptions, ",1,1" is appended and then ",Description|Value" for each
        /// one.
        /// </summary>
        private string GenerateParameterForColumn(ListOfColumnsDOType column)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<<$");
            sb.Append(column.ColumnName + ",");
            sb.Append(column.ColumnName + ",");
            string paramType = "s";
            string netDataType = column.NetDataType.ToLower();
            string[] segments;

            // A name starting with "system." keeps only its second dotted part. For example,
            // "system.int32" becomes "int32" before the comparisons.
            if (netDataType.StartsWith("system."))
            {
                segments = netDataType.Split(new char[] { '.' });
                netDataType = segments[1];
            }

            // This test stands apart from the chain below. For "datetime" it sets d, and none of
            // the later comparisons match, so d remains.
            if (netDataType.Equals("datetime", StringComparison.CurrentCultureIgnoreCase))
            {
                paramType = "d";
            }
            if (netDataType.Equals("timestamp", StringComparison.CurrentCultureIgnoreCase))
            {
                paramType = "d";
            }
            else if (netDataType.Equals("boolean", StringComparison.CurrentCultureIgnoreCase))
            {
                paramType = "b";
            }
            else if (netDataType.Equals("int", StringComparison.CurrentCultureIgnoreCase))
            {
                paramType = "n";
            }
            else if (netDataType.Equals("int16", StringComparison.CurrentCultureIgnoreCase))
            {
                paramType = "n";
            }
            else if (netDataType.Equals("int32", StringComparison.CurrentCultureIgnoreCase))
            {
                paramType = "n";
            }
            else if (netDataType.Equals("int64", StringComparison.CurrentCultureIgnoreCase))
            {
                paramType = "n";
            }
            else if (netDataType.Equals("double", StringComparison.CurrentCultureIgnoreCase))
            {
                paramType = "n";
            }
            else if (netDataType.Equals("byte", StringComparison.CurrentCultureIgnoreCase))
            {
                paramType = "n";
            }
            else if (netDataType.Equals("decimal", StringComparison.CurrentCultureIgnoreCase))
            {
                paramType = "n";
            }
            else if (netDataType.Equals("single", StringComparison.CurrentCultureIgnoreCase))
            {
                paramType = "n";
            }
            sb.Append(paramType);

            // Enum descriptions are looked up per column in the application database by connection
            // Guid, catalog, schema, table and column.
            List<EnumDescriptionDOType> enumDescDOList = GlobalData.DbManager.GetEnumDescriptionsForColumn(_owner.GetConnectionGuid(),
                column.CatalogName, column.SchemaName, column.TableName, column.ColumnName, true);
            if (enumDescDOList != null && enumDescDOList.Count > 0)
            {
                sb.Append(",1,1");
                foreach (EnumDescriptionDOType enumDescDO in enumDescDOList)
                {
                    sb.Append("," + enumDescDO.Description + "|" + enumDescDO.Value);
                }
            }
            sb.Append(">>");
            return sb.ToString();
        }

        /// <summary>
        /// Wraps each set column in the given owner's prefix and suffix and joins them with ", ".
        /// For example, with prefix "[" and suffix "]", columns id and name give "[id], [name]". An
        /// empty array gives an empty string.
        /// </summary>
        internal string GetColumnNamesAsString(PlugInInterface owner, ColumnSetColumnNameDOType[] selectedColumns)
        {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (ColumnSetColumnNameDOType column in selectedColumns)
            {
                if (stringBuilder.Length > 0)
                {
                    stringBuilder.Append(", ");
                }
                stringBuilder.Append(owner.GetColumnNamePrefix() + column.ColumnName + owner.GetColumnNameSuffix());
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Works the same as the array overload, but for table columns.
        /// </summary>
        internal string GetColumnNamesAsString(PlugInInterface owner, List<ListOfColumnsDOType> selectedColumns)
        {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (ListOfColumnsDOType column in selectedColumns)
            {
                if (stringBuilder.Length > 0)
                {
                    stringBuilder.Append(", ");
                }
                stringBuilder.Append(owner.GetColumnNamePrefix() + column.ColumnName + owner.GetColumnNameSuffix());
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Opens the column-set manager for the current names, passing null for any that are not
        /// chosen. The combo is reloaded after the dialog closes, so sets added or removed there
        /// show up.
        /// </summary>
        internal void ManageColumnSets()
        {
            ManageColumnSetsDLG mcsDLG = new ManageColumnSetsDLG(_currentCatalogName, _currentSchemaName,
                _currentTable == null ? null : _currentTable.TableName,
                _currentColumnSet == null ? null : _currentColumnSet.Name);
            mcsDLG.ShowDialog();
            RefreshColumnSetsCombo();
        }

        /// <summary>
        /// Opens the enum description manager for this connection and the current catalog, schema
        /// and table. Nothing here reloads anything afterwards.
        /// </summary>
        internal void ManageEnums()
        {
            var mEnumsDLG = new ManageEnumsDLG(_owner.GetConnectionGuid(), _currentCatalogName, _currentSchemaName,
                _currentTable == null ? null : _currentTable.TableName);
            mEnumsDLG.ShowDialog();
        }

        /// <summary>
        /// Opens the saved-query manager for this connection, catalog and schema, then reloads the
        /// queries combo so that edits made there appear.
        /// </summary>
        internal void ManageQueries()
        {
            var mqDLG = new ManageQueriesDLG(_owner.GetConnectionGuid(), _currentCatalogName, _currentSchemaName);
            mqDLG.ShowDialog();
            RefreshQueriesCombo();
        }

        /// <summary>
        /// Copies the saved query into a QueryData and runs it through ExecuteQuery(QueryData), the
        /// same path that editor SQL takes. Without a selection it only shows a status message.
        /// </summary>
        internal void ExecuteQuery()
        {
            if (_currentQuery == null)
            {
                _parentWindow.ShowStatusMessage("Please select a query first!");
                return;
            }
            QueryData qd = new QueryData();
            qd.ConnectionGuid = _currentQuery.ConnectionGuid;
            qd.QueryGuid = _currentQuery.QueryGuid;
            qd.Title = _currentQuery.Title;
            qd.Description = _currentQuery.Description;
            qd.SqlStatement = _currentQuery.SQLCmd;
            qd.Catalog = _currentQuery.CatalogName;
            qd.Schema = _currentQuery.SchemaName;
            ExecuteQuery(qd);
        }

        /// <summary>
        /// Query creation uses the cached catalog and schema. The combo is reloaded so the new
        /// query can be picked.
        /// </summary>
        internal void CreateQuery()
        {
            DbxFrameworkImpl.Instace.CreateQuery(_currentCatalogName, _currentSchemaName);
            RefreshQueriesCombo();
        }

        internal void EditQuery()
        {
            if (_currentQuery == null)
            {
                return;
            }
            DbxFrameworkImpl.Instace.EditQuery(_currentQuery);
            RefreshQueriesCombo();
        }

        /// <summary>
        /// The confirmation defaults to No. The query is deleted from the application database by
        /// its Guid, and the combo is reloaded.
        /// </summary>
        internal void DeleteQuery()
        {
            if (_currentQuery == null)
            {
                return;
            }
            if (MessageBox.Show("Are you sure you want to delete Query titled:\n\r" + _currentQuery.Title,
                "Confirm", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
            {
                return;
            }
            GlobalData.DbManager.DeleteQuery(_currentQuery.QueryGuid);
            RefreshQueriesCombo();
        }

        /// <summary>
        /// Builds a select from the filter's table and WHERE clause. With a column set, only those
        /// columns are selected, plus any primary-key column the set lacks, compared without regard
        /// to case. For example, a set {Name, City} on a table with key Id selects "Name, City,
        /// Id". A table without primary keys turns off adding, editing and deleting rows.
        /// </summary>
        internal void ExecuteFilter(FilterDOType filterDO)
        {
            var fqtn = _owner.GetFullyQualifiedTableName(filterDO.CatalogName, filterDO.SchemaName, filterDO.TableName);
            ColumnSetColumnNameDOType[] columnSetColumnNameDOs = null;
            if (!String.IsNullOrEmpty(filterDO.ColumnSetGuid))
            {
                columnSetColumnNameDOs = GlobalData.DbManager.GetColumnSetColumnNamesByColumnSetGuid(filterDO.ColumnSetGuid);
            }
            string selWhereSQL = String.Empty;
            string sql = "SELECT * FROM " + fqtn + " WHERE " + filterDO.WhereClause;
            bool hasPrimaryKeys = true;
            bool canEdit = true;
            bool canDelete = true;
            if (columnSetColumnNameDOs != null)
            {
                // The {0} slot is filled by String.Format below once the column list is complete.
                selWhereSQL = "SELECT {0}  FROM " + fqtn + " WHERE " + filterDO.WhereClause;
                var selectedColumnsSB = new StringBuilder();
                foreach (ColumnSetColumnNameDOType csColumnNameDO in columnSetColumnNameDOs)
                {
                    if (selectedColumnsSB.Length > 0)
                    {
                        selectedColumnsSB.Append(", ");
                    }
                    selectedColumnsSB.Append(csColumnNameDO.ColumnName);
                }

                var primaryKeys = _owner.GetPrimaryKeys(filterDO.CatalogName, filterDO.SchemaName, filterDO.TableName);
                if (primaryKeys == null)
                {
                    hasPrimaryKeys = false;
                    canEdit = false;
                    canDelete = false;
                }
                else
                {
                    foreach (IndexField pkIndexField in primaryKeys.GetIndexFields())
                    {
                        var found = false;
                        var pkColumnName = pkIndexField.ColumnName;
                        foreach (ColumnSetColumnNameDOType csColumnNameDO in columnSetColumnNameDOs)
                        {
                            if (pkColumnName.Equals(csColumnNameDO.ColumnName, StringComparison.CurrentCultureIgnoreCase))
                            {
                                found = true;
                                break;
                            }
                        }
                        if (!found) // This is a PK column that's not in the column set, add it to the SQL statement
                        {
                            selectedColumnsSB.Append(", " + pkColumnName);
                        }
                    }
                }
                selWhereSQL = String.Format(selWhereSQL, selectedColumnsSB.ToString());
            }
            else
            {
                selWhereSQL = sql;
            }

            QueryData queryData = new QueryData();
            queryData.SqlStatement = selWhereSQL;
            // Parameter names are extracted before the owner runs the statement. QueryParameters
            // is cleared after the run.
            queryData.ExtractQueryParameterNames();
            SolvofenDataTable sampleDataTable = _owner.ExecuteQuery(queryData);
            queryData.QueryParameters = null;
            if (sampleDataTable != null)
            {
                sampleDataTable.PrimaryCatalog = filterDO.CatalogName;
                sampleDataTable.PrimarySchema = filterDO.SchemaName;
                sampleDataTable.PrimaryTableName = filterDO.TableName;
                sampleDataTable.CanAddRows = hasPrimaryKeys;
                sampleDataTable.CanEditRows = canEdit;
                sampleDataTable.CanDeleteRows = canDelete;

                SortDataTableColumnNames(sampleDataTable);

                // The duration comes from the QueryData timestamps, and a negative difference is
                // shown as 0 ms.
                var totalTime = (queryData.EndTime - queryData.StartTime).TotalMilliseconds;
                var milliseconds = Convert.ToInt64(Math.Round(totalTime));
                if (milliseconds < 0)
                {
                    milliseconds = 0;
                }
                ((DataTable)sampleDataTable).TableName = fqtn;
                GetActiveResultsGrid().ItemsSource = ((DataTable)sampleDataTable).DefaultView;
                GetActiveResultsTab().SetSQLExecutedStatus(sampleDataTable.SQL);
                GetActiveResultsTab().SetSQLExecutionStatsStatus(((DataTable)sampleDataTable).Rows.Count, milliseconds);
            }
            else
            {
                GetActiveResultsGrid().ItemsSource = null;
            }
            GetActiveResultsGrid().Items.Refresh();
        }

        internal void ManageFilters()
        {
            ManageFiltersDLG mfDLG = new ManageFiltersDLG(_owner.GetConnectionGuid(), _currentCatalogName, _currentSchemaName,
                _currentTable == null ? null : _currentTable.TableName);
            mfDLG.ShowDialog();
        }

        /// <summary>
        /// Runs the relation once for each source row and merges every non-null result into the
        /// first one with DataTable.Merge. The result is shown in a new results tab and also
        /// returned. For example, with three source rows where one fails SrcWhereClause, two
        /// queries run and their rows end up in one table. If every row is skipped, the return
        /// value is null.
        /// </summary>
        internal SolvofenDataTable ExecuteRelation(TableRelationDOType tableRelationDO, List<DataRow> srcDataRows)
        {
            SolvofenDataTable dataTable = null;

            DateTime start = DateTime.Now;
            foreach (DataRow dr in srcDataRows)
            {
                SolvofenDataTable solvofen = ExecuteRelation(tableRelationDO, dr);
                if (solvofen != null)
                {
                    if (dataTable == null)
                    {
                        dataTable = solvofen;
                    }
                    else
                    {
                        ((DataTable)dataTable).Merge((DataTable)solvofen);
                    }
                }
            }

            var totalTime = (DateTime.Now - start).TotalMilliseconds;
            var milliseconds = Convert.ToInt64(Math.Round(totalTime));
            if (milliseconds < 0)
            {
                milliseconds = 0;
            }

            // A new tab is opened so the grid holding the source rows stays visible in its own
            // tab.
            AddNewResultsTab();
            if (dataTable != null)
            {
                dataTable.PrimaryCatalog = tableRelationDO.TarCatalogName;
                dataTable.PrimarySchema = tableRelationDO.TarSchemaName;
                dataTable.PrimaryTableName = tableRelationDO.TarTableName;

                SortDataTableColumnNames(dataTable);

                ((DataTable)dataTable).TableName = _owner.GetFullyQualifiedTableName(tableRelationDO.TarCatalogName,
                    tableRelationDO.TarSchemaName, tableRelationDO.TarTableName);
                GetActiveResultsGrid().ItemsSource = ((DataTable)dataTable).DefaultView;
            }
            else
            {
                GetActiveResultsGrid().ItemsSource = null;
            }
            GetActiveResultsTab().SetSQLExecutedStatus(tableRelationDO.Title);
            GetActiveResultsTab().SetSQLExecutionStatsStatus(dataTable == null ? 0 : ((DataTable)dataTable).Rows.Count, milliseconds);
            GetActiveResultsGrid().Items.Refresh();

            return dataTable;
        }

        internal void ManageRelations()
        {
            ManageRelationsDLG mrDLG = new ManageRelationsDLG(_owner.GetConnectionGuid(), _currentCatalogName, _currentSchemaName,
                _currentTable == null ? null : _currentTable.TableName);
            mrDLG.ShowDialog();
        }

        /// <summary>
        /// Builds "Select a,b from ..." from the set's own catalog, schema and table rather than
        /// the cached ones, with each column wrapped in the owner's prefix and suffix. The
        /// statement is run through ExecuteSQL.
        /// </summary>
        internal void ExecuteColumnSet()
        {
            if (_currentColumnSet == null)
            {
                return;
            }
            ColumnSetColumnNameDOType[] selectedColumns = GlobalData.DbManager.GetColumnSetColumnNamesByColumnSetGuid(_currentColumnSet.ColumnSetGuid);
            var fqtn = _owner.GetFullyQualifiedTableName(_currentColumnSet.Catalog, _currentColumnSet.Schema, _currentColumnSet.TableName);
            string sql = "Select ";
            bool first = true;
            foreach (ColumnSetColumnNameDOType csColumnDO in selectedColumns)
            {
                if (!first)
                {
                    sql += ",";
                }
                else
                {
                    first = false;
                }
                sql += _owner.GetColumnNamePrefix() + csColumnDO.ColumnName + _owner.GetColumnNameSuffix();
            }
            sql += " from " + fqtn;
            ExecuteSQL(sql);
        }

        /// <summary>
        /// Chooses the SQL in this order: the argument, then the editor selection, then the first
        /// non-blank editor line. The text is split on ';' and each non-blank piece runs through
        /// ExecuteQuery. The first piece goes to the current results tab, and each later piece
        /// opens a new tab.
        /// </summary>
        internal void ExecuteSQL(string sqlText = null)
        {
            string sql = null;
            if (String.IsNullOrEmpty(sqlText))
            {
                if (tbQuery.SelectedText == null || tbQuery.SelectedText.Trim().Length == 0)
                {
                    if (tbQuery.LineCount == 0)
                    {
                        return;
                    }
                    // Without a selection only the first non-blank line runs, not the whole
                    // editor. For example, text made of an empty line, "  select * from t" and
                    // "select 2" runs just "select * from t".
                    for (int i = 0; i < tbQuery.LineCount; i++)
                    {
                        sql = tbQuery.GetLineText(i).Trim();
                        if (!String.IsNullOrEmpty(sql))
                        {
                            break;
                        }
                    }
                    if (String.IsNullOrEmpty(sql))
                    {
                        return;
                    }
                }
                else
                {
                    sql = tbQuery.SelectedText;
                }
            }
            else
            {
                sql = sqlText;
            }
            // For example, "select 1; select 2;" splits into "select 1", " select 2" and an empty
            // piece. Two statements run, and the second goes to a new tab.
            var stmts = sql.Split(";".ToCharArray());

            bool first = true;
            foreach (string stmt in stmts)
            {
                if (!String.IsNullOrWhiteSpace(stmt))
                {
                    if (!first)
                    {
                        AddNewResultsTab();
                    }
                    QueryData qd = new QueryData();
                    qd.SqlStatement = stmt.Trim();
                    ExecuteQuery(qd);
                    if (first)
                    {
                        first = false;
                    }
                }
            }
        }

        /// <summary>
        /// Runs one statement. Text starting with "where " is completed against the current table.
        /// Otherwise the code tries to work out the single table a SELECT reads, so the result can
        /// be tied to it. Catalog and schema are dropped for sources that lack them before the
        /// result is tagged.
        /// </summary>
        internal void ExecuteQuery(QueryData qd)
        {
            string sql = qd.SqlStatement;
            var catalogName = String.Empty;
            var schemaName = String.Empty;
            var tableName = String.Empty;
            if (sql.StartsWith("where ", StringComparison.CurrentCultureIgnoreCase))
            {
                if (_currentTable == null)
                {
                    ShowMessage.ShowError("A table must be selected before you can use a SQL query starting with the WHERE clause.");
                    return;
                }
                var fqtn = _owner.GetFullyQualifiedTableName(_currentCatalogName, _currentSchemaName, _currentTable.TableName);
                // For example, "where id = 5" with table orders selected becomes "Select * From "
                // plus the name from GetFullyQualifiedTableName plus " where id = 5".
                sql = "Select * From " + fqtn + " " + sql;
                qd.SqlStatement = sql;
            }
            else
            {
                string[] tableNameSegments = ExtractTableNameFromSQL(sql);
                if (tableNameSegments != null)
                {
                    catalogName = tableNameSegments[0];
                    schemaName = tableNameSegments[1];
                    tableName = tableNameSegments[2];
                }
            }
            if (!_owner.HasCapability(DataSourceCapability.SupportsCatalogs))
            {
                catalogName = null;
            }
            if (!_owner.HasCapability(DataSourceCapability.SupportsSchemas))
            {
                schemaName = null;
            }

            qd.ExtractQueryParameterNames();
            // Errors from parameter extraction are shown and stop the run. An error message set by
            // execution ends the method without changing the grid or the status lines.
            if (qd.ErrorMessage != String.Empty)
            {
                ShowMessage.ShowError(qd.ErrorMessage);
                return;
            }
            _parentWindow.ShowStatusMessage("Executing SQL, Please wait...");
            // The tab's tooltip shows the statement text from RealSqlStatement.
            GetActiveResultsTab().ToolTip = qd.RealSqlStatement;
            SolvofenDataTable solvofenDataTable = _owner.ExecuteQuery(qd);
            if (!String.IsNullOrEmpty(qd.ErrorMessage))
            {
                return;
            }
            var totalTime = Math.Round((qd.EndTime - qd.StartTime).TotalMilliseconds);
            var milliseconds = Convert.ToInt64(totalTime);
            if (milliseconds < 0)
            {
                milliseconds = 0;
            }

            // A result with columns is bound to the grid. Without columns, the grid is cleared
            // when the owner recorded an executed statement, and its RecordsImpacted count is
            // shown instead.
            if (solvofenDataTable != null && ((DataTable)solvofenDataTable).Columns.Count > 0)
            {
                solvofenDataTable.PrimaryCatalog = catalogName;
                solvofenDataTable.PrimarySchema = schemaName;
                solvofenDataTable.PrimaryTableName = tableName;
                GetActiveResultsTab().ClearTableContext(catalogName, schemaName, tableName);
                GetActiveResultsGrid().ItemsSource = ((DataTable)solvofenDataTable).DefaultView;
                GetActiveResultsTab().SetSQLExecutedStatus(qd.RealSqlStatement);
                GetActiveResultsTab().SetSQLExecutionStatsStatus(((DataTable)solvofenDataTable).Rows.Count, milliseconds);

                // Sorting happens after binding. It reorders the columns of the already bound
                // DataTable.
                SortDataTableColumnNames(solvofenDataTable);
            }
            else if (qd.SQLStatementExecuted != null)
            {
                GetActiveResultsGrid().ItemsSource = null;
                GetActiveResultsTab().SetSQLExecutedStatus(qd.RealSqlStatement);
                GetActiveResultsTab().SetSQLExecutionStatsStatus(qd.SQLStatementExecuted.RecordsImpacted, milliseconds);
            }
            GetActiveResultsGrid().Items.Refresh();
        }

        /// <summary>
        /// Does nothing unless the AutoSortResultGridColumns user setting exists and parses as
        /// true. Boolean.Parse throws on any other text. The first call records the original column
        /// order in OriginalColumnNames. Later calls sort a copy of that record, so the saved order
        /// is kept for ResetDataTableColumnSort.
        /// </summary>
        internal void SortDataTableColumnNames(SolvofenDataTable dataTable, bool checkUserPreference = true)
        {
            if (checkUserPreference)
            {
                var usls = GlobalData.LocalSysDbManager.GetUserSettings((int)SettingID.AutoSortResultGridColumns, null, null);
                if (usls != null && usls.Length > 0)
                {
                    string value = usls[0].Value;
                    var on = Boolean.Parse(value);
                    if (!on)
                    {
                        return;             // The settings option is off so don't sort
                    }
                }
                else
                {
                    return;                 // If there are no rows the UserSettings table, do not sort by default
                }
            }

            string[] columnNames = new string[((DataTable)dataTable).Columns.Count];

            var i = 0;
            if (dataTable.OriginalColumnNames == null)
            {
                dataTable.OriginalColumnNames = new string[((DataTable)dataTable).Columns.Count];
                foreach (DataColumn dc in ((DataTable)dataTable).Columns)
                {
                    columnNames[i] = dc.ColumnName;
                    dataTable.OriginalColumnNames[i++] = dc.ColumnName;
                }
            }
            else
            {
                dataTable.OriginalColumnNames.CopyTo(columnNames, 0);
            }

            // Array.Sort uses the default culture-aware string comparison. For example, columns
            // Zip, Id, Name become Id, Name, Zip, while OriginalColumnNames keeps Zip, Id, Name.
            Array.Sort(columnNames);

            i = 0;
            foreach (string colName in columnNames)
            {
                var c = ((DataTable)dataTable).Columns[colName];
                // Each SetOrdinal moves one column into place. Working in sorted order leaves the
                // columns in exactly the sorted sequence.
                c.SetOrdinal(i++);
            }
        }

        /// <summary>
        /// Puts the columns back in the order that SortDataTableColumnNames recorded. It needs
        /// OriginalColumnNames to have been filled by an earlier sort.
        /// </summary>
        internal void ResetDataTableColumnSort(SolvofenDataTable dataTable)
        {
            int i = 0;

            foreach (String columnName in dataTable.OriginalColumnNames)
            {
                DataColumn c = ((DataTable)dataTable).Columns[columnName];
                c.SetOrdinal(i++);
            }
        }

        /// <summary>
        /// Uses a WinForms open dialog whose FileOk handler reads the file before the dialog
        /// closes. CheckFileExists makes the dialog reject names of files that do not exist.
        /// </summary>
        internal void OpenQueryFile()
        {
            System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            openFileDialog1.FileOk += new System.ComponentModel.CancelEventHandler(this.OpenFileDialog1_FileOk);
            openFileDialog1.CheckFileExists = true;
            openFileDialog1.Filter = "Query files(*.sql)|*.sql|All files(*.*)|*.*";
            openFileDialog1.ShowDialog();
        }

        /// <summary>
        /// The save is done in FileOk, inside the dialog. CheckPathExists makes the dialog reject
        /// folders that do not exist.
        /// </summary>
        internal void SaveToQueryFile()
        {
            System.Windows.Forms.SaveFileDialog saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog1.FileOk += new System.ComponentModel.CancelEventHandler(this.SaveFileDialog1_FileOk);
            saveFileDialog1.CheckPathExists = true;
            saveFileDialog1.Filter = "Query files(*.sql)|*.sql|All files(*.*)|*.*";
            saveFileDialog1.ShowDialog();
        }

        internal void DoCut()
        {
            tbQuery.Cut();
        }

        internal void DoCopy()
        {
            tbQuery.Copy();
        }

        internal void DoPaste()
        {
            tbQuery.Paste();
        }

        internal void DoUndo()
        {
            tbQuery.Undo();
        }

        internal void DoRedo()
        {
            tbQuery.Redo();
        }

        /// <summary>
        /// Only the size of the chosen font is applied to the editor. The family and style picked
        /// in the dialog are not used.
        /// </summary>
        internal void DoChangeFont()
        {
            var fontDialog = new System.Windows.Forms.FontDialog();
            if (fontDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            tbQuery.FontSize = fontDialog.Font.Size;
        }

        internal void DoClear()
        {
            tbQuery.Clear();
        }

        /// <summary>
        /// Setting Text resets the caret, so the index is saved first and moved past the inserted
        /// name. For example, caret 7 and name "orders" leave the caret at 13. The name is inserted
        /// bare, without the owner's prefix and suffix.
        /// </summary>
        internal void DoInsertTableName()
        {
            if (cmbTables.SelectedItem != null)
            {
                var listOfTablesDO = (ListOfTablesDOType)cmbTables.SelectedItem;
                var currentIndex = tbQuery.CaretIndex;
                tbQuery.Text = tbQuery.Text.Insert(tbQuery.CaretIndex, listOfTablesDO.TableName);
                tbQuery.CaretIndex = currentIndex + listOfTablesDO.TableName.Length;
            }
        }

        /// <summary>
        /// Inserts the selected data type's TypeName at the caret and moves the caret past it, the
        /// same way DoInsertTableName does.
        /// </summary>
        internal void DoInsertDataType()
        {
            if (cmbDataTypes.SelectedItem != null)
            {
                var dataTypeDO = (DataTypeDOType)cmbDataTypes.SelectedItem;
                var currentIndex = tbQuery.CaretIndex;
                tbQuery.Text = tbQuery.Text.Insert(tbQuery.CaretIndex, dataTypeDO.TypeName);
                tbQuery.CaretIndex = currentIndex + dataTypeDO.TypeName.Length;
            }
        }

        /// <summary>
        /// Copies the table's columns into a new list for the picker dialog. Confirmed choices are
        /// joined with ", " and inserted at the caret. A cancelled dialog changes nothing.
        /// </summary>
        internal void SelectColumns()
        {
            if (cmbTables.SelectedItem != null)
            {
                var listOfTablesDO = (ListOfTablesDOType)cmbTables.SelectedItem;
                var listOfColumnDOTemp = _owner.GetTableColumnsEx(listOfTablesDO.CatalogName, listOfTablesDO.SchemaName, listOfTablesDO.TableName);
                var listOffColumnDOs = new List<ListOfColumnsDOType>();
                listOffColumnDOs.AddRange(listOfColumnDOTemp);
                ColumnSelectorDLG columnSelectorDLG = new ColumnSelectorDLG(listOffColumnDOs, new List<ListOfColumnsDOType>());
                var response = columnSelectorDLG.ShowDialog();
                if (response == null || !(bool)response)
                {
                    return;
                }
                StringBuilder sb = new StringBuilder();
                foreach (ListOfColumnsDOType column in columnSelectorDLG.SelectedColumns)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(", ");
                    }
                    sb.Append(column.ColumnName);
                }
                var currentIndex = tbQuery.CaretIndex;
                tbQuery.Text = tbQuery.Text.Insert(tbQuery.CaretIndex, sb.ToString());
                tbQuery.CaretIndex = currentIndex + sb.Length;
            }
        }

        /// <summary>
        /// Checks the drop-column and truncate capabilities before the table check, so an
        /// unsupported choice reports that even when no table is selected. The template is filled
        /// with every column of the table. For example, an insert template gets all column names
        /// and one &lt;&lt;$...&gt;&gt; placeholder per column.
        /// </summary>
        internal void GenerateSQL()
        {
            if (cmbGenerateDefaultSQLStmts.SelectedValue == null)
            {
                return;
            }

            if (!_owner.HasCapability(DataSourceCapability.DeleteColumn) && cbiGenerateDefaultSQLForDropColumn.IsSelected)
            {
                ShowMessage.ShowError(String.Format("{0} does not support deleting existing columns", _owner.GetName()));
                return;
            }

            if (!_owner.HasCapability(DataSourceCapability.SupportsTruncateTable) && cbiGenerateDefaultSQLForTruncateTable.IsSelected)
            {
                ShowMessage.ShowError(String.Format("{0} does not support truncating a table", _owner.GetName()));
                return;
            }

            if (_currentTable == null)
            {
                ShowMessage.ShowError("Please select a table first!");
                return;
            }
            string sqlTemplate = String.Empty;
            // The choice is matched by the combo item's displayed text in lower case, so the item
            // text must spell these cases exactly.
            string buttonText = ((ComboBoxItem)cmbGenerateDefaultSQLStmts.SelectedValue).Content.ToString().ToLower();
            switch (buttonText)
            {
                case "select":
                    sqlTemplate = _owner.GetSQLPrototype(SQLType.SELECT, _currentCatalogName, _currentSchemaName, _currentTable.TableName);
                    break;
                case "insert":
                    sqlTemplate = _owner.GetSQLPrototype(SQLType.INSERT, _currentCatalogName, _currentSchemaName, _currentTable.TableName);
                    break;
                case "update":
                    sqlTemplate = _owner.GetSQLPrototype(SQLType.UPDATE, _currentCatalogName, _currentSchemaName, _currentTable.TableName);
                    break;
                case "delete":
                    sqlTemplate = _owner.GetSQLPrototype(SQLType.DELETE, _currentCatalogName, _currentSchemaName, _currentTable.TableName);
                    break;
                case "create table":
                    sqlTemplate = _owner.GetSQLPrototype(SQLType.CREATE_TABLE, _currentCatalogName, _currentSchemaName, _currentTable.TableName);
                    break;
                case "drop table":
                    sqlTemplate = _owner.GetSQLPrototype(SQLType.DROP_TABLE, _currentCatalogName, _currentSchemaName, _currentTable.TableName);
                    break;
                case "truncate table":
                    sqlTemplate = _owner.GetSQLPrototype(SQLType.TRUNCATE_TABLE, _currentCatalogName, _currentSchemaName, _currentTable.TableName);
                    break;
                case "add column":
                    sqlTemplate = _owner.GetSQLPrototype(SQLType.ADD_COLUMN, _currentCatalogName, _currentSchemaName, _currentTable.TableName);
                    break;
                case "drop column":
                    sqlTemplate = _owner.GetSQLPrototype(SQLType.DROP_COLUMN, _currentCatalogName, _currentSchemaName, _currentTable.TableName);
                    break;
                case "add index":
                    sqlTemplate = _owner.GetSQLPrototype(SQLType.ADD_INDEX, _currentCatalogName, _currentSchemaName, _currentTable.TableName);
                    break;
                case "add unique index":
                    sqlTemplate = _owner.GetSQLPrototype(SQLType.ADD_UNIQUE_INDEX, _currentCatalogName, _currentSchemaName, _currentTable.TableName);
                    break;
                case "drop index":
                    sqlTemplate = _owner.GetSQLPrototype(SQLType.DROP_INDEX, _currentCatalogName, _currentSchemaName, _currentTable.TableName);
                    break;
                case "add primary key":
                    sqlTemplate = _owner.GetSQLPrototype(SQLType.ADD_PRIMARY_KEY, _currentCatalogName, _currentSchemaName, _currentTable.TableName);
                    break;
                case "drop primary key":
                    sqlTemplate = _owner.GetSQLPrototype(SQLType.DROP_PRIMARY_KEY, _currentCatalogName, _currentSchemaName, _currentTable.TableName);
                    break;
            }
            // The table-name slot is replaced first, then the column list, then the value
            // placeholders, then the name = value pairs.
            var fqtn = _owner.GetFullyQualifiedTableName(_currentCatalogName, _currentSchemaName, _currentTable.TableName);
            sqlTemplate = sqlTemplate.Replace(Solvofen.Shared.NonUIConstants.AUTOTEXT_TABLE_NAME, fqtn);
            List<ListOfColumnsDOType> allColumns = _owner.GetTableColumnsEx(_currentCatalogName, _currentSchemaName, _currentTable.TableName);
            string columnNamesWithFormatting = GetColumnNamesAsString(_owner, allColumns);
            sqlTemplate = sqlTemplate.Replace(Solvofen.Shared.NonUIConstants.AUTOTEXT_COLUMN_NAMES, columnNamesWithFormatting);
            sqlTemplate = sqlTemplate.Replace(Solvofen.Shared.NonUIConstants.AUTOTEXT_PARAMETER_VALUES, GenerateParameters(allColumns, null));
            sqlTemplate = sqlTemplate.Replace(Solvofen.Shared.NonUIConstants.AUTOTEXT_LIST_COLUMN_NAME_EQUALTO_VALUE, GenerateColumnNameEqualToValue(allColumns));

            tbQuery.Text = sqlTemplate + Environment.NewLine + tbQuery.Text;
            tbQuery.CaretIndex = sqlTemplate.Length;
            tbQuery.ScrollToHome();
            tbQuery.Select(0, sqlTemplate.Length);
            tbQuery.Focus();
        }

        /// <summary>
        /// Uses the combo item's own catalog and schema rather than the cached ones, and puts the
        /// statement at the top of the editor without running it.
        /// </summary>
        internal void GenerateSelectSQL()
        {
            if (cmbTables.SelectedItem == null)
            {
                return;
            }

            ListOfTablesDOType entry = (ListOfTablesDOType)cmbTables.SelectedItem;
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT * FROM " + _owner.GetFullyQualifiedTableName(entry.CatalogName, entry.SchemaName, entry.TableName));
            tbQuery.Text = sb.ToString() + Environment.NewLine + tbQuery.Text;
        }

        /// <summary>
        /// Views are queried with a plain SELECT * through ExecuteSQL, which shows the rows in the
        /// current results tab.
        /// </summary>
        internal void ExecuteView()
        {
            if (_currentView == null || string.IsNullOrWhiteSpace(_currentView.ViewName))
            {
                return;
            }

            var fqtn = _owner.GetFullyQualifiedTableName(_currentCatalogName, _currentSchemaName, _currentView.ViewName);
            string sql = "SELECT * FROM " + fqtn;

            ExecuteSQL(sql);
        }

        /// <summary>
        /// If the TabItemControlTemplate resource cannot be found, the tab keeps its default
        /// template. The Button.Click handler catches clicks bubbling out of the tab, and
        /// btnCloseTabItem_Click filters them by button name. The new tab is selected before its
        /// content is set.
        /// </summary>
        internal void AddNewResultsTab()
        {
            var ti = new TabItem();
            try
            {
                ti.Template = (ControlTemplate)FindResource("TabItemControlTemplate");
            }
            catch (Exception)
            {
            }
            ti.Header = GenerateResultsTabHeader();
            ti.AddHandler(Button.ClickEvent, new RoutedEventHandler(btnCloseTabItem_Click));
            ResultsTabControl.Items.Add(ti);
            ResultsTabControl.SelectedItem = ti;
            // Each results tab gets its own results control bound to this control's owner.
            var resultsTabUC = new ResultsTabItemUserControl(_owner);
            ti.Content = resultsTabUC;
        }

        /// <summary>
        /// Clicks from every button inside the tab bubble here. Only the one named
        /// "btnCloseTabItem" closes the tab.
        /// </summary>
        private void btnCloseTabItem_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is TabItem))
            {
                return;
            }

            if (!(e.OriginalSource is Button))
            {
                return;
            }
            var button = e.OriginalSource as Button;
            if (button.Name != "btnCloseTabItem")
            {
                return;
            }
            var tabItem = sender as TabItem;
            RemoveResultsTab(tabItem);
            e.Handled = true;
        }

        /// <summary>
        /// Keeps at least one results tab. After the removal, the tab that followed moves into the
        /// old index and is selected. Removing the last tab selects the first. For example, with
        /// three tabs, removing index 2 leaves two tabs and selects index 0, while removing index 1
        /// selects the former third tab at index 1.
        /// </summary>
        internal void RemoveCurrentResultsTab()
        {
            if (ResultsTabControl.Items.Count == 1)
            {
                return;
            }
            var currentIndex = ResultsTabControl.SelectedIndex;
            ResultsTabControl.Items.Remove(ResultsTabControl.SelectedItem);
            if (currentIndex == ResultsTabControl.Items.Count)
            {
                if (ResultsTabControl.Items.Count > 0)
                {
                    ResultsTabControl.SelectedIndex = 0;
                }
            }
            else
            {
                ResultsTabControl.SelectedIndex = currentIndex;
            }
        }

        /// <summary>
        /// Removes the given tab, which need not be the selected one, and always keeps at least one
        /// tab. Otherwise it re-applies the index that was selected before the removal.
        /// </summary>
        internal void RemoveResultsTab(TabItem tabItem)
        {
            if (ResultsTabControl.Items.Count == 1)
            {
                return;
            }
            var currentIndex = ResultsTabControl.SelectedIndex;
            ResultsTabControl.Items.Remove(tabItem);
            if (ResultsTabControl.SelectedIndex == ResultsTabControl.Items.Count)
            {
                if (ResultsTabControl.Items.Count > 0)
                {
                    ResultsTabControl.SelectedIndex = 0;
                }
            }
            else
            {
                ResultsTabControl.SelectedIndex = currentIndex;
            }
        }

        /// <summary>
        /// Saves the current cursor before showing the wait cursor. Calling this twice without
        /// PostProcessUseCase in between would save the wait cursor itself.
        /// </summary>
        internal void PreProcessUseCase()
        {
            _currentCursor = Cursor;
            Cursor = Cursors.Wait;
            _parentWindow.ShowStatusMessage("Operation in progress. Please wait...");
        }

        /// <summary>
        /// Clears the status text and restores the cursor saved by PreProcessUseCase.
        /// </summary>
        internal void PostProcessUseCase()
        {
            _parentWindow.ShowStatusMessage(String.Empty);
            Cursor = _currentCursor;
        }
        #endregion

        /// <summary>
        /// With no name, the dialog gets a new definition with no columns for the current catalog
        /// and schema. With a name, the owner loads the existing definition.
        /// </summary>
        internal void CreateOrEditTable(string tableName = null)
        {
            TableDefinitionType tableDefinition = null;
            if (String.IsNullOrEmpty(tableName))
            {
                tableDefinition = new TableDefinitionType(_currentCatalogName, _currentSchemaName, tableName, new List<ColumnDefinitionType>());
            }
            else
            {
                tableDefinition = _owner.GetTableDefinition(_currentCatalogName, _currentSchemaName, tableName);
            }
            var createOrEditTableDLG = new CreateOrEditTableDLG(tableDefinition);
            createOrEditTableDLG.ShowDialog();
        }

        /// <summary>
        /// Defaults to Create mode with no view. The edit, drop and rename callers pass the current
        /// view and their mode.
        /// </summary>
        internal void CreateOrEditView(ViewDOType viewDO = null, ViewModeEnumType viewModeEnum = ViewModeEnumType.Create)
        {
            var createOrEditViewDLG = new CreateOrEditViewDLG(viewDO, viewModeEnum);
            createOrEditViewDLG.ShowDialog();
        }

        #region Public Methods - Data Refresh
        /// <summary>
        /// Remembers the selection, loads the names sorted, and reselects the old item if it is
        /// still listed, then copies the combo's selection into the cache. Reselecting can raise
        /// cmbCatalogs_SelectionChanged, which then switches the owner and closes the connection
        /// just as a user pick does. On sources without catalogs it only nulls the cache.
        /// </summary>
        internal void RefreshCatalogsCombo()
        {
            var catalogName = (String)cmbCatalogs.SelectedItem;
            if (!_owner.HasCapability(DataSourceCapability.SupportsCatalogs))
            {
                _currentCatalogName = null;
                return;
            }
            var catalogs = _owner.GetCatalogNames();
            if (catalogs != null)
            {
                Array.Sort(catalogs);
            }
            cmbCatalogs.ItemsSource = catalogs;
            cmbCatalogs.SelectedItem = catalogName;
            cmbCatalogs.Items.Refresh();
            _currentCatalogName = (string)cmbCatalogs.SelectedItem;
        }

        /// <summary>
        /// Returns early on catalog sources while no catalog is cached. Without schema support it
        /// nulls the cache. Schemas are listed for the catalog in the combo, sorted, and the
        /// previous schema is reselected when the new list has it.
        /// </summary>
        internal void RefreshSchemasCombo()
        {
            var catalogName = (String)cmbCatalogs.SelectedItem;
            var schemaName = (String)cmbSchemas.SelectedItem;

            if (_owner.HasCapability(DataSourceCapability.SupportsCatalogs) && String.IsNullOrEmpty(_currentCatalogName))
            {
                return;
            }
            if (!_owner.HasCapability(DataSourceCapability.SupportsSchemas))
            {
                _currentSchemaName = null;
                return;
            }
            var schemas = _owner.GetSchemaNames(catalogName);
            if (schemas != null)
            {
                Array.Sort(schemas);
            }
            cmbSchemas.ItemsSource = schemas;
            cmbSchemas.SelectedItem = schemaName;
            cmbSchemas.Items.Refresh();
            _currentSchemaName = (string)cmbSchemas.SelectedItem;
        }

        /// <summary>
        /// Returns early while a required catalog or schema is empty. Otherwise the tables are
        /// loaded, sorted with a ListOfTablesDOType used as the comparer, and the previous item is
        /// reselected. Because the list holds new objects, the old selection only survives if the
        /// combo treats one of them as equal to it.
        /// </summary>
        internal void RefreshTablesCombo()
        {
            var originalTable = (ListOfTablesDOType)cmbTables.SelectedItem;

            if (_owner.HasCapability(DataSourceCapability.SupportsCatalogs) && String.IsNullOrEmpty(_currentCatalogName))
            {
                return;
            }

            if (_owner.HasCapability(DataSourceCapability.SupportsSchemas) && String.IsNullOrEmpty(_currentSchemaName))
            {
                return;
            }

            var tables = _owner.GetTablesEx(_currentCatalogName, _currentSchemaName, false, false, false);
            var tableEntries = new List<ListOfTablesDOType>();
            if (tables != null)
            {
                Array.Sort(tables, new ListOfTablesDOType());
                tableEntries.AddRange(tables);
            }
            cmbTables.ItemsSource = tableEntries;
            cmbTables.DisplayMemberPath = "TableName";
            cmbTables.SelectedItem = originalTable;
            cmbTables.Items.Refresh();
            // The cache is taken from what the combo actually selected, so it becomes null when
            // the old table is not in the new list.
            _currentTable = (ListOfTablesDOType)cmbTables.SelectedItem;
        }

        /// <summary>
        /// Lists the column sets for the current table, or none when no table is selected, and
        /// keeps the chosen set when it is still listed. The same list instance is bound again each
        /// time. Assigning an unchanged ItemsSource does nothing in WPF, so Items.Refresh is needed
        /// for the combo to show the new contents.
        /// </summary>
        internal void RefreshColumnSetsCombo()
        {
            _currentColumnSet = (ColumnSetDOType)cmbColumnSets.SelectedItem;
            _availableColumnSets.Clear();
            List<ColumnSetDOType> tableColumnSets = new List<ColumnSetDOType>();
            if (_currentTable != null)
            {
                tableColumnSets = GlobalData.DbManager.GetColumnSetsForTable(_owner.GetConnectionGuid(),
                    _currentCatalogName, _currentSchemaName, _currentTable.TableName, true);
            }
            _availableColumnSets.AddRange(tableColumnSets);
            cmbColumnSets.ItemsSource = _availableColumnSets;
            cmbColumnSets.DisplayMemberPath = "Name";
            cmbColumnSets.SelectedItem = _currentColumnSet;
            cmbColumnSets.Items.Refresh();
            _currentColumnSet = (ColumnSetDOType)cmbColumnSets.SelectedItem;
        }

        /// <summary>
        /// Lists the queries saved for this connection, catalog and schema, sorts them with a
        /// QueryDOType comparer, and reselects the current query so the cache follows the combo.
        /// </summary>
        internal void RefreshQueriesCombo()
        {
            List<QueryDOType> queryDOList = GlobalData.DbManager.GetAllQueriesForConnection(_owner.GetConnectionGuid(),
                _currentCatalogName, _currentSchemaName, true);
            queryDOList.Sort(new QueryDOType());
            cmbQueries.ItemsSource = queryDOList;
            cmbQueries.DisplayMemberPath = "Title";
            cmbQueries.SelectedItem = _currentQuery;
            cmbQueries.Items.Refresh();
            _currentQuery = (QueryDOType)cmbQueries.SelectedItem;
        }

        /// <summary>
        /// Loads the owner's data types, sorts them with DataTypeDOComparerType, and shows them by
        /// TypeName.
        /// </summary>
        internal void RefreshDataTypesCombo()
        {
            var comp = new DataTypeDOComparerType();
            var dataTypes = _owner.GetDataTypesEx();
            dataTypes.Sort(comp);
            var sortDescriptionCollection = new System.ComponentModel.SortDescriptionCollection();
            var sd = new System.ComponentModel.SortDescription();
            sd.PropertyName = "TypeName";
            sd.Direction = System.ComponentModel.ListSortDirection.Ascending;
            sortDescriptionCollection.Add(sd);
            cmbDataTypes.ItemsSource = dataTypes;
            cmbDataTypes.DisplayMemberPath = "TypeName";
            cmbDataTypes.Items.Refresh();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Returns null when nothing is selected or the selected tab's content is not a results
        /// control. Those cases throw inside the try and are caught.
        /// </summary>
        internal ResultsTabItemUserControl GetActiveResultsTab()
        {
            try
            {
                var tab = ((ResultsTabItemUserControl)((TabItem)ResultsTabControl.Items[ResultsTabControl.SelectedIndex]).Content);
                return tab;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Has no guard, so it needs a selected tab whose content is a results control. The
        /// constructor's first AddNewResultsTab provides one.
        /// </summary>
        internal DataGrid GetActiveResultsGrid()
        {
            var resultsTab = (ResultsTabItemUserControl)((TabItem)ResultsTabControl.SelectedItem).Content;
            return resultsTab.GetResultsGrid();
        }

        /// <summary>
        /// Reads the static counter and then increments it, so each header number is used once.
        /// </summary>
        private object GenerateResultsTabHeader()
        {
            return "Results: " + _nextResultsTabID++;
        }

        private void ShowMessageOnMainWindowStatusBar(String message)
        {
            _parentWindow.ShowStatusMessage(message);
        }

        /// <summary>
        /// On catalog sources the database is the catalog. Otherwise it is the schema, which is
        /// null when neither level is supported.
        /// </summary>
        private String GetSelectedCatalogOrSchema()
        {
            if (_owner.HasCapability(DataSourceCapability.SupportsCatalogs))
            {
                return _currentCatalogName;
            }
            return _currentSchemaName;
        }
        /// <summary>
        /// Returns an empty string, not null, when no query is selected.
        /// </summary>
        internal string GetSelectedQuery()
        {
            if (_currentQuery != null)
            {
                return _currentQuery.Title;
            }
            return String.Empty;
        }

        /// <summary>
        /// Counts the entries loaded in the tables combo, which is zero until RefreshTablesCombo
        /// has run with the required selections.
        /// </summary>
        internal int GetCountOfTables()
        {
            return cmbTables.Items.Count;
        }
        /// <summary>
        /// The Show* methods below fetch a metadata DataTable from the owner, for the current
        /// catalog and schema where one is needed, and hand it to DisplayDataTable with a title.
        /// </summary>
        internal void ShowMetadataCollections()
        {
            var dataTable = _owner.GetMetaDataCollections();
            DisplayDataTable(dataTable, "Showing Metadata Collections");
        }

        internal void ShowRestrictions()
        {
            var dataTable = _owner.GetRestrictions();
            DisplayDataTable(dataTable, "Showing Restrictions");
        }

        internal void ShowDataSourceInformation()
        {
            var dataTable = _owner.GetDataSourceInformation();
            DisplayDataTable(dataTable, "Showing DataSource Information");
        }

        internal void ShowDataTypes()
        {
            var dataTable = _owner.GetDataTypes();
            DisplayDataTable(dataTable, "Showing DataTypes");
        }

        internal void ShowReservedWords()
        {
            var dataTable = _owner.GetReservedWords();
            DisplayDataTable(dataTable, "Showing Reserved Words");
        }

        internal void ShowCatalogs()
        {
            var dataTable = _owner.GetCatalogs();
            DisplayDataTable(dataTable, "Catalogs");
        }

        internal void ShowSchemas()
        {
            var dataTable = _owner.GetSchemas(_currentCatalogName);
            DisplayDataTable(dataTable, "Schemas");
        }

        internal void ShowTables()
        {
            var dataTable = _owner.GetTables(_currentCatalogName, _currentSchemaName);
            DisplayDataTable(dataTable, "Tables");
        }

        internal void ShowViews()
        {
            var dataTable = _owner.GetViews(_currentCatalogName, _currentSchemaName);
            DisplayDataTable(dataTable, "Views");
        }

        internal void ShowStoredProcedures()
        {
            var dataTable = _owner.GetStoredProcedures(_currentCatalogName, _currentSchemaName);
            DisplayDataTable(dataTable, "Stored Procedures");
        }

        internal void ShowTriggers()
        {
            var dataTable = _owner.GetTriggers(_currentCatalogName, _currentSchemaName);
            DisplayDataTable(dataTable, "Triggers");
        }

        internal void ShowUsers()
        {
            var dataTable = _owner.GetUsers(_currentCatalogName, _currentSchemaName);
            DisplayDataTable(dataTable, "Users");
        }

        /// <summary>
        /// Binds the table's default view, or clears the grid for null. No timing is taken, so the
        /// stats line shows 0 ms.
        /// </summary>
        private void DisplayDataTable(DataTable dataTable, String gridTitle)
        {
            if (dataTable != null)
            {
                GetActiveResultsGrid().ItemsSource = dataTable.DefaultView;
                GetActiveResultsGrid().Items.Refresh();
                GetActiveResultsTab().SetSQLExecutedStatus(gridTitle);
                GetActiveResultsTab().SetSQLExecutionStatsStatus(dataTable.Rows.Count, 0);
            }
            else
            {
                GetActiveResultsGrid().ItemsSource = null;
                GetActiveResultsGrid().Items.Refresh();
                GetActiveResultsTab().SetSQLExecutedStatus(gridTitle);
                GetActiveResultsTab().ResetSQLExecutionStatsStatus();
            }
        }

        /// <summary>
        /// Moves the set's columns to the front in set order and marks every later column with
        /// MappingType.Hidden. Names that are not in the table throw on lookup and are skipped
        /// without advancing the position. For example, the set [City, Name] on columns Id, Name,
        /// City, Zip gives City, Name, Id, Zip, with Id and Zip marked hidden.
        /// </summary>
        private void ApplyColumnSetToDataTable(DataTable dataTable, ColumnSetColumnNameDOType[] columnSetColumnNameDOs)
        {
            Dictionary<String, DataColumn> dict = new Dictionary<string, DataColumn>();

            foreach (DataColumn dc in dataTable.Columns)
            {
                dict.Add(dc.ColumnName, dc);
            }
            DataColumn dataColumn;
            {
                var i = 0;
                foreach (ColumnSetColumnNameDOType columnSetColumnNameDO in columnSetColumnNameDOs)
                {
                    try
                    {
                        dataColumn = dict[columnSetColumnNameDO.ColumnName];
                        dataColumn.SetOrdinal(i++);
                    }
                    catch (Exception)
                    {
                        // We want to squelch the error
                    }
                }
                foreach (DataColumn dc in dataTable.Columns)
                {
                    if (dc.Ordinal >= i)
                    {
                        dc.ColumnMapping = MappingType.Hidden;
                    }
                }
            }
        }

        /// <summary>
        /// Lists the table's columns sorted by ListOfColumnsDOComparerType(true) in a quick picker.
        /// The chosen columns are formatted for a SELECT list or for a WHERE clause and inserted at
        /// the caret. Nothing happens without a selected table or after a cancelled dialog.
        /// </summary>
        internal void DoInsertColumnNames(bool formatForWhereClause)
        {
            var listOfTablesDO = (ListOfTablesDOType)cmbTables.SelectedItem;
            if (listOfTablesDO == null)
            {
                return;
            }
            var listOfColumnDOs = _owner.GetTableColumnsEx(listOfTablesDO.CatalogName, listOfTablesDO.SchemaName, listOfTablesDO.TableName);
            listOfColumnDOs.Sort(new ListOfColumnsDOComparerType(true));
            QuickColumnSelectorDLG quickColumnSelectorDLG = new QuickColumnSelectorDLG();
            quickColumnSelectorDLG.SetListBoxItems(listOfColumnDOs);
            var response = quickColumnSelectorDLG.ShowDialog();
            if (response == null || !(bool)response)
            {
                return;
            }
            var formattedColumns = String.Empty;
            if (formatForWhereClause)
            {
                formattedColumns = FormatColumnsForWhereClause(quickColumnSelectorDLG.ItemsSelected<ListOfColumnsDOType>());
            }
            else
            {
                formattedColumns = FormatColumnsForSelectClause(quickColumnSelectorDLG.ItemsSelected<ListOfColumnsDOType>());
            }
            var currentIndex = tbQuery.CaretIndex;
            tbQuery.Text = tbQuery.Text.Insert(tbQuery.CaretIndex, formattedColumns);
            tbQuery.CaretIndex = currentIndex + formattedColumns.Length;
        }

        /// <summary>
        /// Joins bare column names with ", ". For example, Id and Name give "Id, Name".
        /// </summary>
        private String FormatColumnsForSelectClause(List<ListOfColumnsDOType> listOfColumnsDOs)
        {
            StringBuilder sb = new StringBuilder();
            foreach (ListOfColumnsDOType column in listOfColumnsDOs)
            {
                if (sb.Length > 0)
                {
                    sb.Append(", ");
                }
                sb.Append(column.ColumnName);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Builds one condition per column joined with " AND ", using a &lt;&lt;$...&gt;&gt; prompt
        /// with type n for every column. For example, Id and Name give "Id = &lt;&lt;$ Id, Enter
        /// Id, n&gt;&gt; AND Name = &lt;&lt;$ Name, Enter Name, n&gt;&gt;".
        /// </summary>
        private String FormatColumnsForWhereClause(List<ListOfColumnsDOType> listOfColumnsDOs)
        {
            StringBuilder sb = new StringBuilder();
            foreach (ListOfColumnsDOType column in listOfColumnsDOs)
            {
                if (sb.Length > 0)
                {
                    sb.Append(" AND ");
                }
                sb.Append(column.ColumnName + " = " + "<<$ " + column.ColumnName + ", Enter " + column.ColumnName + ", n>>");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Loads the relation's fields from the application database the first time and stores them
        /// on the relation object for later rows. When SrcWhereClause is set, the row is used only
        /// if that filter, run over its whole source table, returns this exact row. Otherwise null
        /// is returned.
        /// </summary>
        private SolvofenDataTable ExecuteRelation(TableRelationDOType tableRelationDO, DataRow srcDataRow)
        {
            if (tableRelationDO.RelationFields == null)
            {
                tableRelationDO.RelationFields = GlobalData.DbManager.GetAllRelationsFieldsForRelation(tableRelationDO.RelationGuid);
            }
            if (!String.IsNullOrEmpty(tableRelationDO.SrcWhereClause))
            {
                bool foundRow = false;
                DataRow[] dataRows = srcDataRow.Table.Select(tableRelationDO.SrcWhereClause);
                foreach (DataRow dr in dataRows)
                {
                    if (dr == srcDataRow)
                    {
                        foundRow = true;
                        break;
                    }
                }
                if (!foundRow)
                {
                    return null;
                }
            }
            string[] columnArray = new string[tableRelationDO.RelationFields.Count];
            {
                int i = 0;
                foreach (TableRelationFieldDOType trfDO in tableRelationDO.RelationFields)
                {
                    columnArray[i++] = trfDO.TarColumnName;
                }
                // The owner builds a select on the target table with one condition per target
                // column listed in columnArray, in field order.
                string sql = _owner.GetSelectSQL(tableRelationDO.TarCatalogName, tableRelationDO.TarSchemaName,
                    tableRelationDO.TarTableName, columnArray);

                // Each parameter is the field's fixed TarColumnValue if it has one, otherwise the
                // source row's value in SrcColumnName. For example, fields CustomerId to Id and a
                // fixed Status "A", with a source row whose CustomerId is 42, give the values [42,
                // "A"].
                object [] parameterValues = new object[tableRelationDO.RelationFields.Count];
                i = 0;
                foreach (TableRelationFieldDOType trfDO in tableRelationDO.RelationFields)
                {
                    if (String.IsNullOrEmpty(trfDO.TarColumnValue))
                    {
                        parameterValues[i++] = srcDataRow[trfDO.SrcColumnName];
                    }
                    else
                    {
                        parameterValues[i++] = trfDO.TarColumnValue;
                    }
                }

                SolvofenDataTable solvofenDataTable = _owner.ExecuteSelectSQL(sql, parameterValues);
                solvofenDataTable.PrimaryCatalog = tableRelationDO.TarCatalogName;
                solvofenDataTable.PrimarySchema = tableRelationDO.TarSchemaName;
                solvofenDataTable.PrimaryTableName = tableRelationDO.TarTableName;
                return solvofenDataTable;
            }
        }

        /// <summary>
        /// Finds the single table of a simple SELECT. It takes the text after " from " up to "
        /// where ", or to the end, refuses anything containing a comma, and keeps the first
        /// space-separated word. For example, "select * from dbo.orders o where id=1" gives
        /// "dbo.orders". Non-select text, a FROM not surrounded by spaces, or a comma list return
        /// null.
        /// </summary>
        private String[] ExtractTableNameFromSQL(String selectSQL)
        {
            String[] tableName = null;
            if (selectSQL.StartsWith("select ", StringComparison.CurrentCultureIgnoreCase))
            {
                var fromIndex = selectSQL.IndexOf(" from ", StringComparison.CurrentCultureIgnoreCase);
                if (fromIndex == -1)
                {
                    return null;
                }
                var whereIndex = selectSQL.IndexOf(" where ", StringComparison.CurrentCultureIgnoreCase);
                var sqlSegment = String.Empty;
                if (whereIndex != -1)
                {
                    // 6 is the length of " from ", so the segment starts right after it.
                    sqlSegment = selectSQL.Substring(fromIndex + 6, whereIndex - (fromIndex + 6));
                }
                else
                {
                    sqlSegment = selectSQL.Substring(fromIndex + 6);
                }
                if (sqlSegment.Contains(","))
                {
                    return null;
                }
                fromIndex = sqlSegment.IndexOf(" ");
                String fqtn;
                if (fromIndex == -1)
                {
                    fqtn = sqlSegment;
                }
                else
                {
                    fqtn = sqlSegment.Substring(0, fromIndex);
                }

                // Empty catalog or schema parts returned by the owner are filled from the cached
                // current names.
                tableName = _owner.GetTableSegments(fqtn);
                if (String.IsNullOrEmpty(tableName[0]))
                {
                    tableName[0] = _currentCatalogName;
                }
                if (String.IsNullOrEmpty(tableName[1]))
                {
                    tableName[1] = _currentSchemaName;
                }

            }
            return tableName;
        }

        /// <summary>
        /// Runs on the tunnelling preview, before the tree's own handling. It selects and focuses
        /// the node under the pointer and picks the context menu resource for its type. Nodes the
        /// user has no access to get no new menu.
        /// </summary>
        private void tvSchemaExplorer_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(e.Source is DbxTreeNode))
            {
                return;
            }
            var treeViewNode = e.Source as DbxTreeNode;
            treeViewNode.IsSelected = true;
            treeViewNode.Focus();
            e.Handled = true;
            Utils.DoEvents();

            if (!treeViewNode.UserHasAccess)
            {
                e.Handled = true;
                return;
            }

            switch (treeViewNode.NodeType)
            {
                case DbxNodeType.ConnectionTag:
                    SetupContextMenuForConnection_Catalogs_Schemas(treeViewNode);
                    break;

                case DbxNodeType.CatalogsTag:
                    SetupContextMenuForConnection_Catalogs_Schemas(treeViewNode);
                    break;

                case DbxNodeType.Catalog:
                    SetupContextMenuForConnection_Catalogs_Schemas(treeViewNode);
                    break;

                case DbxNodeType.SchemasTag:
                    SetupContextMenuForConnection_Catalogs_Schemas(treeViewNode);
                    break;

                case DbxNodeType.Schema:
                    SetupContextMenuForConnection_Catalogs_Schemas(treeViewNode);
                    break;

                case DbxNodeType.TablesTag:
                    tvSchemaExplorer.ContextMenu = tvSchemaExplorer.Resources["cmTablesTag"] as ContextMenu;
                    break;

                case DbxNodeType.Table:
                    // For item nodes, the first menu entry's header is replaced with the node
                    // text, for example "Table: orders". This needs each such resource menu to
                    // have a MenuItem at index 0.
                    tvSchemaExplorer.ContextMenu = tvSchemaExplorer.Resources["cmTable"] as ContextMenu;
                    ((MenuItem)tvSchemaExplorer.ContextMenu.Items[0]).Header = "Table: " + treeViewNode.NodeText;
                    break;
                
                case DbxNodeType.ViewsTag:
                    tvSchemaExplorer.ContextMenu = tvSchemaExplorer.Resources["cmViewsTag"] as ContextMenu;
                    break;

                case DbxNodeType.View:
                    tvSchemaExplorer.ContextMenu = tvSchemaExplorer.Resources["cmView"] as ContextMenu;
                    ((MenuItem)tvSchemaExplorer.ContextMenu.Items[0]).Header = "View: " + treeViewNode.NodeText;
                    break;

                case DbxNodeType.QueriesTag:
                    tvSchemaExplorer.ContextMenu = tvSchemaExplorer.Resources["cmQueriesTag"] as ContextMenu;
                    break;

                case DbxNodeType.Query:
                    tvSchemaExplorer.ContextMenu = tvSchemaExplorer.Resources["cmQuery"] as ContextMenu;
                    ((MenuItem)tvSchemaExplorer.ContextMenu.Items[0]).Header = "Query: " + treeViewNode.NodeText;
                    break;

                case DbxNodeType.FiltersTag:
                    tvSchemaExplorer.ContextMenu = tvSchemaExplorer.Resources["cmFiltersTag"] as ContextMenu;
                    break;

                case DbxNodeType.Filter:
                    tvSchemaExplorer.ContextMenu = tvSchemaExplorer.Resources["cmFilter"] as ContextMenu;
                    ((MenuItem)tvSchemaExplorer.ContextMenu.Items[0]).Header = "Filter: " + treeViewNode.NodeText;
                    break;

                case DbxNodeType.RelationsTag:
                    tvSchemaExplorer.ContextMenu = tvSchemaExplorer.Resources["cmRelationsTag"] as ContextMenu;
                    break;

                case DbxNodeType.Relation:
                    tvSchemaExplorer.ContextMenu = tvSchemaExplorer.Resources["cmRelation"] as ContextMenu;
                    ((MenuItem)tvSchemaExplorer.ContextMenu.Items[0]).Header = "Relation: " + treeViewNode.NodeText;
                    break;

                case DbxNodeType.ColumnSetsTag:
                    tvSchemaExplorer.ContextMenu = tvSchemaExplorer.Resources["cmColumnSetsTag"] as ContextMenu;
                    break;
                
                case DbxNodeType.ColumnSet:
                    tvSchemaExplorer.ContextMenu = tvSchemaExplorer.Resources["cmColumnSet"] as ContextMenu;
                    ((MenuItem)tvSchemaExplorer.ContextMenu.Items[0]).Header = "ColumnSet: " + treeViewNode.NodeText;
                    break;

                case DbxNodeType.TableColumnsTag:
                    tvSchemaExplorer.ContextMenu = tvSchemaExplorer.Resources["cmTableColumnsTag"] as ContextMenu;
                    break;
                
                default:
                    tvSchemaExplorer.ContextMenu = null;
                    break;

            }
            // The clicked node is stored in the menu's Tag so the menu's item handler can tell
            // which node the menu was opened on.
            if (tvSchemaExplorer.ContextMenu != null)
            {
                tvSchemaExplorer.ContextMenu.Tag = treeViewNode;
            }
        }

        /// <summary>
        /// Chooses the menu for connection, catalog and schema nodes from the two capabilities,
        /// then turns off entries the source cannot perform. When the source supports neither
        /// level, one menu serves every node. The second helper then runs without re-enabling all
        /// entries first, so the first helper's disabled entries stay disabled.
        /// </summary>
        private void SetupContextMenuForConnection_Catalogs_Schemas(DbxTreeNode nodeClicked)
        {
            if (_owner.HasCapability(DataSourceCapability.SupportsCatalogs))
            {
                if (_owner.HasCapability(DataSourceCapability.SupportsSchemas))
                {
                    if (nodeClicked.NodeType == DbxNodeType.ConnectionTag)
                    {
                        tvSchemaExplorer.ContextMenu = tvSchemaExplorer.Resources["cmConnectionTag_WithCatalogs_WithSchemas"] as ContextMenu;
                        EnableDisableSchemasTagMenuItems(tvSchemaExplorer.ContextMenu);
                        return;
                    }
                    if (nodeClicked.NodeType == DbxNodeType.CatalogsTag)
                    {
                        tvSchemaExplorer.ContextMenu = tvSchemaExplorer.Resources["cmCatalogsTag"] as ContextMenu;
                        EnableDisableSchemasTagMenuItems(tvSchemaExplorer.ContextMenu);
                        return;
                    }
                    if (nodeClicked.NodeType == DbxNodeType.Catalog)
                    {
                        tvSchemaExplorer.ContextMenu = tvSchemaExplorer.Resources["cmCatalog_WithSchemas"] as ContextMenu;
                        ((MenuItem)tvSchemaExplorer.ContextMenu.Items[0]).Header = "Catalog: " + nodeClicked.NodeText;
                        EnableDisableSchemaMenuItems(tvSchemaExplorer.ContextMenu);
                        return;
                    }
                    if (nodeClicked.NodeType == DbxNodeType.SchemasTag)
                    {
                        tvSchemaExplorer.ContextMenu = tvSchemaExplorer.Resources["cmSchemasTag_WithCatalogs"] as ContextMenu;
                        EnableDisableSchemasTagMenuItems(tvSchemaExplorer.ContextMenu);
                        return;
                    }
                    if (nodeClicked.NodeType == DbxNodeType.Schema)
                    {
                        tvSchemaExplorer.ContextMenu = tvSchemaExplorer.Resources["cmSchema_WithCatalogs"] as ContextMenu;
                        ((MenuItem)tvSchemaExplorer.ContextMenu.Items[0]).Header = "Schema: " + nodeClicked.NodeText;
                        EnableDisableSchemaMenuItems(tvSchemaExplorer.ContextMenu);
                        return;
                    }
                }
                else
                {
                    if (nodeClicked.NodeType == DbxNodeType.ConnectionTag)
                    {
                        tvSchemaExplorer.ContextMenu = tvSchemaExplorer.Resources["cmConnectionTag_WithCatalogs_NoSchemas"] as ContextMenu;
                        EnableDisableSchemasTagMenuItems(tvSchemaExplorer.ContextMenu);
                        return;
                    }
                    if (nodeClicked.NodeType == DbxNodeType.CatalogsTag)
                    {
                        tvSchemaExplorer.ContextMenu = tvSchemaExplorer.Resources["cmCatalogsTag"] as ContextMenu;
                        EnableDisableSchemasTagMenuItems(tvSchemaExplorer.ContextMenu);
                        return;
                    }
                    if (nodeClicked.NodeType == DbxNodeType.Catalog)
                    {
                        tvSchemaExplorer.ContextMenu = tvSchemaExplorer.Resources["cmCatalog_NoSchemas"] as ContextMenu;
                        ((MenuItem)tvSchemaExplorer.ContextMenu.Items[0]).Header = "Catalog: " + nodeClicked.NodeText;
                        EnableDisableSchemaMenuItems(tvSchemaExplorer.ContextMenu);
                        return;
                    }
                }


            }
            else if (_owner.HasCapability(DataSourceCapability.SupportsSchemas))
            {
                if (nodeClicked.NodeType == DbxNodeType.ConnectionTag)
                {
                    tvSchemaExplorer.ContextMenu = tvSchemaExplorer.Resources["cmConnectionTag_NoCatalogs_WithSchemas"] as ContextMenu;
                    EnableDisableSchemasTagMenuItems(tvSchemaExplorer.ContextMenu);
                    return;
                }
                if (nodeClicked.NodeType == DbxNodeType.SchemasTag)
                {
                    tvSchemaExplorer.ContextMenu = tvSchemaExplorer.Resources["cmSchemasTag_NoCatalogs"] as ContextMenu;
                    EnableDisableSchemasTagMenuItems(tvSchemaExplorer.ContextMenu);
                    return;
                }
                if (nodeClicked.NodeType == DbxNodeType.Schema)
                {
                    tvSchemaExplorer.ContextMenu = tvSchemaExplorer.Resources["cmSchema_NoCatalogs"] as ContextMenu;
                    ((MenuItem)tvSchemaExplorer.ContextMenu.Items[0]).Header = "Schema: " + nodeClicked.NodeText;
                    EnableDisableSchemaMenuItems(tvSchemaExplorer.ContextMenu);
                    return;
                }
            }
            else
            {
                tvSchemaExplorer.ContextMenu = tvSchemaExplorer.Resources["cmConnectionTag_NoCatalogs_NoSchemas"] as ContextMenu;
                EnableDisableSchemasTagMenuItems(tvSchemaExplorer.ContextMenu);
                EnableDisableSchemaMenuItems(tvSchemaExplorer.ContextMenu, false);
            }
        }

        /// <summary>
        /// Optionally makes every top-level item enabled and visible first, then disables create
        /// database, create schema and create user where the source lacks them. Headers are matched
        /// against application resource strings, and FindResource throws if a key is missing.
        /// </summary>
        private void EnableDisableSchemasTagMenuItems(ContextMenu tvEmplorerContextMenu, bool byDefaultMakeAllVisibleFirst = true)
        {
            if (byDefaultMakeAllVisibleFirst)
            {
                EnableAndMakeVisibleAllMenuItems(tvEmplorerContextMenu);
            }

            String menuHeader = null;
            menuHeader = Application.Current.FindResource("CreateDatabase").ToString();
            if (!_owner.HasCapability(DataSourceCapability.SupportsCreateDatabase))
            {
                EnableDisableMenuItem(tvEmplorerContextMenu, menuHeader);
            }

            menuHeader = Application.Current.FindResource("CreateSchema").ToString();
            if (!_owner.HasCapability(DataSourceCapability.SupportsCreateSchema))
            {
                EnableDisableMenuItem(tvEmplorerContextMenu, menuHeader);
            }

            menuHeader = Application.Current.FindResource("CreateDatabaseUser").ToString();
            if (!_owner.HasCapability(DataSourceCapability.CreateDatabaseUser))
            {
                EnableDisableMenuItem(tvEmplorerContextMenu, menuHeader);
            }

        }

        /// <summary>
        /// Works the same as the schemas-tag helper, for the per-database entries from drop through
        /// create user. Backup and restore share one capability, and so do attach and detach.
        /// </summary>
        private void EnableDisableSchemaMenuItems(ContextMenu tvEmplorerContextMenu, bool byDefaultMakeAllVisibleFirst = true)
        {
            if (byDefaultMakeAllVisibleFirst)
            {
                EnableAndMakeVisibleAllMenuItems(tvEmplorerContextMenu);
            }

            String menuHeader = null;
            menuHeader = Application.Current.FindResource("DropDatabase").ToString();
            if (!_owner.HasCapability(DataSourceCapability.SupportsDropDatabase))
            {
                EnableDisableMenuItem(tvEmplorerContextMenu, menuHeader);
            }

            menuHeader = Application.Current.FindResource("RenameDatabase").ToString();
            if (!_owner.HasCapability(DataSourceCapability.SupportsRenameDatabase))
            {
                EnableDisableMenuItem(tvEmplorerContextMenu, menuHeader);
            }

            menuHeader = Application.Current.FindResource("BackupDatabase").ToString();
            if (!_owner.HasCapability(DataSourceCapability.SupportsBackupRestoreDatabase))
            {
                EnableDisableMenuItem(tvEmplorerContextMenu, menuHeader);
            }

            menuHeader = Application.Current.FindResource("RestoreDatabase").ToString();
            if (!_owner.HasCapability(DataSourceCapability.SupportsBackupRestoreDatabase))
            {
                EnableDisableMenuItem(tvEmplorerContextMenu, menuHeader);
            }

            menuHeader = Application.Current.FindResource("AttachDatabase").ToString();
            if (!_owner.HasCapability(DataSourceCapability.SupportsAttachDetachDatabase))
            {
                EnableDisableMenuItem(tvEmplorerContextMenu, menuHeader);
            }

            menuHeader = Application.Current.FindResource("DetachDatabase").ToString();
            if (!_owner.HasCapability(DataSourceCapability.SupportsAttachDetachDatabase))
            {
                EnableDisableMenuItem(tvEmplorerContextMenu, menuHeader);
            }

            menuHeader = Application.Current.FindResource("ChangeDatabasePassword").ToString();
            if (!_owner.HasCapability(DataSourceCapability.SupportsChangeDatabasePassword))
            {
                EnableDisableMenuItem(tvEmplorerContextMenu, menuHeader);
            }

            menuHeader = Application.Current.FindResource("RepairDatabase").ToString();
            if (!_owner.HasCapability(DataSourceCapability.SupportsRepairDatabase))
            {
                EnableDisableMenuItem(tvEmplorerContextMenu, menuHeader);
            }

            menuHeader = Application.Current.FindResource("CompactDatabase").ToString();
            if (!_owner.HasCapability(DataSourceCapability.SupportsCompactDatabase))
            {
                EnableDisableMenuItem(tvEmplorerContextMenu, menuHeader);
            }

            menuHeader = Application.Current.FindResource("CreateDatabaseUser").ToString();
            if (!_owner.HasCapability(DataSourceCapability.CreateDatabaseUser))
            {
                EnableDisableMenuItem(tvEmplorerContextMenu, menuHeader);
            }

        }

        /// <summary>
        /// Only top-level MenuItems are touched. Separators and other item types are skipped.
        /// </summary>
        private void EnableAndMakeVisibleAllMenuItems(ContextMenu tvEmplorerContextMenu)
        {
            foreach (var item in tvEmplorerContextMenu.Items)
            {
                if (item is MenuItem)
                {
                    var menuItem = item as MenuItem;
                    menuItem.IsEnabled = true;
                    menuItem.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Sets IsEnabled on the first top-level item whose Header equals the given text and then
        /// stops, without searching submenus. The default of false means a call without the third
        /// argument disables the item.
        /// </summary>
        private void EnableDisableMenuItem(ContextMenu tvEmplorerContextMenu, String menuHeader, bool enable = false)
        {
            foreach (var item in tvEmplorerContextMenu.Items)
            {
                if (item is MenuItem)
                {
                    var menuItem = item as MenuItem;
                    if (menuItem.Header.Equals(menuHeader))
                    {
                        menuItem.IsEnabled = enable;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Passes the clicked MenuItem to the tree manager, which also has access to the menu and
        /// its Tag.
        /// </summary>
        private void ContextMenuItemClicked(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = e.Source as MenuItem;
            _treeViewManager.ContextMenuItemClicked(menuItem);
            e.Handled = true;
        }

        /// <summary>
        /// Lists catalog names on catalog sources, or schema names with a null catalog on schema
        /// sources. It returns an empty string when the source has neither, or when the user
        /// cancels, and the callers then stop.
        /// </summary>
        private String SelectCatalogOrSchema(string dlgTitle)
        {
            SelectSchemaDLG selectSchemaDLG = null;
            if (_owner.HasCapability(DataSourceCapability.SupportsCatalogs))
            {
                selectSchemaDLG = new SelectSchemaDLG(true, "Database");
                selectSchemaDLG.AddSchemas(_owner.GetCatalogNames());
            }
            else if (_owner.HasCapability(DataSourceCapability.SupportsSchemas))
            {
                selectSchemaDLG = new SelectSchemaDLG(false, "Database / Schema");
                selectSchemaDLG.AddSchemas(_owner.GetSchemaNames(null));
            }
            else
            {
                return String.Empty;
            }
            selectSchemaDLG.Title = dlgTitle;
            selectSchemaDLG.ConnectionTitle = _owner.GetConnectionTitle();
            var response = selectSchemaDLG.ShowDialog();
            if (response == null || !(bool)response)
            {
                return String.Empty;
            }
            return selectSchemaDLG.SelectedSchema;
        }

        /// <summary>
        /// SelectionChanged also bubbles from combos and grids inside the tabs, so only events
        /// raised by the tab control itself are handled. The tab's catalog, schema and table are
        /// restored through the properties while the flag keeps the grid. The finally block clears
        /// the flag even if a setter throws.
        /// </summary>
        private void ResultsTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource.GetType() != typeof(TabControl))
            {
                return;
            }

            if (GetActiveResultsTab() != null)
            {
                _doNotSetResultGridItemSource = true;
                try
                {
                    // The catalog is restored first because its setter may switch the owner and
                    // close the connection, and the schema and table depend on it.
                    CurrentCatalogName = GetActiveResultsTab().CurrentCatalogName;
                    CurrentSchemaName = GetActiveResultsTab().CurrentSchemaname;
                    CurrentTable = GetActiveResultsTab().CurrentTable;
                }
                finally
                {
                    _doNotSetResultGridItemSource = false;
                }
            }
        }
        #endregion

        /// <summary>
        /// Updates the buttons and _transactionOpen before asking the owner to start the
        /// transaction, so UserControl_Loaded shows this state when the control is loaded again.
        /// </summary>
        private void StartTransactionButton_Click(object sender, RoutedEventArgs e)
        {
            startTransactionButton.IsEnabled = false;
            commitTransactionButton.IsEnabled = true;
            rollbackTransactionButton.IsEnabled = true;
            _transactionOpen = true;
            _owner.StartTransaction();
        }

        /// <summary>
        /// Sets the buttons back to the no-transaction state and clears the flag before the owner
        /// commits.
        /// </summary>
        private void CommitTransactionButton_Click(object sender, RoutedEventArgs e)
        {
            startTransactionButton.IsEnabled = true;
            commitTransactionButton.IsEnabled = false;
            rollbackTransactionButton.IsEnabled = false;
            _transactionOpen = false;
            _owner.CommitTransaction();
        }

        /// <summary>
        /// Works the same as commit, but asks the owner to roll back.
        /// </summary>
        private void RollbackTransactionButton_Click(object sender, RoutedEventArgs e)
        {
            startTransactionButton.IsEnabled = true;
            commitTransactionButton.IsEnabled = false;
            rollbackTransactionButton.IsEnabled = false;
            _transactionOpen = false;
            _owner.RollbackTransaction();
        }
    }

}
