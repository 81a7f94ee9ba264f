// Stand-in servers: the chat server's rooms of four slots, the games list, invites, the start of a
// game on a stand-in game server, watching, rematches, the random queue and challenges.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;

namespace StandIn
{
    public class Room
    {
        public int Id;
        public readonly string[] Slots = { string.Empty, string.Empty, string.Empty, string.Empty };
        public bool Started;
        public int Port;
        /// <summary>For a rematch room: when it starts with whoever asked.</summary>
        public DateTime RematchStart = DateTime.MaxValue;
        public readonly List<string> Rematchers = new List<string>();

        /// <summary>The form the client's Globals.ParseRoomID reads: "game_7" gives "7".</summary>
        public string Name { get { return "game_" + Id; } }
        public int Players { get { return Slots.Count(s => s != string.Empty); } }
    }

    public class RoomInvite
    {
        public string From;
        public string To;
        public int RoomId;
        public DateTime Expires;
    }

    public class Challenge
    {
        public string QueueId;
        public ChatClient From;
        public List<string> Names;
        public readonly List<ChatClient> Accepted = new List<ChatClient>();
        public DateTime Expires;
    }

    public partial class ChatServer
    {
        private readonly Dictionary<int, Room> rooms = new Dictionary<int, Room>();
        private readonly List<RoomInvite> invites = new List<RoomInvite>();
        private readonly List<ChatClient> randomQueue = new List<ChatClient>();
        private readonly Dictionary<string, Challenge> challenges = new Dictionary<string, Challenge>();
        // the players of each player's last game, for the rematch
        private readonly Dictionary<string, string[]> lastGame = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
        private int lastRoomId;
        private int lastQueueId;
        private bool stopped;

