/*
 * Keeps one TCP connection to the chat and lobby server across scene loads and passes its messages
 * on to the scene handlers and Globals. ConnectToServer opens the socket with a time limit and
 * starts a background thread that puts each received line into a concurrent queue. Update empties
 * that queue on the main thread, turns each line into a dictionary of strings and string lists
 * with ReadMessage, and sends it to Handle by its "type". A null entry in the queue marks a
 * dropped connection. Outgoing requests go through Send, one packet per line, and nothing is sent
 * while unconnected.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// The client's connection to the chat/lobby server, kept across scene loads. Lines are read off
/// the network on their own thread and handled on the main thread in Update, one flat object each.
/// </summary>
public class ChatServerController : MonoBehaviour
{
    /// <summary>
    /// The one persistent controller. Awake sets it for the first controller, and the Instance
    /// getter fills it when it is read.
    /// </summary>
    private static ChatServerController instance;

    /// <summary>
    /// How long a connection attempt may take, and how often the server is told we are still here.
    /// </summary>
    private const int CONNECTTIMEOUTMS = 3000;
    /// <summary>
    /// Seconds, counted with Time.deltaTime in Update, between keep-alive packets.
    /// </summary>
    private const float KEEPALIVETIME = 30.0f;

    /// <summary>
    /// Not null exactly while connected. Connected tests it, and a failed connect or Disconnected
    /// sets it back to null.
    /// </summary>
    private TcpClient connection;
    /// <summary>
    /// AutoFlush sends each WriteLine at once, and NewLine is "\n", so every packet ends with a
    /// single line feed.
    /// </summary>
    private StreamWriter writer;
    /// <summary>
    /// Written by the read thread and emptied by Update on the main thread, which is why it is a
    /// ConcurrentQueue. A null entry means the connection ended.
    /// </summary>
    private readonly ConcurrentQueue<string> received = new ConcurrentQueue<string>();
    private float keepAliveTimer;
    /// <summary>
    /// Set when this component is created. SendLogin reports the whole seconds since then.
    /// </summary>
    private DateTime startTime = DateTime.Now;
    // the queue id of the last challenge received, which AcceptChallenge answers
    private string challengeQueueID = string.Empty;

    public static ChatServerController Instance
    {
        get
        {
            // If no controller is known yet, the getter looks for the object that Awake renamed.
            // If there is none, it creates a new one, and AddComponent runs Awake, which makes
            // that controller the persistent one.
            if (instance == null)
            {
                GameObject obj = GameObject.Find("ChatServerControllerDontDestroy");
                if (!obj)
                {
                    obj = new GameObject("ChatServerController");
                    instance = obj.AddComponent<ChatServerController>();
                }
                else
                {
                    instance = obj.GetComponent<ChatServerController>();
                }
            }
            return instance;
        }
        // The setter does nothing, so instance changes only in Awake and in the getter.
        private set { }
    }

    /// <summary>
    /// The first controller is kept across scene loads and gets "DontDestroy" added to its name,
    /// which is the name the getter and Program's Find search for. A later object still named plain
    /// "ChatServerController" is destroyed at once while the persistent one exists.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(this);
            instance = this;
            gameObject.name += "DontDestroy";
        }
        else if (GameObject.Find("ChatServerControllerDontDestroy") != null && gameObject.name == "ChatServerController")
        {
            DestroyImmediate(gameObject);
        }
    }

    /// <summary>
    /// Opens the connection to the chat server, or keeps the one that is open. A refused
    /// connection shows the failed-to-connect message.
    /// </summary>
    public void ConnectToServer()
    {
        // An open connection is kept, so a second call makes no second socket or read thread.
        if (Connected)
        {
            return;
        }
        try
        {
            TcpClient tcp = new TcpClient();
            // Wait returns false when the 3000 ms run out, and that is turned into a
            // SocketException so it goes through the same catch. A refused connection makes Wait
            // throw an AggregateException, which GetBaseException unwraps in the log line.
            if (!tcp.ConnectAsync(Globals.Instance.serverHost, Globals.Instance.chatPort).Wait(CONNECTTIMEOUTMS))
            {
                throw new SocketException((int)SocketError.TimedOut);
            }
            // connection is set only after the connect succeeds, so Connected stays false while
            // the attempt runs.
            connection = tcp;
            writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true, NewLine = "\n" };
            StreamReader reader = new StreamReader(tcp.GetStream());
            // The thread gets its own tcp, so ReadLines can tell later whether its socket is still
            // the current connection.
            Thread readThread = new Thread(() => ReadLines(tcp, reader));
            // As a background thread, the reader does not keep the process alive at exit.
            readThread.IsBackground = true;
            readThread.Start();
        }
        catch (Exception e)
        {
            Debug.Log("Failed to connect to the chat server: " + e.GetBaseException().Message);
            // With connection null, the next ConnectToServer tries again from the start.
            connection = null;
            ConnectMessageHandler.Instance.DisplayFailedToConnectMessage();
        }
    }

    public bool Connected
    {
        get { return connection != null; }
    }

    // Runs on the read thread; a null line tells Update that the connection dropped.
    void ReadLines(TcpClient tcp, StreamReader reader)
    {
        try
        {
            string line;
            // ReadLine returns null when the server closes the stream and throws when the socket
            // fails or is closed here. Both end the loop, and the exception is swallowed.
            while ((line = reader.ReadLine()) != null)
            {
                received.Enqueue(line);
            }
        }
        catch (Exception)
        {
        }
        // Only the thread of the current connection reports the drop. After Disconnected closes
        // the socket and sets connection to null, this thread sees a different value and adds
        // nothing, so Disconnected does not run a second time.
        if (tcp == connection)
        {
            received.Enqueue(null);
        }
    }

    void Send(string packet)
    {
        if (!Connected)
        {
            Debug.Log("Not connected to the chat server, so a packet was not sent");
            return;
        }
        try
        {
            // A failed write is only logged. The drop itself is reported by the read thread
            // through the queue.
            writer.WriteLine(packet);
        }
        catch (Exception e)
        {
            Debug.Log("Failed to send to the chat server: " + e.Message);
        }
    }

    void Update()
    {
        string line;
        // Handles, in order, every line that arrived since the last frame.
        while (received.TryDequeue(out line))
        {
            if (line == null)
            {
                // Stops at the null marker. Lines still in the queue wait for a later frame, and
                // the keep-alive step is skipped this frame.
                Disconnected();
                return;
            }
            Handle(ReadMessage(line));
        }

        // Keep-alives are sent only while connected and logged in.
        if (Connected && Globals.Instance.loggedIn)
        {
            keepAliveTimer += Time.deltaTime;
            // At 60 frames a second the timer reaches 30 after about 1800 frames. It is set back
            // to 0, so any time past 30 is dropped.
            if (keepAliveTimer >= KEEPALIVETIME)
            {
                keepAliveTimer = 0;
                Send(new KeepAlive().CreatePacket(DateTime.Now.ToString(), UnixTime()));
            }
        }
    }

    void OnApplicationFocus(bool focus)
    {
        // While logged in, gaining the window focus sends Present and losing it sends Idle, each
        // with the current Unix time.
        if (Connected && Globals.Instance.loggedIn)
        {
            if (focus)
            {
                Send(new Present().CreatePacket(UnixTime()));
            }
            else
            {
                Send(new Idle().CreatePacket(UnixTime()));
            }
        }
    }

    /// <summary>
    /// Closing the socket ends the read thread without a second null marker. Setting loggedIn to
    /// false stops keep-alives and focus packets until the next login.
    /// </summary>
    void Disconnected()
    {
        connection.Close();
        connection = null;
        Globals.Instance.loggedIn = false;
        ConnectMessageHandler.Instance.DisplayDisconnectMessage();
    }

    static string UnixTime()
    {
        // Whole seconds since the Unix epoch, as decimal text.
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
    }

    /// <summary>
    /// One line from a server: a flat object whose texts travel escaped. Texts come back as
    /// strings and lists as lists of strings, without their quotes and empty items.
    /// </summary>
    public static Dictionary<string, object> ReadMessage(string line)
    {
        // Each value of the parsed object is either an array, seen here as object[], or a single
        // value that is read through ToString.
        Dictionary<string, object> data = JsonHandler.Instance.GetJsonData(line);
        Dictionary<string, object> message = new Dictionary<string, object>();
        foreach (KeyValuePair<string, object> pair in data)
        {
            object[] items = pair.Value as object[];
            if (items == null)
            {
                // Single values are percent-decoded, so "a%20b" becomes "a b".
                message[pair.Key] = Uri.UnescapeDataString(pair.Value.ToString());
                continue;
            }
            List<string> list = new List<string>();
            foreach (object item in items)
            {
                // Items lose their surrounding double quotes before decoding, so "\"bob\"" becomes
                // bob. Empty items are dropped, so [""] becomes an empty list.
                string text = Uri.UnescapeDataString(item.ToString().Trim('"'));
                if (text != string.Empty)
                {
                    list.Add(text);
                }
            }
            message[pair.Key] = list;
        }
        return message;
    }

    public static string Text(Dictionary<string, object> message, string key)
    {
        object value;
        // Gives the empty string when the key is missing or holds a list, so callers can compare
        // the result without checking for null.
        return message.TryGetValue(key, out value) ? value as string ?? string.Empty : string.Empty;
    }

    public static List<string> Items(Dictionary<string, object> message, string key)
    {
        object value;
        // Gives the stored list itself when there is one, otherwise a new empty list.
        return message.TryGetValue(key, out value) && value is List<string> ? (List<string>)value : new List<string>();
    }

    /// <summary>
    /// Each server message reaches the handler or Globals member that the game has for it.
    /// </summary>
    void Handle(Dictionary<string, object> message)
    {
        // Read once here for every case that names a player. It is empty when the message has no
        // username.
        string name = Text(message, "username");
        switch (Text(message, "type"))
        {
            case "login":
                LoginAnswer(message);
                break;
            case "banner":
                SetBanner(Text(message, "field"), Text(message, "text"));
                break;
            case "chat":
                ChatLine(name, Text(message, "msg"));
                break;
            case "online":
                // a player who comes online is no longer one of the offline players shown
                Globals.offlineList.RemoveAll(p => Globals.Instance.ParsePlayerName(p.Name) == name);
                Globals.Instance.AddPlayerToOnlineList(name, Text(message, "rank"), true);
                break;
            case "ingame":
                // The player counts as a spectator only when the text is exactly "true".
                Globals.Instance.AddPlayerToInGameList(name, Text(message, "rank"), Text(message, "spectator") == "true");
                break;
            case "offline":
                // A player who goes offline is taken out of both the online list and the in-game
                // list.
                Globals.Instance.RemovePlayerFromOnlineList(name);
                Globals.Instance.RemovePlayerFromInGameList(name);
                break;
            case "addfriend":
                // The server's answer to AddFriend: the friend is added here and the "request
                // sent" notice is shown.
                Globals.Instance.AddPlayerToFriendsList(name);
                FriendRequestHandler.Instance.DisplayRequestSent();
                break;
            case "friend_request":
                FriendRequestHandler.Instance.DisplayRequestReceived(name);
                break;
            case "delfriend":
                Globals.Instance.RemovePlayerFromFriendsList(name);
                break;
            case "addignore":
                Globals.Instance.AddPlayerToIgnoreList(name);
                break;
            case "delignore":
                Globals.Instance.RemovePlayerFromIgnoreList(name);
                break;
            case "message":
                ConnectMessageHandler.Instance.DisplayMessage(Text(message, "msg"));
                break;
            case "error":
                DisplayError(Text(message, "msg"));
                break;
            case "room_new":
            case "room_player":
            case "room_joined":
            case "room_left":
            case "room_started":
            case "room_closed":
                RoomMessage(Text(message, "type"), message);
                break;
            case "game_start":
                // Both numbers must be present. An empty Text makes int.Parse throw.
                StartGame(int.Parse(Text(message, "port")), int.Parse(Text(message, "players")));
                break;
            case "watch":
                // The server's answer to WatchGame: the lobby's waiting window is closed and the
                // game server on the given port is joined.
                LobbyHandler2.Instance.HideWaitingWindow();
                GameServerController.Instance.ConnectToServer(int.Parse(Text(message, "port")), 1, -1);
                break;
            case "invite":
                Invite invite = new Invite();
                invite.Sender = name;
                invite.RoomID = Text(message, "room");
                // Invites are stored in Globals in every scene, not only in the lobby.
                Globals.Instance.AddToInviteList(invite);
                break;
            case "invite_removed":
                Invite removed = new Invite();
                // Only the room id is set, because it is the only field the message gives.
                removed.RoomID = Text(message, "room");
                Globals.Instance.RemoveFromInviteList(removed);
                break;
            case "challenge":
                // Stored even when no prompt can be shown. A newer challenge overwrites the id of
                // an older one, and AcceptChallenge answers the latest.
                challengeQueueID = Text(message, "queueid");
                if (SceneManager.GetActiveScene().name == "Challenge Scene")
                {
                    ChallengeSceneHandler.Instance.DisplayChallengePrompt(name);
                }
                else if (SceneManager.GetActiveScene().name == "Lobby2")
                {
                    LobbyHandler.Instance.DisplayChallengePrompt(name);
                }
                break;
            case "prize_list":
                List<string> names = Items(message, "names");
                List<string> types = Items(message, "types");
                // Copies pairs up to the shorter of names and prizeNames. With 8 slots and 10
                // names, only the first 8 are copied. types[i] is read with the same index, so
                // types needs at least as many items as are copied.
                for (int i = 0; i < names.Count && i < Globals.prizeNames.Length; i++)
                {
                    Globals.prizeNames[i] = names[i];
                    // Each type is parsed by its enum member name, such as "STICKER".
                    Globals.prizeTypes[i] = (WheelHandler.prizeType)Enum.Parse(typeof(WheelHandler.prizeType), types[i]);
                }
                if (SceneManager.GetActiveScene().name == "PrizeWheel Scene")
                {
                    WheelHandler.Instance.ShowPrizes();
                }
                break;
            case "prize_won":
                Globals.Instance.prizeWon = int.Parse(Text(message, "index"));
                // The sticker value is read only when the won slot is a sticker. The index points
                // into the prizeTypes that prize_list filled.
                if (Globals.prizeTypes[Globals.Instance.prizeWon] == WheelHandler.prizeType.STICKER)
                {
                    Globals.Instance.stickerValue = int.Parse(Text(message, "sticker"));
                }
                // A win uses up the spin. The wheel animates only if its scene is open, but the
                // result is kept in Globals either way.
                Globals.Instance.AllowedToSpin = false;
                if (SceneManager.GetActiveScene().name == "PrizeWheel Scene")
                {
                    WheelHandler.Instance.Spin();
                }
                break;
            case "challenge_timeout":
                if (SceneManager.GetActiveScene().name == "Challenge Scene")
                {
                    ChallengeSceneHandler.Instance.DisplayInviteTimeoutMessage();
                }
                break;
            default:
                Debug.Log("Unknown chat server message: " + Text(message, "type"));
                break;
        }
    }

    /// <summary>
    /// A refused login shows the reason and the player stays; else the lists are filled and the
    /// lobby opens, and the news, scrolling and end-game texts are asked for.
    /// </summary>
    void LoginAnswer(Dictionary<string, object> message)
    {
        // Any result other than "ok" is a refusal, shown as an error in the open scene.
        if (Text(message, "result") != "ok")
        {
            DisplayError(Text(message, "msg"));
            return;
        }
        Globals globals = Globals.Instance;
        globals.myName = Text(message, "username");
        globals.loggedIn = true;
        globals.SetRefLink(Text(message, "reflink"), globals.myName);
        globals.stickerValue = int.Parse(Text(message, "sticker"));
        globals.AllowedToSpin = Text(message, "spin") == "true";

        // The lists are cleared before they are filled, so logging in again does not add players
        // twice.
        Globals.friendsList.Clear();
        Globals.ignoreList.Clear();
        Globals.onlineList.Clear();
        Globals.inGameList.Clear();
        foreach (string friend in Items(message, "friends"))
        {
            globals.AddPlayerToFriendsList(friend);
        }
        foreach (string ignore in Items(message, "ignores"))
        {
            globals.AddPlayerToIgnoreList(ignore);
        }
        foreach (string player in Items(message, "online"))
        {
            // Each item is "name;rank". The part before the first ';' is the name and the next
            // part is the rank.
            string[] nameAndRank = player.Split(';');
            globals.AddPlayerToOnlineList(nameAndRank[0], nameAndRank[1]);
        }
        Globals.gamesList.Clear();
        Globals.inviteList.Clear();
        foreach (string item in Items(message, "rooms"))
        {
            // Each item is "id;name1;name2;name3;name4;started". The item was already decoded once
            // in ReadMessage, and each field is decoded again, so a ';' inside a name must arrive
            // escaped twice to survive the Split.
            string[] fields = item.Split(';');
            GameRoom room = new GameRoom();
            room.RoomID = Uri.UnescapeDataString(fields[0]);
            room.Name1 = Uri.UnescapeDataString(fields[1]);
            room.Name2 = Uri.UnescapeDataString(fields[2]);
            room.Name3 = Uri.UnescapeDataString(fields[3]);
            room.Name4 = Uri.UnescapeDataString(fields[4]);
            room.Started = fields[5] == "true";
            Globals.gamesList.Add(room);
        }

        // The lobby opens before the banner texts are asked for. Their answers go through
        // SetBanner, which fills the lobby if it is open.
        globals.ChangeScene("Lobby2", false);
        Send(new GetBanner().CreatePacket("news"));
        Send(new GetBanner().CreatePacket("scrolling"));
        Send(new GetBanner().CreatePacket("endgame"));
    }

    /// <summary>
    /// The games list is kept in Globals in every scene; the lobby shows it while it is open. A
    /// room's id travels bare ("7"), its name as Globals.ParseRoomID reads it ("game_7").
    /// </summary>
    void RoomMessage(string type, Dictionary<string, object> message)
    {
        Globals globals = Globals.Instance;
        bool inLobby = SceneManager.GetActiveScene().name == "Lobby2";
        string id = Text(message, "id");
        string name = Text(message, "username");
        // Matches the bare id against each stored name after ParseRoomID, so id "7" finds
        // "game_7". The result is null when there is no match, and room_new replaces it with a new
        // room.
        GameRoom room = Globals.gamesList.Find(r => globals.ParseRoomID(r.RoomID) == id);
        switch (type)
        {
            case "room_new":
                room = new GameRoom();
                room.RoomID = Text(message, "room");
                room.Name1 = Text(message, "host");
                // A new room has its host in slot 1 and empty strings in the other slots.
                room.Name2 = room.Name3 = room.Name4 = string.Empty;
                Globals.gamesList.Add(room);
                if (inLobby)
                {
                    LobbyHandler2.Instance.UpdateGamesList();
                }
                break;
            case "room_player":
                // Slots "1" to "4" pick the name to set. Any other value changes no name.
                switch (Text(message, "slot"))
                {
                    case "1": room.Name1 = name; break;
                    case "2": room.Name2 = name; break;
                    case "3": room.Name3 = name; break;
                    case "4": room.Name4 = name; break;
                }
                if (inLobby)
                {
                    LobbyHandler2.Instance.AddPlayerToRoom(id, name, int.Parse(Text(message, "slot")));
                    // The bot limit is updated only for the host, and only when the changed room
                    // is the host's own room.
                    if (LobbyHandler2.Instance.MyRoomID == id && LobbyHandler2.Instance.roomHost == globals.myName)
                    {
                        LobbyHandler2.Instance.SetNewMPBotLimit(int.Parse(Text(message, "maxbots")));
                    }
                }
                break;
            case "room_joined":
                // curRoom holds the room's full name, which SendChat sends with each chat line.
                globals.curRoom = room.RoomID;
                // In single-player mode, joining the room at once asks the server to start the
                // game instead of showing the room in the lobby.
                if (globals.singlePlayer)
                {
                    Send(new StartSinglePlayer().CreatePacket());
                }
                else if (inLobby)
                {
                    LobbyHandler2.Instance.JoinGameRoom(id);
                }
                break;
            case "room_left":
                if (name == globals.myName)
                {
                    globals.curRoom = string.Empty;
                }
                globals.RemoveNameFromGameRoom(id, name);
                if (inLobby)
                {
                    // a room whose host left is left too (RemovePlayerFromRoom tells the server)
                    if (name == globals.myName && LobbyHandler2.Instance.MyRoomID == id || LobbyHandler2.Instance.RemovePlayerFromRoom(id, name))
                    {
                        LobbyHandler2.Instance.LeaveGameRoom();
                    }
                    if (LobbyHandler2.Instance.MyRoomID == id && LobbyHandler2.Instance.roomHost == globals.myName)
                    {
                        LobbyHandler2.Instance.SetNewMPBotLimit(int.Parse(Text(message, "maxbots")));
                    }
                }
                break;
            case "room_started":
                room.Started = true;
                if (inLobby)
                {
                    LobbyHandler2.Instance.ShowWatchBtn(id);
                }
                break;
            case "room_closed":
                // If the lookup found nothing, Remove is given null and changes nothing.
                Globals.gamesList.Remove(room);
                if (inLobby)
                {
                    LobbyHandler2.Instance.DeleteRoom(id);
                }
                break;
        }
    }

    /// <summary>
    /// The chat server opened a game for us and the other players: the host of a room brings its
    /// bots, a single player those of the single-player room.
    /// </summary>
    void StartGame(int port, int players)
    {
        // Bots stay 0 outside the lobby and for any player who is not the host. A single player
        // brings the single-player bot count instead.
        int bots = 0;
        if (SceneManager.GetActiveScene().name == "Lobby2")
        {
            if (Globals.Instance.singlePlayer)
            {
                bots = LobbyHandler2.Instance.NumSPBots;
            }
            else if (LobbyHandler2.Instance.roomHost == Globals.Instance.myName)
            {
                bots = LobbyHandler2.Instance.NumMPBots;
            }
        }
        GameServerController.Instance.ConnectToServer(port, players, bots);
    }

    void SetBanner(string field, string text)
    {
        bool inLobby = SceneManager.GetActiveScene().name == "Lobby2";
        switch (field)
        {
            case "news":
                // Banner texts are stored in Globals in every scene, so the lobby can show them
                // later. The end-game text is only stored.
                Globals.Instance.newsStr = text;
                if (inLobby)
                {
                    LobbyHandler2.Instance.SetBannerText(Globals.BannerType.NEWS, text);
                }
                break;
            case "scrolling":
                Globals.Instance.scrollingStr = text;
                if (inLobby)
                {
                    LobbyHandler2.Instance.SetBannerText(Globals.BannerType.SCROLLING, text);
                }
                break;
            case "endgame":
                Globals.Instance.bannerStr = text;
                break;
        }
    }

    /// <summary>
    /// The sender's name takes the colour of their rank in the online list.
    /// </summary>
    void ChatLine(string sender, string msg)
    {
        string rank = Globals.Instance.GetOnlinePlayerRanking(sender);
        // A name GetOnlinePlayerRanking does not know stays plain. Otherwise the line is
        // "<color=R>bob</color>: hi", where R is the rank, as a rich-text tag.
        string line = (rank == "not found" ? sender : "<color=" + rank + ">" + sender + "</color>") + ": " + msg;
        switch (SceneManager.GetActiveScene().name)
        {
            // In the lobby, both lobby handlers get the line. Scenes that are not listed do not
            // show it.
            case "Lobby2":
                LobbyHandler2.Instance.UpdateChatLog(line);
                LobbyHandler.Instance.UpdateChatLog(line);
                break;
            case "Game Scene":
                GameHandler.Instance.UpdateChatLog(line);
                break;
            case "Tutorial Scene":
                TutorialHandler.Instance.UpdateChatLog(line);
                break;
        }
    }

    /// <summary>
    /// A server's error in the alert of the scene that is open.
    /// </summary>
    public void DisplayError(string msg)
    {
        switch (SceneManager.GetActiveScene().name)
        {
            case "Title Scene":
                TitleSceneHandler.Instance.DisplayErrorMessage(msg);
                break;
            case "Login Scene":
                LoginSceneHandler.Instance.DisplayErrorMessage(msg);
                break;
            case "Lobby2":
                LobbyHandler2.Instance.DisplayErrorMessage(msg);
                break;
            case "Challenge Scene":
                ChallengeSceneHandler.Instance.DisplayErrorMessage(msg);
                break;
            case "Ranking Scene":
                RankingSceneHandler.Instance.DisplayErrorMessage(msg);
                break;
            default:
                // Scenes without their own alert show the error through ConnectMessageHandler.
                ConnectMessageHandler.Instance.DisplayMessage(msg);
                break;
        }
    }

    public void SendLogin(string user, string password)
    {
        // The seconds since start are cut to whole seconds, so 95.7 becomes 95. The screen size is
        // sent as "widthxheight", for example "1920x1080".
        Send(new Login().CreatePacket("english", (int)(DateTime.Now - startTime).TotalSeconds, SystemInfo.deviceModel, password,
            DateTime.Now.ToString(), UnixTime(), Globals.Instance.version, user, Screen.width + "x" + Screen.height, Environment.OSVersion.ToString()));
    }

    public void SendChat(string msg)
    {
        // The chat line carries curRoom, which is empty while the player is in no room.
        Send(new Chat().CreatePacket(msg, Globals.Instance.curRoom));
    }

    public void SendExitRoom(string room)
    {
        Send(new ExitMatch().CreatePacket(room));
    }

    public void ChangeInfo(string field, string value)
    {
        Send(new ChangeInfo().CreatePacket(field, value));
    }

    public void SendRematch()
    {
        Send(new Rematch().CreatePacket());
    }

    public void AddFriend(string name)
    {
        Send(new AddFriend().CreatePacket(name));
    }

    public void DeleteFriend(string name)
    {
        Send(new DeleteFriend().CreatePacket(name));
    }

    public void AddIgnore(string name)
    {
        Send(new AddIgnore().CreatePacket(name));
    }

    public void DeleteIgnore(string name)
    {
        Send(new DeleteIgnore().CreatePacket(name));
    }

    public void ChallengePlayers(string[] names)
    {
        Send(new ChallengePlayers().CreatePacket(names));
    }

    public void AcceptChallenge()
    {
        // Answers the last challenge received. The id is empty if none has arrived.
        Send(new AcceptChallenge().CreatePacket(challengeQueueID));
    }

    public void SendBackInLobby()
    {
        Send(new BackInLobby().CreatePacket());
    }

    public void SendCreateRoom(string owner)
    {
        Send(new CreateRoom().CreatePacket(owner));
    }

    public void SendInitGame()
    {
        Send(new InitGame().CreatePacket());
    }

    public void SendInviteUser(string name)
    {
        Send(new InviteUser().CreatePacket(name));
    }

    public void SendInviteAccept(string roomID, bool accept)
    {
        Send(new InviteAccept().CreatePacket(roomID, accept));
    }

    public void SendJoinGame(string roomID)
    {
        Send(new JoinRoom().CreatePacket(roomID));
    }

    /// <summary>
    /// Asks for the port of a started game to watch; the lobby waits for the answer.
    /// </summary>
    public void WatchGame(string roomID)
    {
        // Built by hand as a packet with type "watch" and a nested "message" object that holds the
        // room.
        Dictionary<string, object> packet = new Dictionary<string, object>();
        Dictionary<string, object> contents = new Dictionary<string, object>();
        contents.Add("room", roomID);
        packet.Add("message", contents);
        packet.Add("type", "watch");
        Send(JsonHandler.Instance.CreateJsonData(packet));
        LobbyHandler2.Instance.ShowWaitingWindow();
    }

    public void ReportPlayer(string name)
    {
        Send(new ReportPlayer().CreatePacket(name));
    }

    public void RequestPrizeList()
    {
        Send(new PrizeWheelList().CreatePacket());
    }

    public void SpinPrizeWheel()
    {
        Send(new PrizeWheelRun().CreatePacket());
    }

    public void EnterRandomQueue()
    {
        Send(new EnterRandomQueue().CreatePacket());
    }

    public void ExitRandomQueue()
    {
        Send(new ExitRandomQueue().CreatePacket());
    }
}
