/*
 * Lets the user attach a set of tables, identified by connection, catalog and schema, to a schema
 * group. On load it fills the combo with the groups returned by the database manager and
 * preselects the group the tables already belong to, if there is one. Validation requires a
 * selection, then writes the chosen group's guid into the membership object and saves it. The
 * create button opens a dialog, reloads the list and selects the new group.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using TorlaTra.DataObjects;
using TorlaTra.Public;
using System.Windows.Controls;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectSchemaGroupUserControl.xaml
    /// </summary>
    public partial class SelectSchemaGroupUserControl : RenneLorUserControl
    {
        /// <summary>
        /// Membership object from the caller; its connection, catalog and schema identify the
        /// tables, and its group guid is overwritten before saving.
        /// </summary>
        private SchemaGroupMembersDOType _schemaGroupTablesDO;
        private List<SchemaGroupDOType> schemaGroupDOs;

        public SelectSchemaGroupUserControl(SchemaGroupMembersDOType schemaGroupTablesDO)
        {
            InitializeComponent();

            _schemaGroupTablesDO = schemaGroupTablesDO;
        }

        public override string GetTitle()
        {
            return "Associate Tables with a Schema Group";
        }

        public override string GetInitialMessage()
        {
            return "A Schema Group is a set of collection of tables. \r\nEach table collection may come from different data sources. \r\nA table collection that shares same or similar table structures should be grouped together as a Schema Group. ";
        }        

        public override ErrorType ValidateData()
        {
            if (cmbSchemaGroups.SelectedItem == null)
            {
                return new ErrorType("Please select a Schema Group", cmbSchemaGroups);
            }
            // Saving runs only after a selection exists, so the cast in SaveSchemaGroupTables
            // never sees a null item.
            SaveSchemaGroupTables();

            return null;
        }

        private void SaveSchemaGroupTables()
        {
             _schemaGroupTablesDO.SchemaGroupGuid = ((SchemaGroupDOType)cmbSchemaGroups.SelectedItem).SchemaGroupGuid;

            GlobalData.DbManager.SaveSchemaGroupMember(_schemaGroupTablesDO);
        }        

        private void RenneLorUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            PopulateSchemaGroupsCombo();

            SchemaGroupMembersDOType membershipDO = GlobalData.DbManager.GetSchemaGroupMembershipDetailsForMember(_schemaGroupTablesDO.ConnectionGuid, _schemaGroupTablesDO.CatalogName, _schemaGroupTablesDO.SchemaName);
            if (membershipDO != null)
            {
                foreach(SchemaGroupDOType schemaGroupDO in this.schemaGroupDOs)
                {
                    // Groups are matched by guid rather than by reference, because the combo items
                    // are loaded separately from the membership record.
                    if (schemaGroupDO.SchemaGroupGuid.Equals(membershipDO.SchemaGroupGuid))
                    {
                        cmbSchemaGroups.SelectedItem = schemaGroupDO;                        
                        break;
                    }
                }                
            }
        }

        private void btnCreateNewSchemaGroup_Click(object sender, RoutedEventArgs e)
        {            
            SchemaGroupDOType schemaGroupDO = new SchemaGroupDOType();
            CreateSchemaGroupDLG createSchemaGroupDLG = new CreateSchemaGroupDLG(schemaGroupDO);
            if(createSchemaGroupDLG.ShowDialog() != true)
            {
                //User clicked Cancel
                return;
            }

            PopulateSchemaGroupsCombo();
            cmbSchemaGroups.SelectedItem = schemaGroupDO;
        }

        private void PopulateSchemaGroupsCombo()
        {            
            // The list is reloaded on each call so that a group created in the dialog appears, and
            // the field is kept for the guid lookup in the Loaded handler.
            schemaGroupDOs = GlobalData.DbManager.GetAllSchemaGroups();
            cmbSchemaGroups.DisplayMemberPath = "Name";
            cmbSchemaGroups.ItemsSource = schemaGroupDOs;
            cmbSchemaGroups.Items.Refresh();
        }


    }
}
