/*
 * Runs an interactive export from a source data source, optionally limited to one table, into a
 * target the user picks. Export runs the steps in a fixed order: resolve the source catalog and
 * schema, pick and connect the target, resolve the target catalog and schema, auto-map data types,
 * collect options, then pass everything to Dms. The steps share state only through the instance
 * fields, so the order matters; for example, GetExportOptions needs the mappings and target types
 * set by DoDataTypesAutoMappings. A step returning false (a cancelled dialog) ends Export quietly,
 * and any exception is reported as an error message.
 */
using System;
using System.Windows.Forms;
using TorlaTra.DataObjects;
using TorlaTra.Dialogs;
using TorlaTra.Public;
using TorlaTra.Utilities;
using TorlaTra.DbManager;
using System.Collections.Generic;
using System.Threading;
using Solvofen.Shared;
using System.Windows.Controls;

namespace TorlaTra
{
    class ExportManager
    {
        private PlugInInterface source;
        private string sourceCatalog;
        private string sourceSchema;
        private string sourceTableName;

        private PlugInInterface target;
        private string targetCatalog;
        private string targetSchema;

        private List<DataTypeDOType> sourceDataTypes;
        private List<DataTypeDOType> targetDataTypes;
        /// <summary>
        /// Proposed mapping from each source data type to a target type, produced by DataTypeMapper
        /// and shown in the options dialog for the user to adjust.
        /// </summary>
        private IDictionary<DataTypeDOType, DataTypeDOType> autoTypeMappings;

        private int commitSize;
        private int tableCopyErrorThreshold;
        private CopyModeEnum copyMode;
        private CopyModeEnum copyModeIfTableDoesNotExist;
        private string logPath;
        /// <summary>
        /// Final mappings as accepted in the options dialog; these, not autoTypeMappings, are given
        /// to Dms.
        /// </summary>
        private IDictionary<string, DataTypeMappingDOType> dataTypeMappings;

        /// <summary>
        /// Catalog, schema and table name may be null or blank. Blank catalog and schema values are
        /// resolved later, possibly by asking the user, and the table name is passed to Dms
        /// unchanged.
        /// </summary>
        internal ExportManager(PlugInInterface source,
                               String sourceCatalog,
                               String sourceSchema,
                               String sourceTableName)
        {
            this.source = source;
            this.sourceCatalog = sourceCatalog;
            this.sourceSchema = sourceSchema;
            this.sourceTableName = sourceTableName;
        }

        internal void Export()
        {
            try
            {
                // The Get* helpers call Utils.OperationEnded before showing a dialog and
                // Utils.OperationStarting after it is accepted, so they rely on this opening call.
                Utils.OperationStarting();
                // find the source catalog/schema if not among the input parameters
                if (!GetSourceCatalogAndSchema())
                {
                    return; // user cancelled the dlg
                }

                Utils.OperationEnded();

                // find the target data source
                SelectConnectionDLG selectTargetDataSourceDLG = new SelectConnectionDLG("Select DataSource to Export to");
                bool? dlgResult = selectTargetDataSourceDLG.ShowDialog();
                // A null or false dialog result both count as cancel.
                if (!dlgResult.HasValue || dlgResult == false)
                {
                    return;
                }
                
                ConnectionDOType connectionDO = selectTargetDataSourceDLG.ConnectionDO;
                
                if (connectionDO == null)
                {
                    return;
                }

                // The connection only records the plug-in's assembly GUID; the plug-in found here
                // creates the PlugInInterface used as the target.
                PlugInDOType targetPlugInDO = GlobalData.FindPlugInDOByGUID(connectionDO.AssemblyGuid);

                target = targetPlugInDO.CreateImplementation();

                if (target == null)
                {
                    return;
                }

                // The target plug-in decodes its own connection string into parameters before
                // connecting.
                ConnectionParamsType connParams = target.DecodeConnectionString(connectionDO.ConnectionString);

                if (!target.EstablishConnection(connParams))
                {
                    ShowMessage.ShowError("Connection to target data source could not be established.");
                    return;
                }
                
                // find the target catalog/schema
                Utils.OperationStarting();

                // Must run after the connection is established, because it queries the target for
                // catalog and schema names.
                if (!GetTargetCatalogAndSchema())
                {
                    return;
                }

                // Needs both source and target to be ready, since it reads the data type lists of
                // each.
                DoDataTypesAutoMappings();

                Utils.OperationEnded();

                // The dialog is filled from autoTypeMappings and targetDataTypes, so it must come
                // after the auto-mapping.
                if (!GetExportOptions())
                {
                    return;
                }

                ExecuteExport();
            }
            catch (Exception e)
            {
               // Errors from any step, including the copy in Dms, end the export with only this
               // message shown.
               ShowMessage.ShowError(e.Message);
            }
        }

