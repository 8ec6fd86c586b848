/*
 * Carries one saved connection's settings and audit times, plus original copies of the editable
 * fields for change tracking. Equality and hashing rest on ConnectionGuid alone, while the
 * comparer orders by Title.
 */
using System;
using System.Collections.Generic;

namespace TorlaTra.Public
{
    public class ConnectionDOType : IComparer<ConnectionDOType>
    {
        public string ConnectionGuid { get; set; }
        public string Title { get; set; }
        public string ConnectionString { get; set; }
        public string AssemblyGuid { get; set; }
        public bool IsPublic { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreationTime { get; set; }
        public string LastModifiedBy { get; set; }
        public DateTime LastModificationTime { get; set; }
        public string LastSyncedBy { get; set; }
        public DateTime LastSyncedStartTime { get; set; }
        public DateTime LastSyncedEndTime { get; set; }
        public bool Open { get; set; }
        public bool Delete { get; set; }
        public bool IsAutoOpen { get; set; }
        // comparison data
        public bool OriginalIsAutoOpen { get; set; }
        public bool OriginalIsPublic { get; set; }
        public string OriginalTitle { get; set; }
        public string OriginalConnectionString { get; set; }
        public bool isChanged { get; set; }

        /// <summary>
        /// Equal only to an object of exactly this type with the same ConnectionGuid under ordinal
        /// string equality; two objects whose guids are both null count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != typeof(ConnectionDOType))
                return false;

            ConnectionDOType cDOType = (ConnectionDOType)obj;

            if (ConnectionGuid == null &&
                cDOType.ConnectionGuid == null)
                return true;

            return (ConnectionGuid != null &&
                cDOType.ConnectionGuid != null &&
                ConnectionGuid.Equals(cDOType.ConnectionGuid));
        }

        public override int GetHashCode()
        {
            // Matches Equals: a null guid hashes to 0, like every other null-guid instance.
            return ConnectionGuid == null ? 0 : ConnectionGuid.GetHashCode();
        }

        public int Compare(ConnectionDOType x, ConnectionDOType y)
        {
            // Orders by Title with culture-sensitive CompareTo, separately from Equals, so two
            // different connections with the same Title compare as 0; a null x.Title throws.
            return x.Title.CompareTo(y.Title);
        }
    }
}
