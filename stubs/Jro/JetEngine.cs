// Stands in for JRO (Jet and Replication Objects, a COM type library that no registry serves), with only
// the member AccessDbManager.CompactDatabase calls. Where JRO is not registered JetEngine cannot be
// created: its constructor throws as COM does for a class that is not registered (REGDB_E_CLASSNOTREG).
using System;
using System.Runtime.InteropServices;

namespace JRO
{
    public class JetEngine
    {
        public JetEngine()
        {
            throw new COMException("Class not registered: JRO.JetEngine (Jet and Replication Objects) is not available on this machine.",
                unchecked((int)0x80040154));
        }

        public void CompactDatabase(string SourceConnection, string Destconnection)
        {
            throw new NotSupportedException();
        }
    }
}