        private bool GetSourceCatalogAndSchema()
        {
            // Short-circuits, so the schema is not looked up when the catalog dialog is cancelled;
            // the schema lookup also uses the sourceCatalog this call may set.
            if (!GetSourceCatalog())
            {
                return false; // user cancelled
            }

            if (!GetSourceSchema())
            {
                return false;
            }

            return true;
        }

        private bool GetTargetCatalogAndSchema()
        {
            if (!GetTargetCatalog())
            {
                return false;
            }

            if (!GetTargetSchema())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only acts when sourceCatalog is null or whitespace and the source supports catalogs.
        /// Otherwise it keeps the given value and reports success, even when no catalog names come
        /// back.
        /// </summary>
        private bool GetSourceCatalog()
        {
            if ((sourceCatalog == null) || (sourceCatalog.Trim().Length == 0))
            {
                if (source.HasCapability(DataSourceCapability.SupportsCatalogs))
                {
                    string[] catalogNames = source.GetCatalogNames();
                    if  (catalogNames != null && catalogNames.Length > 0)
                    {
                        // Example: with one catalog it is taken silently; with two or more the
                        // user must choose one.
                        if (catalogNames.Length > 1)
                        {
                            Utils.OperationEnded();
                            SelectSchemaDLG selectSchemaDLG = new SelectSchemaDLG(true, null);
                            selectSchemaDLG.ConnectionTitle = source.GetConnectionTitle();
                            selectSchemaDLG.AddSchemas(catalogNames);
                            bool? dlgResult = selectSchemaDLG.ShowDialog();
                            // Any result other than true, including null, means cancel.
                            if (dlgResult != true)
                            {
                                return false;
                            }
                            Utils.OperationStarting();
                            sourceCatalog = selectSchemaDLG.SelectedSchema;
                            // Makes the chosen catalog current on the source, so later calls on
                            // that connection work within it.
                            source.SetCurrentCatalogName(sourceCatalog);
                        }
                        else
                        {
                            sourceCatalog = catalogNames[0];
                            source.SetCurrentCatalogName(sourceCatalog);
                        }
                    }
                }
            }

            return true; // success
        }

        /// <summary>
        /// Same pattern as GetSourceCatalog, applied to schemas. Names are requested for
        /// sourceCatalog, which is still null when the source has no catalog support.
        /// </summary>
        private bool GetSourceSchema()
        {
            if ((sourceSchema == null) || (sourceSchema.Trim().Length == 0))
            {
                if (source.HasCapability(DataSourceCapability.SupportsSchemas))
                {
                    string[] schemaNames = source.GetSchemaNames(sourceCatalog);
                    if (schemaNames != null && schemaNames.Length > 0)
                    {
                        if (schemaNames.Length > 1)
                        {
                            Utils.OperationEnded();
                            SelectSchemaDLG selectSchemaDLG = new SelectSchemaDLG(false, null);
                            selectSchemaDLG.ConnectionTitle = source.GetConnectionStringForDisplay();
                            selectSchemaDLG.AddSchemas(schemaNames);
                            bool? dlgResult = selectSchemaDLG.ShowDialog();
                            if (dlgResult != true)
                            {
                                return false;
                            }
                            Utils.OperationStarting();
                            sourceSchema = selectSchemaDLG.SelectedSchema;
                            // The schema is made current only on sources without catalogs; with
                            // catalogs, the current catalog set earlier is kept and the schema is
                            // only recorded.
                            if (!source.HasCapability(DataSourceCapability.SupportsCatalogs))
                            {
                                source.SetCurrentSchemaName(sourceSchema);
                            }
                        }
                        else
                        {
                            sourceSchema = schemaNames[0];
                            if (!source.HasCapability(DataSourceCapability.SupportsCatalogs))
                            {
                                source.SetCurrentSchemaName(sourceSchema);
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Unlike the source side, there is no preset value here, so the target catalog is always
        /// resolved whenever the target supports catalogs.
        /// </summary>
        private bool GetTargetCatalog()
        {
            // get the catalog of the target - needed to create the correct filters
            if (target.HasCapability(DataSourceCapability.SupportsCatalogs))
            {
                string[] catalogNames = target.GetCatalogNames();
                if (catalogNames != null && catalogNames.Length > 0)
                {
                    if (catalogNames.Length > 1)
                    {
                        Utils.OperationEnded();
                        SelectSchemaDLG selectSchemaDLG = new SelectSchemaDLG(true, null);
                        selectSchemaDLG.ConnectionTitle = target.GetConnectionStringForDisplay();
                        selectSchemaDLG.AddSchemas(catalogNames);
                        bool? dlgResult = selectSchemaDLG.ShowDialog();
                        if (dlgResult == null || dlgResult == false)
                        {
                            return false;
                        }
                        Utils.OperationStarting();
                        targetCatalog = selectSchemaDLG.SelectedSchema;
                        target.SetCurrentCatalogName(targetCatalog);
                    }
                    else
                    {
                        targetCatalog = catalogNames[0];
                        target.SetCurrentCatalogName(targetCatalog);
                    }
                }
            }

            return true; // success
        }

        /// <summary>
        /// Mirrors GetSourceSchema for the target, using the targetCatalog that GetTargetCatalog
        /// just set.
        /// </summary>
        private bool GetTargetSchema()
        {
            // get the schema of the target - needed to create the correct filters
            if (target.HasCapability(DataSourceCapability.SupportsSchemas))
            {
                string[] schemaNames = target.GetSchemaNames(targetCatalog);
                if (schemaNames != null && schemaNames.Length > 0)
                {
                    if (schemaNames.Length > 1)
                    {
                        Utils.OperationEnded();
                        SelectSchemaDLG selectSchemaDLG = new SelectSchemaDLG(false, null);
                        selectSchemaDLG.ConnectionTitle = target.GetConnectionStringForDisplay();
                        selectSchemaDLG.AddSchemas(schemaNames);
                        bool? dlgResult = selectSchemaDLG.ShowDialog();
                        if (dlgResult == null || dlgResult == false)
                        {
                            return false;
                        }
                        Utils.OperationStarting();
                        targetSchema = selectSchemaDLG.SelectedSchema;

                        // As on the source side, the current schema is set only for targets
                        // without catalog support.
                        if (!target.HasCapability(DataSourceCapability.SupportsCatalogs))
                        {
                            target.SetCurrentSchemaName(targetSchema);
                        }
                    }
                    else
                    {
                        targetSchema = schemaNames[0];
                        if (!target.HasCapability(DataSourceCapability.SupportsCatalogs))
                        {
                            target.SetCurrentSchemaName(targetSchema);
                        }
                    }

                }
            }

            return true; // success
        }
        
        private void DoDataTypesAutoMappings()
        {
            // Both lists are kept in fields because the target list is also passed to the options
            // dialog.
            sourceDataTypes = source.GetDataTypesEx();
            targetDataTypes = target.GetDataTypesEx();

            DataTypeMapper dataTypeMapper = new DataTypeMapper(source, target);
            autoTypeMappings = dataTypeMapper.DoAutoMapping(sourceDataTypes, targetDataTypes);
        }

        /// <summary>
        /// Fields are copied from the dialog only when it is accepted; on cancel they keep their
        /// previous values and Export stops.
        /// </summary>
        private bool GetExportOptions()
        {
            CopyDatabaseOptionsDLG dlg = new CopyDatabaseOptionsDLG(false);

            dlg.SetDataMappings(autoTypeMappings, targetDataTypes, source, target);
            // The log location defaults to the user's Personal (Documents) folder; the dialog may
            // change it.
            dlg.LogPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            bool? dlgResult = dlg.ShowDialog();

            if (dlgResult == null || dlgResult == false)
            {
                return false;
            }

            dataTypeMappings = dlg.GetDataMappings;
            commitSize = dlg.CommitSize;
            tableCopyErrorThreshold = dlg.TableCopyErrorThreshold;
            copyMode = dlg.CopyMode;
            copyModeIfTableDoesNotExist = dlg.CopyModeIfTableDoesNotExist;
            logPath = dlg.LogPath;

            return true;
        }

        /// <summary>
        /// Copies the collected settings into a Dms instance and shows a progress dialog that Dms
        /// updates. It calls CopyDbObjectsInBkgnd directly, so this method blocks until the copy
        /// returns.
        /// </summary>
        private void ExecuteExport()
        {
            Dms dms = new Dms(source, target);

            dms.Mappings = dataTypeMappings;
            dms.CommitSize = commitSize;
            dms.TableCopyErrorThreshold = tableCopyErrorThreshold;
            dms.CopyMode = copyMode;
            dms.CopyModeIfTableDoesNotExist = copyModeIfTableDoesNotExist;
            dms.LogPath = logPath;

            dms.SourceCatalog = sourceCatalog;
            dms.SourceSchema = sourceSchema;
            dms.SourceTableName = sourceTableName;

            dms.TargetCatalog = targetCatalog;
            dms.TargetSchema = targetSchema;

            ProgressDLG progressDLG = new ProgressDLG();
            progressDLG.Show();
            dms.ProgressForm = progressDLG;

            dms.CopyDbObjectsInBkgnd();

            // The cancel flag is captured before the dialog is closed, and decides whether the log
            // is shown.
            bool isCancelled = progressDLG.IsCancelled;
            progressDLG.Close();

            // display a log of operations if the process was sucessful
            if (!isCancelled)
            {
                // Dms reports the log file it wrote, which ShowPage opens in a browser window.
                ShowPage(dms.LogFileName);
            }
        }

        /// <summary>
        /// Runs the same copy on a separate thread. The calling thread waits 500 ms, then pumps
        /// Windows Forms messages every 250 ms until the thread ends, which keeps the progress
        /// dialog responsive.
        /// </summary>
        private void ExecuteExportOLD()
        {
            Dms dms = new Dms(source, target);

            dms.Mappings = dataTypeMappings;
            dms.CommitSize = commitSize;
            dms.TableCopyErrorThreshold = tableCopyErrorThreshold;
            dms.CopyMode = copyMode;
            dms.LogPath = logPath;

            dms.SourceCatalog = sourceCatalog;
            dms.SourceSchema = sourceSchema;
            dms.SourceTableName = sourceTableName;

            dms.TargetCatalog = targetCatalog;
            dms.TargetSchema = targetSchema;

            ProgressDLG progressDLG = new ProgressDLG();
            progressDLG.Show();
            dms.ProgressForm = progressDLG;
            
            // Dms is started as the thread's entry point, so its fields must be fully set before
            // Start.
            Thread thread = new Thread(new ThreadStart(dms.CopyDbObjectsInBkgnd));
            thread.Start();

            Thread.Sleep(500);
            
            while (true)
            {
                // Processes pending UI messages so the progress dialog can repaint and register a
                // cancel while the worker runs.
                System.Windows.Forms.Application.DoEvents();

                if (!thread.IsAlive)
                {
                    break;
                }

                // A cancel is seen by Dms itself between tables (Thread.Abort is not supported on .NET).

                Thread.Sleep(250);
            }

            bool isCancelled = progressDLG.IsCancelled;
            progressDLG.Close();

            // display a log of operations if the process was sucessful
            if (!isCancelled)
            {
                ShowPage(dms.LogFileName);
            }
        }

        /// <summary>
        /// Opens a maximized Windows Forms window whose WebBrowser fills it and navigates to the
        /// given path. On success the form is left open and owns the browser. If any step throws,
        /// the controls created so far are disposed and the exception is rethrown to the caller.
        /// </summary>
        private void ShowPage(string url)
        {
            System.Windows.Forms.Form f = null;
            System.Windows.Forms.WebBrowser wb = null;

            try
            {
                f = new System.Windows.Forms.Form();
                wb = new System.Windows.Forms.WebBrowser();
                wb.Dock = System.Windows.Forms.DockStyle.Fill;
                wb.Navigate(url);
                f.Controls.Add(wb);
                f.WindowState = System.Windows.Forms.FormWindowState.Maximized;
                 f.Show();
            }
            catch
            {
                if (wb != null) wb.Dispose();
                if (f != null) f.Dispose();
                throw;
            }
        }
    }
}
