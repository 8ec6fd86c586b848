/*
 * Plain settable strings that pair a connection, catalog and schema name with a schema group GUID.
 */
namespace TorlaTra.DataObjects
{
    public class SchemaGroupMembersDOType
    {
        public string ConnectionGuid { get; set; }
        public string CatalogName { get; set; }
        public string SchemaName { get; set; }
        public string SchemaGroupGuid { get; set; }
    }
}
