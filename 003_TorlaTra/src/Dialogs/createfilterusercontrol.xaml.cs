/*
 * Edits a table filter, which is a SQL WHERE fragment plus an optional column set, for the table
 * identified in the FilterDOType passed to the constructor. The Loaded handler shows the table
 * name, fills the column list and the column-set combo, then copies the filter's existing values
 * into the controls. Double-clicking a column inserts its name into the where-clause box.
 * ValidateData checks the fields and proves the clause by running a count query against the table.
 * It then writes the values into the same filter object and adds or updates it through
 * GlobalData.DbManager.
 */
using System.Collections.Generic;
using System.Windows;
using TorlaTra.DataObjects;
using TorlaTra.Public;

namespace TorlaTra.Dialogs
{
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
	/// Interaction logic for CreateFilterUserControl.xaml
	/// </summary>
    public partial class CreateFilterUserControl : RenneLorUserControl
    {
        #region Fields (2) 

        /// <summary>
        /// This is the caller's object and is changed in place, so the caller sees the edits once
        /// ValidateData succeeds.
        /// </summary>
        private FilterDOType _filterDO;
        /// <summary>
        /// Holds the column metadata bound to lvColumns; the double-click handler reads names from
        /// its selected items.
        /// </summary>
        private List<Solvofen.Shared.ListOfColumnsDOType> _columns;

        #endregion Fields 

        #region Constructors (1) 

        public CreateFilterUserControl(FilterDOType filterDO)
        {
            InitializeComponent();
            _filterDO = filterDO;
        }

        #endregion Constructors 

        #region Methods (6) 

        // Public Methods (3) 

        public override string GetTitle()
        {
            return "Create Table Filter";
        }

        public override string GetInitialMessage()
        {
            return "A Filter is simply a SQL fragment that represents the WHERE Clause of a SQL Statement.\r\nYou can create as many Filters as you want for a single table.\r\nUse this form to create/edit a filter.";
        }

        public override ErrorType ValidateData()
        {
            if(string.IsNullOrEmpty(txtTitle.Text.Trim()))
            {
                return new ErrorType("Title must be entered", txtTitle);
            }

            if(string.IsNullOrEmpty(txtWhereClause.Text.Trim()))
            {
                return new ErrorType("Where Clause must be entered", txtWhereClause);
            }

            // The leading keyword is stripped so the fragment can be appended after the query's
            // own " Where ". For example, "  WHERE id = 1" trims to "WHERE id = 1", and Remove(0,
            // 6) leaves "id = 1". The match needs a trailing space, so "where" followed by a tab
            // or newline is left alone.
            if (txtWhereClause.Text.Trim().StartsWith("where ", System.StringComparison.CurrentCultureIgnoreCase))
            {
                txtWhereClause.Text = txtWhereClause.Text.Trim().Remove(0, 6);
            }

            string tableFullName = GlobalData.CurrentOwner.GetFullyQualifiedTableName(_filterDO.CatalogName,
                                                                                      _filterDO.SchemaName,
                                                                                      _filterDO.TableName);
            // For example, with table name T and clause "id = 1", the statement becomes "Select
            // count(*) From T Where id = 1".
            string sqlStatement = "Select count(*) From " + tableFullName + " Where " + txtWhereClause.Text;
            
            try
            {
                QueryData query = new QueryData();
                query.SqlStatement = sqlStatement;
                // Parameter names are extracted before execution. Any exception from extraction or
                // from running the query is reported as an invalid clause on the where-clause box.
                query.ExtractQueryParameterNames();
                GlobalData.CurrentOwner.ExecuteQuery(query);
            }
            catch(System.Exception exc)
            {
                return new ErrorType("Where Clause is invalid. \n\rException: " + exc.Message, txtWhereClause);
            }
            
            // The filter object changes only after the test query succeeds, so a rejected clause
            // leaves its fields as they were.
            _filterDO.Title = txtTitle.Text;
            _filterDO.WhereClause = txtWhereClause.Text;

            // The "<None>" placeholder is also a ColumnSetDOType. Choosing it assigns whatever
            // ColumnSetGuid that placeholder carries; only an empty selection takes the null
            // branch.
            if(cmbColumnSets.SelectedItem!=null)
            {
                ColumnSetDOType columnSet = (ColumnSetDOType) cmbColumnSets.SelectedItem;
                _filterDO.ColumnSetGuid = columnSet.ColumnSetGuid;
            } else
            {
                _filterDO.ColumnSetGuid = null;
            }

            // A null or empty FilterGuid marks a filter not yet stored, so it is added; otherwise
            // the stored filter is updated.
            if (string.IsNullOrEmpty(_filterDO.FilterGuid))
            {
                GlobalData.DbManager.AddFilter(_filterDO);
            }
            else
            {
                GlobalData.DbManager.UpdateFilter(_filterDO);
            }

            return null;
        }

        private void RenneLorUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            string tableFullName = GlobalData.CurrentOwner.GetFullyQualifiedTableName(_filterDO.CatalogName,
                                                                                      _filterDO.SchemaName,
                                                                                      _filterDO.TableName);
            lblTableName.Content = tableFullName;

            // The lists are filled before the saved values are applied, so the combo has its items
            // when SelectedItem is set below.
            PopulateColumnsListView();
            PopulateColumnSetCombo();
            
            txtTitle.Text = _filterDO.Title;
            txtWhereClause.Text = _filterDO.WhereClause;

            if(!string.IsNullOrEmpty(_filterDO.ColumnSetGuid))
            {
                ColumnSetDOType columnSet = GlobalData.DbManager.GetColumnSetByColumnSetGuid(_filterDO.ColumnSetGuid);
                cmbColumnSets.SelectedItem = columnSet;
            }

            txtTitle.Focus();
        }

        private void PopulateColumnSetCombo()
        {
            List<ColumnSetDOType> columnSets = GlobalData.DbManager.GetColumnSetsForTable(_filterDO.ConnectionGuid, _filterDO.CatalogName, _filterDO.SchemaName, _filterDO.TableName, true);
            // The ColumnSetDOType instance serves as the comparer. Sorting happens before "<None>"
            // is inserted, which keeps the placeholder at index 0.
            columnSets.Sort(new ColumnSetDOType());

            ColumnSetDOType none = new ColumnSetDOType();
            none.Name = "<None>";
            columnSets.Insert(0, none);    

            cmbColumnSets.ItemsSource = columnSets;
            cmbColumnSets.DisplayMemberPath = "Name";
            cmbColumnSets.Items.Refresh();
        }

        private void PopulateColumnsListView()
        {
            _columns = GlobalData.CurrentOwner.GetTableColumnsEx(_filterDO.CatalogName, _filterDO.SchemaName, _filterDO.TableName, null, false);

            lvColumns.ItemsSource = _columns;
            lvColumns.DisplayMemberPath = "ColumnName";
            lvColumns.Items.Refresh();
        }

        #endregion Methods 

        private void lvColumns_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click that lands on no selected column does nothing.
            if(lvColumns.SelectedItem==null)
            {
                return;
            }

            // The caret position is read before Text is replaced. For example, inserting "Name" at
            // caret 0 into "x = 1" gives "Namex = 1".
            txtWhereClause.Text = txtWhereClause.Text.Insert(txtWhereClause.CaretIndex, ((Solvofen.Shared.ListOfColumnsDOType)lvColumns.SelectedItem).ColumnName);
            txtWhereClause.CaretIndex += ((Solvofen.Shared.ListOfColumnsDOType)lvColumns.SelectedItem).ColumnName.Length;
        }
    }
}
