// Stands in for the vendor's licence web service, the SOAP 1.1 service behind the contract
// TorlaTra.RenneLorWebServices.RenneLorWebServicesSoap (003_TorlaTra/src/RenneLorWebServices/Reference.cs)
// that RenneLorWebServicesSoapClient calls. The vendor's service can't be had.
// It ALWAYS refuses: every request is answered with HTTP 500 and a SOAP 1.1 fault, so it never grants a
// licence, a customer id, a newer version or "supported". It listens on 127.0.0.1 only; its default
// address is the default of the program's setting RenneLorWebServicesUrl.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace RenneLorWebServicesStandIn
{
    public sealed class RefusingLicenceService : IDisposable
    {
        public const string DefaultUrl = "http://127.0.0.1:8731/RenneLorWebServices.asmx";

        private const string Fault =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
            "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><soap:Fault>" +
            "<faultcode>soap:Server</faultcode>" +
            "<faultstring>Refused: the licence service is not available.</faultstring>" +
            "</soap:Fault></soap:Body></soap:Envelope>";

        private readonly HttpListener listener = new HttpListener();

        private int requestsRefused;

        public string Url { get; private set; }

        /// <summary>
        /// How many requests were answered with the fault: shows a caller really reached the stand-in.
        /// </summary>
        public int RequestsRefused { get { return requestsRefused; } }

        /// <summary>
        /// Starts answering at url (http://127.0.0.1:port/...) until disposed.
        /// </summary>
        public RefusingLicenceService(string url = DefaultUrl)
        {
            Url = url;
            Uri uri = new Uri(url);
            listener.Prefixes.Add(uri.GetLeftPart(UriPartial.Authority) + "/");
            listener.Start();
            Thread worker = new Thread(Serve);
            worker.IsBackground = true;
            worker.Start();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // the listener was closed
                }
                Interlocked.Increment(ref requestsRefused);
                Refuse(context);
            }
        }

        private static void Refuse(HttpListenerContext context)
        {
            try
            {
                context.Request.InputStream.CopyTo(Stream.Null);
                byte[] body = Encoding.UTF8.GetBytes(Fault);
                context.Response.StatusCode = 500;
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                context.Response.Abort();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
