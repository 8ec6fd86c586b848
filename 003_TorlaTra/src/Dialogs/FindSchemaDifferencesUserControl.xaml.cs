/*
 * Compares table definitions between two chosen connections and writes an HTML report of the
 * differences. ValidateData does the whole job in sequence: it checks the inputs, opens a plug-in
 * connection for each side, asks for a catalog and schema on each side, optionally lets the user
 * adjust data type mappings, runs FindSchemaDifferences, has HTMLGenerator write the files and
 * opens the index page. ValidateData relies on btnFindDifferences, set in GetButtons, and on
 * parentDialog, set from Tag when the control loads, so both must have happened first. The
 * cancelPressed field is shared with the two picker helpers to signal that a prompt was dismissed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using TorlaTra.DataObjects;
using TorlaTra.Public;
using TorlaTra.Utilities;
using Solvofen.Shared;
using Application = System.Windows.Forms.Application;
using Button = System.Windows.Controls.Button;
using Clipboard = System.Windows.Forms.Clipboard;
using ComboBox = System.Windows.Controls.ComboBox;
using MessageBox = System.Windows.MessageBox;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for FindSchemaDifferencesUserControl.xaml
    /// </summary>
    public partial class FindSchemaDifferencesUserControl
    {
        /// <summary>
        /// Serves as the ItemsSource of both combo boxes, so a connection added by either
        /// new-connection button appears in both lists.
        /// </summary>
        private List<ConnectionDOType> connectionDOs;
        private Button btnFindDifferences;
        /// <summary>
        /// Taken from Tag when the control loads; ValidateData uses it to post progress messages.
        /// </summary>
        private BaseDialog parentDialog;
        /// <summary>
        /// Filled during ValidateData; each stays null when that source lacks catalog or schema
        /// support.
        /// </summary>
        string baseCatalog, baseSchema, catalog, schema;
        /// <summary>
        /// Set by GetCatalog, GetSchema or the mapping step when the user dismisses a prompt;
        /// ValidateData checks it after each prompt and then ends without reporting an error.
        /// </summary>
        private bool cancelPressed = false;

        public FindSchemaDifferencesUserControl()
        {
            InitializeComponent();
            // Copies the available connections into a list this control owns, so the
            // new-connection handlers can append to it.
            connectionDOs = new List<ConnectionDOType>(GlobalData.DbManager.GetConnectionsAvailable());
            cmbBaseConnection.ItemsSource = connectionDOs;
            cmbCompareWithConnection.ItemsSource = connectionDOs;
            cmbBaseConnection.DisplayMemberPath = "Title";
            cmbCompareWithConnection.DisplayMemberPath = "Title";
            // Defaults the output folder to the user's documents folder.
            txtHTMLPath.Text = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }

        public override string GetTitle()
        {
            return "Find Schema Differences";
        }

        public override string GetInitialMessage()
        {
            return "Use this form to compare tables between any two connections.\n\rAn HTML report will be created that will display \n\rtables added, deleted and modified with respect to the base connection.";
        }

        private void BtnSelectPath_Click(object sender, RoutedEventArgs e)
        {
            var f = new FolderBrowserDialog
                        {
                            Description = "Select a folder where you would like to store the generated HTML files",
                            SelectedPath = txtHTMLPath.Text,
                            ShowNewFolderButton = true
                        };
            // Any result other than OK keeps the current path.
            if (f.ShowDialog() != DialogResult.OK) return;
            txtHTMLPath.Text = f.SelectedPath;
        }

        /// <summary>
        /// Runs the entire comparison, not only validation. It returns an ErrorType for input or
        /// connection failures, and null both on success and when the user cancels a prompt.
        /// </summary>
        public override ErrorType ValidateData()
        {
            ErrorType error = null;

            var baseConnection = (ConnectionDOType)cmbBaseConnection.SelectedItem;
            var compareTo = (ConnectionDOType)cmbCompareWithConnection.SelectedItem;

            if (baseConnection == null)
            {
                error = new ErrorType("You must select the Base Connection");
                return error;
            }
            if (compareTo == null)
            {
                error = new ErrorType("You must select the Compare with Connection");
                return error;
            }

            if (txtHTMLPath == null || txtHTMLPath.Text.Trim().Length == 0)
            {
                error = new ErrorType("You must enter the Path to store HTML files");
                return error;
            }


            //If the path doesn't exist, create it
            if (!Directory.Exists(txtHTMLPath.Text.Trim()))
            {
                try
                {
                    Directory.CreateDirectory(txtHTMLPath.Text.Trim());
                }
                catch (Exception ex)
                {
                    error = new ErrorType("An exception occurred while creating the directory to store HTML path. The message was: " + ex.Message);
                    return error;
                }

                // Checked again after creation, so a path that still does not exist is reported as
                // invalid instead of being used.
                if (!Directory.Exists(txtHTMLPath.Text.Trim()))
                {
                    error = new ErrorType("The path to store HTML files is invalid.");
                    return error;
                }
            }

            // Adds a trailing backslash because the index file name below is built by plain
            // concatenation; for example C:\Reports becomes C:\Reports\ and, with prefix db1_, the
            // index becomes C:\Reports\db1_index followed by HTML_EXTENSION.
            if (!txtHTMLPath.Text.Trim().EndsWith("\\"))
                txtHTMLPath.Text = txtHTMLPath.Text.Trim() + "\\";

            PlugInInterface baseOwner = null;
            PlugInInterface compareOwner = null;

            // Each side gets its own plug-in implementation and connection; a failure on either
            // side returns a message naming that side.
            try
            {
                var baseplugInDO = GlobalData.FindPlugInDOByGUID(baseConnection.AssemblyGuid);
                baseOwner = baseplugInDO.CreateImplementation();
                var baseConnectionParams = baseOwner.DecodeConnectionString(baseConnection.ConnectionString);
                baseOwner.EstablishConnection(baseConnectionParams);
            }
            catch (Exception ex)
            {
                error = new ErrorType("Unable to connect to Base. Error: " + ex.Message);
                return error;
            }

            try
            {
                var plugInDO = GlobalData.FindPlugInDOByGUID(compareTo.AssemblyGuid);
                compareOwner = plugInDO.CreateImplementation();
                var compareConnectionParams = compareOwner.DecodeConnectionString(compareTo.ConnectionString);
                compareOwner.EstablishConnection(compareConnectionParams);

            }
            catch (Exception ex)
            {
                error = new ErrorType("Unable to connect to 'Compare this with Base'. Error: " + ex.Message);
                return error;
            }

            // Reset because the field keeps its value from an earlier run. The order matters: each
            // schema list is read for the catalog that was just chosen on the same side.
            cancelPressed = false;
            baseCatalog = GetCatalog(baseOwner, "Select Base Catalog");
            if (cancelPressed) return null;
            baseSchema = GetSchema(baseOwner, baseCatalog, "Select Base Schema");
            if (cancelPressed) return null;

            catalog = GetCatalog(compareOwner, "Select Target Catalog");
            if (cancelPressed) return null;
            schema = GetSchema(compareOwner, catalog, "Select Target Schema");
            if (cancelPressed) return null;

            IDictionary<DataTypeDOType, DataTypeDOType> mappings = null;
            IDictionary<string, DataTypeMappingDOType> userMappings = null;

            // Compares the two implementation objects by reference; only when they differ are data
            // types mapped, otherwise userMappings stays null for FindDifferences.
            if (baseOwner != compareOwner)
            {
                var baseDataTypes = baseOwner.GetDataTypesEx();
                var compareDataTypes = compareOwner.GetDataTypesEx();

                var mapper = new DataTypeMapper(baseOwner, compareOwner);
                // The automatic mapping only seeds the dialog below; the mappings passed on are
                // whatever the user confirms there.
                mappings = mapper.DoAutoMapping(baseDataTypes, compareDataTypes);

                var dtMappingsDlg = new CopyDatabaseOptionsDLG(showOnlyMapper: true);
                dtMappingsDlg.SetDataMappings(mappings, compareDataTypes , baseOwner, compareOwner);
                dtMappingsDlg.LogPath = Application.UserAppDataPath;
                var result = dtMappingsDlg.ShowDialog();

                // A closed or cancelled mapping dialog counts as a cancel; error is still null
                // here, so nothing is reported.
                if (result == null || result == false)
                {
                    cancelPressed = true;
                    return error;
                }

                userMappings =  dtMappingsDlg.GetDataMappings;
            }

            // Disables the action button while the comparison and report generation run
            // synchronously on this thread.
            btnFindDifferences.IsEnabled = false;
            parentDialog.ShowMessage("Finding differences...", MessageType.Info);
            // Lets pending window messages be processed so the status text can appear before the
            // blocking work starts.
            Application.DoEvents();
            var findDifferences = new FindSchemaDifferences(baseOwner, compareOwner);
            findDifferences.FindDifferences(baseCatalog, baseSchema, catalog, schema, userMappings);

            parentDialog.ShowMessage("Generating HTML files...", MessageType.Info);
            Application.DoEvents();

            // The generator writes into the normalized path using the user's prefix, and the index
            // name built below follows the same path plus prefix pattern.
            var htmlGenerator = new HTMLGenerator(compareOwner, txtHTMLPath.Text.Trim(), txtPrefix.Text);
            htmlGenerator.SaveSchemaDifferencesAsHTML(findDifferences, baseOwner, baseCatalog, baseSchema, catalog, schema);
            
            btnFindDifferences.IsEnabled = true;
            parentDialog.ShowMessage("HTML files successfully generated...", MessageType.Info);
            Application.DoEvents();

            var htmlIndexFileName = txtHTMLPath.Text.Trim() + txtPrefix.Text + "index" + HTMLGenerator.HTML_EXTENSION;
            try
            {
                // With UseShellExecute the index page opens in the default handler for its file
                // type; a failure is shown to the user but does not become a validation error.
                Process.Start(new ProcessStartInfo(htmlIndexFileName) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                ShowMessage.ShowError(ex.Message);
            }

            return error;
        }

        /// <summary>
        /// Relabels the first host button and keeps a reference so ValidateData can disable it
        /// while working; the array must hold at least one button.
        /// </summary>
        public override Button[] GetButtons(Button[] existingButtons)
        {
            existingButtons[0].Content = "Find Differences";
            btnFindDifferences = existingButtons[0];
            return existingButtons;
        }

        /// <summary>
        /// Returns the single catalog without prompting, asks the user to pick when there are zero
        /// or several, and returns null when catalogs are unsupported; a null result with
        /// cancelPressed set means the picker was dismissed.
        /// </summary>
        private string GetCatalog(PlugInInterface owner, string connectionTitle)
        {
            string catalog = null;
            if (owner.HasCapability(DataSourceCapability.SupportsCatalogs))
            {
                var catalogs = owner.GetCatalogNames();

                // A length of zero also falls through to the picker, which then opens with an
                // empty list.
                if (catalogs.Length == 1)
                {
                    catalog = catalogs[0];
                }
                else
                {
                    var dlg = new SelectSchemaDLG(true);
                    dlg.ConnectionTitle = connectionTitle;
                    dlg.AddSchemas(catalogs);
                    var result = dlg.ShowDialog();
                    if (result == null || result == false)
                    {
                        cancelPressed = true;
                        return null;
                    }
                    catalog = dlg.SelectedSchema;
                }
            }

            return catalog;
        }

        /// <summary>
        /// Mirrors GetCatalog for schemas, listing only the schemas of the given catalog, which may
        /// be null when the source has no catalogs.
        /// </summary>
        private string GetSchema(PlugInInterface owner, string catalog, string connectionTitle)
        {
            string schema = null;
            if (owner.HasCapability(DataSourceCapability.SupportsSchemas))
            {
                var schemas = owner.GetSchemaNames(catalog);

                if (schemas.Length == 1)
                {
                    schema = schemas[0];
                }
                else
                {
                    var dlg = new SelectSchemaDLG(false);
                    dlg.ConnectionTitle = connectionTitle;
                    dlg.AddSchemas(schemas);
                    var result = dlg.ShowDialog();
                    if (result == null || result == false)
                    {
                        cancelPressed = true;
                        return null;
                    }
                    schema = dlg.SelectedSchema;
                }
            }
            return schema;
        }

        /// <summary>
        /// Prints each difference category to the console in a fixed order: tables added, tables
        /// deleted, then columns added, deleted and modified.
        /// </summary>
        private void WriteDifferences(FindSchemaDifferences fsd)
        {
            WriteTablesAdded(fsd);
            WriteTablesDeleted(fsd);
            WriteColumnsAdded(fsd);
            WriteColumnsDeleted(fsd);
            WriteColumnsModified(fsd);
        }

        private void WriteTablesAdded(FindSchemaDifferences fsd)
        {
            foreach (var tableName in fsd.TablesAdded)
            {
                Console.WriteLine("Table Added: " + tableName);
            }
        }

        private void WriteTablesDeleted(FindSchemaDifferences fsd)
        {
            foreach (var tableName in fsd.TablesDeleted)
            {
                Console.WriteLine("Table Deleted: " + tableName);
            }
        }

        private void WriteColumnsAdded(FindSchemaDifferences fsd)
        {
            // Each entry groups the affected columns under their table, so the table name is
            // printed once followed by one line per column.
            foreach (var tableWithcolumnsAdded in fsd.ColumnsAdded)
            {
                Console.WriteLine("Columns added to table: " + tableWithcolumnsAdded.TableName);
                foreach (var columnDefinition in tableWithcolumnsAdded.ColumnDefinitions)
                {
                    Console.WriteLine("Added Column name: " + columnDefinition.ColumnName);
                }
            }
        }

        private void WriteColumnsDeleted(FindSchemaDifferences fsd)
        {
            foreach (var tableWithcolumnsDeleted in fsd.ColumnsDeleted)
            {
                Console.WriteLine("Columns deleted from table: " + tableWithcolumnsDeleted.TableName);
                foreach (var columnDefinition in tableWithcolumnsDeleted.ColumnDefinitions)
                {
                    Console.WriteLine("Deleted Column name: " + columnDefinition.ColumnName);
                }
            }
        }

        private void WriteColumnsModified(FindSchemaDifferences fsd)
        {
            foreach (var tableWithcolumnsModified in fsd.ColumnsModified)
            {
                Console.WriteLine("Columns modified in table: " + tableWithcolumnsModified.TableName);
                foreach (var columnDefinition in tableWithcolumnsModified.ColumnDefinitions)
                {
                    Console.WriteLine("Modified Column name: " + columnDefinition.ColumnName);
                }
            }
        }

        private void RenneLorUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The cast throws if Tag holds anything other than a BaseDialog.
            parentDialog = (BaseDialog)Tag;
        }

        private void BtnNewBaseConnection_Click(object sender, RoutedEventArgs e)
        {
            var connectionDlg = new NewConnectionDLG(null, false);
            var result = connectionDlg.ShowDialog();
            if (result == null || result == false) return;

            // Items.Refresh is needed on both combo boxes because the plain List raises no change
            // notifications; the new connection is then selected as the base.
            connectionDOs.Add(connectionDlg.NewConnectionDO);
            cmbBaseConnection.Items.Refresh();
            cmbCompareWithConnection.Items.Refresh();
            cmbBaseConnection.SelectedItem = connectionDlg.NewConnectionDO;
        }

        private void BtnNewConnection_Click(object sender, RoutedEventArgs e)
        {
            var connectionDlg = new NewConnectionDLG(null, false);
            var result = connectionDlg.ShowDialog();
            if (result == null || result == false) return;

            // Same steps as the base handler, but the new connection is selected on the compare
            // side.
            connectionDOs.Add(connectionDlg.NewConnectionDO);
            cmbBaseConnection.Items.Refresh();
            cmbCompareWithConnection.Items.Refresh();
            cmbCompareWithConnection.SelectedItem = connectionDlg.NewConnectionDO;
        }
    }
}
