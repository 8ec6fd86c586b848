// Stands in for the rest of ADODB (Microsoft ActiveX Data Objects, a COM type library that no registry
// serves): the Connection class and the base interfaces of _Connection (in 004's src/ADODB/_Connection.cs),
// with only the members AccessDbManager calls.
using System;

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
    /// ADO ships with Windows, so its callers create a connection outside their try blocks; creating one
    /// succeeds here too. Opening needs the Access engine's provider, which this stand-in has not: Open
    /// throws, inside the callers' error handling.
    /// </summary>
    public class Connection : _Connection
    {
        public void Close()
        {
        }

        public void Open(string ConnectionString = "", string UserID = "", string Password = "", int Options = -1)
        {
            throw new NotSupportedException("ADODB (Microsoft ActiveX Data Objects) with the Access database engine is not available on this machine.");
        }
    }
}
