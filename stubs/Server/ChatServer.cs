// Stand-in servers: the chat/lobby server. TCP, one JSON packet per line from the client and one
// flat object per line back. It keeps who is online, relays chat, and keeps the friends and ignore
// lists, reports and info changes of the accounts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;

namespace StandIn
{
    public partial class ChatServer
    {
        private readonly Servers servers;
        private readonly Settings settings;
        private readonly TcpListener listener;
        private readonly List<ChatClient> clients = new List<ChatClient>();
        private readonly Random random = new Random();

        /// <summary>What players reported, "reporter: reported".</summary>
        public readonly List<string> Reports = new List<string>();

        public ChatServer(Servers servers, Settings settings)
        {
            this.servers = servers;
            this.settings = settings;
            listener = new TcpListener(IPAddress.Loopback, settings.ChatPort);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
            new Thread(Tick) { IsBackground = true }.Start();
        }

        public int Port { get; private set; }

        public void Stop()
        {
            listener.Stop();
            stopped = true;
            lock (clients)
            {
                foreach (ChatClient c in clients) c.Close();
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    ChatClient client = new ChatClient(listener.AcceptTcpClient());
                    lock (clients) clients.Add(client);
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
                // the listener stopped
            }
        }

        private void Serve(ChatClient client)
        {
            try
            {
                string line;
                while ((line = client.Reader.ReadLine()) != null)
                {
                    JsonElement? packet = Wire.Read(line);
                    if (packet == null)
                    {
                        Console.WriteLine("chat: not a packet: " + line);
                        continue;
                    }
                    lock (this) Handle(client, packet.Value, Wire.Text(packet.Value, "type"));
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            lock (clients) clients.Remove(client);
            lock (this)
            {
                LeaveAll(client);
                if (client.Account != null) Broadcast(Wire.Line("offline", "username", client.Account.Name), client);
            }
            client.Close();
        }

        public List<ChatClient> Online()
        {
            lock (clients) return clients.Where(c => c.Account != null).ToList();
        }

        public ChatClient FindOnline(string name)
        {
            return Online().FirstOrDefault(c => string.Equals(c.Account.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public void Broadcast(string line, ChatClient except = null)
        {
            foreach (ChatClient c in Online())
                if (c != except) c.Send(line);
        }

        private void Handle(ChatClient client, JsonElement packet, string type)
        {
            if (type == "login")
            {
                Login(client, Wire.Text(packet, "username"), Wire.Text(packet, "passw"));
                return;
            }
            if (client.Account == null) return;
            Account me = client.Account;
            string name = Wire.Text(packet, "username");
            switch (type)
            {
                case "keepalive":
                    break;
                case "idle":
                case "present":
                    client.Idle = type == "idle";
                    break;
                case "get_banner":
                    string field = Wire.Text(packet, "field");
                    string text = field == "news" ? settings.News : field == "scrolling" ? settings.Scrolling : settings.EndGame;
                    client.Send(Wire.Line("banner", "field", field, "text", text));
                    break;
                case "chat":
                    string room = Wire.Text(packet, "room");
                    string line = Wire.Line("chat", "username", me.Name, "msg", Wire.Text(packet, "msg"), "room", room);
                    foreach (ChatClient c in Online())
                        if (c.Room == room && !c.Account.Ignores.Contains(me.Name, StringComparer.OrdinalIgnoreCase)) c.Send(line);
                    break;
                case "addfriend":
                case "addignore":
                    Account other = servers.Accounts.Find(name);
                    if (other == null)
                    {
                        client.Send(Wire.Line("error", "msg", "There is no player named " + name));
                        break;
                    }
                    List<string> list = type == "addfriend" ? me.Friends : me.Ignores;
                    if (!list.Contains(other.Name)) list.Add(other.Name);
                    client.Send(Wire.Line(type, "username", other.Name));
                    ChatClient target = FindOnline(other.Name);
                    // a player who has the sender as a friend already gets no request window
                    if (type == "addfriend" && target != null && !other.Friends.Contains(me.Name, StringComparer.OrdinalIgnoreCase)) target.Send(Wire.Line("friend_request", "username", me.Name));
                    break;
                case "delfriend":
                case "delignore":
                    (type == "delfriend" ? me.Friends : me.Ignores).RemoveAll(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
                    client.Send(Wire.Line(type, "username", name));
                    break;
                case "change_info":
                    ChangeInfo(client, Wire.Text(packet, "field"), Wire.Text(packet, "value"));
                    break;
                case "prize_wheel_list":
                    client.Send(Wire.Line("prize_list", "names", settings.StickerPrizes.Select(v => v + " Sticker"),
                        "types", settings.StickerPrizes.Select(v => "STICKER")));
                    break;
                case "prize_wheel_run":
                    if (!me.AllowedToSpin)
                    {
                        client.Send(Wire.Line("error", "msg", "You have no spin of the prize wheel left"));
                        break;
                    }
                    int prize = random.Next(settings.StickerPrizes.Length);
                    me.AllowedToSpin = false;
                    me.Sticker = settings.StickerPrizes[prize];
                    client.Send(Wire.Line("prize_won", "index", prize, "sticker", me.Sticker));
                    break;
                case "report_chat":
                    Reports.Add(me.Name + ": " + name);
                    Console.WriteLine("chat: " + me.Name + " reported " + name);
                    client.Send(Wire.Line("message", "msg", "Thank you. Your report about " + name + " has been sent."));
                    break;
                default:
                    if (!HandleRooms(client, packet, type)) Console.WriteLine("chat: " + me.Name + " sent " + type);
                    break;
            }
        }

        private void Login(ChatClient client, string name, string password)
        {
            Account account = servers.Accounts.Find(name);
            string refused = account == null ? "There is no player named " + name
                : account.Password != password ? "Wrong password for " + account.Name
                : FindOnline(account.Name) != null ? account.Name + " is already logged in" : null;
            if (refused != null)
            {
                client.Send(Wire.Line("login", "result", "fail", "msg", refused));
                return;
            }
            client.Account = account;
            client.Room = string.Empty;
            client.Send(Wire.Line("login", "result", "ok", "username", account.Name, "sticker", account.Sticker, "spin", account.AllowedToSpin,
                "reflink", servers.Web.BaseUrl + "register?ref=",
                "friends", account.Friends, "ignores", account.Ignores,
                "online", Online().Select(c => c.Account.Name + ";" + Rank(c.Account)),
                "rooms", rooms.Values.Select(r => string.Join(";", new[] { r.Name, r.Slots[0], r.Slots[1], r.Slots[2], r.Slots[3], r.Started ? "true" : "false" }.Select(Wire.Escape)))));
            Broadcast(Wire.Line("online", "username", account.Name, "rank", Rank(account)), client);
            foreach (ChatClient c in Online().Where(c => c.InGameLine != null)) client.Send(c.InGameLine);
        }

        /// <summary>The colour of a player's name in the lists.</summary>
        private static string Rank(Account account)
        {
            return "white";
        }

        private void ChangeInfo(ChatClient client, string field, string value)
        {
            Account me = client.Account;
            switch (field)
            {
                case "real_email":
                    me.Email = value;
                    client.Send(Wire.Line("message", "msg", "Your e-mail address is now " + value));
                    break;
                case "password":
                    me.Password = value;
                    client.Send(Wire.Line("message", "msg", "Your password has been changed"));
                    break;
                case "emailban":
                    me.EmailBan = value == "yes";
                    break;
            }
            Console.WriteLine("chat: " + me.Name + " changed " + field);
        }
    }

    public class ChatClient
    {
        private readonly TcpClient tcp;
        private readonly StreamWriter writer;

        public ChatClient(TcpClient tcp)
        {
            this.tcp = tcp;
            Reader = new StreamReader(tcp.GetStream());
            writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true, NewLine = "\n" };
        }

        public StreamReader Reader { get; private set; }
        public Account Account;
        public string Room = string.Empty;
        public bool Idle;
        /// <summary>What everyone hears while the client plays or watches a game; null back in the lobby.</summary>
        public string InGameLine;

        public void Send(string line)
        {
            try
            {
                lock (writer) writer.WriteLine(line);
            }
            catch (Exception)
            {
                // the connection is closing
            }
        }

        public void Close() { tcp.Close(); }
    }
}
