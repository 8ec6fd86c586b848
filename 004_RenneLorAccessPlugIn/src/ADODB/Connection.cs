// Stands in for the rest of ADODB (Microsoft ActiveX Data Objects, a COM type library that no registry
// serves and that cannot be created where ADO is not registered): the Connection class and the base
// interfaces of _Connection (in _Connection.cs beside it), with only the members AccessDbManager calls.
using System;
using System.Runtime.InteropServices;

namespace ADODB
{
    /// <summary>
    /// Base of _Connection. No member of it is called.
    /// </summary>
    public interface _ADO
    {
    }

    /// <summary>
    /// Base of _Connection. No member of it is called.
    /// </summary>
    public interface Connection15
    {
    }

    /// <summary>
    /// The connection is created through COM; where ADO is not registered the constructor throws as
    /// COM does for a class that is not registered (REGDB_E_CLASSNOTREG).
    /// </summary>
    public class Connection : _Connection
    {
        public Connection()
        {
            throw new COMException("Class not registered: ADODB.Connection (Microsoft ActiveX Data Objects) is not available on this machine.",
                unchecked((int)0x80040154));
        }

        public void Close()
        {
        }

        public void Open(string ConnectionString = "", string UserID = "", string Password = "", int Options = -1)
        {
            throw new NotSupportedException();
        }
    }
}
