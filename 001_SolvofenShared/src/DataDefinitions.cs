/*
 * Describes schema objects as plain data holders that callers fill through constructors, setters
 * and Add methods, with no validation. A table definition owns mutable lists of column definitions
 * and constraints. Constraints fix their kind at construction through subclasses. Separate types
 * carry columns, views and enumeration value descriptions as read from a data source, and the
 * comparer sorts column lists by name.
 */
using System;
using System.Collections.Generic;

namespace Solvofen.Shared
{
    /// <summary>
    /// The definition of a table: its columns, constraints and indexes, from which a CREATE TABLE is generated.
    /// </summary>
    public class TableDefinitionType
    {
        /// <summary>
        /// Starts empty so AddColumn has a list on a new instance; the ColumnDefinitions setter can
        /// replace it with any list, null included.
        /// </summary>
        private List<ColumnDefinitionType> _columnDefinitions = new List<ColumnDefinitionType>();
        private List<TableConstraintType> _tableConstraints = new List<TableConstraintType>();
        private String _createTableSQL;

        public String Catalog { get; set; }
        public String Schema { get; set; }
        public String TableName { get; set; }
        public String Description { get; set; }
        /// <summary>
        /// Unlike the two lists above, Indexes has no initializer and stays null until a caller
        /// assigns it.
        /// </summary>
        public List<IndexDO> Indexes { get; set; }
        public Object Tag { get; set; }

        public List<ColumnDefinitionType> ColumnDefinitions
        {
            get { return _columnDefinitions; }
            set { _columnDefinitions = value; }
        }

        /// <summary>
        /// Getter only, so the list cannot be replaced; constraints are added through AddConstraint
        /// or by changing the returned list.
        /// </summary>
        public List<TableConstraintType> TableConstraints
        {
            get { return _tableConstraints; }
        }

        public TableDefinitionType()
        {
        }

        public TableDefinitionType(String catalog, String schema, String tableName, List<ColumnDefinitionType> columnDefinitions)
        {
            Catalog = catalog;
            Schema = schema;
            TableName = tableName;
            // A null argument keeps the empty list from the initializer. A non-null list is stored
            // as the same reference, so later changes made by the caller show up here.
            if (columnDefinitions != null)
                _columnDefinitions = columnDefinitions;
        }

        public void AddColumn(ColumnDefinitionType columnDefinition)
        {
            // Nothing checks for duplicates; adding the same column twice lists it twice.
            _columnDefinitions.Add(columnDefinition);
        }

        public void AddConstraint(TableConstraintType constraint)
        {
            _tableConstraints.Add(constraint);
        }

        public void SetCreateTableSQL(String createTableSQL)
        {
            _createTableSQL = createTableSQL;
        }
    }

    public class ColumnDefinitionType
    {
        public String ColumnName { get; set; }
        public String Description { get; set; }
        public String DataTypeName { get; set; }
        public Boolean IsNullable { get; set; }
        public Int64 MaxSize { get; set; }
        public Int64 DecimalDigits { get; set; }
        public Boolean IsIdentity { get; set; }
        public Int64 IdentitySeed { get; set; }
        public Int64 IdentityIncrement { get; set; }
        public String DefaultValue { get; set; }
        public Boolean IsCaseSensitive { get; set; }
        public Int64 OrdinalPosition { get; set; }

        public ColumnDefinitionType()
        {
            // Seed and increment default to 1, so a column later marked IsIdentity counts 1, 2, 3
            // unless they are changed.
            IdentitySeed = 1;
            IdentityIncrement = 1;
            // Readers set the column's position; a row the table dialog's grid adds keeps -1.
            OrdinalPosition = -1;
        }

        /// <summary>
        /// The this() call runs first, so columns built with this overload also get the identity
        /// defaults and an OrdinalPosition of -1.
        /// </summary>
        public ColumnDefinitionType(String columnName, String dataTypeName, Int64 maxSize, Int64 decimalDigits, Boolean isNullable, String defaultValue, Boolean isIdentity)
            : this()
        {
            ColumnName = columnName;
            DataTypeName = dataTypeName;
            MaxSize = maxSize;
            DecimalDigits = decimalDigits;
            IsNullable = isNullable;
            DefaultValue = defaultValue;
            IsIdentity = isIdentity;
        }
    }

    public class TableConstraintType
    {
        private ConstraintTypeEnum _constraintType;

