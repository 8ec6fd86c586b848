/*
 * COM interop view of an ADO connection that maps only Close and Open by dispatch id, with
 * ConnectionString as the default member.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace ADODB
{
    [TypeIdentifier]
    [ComImport, DefaultMember("ConnectionString"), Guid("00001550-0000-0010-8000-00AA006D2EA4")]
    public interface _Connection : Connection15, _ADO
    {
        [DispId(5)]
        void Close();
        /// <summary>
        /// Omitted arguments go to COM as empty strings, and Options goes as -1.
        /// </summary>
        [DispId(10)]
        void Open([In, MarshalAs(UnmanagedType.BStr)] string ConnectionString = "", [In, MarshalAs(UnmanagedType.BStr)] string UserID = "", [In, MarshalAs(UnmanagedType.BStr)] string Password = "", [In] int Options = -1);
    }
}
