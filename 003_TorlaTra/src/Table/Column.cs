/*
 * Describes one table column: an internal name, a display title that falls back to the name, a
 * data type and a flag for showing totals.
 */
using System;

namespace TorlaTra.Table
{
    internal class Column
    {
        private string name;
        private string title;
        private Type dataType;
        private bool showTotals;

        internal Column()
        {
            name = string.Empty;
            title = string.Empty;
            showTotals = false;
        }

        /// <summary>
        /// The title defaults to the column name, and dataType stays null until it is set.
        /// </summary>
        internal Column(string columnName)
        {
            name = columnName;
            title = name;
        }

        /// <summary>
        /// A null or empty title falls back to the column name; for example, new Column("Qty", "")
        /// gets the title "Qty".
        /// </summary>
        internal Column(string columnName, string title)
        {
            name = columnName;
            if (title == null || title == string.Empty)
                this.title = name;
            else
                this.title = title;
        }

        internal string Name
        {
            get { return name; }
            set { name = value; }
        }

        internal string Title
        {
            get { return title; }
            set { title = value; }
        }

        internal Type DataType
        {
            get { return dataType; }
            set { dataType = value; }
        }

        internal bool ShowTotals
        {
            get { return showTotals; }
            set { showTotals = value; }
        }
    }
}
