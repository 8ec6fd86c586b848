/*
 * Plain data holder for a repository entry: identifier, UNC path, user, salt, title and default
 * flag.
 */
namespace TorlaTra.DataObjects
{
    class MyRepositoryDOType
    {
        public string RepositoryGuid { get; set; }
        public string UNCPath { get; set; }
        public string UserID { get; set; }
        public string Salt { get; set; }
        public string Title { get; set; }
        public bool IsDefault { get; set; }
    }
}
