using System;
using System.Collections.Generic;
using System.Data;

namespace Solvofen.Shared
{
    /// <summary>
    /// The rows an SQL statement returned, with what the grid may do with them and where they came from.
    /// </summary>
    public class SolvofenDataTable : DataTable
    {
        public Boolean CanAddRows { get; set; }
        public Boolean CanEditRows { get; set; }
        public Boolean CanDeleteRows { get; set; }
        public String SQL { get; set; }

        public String PrimaryCatalog { get; set; }
        public String PrimarySchema { get; set; }
        public String PrimaryTableName { get; set; }
        public String[] OriginalColumnNames { get; set; }

        public HashSet<String> UniqueSetOfEnumColumnNames { get; set; }
        public Dictionary<String, EnumDescriptionDOType> MapOfEnumColumnNameAndValueToEnumDescription { get; set; }
    }
}