        private bool HandleRooms(ChatClient client, JsonElement packet, string type)
        {
            string me = client.Account.Name;
            Room room = FindRoom(Wire.Text(packet, "room"));
            switch (type)
            {
                case "createroom":
                    if (MyRoom(client) != null)
                    {
                        client.Send(Wire.Line("error", "msg", "You are already in a room"));
                        break;
                    }
                    room = new Room { Id = ++lastRoomId };
                    rooms[room.Id] = room;
                    Broadcast(Wire.Line("room_new", "room", room.Name, "host", me));
                    Seat(client, room);
                    break;
                case "joinroom":
                    Join(client, room);
                    break;
                case "exitmatch":
                    Leave(client, room ?? MyRoom(client));
                    break;
                case "join_lobby":
                    Leave(client, MyRoom(client));
                    if (client.InGameLine != null) Broadcast(Wire.Line("online", "username", me, "rank", Rank(client.Account)), client);
                    client.InGameLine = null;
                    break;
                case "initgame":
                    room = MyRoom(client);
                    if (room != null && !room.Started && room.Slots[0] == me) StartGame(room, room.Slots.Where(s => s != string.Empty));
                    break;
                case "start_single_player":
                    room = MyRoom(client);
                    if (room != null && !room.Started) StartGame(room, new[] { me });
                    break;
                case "watch":
                    if (room == null || !room.Started) break;
                    client.Send(Wire.Line("watch", "port", room.Port));
                    InGame(client, true);
                    break;
                case "invite_user":
                    Invite(client, Wire.Text(packet, "user"));
                    break;
                case "invite_accept":
                    RoomInvite invite = invites.FirstOrDefault(i => i.To == me && room != null && i.RoomId == room.Id);
                    if (invite == null)
                    {
                        client.Send(Wire.Line("error", "msg", "That invite has expired"));
                        break;
                    }
                    invites.Remove(invite);
                    client.Send(Wire.Line("invite_removed", "room", room.Name));
                    if (Wire.Text(packet, "action") == "accept") Join(client, room);
                    break;
                case "rematch":
                    Rematch(client);
                    break;
                case "enter_random_queue":
                    if (!randomQueue.Contains(client)) randomQueue.Add(client);
                    if (randomQueue.Count >= 2)
                    {
                        OpenGame(randomQueue.Take(2).ToList());
                        randomQueue.RemoveRange(0, 2);
                    }
                    break;
                case "exit_random_queue":
                    randomQueue.Remove(client);
                    client.Send(Wire.Line("message", "msg", "You left the random queue"));
                    break;
                case "invite_users":
                    Challenge(client, Wire.List(packet, "players"));
                    break;
                case "invite_reply":
                    AcceptChallenge(client, Wire.Text(packet, "queueid"));
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>A room named in either form, "game_7" or "7".</summary>
        private Room FindRoom(string name)
        {
            int id;
            Room room;
            return int.TryParse(name.Substring(name.IndexOf('_') + 1), out id) && rooms.TryGetValue(id, out room) ? room : null;
        }

        private Room MyRoom(ChatClient client)
        {
            return FindRoom(client.Room);
        }

        private void Join(ChatClient client, Room room)
        {
            string refused = room == null ? "That game room no longer exists"
                : room.Started ? "That game has already started"
                : room.Players == 4 ? "That game room is full"
                : MyRoom(client) != null ? "You are already in a room" : null;
            if (refused != null) client.Send(Wire.Line("error", "msg", refused));
            else Seat(client, room);
        }

        /// <summary>The first free slot; everyone sees the name, then the player enters the room.</summary>
        private void Seat(ChatClient client, Room room)
        {
            int slot = Array.IndexOf(room.Slots, string.Empty);
            room.Slots[slot] = client.Account.Name;
            client.Room = room.Name;
            Broadcast(Wire.Line("room_player", "id", room.Id, "username", client.Account.Name, "slot", slot + 1, "maxbots", 4 - room.Players));
            client.Send(Wire.Line("room_joined", "id", room.Id));
        }

        /// <summary>
        /// The slot frees for everyone; the others of a room whose host left leave by themselves.
        /// An empty room closes.
        /// </summary>
        private void Leave(ChatClient client, Room room)
        {
            if (room == null || client.Room != room.Name) return;
            client.Room = string.Empty;
            int slot = Array.IndexOf(room.Slots, client.Account.Name);
            if (slot >= 0) room.Slots[slot] = string.Empty;
            Broadcast(Wire.Line("room_left", "id", room.Id, "username", client.Account.Name, "maxbots", 4 - room.Players));
            if (!Online().Any(c => c.Room == room.Name))
            {
                rooms.Remove(room.Id);
                invites.RemoveAll(i => i.RoomId == room.Id);
                Broadcast(Wire.Line("room_closed", "id", room.Id));
            }
        }

        private void LeaveAll(ChatClient client)
        {
            randomQueue.Remove(client);
            if (client.Account != null) Leave(client, MyRoom(client));
        }

        private void StartGame(Room room, IEnumerable<string> players)
        {
            room.Started = true;
            string[] seated = players.ToArray();
            foreach (string name in seated) lastGame[name] = seated;
            room.Port = OpenGame(Online().Where(c => seated.Contains(c.Account.Name)).ToList());
            Broadcast(Wire.Line("room_started", "id", room.Id));
        }

        /// <summary>A new game on a stand-in game server, and every player handed its port and how many play.</summary>
        private int OpenGame(List<ChatClient> players)
        {
            int port = servers.Games.Open();
            foreach (ChatClient c in players)
            {
                c.Send(Wire.Line("game_start", "port", port, "players", players.Count));
                InGame(c, false);
            }
            return port;
        }

        /// <summary>Everyone else hears that a player went to a game, to play or to watch, and who logs in later hears it too.</summary>
        private void InGame(ChatClient client, bool spectator)
        {
            client.InGameLine = Wire.Line("ingame", "username", client.Account.Name, "rank", Rank(client.Account), "spectator", spectator);
            Broadcast(client.InGameLine, client);
        }

        private void Invite(ChatClient client, string name)
        {
            Room room = MyRoom(client);
            ChatClient target = FindOnline(name);
            if (room == null || room.Started || room.Slots[0] != client.Account.Name) return;
            if (target == null)
            {
                client.Send(Wire.Line("error", "msg", name + " is not online"));
                return;
            }
            invites.Add(new RoomInvite { From = client.Account.Name, To = target.Account.Name, RoomId = room.Id, Expires = DateTime.Now.AddSeconds(settings.InviteSeconds) });
            target.Send(Wire.Line("invite", "username", client.Account.Name, "room", room.Name));
        }

        /// <summary>
        /// The players of the last game who ask for a rematch share a new room, which starts when
        /// all of them have asked or the wait is over.
        /// </summary>
        private void Rematch(ChatClient client)
        {
            string[] last;
            if (!lastGame.TryGetValue(client.Account.Name, out last)) return;
            Leave(client, MyRoom(client));
            Room next = rooms.Values.FirstOrDefault(r => !r.Started && r.Rematchers.Intersect(last).Any());
            if (next == null)
            {
                next = new Room { Id = ++lastRoomId, RematchStart = DateTime.Now.AddSeconds(settings.RematchSeconds) };
                rooms[next.Id] = next;
                Broadcast(Wire.Line("room_new", "room", next.Name, "host", client.Account.Name));
            }
            next.Rematchers.Add(client.Account.Name);
            Seat(client, next);
            if (last.All(s => next.Rematchers.Contains(s) || FindOnline(s) == null)) next.RematchStart = DateTime.Now;
        }

        private void Challenge(ChatClient client, List<string> names)
        {
            Challenge challenge = new Challenge { QueueId = "q" + ++lastQueueId, From = client, Names = names, Expires = DateTime.Now.AddSeconds(settings.InviteSeconds) };
            challenges[challenge.QueueId] = challenge;
            foreach (string name in names)
            {
                ChatClient target = FindOnline(name);
                if (target != null) target.Send(Wire.Line("challenge", "username", client.Account.Name, "queueid", challenge.QueueId));
            }
        }

        /// <summary>The game starts once every challenged player has accepted.</summary>
        private void AcceptChallenge(ChatClient client, string queueId)
        {
            Challenge challenge;
            if (!challenges.TryGetValue(queueId, out challenge))
            {
                client.Send(Wire.Line("error", "msg", "That challenge has expired"));
                return;
            }
            if (!challenge.Accepted.Contains(client)) challenge.Accepted.Add(client);
            if (challenge.Accepted.Count == challenge.Names.Count)
            {
                challenges.Remove(queueId);
                OpenGame(new[] { challenge.From }.Concat(challenge.Accepted).ToList());
            }
        }

        /// <summary>Five times a second: invites and challenges expire, and waiting rematches start.</summary>
        private void Tick()
        {
            while (!stopped)
            {
                Thread.Sleep(200);
                lock (this)
                {
                    DateTime now = DateTime.Now;
                    foreach (RoomInvite invite in invites.Where(i => i.Expires <= now).ToList())
                    {
                        invites.Remove(invite);
                        ChatClient target = FindOnline(invite.To);
                        if (target != null) target.Send(Wire.Line("invite_removed", "room", "game_" + invite.RoomId));
                    }
                    foreach (Challenge challenge in challenges.Values.Where(c => c.Expires <= now).ToList())
                    {
                        challenges.Remove(challenge.QueueId);
                        challenge.From.Send(Wire.Line("challenge_timeout"));
                    }
                    foreach (Room room in rooms.Values.Where(r => !r.Started && r.RematchStart <= now).ToList())
                    {
                        StartGame(room, room.Rematchers);
                    }
                }
            }
        }
    }
}
