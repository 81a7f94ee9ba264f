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
    private static ChatServerController instance;

    /// <summary>
    /// How long a connection attempt may take, and how often the server is told we are still here.
    /// </summary>
    private const int CONNECTTIMEOUTMS = 3000;
    private const float KEEPALIVETIME = 30.0f;

    private TcpClient connection;
    private StreamWriter writer;
    private readonly ConcurrentQueue<string> received = new ConcurrentQueue<string>();
    private float keepAliveTimer;
    private DateTime startTime = DateTime.Now;

    public static ChatServerController Instance
    {
        get
        {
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
        if (Connected)
        {
            return;
        }
        try
        {
            TcpClient tcp = new TcpClient();
            if (!tcp.ConnectAsync(Globals.Instance.serverHost, Globals.Instance.chatPort).Wait(CONNECTTIMEOUTMS))
            {
                throw new SocketException((int)SocketError.TimedOut);
            }
            connection = tcp;
            writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true, NewLine = "\n" };
            StreamReader reader = new StreamReader(tcp.GetStream());
            Thread readThread = new Thread(() => ReadLines(tcp, reader));
            readThread.IsBackground = true;
            readThread.Start();
        }
        catch (Exception e)
        {
            Debug.Log("Failed to connect to the chat server: " + e.GetBaseException().Message);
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
            while ((line = reader.ReadLine()) != null)
            {
                received.Enqueue(line);
            }
        }
        catch (Exception)
        {
        }
        if (tcp == connection)
        {
            received.Enqueue(null);
        }
    }

    void Send(string packet)
    {
        if (!Connected)
        {
            Debug.Log("Not connected to the chat server, so this was not sent: " + packet);
            return;
        }
        try
        {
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
        while (received.TryDequeue(out line))
        {
            if (line == null)
            {
                Disconnected();
                return;
            }
            Handle(ReadMessage(line));
        }

        if (Connected && Globals.Instance.loggedIn)
        {
            keepAliveTimer += Time.deltaTime;
            if (keepAliveTimer >= KEEPALIVETIME)
            {
                keepAliveTimer = 0;
                Send(new KeepAlive().CreatePacket(DateTime.Now.ToString(), UnixTime()));
            }
        }
    }

    void OnApplicationFocus(bool focus)
    {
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

    void Disconnected()
    {
        connection.Close();
        connection = null;
        Globals.Instance.loggedIn = false;
        ConnectMessageHandler.Instance.DisplayDisconnectMessage();
    }

    static string UnixTime()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
    }

    /// <summary>
    /// One line from a server: a flat object whose texts travel escaped. Texts come back as
    /// strings and lists as lists of strings, without their quotes and empty items.
    /// </summary>
    public static Dictionary<string, object> ReadMessage(string line)
    {
        Dictionary<string, object> data = JsonHandler.Instance.GetJsonData(line);
        Dictionary<string, object> message = new Dictionary<string, object>();
        foreach (KeyValuePair<string, object> pair in data)
        {
            object[] items = pair.Value as object[];
            if (items == null)
            {
                message[pair.Key] = Uri.UnescapeDataString(pair.Value.ToString());
                continue;
            }
            List<string> list = new List<string>();
            foreach (object item in items)
            {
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
        return message.TryGetValue(key, out value) ? value as string ?? string.Empty : string.Empty;
    }

    public static List<string> Items(Dictionary<string, object> message, string key)
    {
        object value;
        return message.TryGetValue(key, out value) && value is List<string> ? (List<string>)value : new List<string>();
    }

    /// <summary>
    /// Each server message reaches the handler or Globals member that the game has for it.
    /// </summary>
    void Handle(Dictionary<string, object> message)
    {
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
                Globals.Instance.AddPlayerToOnlineList(name, Text(message, "rank"), true);
                break;
            case "offline":
                Globals.Instance.RemovePlayerFromOnlineList(name);
                Globals.Instance.RemovePlayerFromInGameList(name);
                break;
            case "addfriend":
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
            string[] nameAndRank = player.Split(';');
            globals.AddPlayerToOnlineList(nameAndRank[0], nameAndRank[1]);
        }

        globals.ChangeScene("Lobby2", false);
        Send(new GetBanner().CreatePacket("news"));
        Send(new GetBanner().CreatePacket("scrolling"));
        Send(new GetBanner().CreatePacket("endgame"));
    }

    void SetBanner(string field, string text)
    {
        bool inLobby = SceneManager.GetActiveScene().name == "Lobby2";
        switch (field)
        {
            case "news":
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
        string line = (rank == "not found" ? sender : "<color=" + rank + ">" + sender + "</color>") + ": " + msg;
        switch (SceneManager.GetActiveScene().name)
        {
            case "Lobby2":
                LobbyHandler2.Instance.UpdateChatLog(line);
                LobbyHandler.Instance.UpdateChatLog(line);
                break;
            case "Game Scene":
                GameHandler.Instance.UpdateChatLog(line);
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
                ConnectMessageHandler.Instance.DisplayMessage(msg);
                break;
        }
    }

    public void SendLogin(string user, string password)
    {
        Send(new Login().CreatePacket("english", (int)(DateTime.Now - startTime).TotalSeconds, SystemInfo.deviceModel, password,
            DateTime.Now.ToString(), UnixTime(), Globals.Instance.version, user, Screen.width + "x" + Screen.height, Environment.OSVersion.ToString()));
    }

    public void SendChat(string msg)
    {
        Send(new Chat().CreatePacket(msg, Globals.Instance.curRoom));
    }

    public void SendExitRoom(string room) { }

    public void ChangeInfo(string field, string value)
    {
        Send(new ChangeInfo().CreatePacket(field, value));
    }

    public void SendRematch() { }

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

    public void ChallengePlayers(string[] names) { }

    public void AcceptChallenge() { }

    public void SendBackInLobby()
    {
        Send(new BackInLobby().CreatePacket());
    }

    public void SendCreateRoom(string owner) { }

    public void SendInitGame() { }

    public void SendInviteUser(string name) { }

    public void SendInviteAccept(string roomID, bool accept) { }

    public void SendJoinGame(string roomID) { }

    public void WatchGame(string roomID) { }

    public void ReportPlayer(string name)
    {
        Send(new ReportPlayer().CreatePacket(name));
    }

    public void EnterRandomQueue() { }

    public void ExitRandomQueue() { }
}
