using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.IO;

namespace TorlaTra.Utilities
{
    /// <summary>
    /// Every export except PDF goes through the system clipboard, so it replaces whatever the user
    /// had copied and leaves the grid with all cells selected.
    /// </summary>
    class GridUtil
    {
        /// <summary>
        /// Exports the passed instance of datagrid object as a csv file (comma separated values)
        /// </summary>
        /// <param name="grid"></param>
        internal static void ExportGridAsCSV(DataGrid grid, string fileName)
        {
            // SelectAllCells only takes every cell in Extended mode, and IncludeHeader makes the
            // first exported row the column headers.
            grid.SelectionMode = DataGridSelectionMode.Extended;
            grid.SelectAllCells();
            grid.ClipboardCopyMode = DataGridClipboardCopyMode.IncludeHeader;
            ApplicationCommands.Copy.Execute(null, grid);

            // If the clipboard holds no CSV data, GetData yields null and an empty file is
            // written; CreateText overwrites any existing file.
            string resultsCsv = (string)Clipboard.GetData(DataFormats.CommaSeparatedValue);
            StreamWriter resultsWriter = File.CreateText(fileName);
            resultsWriter.Write(resultsCsv);
            resultsWriter.Close();
        }

        /// <summary>
        /// Exports the passed instance of datagrid object as an html file
        /// </summary>
        /// <param name="grid"></param>
        internal static void ExportGridAsHTML(DataGrid grid, string fileName)
        {
            grid.SelectionMode = DataGridSelectionMode.Extended;
            grid.SelectAllCells();
            grid.ClipboardCopyMode = DataGridClipboardCopyMode.IncludeHeader;
            ApplicationCommands.Copy.Execute(null, grid);

            string resultsHTML = (string)Clipboard.GetData(DataFormats.Html);
            StreamWriter resultsWriter = File.CreateText(fileName);
            resultsWriter.Write(resultsHTML);
            resultsWriter.Close();
        }

        /// <summary>
        /// Exports the passed instance of datagrid object as a file holding its plain text clipboard content
        /// </summary>
        /// <param name="grid"></param>
        internal static void ExportGridAsRTF(DataGrid grid, string fileName)
        {
            grid.SelectionMode = DataGridSelectionMode.Extended;
            grid.SelectAllCells();
            grid.ClipboardCopyMode = DataGridClipboardCopyMode.IncludeHeader;
            ApplicationCommands.Copy.Execute(null, grid);

            string resultsRTF = (string)Clipboard.GetData(DataFormats.Text);
            StreamWriter resultsWriter = File.CreateText(fileName);
            resultsWriter.Write(resultsRTF);
            resultsWriter.Close();
        }

        /// <summary>
        /// Does not go through the clipboard or change the grid's selection here.
        /// </summary>
        internal static void ExportGridAsPDF(DataGrid grid, string fileName)
        {
            PdfCreator.CreatePdf(grid, fileName);
        }
    }
}
