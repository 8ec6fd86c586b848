/*
 * Table metadata record. It acts as its own comparer, ordering tables by TableName, and its
 * equality and hash are built from the catalog, schema and table names. Columns are held in an
 * internal list reached through the get and set methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Solvofen.Shared;

namespace TorlaTra.Public
{
	/// <summary>
	/// IComparer is implemented on the record itself, so any instance can serve as the comparer for
	/// sorting other instances.
	/// </summary>
	public class ListOfTablesDOType : IComparer
	{
		// key for caching
		public string TableGuid { get; set; }
		
		// foreign key
		public string ConnectionGuid { get; set; }
		
		// Hierarchical Keys
		public string CatalogName { get; set; }
		public string SchemaName { get; set; }
		public string TableName { get; set; }
		
		// other fields
		public string TableDefinition { get; set; }
		public string Description { get; set; }
		
		public long NumberOfRows { get; set; }
		public long NumberOfColumns { get; set; }
		public bool HasAutoIncrementColumn { get; set; }
		public long NumberOfIndexes { get; set; }
		
		public string PrimaryKeyColumns { get; set; }
		
		internal List<ListOfColumnsDOType> _columns;
		public List<ListOfColumnsDOType> GetColumns()
		{
			return _columns;
		}
		public void SetColumns(List<ListOfColumnsDOType> columns)
		{
			_columns = columns;
		}
		
		
		/// <summary>
		/// Casts both arguments and compares only TableName with string.CompareTo, which is
		/// culture-sensitive. Both values must be ListOfTablesDOType instances with a non-null
		/// TableName on the first.
		/// </summary>
		public int Compare(Object x, Object y) {
			ListOfTablesDOType tableDo1 = (ListOfTablesDOType) x;
			ListOfTablesDOType tableDo2 = (ListOfTablesDOType) y;
			return tableDo1.TableName.CompareTo(tableDo2.TableName);

		}		
		
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;
			if (obj.GetType() != typeof(ListOfTablesDOType))
				return false;
			
			ListOfTablesDOType otherDO = (ListOfTablesDOType) obj;
			
			// compare hiererchy
			if (string.IsNullOrEmpty(this.CatalogName))
			{
				if (!string.IsNullOrEmpty(otherDO.CatalogName))
					return false;
			} else
			{
				if (string.IsNullOrEmpty(otherDO.CatalogName))
					return false;
				
				if (!this.CatalogName.Equals(otherDO.CatalogName))
					return false;
			}
			
			if (string.IsNullOrEmpty(this.SchemaName))
			{
				if (!string.IsNullOrEmpty(otherDO.SchemaName))
					return false;
			} else
			{
				if (string.IsNullOrEmpty(otherDO.SchemaName))
					return false;
				
				if (!this.SchemaName.Equals(otherDO.SchemaName))
					return false;
			}
			
			// The final check matches TableName case-sensitively; this instance's TableName must
			// be non-null.
			if (this.TableName.Equals(otherDO.TableName))
				return true;
			return false;
		}
		
		public override int GetHashCode()
		{
			unchecked
			{
				int hash = 17;
				// Null is replaced by the empty string so the hash agrees with Equals, which
				// treats null and empty as equal. Example: CatalogName null and "" both add the
				// hash of "".
				hash = hash * 31 + (this.CatalogName ?? string.Empty).GetHashCode();
				hash = hash * 31 + (this.SchemaName ?? string.Empty).GetHashCode();
				hash = hash * 31 + (this.TableName ?? string.Empty).GetHashCode();
				return hash;
			}
		}
	}
}