        public String ConstraintName { get; set; }
        public String TableName { get; set; }

        public ConstraintTypeEnum ConstraintType
        {
            get { return _constraintType; }
        }

        /// <summary>
        /// Protected, so a constraint can only be created through a subclass that supplies its
        /// kind.
        /// </summary>
        protected TableConstraintType(ConstraintTypeEnum constraintType)
        {
            _constraintType = constraintType;
        }
    }

    public class PrimaryOrUniqueKeyConstraintType : TableConstraintType
    {
        private DbConfigType _dbConfig;

        public Boolean IsClustered { get; set; }
        public String[] ColumnNames { get; set; }
        public Boolean[] IsAscending { get; set; }

        /// <summary>
        /// isPrimaryKey selects the kind: true gives ConstraintTypeEnum.PrimaryKey and false gives
        /// UniqueKey. ColumnNames and IsAscending stay null until set, and nothing checks that
        /// their lengths match.
        /// </summary>
        public PrimaryOrUniqueKeyConstraintType(DbConfigType dbConfig, Boolean isPrimaryKey)
            : base(isPrimaryKey ? ConstraintTypeEnum.PrimaryKey : ConstraintTypeEnum.UniqueKey)
        {
            _dbConfig = dbConfig;
        }
    }

    public class IndexField
    {
        public String ColumnName { get; set; }
        public Int64 OrdinalPosition { get; set; }
        public Boolean IsDescending { get; set; }
    }

    /// <summary>
    /// One column of a table as read from the data source's schema (and cached in the repository).
    /// </summary>
    public class ListOfColumnsDOType
    {
        public String TableGuid { get; set; }
        public String CatalogName { get; set; }
        public String SchemaName { get; set; }
        public String TableName { get; set; }
        public String ColumnName { get; set; }
        public Int32 OrdinalPosition { get; set; }
        public Boolean HasDefault { get; set; }
        public String DefaultValue { get; set; }
        public Int64 ColumnFlags { get; set; }
        public Boolean IsNullable { get; set; }
        public String DataType { get; set; }
        public String TypeGuid { get; set; }
        public Int64 CharacterMaxLength { get; set; }
        public Int64 CharacterOctetLength { get; set; }
        public Int64 NumericPrecision { get; set; }
        public Int64 NumericScale { get; set; }
        public Int64 DateTimePrecision { get; set; }
        public String Description { get; set; }
        public Boolean IsPrimaryKey { get; set; }
        public String EDMType { get; set; }
        public Boolean IsAutoIncrement { get; set; }
        public Boolean IsUnique { get; set; }
        public String TypeName { get; set; }
        public String NetDataType { get; set; }

        /// <summary>
        /// Returns only the column name, so controls that display these objects show that name.
        /// </summary>
        public override String ToString()
        {
            return ColumnName;
        }
    }

    /// <summary>
    /// Orders columns by name, ascending or descending.
    /// </summary>
    public class ListOfColumnsDOComparerType : IComparer<ListOfColumnsDOType>
    {
        private Boolean _ascending;

        public ListOfColumnsDOComparerType(Boolean ascending)
        {
            _ascending = ascending;
        }

        public int Compare(ListOfColumnsDOType x, ListOfColumnsDOType y)
        {
            // The comparison is culture-aware and ignores case, so "id" and "ID" compare equal; a
            // null x or y throws when its ColumnName is read.
            int result = String.Compare(x.ColumnName, y.ColumnName, StringComparison.CurrentCultureIgnoreCase);
            // Negating the result reverses the order. For example, Compare of "Age" with "Name" is
            // negative, so an ascending sort puts Age first and a descending sort puts Name first.
            return _ascending ? result : -result;
        }
    }

    public class ViewDOType
    {
        public String CatalogName { get; set; }
        public String SchemaName { get; set; }
        public String ViewName { get; set; }
        public String ViewSQL { get; set; }
    }

    /// <summary>
    /// The description shown for one value of a column that holds an enumeration.
    /// </summary>
    public class EnumDescriptionDOType
    {
        public String ColumnName { get; set; }
        public String Value { get; set; }
        public String Description { get; set; }

        public EnumDescriptionDOType()
        {
        }

        /// <summary>
        /// ColumnName is left null by this overload and must be set separately.
        /// </summary>
        public EnumDescriptionDOType(String value, String description)
        {
            Value = value;
            Description = description;
        }
    }
}
