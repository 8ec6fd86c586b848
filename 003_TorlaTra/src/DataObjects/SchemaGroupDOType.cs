/*
 * Schema group record whose equality and hash depend only on Name, so groups with different GUIDs
 * or parents but the same name count as equal.
 */
using System;

namespace TorlaTra.DataObjects
{
	public class SchemaGroupDOType
	{
		public string SchemaGroupGuid { get; set; }
		public string Name { get; set; }
		public string ParentSchemaGroupGuid { get; set; }

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;
			if (obj.GetType() != typeof(SchemaGroupDOType))
				return false;

			SchemaGroupDOType otherDO = (SchemaGroupDOType) obj;
			// Case-sensitive name match that needs this instance's Name to be non-null.
			return this.Name.Equals(otherDO.Name);
		}

		public override int GetHashCode()
		{
			return Name != null ? Name.GetHashCode() : 0;
		}
	}
}
