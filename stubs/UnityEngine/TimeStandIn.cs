// Stand-in for the network time service that DateTimeHelper.GetTimeStamp asks (the Hong Kong
// Observatory's time5a.pr): a small HTTP server on this machine that answers the current time as
// milliseconds since 1970 (the digits DateTimeHelper.GetWorldDate reads). Start points WWW at it.
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class TimeStandIn
    {
        public const string ServiceUrl = "http://www.hko.gov.hk/cgi-bin/gts/time5a.pr";
        static HttpListener listener;

        /// <summary>The address it answers on, once started.</summary>
        public static string url { get; private set; }

        /// <summary>Starts the server on a free local port and redirects the service URL to it.</summary>
        public static void Start()
        {
            if (listener != null) return;
            System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            url = "http://127.0.0.1:" + port + "/time5a.pr";
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(Serve);
            WWW.redirects[ServiceUrl] = url;
        }

        public static void Stop()
        {
            WWW.redirects.Remove(ServiceUrl);
            if (listener == null) return;
            listener.Close();
            listener = null;
        }

        static async Task Serve()
        {
            HttpListener l = listener;
            while (l != null && l.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await l.GetContextAsync(); } catch (Exception) { return; }
                byte[] body = Encoding.ASCII.GetBytes(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString());
                ctx.Response.ContentType = "text/plain";
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
        }
    }
}
