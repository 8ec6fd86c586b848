/*
 * Plain holder for a data type's name, type string, column size, create parameters and
 * fixed-length flag, with no logic.
 */
namespace TorlaTra.Public
{
    public class DataTypeDOType
    {
        #region Public data

        public string TypeName { get; set; }
        public string DataType { get; set; }
        public long ColumnSize {get;set;}
        public string CreateParameters { get; set; }
        public bool IsFixedLength { get; set; }

        #endregion Public data
    }
}
