/*
 * Builds or edits one relation in a dialog. The Loaded handler fills the source table label, the
 * source-column choices, a copy of the stored column pairs, the related-table list and the text
 * boxes. Picking a related table fills the related-column choices. ValidateData commits the grid,
 * checks the input, writes it into the relation object and adds or updates the relation through
 * GlobalData.DbManager. _fields is shared by the grid and ValidateData but is created only in the
 * Loaded handler, so ValidateData depends on Loaded having run.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TorlaTra.DataObjects;
using TorlaTra.Public;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Creates a relation, or edits one that has a RelationGuid: its title, the related table of the
    /// same schema, the condition a source row must meet, and the column pairs rows are matched on.
    /// </summary>
    public partial class CreateRelationUserControl : RenneLorUserControl
    {
        /// <summary>
        /// The relation passed in; ValidateData writes the form into it only after every check has
        /// passed.
        /// </summary>
        private TableRelationDOType _tableRelationDO;
        /// <summary>
        /// The column pairs bound to dgFields; null until the Loaded handler runs.
        /// </summary>
        private List<TableRelationFieldDOType> _fields;

        public CreateRelationUserControl(TableRelationDOType tableRelationDO)
        {
            InitializeComponent();
            _tableRelationDO = tableRelationDO;
        }

        public override string GetTitle()
        {
            return "Create Table Relation";
        }

        public override string GetInitialMessage()
        {
            return "A Relation shows, for a row of the source table, the rows of the related table whose columns\r\nmatch the row's columns (or fixed values). Use this form to create/edit a relation.";
        }

        public override ErrorType ValidateData()
        {
            // Commits a row still being edited so that its values are in _fields before they are
            // checked.
            dgFields.CommitEdit(DataGridEditingUnit.Row, true);

            if (string.IsNullOrEmpty(txtTitle.Text.Trim()))
            {
                return new ErrorType("Title must be entered", txtTitle);
            }

            if (cmbTargetTables.SelectedItem == null)
            {
                return new ErrorType("Related table must be selected", cmbTargetTables);
            }

            if (_fields.Count == 0)
            {
                return new ErrorType("At least one column pair must be entered");
            }

            // A row passes when it has a related column plus either a source column or a fixed
            // value. For example, TarColumnName and TarColumnValue set with no SrcColumnName
            // passes, while a row with only SrcColumnName fails.
            foreach (TableRelationFieldDOType fieldDO in _fields)
            {
                if (string.IsNullOrEmpty(fieldDO.TarColumnName) ||
                    (string.IsNullOrEmpty(fieldDO.SrcColumnName) && string.IsNullOrEmpty(fieldDO.TarColumnValue)))
                {
                    return new ErrorType("Each row needs a related table column and a source column or a fixed value");
                }
            }

            _tableRelationDO.Title = txtTitle.Text.Trim();
            _tableRelationDO.TarTableName = ((ListOfTablesDOType)cmbTargetTables.SelectedItem).TableName;
            _tableRelationDO.SrcWhereClause = txtSrcWhereClause.Text.Trim();
            // The relation now holds the edited list itself, not a copy of it.
            _tableRelationDO.RelationFields = _fields;

            bool saved;
            // No RelationGuid means a new relation, which is added together with its
            // RelationFields. An existing relation is updated, and then its stored column pairs
            // are replaced.
            if (string.IsNullOrEmpty(_tableRelationDO.RelationGuid))
            {
                saved = GlobalData.DbManager.AddRelation(_tableRelationDO);
            }
            else
            {
                saved = GlobalData.DbManager.UpdateRelation(_tableRelationDO);
                if (saved)
                {
                    // Each pair gets the relation's guid and a 1-based sequence number in grid
                    // order; three rows get Sno 1, 2 and 3.
                    for (int i = 0; i < _fields.Count; i++)
                    {
                        _fields[i].RelationGuid = _tableRelationDO.RelationGuid;
                        _fields[i].Sno = i + 1;
                    }
                    // The old pairs are deleted before the new list is added, so rows removed in
                    // the grid don't stay stored.
                    GlobalData.DbManager.DeleteRelationFieldsForRelation(_tableRelationDO.RelationGuid);
                    GlobalData.DbManager.AddRelationFieldsForRelation(_fields);
                }
            }

            // saved holds only the result of AddRelation or UpdateRelation.
            if (!saved)
            {
                return new ErrorType("Relation could not be saved");
            }
            return null;
        }

        private void RenneLorUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The label shows the source table's fully qualified name as the current owner builds
            // it.
            lblSourceTableName.Content = GlobalData.CurrentOwner.GetFullyQualifiedTableName(_tableRelationDO.SrcCatalogName,
                                                                                             _tableRelationDO.SrcSchemaName,
                                                                                             _tableRelationDO.SrcTableName);

            // The source-column choices are filled once, because the source table can't change in
            // this form.
            dgcSrcColumnName.ItemsSource = GetColumnNames(_tableRelationDO.SrcCatalogName, _tableRelationDO.SrcSchemaName, _tableRelationDO.SrcTableName);

            // The fields are edited in a copy, so a cancelled edit leaves the relation unchanged.
            _fields = new List<TableRelationFieldDOType>();
            // An existing relation takes its pairs from the object if it holds them, otherwise
            // from the database. A new relation starts with an empty list.
            if (!string.IsNullOrEmpty(_tableRelationDO.RelationGuid))
            {
                List<TableRelationFieldDOType> storedFields = _tableRelationDO.RelationFields;
                if (storedFields == null)
                {
                    storedFields = GlobalData.DbManager.GetAllRelationsFieldsForRelation(_tableRelationDO.RelationGuid);
                }
                foreach (TableRelationFieldDOType fieldDO in storedFields)
                {
                    // Only the two column names and the fixed value are copied; RelationGuid and
                    // Sno are set again before an update is saved.
                    TableRelationFieldDOType copy = new TableRelationFieldDOType();
                    copy.TarColumnName = fieldDO.TarColumnName;
                    copy.SrcColumnName = fieldDO.SrcColumnName;
                    copy.TarColumnValue = fieldDO.TarColumnValue;
                    _fields.Add(copy);
                }
            }
            dgFields.ItemsSource = _fields;

            // The related-table list is limited to the relation's target catalog and schema.
            ListOfTablesDOType[] listOfTables = GlobalData.CurrentOwner.GetTablesEx(_tableRelationDO.TarCatalogName, _tableRelationDO.TarSchemaName, false, false, false, null);
            cmbTargetTables.ItemsSource = new List<ListOfTablesDOType>(listOfTables);
            cmbTargetTables.DisplayMemberPath = "TableName";
            // SelectedValuePath is set before SelectedValue, so the stored TarTableName selects
            // the matching item by name. That selection raises SelectionChanged, which fills the
            // related-column choices.
            cmbTargetTables.SelectedValuePath = "TableName";
            if (!string.IsNullOrEmpty(_tableRelationDO.TarTableName))
            {
                cmbTargetTables.SelectedValue = _tableRelationDO.TarTableName;
            }

            txtTitle.Text = _tableRelationDO.Title;
            txtSrcWhereClause.Text = _tableRelationDO.SrcWhereClause;
            txtTitle.Focus();
        }

        private void cmbTargetTables_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With no selection the related-column choices keep their previous list.
            if (cmbTargetTables.SelectedItem == null)
            {
                return;
            }
            dgcTarColumnName.ItemsSource = GetColumnNames(_tableRelationDO.TarCatalogName, _tableRelationDO.TarSchemaName,
                ((ListOfTablesDOType)cmbTargetTables.SelectedItem).TableName);
        }

        /// <summary>
        /// Returns a new list on each call, in the order the current owner gives the columns.
        /// </summary>
        private List<string> GetColumnNames(string catalog, string schema, string tableName)
        {
            List<string> columnNames = new List<string>();
            foreach (Solvofen.Shared.ListOfColumnsDOType column in GlobalData.CurrentOwner.GetTableColumnsEx(catalog, schema, tableName, null, true))
            {
                columnNames.Add(column.ColumnName);
            }
            return columnNames;
        }
    }
}
