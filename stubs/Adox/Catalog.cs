// Stands in for the rest of ADOX (Microsoft ADO Ext. for DDL and Security, a COM type library that no
// registry serves and that no machine without the Access engine can create): Catalog, Table, Column and
// _Collection, with only the members AccessDbManager calls. 004's src/ADOX/ADOX.cs holds the collections.
using System;
using System.Runtime.InteropServices;

namespace ADOX
{
    /// <summary>
    /// Base of the Columns, Properties and Tables collections. No member of it is called.
    /// </summary>
    public interface _Collection
    {
    }

    public interface Table
    {
        Columns Columns { get; }

        string Name { get; set; }
    }

    public interface Column
    {
        Properties Properties { get; }
    }

    /// <summary>
    /// The catalog is created through COM; where ADOX is not registered it cannot be created, and the
    /// constructor throws as COM does for a class that is not registered (REGDB_E_CLASSNOTREG).
    /// </summary>
    public class Catalog
    {
        public Catalog()
        {
            throw new COMException("Class not registered: ADOX.Catalog (Microsoft ADO Ext.) is not available on this machine.",
                unchecked((int)0x80040154));
        }

        public object ActiveConnection { get; set; }

        public Tables Tables { get; }

        public object Create(string ConnectString)
        {
            throw new NotSupportedException();
        }

        public void let_ActiveConnection(object pVal)
        {
            ActiveConnection = pVal;
        }
    }
}
