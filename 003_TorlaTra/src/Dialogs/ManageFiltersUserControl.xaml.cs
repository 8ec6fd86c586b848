using Microsoft.Win32;
using TorlaTra.DataObjects;
using TorlaTra.Public;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using System.Linq;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// ManageFilters User Control for TorlaTra
    /// </summary>
    public partial class ManageFiltersUserControl : RenneLorUserControl
    {
        #region Private Members

        private string _connectionGuid;
        private string _catalogName;
        private string _schemaName;
        private string _defaultTableName;
        private List<ListOfTablesDOType> _listOfTablesDO;

        #endregion


        /// <summary>
        /// ManageFilters Constructor
        /// </summary>
        public ManageFiltersUserControl(string connectionGuid, string catalogName, string schemaName, string tableName = null)
        {
            this.InitializeComponent();
            _connectionGuid = connectionGuid;
            _catalogName = catalogName;
            _schemaName = schemaName;
            _defaultTableName = tableName;
        }



        /// <summary>
        /// Used to return the title for this dialog.
        /// </summary>
        /// <returns>Title</returns>
        public override string GetTitle()
        {
            return "Manage Filters";
        }



        /// <summary>
        /// Used to return the inital information message that will be displayed in
        /// a label at the top of the dialog.
        /// </summary>
        /// <returns>String</returns>
        public override string GetInitialMessage()
        {
            return "Use this form to Manage your filters";
        }



        /// <summary>
        /// Used to return an array of button objects that will be associated with
        /// this dialog.
        /// 
        /// Note: You can use the CreateDefaultButton() method to get a button with
        /// the default model colors defined so you only have to manage logic very
        /// button.
        /// </summary>
        /// <returns>Button[]</returns>
        public override Button[] GetButtons(Button[] existingButtons)
        {
            // The Delete button takes slot 0 and every existing button moves up one, so the array
            // grows by exactly one.
            Button[] newExistingButtons = new Button[existingButtons.Length + 1];

            Button delete = this.CreateDefaultButton();
            delete.Content = "Delete";
            delete.Click += this.btnDeleteSelected_Click;
            newExistingButtons[0] = delete;
            int i = 1;
            foreach(Button btn in existingButtons)
            {
                this.SetButtonDefaults(btn);
                newExistingButtons[i++] = btn;
            }

            // Slot 1 holds the first button passed in, which is relabelled "Edit". This needs at
            // least one existing button, or this index is past the end.
            newExistingButtons[1].Content = "Edit";

            return newExistingButtons;
        }



        /// <summary>
        /// ValidateData method used to edit the currently selected filter.
        /// </summary>
        /// <returns>ErrorType/></returns>
        public override ErrorType ValidateData()
        {
            // Editing runs as part of validation. The result always carries an empty message, even
            // when nothing is selected or the edit dialog is cancelled.
            EditCurrentlySelectedFilter();
            return new ErrorType("");
        }


        #region Event Handlers

        /// <summary>
        /// RenneLorUserControl_Loaded - Called when the form is loaded.  Loads the Tables ComboBox
        /// </summary>
        private void RenneLorUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ListOfTablesDOType[] listOfTables = GlobalData.CurrentOwner.GetTablesEx(_catalogName, _schemaName, false, false, false, null);
            _listOfTablesDO = new List<ListOfTablesDOType>(listOfTables);

            this.cmbTables.ItemsSource = _listOfTablesDO;
            // Both paths must be set before SelectedValue below, so the default table can be
            // matched by its TableName.
            this.cmbTables.DisplayMemberPath = "TableName";
            this.cmbTables.SelectedValuePath = "TableName";
            this.cmbTables.Items.Refresh();

            if (!string.IsNullOrEmpty(_defaultTableName))
            {
                // Selecting here raises SelectionChanged, which fills the grid. A name not in the
                // list selects nothing and leaves the grid empty.
                this.cmbTables.SelectedValue = _defaultTableName;
            }
        }



        /// <summary>
        /// Called when the table is selected.
        /// </summary>
        private void cmbTables_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RefreshFiltersDataGrid();
        }



        /// <summary>
        /// Called when the add button is clicked.  Opens the create filter dialog for
        /// the selected table.
        /// </summary>
        private void btnCreateNewFilter_Click(object sender, RoutedEventArgs e)
        {
            // With no table chosen there is nothing to attach a new filter to.
            if (this.cmbTables.SelectedItem == null)
            {
                return;
            }

            // Get the Table Name.
            string tableName = ((ListOfTablesDOType)this.cmbTables.SelectedItem).TableName;

            // Create the FilterDO.
            FilterDOType filterDO = new FilterDOType();
            filterDO.ConnectionGuid = _connectionGuid;
            filterDO.CatalogName = _catalogName;
            filterDO.SchemaName = _schemaName;
            // The new filter takes the connection, catalog and schema this control was built with,
            // plus the chosen table.
            filterDO.TableName = tableName;

            // Create and Launch the Create Filter Dialog.
            CreateFilterDLG createFilterDLG = new CreateFilterDLG(filterDO);
            // ShowDialog returns a nullable bool, so both false and null count as cancelled and
            // skip the reload.
            if (createFilterDLG.ShowDialog() != true)
            {
                return;
            }

            RefreshFiltersDataGrid();
        }



        private void EditCurrentlySelectedFilter()
        {
            // Get Selected Row from DataGrid.
            if (this.dgFilters.SelectedItem == null)
            {
                return;
            }
            // The grid's ItemsSource is always a List<FilterDOType>, so this cast holds.
            FilterDOType filterDO = (FilterDOType)this.dgFilters.SelectedItem;

            // Create and Launch the Edit Filter Dialog.
            CreateFilterDLG createFilterDLG = new CreateFilterDLG(filterDO);
            if (createFilterDLG.ShowDialog() != true)
            {
                return;
            }

            RefreshFiltersDataGrid();
        }


        /// <summary>
        /// Called when the delete button is clicked.  Deletes the selected filter.
        /// </summary>
        private void btnDeleteSelected_Click(object sender, RoutedEventArgs e)
        {
            // Get Selected Row from DataGrid.
            if (this.dgFilters.SelectedItem == null)
            {
                return;
            }
            FilterDOType filterDO = (FilterDOType)this.dgFilters.SelectedItem;
            // The filter is deleted by its FilterGuid, and the grid is then reloaded from the
            // database.
            GlobalData.DbManager.DeleteFilter(filterDO.FilterGuid);
            RefreshFiltersDataGrid();
        }

        #endregion


        /// <summary>
        /// Refreshes the filters data grid.
        /// </summary>
        private void RefreshFiltersDataGrid()
        {
            if (this.cmbTables.SelectedItem == null)
            {
                return;
            }

            // Get the Table Name.
            string tableName = ((ListOfTablesDOType)this.cmbTables.SelectedItem).TableName;

            // Query the DB.
            List<FilterDOType> filters = GlobalData.DbManager.GetAllFiltersForTable(_connectionGuid, _catalogName, _schemaName, tableName, false);
            // Each reload binds a new list for the currently selected table.
            this.dgFilters.ItemsSource = filters;
            this.dgFilters.Items.Refresh();
        }
    }
}
