using System;
using System.Collections.Generic;
using System.Linq;
using iTextSharp.text.pdf;
using iTextSharp.text;

namespace TorlaTra.Utilities
{
    public class PdfCreator
    {
        /// <summary>
        /// Writes the grid's visible columns to a landscape A4 table. DataRowView items are read by
        /// header text; any other item is read through its public properties whose names match a
        /// header.
        /// </summary>
        public static void CreatePdf(System.Windows.Controls.DataGrid dataGrid, string pdfFilePath)
        {
            Document document = null;
            try
            {
                System.IO.FileStream fileStream = new System.IO.FileStream(
                    pdfFilePath, System.IO.FileMode.Create);
                Rectangle rectangle = new Rectangle(PageSize.A4.Rotate());

                // Margins are left 10, right 10, top 50, bottom 50, in points.
                document = new Document(rectangle, 10, 10, 50, 50);
                PdfWriter writer = PdfWriter.GetInstance(
                        document, fileStream);

                document.AddTitle("");
                document.AddSubject("");
                document.AddCreator("Created by TorlaTra");
                document.AddAuthor("Northwind Example Works");

                document.Open();
				document.NewPage();

                // Set how many columns will be printed.
                int totalVisibleColumns = 0;
                foreach (System.Windows.Controls.DataGridColumn col in dataGrid.Columns)
                {
                    if (col.Visibility == System.Windows.Visibility.Visible)
                    {
                        totalVisibleColumns++;
                    }
                } // foreach (DataGridColumn col in dataGrid.Columns)

                // PdfPTable rejects zero columns, so a grid with no visible column throws here.
                PdfPTable table = new PdfPTable(totalVisibleColumns);
                table.DefaultCell.Padding = 3;
                table.WidthPercentage = 100;
                table.DefaultCell.BorderWidth = 2;
                table.DefaultCell.HorizontalAlignment =
                    PdfPCell.ALIGN_CENTER;

                //  Write Table header
                foreach (System.Windows.Controls.DataGridColumn col in dataGrid.Columns)
                {
                    if (col.Visibility == System.Windows.Visibility.Visible)
                    {
                        table.AddCell(col.Header.ToString());
                    }
                } // foreach (DataGridColumn col in dataGrid.Columns)
                // With one header row, iTextSharp repeats the header at the top of every page.
                table.HeaderRows = 1; // this is the end of the table header

                //  Write table data
                table.DefaultCell.BorderWidth = 1;
                BaseColor grayBaseColor = new BaseColor(242, 242, 242);
                
                int rowCount = 0;
                System.Reflection.PropertyInfo[] propertyInfoArray = null;
                foreach (object tableRow in dataGrid.Items)
                {
                    if (tableRow == System.Windows.Data.CollectionView.NewItemPlaceholder)
                    {
                        continue;
                    }
                    rowCount++;
                    
                    // Set the back color so rows will be like alternating gray, white.
                    if (rowCount % 2 == 1)
                    {
                        table.DefaultCell.BackgroundColor = grayBaseColor;
                    }
                    else
                    {
                        table.DefaultCell.BackgroundColor = BaseColor.White;
                    }

                    if (tableRow is System.Data.DataRowView)
                    {
                        System.Data.DataRow tableDataRow = ((System.Data.DataRowView)tableRow).Row;
                        foreach (System.Windows.Controls.DataGridColumn col in dataGrid.Columns)
                        {
                            if (col.Visibility == System.Windows.Visibility.Visible)
                            {
                                // The header text must equal a column name of the DataTable; the
                                // DataRow indexer throws otherwise.
                                table.AddCell(tableDataRow[col.Header.ToString()].ToString());
                            }
                        }
                        
                        continue;
                    } // if (tableRow is DataRow)
                    
					object dataObject = tableRow;
                    // Properties are read once from the first non-DataRowView item and reused, so
                    // later items are taken to be of that type. Cells follow the grid's column order;
                    // a visible column with no matching property gets an empty cell.
                    if (propertyInfoArray == null)
                    {
                        propertyInfoArray = dataObject.GetType().GetProperties();
                    } // if (propertyInfoArray == null)

                    foreach (System.Windows.Controls.DataGridColumn col in dataGrid.Columns)
                    {
                        if (col.Visibility == System.Windows.Visibility.Visible)
                        {
                            System.Reflection.PropertyInfo propertyInfo =
                                propertyInfoArray.FirstOrDefault(p => p.Name == col.Header.ToString());
                            object propObj;
                            propObj = propertyInfo == null ? null : propertyInfo.GetValue(dataObject, null);
                            try
                            {
                                // A null value throws in ToString; the empty cell keeps the row's
                                // cell count equal to the column count.
                                table.AddCell(propObj.ToString());
                            } // try
                            catch (Exception)
                            {
                                table.AddCell(string.Empty);
                            } // catch
                        } // if (col.Visibility == System.Windows.Visibility.Visible)
                    } // foreach (DataGridColumn col in dataGrid.Columns)
                } // foreach (DataRowView tableRow in tableView)

                document.Add(table);
            } // try
            finally
            {
                if (document != null)
                {
                    try
                    {
                        // Exceptions from Close are swallowed so that an exception from the try
                        // block still propagates.
                        document.Close();
                    } // try
                    catch (Exception)
                    {
                    } // catch
                } // if (document != null)
            } // finally
        } // public static void CreatePdf(...)
    }    
}
