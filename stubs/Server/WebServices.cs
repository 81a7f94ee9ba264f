// Stand-in servers: the web services, over HTTP on this machine. A reply is lines of flat
// objects, one per row.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

namespace StandIn
{
    public class WebServices
    {
        private readonly Servers servers;
        private readonly HttpListener http = new HttpListener();

        public WebServices(Servers servers, int port)
        {
            this.servers = servers;
            if (port == 0)
            {
                TcpListener free = new TcpListener(IPAddress.Loopback, 0);
                free.Start();
                port = ((IPEndPoint)free.LocalEndpoint).Port;
                free.Stop();
            }
            BaseUrl = "http://localhost:" + port + "/";
            http.Prefixes.Add(BaseUrl);
            http.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string BaseUrl { get; private set; }

        public void Stop() { http.Close(); }

        private void Serve()
        {
            while (http.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = http.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                NameValueCollection query = HttpUtility.ParseQueryString(context.Request.Url.Query);
                List<string> rows;
                lock (servers) rows = Answer(context.Request.Url.AbsolutePath.Trim('/'), query);
                byte[] body = Encoding.UTF8.GetBytes(string.Join("\n", rows));
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private List<string> Answer(string service, NameValueCollection query)
        {
            switch (service)
            {
                case "register":
                    string refused = servers.Accounts.Register(query["name"], query["pass"], query["email"], query["birthday"]);
                    Console.WriteLine("web: register " + query["name"] + (refused == null ? " made" : " refused: " + refused));
                    return new List<string> { refused == null ? Wire.Line("register", "result", "ok") : Wire.Line("register", "result", "fail", "msg", refused) };
            }
            return new List<string>();
        }
    }
}
