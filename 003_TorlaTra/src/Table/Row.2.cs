/*
 * Represents a table row as an ordered list of Cell objects that callers add, insert, remove or
 * read by position, plus a flag marking it as a user row.
 */
using System.Collections.Generic;

namespace TorlaTra.Table
{
    internal class Row
    {
        private List<Cell> cells;
        private bool isUserRow;

        internal Row()
        {
            cells = new List<Cell>();
            // New rows count as user rows until IsUserRow is set to false.
            isUserRow = true;
        }

        internal List<Cell> Cells
        {
            get { return cells; }
        }

        /// <summary>
        /// An index outside the list throws ArgumentOutOfRangeException from the list indexer.
        /// </summary>
        internal Cell Cell(int index)
        {
            return (Cell)cells[index];
        }

        internal void AddCell(Cell cell)
        {
            cells.Add(cell);
        }

        internal void InsertCell(int index, Cell cell)
        {
            cells.Insert(index, cell);
        }

        internal void RemoveCell(int index)
        {
            cells.RemoveAt(index);
        }

        internal bool IsUserRow
        {
            get { return isUserRow; }
            set { isUserRow = value; }
        }
    }
}
