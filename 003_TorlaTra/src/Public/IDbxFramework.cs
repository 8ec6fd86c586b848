/*
 * Declares the calls a plug-in can make back into the framework that hosts it. Several of them
 * take the calling PlugInInterface as source or owner, together with catalog, schema or table
 * names.
 */
using System.Data;
using System.Windows.Controls;
using TorlaTra.DataObjects;
using TorlaTra.Dialogs;
using Solvofen.Shared;

namespace TorlaTra.Public
{
    /// <summary>
    /// Represensts a "bridge" to the TorlaTra interface used by Plug-Ins
    /// </summary>
    public interface IDbxFramework
    {
        /// <summary>
        /// The caption is optional and defaults to an empty string, so a caller can show a table
        /// without naming the grid.
        /// </summary>
        void ShowDataInGrid(DataTable itemsSource, string gridCaption = "");
        void RefreshCatalogs();
        /// <summary>
        /// When sourceTableName is omitted, the call passes null.
        /// </summary>
        void ExportTable(PlugInInterface source, string sourceCatalog, string sourceSchema, string sourceTableName = null);
        void GenerateSchemaHTML(PlugInInterface owner, string catalog, string schema);
        void CloseConnection(string connectionGuid);
        void ShowTip(int tipId);
        void CreateQuery(string catalogName, string schemaName);
        void EditQuery(QueryDOType queryDO);
        void CompareDataInTablesUI(PlugInInterface currentOwner, TableDefinitionType currentTable);
    }
}
