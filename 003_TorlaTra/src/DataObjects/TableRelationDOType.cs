/*
 * Data object for a relation from a source table to a target table, each located by connection
 * GUID, catalog, schema and table name. It also holds an optional source where clause, the list of
 * relation fields and audit fields. It implements IComparer so that a list of relations can be
 * sorted by Title.
 */
using System;
using System.Collections.Generic;

namespace TorlaTra.DataObjects
{
    public class TableRelationDOType : IComparer<TableRelationDOType>
    {
        public string RelationGuid { get; set; }
        public string Title { get; set; }
        public string SrcConnectionGuid { get; set; }
        public string SrcCatalogName { get; set; }
        public string SrcSchemaName { get; set; }
        public string SrcTableName { get; set; }
        public string TarConnectionGuid { get; set; }
        public string TarCatalogName { get; set; }
        public string TarSchemaName { get; set; }
        public string TarTableName { get; set; }
        public string SrcWhereClause { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreationTime { get; set; }
        public string LastModifiedBy { get; set; }
        public DateTime LastModificationTime { get; set; }

        public List<TableRelationFieldDOType> RelationFields { get; set; }

        #region IComparer<TableRelationDOType> Members

        /// <summary>
        /// Culture-sensitive Title comparison. A null Title on x throws NullReferenceException, and
        /// a null Title on y returns a positive value.
        /// </summary>
        public int Compare(TableRelationDOType x, TableRelationDOType y)
        {
            TableRelationDOType xRelationDO = (TableRelationDOType)x;
            TableRelationDOType yRelationDO = (TableRelationDOType)y;

            return (xRelationDO.Title.CompareTo(yRelationDO.Title));
        }

        #endregion
    }
}
