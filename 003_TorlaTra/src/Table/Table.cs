using System;
using System.Collections.Generic;

namespace TorlaTra.Table
{
    #region Table

    /// <summary>
    /// In-memory grid in which every row carries one Cell per column. Adding, inserting or deleting
    /// a column adds, inserts or removes a cell at the same index in every existing row, and each
    /// new row receives one empty cell per column.
    /// </summary>
    class Table
    {
        // Collection of Column objects
        private List<Column> columns;

        // Collection of Row objects
        private List<Row> rows;

        // User can add title to the table
        private string title;

        // Whether to display row numbers
        private bool showRowNumbers;

        /// <summary>
        /// Starts with no rows or columns; Title is null and ShowRowNumbers false until set.
        /// </summary>
        internal Table()
        {
            columns = new List<Column>();
            rows = new List<Row>();
        }

        /// <summary>
        /// User can add title to the table
        /// </summary>
        internal string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// Return's Column Count of the Table
        /// </summary>
        internal int ColumnCount
        {
            get { return columns.Count; }
        }

        /// <summary>
        /// Return's Row Count of the Table
        /// </summary>
        internal int RowCount
        {
            get { return rows.Count; }
        }

        /// <summary>
        /// Whether to display row numbers
        /// </summary>
        internal bool ShowRowNumbers
        {
            get { return showRowNumbers; }
            set { showRowNumbers = value; }
        }

        /// <summary>
        /// Return specifed Column at specified Index
        /// </summary>
        /// <param name="index">0-Based Index at which the column is required</param>
        /// <returns></returns>
        internal Column Column(int index)
        {
            // An out-of-range index returns null instead of throwing.
            try
            {
                return columns[index];
            }
            catch (Exception)
            {   
                // do nothing
            }

            return null;
        }

        /// <summary>
        /// Return specify Row at specifed Index
        /// </summary>
        /// <param name="index">0-Based Index at which the Row is required</param>
        /// <returns></returns>
        internal Row Row(int index)
        {
            // An out-of-range index returns null instead of throwing.
            try
            {
                return rows[index];
            }
            catch (Exception)
            {
                // do nothing
            }

            return null;
        }

        /// <summary>
        /// Add new column object to the table
        /// </summary>
        /// <returns></returns>
        internal Column AddColumn()
        {
            return AddColumn(null, null);
        }

        /// <summary>
        /// Add new column object to the table and set it's ColumnName Property
        /// </summary>
        /// <param name="columnName">ColumnName</param>
        /// <returns>New Column Object with specified ColumnName is returned </returns>
        internal Column AddColumn(string columnName)
        {
            return AddColumn(columnName, null);
        }

        /// <summary>
        /// Add new column object to the table and set it's ColumnName and Title Properties
        /// </summary>
        /// <param name="columnName">ColumnName</param>
        /// <param name="title">Title</param>
        /// <returns>New Column Object with specified ColumnName and Title is returned </returns>
        internal Column AddColumn(string columnName, string title)
        {
            Column column = new Column(columnName, title);

            AddColumn(column);

            return column;
        }

        /// <summary>
        /// Add new column object to the Table
        /// </summary>
        /// <param name="column"></param>
        internal void AddColumn(Column column)
        {
            // Each existing row gets one empty cell appended; for example, with 3 rows of 2 cells,
            // adding a column leaves each row with 3 cells.
            columns.Add(column);

            // When user adds a new column to the table 
            // we find a empty cell and add this to the table
            AddCellToEachRow();
        }

        /// <summary>
        /// Insert specified Column object to the Table at specified index
        /// </summary>
        /// <param name="index">index at which the column needs to be inserted</param>
        /// <param name="column"></param>
        internal void InsertColumn(int index, Column column)
        {
            try
            {
                // The column is inserted first, so an out-of-range index throws before any row is
                // touched and the catch leaves columns and cells unchanged.
                columns.Insert(index, column);

                // When user inserts a new column into the table 
                // we find a empty cell and insert it in the table
                InsertCellInEachRow(index);
            }
            catch (Exception)
            {
                // do nothing
            }
        }

