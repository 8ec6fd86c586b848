/*
 * Lets the user pick a table and column in one catalog and schema, shows each distinct value of
 * that column with an editable description, and saves the descriptions. On load the table combo is
 * filled and the default table is preselected. Changing the table loads its sorted columns and
 * clears the grid. Changing the column queries the distinct values, merges in any saved
 * descriptions, and binds the resulting list to the grid. ValidateData later checks that same list
 * for repeated values and saves it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using TorlaTra.DataObjects;
using Solvofen.Shared;
using TorlaTra.Public;
using Control = System.Windows.Controls.Control;
using Cursors = System.Windows.Input.Cursors;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for ManageEnumsUserControl.xaml
    /// </summary>
    public partial class ManageEnumsUserControl : RenneLorUserControl
    {
        private List<ListOfTablesDOType> _listOfTablesDOs { get; set; }
        private List<ListOfColumnsDOType> _listOfColumnsDOs { get; set; }

        /// <summary>
        /// Connection, catalog and schema identify the source and are passed to every database and
        /// table lookup below.
        /// </summary>
        private string _connectionGuid;
        private string _catalogName;
        private string _schemaName;
        /// <summary>
        /// Table to preselect on load; it may be null, in which case nothing is preselected.
        /// </summary>
        private string _defaultTableName;

        /// <summary>
        /// Rebuilt by GetColumnUniqueValues on each column change; the grid is bound to it, and
        /// ValidateData saves it.
        /// </summary>
        private List<EnumDescriptionDOType> _enumDescriptionDOs;

        /// <summary>
        /// Initializes a new instance of the <see cref="ManageEnumsUserControl"/> class.
        /// </summary>
        public ManageEnumsUserControl(string connectionGuid, string catalogName, string schemaName, string defaultTableName = null)
        {
            InitializeComponent();

            _connectionGuid = connectionGuid;
            _catalogName = catalogName;
            _schemaName = schemaName;
            _defaultTableName = defaultTableName;
        }

        public override string GetTitle()
        {
            return "Manage Column Enum Descriptions";
        }

        public override string GetInitialMessage()
        {
            return "Use this form to manage column enum descriptions.";
        }

        /// <summary>
        /// Returns null without saving when no table or column is selected, returns an error when a
        /// value repeats, and otherwise saves the list for the selected table and column before
        /// returning null.
        /// </summary>
        public override ErrorType ValidateData()
        {
            if (cmbTables.SelectedItem == null)
            {
                return null;
            }

            if (cmbColumns.SelectedItem == null)
            {
                return null;
            }

            string tableName = ((ListOfTablesDOType) cmbTables.SelectedItem).TableName;
            string columnName = ((ListOfColumnsDOType) cmbColumns.SelectedItem).ColumnName;

            bool duplicatesFound = CheckForDuplicates(_enumDescriptionDOs);

            if (duplicatesFound)
            {
                return new ErrorType("All Column Values must be unique.");
            }
            
            GlobalData.DbManager.SaveEnumDescriptions(_connectionGuid, _catalogName, _schemaName, tableName, columnName, _enumDescriptionDOs);

            return null;
        }

        /// <summary>
        /// Scans in order and stops at the first repeated Value, so "A", "B", "A" returns true at
        /// the third item. Only Value is compared, and the default string comparer treats "a" and
        /// "A" as different.
        /// </summary>
        private bool CheckForDuplicates(List<EnumDescriptionDOType> enumDescriptionDOs)
        {
            bool duplicatesFound = false;
            HashSet<string> descHash = new HashSet<string>();

            foreach (EnumDescriptionDOType descDO in enumDescriptionDOs)
            {
                if (descHash.Contains(descDO.Value))
                {
                    duplicatesFound = true;
                    break;
                }

                descHash.Add(descDO.Value);
            }

            return duplicatesFound;
        }

        private void RenneLorUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ListOfTablesDOType[] tableArray = GlobalData.CurrentOwner.GetTablesEx(_catalogName, _schemaName, false, false, false, null);
          
            _listOfTablesDOs = new List<ListOfTablesDOType>(tableArray);

            cmbTables.ItemsSource = this._listOfTablesDOs;
            // If this matches an item, WPF raises SelectionChanged, so the default table's columns
            // load right away.
            cmbTables.SelectedValue = _defaultTableName;
            cmbTables.Items.Refresh();
        }

        private void cmbTables_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbTables.SelectedItem == null)
            {
                return;
            }

            // Tag is expected to hold the hosting dialog; its cursor is saved here and restored in
            // finally, even if the column lookup throws.
            Cursor oldCursor = ((BaseDialog)Tag).Cursor;
            ((BaseDialog)Tag).Cursor = Cursors.Wait;

            try
            {
                string tableName = ((ListOfTablesDOType) cmbTables.SelectedItem).TableName;

                _listOfColumnsDOs = GlobalData.CurrentOwner.GetTableColumnsEx(_catalogName, _schemaName, tableName,null,false);
                _listOfColumnsDOs.Sort(new ListOfColumnsDOComparerType(true));

                this.cmbColumns.ItemsSource = _listOfColumnsDOs;
                // Clears the previous column's values so they are not shown under the new table.
                dgEnumDescriptions.ItemsSource = null;
            }
            finally
            {
                ((ManageEnumsDLG) this.Tag).Activate();
                ((BaseDialog)Tag).Cursor = oldCursor;
            }
        }

        private void cmbColumns_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A column change with no table selected shows an error instead of querying.
            if (cmbTables.SelectedItem == null)
            {
                ShowMessage.ShowError("Please select a table first");
                return;
            }

            if (cmbColumns.SelectedItem == null)
            {
                return;
            }

            // Must run before binding, because it replaces _enumDescriptionDOs with a new list for
            // the selected column.
            GetColumnUniqueValues();

            dgEnumDescriptions.ItemsSource = _enumDescriptionDOs;
        }

        private void GetColumnUniqueValues()
        {
            string tableName = ((ListOfTablesDOType)cmbTables.SelectedItem).TableName;
            string fullyQualifiedTo = GlobalData.CurrentOwner.GetFullyQualifiedTableName(_catalogName, _schemaName, tableName);
            string columnName = ((ListOfColumnsDOType)cmbColumns.SelectedItem).ColumnName;

            // The column name is wrapped in the owner's prefix and suffix, and the table name is
            // fully qualified, so the query fits that database's naming syntax.
            string selectSQL = $"SELECT DISTINCT({GlobalData.CurrentOwner.GetColumnNamePrefix()}{columnName}{GlobalData.CurrentOwner.GetColumnNameSuffix()}) FROM {fullyQualifiedTo}";

            SQLStatementType selectSQLDO = new SQLStatementType(selectSQL);

            SolvofenDataTable enumDataTable = GlobalData.CurrentOwner.ExecuteSQL(selectSQLDO);

            _enumDescriptionDOs = new List<EnumDescriptionDOType>();
            Dictionary<string, EnumDescriptionDOType> dbEnumDescriptionDOs = new Dictionary<string, EnumDescriptionDOType>();

            string enumValue;
            EnumDescriptionDOType enumDescriptionDO;
            EnumDescriptionDOType dbEnumDescriptionDO;
            foreach (DataRow enumRow in enumDataTable.Rows)
            {
                // The row is read by the plain column name, and a NULL value converts to an empty
                // string. Each description starts out equal to its value.
                enumValue = Convert.ToString(enumRow[columnName]);
                enumDescriptionDO = new EnumDescriptionDOType(enumValue, enumValue);
                // The dictionary keeps one entry per string, so NULL and an empty string in the
                // data end up as a single "" row.
                if (!dbEnumDescriptionDOs.TryGetValue(enumDescriptionDO.Value, out dbEnumDescriptionDO))
                {
                    dbEnumDescriptionDOs.Add(enumValue, enumDescriptionDO);
                    _enumDescriptionDOs.Add(enumDescriptionDO);
                }
            }

            //Get the Saved Enums
            {
                // Saved descriptions are merged into the value list built above.
                List<EnumDescriptionDOType> savedDescriptionDOs = GlobalData.DbManager.GetEnumDescriptionsForColumn(_connectionGuid, _catalogName, _schemaName, tableName, columnName, false);

                if (savedDescriptionDOs != null)
                {
                    EnumDescriptionDOType savedDescriptionDO;
                    foreach (EnumDescriptionDOType descriptionDO in savedDescriptionDOs)
                    {
                        // A saved value that is also in the data overwrites the description of the
                        // existing entry.
                        if (dbEnumDescriptionDOs.TryGetValue(descriptionDO.Value, out savedDescriptionDO))
                        {
                            savedDescriptionDO.Description = descriptionDO.Description;
                        }
                        else
                        {
                            // A saved value no longer found in the data is still appended, so it
                            // stays visible and is saved again on validation.
                            dbEnumDescriptionDOs.Add(descriptionDO.Value, descriptionDO);
                            _enumDescriptionDOs.Add(descriptionDO);
                        }
                    }
                }
            }
        }
    }
}
