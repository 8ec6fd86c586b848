// Stands in for Microsoft.Office.Interop.Outlook (Outlook's COM interop assembly, which no registry serves),
// with only the members Email/MapiSendMail.cs calls. Where Outlook is not installed its Application cannot
// be created: the constructor throws as COM does for a class that is not registered (REGDB_E_CLASSNOTREG).
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlDefaultFolders
    {
        olFolderOutbox = 4
    }

    public enum OlItemType
    {
        olMailItem = 0
    }

    public enum OlAttachmentType
    {
        olByValue = 1
    }

    public class Application
    {
        public Application()
        {
            throw new COMException("Class not registered: Outlook.Application (Microsoft Outlook) is not available on this machine.",
                unchecked((int)0x80040154));
        }

        public NameSpace GetNamespace(string Type)
        {
            throw new NotSupportedException();
        }

        public object CreateItem(OlItemType ItemType)
        {
            throw new NotSupportedException();
        }
    }

    public interface NameSpace
    {
        void Logon(object Profile, object Password, object ShowDialog, object NewSession);

        MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType);
    }

    public interface MAPIFolder
    {
    }

    public interface Attachments
    {
        object Add(object Source, object Type, object Position, object DisplayName);
    }

    public interface MailItem
    {
        string To { get; set; }

        string Subject { get; set; }

        string Body { get; set; }

        Attachments Attachments { get; }

        void Send();
    }
}
