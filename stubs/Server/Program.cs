// The stand-in servers, which cannot be had here: a plain chat/lobby server, the game servers and
// the web services (register, rankings, random players, offline e-mail, tutorial bonus), in one
// process so that they share the accounts. Not a rebuilt game server: they do the plain work that
// lets the client run, computed from what they receive.
using System;
using System.Threading;

namespace StandIn
{
    public static class Program
    {
        /// <summary>dotnet run --project stubs/Server [chatPort] [webPort]</summary>
        public static void Main(string[] args)
        {
            Settings settings = new Settings();
            if (args.Length > 0) settings.ChatPort = int.Parse(args[0]);
            if (args.Length > 1) settings.WebPort = int.Parse(args[1]);
            Servers servers = Servers.Start(settings);
            Console.WriteLine("chat server on port " + servers.Chat.Port + ", web services on " + servers.Web.BaseUrl);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    /// <summary>What the servers are started with; the client's defaults name the same ports.</summary>
    public class Settings
    {
        public int ChatPort = 7000;
        public int WebPort = 7001;
        public string News = "Welcome to the lobby! Invite your friends and play a game.";
        public string Scrolling = "New players join every day. Check the leaderboards!";
        public string EndGame = "Thanks for playing!";
        /// <summary>How long a room invite or a challenge waits for its answer, and a rematch for the other players.</summary>
        public int InviteSeconds = 30;
        public int RematchSeconds = 10;
        /// <summary>The prize wheel's eight segments, each a sticker of this value.</summary>
        public int[] StickerPrizes = { 5, 10, 15, 20, 25, 50, 75, 100 };
    }

    /// <summary>All the stand-in servers of one process.</summary>
    public class Servers
    {
        public Accounts Accounts = new Accounts();
        public ChatServer Chat;
        public WebServices Web;
        public GameServers Games;

        /// <summary>Port 0 in the settings takes a free port.</summary>
        public static Servers Start(Settings settings)
        {
            Servers s = new Servers();
            s.Web = new WebServices(s, settings.WebPort);
            s.Games = new GameServers(s);
            s.Chat = new ChatServer(s, settings);
            return s;
        }

        public void Stop()
        {
            Chat.Stop();
            Web.Stop();
            Games.Stop();
        }
    }
}
