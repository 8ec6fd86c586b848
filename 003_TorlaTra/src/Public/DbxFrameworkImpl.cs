/*
 * Carries out framework calls from plug-ins against the main window: showing results in the active
 * connection tab's grid, refreshing catalogs, closing connections, tips, query dialogs, table
 * export and HTML output. Every main-window call goes through Application.Current.MainWindow cast
 * to MainWindow, so these calls belong on the UI thread. Data comparison runs in two steps.
 * CompareDataInTablesUI asks for the base table and an output folder. CompareDataInTables then
 * reads both tables whole, keys their rows with RowKey and sorts them into added, modified and
 * deleted tables, which HTMLGenerator writes while a progress form is updated.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using TorlaTra.DataObjects;
using TorlaTra.Dialogs;
using TorlaTra.Utilities;
using Solvofen.Shared;

namespace TorlaTra.Public
{
    /// <summary>
    /// The program's side of IDbxFramework: what plug-ins and the connection tabs ask of the
    /// main window.
    /// </summary>
    public class DbxFrameworkImpl : IDbxFramework
    {
        // Tip subjects for ShowTip and Utils.GetRandomTip
        public const int TIP_ON_FRAMEWORK = 0;
        public const int TIP_ON_ACCESS = 1;
        public const int TIP_ON_SQL_SERVER = 2;
        public const int TIP_ON_MYSQL = 3;
        public const int TIP_ON_ORACLE = 4;
        public const int TIP_ON_IBM_DB2 = 5;
        public const int TIP_ON_SQLITE = 6;

        /// <summary>
        /// A single shared instance, created when the class is first used.
        /// </summary>
        public static readonly DbxFrameworkImpl Instace = new DbxFrameworkImpl();

        private static MainWindow GetMainWindow()
        {
            // The cast throws if the application's main window is not a MainWindow.
            return (MainWindow)Application.Current.MainWindow;
        }

        /// <summary>
        /// Shows the table in the results grid of the active connection tab.
        /// </summary>
        public void ShowDataInGrid(DataTable itemsSource, string gridCaption = "")
        {
            ConnectionTabItemUserControl uc = GetMainWindow().GetActiveConnectionTabItemUserControl();
            // With no active connection tab the call does nothing.
            if (uc == null)
                return;
            // A null table clears the grid and resets its stats. Otherwise the grid binds to the
            // table's DefaultView and the stats show its row count.
            uc.GetActiveResultsGrid().ItemsSource = itemsSource == null ? null : itemsSource.DefaultView;
            uc.GetActiveResultsGrid().Items.Refresh();
            uc.GetActiveResultsTab().SetSQLExecutedStatus(gridCaption);
            if (itemsSource == null)
                uc.GetActiveResultsTab().ResetSQLExecutionStatsStatus();
            else
                uc.GetActiveResultsTab().SetSQLExecutionStatsStatus(itemsSource.Rows.Count, 0);
        }

        public void RefreshCatalogs()
        {
            GetMainWindow().RefreshCatalogs();
        }

        public void ExportTable(PlugInInterface source, string sourceCatalog, string sourceSchema, string sourceTableName = null)
        {
            // A new ExportManager is made for each call; nothing is kept between exports.
            new ExportManager(source, sourceCatalog, sourceSchema, sourceTableName).Export();
        }

        /// <summary>
        /// Asks for a folder, then writes the schema's objects there as HTML pages.
        /// </summary>
        public void GenerateSchemaHTML(PlugInInterface owner, string catalog, string schema)
        {
            GetFolderDLG dlg = new GetFolderDLG();
            bool? result = dlg.ShowDialog();
            // Both null and false mean the folder was not confirmed, so nothing is generated.
            if (result == null || result == false)
                return;
            new HTMLGenerator(owner, dlg.SelectedPath, null).GetSchemaAsHTML(catalog, schema);
        }

        public void CloseConnection(string connectionGuid)
        {
            GetMainWindow().CloseConnection(connectionGuid);
        }

        public void ShowTip(int tipId)
        {
            GetMainWindow().ShowTip(Utils.GetRandomTip(tipId));
        }

        public void CreateQuery(string catalogName, string schemaName)
        {
            QueryDOType queryDO = new QueryDOType();
            // The new query takes its connection from GlobalData.CurrentOwner, not from a
            // parameter.
            queryDO.ConnectionGuid = GlobalData.CurrentOwner.GetConnectionGuid();
            queryDO.CatalogName = catalogName;
            queryDO.SchemaName = schemaName;
            new CreateQueryDLG(queryDO).ShowDialog();
        }

        public void EditQuery(QueryDOType queryDO)
        {
            new CreateQueryDLG(queryDO).ShowDialog();
        }

        /// <summary>
        /// Compares the rows of currentTable with those of a base table the user selects, matched
        /// on the base table's primary key (on all columns when it has none), and writes the rows
        /// added, modified and deleted as HTML pages to a folder the user selects.
        /// </summary>
        public void CompareDataInTablesUI(PlugInInterface currentOwner, TableDefinitionType currentTable)
        {
            // Cancelling either dialog ends the comparison before any row is read.
            SelectTableDLG tableDlg = new SelectTableDLG();
            bool? result = tableDlg.ShowDialog();
            if (result == null || result == false)
                return;
            GetFolderDLG folderDlg = new GetFolderDLG();
            result = folderDlg.ShowDialog();
            if (result == null || result == false)
                return;

            PlugInInterface baseOwner = tableDlg.ImplOwner;
            // The base table is read through the owner SelectTableDLG returns, and the current
            // table through currentOwner.
            TableDefinitionType baseTable = baseOwner.GetTableDefinition(tableDlg.Catalog, tableDlg.Schema, tableDlg.TableName);

            CompareDataProgressForm progressForm = new CompareDataProgressForm();
            progressForm.TableBeingCompared = currentOwner.GetFullyQualifiedTableName(currentTable.Catalog, currentTable.Schema, currentTable.TableName);
            progressForm.BaseTable = baseOwner.GetFullyQualifiedTableName(baseTable.Catalog, baseTable.Schema, baseTable.TableName);
            progressForm.Status = "Reading rows...";
            // The form is opened with Show, not ShowDialog, so this method keeps running. The
            // DoEvents calls let the form repaint while the comparison holds the UI thread.
            progressForm.Show();
            try
            {
                Utils.DoEvents();
                DataTable dtNewRows, dtModifiedRows, dtDeletedRows;
                // The callback runs once per compared row; it copies the four counts to the form
                // and pumps messages.
                CompareDataInTables(currentOwner, currentTable, baseOwner, baseTable, (total, processed, added, modified) =>
                {
                    progressForm.TotalNumberOfRecsToProcess = total;
                    progressForm.TotalNumberOfRecsProcessed = processed;
                    progressForm.NumberAdded = added;
                    progressForm.NumberModified = modified;
                    Utils.DoEvents();
                }, out dtNewRows, out dtModifiedRows, out dtDeletedRows);
                // Deleted rows are known only after every row has been processed, so their count
                // is set once, here.
                progressForm.NumberDeleted = dtDeletedRows.Rows.Count;
                progressForm.Status = "Generating HTML files...";
                Utils.DoEvents();

                string indexFileName = new HTMLGenerator(currentOwner, folderDlg.SelectedPath, null).EmitTableDifferences(baseOwner, baseTable,
                    currentOwner, currentTable, dtNewRows, dtModifiedRows, dtDeletedRows);
                // UseShellExecute opens the index file with the program registered for its type.
                Process.Start(new ProcessStartInfo(indexFileName) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                // A failure in reading, comparing or writing is shown as an error. The finally
                // block closes the progress form whether the try block succeeds or fails.
                ShowMessage.ShowError(ex.Message);
            }
            finally
            {
                progressForm.Close();
            }
        }

        /// <summary>
        /// The rows of currentTable matched with those of baseTable: added, modified (each compared row followed by
        /// its base row) and deleted. rowProcessed gets the total, the rows processed, added and modified after each row.
        /// </summary>
        private void CompareDataInTables(PlugInInterface currentOwner, TableDefinitionType currentTable, PlugInInterface baseOwner, TableDefinitionType baseTable,
            Action<int, int, int, int> rowProcessed, out DataTable dtNewRows, out DataTable dtModifiedRows, out DataTable dtDeletedRows)
        {
            // Both tables are read whole into memory before any comparison starts.
            DataTable dtCompared = currentOwner.ExecuteSelectSQL(currentOwner.GetSelectSQL(currentTable.Catalog, currentTable.Schema, currentTable.TableName, null), null);
            DataTable dtBase = baseOwner.ExecuteSelectSQL(baseOwner.GetSelectSQL(baseTable.Catalog, baseTable.Schema, baseTable.TableName, null), null);

            List<string> keyColumns = new List<string>();
            // Key columns come from the base table's primary key; a key on Id gives [Id]. With no
            // primary key, every base column is a key, so any change to a row shows as one deleted
            // and one added row rather than as a modified row.
            IndexDO primaryKey = baseOwner.GetPrimaryKeys(baseTable.Catalog, baseTable.Schema, baseTable.TableName);
            if (primaryKey != null)
                foreach (IndexField field in primaryKey.GetIndexFields())
                    keyColumns.Add(field.ColumnName);
            if (keyColumns.Count == 0)
                foreach (DataColumn column in dtBase.Columns)
                    keyColumns.Add(column.ColumnName);

            // Base rows indexed by key. If two base rows share a key, the later one replaces the
            // earlier one, which then appears in no result.
            Dictionary<string, DataRow> baseRows = new Dictionary<string, DataRow>();
            foreach (DataRow row in dtBase.Rows)
                baseRows[RowKey(row, keyColumns)] = row;

            // Clone copies the columns but not the rows; the deleted table takes the base table's
            // shape.
            dtNewRows = dtCompared.Clone();
            dtModifiedRows = dtCompared.Clone();
            dtDeletedRows = dtBase.Clone();
            int processed = 0;
            foreach (DataRow row in dtCompared.Rows)
            {
                DataRow baseRow;
                string key = RowKey(row, keyColumns);
                // A key not in baseRows is an added row. A matched key is removed from baseRows,
                // so the rows left at the end are the deleted ones. A second compared row with the
                // same key therefore counts as added.
                if (!baseRows.TryGetValue(key, out baseRow))
                {
                    dtNewRows.ImportRow(row);
                }
                else
                {
                    baseRows.Remove(key);
                    if (RowsDiffer(row, baseRow))
                    {
                        // The compared row first, then the base row (see HTMLGenerator.EmitModifiedRows)
                        dtModifiedRows.ImportRow(row);
                        dtModifiedRows.ImportRow(baseRow);
                    }
                }
                // Modified rows are stored in pairs, so half the row count is the number modified;
                // three modified rows fill six rows.
                rowProcessed(dtCompared.Rows.Count, ++processed, dtNewRows.Rows.Count, dtModifiedRows.Rows.Count / 2);
            }
            foreach (DataRow row in baseRows.Values)
                dtDeletedRows.ImportRow(row);
        }

        private static string RowKey(DataRow row, List<string> keyColumns)
        {
            List<string> values = new List<string>();
            foreach (string column in keyColumns)
                values.Add(row.Table.Columns.Contains(column) ? Convert.ToString(row[column], CultureInfo.InvariantCulture) : string.Empty);
            return string.Join("\u0001", values.ToArray());
        }

        /// <summary>
        /// True when a column both rows have holds different values, compared as invariant text so that
        /// e.g. an Int32 and an Int64 of the same number match.
        /// </summary>
        private static bool RowsDiffer(DataRow row, DataRow baseRow)
        {
            // Only columns of the compared row's table that the base table also has are checked;
            // columns in just one table are ignored. DBNull and an empty string count as equal
            // here too.
            foreach (DataColumn column in row.Table.Columns)
            {
                if (baseRow.Table.Columns.Contains(column.ColumnName)
                    && Convert.ToString(row[column], CultureInfo.InvariantCulture) != Convert.ToString(baseRow[column.ColumnName], CultureInfo.InvariantCulture))
                    return true;
            }
            return false;
        }
    }
}
