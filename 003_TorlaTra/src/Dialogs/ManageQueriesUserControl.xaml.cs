/*
 * Lists the saved queries for one connection, catalog and schema and lets the user create, edit or
 * delete them. The three values passed to the constructor decide which queries the grid loads and
 * are copied into each new query. RefreshGrid reloads the list from GlobalData.DbManager when the
 * control loads and again after each create, edit or delete. GetButtons reuses the host's first
 * two buttons, relabelling the first as Edit, and adds Create and Delete. ValidateData performs no
 * checks; it opens the editor for the selected row.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using TorlaTra.DataObjects;
using TorlaTra.Public;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for ManageQueriesUserControl.xaml
    /// </summary>
    public partial class ManageQueriesUserControl : RenneLorUserControl
    {
        #region Data Members

        private string _connectionGuid = string.Empty;
        private string _catalogName = string.Empty;
        private string _schemaName = string.Empty;

        /// <summary>
        /// Holds the list from the last RefreshGrid call and is also the grid's ItemsSource, so
        /// each reload replaces it.
        /// </summary>
        private List<QueryDOType> queryDOs;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public ManageQueriesUserControl(string connectionGuid, string catalogName, string schemaName)
        {
            InitializeComponent();
            _connectionGuid = connectionGuid;
            _catalogName = catalogName;
            _schemaName = schemaName;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Get the title text
        /// </summary>
        /// <returns>Title string</returns>
        public override string GetTitle()
        {
            return "Manage Queries";
        }

        public override string GetInitialMessage()
        {
            return "Use this form to Create, Edit or Delete Queries";
        }

        /// <summary>
        /// Get the buttons to show
        /// </summary>
        /// <param name="existingButtons">Existing buttons that we need to check</param>
        public override Button[] GetButtons(Button[] existingButtons)
        {
            // Needs at least two existing buttons, or the indexing below throws; with exactly two,
            // the array ends up as Create, Edit, Delete, Cancel in that order.
            Button[] buttons = new Button[existingButtons.Length + 2];

            Button btnCreate = CreateDefaultButton();
            btnCreate.Content = "Create";
            btnCreate.Click += new RoutedEventHandler(btnCreate_Click);

            Button btnDelete = CreateDefaultButton();
            btnDelete.Content = "Delete";
            btnDelete.Click += new RoutedEventHandler(btnDeleteSelected_Click);

            // Unlike Create and Delete, this button gets no click handler here; only its label and
            // default settings change.
            Button btnEdit = existingButtons[0];
            btnEdit.Content = "Edit";
            SetButtonDefaults(btnEdit);

            Button btnCancel = existingButtons[1];
            SetButtonDefaults(btnCancel);

            int counter = 0;
            buttons[counter++] = btnCreate;
            buttons[counter++] = btnEdit;
            buttons[counter++] = btnDelete;
            buttons[counter++] = btnCancel;

            return buttons;
        }

        /// <summary>
        /// Validate the data that was entered
        /// </summary>
        /// <returns>An error message.  If no error, return an empty string</returns>
        public override ErrorType ValidateData()
        {
            //update the query that we are currently editing
            EditCurrentlySelectedQuery();

            // The message is always empty, so validation never fails.
            return new ErrorType("");
        }

        #endregion

        #region Events

        /// <summary>
        /// Fills the grid once the control has loaded.
        /// </summary>
        private void RenneLorUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            RefreshGrid();            
        }

        /// <summary>
        /// Create button
        /// </summary>
        private void btnCreate_Click(object sender, RoutedEventArgs e)
        {
            QueryDOType query = new QueryDOType();
            // The new query gets the same connection, catalog and schema as the grid, so it
            // appears there after the refresh.
            query.ConnectionGuid = _connectionGuid;
            query.CatalogName = _catalogName;
            query.SchemaName = _schemaName;

            CreateQueryDLG queryForm = new CreateQueryDLG(query);
            // ShowDialog blocks until the dialog closes, so the refresh below sees anything it
            // saved; the result is not checked, and the grid reloads even if the dialog was
            // cancelled.
            queryForm.ShowDialog();

            RefreshGrid();
        }

        /// <summary>
        /// Edit the currently selected query
        /// </summary>
        private void EditCurrentlySelectedQuery()
        {
            // With no row selected, no dialog opens and the grid is not reloaded.
            if (null == dgQueries.SelectedItem)
            {
                return;
            }

            // The selected row is an item from queryDOs and is passed straight to the dialog.
            QueryDOType queryToEdit = (QueryDOType)dgQueries.SelectedItem; 
            CreateQueryDLG queryForm = new CreateQueryDLG(queryToEdit);
            queryForm.ShowDialog();

            RefreshGrid();
        }

        /// <summary>
        /// Delete button
        /// </summary>
        private void btnDeleteSelected_Click(object sender, RoutedEventArgs e)
        {
            if(null == dgQueries.SelectedItem)
            {
                return;
            }

            QueryDOType queryToDelete = (QueryDOType)dgQueries.SelectedItem;

            // The query is deleted at once by its QueryGuid, with no confirmation step.
            GlobalData.DbManager.DeleteQuery(queryToDelete.QueryGuid);

            RefreshGrid();
        }

        #endregion

        #region Support Methods

        /// <summary>
        /// Refresh the grid with all data
        /// </summary>
        private void RefreshGrid()
        {
            // Uses the three scoping values fixed at construction.
            queryDOs = GlobalData.DbManager.GetAllQueriesForConnection(_connectionGuid, _catalogName, _schemaName, false);

            dgQueries.ItemsSource = queryDOs;
            dgQueries.Items.Refresh();
        }

        #endregion
    }
}