        /// <summary>
        /// Delete the column at specified index
        /// </summary>
        /// <param name="index">Index at which the column needs to be deleted</param>
        internal void DeleteColumn(int index)
        {
            try
            {
                // As with insert, an invalid index throws here first, so no row loses a cell.
                columns.RemoveAt(index);

                // Remove the cell at specified index in the Row object for each row
                RemoveCellFromEachRow(index);
            }
            catch (Exception)
            {
                // do nothing
            }
        }

        /// <summary>
        /// Add new row object to the table
        /// </summary>
        /// <returns>Row</returns>
        internal Row AddRow()
        {
            Row row = new Row();

            AddRow(row);

            return row;
        }

        /// <summary>
        /// Add specified row at the end of the table.
        /// </summary>
        /// <param name="row">Row</param>
        internal void AddRow(Row row)
        {
            // Empty cells are appended after any the row already holds; for example, a row with 2
            // cells added to a 3-column table ends with 5 cells.
            rows.Add(row);

            // When user adds a new row to the table 
            // we find add empty cell to each column in the table
            AddCellsToRow(row);
        }

        /// <summary>
        /// Insert new row at spefied Index into table
        /// </summary>
        /// <param name="index">Index at which the row needs to be inserted</param>
        /// <returns>Row</returns>
        internal Row InsertRow(int index)
        {
            Row row = new Row();

            InsertRow(index, row);

            return row;
        }

        /// <summary>
        /// Insert specified row at spcified Index into table
        /// </summary>
        /// <param name="index">Index at which the row needs to be inserted</param>
        /// <param name="row">Row</param>
        internal void InsertRow(int index, Row row)
        {
            // Unlike InsertColumn, an index outside 0..RowCount throws from here, and nothing is
            // added.
            rows.Insert(index, row);

            // When user adds a new row to the table 
            // we find add empty cell to each column in the table
            AddCellsToRow(row);
        }

        /// <summary>
        /// Delete the Row at the specified index in table
        /// </summary>
        /// <param name="index">Index at which the Row needs to be deleted</param>
        internal void DeleteRow(int index)
        {
            // Throws for an index outside 0..RowCount-1; columns are unaffected, so no cell
            // bookkeeping is needed.
            rows.RemoveAt(index);
        }

        /// <summary>
        /// Delete the specified Row in table
        /// </summary>
        /// <param name="row">Row</param>
        internal void DeleteRow(Row row)
        {
            // Matches by reference because Row does not override Equals; a row not in the table is
            // ignored.
            rows.Remove(row);
        }

        #region Helper Functions

        // When user adds a new column to the table 
        // we add a empty Cell to each row
        private void AddCellToEachRow()
        {
            for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                Cell cell = new Cell();

                rows[rowIndex].AddCell(cell);
            }
        }

        // For each row we are inserting a Cell object at specified index 
        // So, when user adds a new column to the table 
        // we insert a empty cell at specified index for each row
        private void InsertCellInEachRow(int index)
        {
            for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                Cell cell = new Cell();

                rows[rowIndex].InsertCell(index, cell);
            }
        }

        // For each row we are deleting the Cell object at specified index 
        private void RemoveCellFromEachRow(int index)
        {
            for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                // Row.RemoveCell ignores a bad index for a single row, so one short row does not
                // stop removal from the others.
                rows[rowIndex].RemoveCell(index);
            }
        }

        // When user adds a new row to the table 
        // we add cell to the row for each column
        private void AddCellsToRow(Row row)
        {
            // Used for both added and inserted rows; for example, 4 columns give a new row 4 empty
            // cells.
            for (int columnIndex = 0; columnIndex < columns.Count; columnIndex++)
            {
                Cell cell = new Cell();

                row.AddCell(cell);
            }
        }

        #endregion
    }
    #endregion
}
