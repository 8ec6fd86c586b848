/*
 * Describes one saved filter over a table (connection, location, WHERE clause, column set and
 * audit stamps). Two filters are equal when their FilterGuid values match, and Compare orders them
 * by Title.
 */
using System;
using System.Collections.Generic;

namespace TorlaTra.DataObjects
{
    public class FilterDOType : IComparer<FilterDOType>
    {
        public string FilterGuid { get; set; }
        public string Title { get; set; }
        public string ConnectionGuid { get; set; }
        public string CatalogName { get; set; }
        public string SchemaName { get; set; }
        public string TableName { get; set; }
        public string WhereClause { get; set; }
        public string ColumnSetGuid { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreationTime { get; set; }
        public string LastModifiedBy { get; set; }
        public DateTime LastModificationTime { get; set; } 

        /// <summary>
        /// Ignores this instance and compares the two arguments' Titles with culture-sensitive
        /// string ordering.
        /// </summary>
        public int Compare(FilterDOType x, FilterDOType y)
        {
            FilterDOType filterX = x;
            FilterDOType filterY = y;
            return filterX.Title.CompareTo(filterY.Title);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            // Exact type check, so a subclass instance never equals a FilterDOType.
            if (obj.GetType() != typeof(FilterDOType))
            {
                return false;
            }
            return this.FilterGuid.Equals(((FilterDOType)obj).FilterGuid);
        }

        public override int GetHashCode()
        {
            // The hash follows FilterGuid, as Equals does; a null FilterGuid hashes to 0.
            return FilterGuid == null ? 0 : FilterGuid.GetHashCode();
        }
    }
}
