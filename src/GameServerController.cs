using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

/// <summary>
/// The client's connection to one game's server (one port per game), kept across scene loads.
/// Lines are read off the network on their own thread and handled on the main thread in Update,
/// one flat object each; those that follow the join answer wait until "Game Scene" has loaded.
/// </summary>
public class GameServerController : MonoBehaviour
{
    private static GameServerController instance;

    /// <summary>
    /// How long a connection attempt may take, and how long a ping waits for its answer.
    /// </summary>
    private const int CONNECTTIMEOUTMS = 3000;
    private const int PINGTIMEOUTMS = 1000;

    private TcpClient connection;
    private StreamWriter writer;
    private ConcurrentQueue<string> received = new ConcurrentQueue<string>();
    private int gamePort;
    private int rejoinSeconds;
    private bool loading;

    public static GameServerController Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject obj = GameObject.Find("GameServerControllerDontDestroy");
                if (!obj)
                {
                    obj = new GameObject("GameServerController");
                    instance = obj.AddComponent<GameServerController>();
                }
                else
                {
                    instance = obj.GetComponent<GameServerController>();
                }
            }
            return instance;
        }
        private set { }
    }

    void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(this);
            instance = this;
            gameObject.name += "DontDestroy";
        }
        else if (GameObject.Find("GameServerControllerDontDestroy") != null && gameObject.name == "GameServerController")
        {
            DestroyImmediate(gameObject);
        }
    }

    /// <summary>
    /// Whether a game server answers a ping on that port of the server host, asked at once.
    /// </summary>
    public bool PingServer(int port)
    {
        try
        {
            using (TcpClient tcp = new TcpClient())
            {
                if (!tcp.ConnectAsync(Globals.Instance.serverHost, port).Wait(PINGTIMEOUTMS))
                {
                    return false;
                }
                tcp.ReceiveTimeout = PINGTIMEOUTMS;
                new StreamWriter(tcp.GetStream()) { AutoFlush = true, NewLine = "\n" }.WriteLine(Packet("ping"));
                string line = new StreamReader(tcp.GetStream()).ReadLine();
                return line != null && ChatServerController.Text(ChatServerController.ReadMessage(line), "type") == "pong";
            }
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Connects to the game server on that port and asks to join with the player's name, the mode
    /// and the bot count (-1 to watch or rejoin). The answer loads "Game Scene".
    /// </summary>
    public void ConnectToServer(int port, int mode, int bots)
    {
        Close();
        try
        {
            TcpClient tcp = new TcpClient();
            if (!tcp.ConnectAsync(Globals.Instance.serverHost, port).Wait(CONNECTTIMEOUTMS))
            {
                throw new SocketException((int)SocketError.TimedOut);
            }
            connection = tcp;
            gamePort = port;
            writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true, NewLine = "\n" };
            StreamReader reader = new StreamReader(tcp.GetStream());
            ConcurrentQueue<string> queue = received;
            Thread readThread = new Thread(() => ReadLines(tcp, reader, queue));
            readThread.IsBackground = true;
            readThread.Start();
        }
        catch (Exception e)
        {
            Debug.Log("Failed to connect to the game server: " + e.GetBaseException().Message);
            ConnectMessageHandler.Instance.DisplayMessage("Failed to connect to the game. Please try again later.");
            return;
        }
        Send(Packet("join", "name", Globals.Instance.myName, "mode", mode, "bots", bots));
    }

    // Runs on the read thread; a null line tells Update that the connection dropped. The socket is
    // closed here once the server has closed its side.
    void ReadLines(TcpClient tcp, StreamReader reader, ConcurrentQueue<string> queue)
    {
        try
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                queue.Enqueue(line);
            }
        }
        catch (Exception)
        {
        }
        if (tcp == connection)
        {
            queue.Enqueue(null);
        }
        tcp.Close();
    }

    /// <summary>
    /// Ends the connection from this side: what is still to come of it is dropped, and the server
    /// closes it once it has read our last request.
    /// </summary>
    void Close()
    {
        if (connection == null)
        {
            return;
        }
        TcpClient tcp = connection;
        connection = null;
        received = new ConcurrentQueue<string>();
        loading = false;
        try
        {
            tcp.Client.Shutdown(SocketShutdown.Send);
        }
        catch (Exception)
        {
        }
    }

    void Send(string packet)
    {
        if (connection == null)
        {
            Debug.Log("Not connected to a game server, so this was not sent: " + packet);
            return;
        }
        try
        {
            writer.WriteLine(packet);
        }
        catch (Exception e)
        {
            Debug.Log("Failed to send to the game server: " + e.Message);
        }
    }

    /// <summary>
    /// A request as the packet classes build theirs: {"message":{...},"type":"..."}.
    /// </summary>
    static string Packet(string type, params object[] pairs)
    {
        Dictionary<string, object> messageJson = new Dictionary<string, object>();
        Dictionary<string, object> messageContentsJson = new Dictionary<string, object>();

        for (int i = 0; i + 1 < pairs.Length; i += 2)
        {
            messageContentsJson.Add((string)pairs[i], pairs[i + 1]);
        }

        messageJson.Add("message", messageContentsJson);
        messageJson.Add("type", type);

        return JsonHandler.Instance.CreateJsonData(messageJson);
    }

    void Update()
    {
        string line;
        while (!loading && received.TryDequeue(out line))
        {
            if (line == null)
            {
                Disconnected();
                return;
            }
            Handle(ChatServerController.ReadMessage(line));
        }
    }

    /// <summary>
    /// After the join answer the seats are named once the scene is there; the waiting lines follow.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        if (loading && SceneManager.GetActiveScene().name == "Game Scene")
        {
            loading = false;
            GameHandler.Instance.SetPlayerNames();
        }
    }

    /// <summary>
    /// A player who lost the connection during a game goes back to the lobby, which offers to rejoin
    /// until the deadline the server gave.
    /// </summary>
    void Disconnected()
    {
        connection = null;
        loading = false;
        Globals globals = Globals.Instance;
        if (!globals.inGame)
        {
            return;
        }
        globals.inGame = false;
        if (globals.isPlayer)
        {
            globals.showDCMessage = true;
            globals.dcTime = DateTime.Now.AddSeconds(rejoinSeconds);
        }
        globals.ChangeScene("Lobby2", false);
    }

    static int Int(Dictionary<string, object> message, string key)
    {
        return int.Parse(ChatServerController.Text(message, key));
    }

    static bool Flag(Dictionary<string, object> message, string key)
    {
        return ChatServerController.Text(message, key) == "true";
    }

    static string Text(Dictionary<string, object> message, string key)
    {
        return ChatServerController.Text(message, key);
    }

    static Marker.markerType MarkerType(string name)
    {
        return (Marker.markerType)Enum.Parse(typeof(Marker.markerType), name, true);
    }

    /// <summary>
    /// Each server message reaches the GameHandler member that the game has for it.
    /// </summary>
    void Handle(Dictionary<string, object> message)
    {
        switch (Text(message, "type"))
        {
            case "joined":
                Joined(message);
                break;
            case "ready":
                GameObject.Find("Loading Screen").SetActive(false);
                Globals.Instance.reconnecting = false;
                break;
            case "name":
                GameHandler.Instance.ChangePlayerName(Int(message, "seat"), Text(message, "name"));
                break;
            case "turn":
                GameHandler.Instance.ChangeTurn(Text(message, "colour"), Int(message, "board"));
                break;
            case "phase":
                GameHandler.Instance.SetPhase(Int(message, "phase"));
                break;
            case "roll":
                GameHandler.Instance.StartCoroutine(GameHandler.Instance.RollDieAndMoveMarker(Int(message, "roll")));
                break;
            case "drive":
                GameHandler.Instance.StartCoroutine(GameHandler.Instance.RollDiceAndMoveMailTruck(Int(message, "first"), Int(message, "second")));
                break;
            case "split":
                GameHandler.Instance.MoveMarkersFromServerAmounts(ChatServerController.Items(message, "markers").ConvertAll(MarkerType),
                    ChatServerController.Items(message, "amounts").ConvertAll(int.Parse));
                break;
            case "invalid_move":
                GameHandler.Instance.DisplayInvalidMoveError();
                break;
            case "force":
                GameHandler.Instance.ForceMarkerToServerLoc(Int(message, "marker"), Text(message, "board"), Int(message, "pos"));
                break;
            case "to_start":
                GameHandler.Instance.SendMarkerBackToStart(Int(message, "seat"), MarkerType(Text(message, "marker")));
                break;
            case "mailbox":
                GameHandler.Instance.SpawnMailbox(Text(message, "colour"), Int(message, "node"));
                break;
            case "money":
                GameHandler.Instance.GiveMoney(Text(message, "colour"), Int(message, "gained"), Int(message, "station_gained"),
                    (GameHandler.moneyEvent)Enum.Parse(typeof(GameHandler.moneyEvent), Text(message, "event"), true), Int(message, "total"), Int(message, "station"));
                break;
            case "jackpot":
                GameHandler.Instance.SetJackpot(Int(message, "amount"));
                break;
            case "points":
                GameHandler.Instance.GivePoints(Int(message, "amount"), Int(message, "reason"), Int(message, "multiplier"));
                break;
            case "station_points":
                GameHandler.Instance.GiveStationPoints(Int(message, "gained"), Int(message, "landed"), Int(message, "total"));
                break;
            case "clear_station_points":
                GameHandler.Instance.ClearStationPoints();
                break;
            case "summary":
                GameHandler.Instance.UpdatePlayerStatSummary(Int(message, "seat"), Int(message, "stage"), Int(message, "money"), Int(message, "station"),
                    Int(message, "points"), Int(message, "station_points"));
                break;
            case "mail_station":
                GameHandler.Instance.BuyMailStation();
                break;
            case "tom_tour":
                GameHandler.Instance.StartTomTour();
                break;
            case "earl":
                GameHandler.Instance.BuyEarl();
                break;
            case "mail_truck":
                GameHandler.Instance.BuyMailTruck();
                break;
            case "can_buy_earl":
                Globals.Instance.players[Int(message, "seat")].CanBuyEarl = Flag(message, "value");
                break;
            case "extra_player":
                ExtraPlayer(message);
                break;
            case "dice_window":
                GameHandler.Instance.DisplayDiceWindow();
                break;
            case "tour":
                GameHandler.Instance.SetTourMode(Int(message, "mode"), Int(message, "spawn"), Text(message, "board"), Int(message, "sticker_pos"),
                    Int(message, "sticker_amount"), Int(message, "sticker_roll"));
                break;
            case "remove_sticker":
                GameHandler.Instance.RemoveSticker(Flag(message, "landed"), Int(message, "amount"));
                break;
            case "spawn_marker":
                GameHandler.Instance.SpawnMarkerAtPos(Text(message, "colour"), MarkerType(Text(message, "marker")), Int(message, "pos"));
                break;
            case "clear_markers":
                GameHandler.Instance.ClearMarkers(Text(message, "colour"));
                break;
            case "seat":
                SeatState(message);
                break;
            case "timer_reset":
                GameHandler.Instance.ResetDCTimer();
                break;
            case "timer_off":
                GameHandler.Instance.TurnOffDCTimer();
                break;
            case "chat":
                GameHandler.Instance.UpdateChatLog(Text(message, "msg"));
                break;
            case "room":
                SetRoom(message);
                GameHandler.Instance.UpdatePlayersInRoom();
                break;
            case "gameover":
                GameOver(message);
                break;
            case "nowinner":
                Globals.Instance.showNoWinnerMessage = true;
                Globals.Instance.lastGameFinished = true;
                Globals.Instance.inGame = false;
                Close();
                Globals.Instance.ChangeScene("Lobby2", false);
                break;
            default:
                Debug.Log("Unknown game server message: " + Text(message, "type"));
                break;
        }
    }

    /// <summary>
    /// The join answer: who sits where ("" for an empty seat), whose turn it is and who is in the
    /// room. The game scene loads without leaving the chat room.
    /// </summary>
    void Joined(Dictionary<string, object> message)
    {
        Globals globals = Globals.Instance;
        globals.lastGamePort = gamePort;
        globals.lastGameID = Text(message, "game");
        globals.isPlayer = Flag(message, "player");
        globals.reconnecting = Flag(message, "rejoining");
        globals.inGame = true;
        globals.lastGameFinished = false;
        globals.lastGameisSP = globals.singlePlayer;
        PlayerPrefs.SetInt(globals.myName + "lastGameisSP", globals.singlePlayer ? 1 : 0);
        rejoinSeconds = Int(message, "rejoin_seconds");
        for (int i = 0; i < globals.players.Length; i++)
        {
            globals.players[i].Name = Text(message, "seat" + i);
        }
        globals.curPlayerNum = Int(message, "turn");
        globals.curPlayer = globals.players[globals.curPlayerNum];
        SetRoom(message);
        loading = true;
        globals.ChangeScene("Game Scene", false);
    }

    static void SetRoom(Dictionary<string, object> message)
    {
        Globals.roomPlayers.Clear();
        foreach (string name in ChatServerController.Items(message, "players"))
        {
            Globals.roomPlayers.Add(new Person(name));
        }
        Globals.roomSpectators.Clear();
        foreach (string name in ChatServerController.Items(message, "spectators"))
        {
            Globals.roomSpectators.Add(new Person(name));
        }
    }

    /// <summary>
    /// A bought extra player (or one won on the board, when no name comes); the server says whether
    /// the next one still costs the first price.
    /// </summary>
    void ExtraPlayer(Dictionary<string, object> message)
    {
        string marker = Text(message, "marker");
        if (marker == string.Empty)
        {
            GameHandler.Instance.SpawnExtraPlayer();
        }
        else
        {
            GameHandler.Instance.SpawnExtraPlayer(marker);
        }
        if (message.ContainsKey("first_purchase"))
        {
            Globals.Instance.curPlayer.FirstMarkerPurchase = Flag(message, "first_purchase");
        }
    }

    /// <summary>
    /// What a rejoining player or a watcher cannot get from the GameHandler members: a seat's stage
    /// (and with it the truck's tour), what it bought, and its points.
    /// </summary>
    static void SeatState(Dictionary<string, object> message)
    {
        Player player = Globals.Instance.players[Int(message, "seat")];
        player.Stage = Text(message, "stage");
        if (player.Stage == "3G" || player.Stage == "3N")
        {
            player.Markers[0].travelPlan = player.Stage == "3G" ? Marker.travelType.GRANDTOUR : Marker.travelType.TOUR;
        }
        player.HasMailStation = Flag(message, "mail_station");
        player.TomStartedTour = Flag(message, "tom");
        player.HasEarl = Flag(message, "earl");
        player.HasMailTruck = Flag(message, "truck");
        player.AskTourMode = Flag(message, "ask_tour");
        player.CanBuyEarl = Flag(message, "can_buy_earl");
        player.FirstMarkerPurchase = Flag(message, "first_purchase");
        player.Points = Int(message, "points");
        player.StationPoints = Int(message, "station_points");
    }

    /// <summary>
    /// Every figure of the game-over screen comes from the server, under the field's own name.
    /// </summary>
    void GameOver(Dictionary<string, object> message)
    {
        object stats = new Globals.GameoverStats();
        foreach (FieldInfo field in typeof(Globals.GameoverStats).GetFields())
        {
            string value = Text(message, field.Name);
            field.SetValue(stats, field.FieldType == typeof(int) ? (object)int.Parse(value) : value);
        }
        Globals.Instance.gameover = (Globals.GameoverStats)stats;
        Globals.Instance.lastGameFinished = true;
        Globals.Instance.inGame = false;
        Close();
        Globals.Instance.ChangeScene("Gameover Scene", false);
    }

    public void RollDie()
    {
        Send(Packet("roll", "first", 0));
    }

    /// <summary>
    /// The first die's value is proposed (a developer's test field).
    /// </summary>
    public void RollDie(int first)
    {
        Send(Packet("roll", "first", first));
    }

    public void TellServerMoveMarkerAmounts(List<Marker> markers, List<int> amounts)
    {
        Send(Packet("split", "markers", MarkerNames(markers), "amounts", amounts.ConvertAll(a => (object)a).ToArray()));
    }

    public void CheckSpotsLanded(List<Marker> markers, List<int> nodeNumbers)
    {
        Send(Packet("landed", "markers", MarkerNames(markers), "nodes", nodeNumbers.ConvertAll(n => (object)n).ToArray()));
    }

    static object[] MarkerNames(List<Marker> markers)
    {
        return markers.ConvertAll(m => (object)m.mType.ToString().ToLower()).ToArray();
    }

    public void CheckMailTruckLanded(int node)
    {
        Send(Packet("truck_landed", "node", node));
    }

    public void BuyMailStation()
    {
        Send(Packet("buy_mail_station"));
    }

    public void BuyEarl()
    {
        Send(Packet("buy_earl"));
    }

    public void BuyMailTruck()
    {
        Send(Packet("buy_mail_truck"));
    }

    public void StartTomTour()
    {
        Send(Packet("start_tom_tour"));
    }

    /// <summary>
    /// who is "sandra", "lisa" or "darren".
    /// </summary>
    public void BuyExtraPlayer(string who)
    {
        Send(Packet("buy_extra_player", "marker", who));
    }

    public void ChooseTourMode(bool grand)
    {
        Send(Packet("tour_mode", "grand", grand ? 1 : 0));
    }

    /// <summary>
    /// Tells the server and goes back to the lobby, still in the chat room.
    /// </summary>
    public void LeaveGame()
    {
        Send(Packet("leave"));
        Close();
        Globals.Instance.inGame = false;
        Globals.Instance.ChangeScene("Lobby2", false);
    }
}
