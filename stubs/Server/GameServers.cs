// Stand-in servers: the game servers, one per game. TCP, one JSON packet per line from the client and
// one flat object per line back, as the chat server. A port serves one game at a time (Game.cs); the
// ports that the client's code names serve a new game when one ends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;

namespace StandIn
{
    public class GameServers
    {
        /// <summary>The ports that the client's code names: the single-player games and the test server.</summary>
        public static readonly int[] FixedPorts = { 5818, 9519 };

        /// <summary>How long a bot waits before it rolls; it passes the turn once its marker can have arrived.</summary>
        public double BotSeconds = 1.5;

        /// <summary>How long the seat of a player whose connection dropped is kept for a rejoin.</summary>
        public int RejoinSeconds = 60;

        private readonly Servers servers;
        private readonly List<GameServer> running = new List<GameServer>();

        /// <summary>Starts the servers of the fixed ports that are free.</summary>
        public GameServers(Servers servers)
        {
            this.servers = servers;
            foreach (int port in FixedPorts)
            {
                try
                {
                    running.Add(new GameServer(this, port, true));
                }
                catch (SocketException)
                {
                    Console.WriteLine("game: port " + port + " is taken, no game server there");
                }
            }
        }

        public Accounts Accounts { get { return servers.Accounts; } }

        /// <summary>Opens the server of a new game on a free port and gives the port.</summary>
        public int Open()
        {
            GameServer server = new GameServer(this, 0, false);
            lock (running) running.Add(server);
            return server.Port;
        }

        /// <summary>The game that the port serves now, or null.</summary>
        public Game Game(int port)
        {
            lock (running) return running.Find(s => s.Port == port)?.Current;
        }

        public void Stop()
        {
            lock (running)
            {
                foreach (GameServer server in running) server.Stop();
                running.Clear();
            }
        }
    }

    /// <summary>One port: its listener and the game it serves.</summary>
    public class GameServer
    {
        private readonly GameServers games;
        private readonly TcpListener listener;
        private readonly bool renew;

        public GameServer(GameServers games, int port, bool renew)
        {
            this.games = games;
            this.renew = renew;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Current = new Game(games, this);
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public int Port { get; private set; }

        public Game Current { get; private set; }

        /// <summary>Called by a game that ended: a fixed port serves a new one, another port closes.</summary>
        public void Ended()
        {
            if (renew) Current = new Game(games, this);
            else listener.Stop();
        }

        public void Stop()
        {
            listener.Stop();
            Game game = Current;
            lock (game) game.Close();
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    GameClient client = new GameClient(listener.AcceptTcpClient());
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
                // the listener stopped
            }
        }

        /// <summary>A ping is answered and closed; a join ties the connection to the game served now.</summary>
        private void Serve(GameClient client)
        {
            try
            {
                string line;
                while ((line = client.Reader.ReadLine()) != null)
                {
                    JsonElement? packet = Wire.Read(line);
                    if (packet == null)
                    {
                        Console.WriteLine("game: not a packet: " + line);
                        continue;
                    }
                    string type = Wire.Text(packet.Value, "type");
                    if (type == "ping")
                    {
                        client.Send(Wire.Line("pong"));
                        break;
                    }
                    if (type == "join" && client.Game == null) client.Game = Current;
                    Game game = client.Game;
                    if (game != null) lock (game) game.Handle(client, type, packet.Value);
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            catch (InvalidOperationException)
            {
                // the stream was closed while a read began
            }
            Game left = client.Game;
            if (left != null) lock (left) left.Gone(client);
            client.Close();
        }
    }

    public class GameClient
    {
        private readonly TcpClient tcp;
        private readonly StreamWriter writer;

        public GameClient(TcpClient tcp)
        {
            this.tcp = tcp;
            Reader = new StreamReader(tcp.GetStream());
            writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true, NewLine = "\n" };
        }

        public StreamReader Reader { get; private set; }
        public string Name = string.Empty;
        public Game Game;
        public Seat Seat;

        public void Send(string line)
        {
            try
            {
                lock (writer) writer.WriteLine(line);
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            catch (InvalidOperationException)
            {
            }
        }

        public void Close() { tcp.Close(); }
    }
}
