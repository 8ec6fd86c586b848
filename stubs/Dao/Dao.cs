// Stands in for Microsoft.Office.Interop.Access.Dao (the Access database engine's DAO object library, a
// COM interop assembly that no registry serves), with only the members AccessDbManager calls. Where the
// engine is not registered DBEngine cannot be created: its constructor throws as COM does for a class
// that is not registered (REGDB_E_CLASSNOTREG).
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Access.Dao
{
    public enum DAOFieldAttributeEnum
    {
        dbAutoIncrField = 16
    }

    public enum DataTypeEnum
    {
        dbText = 10
    }

    public class DBEngine
    {
        public DBEngine()
        {
            throw new COMException("Class not registered: DAO.DBEngine (the Access database engine) is not available on this machine.",
                unchecked((int)0x80040154));
        }

        public Database OpenDatabase(string Name, object Options = null, object ReadOnly = null, object Connect = null)
        {
            throw new NotSupportedException();
        }
    }

    public interface Database
    {
        TableDefs TableDefs { get; }

        void Close();
    }

    public interface TableDefs : IEnumerable
    {
        TableDef this[object Item] { get; }
    }

    public interface TableDef
    {
        string Name { get; }

        Fields Fields { get; }

        Properties Properties { get; }

        Property CreateProperty(object Name, object Type, object Value, object DDL);
    }

    public interface Fields
    {
        Field this[object Item] { get; }
    }

    public interface Field
    {
        Properties Properties { get; }
    }

    public interface Properties
    {
        Property this[object Item] { get; }

        void Append(object Object);

        void Delete(string Name);
    }

    public interface Property
    {
        object Value { get; set; }
    }
}
