/*
 * Data object for a named set of columns from one table on a connection, identified by a GUID
 * string. Equals and GetHashCode use only ColumnSetGuid, while Compare orders by Name, so an
 * instance can also serve as the comparer that sorts column sets by name.
 */
using System;
using System.Collections.Generic;
using Solvofen.Shared;

namespace TorlaTra.DataObjects
{
    public class ColumnSetDOType : IComparer<ColumnSetDOType>
    {
        private string columnSetGuid;

        public string Name{get;set;}

        /// <summary>
        /// Reading this property creates a new GUID when the field is null or empty. Two new
        /// instances therefore differ, and calling Equals or GetHashCode fixes an instance's GUID.
        /// </summary>
        public string ColumnSetGuid
        {
            get
            {
                if (String.IsNullOrEmpty(columnSetGuid))
                {
                    columnSetGuid = Guid.NewGuid().ToString();
                }

                return columnSetGuid;
            }
            set { columnSetGuid = value; }
        }
        public string ConnectionGuid;
        public string Catalog;
        public string Schema;
        public string TableName;

        internal string ConnectionString;
        internal List<ListOfColumnsDOType> SelectedColumns;

        public string CreatedBy;
        public DateTime CreationTime;
        public string LastModifiedBy;
        public DateTime LastModificationTime;

        #region IComparer<ColumnSetDOType> Members

        /// <summary>
        /// Uses culture-sensitive string.CompareTo. A null Name on x throws NullReferenceException,
        /// and a null Name on y makes x sort after y.
        /// </summary>
        public int Compare(ColumnSetDOType x, ColumnSetDOType y)
        {
            ColumnSetDOType xColumnSetDO = (ColumnSetDOType)x;
            ColumnSetDOType yColumnSetDO = (ColumnSetDOType)y;

            return (xColumnSetDO.Name.CompareTo(yColumnSetDO.Name));
        }

        #endregion

        #region Overrides

        public override bool Equals(object obj)
        {
            // The exact-type check means an instance of a derived type never equals a
            // ColumnSetDOType.
            if (obj == null || obj.GetType() != typeof(ColumnSetDOType))
            {
                return false;
            }

            ColumnSetDOType columnSet = (ColumnSetDOType)obj;
            return this.ColumnSetGuid.Equals(columnSet.ColumnSetGuid);
        }

        public override int GetHashCode()
        {
            return this.ColumnSetGuid.GetHashCode();
        }

        #endregion
    }

}
