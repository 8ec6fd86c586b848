/*
 * Lets the user define a new table or change an existing table's columns in a data grid, then
 * passes the result to the current data source owner. The constructor decides between create and
 * edit by whether the given definition has a table name. The Loaded handler fetches and sorts the
 * data types, binds the definition, records the loaded columns by lower-cased name, and hides or
 * locks parts of the form according to the owner's capabilities. The grid's edit handlers check
 * the create/edit flag, the EditColumn capability and each row's OrdinalPosition, where a negative
 * value marks a row added in this session. ValidateData, which the hosting dialog calls when its
 * OK button is pressed, keeps only named rows, checks them, then calls EditTable or CreateTable.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using TorlaTra.DataObjects;
using TorlaTra.Public;
using Solvofen.Shared;
using System.Windows.Input;
using System.Windows.Media;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for CreateOrEditTableUserControl.xaml
    /// </summary>
    public partial class CreateOrEditTableUserControl : RenneLorUserControl {

        #region private constants

        /// <summary>
        /// Compared against DataGridColumn.DisplayIndex in the cell handlers, so they hold only
        /// while the grid shows its columns in this order.
        /// </summary>
        private const int COLIDX_COLUMN_NAME = 0;
        private const int COLIDX_DATA_TYPE = 1;
        private const int COLIDX_LENGTH = 2;
        private const int COLIDX_DECIMALS = 3;
        private const int COLIDX_ALLOW_NULLS = 4;
        private const int COLIDX_DEFAULT_VALUE = 5;
        private const int COLIDX_COMMENTS = 6;
        private const int COLIDX_ORDINAL_POSITION = 7;
        private const int MIN_GRID_ROWS = 15;

        #endregion

        #region private variables

        /// <summary>
        /// The definition being shown; it is also the DataContext, and its ColumnDefinitions list
        /// is the grid's ItemsSource, so grid edits change it directly.
        /// </summary>
        private TableDefinitionType tableDef;

        private List<DataTypeDOType> availableDataTypes;

        private bool newTable;

        /// <summary>
        /// Columns present at load, keyed by lower-cased name; ValidateData uses it to reject a new
        /// row that reuses a loaded name, e.g. a loaded "Price" deleted and re-added as "price".
        /// </summary>
        private IDictionary<String, ColumnDefinitionType> mapOfColumnDefByColumnNameForInitialColumns = new Dictionary<String, ColumnDefinitionType>();

        #endregion

        #region constructor

        /// <summary>
        /// An empty name means create, and the column list is replaced by a new empty one;
        /// otherwise the name box is disabled so an existing table keeps its name.
        /// </summary>
        public CreateOrEditTableUserControl(TableDefinitionType tableDef) {
            InitializeComponent();
            this.tableDef = tableDef;
            if (String.IsNullOrEmpty(this.tableDef.TableName)) {
                newTable = true;
                tableDef.ColumnDefinitions = new List<ColumnDefinitionType>();
            } else {
                newTable = false;
                tbTableName.IsEnabled = false;
            }
        }

        #endregion

        #region public overrides

        public override string GetTitle() {
            if (newTable) {
                return "Create Table";
            }
            return "Edit Table";
        }

        /// <summary>
        /// Picks one of four messages from the EditColumn and DeleteColumn capabilities; when one
        /// or both are missing, the owner's name is put into the text.
        /// </summary>
        public override string GetInitialMessage() {
            string message = null;
            if (GlobalData.CurrentOwner.HasCapability(DataSourceCapability.EditColumn) &&
                GlobalData.CurrentOwner.HasCapability(DataSourceCapability.DeleteColumn)) {
                message = "Use this form to change the table structure";
            } else if (GlobalData.CurrentOwner.HasCapability(DataSourceCapability.EditColumn)) {
                message = String.Format("{0} does not support deleting existing columns", GlobalData.CurrentOwner.GetName());
            } else if (GlobalData.CurrentOwner.HasCapability(DataSourceCapability.DeleteColumn)) {
                message = String.Format("{0} does not support editing existing columns", GlobalData.CurrentOwner.GetName());
            } else {
                message = String.Format("{0} does not support editing or deleting existing columns", GlobalData.CurrentOwner.GetName());
            }
            return message;
        }

        /// <summary>
        /// Relabels only the first button, so the array must hold at least one.
        /// </summary>
        public override Button[] GetButtons(Button[] existingButtons) {
            if (newTable) {
                existingButtons[0].Content = "Create";
            } else {
                existingButtons[0].Content = "Save Changes";
            }
            return existingButtons;
        }

        /// <summary>
        /// Checks run in order and the first failure is returned; null means the table was saved.
        /// </summary>
        public override ErrorType ValidateData() {
            ErrorType result = null;

            // Trimming makes a whitespace-only name count as empty; the text box is passed with
            // the message.
            if (String.IsNullOrEmpty(tbTableName.Text.Trim())) {
                result = new ErrorType(String.Format("Table name must be entered", tbTableName),
                    tbTableName);
                return result;
            }

            // A list holding only nameless rows passes here and is caught by the later count
            // check.
            if (tableDef.ColumnDefinitions.Count == 0) {
                result = new ErrorType(String.Format("Table must have at least one column"));
                return result;
            }

            IDictionary<String, ColumnDefinitionType> validatedColumnDefsByColumnName = new Dictionary<string, ColumnDefinitionType>();
            List<ColumnDefinitionType> columnDefsToReturn = new List<ColumnDefinitionType>();

            // Rows with a null or empty name are dropped; names are compared lower-cased, so "ID"
            // and "id" count as duplicates.
            foreach (ColumnDefinitionType colDef in tableDef.ColumnDefinitions) {
                if (!String.IsNullOrEmpty(colDef.ColumnName)) {
                    columnDefsToReturn.Add(colDef);
                    if (colDef.DataTypeName == null) {
                        result = new ErrorType(String.Format("No DataType selected for Column: {0}", colDef.ColumnName));
                        break;
                    }

                    if (validatedColumnDefsByColumnName.ContainsKey(colDef.ColumnName.ToLower())) {
                        result = new ErrorType(String.Format("Duplicate Column Name: {0}", colDef.ColumnName));
                        break;
                    }

                    // A row added here (negative OrdinalPosition) whose name matches a column
                    // present at load is refused.
                    if (colDef.OrdinalPosition < 0 && mapOfColumnDefByColumnNameForInitialColumns.ContainsKey(colDef.ColumnName.ToLower())) {
                        result = new ErrorType(String.Format("Column: {0} was deleted and then added back", colDef.ColumnName));
                        break;
                    }

                    validatedColumnDefsByColumnName.Add(colDef.ColumnName.ToLower(), colDef);
                }
            }

            // Any failure from the loop returns before tableDef's column list is replaced.
            if (result != null) return result;

            if (validatedColumnDefsByColumnName.Count == 0) {
                result = new ErrorType(String.Format("Table must have at least one column"));
                return result;
            }

            //because of the artificial row we add behind the scenes, we have to clean up the list of rows before
            //we actually try to save this
            this.tableDef.ColumnDefinitions = columnDefsToReturn;

            // The column list has already been replaced, so it stays filtered even if the save
            // throws; the exception's message becomes the returned error.
            try {
                if (!newTable) {
                    GlobalData.CurrentOwner.EditTable(tableDef);
                } else {
                    GlobalData.CurrentOwner.CreateTable(tableDef);
                }
            } catch (Exception e) {
                result = new ErrorType(e.Message);
            }

            return result;
        }

        #endregion

        #region private functions

        /// <summary>
        /// Clicks outside the data type column return early; a click there focuses the cell and
        /// selects it, or its row in full-row selection mode.
        /// </summary>
        private void DataGridCell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            DataGridCell cell = sender as DataGridCell;

            bool handleEditing = false;
            // An exact type comparison, so a subclass of DataGridComboBoxColumn does not count.
            if (cell.Column.GetType() == typeof(DataGridComboBoxColumn)) {
                handleEditing = true;
            }

            //column name column
            if (cell.Column.DisplayIndex == COLIDX_COLUMN_NAME) {
                DataGridRow row = FindVisualParent<DataGridRow>(cell);

                // Placeholder rows whose item is not a ColumnDefinitionType are ignored.
                if (row.Item.GetType() != typeof(ColumnDefinitionType)) return;

                //new record
                ColumnDefinitionType colDef = (ColumnDefinitionType)row.Item;
                if (colDef.OrdinalPosition >= 0) return;
            }

            //data type column
            if (cell.Column.DisplayIndex != COLIDX_DATA_TYPE) return;


            if (cell != null && !cell.IsEditing && !cell.IsReadOnly) {
                if (!cell.IsFocused) {
                    cell.Focus();
                }

                DataGrid dataGrid = FindVisualParent<DataGrid>(cell);
                if (dataGrid != null) {
                    if (dataGrid.SelectionUnit != DataGridSelectionUnit.FullRow) {
                        if (!cell.IsSelected) {
                            cell.IsSelected = true;
                        }
                    } else {
                        DataGridRow row = FindVisualParent<DataGridRow>(cell);
                        if (row != null && !row.IsSelected) {
                            row.IsSelected = true;
                        }
                    }

                    if (handleEditing) {
                        ComboBox combo = (ComboBox)cell.Content;
                        bool isDropDownOpened = combo.IsDropDownOpen;
                    }
                }
            }
        }

        /// <summary>
        /// Starts with the element itself and walks up the visual tree, returning the first element
        /// of type T; from a DataGridCell asking for DataGridRow it returns the containing row. The
        /// walk stops with null at the root or at a parent that is not a UIElement.
        /// </summary>
        private static T FindVisualParent<T>(UIElement element) where T : UIElement {
            UIElement parent = element;
            while (parent != null) {
                T correctlyTyped = parent as T;
                if (correctlyTyped != null) {
                    return correctlyTyped;
                }

                parent = VisualTreeHelper.GetParent(parent) as UIElement;
            }
            return null;
        }

        /// <summary>
        /// A new table allows every cell to be edited. Without EditColumn, the loaded
        /// columns are locked. Only columns added here (negative OrdinalPosition) can be renamed.
        /// </summary>
        private void dataGrid1_PreparingCellForEdit(object sender, DataGridPreparingCellForEditEventArgs e) {

            // For a new table the editing event is marked handled with no further checks.
            if (newTable) {
                e.EditingEventArgs.Handled = true;
                return;
            }

            // Without EditColumn, the editors of loaded rows (OrdinalPosition zero or more) are
            // disabled.
            if (!GlobalData.CurrentOwner.HasCapability(DataSourceCapability.EditColumn)) {
                if (e.Row.Item is ColumnDefinitionType && ((ColumnDefinitionType)e.Row.Item).OrdinalPosition >= 0) {
                    e.EditingElement.IsEnabled = false;
                    e.EditingEventArgs.Handled = true;
                    return;
                }
            }

            //column name column
            if (e.Column.DisplayIndex == COLIDX_COLUMN_NAME) {
                //new record
                ColumnDefinitionType colDef = (ColumnDefinitionType)e.Row.Item;
                // The cast assumes the row item is a ColumnDefinitionType; the name editor of a
                // loaded row is disabled.
                if (colDef.OrdinalPosition >= 0) {
                    e.EditingElement.IsEnabled = false;
                    e.EditingEventArgs.Handled = true;
                    return;
                }
            }

            e.EditingEventArgs.Handled = true;
        }

        /// <summary>
        /// Empty handler.
        /// </summary>
        private void dataGrid1_GotFocus(object sender, RoutedEventArgs e) {
        }

        /// <summary>
        /// Applies the same rules as the preparing handler, but cancels the edit instead of
        /// disabling the editor.
        /// </summary>
        private void dataGrid1_BeginningEdit(object sender, DataGridBeginningEditEventArgs e) {

            if (newTable) {
                e.EditingEventArgs.Handled = true;
                return;
            }

            // Without EditColumn no cell of a loaded row can enter edit mode.
            if (!GlobalData.CurrentOwner.HasCapability(DataSourceCapability.EditColumn)) {
                if (e.Row.Item is ColumnDefinitionType && ((ColumnDefinitionType)e.Row.Item).OrdinalPosition >= 0) {
                    e.Cancel = true;
                    return;
                }
            }

            //column name column
            if (e.Column.DisplayIndex == COLIDX_COLUMN_NAME) {
                //new record
                ColumnDefinitionType colDef = (ColumnDefinitionType)e.Row.Item;
                // Even with EditColumn, a loaded row's name cell cannot be edited, so only rows
                // added here can be renamed.
                if (colDef.OrdinalPosition >= 0) {
                    e.Cancel = true;
                    return;
                }
            }

            e.EditingEventArgs.Handled = true;
        }

        private void CreateOrEditTableUserControl_Loaded(object sender, RoutedEventArgs e) {

            // The data types are sorted with DataTypeDOComparerType and then used as the items of
            // the data type combo box column.
            availableDataTypes = GlobalData.CurrentOwner.GetDataTypesEx();
            IComparer<DataTypeDOType> comparer = new DataTypeDOComparerType();
            availableDataTypes.Sort(comparer);

            dgcol_DataType.ItemsSource = availableDataTypes;

            // Must be set before the bindings so "TableName" and "Description" resolve against
            // tableDef.
            this.DataContext = tableDef;
            if (tableDef.ColumnDefinitions != null) {
                foreach (ColumnDefinitionType columnDef in tableDef.ColumnDefinitions) {
                    // Add throws if two loaded columns have names that differ only in case, or if
                    // a name is null. For a new table the list is empty, so the map stays empty.
                    mapOfColumnDefByColumnNameForInitialColumns.Add(columnDef.ColumnName.ToLower(), columnDef);
                }
            }

            tbTableName.SetBinding(TextBox.TextProperty, "TableName");
            tbTableComments.SetBinding(TextBox.TextProperty, "Description");
            // Bound to the same list object that ValidateData reads; Refresh redraws rows already
            // shown.
            dataGrid1.ItemsSource = tableDef.ColumnDefinitions;
            dataGrid1.Items.Refresh();

            // Table comment controls are collapsed when the owner does not support table comments.
            if (!GlobalData.CurrentOwner.HasCapability(DataSourceCapability.TableCommentsAreSupported)) {
                lblTableComments.Visibility = Visibility.Collapsed;
                tbTableComments.Visibility = Visibility.Collapsed;
            }

            // The column comments grid column is collapsed when column comments are not supported.
            if (!GlobalData.CurrentOwner.HasCapability(DataSourceCapability.ColumnCommentsAreSupported)) {
                dgcol_Comments.Visibility = Visibility.Collapsed;
            }

            // Without DeleteColumn, rows cannot be deleted, so loaded columns cannot be
            // removed.
            if (!GlobalData.CurrentOwner.HasCapability(DataSourceCapability.DeleteColumn)) {
                dataGrid1.CanUserDeleteRows = false;
            }

            // A new table starts in the name box; an existing table starts in the comments box, or
            // in the grid when that box is hidden.
            if (newTable == true) {
                tbTableName.Focus();
            } else {
                if (!GlobalData.CurrentOwner.HasCapability(DataSourceCapability.TableCommentsAreSupported)) {
                    dataGrid1.Focus();
                } else {
                    tbTableComments.Focus();
                }
            }

        }
        #endregion
    }
}
