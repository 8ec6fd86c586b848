/*
 * Fakes one SMTP server and one FTP server on the loopback address, each good for a single client
 * conversation. Listen binds a free port and returns it through `out` before the background task
 * starts, so the caller can point SmtpClient or FtpWebRequest at it and then wait on the task for
 * the result. Each task stops its listener as soon as the first client is accepted, so a second
 * connection is refused. Commands are matched by upper-cased prefix, and any command without a
 * specific case gets a generic success reply.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace TorlaTra.Tests.Mail
{
    /// <summary>
    /// One-conversation SMTP and FTP listeners on 127.0.0.1, just enough for SmtpClient and FtpWebRequest
    /// to deliver one message or one upload; the task gives what arrived.
    /// </summary>
    internal static class LocalListeners
    {
        /// <summary>
        /// The task's result is the message text sent after DATA, one line per line received,
        /// without the closing "." line. It is empty if DATA never came.
        /// </summary>
        internal static Task<string> ReceiveOneMail(out int port)
        {
            TcpListener listener = Listen(out port);
            return Task.Run(() =>
            {
                // Blocks the task until the client connects.
                using (TcpClient client = listener.AcceptTcpClient())
                using (StreamReader reader = new StreamReader(client.GetStream(), Encoding.ASCII))
                using (StreamWriter writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" })
                {
                    // Only this one conversation is served; later connects to the port fail.
                    listener.Stop();
                    StringBuilder data = new StringBuilder();
                    // SmtpClient waits for this 220 greeting before it sends anything.
                    writer.WriteLine("220 localhost");
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        // Upper-casing lets "ehlo", "EHLO" and the like match the same prefixes.
                        string command = line.ToUpperInvariant();
                        if (command.StartsWith("DATA"))
                        {
                            writer.WriteLine("354 go on");
                            while ((line = reader.ReadLine()) != ".")
                                data.AppendLine(line);
                        }
                        // The 250 sent after the data lines is the acknowledgement that the
                        // message was accepted.
                        writer.WriteLine(command.StartsWith("QUIT") ? "221 bye" : "250 OK");
                        if (command.StartsWith("QUIT"))
                            break;
                    }
                    return data.ToString();
                }
            });
        }

        /// <summary>
        /// Gives "name|bytes as base64" of the file stored with STOR.
        /// </summary>
        internal static Task<string> ReceiveOneUpload(out int port)
        {
            // The task's result is null if no STOR arrived before QUIT.
            TcpListener listener = Listen(out port);
            return Task.Run(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (StreamReader reader = new StreamReader(client.GetStream(), Encoding.ASCII))
                using (StreamWriter writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" })
                {
                    listener.Stop();
                    // The data-connection listener exists only after PASV, so STOR relies on PASV
                    // having come first.
                    TcpListener data = null;
                    string stored = null;
                    writer.WriteLine("220 ready");
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string command = line.ToUpperInvariant();
                        // 331 asks the client for a password, and the PASS that follows is
                        // accepted with 230.
                        if (command.StartsWith("USER"))
                            writer.WriteLine("331 password");
                        else if (command.StartsWith("PASS"))
                            writer.WriteLine("230 logged in");
                        else if (command.StartsWith("PWD"))
                            writer.WriteLine("257 \"/\"");
                        else if (command.StartsWith("PASV"))
                        {
                            int dataPort;
                            // Each passive request opens a fresh loopback port for the file bytes.
                            data = Listen(out dataPort);
                            // The port is sent as two bytes, high then low. For example, port
                            // 50000 gives 195,80, since 195 × 256 + 80 = 50000.
                            writer.WriteLine("227 Entering Passive Mode (127,0,0,1," + dataPort / 256 + "," + dataPort % 256 + ")");
                        }
                        else if (command.StartsWith("STOR"))
                        {
                            // 150 tells the client to open the data connection. The bytes are then
                            // read until the client closes it.
                            writer.WriteLine("150 send");
                            using (TcpClient dataClient = data.AcceptTcpClient())
                            using (MemoryStream bytes = new MemoryStream())
                            {
                                dataClient.GetStream().CopyTo(bytes);
                                // The original line is used, not the upper-cased one, so the file
                                // name keeps its case. Substring(5) drops "STOR ".
                                stored = line.Substring(5) + "|" + Convert.ToBase64String(bytes.ToArray());
                            }
                            data.Stop();
                            // 226 tells the client the transfer is complete.
                            writer.WriteLine("226 stored");
                        }
                        else if (command.StartsWith("QUIT"))
                        {
                            writer.WriteLine("221 bye");
                            break;
                        }
                        else
                            writer.WriteLine("200 OK");
                    }
                    return stored;
                }
            });
        }

        /// <summary>
        /// Port 0 lets the operating system pick a free port, which is only known after Start.
        /// </summary>
        internal static TcpListener Listen(out int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            return listener;
        }
    }
}
