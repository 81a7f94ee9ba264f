// Stand-in servers: the web services, over HTTP on this machine: register, rankings?type=,
// randomplayers, offlineemail?from=&to=, tutorialbonus?name=. A reply is lines of flat objects,
// one per row.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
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
        private readonly Random random = new Random();

        /// <summary>The points the tutorial promises.</summary>
        public const int TUTORIALBONUS = 5000;
        /// <summary>How many offline players one request names at most.</summary>
        public const int RANDOMPLAYERS = 10;

        /// <summary>The e-mail invites sent, oldest first.</summary>
        public readonly List<Mail> Outbox = new List<Mail>();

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
                case "rankings":
                    List<string> rows = Rankings.Rows(query["type"], servers.Accounts, DateTime.Now);
                    Console.WriteLine("web: rankings " + query["type"] + ", " + rows.Count + " rows");
                    return rows;
                case "randomplayers":
                    return RandomPlayers();
                case "offlineemail":
                    return OfflineEmail(query["from"], query["to"]);
                case "tutorialbonus":
                    return TutorialBonus(query["name"]);
            }
            return new List<string>();
        }

        /// <summary>Up to RANDOMPLAYERS registered players who are not online, in a random order.</summary>
        private List<string> RandomPlayers()
        {
            return servers.Accounts.All().Where(a => servers.Chat.FindOnline(a.Name) == null).OrderBy(a => random.Next()).Take(RANDOMPLAYERS)
                .Select(a => Wire.Line("randomplayer", "player", a.Name)).ToList();
        }

        /// <summary>An invite from a player to an offline one, put in the outbox; none to a player who bans e-mail.</summary>
        private List<string> OfflineEmail(string from, string to)
        {
            Account account = servers.Accounts.Find(to);
            if (account == null || account.EmailBan || string.IsNullOrEmpty(from))
            {
                Console.WriteLine("web: no e-mail invite from " + from + " to " + to);
                return new List<string> { Wire.Line("offlineemail", "result", "fail") };
            }
            Mail mail = new Mail { From = from, To = account.Name, Address = account.Email, Text = from + " invites you to a game. Log in to join!" };
            Outbox.Add(mail);
            Console.WriteLine("mail to " + mail.To + " <" + mail.Address + ">: " + mail.Text);
            return new List<string> { Wire.Line("offlineemail", "result", "ok") };
        }

        /// <summary>The tutorial bonus goes into the results, where the boards of points count it.</summary>
        private List<string> TutorialBonus(string name)
        {
            Account account = servers.Accounts.Find(name);
            if (account == null) return new List<string> { Wire.Line("tutorialbonus", "result", "fail") };
            servers.Accounts.Results.Add(new GameResult { Name = account.Name, Points = TUTORIALBONUS, Tutorial = true });
            Console.WriteLine("web: tutorial bonus of " + TUTORIALBONUS + " points for " + account.Name);
            return new List<string> { Wire.Line("tutorialbonus", "result", "ok") };
        }
    }

    /// <summary>An e-mail of the outbox.</summary>
    public class Mail
    {
        public string From;
        public string To;
        public string Address;
        public string Text;
    }
}
