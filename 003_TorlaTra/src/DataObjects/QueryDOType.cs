using System;
using System.Collections.Generic;

namespace TorlaTra.DataObjects
{
	/// <summary>
	/// A data object type to maintain the list of queries in 
	/// TorlaTra's database.
	/// </summary>
	public class QueryDOType : IComparer<QueryDOType>
	{
		#region Properties
		
		public string QueryGuid { get; set;}

		public string Title { get; set; }

		public string Description { get; set; }

		public string SQLCmd { get; set;}
		
		public string ConnectionGuid { get; set;}

		public string CatalogName { get; set;}

		public string SchemaName { get; set;}

		public string CreatedBy { get; set;}

		public DateTime CreationTime { get; set;}

		public string LastModifiedBy { get; set;}

		public DateTime LastModificationTime { get; set;}

		#endregion

		#region IComparer implementation

		/// <summary>
		/// Orders queries by Title using the culture-sensitive string.CompareTo, so x.Title must
		/// not be null; y.Title may be null and then sorts first.
		/// </summary>
		public int Compare(QueryDOType x, QueryDOType y)
		{
			QueryDOType xDef = (QueryDOType)x;
			QueryDOType yDef = (QueryDOType)y;

			int ret = xDef.Title.CompareTo(yDef.Title);
			return ret;
		} // Compare()

		#endregion

		#region overridden methods

		/// <summary>
		/// This method is overridden to consider two queries (as far as this project is concerned)
		/// to be the same if their GUIDs are the same.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(Object obj)
		{
			if (obj == null)
			{
				return false;
			}

			// The exact type check means an instance of a subclass never equals a QueryDOType.
			if (obj.GetType() != typeof(QueryDOType))
			{
				return false;
			}

			// A query whose QueryGuid is null equals nothing, not even itself, so it cannot be
			// found by value in a list.
			if ((QueryGuid == null) || (((QueryDOType)obj).QueryGuid == null))
			{
				return false;
			}

			else
			{
				return QueryGuid.Equals(((QueryDOType)obj).QueryGuid);
			}
		} // Equals()

		public override int GetHashCode()
		{
			return (QueryGuid == null) ? base.GetHashCode() : QueryGuid.GetHashCode();
		}

		#endregion
	}
}
