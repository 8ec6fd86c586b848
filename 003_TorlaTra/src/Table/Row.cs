using System;
using System.Collections.Generic;

namespace TorlaTra.Table
{
    #region Row
    /// <summary>
    /// An ordered list of cells. Table keeps one cell per column by adding, inserting and removing
    /// cells at the matching index.
    /// </summary>
    sealed class Row
    {
        private List<Cell> cells;
        private Style style;

        internal Row()
        {
            cells = new List<Cell>();
        }

        /// <summary>
        /// Row can be used to store mutliple cells(Columns in a Row) in it. 
        /// Or Row can be used to store single cell in it. User should define the implementation.
        /// </summary>
        internal List<Cell> Cells
        {
            get { return cells; }
            // Replacing the list bypasses the Table's bookkeeping; the row then holds however many
            // cells the new list has.
            set { cells = value; }
        }

        /// <summary>
        /// The Style applies to all Cells in the Row
        /// </summary>
        internal Style Style
        {
            get { return style; }
            set { style = value; }
        }

        /// <summary>
        /// Return Column Count stored for the specfied Row
        /// </summary>
        internal int ColumnCount
        {
            // Counts this row's cells, which can differ from the table's column count when cells
            // are added through AddCell directly.
            get { return cells.Count; }
        }

        /// <summary>
        /// Return specified Column from the Row
        /// </summary>
        /// <param name="colIndex">0-Based Column Index</param>
        /// <returns>column object</returns>
        internal Cell Cell(int colIndex)
        {
            // An index outside 0..ColumnCount-1 returns null instead of throwing, so callers must
            // check for null.
            try
            {
                return cells[colIndex];
            }
            catch (Exception)
            {
                // do nothing
            }

            return null;
        }

        /// <summary>
        /// Execute this method if your want to store single Cell in a Row
        /// </summary>
        /// <param name="cell">Cell to be added to Row</param>
        internal void AddCell(Cell cell)
        {
            cells.Add(cell);
        }

        /// <summary>
        /// Execute this method if your want to store single Cell in a Row
        /// </summary>
        /// <param name="index">index at which the Cell needs to be added in the Row</param>
        /// <param name="cell">Cell to be added to Row</param>
        internal void InsertCell(int index, Cell cell)
        {
            // An index below 0 or above ColumnCount is ignored and the cell is not added; index
            // equal to ColumnCount appends.
            try
            {
                cells.Insert(index, cell);
            }
            catch (Exception)
            {
                // do nothing
            }
        }

        /// <summary>
        /// Execute this method if your want to store single Cell in a Row
        /// </summary>
        /// <param name="columnIndex">0-Based index at which the Cell needs to be removed from the Row</param>
        internal void RemoveCell(int columnIndex)
        {
            // An invalid index is ignored, leaving the row unchanged.
            try
            {
                cells.RemoveAt(columnIndex);
            }
            catch (Exception)
            {
                // do nothing
            }
        }
    }
    #endregion
}
