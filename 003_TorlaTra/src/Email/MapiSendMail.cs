/*
 * Sends a message through the local Outlook installation over MAPI to one fixed support recipient,
 * with the given subject, body and optional file attachments.
 */
using Microsoft.Office.Interop.Outlook;
using System.Net.Mail;
using MAPI = Microsoft.Office.Interop.Outlook;

namespace TorlaTra.Email
{
	class MapiSendMail
	{
		internal static void SendMail(string subject, string body, string[] attachments)
		{
			MAPI.Application outLookApp = new Microsoft.Office.Interop.Outlook.Application();
			MAPI.NameSpace nameSpace = outLookApp.GetNamespace("MAPI");
			// Logs on to the MAPI session with no profile and no password, shows no logon dialog
			// and asks for a new session.
			nameSpace.Logon(null, null, false, true);
			MAPI.MAPIFolder outbox = nameSpace.GetDefaultFolder(MAPI.OlDefaultFolders.olFolderOutbox);
			MAPI.MailItem mailItem = (MAPI.MailItem)outLookApp.CreateItem(MAPI.OlItemType.olMailItem);
			mailItem.To = "support@vendor.example";
			mailItem.Subject = subject;
			mailItem.Body = body;
			if (attachments != null && attachments.Length > 0)
			{
				// Attachment positions start at 1 and go up by one per file, and each file's path
				// doubles as its display name.
				int i = 1;
				foreach (var attachment in attachments)
					mailItem.Attachments.Add(attachment, Microsoft.Office.Interop.Outlook.OlAttachmentType.olByValue, i++, attachment);
			}
			mailItem.Send();
		}
	}
}
