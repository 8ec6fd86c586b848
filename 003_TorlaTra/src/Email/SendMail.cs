using System.Net;
using System.Net.Mail;

namespace TorlaTra.Email
{
	/// <summary>
	/// Sends one message, with the given files attached, through an SMTP server.
	/// </summary>
	class SendMail
	{
		internal string ServerName { get; set; }
		internal int Port { get; set; } = 25;
		internal string UserName { get; set; }
		internal string Password { get; set; }
		internal bool UseSSL { get; set; }
		internal string From { get; set; }
		internal string To { get; set; }
		internal string Subject { get; set; }
		internal string Message { get; set; }
		internal string[] FileNames { get; set; }

		/// <summary>
		/// Throws when the server can't be reached or refuses the message; callers report the message.
		/// </summary>
		internal void send()
		{
			using (MailMessage mail = new MailMessage(From, To, Subject, Message))
			{
				if (FileNames != null)
				{
					foreach (string fileName in FileNames)
						mail.Attachments.Add(new Attachment(fileName));
				}
				using (SmtpClient client = new SmtpClient(ServerName, Port))
				{
					client.EnableSsl = UseSSL;
					if (!string.IsNullOrEmpty(UserName))
						client.Credentials = new NetworkCredential(UserName, Password);
					client.Send(mail);
				}
			}
		}
	}
}
