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
        /// Exports the passed instance of datagrid object as an Excel workbook: one worksheet with a
        /// header row of its visible columns, then one row per grid row, read as PdfCreator reads them.
        /// </summary>
        internal static void ExportGridAsExcelWorkbook(DataGrid grid, string fileName)
        {
            using (var workbook = new ClosedXML.Excel.XLWorkbook())
            {
                var worksheet = workbook.Worksheets.Add("Results");
                int columnNumber = 0;
                foreach (DataGridColumn col in grid.Columns)
                {
                    if (col.Visibility != Visibility.Visible)
                        continue;
                    string header = col.Header.ToString();
                    worksheet.Cell(1, ++columnNumber).Value = header;
                    int rowNumber = 1;
                    foreach (object item in grid.Items)
                    {
                        if (item == System.Windows.Data.CollectionView.NewItemPlaceholder)
                            continue;
                        object value = item is System.Data.DataRowView rowView
                            ? rowView.Row[header]
                            : item.GetType().GetProperty(header)?.GetValue(item, null);
                        worksheet.Cell(++rowNumber, columnNumber).Value = System.Convert.ToString(value);
                    }
                }
                workbook.SaveAs(fileName);
            }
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

            string resultsHTML = StripHtmlClipboardHeader((string)Clipboard.GetData(DataFormats.Html));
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

        /// <summary>
        /// Returns the clipboard HTML data from its StartHTML offset onward, without the description header.
        /// </summary>
        private static string StripHtmlClipboardHeader(string data)
        {
            if (data == null) return null;
            int marker = data.IndexOf("StartHTML:");
            if (marker < 0) return data;
            int valueStart = marker + "StartHTML:".Length;
            int lineEnd = data.IndexOfAny(new[] { '\r', '\n' }, valueStart);
            int start;
            if (lineEnd > valueStart && int.TryParse(data.Substring(valueStart, lineEnd - valueStart), out start) && start >= 0 && start <= data.Length)
                return data.Substring(start);
            return data;
        }
    }
}
