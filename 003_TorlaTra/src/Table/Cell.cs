/*
 * Holds one table cell's raw text with optional display and sort overrides, each falling back to
 * the raw value when it is null or empty.
 */
namespace TorlaTra.Table
{
    #region Cell

    class Cell
    {
        private string value;
        private string valueToDisplay;
        private string valueToSort;

        internal Cell()
        {
            value = string.Empty;
            valueToDisplay = string.Empty;
            valueToSort = string.Empty;
        }

        /// <summary>
        /// Copies the value into all three fields, so changing Value afterwards leaves display and
        /// sort unchanged: new Cell("5") followed by Value = "7" still displays and sorts as "5".
        /// </summary>
        internal Cell(string value)
        {
            this.value = value;
            valueToDisplay = value;
            valueToSort = value;
        }

        internal string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        internal string ValueToDisplay
        {
            get
            {
                // Setting this to null or empty makes it follow Value again.
                if (valueToDisplay == null || valueToDisplay == string.Empty)
                {
                    return Value;
                }

                return valueToDisplay;
            }

            set 
            { 
                valueToDisplay = value; 
            }
        }

        internal string ValueToSort
        {
            get
            {
                if (valueToSort == null || valueToSort == string.Empty)
                {
                    // We want sorting by original value instead of sorting by formatted value
                    return Value;
                }

                return valueToSort;    
            }

            set 
            { 
                valueToSort = value; 
            }
        }
    }

    #endregion
}
