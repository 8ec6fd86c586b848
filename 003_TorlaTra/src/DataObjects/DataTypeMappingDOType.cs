/*
 * Plain data holder describing how a source type and data type map to a target type, data type and
 * size.
 */
namespace TorlaTra.DataObjects
{
    public class DataTypeMappingDOType
    {
        public string SourceTypeName { get; set; }
        public string SourceDataType { get; set; }
        public string TargetTypeName { get; set; }
        public string TargetDataType { get; set; }
        public string NewTargetTypeName { get; set; }
        public string TargetDataSize { get; set; }
    }
}
