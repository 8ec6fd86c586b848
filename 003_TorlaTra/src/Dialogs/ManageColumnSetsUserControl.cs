/*
 * Lets the user pick a table in the current owner's catalog and schema, then create, overwrite,
 * reload and delete named column sets for that table through GlobalData.DbManager. When the
 * control loads it fills the table combo. Choosing a table loads that table's columns into a
 * ColumnSelectorUserControl and then loads the table's column sets into cmbColumnSets. Choosing a
 * set maps its stored column names back onto the table's columns. The selectedColumns list is the
 * state shared by the selector, the save paths and the delete path. A typed name creates a new set
 * unless that name already exists, while an empty name overwrites the set chosen in the combo.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TorlaTra.DataObjects;
using Solvofen.Shared;
using TorlaTra.Public;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Class that implements the Manage ColumnSets user control.
    /// </summary>
    public partial class ManageColumnSetsUserControl : RenneLorUserControl
    {
        /// <summary>
        /// Catalog and schema are fixed for the control's lifetime and scope every table, column
        /// and column-set lookup below.
        /// </summary>
        private string _catalogName;
        private string _schemaName;
        /// <summary>
        /// Starts as the constructor argument and is replaced whenever a table is chosen in
        /// cmbTables; null or empty makes the populate methods return early.
        /// </summary>
        private string _tableName;
        /// <summary>
        /// Name selected in cmbColumnSets each time that combo is repopulated; when it matches no
        /// set, nothing is selected.
        /// </summary>
        private string _defaultColumnSetName;
        private List<ListOfTablesDOType> _listOfTablesDO;
        /// <summary>
        /// Kept as one instance that PopulateColumnSetsCombo clears and refills in place and then
        /// binds to cmbColumnSets.
        /// </summary>
        private List<ColumnSetDOType> availableColumnSets;
        private List<ListOfColumnsDOType> availableColumns;
        /// <summary>
        /// Columns of the current set, handed to the selector; it is replaced by a new list on
        /// table or set change and cleared in place on delete.
        /// </summary>
        private List<ListOfColumnsDOType> selectedColumns;
        /// <summary>
        /// Every column of the current table, reloaded on table change and used to turn stored
        /// column names into column objects.
        /// </summary>
        private List<ListOfColumnsDOType> columnsInTable;

        /// <summary>
        /// Taken from Tag in the Loaded handler, so messages can only be shown after loading.
        /// </summary>
        private BaseDialog parentWindow;
        private ColumnSelectorUserControl columnSelectorUserControl;

        /// <summary>
        /// Initializes a new instance of the ManageColumnSetsUserControl class.
        /// </summary>
        public ManageColumnSetsUserControl(string catalog, string schema, string tableName, string columnSetName = null)
        {
            InitializeComponent();

            _catalogName = catalog;
            _schemaName = schema;
            _tableName = tableName;
            _defaultColumnSetName = columnSetName;
            availableColumnSets = new List<ColumnSetDOType>();
            availableColumns = new List<ListOfColumnsDOType>();
            selectedColumns = new List<ListOfColumnsDOType>();
        }

        /// <summary>
        /// Gets the title of the form
        /// </summary>
        /// <returns>Descriptive text</returns>
        public override string GetTitle()
        {
            return "Manage ColumnSets";
        }

        /// <summary>
        /// Gets an initial informational text when the form is shown
        /// </summary>
        /// <returns>Informational text</returns>
        public override string GetInitialMessage()
        {
            return "A ColumnSet is a named set of columns from a single table. \n\rOnce created, they can be used to insert multiple column names in a query " +
                   "\rjust by using the ColumnSet's name. \n\rUsing this form, you can manage all your ColumnSets. \n\r" +
                   "Note that, the ColumnSets are public entities and are visible to all repository users.";
        }

        /// <summary>
        /// Handles the Click event of the saveButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The e.</param>
        private void saveButton_Click(object sender, RoutedEventArgs e)
        {
            // With no set chosen and no name typed there is nothing to save to, so the save stops
            // here.
            if (cmbColumnSets.SelectedItem == null && string.IsNullOrEmpty(txtColumnSetName.Text.Trim()))
            {
                parentWindow.ShowMessage("You must select or enter a name for the ColumnSet", MessageType.Error);
                return;
            }

            // An empty name box overwrites the chosen set, whose result is always true, while a
            // typed name creates a new set and stops on a duplicate, where SaveColumnSet has
            // already shown the error.
            if (string.IsNullOrEmpty(txtColumnSetName.Text.Trim()))
                SaveColumnSet((ColumnSetDOType)cmbColumnSets.SelectedItem);
            else if (!SaveColumnSet(txtColumnSetName.Text.Trim()))
                return;
            parentWindow.ShowMessage("ColumnSet successfully saved", MessageType.Success);
        }

        private void saveAsButton_Click(object sender, RoutedEventArgs e)
        {
            // Save As always creates a new set, so a name is required even when a set is selected
            // in the combo.
            if (string.IsNullOrEmpty(txtColumnSetName.Text.Trim()))
            {
                parentWindow.ShowMessage("ColumnSet name must be entered", MessageType.Error);
                return;
            }

            if (SaveColumnSet(txtColumnSetName.Text.Trim()))
                parentWindow.ShowMessage("ColumnSet successfully saved", MessageType.Success);
        }

        /// <summary>
        /// Validates the data.
        /// </summary>
        /// <returns>Information about the error. Null if no error</returns>
        public override ErrorType ValidateData()
        {
            // Validation also performs the save and returns null on success, so a dialog that
            // validates before closing persists the set as a side effect.
            if (cmbColumnSets.SelectedItem == null && string.IsNullOrEmpty(txtColumnSetName.Text.Trim()))
                return new ErrorType("You must select or enter a name for the ColumnSet", txtColumnSetName);

            // Only this path checks for an empty column selection; the Save and Save As buttons do
            // not.
            if (selectedColumns.Count == 0)
                return new ErrorType("You must select at least one column", txtColumnSetName);

            if (string.IsNullOrEmpty(txtColumnSetName.Text.Trim()))
                SaveColumnSet((ColumnSetDOType) cmbColumnSets.SelectedItem);
            else if (!SaveColumnSet(txtColumnSetName.Text.Trim()))
                return new ErrorType("A ColumnSet by this name already exists. Please use a different name", txtColumnSetName);

            parentWindow.ShowMessage("ColumnSet successfully saved", MessageType.Success);
            return null;
        }

        /// <summary>
        /// Handles the Loaded event of the ManageColumnSetsUserControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void ManageColumnSetsUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Tag is read here rather than in the constructor; the messages and save paths depend
            // on parentWindow having been set.
            parentWindow = (BaseDialog)this.Tag;
            PopulateListOfTables();
        }

        /// <summary>
        /// Populates the list of tables.
        /// </summary>
        private void PopulateListOfTables()
        {
            ListOfTablesDOType[] listOfTablesDO = GlobalData.CurrentOwner.GetTablesEx(_catalogName, _schemaName, false, false, false);
            _listOfTablesDO = new List<ListOfTablesDOType>(listOfTablesDO);
            cmbTables.ItemsSource = _listOfTablesDO;
            cmbTables.DisplayMemberPath = "TableName";
            cmbTables.SelectedValuePath = "TableName";
            cmbTables.Items.Refresh();
            // Setting SelectedValue fires cmbTables_SelectionChanged, which loads the columns and
            // column sets of the preselected table.
            if (!string.IsNullOrEmpty(_tableName))
                cmbTables.SelectedValue = _tableName;
        }

        /// <summary>
        /// Populates the list of columnSets.
        /// </summary>
        private void PopulateColumnSetsCombo()
        {
            // Detaching the combo first lets availableColumnSets be cleared and refilled in place
            // before it is bound again; the null selection this causes is ignored by
            // cmbColumnSets_SelectionChanged.
            cmbColumnSets.ItemsSource = null;
            if (string.IsNullOrEmpty(_tableName))
                return;

            string connectionGuid = GlobalData.CurrentOwner.GetConnectionGuid();
            List<ColumnSetDOType> columnSetDOTypes = GlobalData.DbManager.GetColumnSetsForTable(connectionGuid, _catalogName, _schemaName, _tableName);
            availableColumnSets.Clear();
            availableColumnSets.AddRange(columnSetDOTypes);
            cmbColumnSets.ItemsSource = availableColumnSets;
            cmbColumnSets.DisplayMemberPath = "Name";
            cmbColumnSets.SelectedValuePath = "Name";
            cmbColumnSets.Refresh();
            // Assigning the selection fires cmbColumnSets_SelectionChanged, which loads that set's
            // columns into the selector.
            cmbColumnSets.SelectedValue = _defaultColumnSetName;
        }

        /// <summary>
        /// Populates the list of available columns.
        /// </summary>
        private void PopulateListOfAvailableColumns()
        {
            if (string.IsNullOrEmpty(_tableName))
                return;

            columnsInTable = GlobalData.CurrentOwner.GetTableColumnsEx(_catalogName, _schemaName, _tableName, null, false);
            availableColumns.Clear();
            availableColumns.AddRange(columnsInTable);
            // A new table starts with no selected columns; the fresh list is the one passed to the
            // new selector control.
            selectedColumns = new List<ListOfColumnsDOType>();

            // The selector is rebuilt for each table, and the old one is removed from the panel
            // before the new one is added.
            columnSelectorUserControl = new ColumnSelectorUserControl(availableColumns, selectedColumns);
            pnlColumnSelectorUserControl.Children.Clear();
            pnlColumnSelectorUserControl.Children.Add(columnSelectorUserControl);
        }

        /// <summary>
        /// Handles the SelectionChanged event of the cmbColumnSets control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void cmbColumnSets_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Checks for cleared value! do not remove
            if (cmbColumnSets.SelectedItem == null)
                return;

            // Stored column names are matched case-sensitively against the current table's
            // columns, in the stored order. For example, stored [B, Z] against table columns [A,
            // B, C] gives [B]; names missing from the table are dropped.
            ColumnSetDOType columnSetDO = (ColumnSetDOType)cmbColumnSets.SelectedItem;
            ColumnSetColumnNameDOType[] listOfColumnSetColumns = GlobalData.DbManager.GetColumnSetColumnNamesByColumnSetGuid(columnSetDO.ColumnSetGuid);
            
            selectedColumns = new List<ListOfColumnsDOType>();
            foreach (ColumnSetColumnNameDOType colNameDO in listOfColumnSetColumns)
            {
                foreach (ListOfColumnsDOType colDO in columnsInTable)
                {
                    if (colDO.ColumnName.Equals(colNameDO.ColumnName))
                    {
                        selectedColumns.Add(colDO);
                        break;
                    }
                }
            }

            // The selector receives the new list through its property, because the list passed to
            // it earlier has just been replaced.
            columnSelectorUserControl.SelectedColumns = selectedColumns;
        }

        private bool SaveColumnSet(string columnSetName)
        {
            // The duplicate check runs against the database, not the combo, and compares
            // lowercased names, so "Orders" clashes with an existing "orders". A null result skips
            // the check.
            List<ColumnSetDOType> columnSetDOList = GlobalData.DbManager.GetColumnSetsForTable(GlobalData.CurrentOwner.GetConnectionGuid(), _catalogName, _schemaName, _tableName);

            if (columnSetDOList != null)
            {
                bool exists = false;
                foreach (ColumnSetDOType columnSetDO in columnSetDOList)
                {
                    if (columnSetDO.Name.ToLower().Equals(columnSetName.ToLower()))
                    {
                        exists = true;
                        break;
                    }
                }

                if (exists)
                {
                    parentWindow.ShowMessage("A ColumnSet by this name already exists. Please use a different name", MessageType.Error);
                    return false;
                }
            }

            // ColumnSetGuid is not set here, and the set is tied to the current connection,
            // catalog, schema and table.
            ColumnSetDOType columnSetToSave = new ColumnSetDOType()
            {
                Name = columnSetName,
                ConnectionGuid = GlobalData.CurrentOwner.GetConnectionGuid(),
                Catalog = _catalogName,
                Schema = _schemaName,
                TableName = _tableName
            };

            return SaveColumnSet(columnSetToSave);
        }

        private bool SaveColumnSet(ColumnSetDOType columnSetDO)
        {
            // Whatever columns are currently selected become the set's columns; overwriting an
            // existing set replaces its previous columns.
            columnSetDO.SelectedColumns = selectedColumns;
            GlobalData.DbManager.SaveColumnSet(columnSetDO);
            // The combo is reloaded so a new set appears, and the saved set is then selected by
            // its exact name, which reloads its columns from the database.
            PopulateColumnSetsCombo();
            SelectColumnSet(columnSetDO.Name);
            // Clearing the name means a later Save overwrites the now selected set instead of
            // creating another one.
            txtColumnSetName.Text = string.Empty;
            return true;
        }

        private void DeleteColumnSetButton_Click(object sender, RoutedEventArgs e)
        {
            if (cmbColumnSets.SelectedItem == null)
                return;

            ColumnSetDOType columnSetDO = (ColumnSetDOType) cmbColumnSets.SelectedItem;
            GlobalData.DbManager.DeleteColumnSetByColumnSetGuid(columnSetDO.ColumnSetGuid);
            // The list is cleared in place and handed back to the selector, so the selector shows
            // no columns after the delete.
            selectedColumns.Clear();
            columnSelectorUserControl.SelectedColumns = selectedColumns;
            PopulateColumnSetsCombo();
            parentWindow.ShowMessage("ColumnSet successfully deleted", MessageType.Success);
        }

        private void SelectColumnSet(string columnSetName)
        {
            // This is a case-sensitive name match; the first match is selected, and with no match
            // the selection is left unchanged.
            foreach (ColumnSetDOType columnSetDO in cmbColumnSets.ItemsSource)
                if (columnSetDO.Name.Equals(columnSetName))
                {
                    cmbColumnSets.SelectedItem = columnSetDO;
                    break;
                }
        }

        private void cmbTables_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _tableName = ((ListOfTablesDOType)cmbTables.SelectedItem).TableName;
            // Columns must load before column sets, because selecting a set during the combo
            // refill reads columnsInTable and the new selector.
            PopulateListOfAvailableColumns();
            PopulateColumnSetsCombo();
        }

    }
}
