/*
 * Lists the relations of tables in one connection, catalog and schema. The Loaded handler fills
 * the table combo and preselects the given table. Every change of the selected table reloads the
 * grid from GlobalData.DbManager, and create, edit and delete each reload it afterwards. New
 * relations point at a related table in the same connection, catalog and schema as their source.
 * Edit runs as the dialog's OK button, so ValidateData opens CreateRelationDLG instead of checking
 * input.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TorlaTra.DataObjects;
using TorlaTra.Public;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Lists the relations of a source table and lets the user add, edit and delete them.
    /// </summary>
    public partial class ManageRelationsUserControl : RenneLorUserControl
    {
        /// <summary>
        /// Connection, catalog and schema stay fixed for the life of the control; only the table is
        /// chosen, in cmbTables.
        /// </summary>
        private string _srcConnectionGuid;
        private string _srcCatalogName;
        private string _srcSchemaName;
        /// <summary>
        /// The table preselected on load; null or empty leaves the combo with no selection.
        /// </summary>
        private string _defaultTableName;

        public ManageRelationsUserControl(string srcConnectionGuid, string srcCatalogName, string srcSchemaName, string srcTableName)
        {
            this.InitializeComponent();
            _srcConnectionGuid = srcConnectionGuid;
            _srcCatalogName = srcCatalogName;
            _srcSchemaName = srcSchemaName;
            _defaultTableName = srcTableName;
        }

        public override string GetTitle()
        {
            return "Manage Relations";
        }

        public override string GetInitialMessage()
        {
            return "A Relation leads from a row of a table to the related rows of another table.\r\nUse this form to manage the relations of a table.";
        }

        /// <summary>
        /// Delete first, then the existing buttons with OK relabelled "Edit", as in Manage Filters.
        /// </summary>
        public override Button[] GetButtons(Button[] existingButtons)
        {
            // One extra slot is added for Delete, and the existing buttons follow in their order,
            // each given the default button settings.
            Button[] newExistingButtons = new Button[existingButtons.Length + 1];

            Button delete = this.CreateDefaultButton();
            delete.Content = "Delete";
            // Delete acts at once on the grid's selection and does not go through ValidateData.
            delete.Click += this.btnDeleteSelected_Click;
            newExistingButtons[0] = delete;
            int i = 1;
            foreach (Button btn in existingButtons)
            {
                this.SetButtonDefaults(btn);
                newExistingButtons[i++] = btn;
            }
            // Index 1 holds the first existing button, which is relabelled here.
            newExistingButtons[1].Content = "Edit";

            return newExistingButtons;
        }

        /// <summary>
        /// OK (Edit) edits the selected relation; the empty error keeps the window open.
        /// </summary>
        public override ErrorType ValidateData()
        {
            // With no selection nothing is opened. The grid is reloaded only when the edit dialog
            // returns true.
            if (this.dgRelations.SelectedItem != null)
            {
                CreateRelationDLG createRelationDLG = new CreateRelationDLG((TableRelationDOType)this.dgRelations.SelectedItem);
                if (createRelationDLG.ShowDialog() == true)
                {
                    RefreshRelationsDataGrid();
                }
            }
            return new ErrorType("");
        }

        private void RenneLorUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the tables of the given catalog and schema are offered.
            ListOfTablesDOType[] listOfTables = GlobalData.CurrentOwner.GetTablesEx(_srcCatalogName, _srcSchemaName, false, false, false, null);

            this.cmbTables.ItemsSource = new List<ListOfTablesDOType>(listOfTables);
            this.cmbTables.DisplayMemberPath = "TableName";
            this.cmbTables.SelectedValuePath = "TableName";
            this.cmbTables.Items.Refresh();

            if (!string.IsNullOrEmpty(_defaultTableName))
            {
                // Selecting by name raises cmbTables_SelectionChanged, which loads that table's
                // relations; a name not in the list leaves nothing selected.
                this.cmbTables.SelectedValue = _defaultTableName;
            }
        }

        private void cmbTables_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RefreshRelationsDataGrid();
        }

        private void btnCreateNewRelation_Click(object sender, RoutedEventArgs e)
        {
            if (this.cmbTables.SelectedItem == null)
            {
                return;
            }

            // The source is the selected table. The target starts in the same connection, catalog
            // and schema, with the related table left unset for the relation form to choose.
            TableRelationDOType tableRelationDO = new TableRelationDOType();
            tableRelationDO.SrcConnectionGuid = _srcConnectionGuid;
            tableRelationDO.SrcCatalogName = _srcCatalogName;
            tableRelationDO.SrcSchemaName = _srcSchemaName;
            tableRelationDO.SrcTableName = ((ListOfTablesDOType)this.cmbTables.SelectedItem).TableName;
            tableRelationDO.TarConnectionGuid = _srcConnectionGuid;
            tableRelationDO.TarCatalogName = _srcCatalogName;
            tableRelationDO.TarSchemaName = _srcSchemaName;

            CreateRelationDLG createRelationDLG = new CreateRelationDLG(tableRelationDO);
            // A false or null result, such as a cancel, leaves the grid as it is.
            if (createRelationDLG.ShowDialog() != true)
            {
                return;
            }

            RefreshRelationsDataGrid();
        }

        private void btnDeleteSelected_Click(object sender, RoutedEventArgs e)
        {
            if (this.dgRelations.SelectedItem == null)
            {
                return;
            }
            TableRelationDOType tableRelationDO = (TableRelationDOType)this.dgRelations.SelectedItem;
            // Deletes by RelationGuid, then reloads so that the row leaves the grid.
            GlobalData.DbManager.DeleteRelation(tableRelationDO.RelationGuid);
            RefreshRelationsDataGrid();
        }

        private void RefreshRelationsDataGrid()
        {
            // With no table selected the grid keeps its current items.
            if (this.cmbTables.SelectedItem == null)
            {
                return;
            }

            string tableName = ((ListOfTablesDOType)this.cmbTables.SelectedItem).TableName;
            // Each reload reads a new list from the database, so saves made in the relation dialog
            // appear.
            List<TableRelationDOType> relations = GlobalData.DbManager.GetAllRelationsForSourceTable(_srcConnectionGuid, _srcCatalogName, _srcSchemaName, tableName);
            this.dgRelations.ItemsSource = relations;
            this.dgRelations.Items.Refresh();
        }
    }
}
