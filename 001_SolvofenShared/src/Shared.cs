/*
 * Defines the shared vocabulary for talking about databases: which features a data source offers,
 * which kind of database it is, which kind of SQL statement is meant, and event handler shapes for
 * before and after SQL runs. IndexDO holds one index's metadata and its columns. Each time a
 * column is added, the column list is rebuilt in ordinal-position order, so IndexFields always
 * lists the columns in key order, however they arrived.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace Solvofen.Shared
{
    /// <summary>
    /// Members have default consecutive values and no Flags attribute, so each value names one
    /// capability rather than a combinable set.
    /// </summary>
    public enum DataSourceCapability
    {
        SupportsCatalogs,
        SupportsSchemas,
        SupportsForeignKeys,
        SupportsForeignKeyColumns,
        SupportsIndexColumns,
        SupportsPrimaryKeys,
        SupportsUniqueKeys,
        SupportsStoredProcedures,
        SupportsProcedureParameters,
        SupportsSequences,
        SupportsSynonyms,
        SupportsTriggers,
        SupportsUDFs,
        SupportsFunctions,
        SupportsUsers,
        SupportsViewColumns,

        TableCommentsAreSupported,
        ColumnCommentsAreSupported,

        AddColumn,
        EditColumn,
        DeleteColumn,
        SupportsRenameTable,
        SupportsTruncateTable,
        SupportsEditingView,
        SupportsRenaminingView,

        SupportsCreateDatabase,
        SupportsCreateSchema,
        SupportsDropDatabase,
        SupportsRenameDatabase,
        SupportsBackupRestoreDatabase,
        SupportsAttachDetachDatabase,
        SupportsChangeDatabasePassword,
        SupportsRepairDatabase,
        SupportsCompactDatabase,
        CreateDatabaseUser
    }


    public delegate void BeforeSQLExecutionEventHandler(object sender, BeforeSQLExecutionEventArgsType e);
    public delegate void AfterSQLExecutionEventHandler(object sender, AfterSQLExecutionEventArgsType e);



    public class IndexDO
    {
        /// <summary>
        /// Text placed before and after each column name when IndexFields builds its list, given
        /// once through the constructor.
        /// </summary>
        private string _columnNamePrefix;
        private string _columnNameSuffix;

        #region "Properties"
        public string Catalog
        {
            get;
            set;
        }

        public string Schema
        {
            get;
            set;
        }

        public string TableName
        {
            get;
            set;
        }

        public string IndexName
        {
            get;
            set;
        }

        public bool IsPrimary
        {
            get;
            set;
        }

        public bool IsUnique
        {
            get;
            set;
        }
        #endregion

        private List<IndexField> idxFlds = new List<IndexField>();

        public IndexDO(string columnNamePrefix, string columnNameSuffix)
        {
            _columnNamePrefix = columnNamePrefix;
            _columnNameSuffix = columnNameSuffix;
        }

        /// <summary>
        /// Joins the sorted columns with ", ", wrapping each name. For example, prefix "[", suffix
        /// "]" and columns A then B give "[A], [B]". With no columns it returns an empty string.
        /// </summary>
        public string IndexFields
        {
            get
            {
                string val = string.Empty;
                foreach (IndexField idxFld in GetIndexFields())
                {
                    if (val.Length > 0)
                    {
                        val += ", ";
                    }
                    val += _columnNamePrefix + idxFld.ColumnName + _columnNameSuffix;
                }
                return val;
            }
        }

        public void AddIndexField(IndexField idxFld)
        {
            idxFlds.Add(idxFld);

            /* For a given index, we cannot trust the sequential order of records.
            // For example, for a given index, the data may come back in the following order:
            //    1. KeyOrdinal = 1, OrdinalPosition = 2
            //    2. KeyOrdinal = 2, OrdinalPosition = 1
            // However, we need them sorted by OrdinalPosition.  If we were to process them in the order they were 
            // added, the Index would be created incorrectly using the wrong columns.
            */
            SortIndexFieldsByOrdinalPosition();
        }

        /// <summary>
        /// ToArray returns a new array, so changing it does not change the stored columns.
        /// </summary>
        public IndexField[] GetIndexFields()
        {
            return idxFlds.ToArray();
        }

        /// <summary>
        /// Keys each field by OrdinalPosition, then walks every position from the smallest to the
        /// largest. Two fields with the same OrdinalPosition make the dictionary Add throw. That
        /// exception leaves AddIndexField after the new field has already been appended to the
        /// list.
        /// </summary>
        private void SortIndexFieldsByOrdinalPosition()
        {
            // These start values are overwritten by the first field's position. With no fields,
            // min stays above max and the rebuild loop does not run, leaving the list empty.
            long minOrdinalPosition = 32767;
            long maxOrdinalPosition = -32768;
            IDictionary<long, IndexField> ordinalPositionIndexFields = new Dictionary<long, IndexField>();
            foreach (IndexField idxFld in idxFlds)
            {
                ordinalPositionIndexFields.Add(idxFld.OrdinalPosition, idxFld);
                if (idxFld.OrdinalPosition < minOrdinalPosition)
                {
                    minOrdinalPosition = idxFld.OrdinalPosition;
                }
                if (idxFld.OrdinalPosition > maxOrdinalPosition)
                {
                    maxOrdinalPosition = idxFld.OrdinalPosition;
                }
            }

            // Clearing is safe here because every field is still held in the dictionary.
            idxFlds.Clear();
            for (long pos = minOrdinalPosition; pos <= maxOrdinalPosition; pos++)
            {
                try
                {
                    // Positions with no field raise a lookup exception, which is swallowed so gaps
                    // are skipped. For example, positions 3 and 1 walk 1, 2 and 3, where 2 is
                    // skipped, giving the order 1, 3.
                    idxFlds.Add((IndexField)ordinalPositionIndexFields[pos]);
                }
                catch (Exception)
                {
                }
            }
        }
    }

    public enum ConstraintTypeEnum
    {
        PrimaryKey, UniqueKey
    }

    /// <summary>
    /// Explicit numbers fix each member's integer value, so code that stores or compares the number
    /// keeps the same meaning.
    /// </summary>
    public enum DataSourceEnumType
    {
        MicrosoftAccess = 0,
        MicrosoftSqlServer = 1,
        MySql = 2,
        Oracle = 3,
        IBMDb2 = 4,
        SQLite = 5,
        Firebird = 6,
        BerkleyDB = 7
    }

    public enum SQLType
    {
        SELECT,
        INSERT,
        UPDATE,
        DELETE,
        CREATE_TABLE,
        DROP_TABLE,
        TRUNCATE_TABLE,
        ADD_COLUMN,
        DROP_COLUMN,
        ADD_INDEX,
        ADD_UNIQUE_INDEX,
        DROP_INDEX,
        ADD_PRIMARY_KEY,
        DROP_PRIMARY_KEY,
        DELETE_ALL
    }

}
