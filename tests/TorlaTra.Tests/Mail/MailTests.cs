/*
 * Exercises SendMail, FTPManager, SystemInfo and ErrorHandler against the one-conversation fakes
 * in LocalListeners. Each delivery test starts a listener first to learn its port, runs the sender
 * synchronously, then waits up to ten seconds for the listener task and inspects what arrived. The
 * error-report test points ErrorHandler at the local FTP fake by writing its private static server
 * address through reflection, and it sets GlobalData values that the report is expected to
 * contain.
 */
using System;
using System.IO;
using System.Net.Mail;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using TorlaTra.DataObjects;
using TorlaTra.Email;
using TorlaTra.Utilities;
using Xunit;

namespace TorlaTra.Tests.Mail
{
    public class MailTests
    {
        [Fact]
        public void SendMailDeliversTheMessageWithItsAttachment()
        {
            // A unique name keeps parallel runs from sharing a file. The finally block deletes it
            // whatever the test outcome.
            string file = Path.Combine(Path.GetTempPath(), "contact-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, "log line");
            try
            {
                int port;
                Task<string> received = LocalListeners.ReceiveOneMail(out port);
                new SendMail { ServerName = "127.0.0.1", Port = port, From = "user@localhost", To = "support@localhost",
                    Subject = "Question", Message = "Hello", FileNames = new[] { file } }.send();

                // Wait returns false on timeout, so a stuck conversation fails the test instead of
                // hanging it.
                Assert.True(received.Wait(10000));
                Assert.Contains("Subject: Question", received.Result);
                Assert.Contains(Path.GetFileName(file), received.Result);
                // The attachment travels base64-encoded. File.WriteAllText wrote UTF-8 without a
                // byte order mark, so these are exactly its bytes.
                Assert.Contains(Convert.ToBase64String(Encoding.UTF8.GetBytes("log line")), received.Result);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// ContactUsUserControl.SendMailUsingSMTP catches these and shows their message: a server where
        /// nothing listens, and no saved SMTP settings (SetEmailConfig then leaves the SendMail unset).
        /// </summary>
        [Fact]
        public void SendMailToNoServerOrWithoutSettingsThrows()
        {
            int port;
            // The port was free a moment ago and is closed now, so the connection is refused.
            LocalListeners.Listen(out port).Stop();
            Assert.Throws<SmtpException>(() => new SendMail { ServerName = "127.0.0.1", Port = port, From = "a@localhost", To = "b@localhost" }.send());
            // With no server set, the failure is an ArgumentException or a subclass of it, hence
            // ThrowsAny.
            Assert.ThrowsAny<ArgumentException>(() => new SendMail { To = "support@localhost" }.send());
        }

        [Fact]
        public void FTPManagerStoresTheBytes()
        {
            int port;
            Task<string> stored = LocalListeners.ReceiveOneUpload(out port);
            // The server is given as "host:port".
            new FTPManager("127.0.0.1:" + port, "anonymous", "a@localhost").UploadFile("report.txt", new byte[] { 1, 2, 3, 250 });

            Assert.True(stored.Wait(10000));
            // Byte 250 checks that values above 127 arrive unchanged.
            Assert.Equal("report.txt|" + Convert.ToBase64String(new byte[] { 1, 2, 3, 250 }), stored.Result);
        }

        [Fact]
        public void SystemInfoGivesThisMachinesValues()
        {
            // The dictionary is keyed by the labels that the string form prints as "label: value"
            // lines.
            Assert.Equal(Environment.MachineName, SystemInfo.GetSystemInfo()["Machine Name"]);
            Assert.Equal(Environment.ProcessorCount.ToString(), SystemInfo.GetSystemInfo()["Processor Count"]);
            Assert.Contains("Machine Name: " + Environment.MachineName + Environment.NewLine, SystemInfo.GetSystemInfoAsString());
        }

        [Fact]
        public void HandleErrorUploadsTheReport()
        {
            int port;
            Task<string> stored = LocalListeners.ReceiveOneUpload(out port);
            // the report's FTP server, here the listener on this machine
            typeof(ErrorHandler).GetField("ftpServerAddress", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, "127.0.0.1:" + port);
            // Both values set here are expected to appear in the uploaded report.
            GlobalData.CustomerId = 1234;
            GlobalData.Version = "3.1";

            ErrorHandler.HandleError(new InvalidOperationException("disk full"));

            Assert.True(stored.Wait(10000));
            // The listener result is "name|base64". Base64 never contains '|', so splitting gives
            // exactly two parts.
            string[] nameAndBytes = stored.Result.Split('|');
            // The report bytes are read as UTF-16 text.
            string report = Encoding.Unicode.GetString(Convert.FromBase64String(nameAndBytes[1]));
            // The upload name begins with "EX_" and the customer id.
            Assert.StartsWith("EX_1234_", nameAndBytes[0]);
            Assert.Contains("disk full", report);
            Assert.Contains("Machine Name: " + Environment.MachineName, report);
            Assert.Contains("Customer Id: 1234", report);
            Assert.Contains("Version Info: 3.1 ", report);
        }
    }
}
