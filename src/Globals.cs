/*
 * Holds one persistent Unity component that carries session state across scene loads: the seated
 * players, lobby lists of friends, online, in-game and ignored people, invites, rooms, ranking
 * tables and per-user settings. Callers reach it through the Instance property, which finds or
 * creates the object, while Awake and Init make it survive loads and destroy a duplicate scene
 * copy. Ranking and random-player requests are throttled by countdown timers that the CanCall
 * methods arm and Update drains. After each scene load, OnLevelWasLoaded runs follow-up work for
 * that scene, and the list helpers pass each change to the lobby UI only when the Lobby2 scene is
 * active.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Mixes instance fields, reached through Instance, with static lists. The statics belong to the
/// type, so their contents outlive any single component object.
/// </summary>
public class Globals : MonoBehaviour {

    //Call this function to send an Email.
    public void SendEmail(string emailAdress, string subject, string body) {
        //Email Address Example: "email@email.com"
        //Subject: This is the subject example (no quotes)
        //Body: The body can accept any kind of text as long as it is within quotes example: "Hi, my name is ....."
        body = body + "\n\nDevice: " + SystemInfo.deviceModel;
        // Example: the subject "Bug report" becomes "Bug%20report", giving "mailto:" + address +
        // "?subject=Bug%20report&body=" followed by the escaped body.
        string mailto = "mailto:" + emailAdress + "?subject=" + ConvertStringToURL(subject) + "&body=" + ConvertStringToURL(body);
        Application.OpenURL(mailto);
    }

    /// <summary>
    /// Sends the room exit to the chat server before the load starts. Pass kickFromRoom false to
    /// keep the room membership across the load. A curRoom equal to string.Empty means no room, and
    /// then nothing is sent.
    /// </summary>
    public void ChangeScene(string sceneName, bool kickFromRoom = true) {
        if (kickFromRoom && Instance.curRoom != string.Empty) {
            ChatServerController.Instance.SendExitRoom(Instance.curRoom);
        }
        SceneManager.LoadScene(sceneName);
    }

	/// <summary>
	/// Backing field for Instance, set by Init, so it points at the object that was renamed to
	/// GlobalsDontDestroy.
	/// </summary>
	private static Globals instance;	
	
    /// <summary>
    /// The camera on the object named Zoom-In Cam in the game scene. It is looked up in Init and on
    /// each load of that scene, and CurCam can replace it.
    /// </summary>
    private Camera curCam;

    /// <summary>
    /// Stores a link made of the base URL plus the escaped suffix; for example, a suffix of "my
    /// name" is appended as "my%20name".
    /// </summary>
    public void SetRefLink(string baseUrl, string strToConvert) {
        refLink = baseUrl + ConvertStringToURL(strToConvert);
    }

    /// <summary>
    /// Form-escapes the text, which writes a space as '+', then turns each '+' into %20 so mail
    /// clients and browsers show real spaces. The first step already writes a literal '+' in the
    /// input as %2B, so the replace only touches former spaces. Example: "Hi there" becomes
    /// "Hi+there", then "Hi%20there".
    /// </summary>
    public String ConvertStringToURL(string stringToConvert) {
        stringToConvert = WWW.EscapeURL(stringToConvert);
        stringToConvert = stringToConvert.Replace("+", "%20");
        return stringToConvert;
    }

////////////////////////////////////////////////////////////////////////////////////
// Globals Stuff
////////////////////////////////////////////////////////////////////////////////////

    public Player curPlayer;
	/// <summary>
	/// ResetVariables sets myPlayer to null and points curPlayer at seat 0; myPlayer stays null
	/// until something assigns it.
	/// </summary>
	public Player myPlayer;
		
	/// <summary>
	/// Seat indexes into players, from 0 to 3; ResetVariables sets both to 0.
	/// </summary>
	public int curPlayerNum;
	public int myPlayerNum;

	/// <summary>
	/// Four seats. ResetVariables replaces this array and fills each slot with a new Player whose
	/// Color follows the order of the turn enum.
	/// </summary>
	public Player[] players = new Player[4];

	public bool isPlayer;
	public bool inGame;
	public bool singlePlayer;
	public bool AllowedToSpin;
	public int stickerValue;
	
	public bool backInLobby;
    public bool updateEmail;
    public bool beenToLobby;

    public string version = "2.0.0";

    public bool fLoginShown;

	//for playerPrefs	
	public bool playerPrefInfoLoaded;

	//for when we come back from a game
	public bool clickedRematch;

	//so we know which game we are in when we finish a game
	public string lastGameID = string.Empty;

	/// <summary>
	/// Deadline for rejoining a dropped game. If the lobby loads with showDCMessage set and
	/// DateTime.Now is past this value, the out-of-time error is shown instead of the rejoin
	/// window.
	/// </summary>
	public DateTime dcTime;

	/// <summary>
	/// Port of the last game server. It is pinged on return to the lobby to decide whether that
	/// game still answers.
	/// </summary>
	public int lastGamePort;

	/// <summary>
	/// When set, the next lobby load with a pending disconnect clears this flag and its PlayerPrefs
	/// copy under myName + "lastGameisSP", and shows no message.
	/// </summary>
	public bool lastGameisSP;

	/// <summary>
	/// While true, entering the game scene leaves the Loading Screen object visible.
	/// </summary>
	public bool reconnecting;

    /// <summary>
    /// Set to true on a lobby load when the last game's server does not answer a ping.
    /// </summary>
    public bool lastGameFinished = true;

	public bool showNames = true;
	public bool showNews = true;

	/// <summary>
	/// These defaults hold until the lobby loads a saved value. Each is then overwritten from
	/// PlayerPrefs under myName + its field name, where a stored int above 0 means true.
	/// </summary>
	public bool SoundOn = true;
	public bool ShowTips = true;

    public bool AllowEmailNotifications = true;

    public bool canSendTutBonus = true;

    //Server addresses: the chat server and the game servers on serverHost, the web services at webUrl
    public string serverHost = "localhost";
    public int chatPort = 7000;
    public string webUrl = "http://localhost:7001/";

    //FB Variables/////////////
    public bool useTestServer;
    /// <summary>
    /// When true, Init activates fbHandler's object, and fbHandler must be assigned or Init throws.
    /// When false, Init deactivates that object if one is assigned.
    /// </summary>
    public bool facebookEnabled;
    public FBHandler fbHandler;

    private Texture fbPic;
    private int friendAmt;
    private bool friendsLoaded;
    private List<FBFriendInfo> friendsInfo = new List<FBFriendInfo>();

	//Chat stuff/////////////
	
	public string MyChatColor = "white";
    public bool loggedIn;
    /// <summary>
    /// Both flags are read on the next lobby load. showNoWinnerMessage is only acted on when
    /// showDCMessage is false, and each flag is cleared once its message is shown.
    /// </summary>
    public bool showDCMessage;
    public bool showNoWinnerMessage;
	
	/// <summary>
	/// Local player's name. It prefixes the per-user PlayerPrefs keys and is compared with raw
	/// names in the list helpers and with the game-over winner name.
	/// </summary>
	public string myName = string.Empty;
    public string pw = string.Empty;
    public string fbuid = string.Empty;
    /// <summary>
    /// Current chat room id. string.Empty means no room, which ChangeScene checks before sending an
    /// exit.
    /// </summary>
    public string curRoom = string.Empty;

    public string refLink = string.Empty;
	
	public int prizeWon = -1;	
	
	public Dictionary<string,string> playerPrefFriends = new Dictionary<string,string>();	
	public Dictionary<string,string> playerPrefIgnores = new Dictionary<string,string>();	

	/// <summary>
	/// Read when the Gameover Scene loads: it is passed to GameoverHandler, and its winnerName is
	/// compared with myName to pick the win sound.
	/// </summary>
	public GameoverStats gameover;

	/// <summary>
	/// These static lists hold lobby state while other scenes are active. The lobby UI is updated
	/// directly only when Lobby2 is the active scene, so entries added elsewhere are kept here.
	/// </summary>
	public static List<Invite> inviteList = new List<Invite>();
	public static List<GameRoom> gamesList = new List<GameRoom>();
	
	public static List<Person> friendsList = new List<Person>();
	public static List<Person> onlineList = new List<Person>();
	public static List<Person> inGameList = new List<Person>();
	public static List<Person> offlineList = new List<Person>();
	public static List<Person> ignoreList = new List<Person>();

	//for roomStuff
	public static List<Person> roomPlayers = new List<Person>();
	public static List<Person> roomSpectators = new List<Person>();

	public static string[] prizeNames = new string[8];
	public static WheelHandler.prizeType[] prizeTypes = new WheelHandler.prizeType[8];

    /// <summary>
    /// Cooldown in seconds, because Update subtracts Time.deltaTime: a category that was just
    /// requested stays blocked for 360 seconds, or six minutes.
    /// </summary>
    private const float MAXRANKWAITTIME = 360.0f;
    /// <summary>
    /// One countdown per ranking category. A value of 0 or below means a request may be made.
    /// </summary>
    private float dailyWaitTime = 0;
    private float weeklyWaitTime = 0;
    private float weekTenWaitTime = 0;
    private float lastWeekWaitTime = 0;
    private float monthlyWaitTime = 0;
    private float lastMonthWaitTime = 0;
    private float yearlyWaitTime = 0;
    private float allTimeWaitTime = 0;

    private float moneyWaitTime = 0;
    private float s1CompWaitTime = 0;
    private float s2CompWaitTime = 0;
    private float s3CompWaitTime = 0;
    private float richestGameWaitTime = 0;
    private float biggestGainWaitTime = 0;
    private float richestPlayerWaitTime = 0;
    private float bestPctWaitTime = 0;
    private float mostPointsWaitTime = 0;

    /// <summary>
    /// RankedPerson rows carry player, score, games and won, while RankedPerson2 rows carry only
    /// player and score, matching what UpdateRankedPoints reads for each type.
    /// </summary>
    public static List<RankedPerson> dailyRanking = new List<RankedPerson>();
    public static List<RankedPerson> weekRanking = new List<RankedPerson>();
    public static List<RankedPerson> CAPTenRanking = new List<RankedPerson>();
    public static List<RankedPerson> lastWeekRanking = new List<RankedPerson>();
    public static List<RankedPerson> monthRanking = new List<RankedPerson>();
    public static List<RankedPerson> lastMonthRanking = new List<RankedPerson>();
    public static List<RankedPerson> yearRanking = new List<RankedPerson>();
    public static List<RankedPerson> allTimeRanking = new List<RankedPerson>();
    public static List<RankedPerson2> bestGameRanking = new List<RankedPerson2>();
    public static List<RankedPerson2> bestPctRanking = new List<RankedPerson2>();
    public static List<RankedPerson2> s1CompRanking = new List<RankedPerson2>();
    public static List<RankedPerson2> s2CompRanking = new List<RankedPerson2>();
    public static List<RankedPerson2> s3CompRanking = new List<RankedPerson2>();
    public static List<RankedPerson2> moneyRanking = new List<RankedPerson2>();
    public static List<RankedPerson2> biggestGainRanking = new List<RankedPerson2>();
    public static List<RankedPerson2> richestGameRanking = new List<RankedPerson2>();
    public static List<RankedPerson2> richestPlayerRanking = new List<RankedPerson2>();

    public enum BannerType
    {
        NEWS,
        SCROLLING,
        ENDGAME
    }

    /// <summary>
    /// Fallback texts that stay in place until other code overwrites them.
    /// </summary>
    public string newsStr = "Failed to load news...";
    public string scrollingStr = "Failed to load scrolling news...";
    public string bannerStr = "Failed to load banner news...";

    /// <summary>
    /// Resolves the single instance on first use. It looks first for the object named
    /// GlobalsDontDestroy, the name Init gives the live copy, and otherwise creates a new
    /// GameObject with a fresh component. AddComponent runs Awake immediately, so Init has already
    /// set instance and renamed the object before the assignment below.
    /// </summary>
    public static Globals Instance
    {
        get
        {
            if (instance == null)
            {
                // GameObject.Find only sees active objects, so an inactive holder counts as
                // missing and a new one is created.
                GameObject obj = GameObject.Find("GlobalsDontDestroy");
                if (!obj)
                {
                    obj = new GameObject("Globals");
                    instance = obj.AddComponent<Globals>();
                }
                else
                {
                    instance = obj.GetComponent<Globals>();
                }
            }
            return instance;
        }
        private set { }
    }
	/// <summary>
	/// Stores one ranking row per call. With clearList true the chosen table is emptied before
	/// adding, so passing true with the first row of a result and false afterwards replaces the
	/// table; for example, three WEEK rows with flags true, false, false leave weekRanking holding
	/// just those three. The dictionary must contain every key the chosen case reads, or the
	/// indexer throws KeyNotFoundException, while Convert.ToString turns a null value into an empty
	/// string. A type with no case leaves every table unchanged.
	/// </summary>
	public void UpdateRankedPoints(RankingServer.RANKINGTYPES type, Dictionary<string,object> list, bool clearList)
	{
        switch (type)
        {
            // The period tables, from daily through all-time, read four fields: player, score,
            // games and won.
            case RankingServer.RANKINGTYPES.DAILY:
                if (clearList)
                {
                    dailyRanking.Clear();
                }
                dailyRanking.Add(new RankedPerson(Convert.ToString(list["player"]), Convert.ToString(list["score"]), Convert.ToString(list["games"]), Convert.ToString(list["won"])));
                break;
            case RankingServer.RANKINGTYPES.CAPTEN:
                if (clearList)
                {
                    CAPTenRanking.Clear();
                }
                CAPTenRanking.Add(new RankedPerson(Convert.ToString(list["player"]), Convert.ToString(list["score"]), Convert.ToString(list["games"]), Convert.ToString(list["won"])));
                break;
            case RankingServer.RANKINGTYPES.WEEK:
                if (clearList)
                {
                    weekRanking.Clear();
                }
                weekRanking.Add(new RankedPerson(Convert.ToString(list["player"]), Convert.ToString(list["score"]), Convert.ToString(list["games"]), Convert.ToString(list["won"])));
                break;
            case RankingServer.RANKINGTYPES.LASTWEEK:
                if (clearList)
                {
                    lastWeekRanking.Clear();
                }
                lastWeekRanking.Add(new RankedPerson(Convert.ToString(list["player"]), Convert.ToString(list["score"]), Convert.ToString(list["games"]), Convert.ToString(list["won"])));
                break;
            case RankingServer.RANKINGTYPES.MONTH:
                if (clearList)
                {
                    monthRanking.Clear();
                }
                monthRanking.Add(new RankedPerson(Convert.ToString(list["player"]), Convert.ToString(list["score"]), Convert.ToString(list["games"]), Convert.ToString(list["won"])));
                break;
            case RankingServer.RANKINGTYPES.LASTMONTH:
                if (clearList)
                {
                    lastMonthRanking.Clear();
                }
                lastMonthRanking.Add(new RankedPerson(Convert.ToString(list["player"]), Convert.ToString(list["score"]), Convert.ToString(list["games"]), Convert.ToString(list["won"])));
                break;
            case RankingServer.RANKINGTYPES.YEAR:
                if (clearList)
                {
                    yearRanking.Clear();
                }
                yearRanking.Add(new RankedPerson(Convert.ToString(list["player"]), Convert.ToString(list["score"]), Convert.ToString(list["games"]), Convert.ToString(list["won"])));
                break;
            case RankingServer.RANKINGTYPES.ALL:
                if (clearList)
                {
                    allTimeRanking.Clear();
                }
                allTimeRanking.Add(new RankedPerson(Convert.ToString(list["player"]), Convert.ToString(list["score"]), Convert.ToString(list["games"]), Convert.ToString(list["won"])));
                break;
            // From here on, each case reads only player and score into a RankedPerson2.
            case RankingServer.RANKINGTYPES.MONEY:
                if (clearList)
                {
                    moneyRanking.Clear();
                }
                moneyRanking.Add(new RankedPerson2(Convert.ToString(list["player"]), Convert.ToString(list["score"])));
                break;
            case RankingServer.RANKINGTYPES.S1COMP:
                if (clearList)
                {
                    s1CompRanking.Clear();
                }
                s1CompRanking.Add(new RankedPerson2(Convert.ToString(list["player"]), Convert.ToString(list["score"])));
                break;
            case RankingServer.RANKINGTYPES.S2COMP:
                if (clearList)
                {
                    s2CompRanking.Clear();
                }
                s2CompRanking.Add(new RankedPerson2(Convert.ToString(list["player"]), Convert.ToString(list["score"])));
                break;
            case RankingServer.RANKINGTYPES.S3COMP:
                if (clearList)
                {
                    s3CompRanking.Clear();
                }
                s3CompRanking.Add(new RankedPerson2(Convert.ToString(list["player"]), Convert.ToString(list["score"])));
                break;
            case RankingServer.RANKINGTYPES.RICHESTGAME:
                if (clearList)
                {
                    richestGameRanking.Clear();
                }
                richestGameRanking.Add(new RankedPerson2(Convert.ToString(list["player"]), Convert.ToString(list["score"])));
                break;
            case RankingServer.RANKINGTYPES.BIGGESTGAIN:
                if (clearList)
                {
                    biggestGainRanking.Clear();
                }
                biggestGainRanking.Add(new RankedPerson2(Convert.ToString(list["player"]), Convert.ToString(list["score"])));
                break;
            case RankingServer.RANKINGTYPES.RICHESTPLAYER:
                if (clearList)
                {
                    richestPlayerRanking.Clear();
                }
                richestPlayerRanking.Add(new RankedPerson2(Convert.ToString(list["player"]), Convert.ToString(list["score"])));
                break;
            case RankingServer.RANKINGTYPES.BESTPCT:
                if (clearList)
                {
                    bestPctRanking.Clear();
                }
                bestPctRanking.Add(new RankedPerson2(Convert.ToString(list["player"]), Convert.ToString(list["score"])));
                break;
            case RankingServer.RANKINGTYPES.BESTGAME:
                if (clearList)
                {
                    bestGameRanking.Clear();
                }
                bestGameRanking.Add(new RankedPerson2(Convert.ToString(list["player"]), Convert.ToString(list["score"])));
                break;
        }
	}

    /// <summary>
    /// Checks the throttle and also arms it: a true result starts a 360-second block, so call it
    /// only when the request will really be sent. Example: true at time 0, false at 100 seconds
    /// with about 260 left, and true again once Update has drained the timer to 0 or below.
    /// </summary>
    public bool CanCallDailyRanking() {
        if (dailyWaitTime > 0.0f)
        {
            return false;
        }
        dailyWaitTime = MAXRANKWAITTIME;
        return true;
    }

    /// <summary>
    /// Same pattern as CanCallDailyRanking, but each method has its own timer, so categories
    /// throttle independently of one another.
    /// </summary>
    public bool CanCallWeekTenRanking() {
        if (weekTenWaitTime > 0.0f)
        {
            return false;
        }
        weekTenWaitTime = MAXRANKWAITTIME;
        return true;
    }

    public bool CanCallWeeklyRanking()
    {
        if (weeklyWaitTime > 0.0f)
        {
            return false;
        }
        weeklyWaitTime = MAXRANKWAITTIME;
        return true;
    }

    public bool CanCallLastWeekRanking()
    {
        if (lastWeekWaitTime > 0.0f)
        {
            return false;
        }
        lastWeekWaitTime = MAXRANKWAITTIME;
        return true;
    }

    public bool CanCallMonthlyRanking()
    {
        if (monthlyWaitTime > 0.0f)
        {
            return false;
        }
        monthlyWaitTime = MAXRANKWAITTIME;
        return true;
    }

    public bool CanCallLastMonthRanking()
    {
        if (lastMonthWaitTime > 0.0f)
        {
            return false;
        }
        lastMonthWaitTime = MAXRANKWAITTIME;
        return true;
    }

    public bool CanCallYearlyRanking()
    {
        if (yearlyWaitTime > 0.0f)
        {
            return false;
        }
        yearlyWaitTime = MAXRANKWAITTIME;
        return true;
    }

    public bool CanCallAllTimeRanking()
    {
        if (allTimeWaitTime > 0.0f)
        {
            return false;
        }
        allTimeWaitTime = MAXRANKWAITTIME;
        return true;
    }

    public bool CanCallMoneyWaitTimeRanking() {
        if (moneyWaitTime > 0.0f)
        {
            return false;
        }
        moneyWaitTime = MAXRANKWAITTIME;
        return true;
    }

    public bool CanCallS1CompWaitTimeRanking() {
        if (s1CompWaitTime > 0.0f)
        {
            return false;
        }
        s1CompWaitTime = MAXRANKWAITTIME;
        return true;
    }

    public bool CanCallS2CompWaitTimeRanking() {
        if (s2CompWaitTime > 0.0f)
        {
            return false;
        }
        s2CompWaitTime = MAXRANKWAITTIME;
        return true;
    }

    public bool CanCallS3CompWaitTimeRanking() {
        if (s3CompWaitTime > 0.0f)
        {
            return false;
        }
        s3CompWaitTime = MAXRANKWAITTIME;
        return true;
    }

    public bool CanCallRichestGameWaitTimeRanking() {
        if (richestGameWaitTime > 0.0f)
        {
            return false;
        }
        richestGameWaitTime = MAXRANKWAITTIME;
        return true;
    }

    public bool CanCallBiggestGainWaitTimeRanking() {
        if (biggestGainWaitTime > 0.0f)
        {
            return false;
        }
        biggestGainWaitTime = MAXRANKWAITTIME;
        return true;
    }

    public bool CanCallRichestPlayerWaitTimeRanking() {
        if (richestPlayerWaitTime > 0.0f)
        {
            return false;
        }
        richestPlayerWaitTime = MAXRANKWAITTIME;
        return true;
    }

    public bool CanCallBestPctWaitTimeRanking() {
        if (bestPctWaitTime > 0.0f)
        {
            return false;
        }
        bestPctWaitTime = MAXRANKWAITTIME;
        return true;
    }

    public bool CanCallMostPointsWaitTimeRanking() {
        if (mostPointsWaitTime > 0.0f)
        {
            return false;
        }
        mostPointsWaitTime = MAXRANKWAITTIME;
        return true;
    }

    /// <summary>
    /// Random-player requests use the ranking cooldown length with a separate timer.
    /// </summary>
    private float randomPlayerRequest = 0;
    public bool CanRequestRandomPlayers() {
        if (randomPlayerRequest > 0.0f) {
            return false;
        }
        randomPlayerRequest = MAXRANKWAITTIME;
        return true;
    }

    /// <summary>
    /// Counts each armed timer down by the frame's Time.deltaTime. A timer can end slightly below
    /// zero, which the CanCall checks treat as ready. Time.deltaTime is scaled by Time.timeScale,
    /// so a timeScale of 0 freezes every countdown.
    /// </summary>
    void Update()
    {
        if (dailyWaitTime > 0.0f)
        {
            dailyWaitTime -= Time.deltaTime;
        }
        if (weekTenWaitTime > 0.0f) {
            weekTenWaitTime -= Time.deltaTime;
        }
        if (weeklyWaitTime > 0.0f)
        {
            weeklyWaitTime -= Time.deltaTime;
        }
        if (lastWeekWaitTime > 0.0f) {
            lastWeekWaitTime -= Time.deltaTime;
        }
        if (monthlyWaitTime > 0.0f)
        {
            monthlyWaitTime -= Time.deltaTime;
        }
        if (lastMonthWaitTime > 0.0f) {
            lastMonthWaitTime -= Time.deltaTime;
        }
        if (yearlyWaitTime > 0.0f)
        {
            yearlyWaitTime -= Time.deltaTime;
        }
        if (allTimeWaitTime > 0.0f)
        {
            allTimeWaitTime -= Time.deltaTime;
        }
        if (moneyWaitTime > 0.0f)
        {
            moneyWaitTime -= Time.deltaTime;
        }
        if (s1CompWaitTime > 0.0f)
        {
            s1CompWaitTime -= Time.deltaTime;
        }
        if (s2CompWaitTime > 0.0f)
        {
            s2CompWaitTime -= Time.deltaTime;
        }
        if (s3CompWaitTime > 0.0f)
        {
            s3CompWaitTime -= Time.deltaTime;
        }
        if (richestGameWaitTime > 0.0f)
        {
            richestGameWaitTime -= Time.deltaTime;
        }
        if (biggestGainWaitTime > 0.0f)
        {
            biggestGainWaitTime -= Time.deltaTime;
        }
        if (richestPlayerWaitTime > 0.0f)
        {
            richestPlayerWaitTime -= Time.deltaTime;
        }
        if (bestPctWaitTime > 0.0f)
        {
            bestPctWaitTime -= Time.deltaTime;
        }
        if (mostPointsWaitTime > 0.0f)
        {
            mostPointsWaitTime -= Time.deltaTime;
        }
        if (randomPlayerRequest > 0.0f) {
            randomPlayerRequest -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Keeps one live copy: the first component to wake becomes the instance. A later copy still
    /// named Globals is destroyed immediately when a GlobalsDontDestroy object exists, and the
    /// return stops further work on the destroyed object.
    /// </summary>
    void Awake()
    {

        //Ensure and check if the class containing this script has a unique name.
        if (instance == null)
        {
            Init();
        }
        else if(GameObject.Find("GlobalsDontDestroy") && this.name == "Globals"){
            DestroyImmediate(this.gameObject);
            return;
        }
    }

    void Init()
    {
        // DontDestroyOnLoad keeps the object, and with it the instance, across scene loads.
        DontDestroyOnLoad(this);
        instance = this;
        // The appended suffix gives the name that Instance and Awake search for, and keeps Awake
        // from treating this object as a duplicate named Globals.
        this.gameObject.name += "DontDestroy";

        // Seats the four players before any scene code reads them.
        ResetVariables();

        if (facebookEnabled)
        {
            fbHandler.gameObject.SetActive(true);
        }
        else if (fbHandler)
        {
            fbHandler.gameObject.SetActive(false);
        }

        // Unity does not call OnLevelWasLoaded for the first scene, so when the app starts
        // directly in the game scene, the camera is found here instead.
        if (SceneManager.GetActiveScene().name == "Game Scene")
        {
            curCam = GameObject.Find("Zoom-In Cam").GetComponent<Camera>();
        }

        // Stops the device screen from dimming or locking.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

	public Camera CurCam {
		get {
			return this.curCam;
		}
		set {
			this.curCam = value;
		}
	}

	/// <summary>
	/// Unity callback after each scene load; the active scene's name picks the follow-up work.
	/// Lobby2 applies pending actions and saved settings and then resets the seats. Game Scene sets
	/// up the camera and start screen, Gameover Scene shows the stats, and Ranking Scene lifts most
	/// ranking cooldowns.
	/// </summary>
	void OnLevelWasLoaded(int level) {
        if (SceneManager.GetActiveScene().name == "Lobby2")
        {
            // Back in the lobby no single-player game is being started; rooms, the queue and
            // challenges bring no single-player bots.
            singlePlayer = false;
            // Sends the Facebook email to the chat server as real_email only when updateEmail and
            // facebookEnabled are both set and the email is non-empty.
            if (this.updateEmail) {
                if (Globals.Instance.facebookEnabled)
                {
                    if (!String.IsNullOrEmpty(this.fbHandler.MyInfo.Email))
                    {
                        ChatServerController.Instance.ChangeInfo("real_email", fbHandler.MyInfo.Email);
                    }
                }
            }

			// A rematch chosen earlier is sent once the lobby has loaded, and the flag is cleared
			// so the next lobby load does not send it again.
			if (Globals.Instance.clickedRematch) {
				ChatServerController.Instance.SendRematch();
				Globals.Instance.clickedRematch = false;
			}

		    // Settings are stored per user under myName + the setting name. A stored value above 0
		    // means on, and a missing key keeps the current field value.
		    if (PlayerPrefs.HasKey(Globals.Instance.myName + "SoundOn"))
		    {
		        if (PlayerPrefs.GetInt(Globals.Instance.myName + "SoundOn") > 0)
		        {
		            SoundOn = true;
		        }
		        else
		        {
		            SoundOn = false;
		        }
		    }
		    if (PlayerPrefs.HasKey(Globals.Instance.myName + "ShowTips"))
		    {
		        if (PlayerPrefs.GetInt(Globals.Instance.myName + "ShowTips") > 0)
		        {
		            ShowTips = true;
		        }
		        else
		        {
		            ShowTips = false;
		        }
		    }
		    if (PlayerPrefs.HasKey(Globals.Instance.myName + "AllowEmailNotifications"))
		    {
		        if (PlayerPrefs.GetInt(Globals.Instance.myName + "AllowEmailNotifications") > 0)
		        {
		            AllowEmailNotifications = true;
		        }
		        else
		        {
		            AllowEmailNotifications = false;
		        }
		    }


            // Handles a pending disconnect. A single-player last game is not checked against a
            // server: its flag and saved copy are cleared and no window is shown.
            if (showDCMessage)
            {
                if (Globals.Instance.lastGameisSP)
                {
                    Globals.Instance.lastGameisSP = false;
                    PlayerPrefs.SetInt(Globals.Instance.myName + "lastGameisSP", 0);
                    showDCMessage = false;
                }
                else {
                    // A failed ping to lastGamePort marks the last game as finished. A server that
                    // answers leads to either the out-of-time error or the rejoin window,
                    // depending on whether dcTime has passed.
                    if (!GameServerController.Instance.PingServer(Globals.Instance.lastGamePort))
                    {
                        Globals.Instance.lastGameFinished = true;
                    }
                    else
                    {
                        if (DateTime.Now > Globals.Instance.dcTime)
                        {
                            LobbyHandler2.Instance.ShowErrorOutOfTimeToRejoin();
                            showDCMessage = false;
                        }
                        else
                        {
                            LobbyHandler2.Instance.ShowDisconnectedWindow();
                            showDCMessage = false;
                        }
                    }
                }
            }
            else if (showNoWinnerMessage)
            {
                LobbyHandler2.Instance.ShowNoWinnerMessage();
                showNoWinnerMessage = false;
            }

			// Every arrival in the lobby replaces the seats and clears inGame, so the next game
			// starts from four fresh players; the last-game fields are not touched by this reset.
			ResetVariables();
		} else if (SceneManager.GetActiveScene().name == "Game Scene") {
			// Find returns null for an inactive or missing object, and the chained call would then
			// throw. This branch therefore needs Zoom-In Cam, Leave Game Btn and Loading Screen
			// active in the scene.
			this.curCam = GameObject.Find("Zoom-In Cam").GetComponent<Camera>();
			// Seated players get no leave button. The loading screen is hidden immediately unless
			// reconnecting, in which case it stays up.
			if(isPlayer){
				GameObject.Find("Leave Game Btn").SetActive(false);
				if(!reconnecting){
					GameObject.Find("Loading Screen").SetActive(false);
				}
			}
            SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.STARTGAME);
        } else if (SceneManager.GetActiveScene().name == "Gameover Scene") {

			// GameoverStats is a struct passed without ref, so GameoverHandler receives a copy.
			GameoverHandler.Instance.SetGameOverStats(gameover);

		    if (gameover.winnerName == myName)
		    {
		        SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.YOUWIN);
		    }
		}
        else if (SceneManager.GetActiveScene().name == "Ranking Scene")
        {
            // Entering the rankings scene zeroes the weekly through best-percentage timers, so
            // those tables can be requested straight away; the daily, top-ten, most-points and
            // random-player timers keep counting.
            ResetRankingWaitTimes();

        }
	}

    private void ResetRankingWaitTimes()
    {
        weeklyWaitTime = 0f;
        lastWeekWaitTime = 0f;
        monthlyWaitTime = 0f;
        lastMonthWaitTime = 0f;
        yearlyWaitTime = 0f;
        allTimeWaitTime = 0f;
        moneyWaitTime = 0f;
        s1CompWaitTime = 0f;
        s2CompWaitTime = 0f;
        s3CompWaitTime = 0f;
        richestGameWaitTime = 0f;
        biggestGainWaitTime = 0f;
        richestPlayerWaitTime = 0f;
        bestPctWaitTime = 0f;
    }

	/// <summary>
	/// Value type holding end-of-game results for up to four places, which is handed to the
	/// game-over screen.
	/// </summary>
	public struct GameoverStats{
		//Stat Awards/////////////////////////////	
		
		//Largest Station Award
		public int mostJackpotsCount;
		public int mostMailboxesCount;
		public int largestStationAmountCollected;
		public int largestJackpotAmount;
		public string largestJackpotName;
		public string mostJackpotsName;
		public string mostMailboxesName;
		public string largestStationName;
		
		//Winner
		public int winnerPoints;
		public string winnerName;
		public string secName;
		public string thirdName;
		public string fourthName;
		public string winnerColor;
		public string secColor;
		public string thirdColor;
		public string fourthColor;
		
		public int winnerEndMoney;
		public int winnerEndStation;
		public int winnerEndPoints;
		public int stolenAmtA;
		public int stolenAmtB;
		public int stolenAmtC;
		public string stolenNameA;
		public string stolenNameB;
		public string stolenNameC;
		
		public int winnerSticker;
		public int opntBonus;
		public int winBonus;
		public int grandTourBonus;
		public int ceobonus;
		
		//Second Place
		public int secPoints;
		public int secEndMoney;
		public int secEndStation;
		public int secEndPoints;
		public int secBuiltStation;
		public int secEarl;
		public int secTruck;
		public int secSticker;
		
		//Third Place
		public int thirdPoints;
		public int thirdEndMoney;
		public int thirdEndStation;
		public int thirdEndPoints;
		public int thirdBuiltStation;
		public int thirdEarl;
		public int thirdTruck;
		public int thirdSticker;
		
		//Fourth Place
		public int fourthPoints;
		public int fourthEndMoney;
		public int fourthEndStation;
		public int fourthEndPoints;
		public int fourthBuiltStation;
		public int fourthEarl;
		public int fourthTruck;
		public int fourthSticker;
	}
	
	/// <summary>
	/// Seat colours in seat order: ResetVariables gives seat i the i-th value, so NAVY is seat 0
	/// and SILVER is seat 3.
	/// </summary>
	public enum turn {
		NAVY, CYAN, RED, SILVER		
	};

	/// <summary>
	/// Replaces the seat array instead of editing it, so any old Player objects held elsewhere keep
	/// their old data. Afterward curPlayer points at seat 0 and myPlayer is null.
	/// </summary>
	public void ResetVariables(){
		this.players = new Player[4];
		for (int i = 0; i < 4; i++) {
			this.players[i] = new Player();
		}
		
		this.players[0].Color = turn.NAVY;
		this.players[1].Color = turn.CYAN;
		this.players[2].Color = turn.RED;
		this.players[3].Color = turn.SILVER;

		curPlayer = players[0];
		myPlayer = null;
		curPlayerNum = 0;
		myPlayerNum = 0;
		inGame = false;
	}

	/// <summary>
	/// Returns the second '_'-separated part of a room string, or the whole input when there is no
	/// '_'. Examples: "lobby_42" gives "42", "a_b_c" gives "b", and "42" stays "42".
	/// </summary>
	public string ParseRoomID(string room)
	{
		string id = room;
		string[] splitRoom = room.Split(new char[]{ '_' });
		if(splitRoom.Length > 1){
			id = splitRoom[1];
		}
		return id;
	}

	/// <summary>
	/// Reduces a display name to the bare player name so list lookups match decorated and plain
	/// forms. It splits on '&lt;', '&gt;' and '(': "&lt;b&gt;Bob&lt;/b&gt;" gives ["", "b", "Bob",
	/// "/b", ""], so index 2 yields "Bob"; "Bob(ingame)" gives ["Bob", "ingame)"], so index 0
	/// yields "Bob"; a name with none of these characters is kept whole.
	/// </summary>
	public string ParsePlayerName(string name){
		string[] splitName = name.Split(new char[]{ '<', '>', '(' });
		string parsedName = name;

		if (splitName.Length > 2) {
			parsedName = splitName [2];
		} else if (splitName.Length > 1) {
			parsedName = splitName [0];
		}
		
		// One trailing space is dropped, so "Bob (ingame)" yields "Bob". The result must be
		// non-empty, or reading the character at Length - 1 throws.
		if(parsedName[parsedName.Length - 1] == ' '){
			parsedName = parsedName.Remove(parsedName.Length - 1, 1);
		}
		return parsedName;
	}

	/// <summary>
	/// Adds a friend unless an existing friend parses to the same bare name, or the raw name equals
	/// myName. The new Person keeps the name as given, and the lobby friend panel is updated only
	/// when Lobby2 is active.
	/// </summary>
	public void AddPlayerToFriendsList(string name, bool addToPrefs = true){
		string parsedName = ParsePlayerName(name);
		Person friend = new Person(name, "white");

		bool contains = false;
		for(int i=0; i < friendsList.Count; ++i)
		{
			string compName = ParsePlayerName(friendsList[i].Name);
			if(compName == parsedName)
			{
				contains = true;
			}
		}

		if(!contains && name != myName)
		{
			friendsList.Add(friend);
            if (SceneManager.GetActiveScene().name == "Lobby2") {
                LobbyHandler2.Instance.AddPlayerToFriendList(friend);
			}
		}
	}

	/// <summary>
	/// Removes the first friend whose parsed name matches, then stops. The lobby UI is given the
	/// name as passed, not the stored one.
	/// </summary>
	public void RemovePlayerFromFriendsList(string name){
		string parsedName = ParsePlayerName(name);

		for(int i=0; i < friendsList.Count; ++i)
		{
			string compName = ParsePlayerName(friendsList[i].Name);
			if(compName == parsedName)
			{
				friendsList.RemoveAt(i);
                if (SceneManager.GetActiveScene().name == "Lobby2") {
                    LobbyHandler2.Instance.RemovePlayerFromFriendList(name);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Adds a person with their rank unless an entry already parses to the same name; a repeat call
	/// then does nothing, including the in-game removal. With fromInGameList set, the person is
	/// taken off the in-game list before being added here.
	/// </summary>
	public void AddPlayerToOnlineList(string name, string rank, bool fromInGameList = false){
		string parsedName = ParsePlayerName(name);
		bool contains = false;

		for (int i = 0; i < onlineList.Count; ++i) {
			string compName = ParsePlayerName (onlineList [i].Name);
			if (compName == parsedName) {
				contains = true;
			}
		}
		
		if (!contains) {
			// This second argument is what GetOnlinePlayerRanking later returns as Rank.
			Person online = new Person(name, rank);
	        if (fromInGameList)
	        {
	            RemovePlayerFromInGameList(name);
	        }
			onlineList.Add(online);
            if (SceneManager.GetActiveScene().name == "Lobby2") {
                LobbyHandler2.Instance.UpdateAllPlayersList();
			}
		}
	}

	public void RemovePlayerFromOnlineList(string name){
		string parsedName = ParsePlayerName (name);
		
		for (int i = 0; i < onlineList.Count; ++i) {
			string compName = ParsePlayerName (onlineList [i].Name);
			if (compName == parsedName) {
				onlineList.RemoveAt(i);
                if (SceneManager.GetActiveScene().name == "Lobby2") {
                    LobbyHandler2.Instance.RemovePlayerFromList(name);
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Adds the person with a "(spectator)" or "(ingame)" suffix. ParsePlayerName strips that
	/// suffix again, so lookups by plain name still match. By default the person is also removed
	/// from the online list.
	/// </summary>
	public void AddPlayerToInGameList(string name, string rank, bool isSpectator, bool fromOnlineList = true){
		string parsedName = ParsePlayerName (name);
		bool contains = false;
		
		for (int i = 0; i < inGameList.Count; ++i) {
			string compName = ParsePlayerName (inGameList [i].Name);
			if (compName == parsedName) {
				contains = true;
			}
		}
		
		if (!contains) {
			Person game;
			if(isSpectator){
				game = new Person(name + "(spectator)", "white");
			}
			else{
				game = new Person(name + "(ingame)", "white");
			}
			
			inGameList.Add(game);
			
            //remove the person from the online list if necessary
            if (fromOnlineList)
            {
                RemovePlayerFromOnlineList(name);
            }

            if (SceneManager.GetActiveScene().name == "Lobby2") {
                LobbyHandler2.Instance.UpdateAllPlayersList();
			}
		}
	}

	/// <summary>
	/// Same as RemovePlayerFromOnlineList, but for the in-game list; the lobby is updated through
	/// the same RemovePlayerFromList call.
	/// </summary>
	public void RemovePlayerFromInGameList(string name){
		string parsedName = ParsePlayerName (name);
		
		for (int i = 0; i < inGameList.Count; ++i) {
			string compName = ParsePlayerName (inGameList [i].Name);
			if (compName == parsedName) {
				inGameList.RemoveAt(i);
                if (SceneManager.GetActiveScene().name == "Lobby2") {
                    LobbyHandler2.Instance.RemovePlayerFromList(name);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Applies the same duplicate and self checks as the friends list, but to ignored players.
	/// </summary>
	public void AddPlayerToIgnoreList(string name, bool addToPrefs = true){
		string parsedName = ParsePlayerName (name);
		bool contains = false;

		for (int i = 0; i < ignoreList.Count; ++i) {
			string compName = ParsePlayerName (ignoreList [i].Name);
			if (compName == parsedName) {
				contains = true;
			}
		}

		if (!contains && name != myName) {
			Person ignore = new Person (name, "white");
			ignoreList.Add (ignore);
            if (SceneManager.GetActiveScene().name == "Lobby2") {
                LobbyHandler2.Instance.AddPlayerToIgnoreList(ignore);
			}
		}
	}

	public void RemovePlayerFromIgnoreList(string name){
		string parsedName = ParsePlayerName (name);

		for(int i=0; i < ignoreList.Count; ++i)
		{
			string compName = ParsePlayerName(ignoreList[i].Name);
			if(compName == parsedName)
			{
				ignoreList.RemoveAt(i);
                if (SceneManager.GetActiveScene().name == "Lobby2") {
                    LobbyHandler2.Instance.RemovePlayerFromIgnoreList(name);
				}
				break;
			}
		}
	}

	/// <summary>
	/// The Contains helpers compare parsed names, so "Bob(ingame)" and "&lt;b&gt;Bob&lt;/b&gt;"
	/// both count as Bob. Each returns on the first match.
	/// </summary>
	public bool FriendListContains(string name){
		string parsedName = ParsePlayerName (name);

		for (int i = 0; i < friendsList.Count; ++i) {
			string compName = ParsePlayerName (friendsList [i].Name);
			if (compName == parsedName) {
				return true;
			}
		}
		return false;
	}
	
	public bool OnlineListContains(string name){
		string parsedName = ParsePlayerName (name);
		
		for (int i = 0; i < onlineList.Count; ++i) {
			string compName = ParsePlayerName (onlineList [i].Name);
			if (compName == parsedName) {
				return true;
			}
		}
		return false;
	}
	
	public bool OfflineListContains(string name){
		string parsedName = ParsePlayerName (name);
		
		for (int i = 0; i < offlineList.Count; ++i) {
			string compName = ParsePlayerName (offlineList [i].Name);
			if (compName == parsedName) {
				return true;
			}
		}
		return false;
	}
	
	public bool InGameListContains(string name){
		string parsedName = ParsePlayerName (name);
		
		for (int i = 0; i < inGameList.Count; ++i) {
			string compName = ParsePlayerName (inGameList [i].Name);
			if (compName == parsedName) {
				return true;
			}
		}
		return false;
	}

	public bool IgnoreListContains(string name){
		string parsedName = ParsePlayerName (name);
		
		for (int i = 0; i < ignoreList.Count; ++i) {
			string compName = ParsePlayerName (ignoreList [i].Name);
			if (compName == parsedName) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Appends without looking for an existing invite with the same RoomID; RemoveFromInviteList
	/// later drops all such invites together.
	/// </summary>
	public void AddToInviteList(Invite invite){
		inviteList.Add(invite);
		if(SceneManager.GetActiveScene().name == "Lobby2"){
			LobbyHandler2.Instance.AddNewInvite(invite);
		}
	}
	
	/// <summary>
	/// Removes every invite with the given RoomID, not only the first one.
	/// </summary>
	public void RemoveFromInviteList(Invite invite){
		for(int i=0; i<inviteList.Count; ++i){
			if(inviteList[i].RoomID == invite.RoomID){
				inviteList.RemoveAt(i);
				// Stepping back after RemoveAt re-checks the index that the next invite shifted
				// into. Without it, two adjacent matches would leave the second one behind.
				i--;
                if (SceneManager.GetActiveScene().name == "Lobby2") {
					LobbyHandler2.Instance.RemoveInvite(invite);
				}
			}
		}
	}
	
	/// <summary>
	/// Clears one slot in each listed room whose parsed id equals roomID, so roomID must be the
	/// bare id that ParseRoomID returns. The first slot holding exactly playerName is cleared. If
	/// none does, the first slot named unknown, in any letter case, is cleared instead, and an
	/// error is logged only when neither exists.
	/// </summary>
	public void RemoveNameFromGameRoom(string roomID, string playerName){
		for(int i=0; i<gamesList.Count; ++i){
			string listRoomID = ParseRoomID(gamesList[i].RoomID);
			
			if(roomID == listRoomID){
				if(gamesList[i].Name1 == playerName){
					Debug.Log("Removing " + playerName + " from room: " + roomID + " in slot1");
					gamesList[i].Name1 = string.Empty;
				}
				else if(gamesList[i].Name2 == playerName){
					Debug.Log("Removing " + playerName + " from room: " + roomID + " in slot2");
					gamesList[i].Name2 = string.Empty;
				}
				else if(gamesList[i].Name3 == playerName){
					Debug.Log("Removing " + playerName + " from room: " + roomID + " in slot3");
					gamesList[i].Name3 = string.Empty;
				}
				else if(gamesList[i].Name4 == playerName){
					Debug.Log("Removing " + playerName + " from room: " + roomID + " in slot4");
					gamesList[i].Name4 = string.Empty;
				}
				else if(gamesList[i].Name1.ToLower() == "unknown"){
					Debug.Log("Removing " + playerName + " from room: " + roomID + " in slot1");
					gamesList[i].Name1 = string.Empty;
				}
				else if(gamesList[i].Name2.ToLower() == "unknown"){
					Debug.Log("Removing " + playerName + " from room: " + roomID + " in slot2");
					gamesList[i].Name2 = string.Empty;
				}
				else if(gamesList[i].Name3.ToLower() == "unknown"){
					Debug.Log("Removing " + playerName + " from room: " + roomID + " in slot3");
					gamesList[i].Name3 = string.Empty;
				}
				else if(gamesList[i].Name4.ToLower() == "unknown"){
					Debug.Log("Removing " + playerName + " from room: " + roomID + " in slot4");
					gamesList[i].Name4 = string.Empty;
				}
				else{
					Debug.LogError("Error. RemoveNameFromGameRoom() did not find the playerName: " + playerName + " in globals.gamesList");
				}
			}
		}
	}

	/// <summary>
	/// Returns the stored rank of the first online entry matching the parsed name, or the literal
	/// string "not found", which callers must tell apart from a real rank.
	/// </summary>
	public string GetOnlinePlayerRanking(string name){
		string parsedName = ParsePlayerName (name);
		
		for (int i = 0; i < onlineList.Count; ++i) {
			string compName = ParsePlayerName (onlineList [i].Name);
			if (compName == parsedName) {
				return onlineList[i].Rank;
			}
		}
		return "not found";
	}

    public Texture FBPic
    {
        get
        {
            return fbPic;
        }
        set
        {
            fbPic = value;
        }
    }
    public int FriendAmt
    {
        get
        {
            return friendAmt;
        }
        set
        {
            friendAmt = value;
        }
    }
    public bool FriendsLoaded
    {
        get
        {
            return friendsLoaded;
        }
        set
        {
            friendsLoaded = value;
        }
    }
    /// <summary>
    /// The setter empties the current list before taking the new one, so any code still holding the
    /// old list sees it empty.
    /// </summary>
    public List<FBFriendInfo> FriendsInfo
    {
        get
        {
            return friendsInfo;
        }
        set
        {
            friendsInfo.Clear();
            friendsInfo = value;
        }
    }
}
