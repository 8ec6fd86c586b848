namespace TorlaTra
{
    /// <summary>
    /// The description shown for one stored value of a table column (repository table
    /// EnumDescriptions). The parameterless constructor is for BaseDbManagerType.CreateDO.
    /// </summary>
    public class EnumDescriptionDOType
    {
        public EnumDescriptionDOType()
        {
        }

        public EnumDescriptionDOType(string value, string description)
        {
            Value = value;
            Description = description;
        }

        public string ColumnName { get; set; }
        public string Value { get; set; }
        public string Description { get; set; }
    }
}
