/*
 * COM interop views of ADOX collections and their items. Columns, Properties and Tables each
 * expose a read-only default indexer at dispatch id 0. The indexer takes its key as a VARIANT and
 * returns the matching item interface. Property exposes a read-write Value, also at dispatch id 0.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;

#pragma warning disable 1591

namespace ADOX
{
    [ComImport]
    [Guid("0000061D-0000-0010-8000-00AA006D2EA4")]
    [TypeIdentifier]
    public interface Columns : _Collection, IEnumerable
    {
        /// <summary>
        /// The key is marshaled as a VARIANT (UnmanagedType.Struct), so the argument's runtime type
        /// decides what kind of variant the provider receives.
        /// </summary>
        Column this[[In, MarshalAs(UnmanagedType.Struct)] object Item]
        {
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    [ComImport, Guid("00000504-0000-0010-8000-00AA006D2EA4"), TypeIdentifier]
    public interface Properties : _Collection, IEnumerable
    {
        Property this[[In, MarshalAs(UnmanagedType.Struct)] object Item]
        {
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    [ComImport, Guid("00000503-0000-0010-8000-00AA006D2EA4"), TypeIdentifier, DefaultMember("Value")]
    public interface Property
    {
        /// <summary>
        /// Value crosses in both directions as a VARIANT, so the get returns a boxed object and the
        /// set accepts any value the marshaler can convert.
        /// </summary>
        object Value
        {
            [return: MarshalAs(UnmanagedType.Struct)]
            [DispId(0)]
            get;
            [param: MarshalAs(UnmanagedType.Struct), In]
            [DispId(0)]
            set;
        }
    }

    [ComImport, Guid("00000611-0000-0010-8000-00AA006D2EA4"), TypeIdentifier]
    public interface Tables : _Collection, IEnumerable
    {
        Table this[[In, MarshalAs(UnmanagedType.Struct)] object Item]
        {
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
