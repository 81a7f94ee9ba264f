// Stand-in servers: one game. It seats the players and bots, rolls the dice, echoes purchases, tour
// choices and splits, passes the turn after the landing report, plays the bots' turns by rolling and
// passing, keeps the seat of a dropped player for the rejoin window, and ends when one seated player
// is left. It keeps the figures it sends for the game-over screen. No game rules beyond that.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace StandIn
{
    /// <summary>A seat of a player or a bot, with what the server knows of it.</summary>
    public class Seat
    {
        public string Name;
        public bool Bot;
        public GameClient Client;
        public bool Dropped;
        public bool Left;
        public string Stage = "1";
        public int Money, Station, MostStation, Points, StationPoints, Jackpots, BestJackpot;
        public bool MailStation, Tom, Earl, Truck, TruckOut, CanBuyEarl;
        public bool FirstPurchase = true;
        public readonly List<string> Markers = new List<string> { "darren" };
        public readonly List<int> Nodes = new List<int> { 0 };
        public readonly List<int> Mailboxes = new List<int>();
    }

    public class Game
    {
        /// <summary>The colour of each seat, in turn order.</summary>
        public static readonly string[] Colours = { "navy", "cyan", "red", "silver" };

        private static int made;

        public readonly string Id = "game_" + Interlocked.Increment(ref made);
        public readonly List<Seat> Seats = new List<Seat>();

        private readonly List<GameClient> watchers = new List<GameClient>();
        private readonly GameServers games;
        private readonly GameServer server;
        private int humans, bots, turn, turnCount, jackpot;
        private bool started, rolled, over;

        public Game(GameServers games, GameServer server)
        {
            this.games = games;
            this.server = server;
        }

        /// <summary>
        /// The first join fixes the game's number of players, which its mode names; the game starts
        /// when the players are in. A seated player whose connection dropped rejoins; anyone
        /// else watches.
        /// </summary>
        private void Join(GameClient client, string name, int mode, int botCount)
        {
            client.Name = name;
            Seat seat = Seats.Find(s => !s.Bot && !s.Left && s.Name == name);
            if (seat != null && seat.Dropped)
            {
                seat.Dropped = false;
                seat.Client = client;
                client.Seat = seat;
                Welcome(client, true, true);
                Broadcast("chat", "msg", name + " is back");
                if (Seats[turn].Dropped) NextTurn();
                return;
            }
            if (!started && seat == null && botCount >= 0)
            {
                if (Seats.Count == 0)
                {
                    humans = Math.Clamp(mode, 1, 4);
                }
                // the bots of the player who brings the most, such as a room's host
                bots = Math.Max(bots, Math.Clamp(botCount, 0, 4 - humans));
                seat = new Seat { Name = name, Client = client };
                Seats.Add(seat);
                client.Seat = seat;
                if (Seats.Count == humans) Begin();
                return;
            }
            watchers.Add(client);
            if (started)
            {
                Welcome(client, false, true);
                Room();
            }
        }

        /// <summary>The bots take the seats after the players; seat 0 has the first turn.</summary>
        private void Begin()
        {
            for (int i = 1; i <= bots; i++) Seats.Add(new Seat { Name = "Bot " + i, Bot = true });
            started = true;
            foreach (Seat seat in Seats)
            {
                if (seat.Client != null) Welcome(seat.Client, true, false);
            }
            foreach (GameClient watcher in watchers) Welcome(watcher, false, true);
        }

        /// <summary>The join answer: the seats' names, the turn, and for a late comer the game so far.</summary>
        private void Welcome(GameClient client, bool player, bool replay)
        {
            client.Send(Wire.Line("joined", "game", Id, "player", player, "rejoining", player && replay, "turn", turn,
                "rejoin_seconds", games.RejoinSeconds,
                "seat0", SeatName(0), "seat1", SeatName(1), "seat2", SeatName(2), "seat3", SeatName(3),
                "players", Seats.Where(s => !s.Left).Select(s => s.Name), "spectators", watchers.Select(w => w.Name)));
            if (!replay) return;
            for (int i = 0; i < Seats.Count; i++)
            {
                Seat s = Seats[i];
                string colour = Colours[i];
                client.Send(Wire.Line("clear_markers", "colour", colour));
                for (int m = 0; m < s.Markers.Count; m++) client.Send(Wire.Line("spawn_marker", "colour", colour, "marker", s.Markers[m], "pos", s.Nodes[m]));
                foreach (int node in s.Mailboxes) client.Send(Wire.Line("mailbox", "colour", colour, "node", node));
                client.Send(Wire.Line("money", "colour", colour, "gained", 0, "station_gained", 0, "event", "normal", "total", s.Money, "station", s.Station));
                client.Send(Wire.Line("seat", "seat", i, "stage", s.Stage, "mail_station", s.MailStation, "tom", s.Tom, "earl", s.Earl, "truck", s.Truck,
                    "ask_tour", !s.TruckOut, "can_buy_earl", s.CanBuyEarl, "first_purchase", s.FirstPurchase, "points", s.Points, "station_points", s.StationPoints));
            }
            client.Send(Wire.Line("jackpot", "amount", jackpot));
            if (turn != 0) client.Send(Wire.Line("turn", "colour", Colours[turn], "board", turn));
            client.Send(Wire.Line("ready"));
        }

        private string SeatName(int i)
        {
            return i < Seats.Count ? Seats[i].Name : string.Empty;
        }

        public void Handle(GameClient client, string type, JsonElement packet)
        {
            if (type == "join")
            {
                Join(client, Wire.Text(packet, "name"), int.Parse(Wire.Text(packet, "mode")), int.Parse(Wire.Text(packet, "bots")));
                return;
            }
            Seat seat = client.Seat;
            if (over || !started) return;
            if (type == "leave")
            {
                if (seat != null) Leave(seat, " left the game");
                else if (watchers.Remove(client)) Room();
                return;
            }
            // the requests of the player whose turn it is
            if (seat == null || Seats.IndexOf(seat) != turn) return;
            switch (type)
            {
                case "roll":
                    if (rolled) break;
                    rolled = true;
                    int first = int.Parse(Wire.Text(packet, "first"));
                    int die = first >= 1 && first <= 6 ? first : Die();
                    if (seat.Truck) Broadcast("drive", "first", die, "second", Die());
                    else Broadcast("roll", "roll", die);
                    break;
                case "split":
                    Broadcast("split", "markers", Wire.List(packet, "markers"), "amounts", Wire.List(packet, "amounts"));
                    break;
                case "landed":
                case "truck_landed":
                    if (!rolled) break;
                    seat.Markers.Clear();
                    seat.Nodes.Clear();
                    if (type == "landed")
                    {
                        seat.Markers.AddRange(Wire.List(packet, "markers"));
                        seat.Nodes.AddRange(Wire.List(packet, "nodes").Select(int.Parse));
                    }
                    else
                    {
                        seat.Markers.Add("mailtruck");
                        seat.Nodes.Add(int.Parse(Wire.Text(packet, "node")));
                    }
                    NextTurn();
                    break;
                case "buy_mail_station":
                    seat.MailStation = true;
                    seat.Stage = "2";
                    Broadcast("mail_station");
                    break;
                case "start_tom_tour":
                    seat.Tom = true;
                    seat.Stage = "2T";
                    Place(seat, "tom");
                    Broadcast("tom_tour");
                    break;
                case "buy_extra_player":
                    string marker = Wire.Text(packet, "marker");
                    seat.Markers.Add(marker);
                    seat.Nodes.Add(0);
                    seat.FirstPurchase = false;
                    Broadcast("extra_player", "marker", marker, "first_purchase", false);
                    client.Send(Wire.Line("dice_window"));
                    break;
                case "buy_earl":
                    seat.Earl = true;
                    seat.Markers.RemoveRange(1, seat.Markers.Count - 1);
                    seat.Nodes.RemoveRange(1, seat.Nodes.Count - 1);
                    seat.Markers.Add("earl");
                    seat.Nodes.Add(0);
                    Broadcast("earl");
                    break;
                case "buy_mail_truck":
                    seat.Truck = true;
                    seat.Stage = "3";
                    Broadcast("mail_truck");
                    break;
                case "tour_mode":
                    bool grand = Wire.Text(packet, "grand") == "1";
                    int spawn = seat.TruckOut ? -1 : 0;
                    if (!seat.TruckOut) Place(seat, "mailtruck");
                    seat.TruckOut = true;
                    seat.Stage = grand ? "3G" : "3N";
                    Broadcast("tour", "mode", grand ? 2 : 0, "spawn", spawn, "board", Colours[turn], "sticker_pos", 0, "sticker_amount", 0, "sticker_roll", 0);
                    break;
            }
        }

        /// <summary>The seat's markers are replaced by one on its start.</summary>
        private static void Place(Seat seat, string marker)
        {
            seat.Markers.Clear();
            seat.Nodes.Clear();
            seat.Markers.Add(marker);
            seat.Nodes.Add(0);
        }

        private static int Die()
        {
            return Random.Shared.Next(1, 7);
        }

        /// <summary>The next seat that is still in the game takes the turn; a bot rolls and passes.</summary>
        private void NextTurn()
        {
            rolled = false;
            for (int k = 1; k <= Seats.Count; k++)
            {
                int next = (turn + k) % Seats.Count;
                Seat seat = Seats[next];
                if (seat.Left || seat.Dropped) continue;
                turn = next;
                int count = ++turnCount;
                Broadcast("turn", "colour", Colours[next], "board", next);
                if (seat.Bot) Later(games.BotSeconds, () => BotRoll(seat, count));
                return;
            }
        }

        private void BotRoll(Seat bot, int count)
        {
            if (count != turnCount) return;
            int die = Die();
            rolled = true;
            bot.Nodes[0] = (bot.Nodes[0] + die) % 20;
            Broadcast("roll", "roll", die);
            // the clients move the marker 1.5 s after the roll, each hop taking under half a second
            Later(2 + die * 0.5, () =>
            {
                if (count == turnCount) NextTurn();
            });
        }

        /// <summary>A connection ended without a leave: a seat is kept for the rejoin window.</summary>
        public void Gone(GameClient client)
        {
            if (watchers.Remove(client))
            {
                Room();
                return;
            }
            Seat seat = client.Seat;
            if (seat == null || seat.Client != client || over) return;
            seat.Client = null;
            if (!started)
            {
                Seats.Remove(seat);
                return;
            }
            seat.Dropped = true;
            Broadcast("chat", "msg", seat.Name + " lost the connection");
            if (Seats.IndexOf(seat) == turn) NextTurn();
            Later(games.RejoinSeconds, () =>
            {
                if (seat.Dropped) Leave(seat, " did not come back");
            });
        }

        private void Leave(Seat seat, string why)
        {
            seat.Left = true;
            seat.Dropped = false;
            seat.Client = null;
            Broadcast("chat", "msg", seat.Name + why);
            Room();
            List<Seat> inGame = Seats.FindAll(s => !s.Left);
            if (inGame.Count == 1) End(inGame[0]);
            else if (!inGame.Exists(s => !s.Bot)) End(null);
            else if (Seats.IndexOf(seat) == turn) NextTurn();
        }

        private void Room()
        {
            Broadcast("room", "players", Seats.Where(s => !s.Left).Select(s => s.Name), "spectators", watchers.Select(w => w.Name));
        }

        /// <summary>
        /// The winner first, the others by points; the figures are those the server sent. Every
        /// seated player's result is kept for the rankings, and the game closes.
        /// </summary>
        private void End(Seat winner)
        {
            over = true;
            lock (games.Accounts)
            {
                foreach (Seat seat in Seats.Where(s => !s.Bot))
                {
                    games.Accounts.Results.Add(new GameResult { Name = seat.Name, Points = seat.Points, Money = seat.Money, Stage = seat.Stage[0] - '0', Won = seat == winner });
                }
            }
            if (winner == null) Broadcast("nowinner");
            else Broadcast("gameover", Figures(Seats.OrderByDescending(s => s == winner).ThenByDescending(s => s.Points).ToList()));
            Close();
            server.Ended();
        }

        private object[] Figures(List<Seat> ranked)
        {
            Seat jackpots = Seats.OrderByDescending(s => s.Jackpots).First();
            Seat biggest = Seats.OrderByDescending(s => s.BestJackpot).First();
            Seat mailboxes = Seats.OrderByDescending(s => s.Mailboxes.Count).First();
            Seat station = Seats.OrderByDescending(s => s.MostStation).First();
            List<object> f = new List<object>
            {
                "mostJackpotsCount", jackpots.Jackpots, "mostJackpotsName", jackpots.Jackpots > 0 ? jackpots.Name : string.Empty,
                "largestJackpotAmount", biggest.BestJackpot, "largestJackpotName", biggest.BestJackpot > 0 ? biggest.Name : string.Empty,
                "mostMailboxesCount", mailboxes.Mailboxes.Count, "mostMailboxesName", mailboxes.Mailboxes.Count > 0 ? mailboxes.Name : string.Empty,
                "largestStationAmountCollected", station.MostStation, "largestStationName", station.MostStation > 0 ? station.Name : string.Empty,
                "stolenAmtA", 0, "stolenAmtB", 0, "stolenAmtC", 0, "stolenNameA", string.Empty, "stolenNameB", string.Empty, "stolenNameC", string.Empty,
                "winnerSticker", 0, "opntBonus", 0, "winBonus", 0, "grandTourBonus", 0, "ceobonus", 0,
            };
            string[] places = { "winner", "sec", "third", "fourth" };
            for (int i = 0; i < places.Length; i++)
            {
                Seat s = i < ranked.Count ? ranked[i] : new Seat { Name = "unknown" };
                string p = places[i];
                f.AddRange(new object[] { p + "Name", s.Name, p + "Color", i < ranked.Count ? Colours[Seats.IndexOf(s)] : string.Empty,
                    p + "Points", s.Points, p + "EndMoney", s.Money, p + "EndStation", s.Station, p + "EndPoints", s.Points });
                if (i > 0) f.AddRange(new object[] { p + "BuiltStation", 0, p + "Earl", 0, p + "Truck", 0, p + "Sticker", 0 });
            }
            return f.ToArray();
        }

        /// <summary>Closes every connection; the game is over.</summary>
        public void Close()
        {
            over = true;
            foreach (Seat seat in Seats) seat.Client?.Close();
            foreach (GameClient watcher in watchers) watcher.Close();
        }

        /// <summary>
        /// Sends a message to every player and watcher, as Wire.Line builds it, and keeps the
        /// figures it carries (money, points, mailboxes, the jackpot). Tests also send through it what
        /// a fuller server would.
        /// </summary>
        public void Broadcast(string type, params object[] pairs)
        {
            lock (this)
            {
                Track(type, pairs);
                string line = Wire.Line(type, pairs);
                foreach (Seat seat in Seats) seat.Client?.Send(line);
                foreach (GameClient watcher in watchers) watcher.Send(line);
            }
        }

        private void Track(string type, object[] pairs)
        {
            string Get(string key)
            {
                for (int i = 0; i + 1 < pairs.Length; i += 2)
                    if ((string)pairs[i] == key) return Convert.ToString(pairs[i + 1]).ToLower();
                return null;
            }
            int Number(string key) { return int.Parse(Get(key)); }
            Seat ByColour() { return Seats[Array.IndexOf(Colours, Get("colour"))]; }
            switch (type)
            {
                case "money":
                    Seat paid = ByColour();
                    paid.Money = Number("total");
                    paid.Station = Number("station");
                    paid.MostStation = Math.Max(paid.MostStation, paid.Station);
                    if (Get("event") == "winjackpot" && Number("gained") > 0)
                    {
                        paid.Jackpots++;
                        paid.BestJackpot = Math.Max(paid.BestJackpot, Number("gained"));
                    }
                    break;
                case "points":
                    Seats[turn].Points += Number("amount");
                    break;
                case "station_points":
                    Seats[turn].StationPoints = Number("total");
                    break;
                case "clear_station_points":
                    Seats[turn].StationPoints = 0;
                    break;
                case "jackpot":
                    jackpot = Number("amount");
                    break;
                case "mailbox":
                    Seat owner = ByColour();
                    owner.Mailboxes.Add(Number("node"));
                    if (owner.Stage.StartsWith("1") && owner.Mailboxes.Count <= 8) owner.Stage = "1." + owner.Mailboxes.Count;
                    break;
                case "summary":
                    Seat listed = Seats[Number("seat")];
                    listed.Stage = Get("stage");
                    listed.Money = Number("money");
                    listed.Station = Number("station");
                    listed.Points = Number("points");
                    listed.StationPoints = Number("station_points");
                    break;
                case "can_buy_earl":
                    Seats[Number("seat")].CanBuyEarl = Get("value") == "true";
                    break;
            }
        }

        /// <summary>Closes a player's connection from the server's side, as a network fault would.</summary>
        public void Drop(string name)
        {
            lock (this) Seats.Find(s => s.Name == name)?.Client?.Close();
        }

        private void Later(double seconds, Action action)
        {
            Task.Delay(TimeSpan.FromSeconds(seconds)).ContinueWith(t =>
            {
                lock (this)
                {
                    if (!over) action();
                }
            });
        }
    }
}
