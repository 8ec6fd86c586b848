/*
 * Lets the user pick a table by stepping through connection, catalog, schema and table combo
 * boxes, each filled from the one above it. Loading fills only the connection list. Choosing a
 * connection creates and connects the matching plugin implementation, then fills the first level
 * that data source supports. Picking a catalog or schema passes that choice to the plugin and
 * refills the level below. The internal properties read the final choices back, and validation
 * needs a non-blank table.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using TorlaTra.Public;
using TorlaTra.DataObjects;
using Solvofen.Shared;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectTableUserControl.xaml
    /// </summary>
    public partial class SelectTableUserControl : RenneLorUserControl
    {
        /// <summary>
        /// Connections from the global database manager, also used as the connection combo's item
        /// source.
        /// </summary>
        ConnectionDOType[] connectioDOs;
        /// <summary>
        /// Plugin implementation for the selected connection, replaced on each connection change;
        /// the catalog and schema handlers and the Populate methods all call it, so they rely on a
        /// connection having been chosen first.
        /// </summary>
        PlugInInterface owner;

        public SelectTableUserControl()
        {
            InitializeComponent();
        }

        public override string GetTitle()
        {
            return "Select Table to compare with";
        }

        public override string GetInitialMessage()
        {
            return "Select table with which the data comparison will be done.";
        }

        public override ErrorType ValidateData()
        {
            // A null selection and a whitespace-only name both fail; returning null means the page
            // is valid.
            if (cmbTables.SelectedItem == null || Convert.ToString(cmbTables.SelectedItem).Trim().Length == 0)
                return new ErrorType("You must select a table", cmbTables);

            return null;
        }

        //*******************************************
        // Internally callable properties
        //*******************************************
        internal PlugInInterface ImplOwner
        {
            get { return owner; }
        }

        internal string Catalog
        {
            // With no selection, Convert.ToString of a null object returns an empty string, so an
            // unused catalog level reads as "".
            get { return Convert.ToString(cmbCatalogs.SelectedItem); }
        }

        internal string Schema
        {
            get { return Convert.ToString(cmbSchemas.SelectedItem); }
        }

        internal string TableName
        {
            get { return Convert.ToString(cmbTables.SelectedItem); }
        }

        //*******************************************
        // Event handlers
        //*******************************************
        private void RenneLorUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The lower combos stay disabled until a connected data source reports which levels it
            // supports.
            cmbCatalogs.IsEnabled = false;
            cmbSchemas.IsEnabled = false;
            cmbTables.IsEnabled = false;

            connectioDOs = GlobalData.DbManager.GetConnectionsAvailable();

            cmbConnections.ItemsSource = connectioDOs;
            cmbConnections.DisplayMemberPath = "Title";
        }

        private void cmbConnections_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ConnectionDOType conDO = (ConnectionDOType)cmbConnections.SelectedItem;

            try
            {
                // Getting the PlugInDOType of the selected connection string and instantiate
                // the corresponding plugin implementation object.
                PlugInDOType plugInDO = GlobalData.FindPlugInDOByGUID(conDO.AssemblyGuid);
                owner = plugInDO.CreateImplementation();

                // The stored connection string is turned into parameters by the plugin itself, so
                // each source reads its own format.
                ConnectionParamsType conParms = owner.DecodeConnectionString(conDO.ConnectionString);
                bool conned = owner.EstablishConnection(conParms);
                if (!conned)
                {
                    ShowMessage.ShowError(string.Format("Unable to establish connection to: {0}",
                                                        conDO.Title));
                    cmbCatalogs.IsEnabled = false;
                    cmbSchemas.IsEnabled = false;
                    cmbTables.IsEnabled = false;
                    // Clearing the table list stops a table from an earlier connection from
                    // passing validation.
                    cmbTables.ItemsSource = null;
                    return;
                }
            }
            catch (Exception ex)
            {
                // The combos keep their earlier state here, but owner may already hold the new
                // implementation.
                ShowMessage.ShowError(ex.Message);
                return;
            }

            // Only the highest supported level is filled here; the lower ones wait for a
            // selection. For example, a source with schemas but no catalogs gets a disabled
            // catalog combo and a filled schema combo, and its tables load once a schema is
            // picked.
            if (owner.HasCapability(DataSourceCapability.SupportsCatalogs))
            {
                PopulateCatalogs();
                return;
            }

            cmbCatalogs.IsEnabled = false;
            if (owner.HasCapability(DataSourceCapability.SupportsSchemas))
            {
                PopulateSchemas();
                return;
            }

            cmbSchemas.IsEnabled = false;
            PopulateTables();
        }

        private void cmbCatalogs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The plugin's current catalog is set before listing, so later schema and table
            // queries run against it.
            owner.SetCurrentCatalogName((string)cmbCatalogs.SelectedItem);
            if (owner.HasCapability(DataSourceCapability.SupportsSchemas))
            {
                PopulateSchemas();
                return;
            }

            PopulateTables();
        }

        private void cmbSchemas_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Picking a schema always leads to tables, because schema is the last level above
            // them.
            owner.SetCurrentSchemaName((string)cmbSchemas.SelectedItem);
            PopulateTables();
        }

        /// <summary>
        /// Get the list of Catalogs from the data source and populates the ComboBox
        /// </summary>
        private void PopulateCatalogs()
        {
            string[] catalogs = owner.GetCatalogNames();
            cmbCatalogs.ItemsSource = catalogs;
            cmbCatalogs.IsEnabled = true;
        }

        /// <summary>
        /// Get the list of Schemas from the data source and populates the ComboBox
        /// </summary>
        private void PopulateSchemas()
        {
            // Without catalog support the schema query gets an empty catalog name.
            string catalog = string.Empty;
            if (owner.HasCapability(DataSourceCapability.SupportsCatalogs))
                catalog = Convert.ToString(cmbCatalogs.SelectedItem);

            string[] schemas = owner.GetSchemaNames(catalog);
            cmbSchemas.ItemsSource = schemas;
            cmbSchemas.IsEnabled = true;
        }

        /// <summary>
        /// Get the list of Tables and Views from the data source and populates the ComboBox
        /// </summary>
        private void PopulateTables()
        {
            string catalog = string.Empty;
            if (owner.HasCapability(DataSourceCapability.SupportsCatalogs))
                catalog = Convert.ToString(cmbCatalogs.SelectedItem);

            string schema = string.Empty;
            if (owner.HasCapability(DataSourceCapability.SupportsSchemas))
                schema = Convert.ToString(cmbSchemas.SelectedItem);

            // Catalog and schema come from the combos only when the source supports that level,
            // otherwise as empty strings.
            ListOfTablesDOType[] listOfTables = owner.GetTablesEx(catalog, schema, false, false, false, null);
            string[] tables = ExtractTableNames(this.owner, listOfTables);

            cmbTables.ItemsSource = tables;
            cmbTables.IsEnabled = true;
        }

        private string[] ExtractTableNames(PlugInInterface owner, ListOfTablesDOType[] listOfTables)
        {
            // The array has one slot per entry, so names keep the order the plugin returned them
            // in.
            string[] tables = new string[listOfTables.Length];
            int idx = 0;
            foreach (ListOfTablesDOType tdo in listOfTables)
            {
                tables[idx++] = tdo.TableName;
            }
            return tables;
        }
    }
}
