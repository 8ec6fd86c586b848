using TorlaTra.Tests.SQLite;

namespace TorlaTra.Tests.BerkeleyDb
{
    /// <summary>The Berkeley DB plug-in (005) runs its jobs on System.Data.SQLite files, so it shares the SQLite tests.</summary>
    public class BerkeleyDbPlugInTests : FileDbPlugInTests
    {
        public BerkeleyDbPlugInTests() : base("RenneLorBDBPlugIn") { }
    }
}
