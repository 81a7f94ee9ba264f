/*
 * Drives the lobby screen of a Unity scene. It copies shared state held in Globals (games list,
 * invites, player lists, news strings, preferences) into windows, lists and text fields, and
 * passes user clicks on to server controller singletons such as ChatServerController. Other code
 * reaches it through the static Instance property, which falls back to looking up a scene object
 * named "LobbyHandler2". Awake wires the chat button, picks which buttons to show, rebuilds every
 * list and clears the room rosters. Update runs two timers: a spectate wait that gives up after 20
 * seconds, and a countdown for rejoining a dropped match. The game room methods keep the four slot
 * texts, roomHost and MyRoomID in step with Globals.gamesList, and the leave and exit methods
 * clear them again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System;

public class LobbyHandler2 : MonoBehaviour {
    // Global static singleton instance
    private static LobbyHandler2 instance;

    // UI Controllers
    [SerializeField] private GameObject optionsWindow;
    [SerializeField] private GameObject changeWindow;
    [SerializeField] private GameObject changeEmailForm;
    [SerializeField] private GameObject changePassForm;
    [SerializeField] private GameObject gamesListWindow;
    [SerializeField] private GameObject gameRoomWindow;
    [SerializeField] private GameObject SPGameRoomWindow; // single player game room window
    [SerializeField] private GameObject invitesWindow;
    [SerializeField] private GameObject newsWindow;
    [SerializeField] private GameObject waitingWindow;
    [SerializeField] private GameObject DCWindow; // disconnect window
    [SerializeField] private GameObject referChoiceWindow;
    [SerializeField] private GameObject referAFriendWindow;
    [SerializeField] private GameObject scrollingWindow;
    [SerializeField] private GameObject prizeWheelBtn;

    [SerializeField] private InputField chatInputField;
    [SerializeField] private InputField reportedPlayer;
    [SerializeField] private InputField newEmailInput;
    [SerializeField] private InputField newPassInput;
    [SerializeField] private InputField confPassInput;
    [SerializeField] private InputField newFriend;
    [SerializeField] private InputField removeFriend;
    [SerializeField] private InputField ignorePlayer;
    [SerializeField] private InputField stopIgnoringPlayer;
    [SerializeField] private InputField referralLink;

    /// <summary>
    /// Number of lines currently in chatText. UpdateChatLog and ClearChatLog must keep it in step
    /// with the text.
    /// </summary>
    private int chatLines;
    /// <summary>
    /// Once chatLines reaches this value before an append, the oldest line is dropped first, so the
    /// log holds at most 49 lines.
    /// </summary>
    private int logLimit = 49;

    [SerializeField] private Button createGameBtn;
    [SerializeField] private Button createSinglePlayerBtn;
    [SerializeField] private Button playBtn;
    [SerializeField] private Button sendChatBtn;
    [SerializeField] private Button fbInviteBtn;
    [SerializeField] private Button showChangePasswordBtn;

    [SerializeField] private Toggle soundToggle;
    [SerializeField] private Toggle showTipsToggle;
    [SerializeField] private Toggle allowEmailToggle;

    [SerializeField] private Slider SPBotsSlider;
    [SerializeField] private Slider MPBotsSlider;

    [SerializeField] private CreateGameRoomList gamesListScript;
    [SerializeField] private CreatePlayerList allPlayersListScript;
    [SerializeField] private CreatePlayerList friendsListScript;
    [SerializeField] private CreatePlayerList ignoreListScript;
    [SerializeField] private CreateInviteList inviteListScript;

    [SerializeField] private Text gameroomTitleText;
    [SerializeField] private Text gameroomName1;
    [SerializeField] private Text gameroomName2;
    [SerializeField] private Text gameroomName3;
    [SerializeField] private Text gameroomName4;
    [SerializeField] private Text showInvitesText;
    [SerializeField] private Text chatText;
    [SerializeField] private Text alertText;
    [SerializeField] private Text SPBotsText;
    [SerializeField] private Text MPBotsText;
    [SerializeField] private Text stickerText;

    [SerializeField] private Text timerText;
    [SerializeField] private Text DCTimerText;
    [SerializeField] private Text DCRoomText;
    [SerializeField] private Text newsText;
    [SerializeField] private Text scrollingText;
    [SerializeField] private Text soundOptionText;
    [SerializeField] private Text tipsOptionText;
    [SerializeField] private Text emailOptionText;

    /// <summary>
    /// Name in slot 1 of the room this client joined. Both this and MyRoomID are empty while the
    /// client is not in a room, and the host and own-room checks below rely on that.
    /// </summary>
    public string roomHost = string.Empty;
    public string MyRoomID = string.Empty;
    /// <summary>
    /// Counts up while the waiting window is open. DCTimer instead counts down the seconds left to
    /// rejoin.
    /// </summary>
    private float timer = 0;
    private float DCTimer;
    private bool timerActive = false;
    private bool DCTimerActive = false;
    /// <summary>
    /// Set only while the change-password form is open, so the Tab handling in Update applies only
    /// to that form.
    /// </summary>
    private bool changePassWindowActive = false;

    /// <summary>
    /// Defaults fall inside the ranges the edit methods enforce: 1 to 3 single-player bots and 0 to
    /// 3 multiplayer bots.
    /// </summary>
    private int numSPBots = 1;
    private int numMPBots = 0;

    public static LobbyHandler2 Instance {
        get {
            // When nothing is cached, it searches the scene by object name. If no such object
            // exists, it logs and returns null, so callers get null rather than an exception.
            if (instance == null) {
                // this method is NEEDED to ensure we use the correct instance, since we are using these references across multiple modes
                GameObject temp = GameObject.Find("LobbyHandler2");
                if (!temp) {
                    Debug.Log("ERROR: The LobbyHandler2 was not found in this scene");
                } else {
                    instance = temp.GetComponent<LobbyHandler2>();
                }
            }
            return instance;
        }
        private set { }
    }

    void Awake() {
        // An instance that is already cached is kept. A second handler in the scene does not
        // replace it.
        if (instance == null) {
            instance = this;
        }

        chatInputField.inputType = InputField.InputType.Standard;
        // The lambda reads chatInputField.text when the button is clicked, not when the listener
        // is added.
        sendChatBtn.onClick.AddListener(() => ClickSendChatBtn(chatInputField.text));

        // The Facebook invite button is shown only when Facebook is enabled and the user is logged
        // in through it.
        if (Globals.Instance.facebookEnabled) {
            if (FBHandler.Instance.FBIsLoggedIn) {
                fbInviteBtn.gameObject.SetActive(true);
            } else {
                fbInviteBtn.gameObject.SetActive(false);
            }
        } else {
            fbInviteBtn.gameObject.SetActive(false);
        }

        // only send this message if they were in the lobby already and are returning from playing a game
        if (Globals.Instance.beenToLobby) {
            if (Globals.Instance.curRoom != string.Empty && !Globals.Instance.clickedRematch) {
                ChatServerController.Instance.SendBackInLobby();
            }
        } else {
            Globals.Instance.beenToLobby = true;
        }
        
        // Every list is rebuilt from the current Globals data each time the lobby loads.
        UpdateAllPlayersList();
        UpdateFriendsList();
        UpdateIgnoreList();
        UpdateGamesList();
        UpdateInviteList();
        RandomPlayerServer.Instance.SendRandomPlayerRequest();

        // Room rosters are cleared on every lobby load, so a room joined next starts empty.
        Globals.roomPlayers.Clear();
        Globals.roomSpectators.Clear();
        
        // The sticker line appears only for a positive value. Otherwise its whole parent panel is
        // hidden.
        if (Globals.Instance.stickerValue > 0) {
            stickerText.text = "Current Sticker: " + Globals.Instance.stickerValue;
        } else {
            stickerText.transform.parent.gameObject.SetActive(false);
        }

        // The name check ignores case, so any casing of "lobbyadmin" shows the prize wheel button.
        if (Globals.Instance.myName.ToLower() == "lobbyadmin" || Globals.Instance.AllowedToSpin) {
            prizeWheelBtn.SetActive(true);
        } else {
            prizeWheelBtn.SetActive(false);
        }

        // show the facebook invite once if it has not been shown yet
        if (!Globals.Instance.fLoginShown) {
            ClickFacebookInviteToPlay();
            Globals.Instance.fLoginShown = true;
        }
        
        if (Globals.Instance.showNews) {
            // The flag is cleared before the window opens, so the news pops up automatically only
            // once.
            Globals.Instance.showNews = false;
            ClickShowNews();
        }

        // set scrolling text and news text (if any)
        newsText.text = Globals.Instance.newsStr;
        scrollingText.text = Globals.Instance.scrollingStr;
    }

    void Start() {
        scrollingWindow.SetActive(true);
    }

    // Update is called once per frame
    void Update() {
        if (timerActive) {
            // The timer is shown with the "#" format, which rounds to a whole number, so 12.6
            // displays as 13 and values below 0.5 display as empty.
            timer += Time.deltaTime;
            timerText.text = timer.ToString("#");

            // After 20 seconds with no answer, the spectate attempt is abandoned: the window
            // closes, the create buttons return and an error is shown.
            if (timer >= 20) {
                timerActive = false;
                waitingWindow.SetActive(false);
                createGameBtn.gameObject.SetActive(true);
                createSinglePlayerBtn.gameObject.SetActive(true);

                DisplayErrorMessage("Failed to spectate match. Please try another game.");
            }
        }

        if (DCTimerActive) {
            // DCTimer was set from the server's rejoin deadline. If that deadline had already
            // passed, the value starts at or below zero and this branch expires on the next frame.
            DCTimer -= Time.deltaTime;
            DCTimerText.text = DCTimer.ToString("#");

            if (DCTimer <= 0) {
                DCTimerActive = false;
                DCWindow.SetActive(false);
                // Running out of time also marks the last game finished and saves that, so the
                // rejoin window is not offered again.
                ShowErrorOutOfTimeToRejoin();
            }
        }

        // Tab swaps focus between only the two password fields. The match is by GameObject name,
        // so each field needs a distinct name.
        if (changePassWindowActive && Input.GetKeyDown(KeyCode.Tab) && EventSystem.current.currentSelectedGameObject != null) {
            if (EventSystem.current.currentSelectedGameObject.name == newPassInput.name) {
                EventSystem.current.SetSelectedGameObject(confPassInput.gameObject);
            } else if (EventSystem.current.currentSelectedGameObject.name == confPassInput.name) {
                EventSystem.current.SetSelectedGameObject(newPassInput.gameObject);
            }
        }
    }

    // Functions which handle UI Canvas
    public void UpdateGamesList() {
        gamesListScript.BuildGamesList(Globals.gamesList);
    }

    public void ShowJoinBtn(string roomID) {
        // show the join button for this room
        gamesListScript.ShowJoinBtn(roomID);
    }

    public void ShowWatchBtn(string roomID) {
        // show the spectate button for this room
        gamesListScript.ShowWatchBtn(roomID);
    }

    /// <summary>
    /// Only the games list entry is removed. An open game room window is left as it is.
    /// </summary>
    public void DeleteRoom(string roomID) {
        gamesListScript.DeleteRoom(roomID);
    }

    /// <summary>
    /// Expects roomID to be present in Globals.gamesList. If no entry matches, createdGame stays
    /// empty and reading createdGame[0] throws ArgumentOutOfRangeException. The multiplayer bot
    /// slider is hidden until the host check below.
    /// </summary>
    public void JoinGameRoom(string roomID) {
        gamesListWindow.SetActive(false);
        gameRoomWindow.SetActive(true);
        MPBotsSlider.transform.parent.gameObject.SetActive(false);
        MyRoomID = roomID;

        gameroomTitleText.text = "Creating Game #" + roomID;

        List<string> createdGame = new List<string>();
        for (int i = 0; i < Globals.gamesList.Count; i++) {
            // RoomID values are compared after ParseRoomID, and only the first matching entry is
            // used and has its count incremented.
            if (Globals.Instance.ParseRoomID(Globals.gamesList[i].RoomID) == roomID) {
                Globals.gamesList[i].IncrementCount();
                // Names are added in slot order, so index 0 is slot 1. The host check relies on
                // that.
                for (int playerNum = 0; playerNum < 4; playerNum++) {
                    switch (playerNum) {
                        case 0: createdGame.Add(Globals.gamesList[i].Name1); break;
                        case 1: createdGame.Add(Globals.gamesList[i].Name2); break;
                        case 2: createdGame.Add(Globals.gamesList[i].Name3); break;
                        case 3: createdGame.Add(Globals.gamesList[i].Name4); break;
                    }
                }
                break;
            }
        }

        gameroomName1.text = createdGame[0];
        gameroomName2.text = createdGame[1];
        gameroomName3.text = createdGame[2];
        gameroomName4.text = createdGame[3];
        // The occupant of slot 1 is treated as the room host.
        roomHost = createdGame[0];

        // if this player is the host for this gameroom, show the invite buttons on the all players and friends list
        if (!string.IsNullOrEmpty(roomHost) && roomHost == Globals.Instance.myName) {
            MPBotsSlider.transform.parent.gameObject.SetActive(true);
            SetNewMPBotLimit(3);
            allPlayersListScript.ShowInviteBtnsForEligiblePlayers();
            allPlayersListScript.ShowEmailInviteBtnsForOfflinePlayers();
            friendsListScript.ShowInviteBtnsInList();
            playBtn.gameObject.SetActive(true);
        }

        // Both create buttons stay hidden while in a room. LeaveGameRoom shows them again.
        createGameBtn.gameObject.SetActive(false);
        createSinglePlayerBtn.gameObject.SetActive(false);
    }

    public void AddPlayerToRoom(string roomID, string playerName, int slot) {
        // The lobby's games list is always updated. The room window changes only when the message
        // concerns this client's own room.
        gamesListScript.AddNameToGameRoom(roomID, playerName, slot);
        if (!string.IsNullOrEmpty(MyRoomID) && MyRoomID == roomID) {
            AddPlayerToMyGameRoomWindow(playerName, slot);
        }
    }

    /// <summary>
    /// Slots are numbered 1 to 4, unlike the 0-based list in JoinGameRoom. The raw name is shown in
    /// the slot, but invite-button matching compares ParsePlayerName results. Each loop hides the
    /// button for the first match only.
    /// </summary>
    private void AddPlayerToMyGameRoomWindow(string playerName, int slot) {
        Debug.Log("add player to my game room called");
        string playerAddedName = Globals.Instance.ParsePlayerName(playerName);

        switch (slot) {
            case 1:
                gameroomName1.text = playerName;
                break;
            case 2:
                gameroomName2.text = playerName;
                break;
            case 3:
                gameroomName3.text = playerName;
                break;
            case 4:
                gameroomName4.text = playerName;
                break;
            default:
                Debug.LogError("Error. AddPlayerToMyGameRoomWindow() variable slot was not 1,2,3 or 4");
                break;
        }
        // hide the invite button for this player in the allplayerslist
        for (int i = 0; i < allPlayersListScript.PlayerList.Count; i++) {
            string currAllPlayerListName = Globals.Instance.ParsePlayerName(allPlayersListScript.PlayerList[i].Name);
            Debug.Log("checking if allPlayers[" + i + "]: " + currAllPlayerListName + " name matches " + playerAddedName);
            if (playerAddedName == currAllPlayerListName) {
                allPlayersListScript.PlayerList[i].HideInviteBtn();
                break;
            }
        }
        // hide the invite button for this player in the friendslist
        for (int i = 0; i < friendsListScript.PlayerList.Count; i++) {
            string currFriendNameParsed = Globals.Instance.ParsePlayerName(friendsListScript.PlayerList[i].Name);
            Debug.Log("checking if friends[" + i + "]: " + currFriendNameParsed + " name matches " + playerAddedName);
            if (playerAddedName == currFriendNameParsed) {
                friendsListScript.PlayerList[i].HideInviteBtn();
                break;
            }
        }
    }

    // returns true if this player is host for this gameroom
    public bool RemovePlayerFromRoom(string roomID, string playerName) {
        bool hostQuit = false;
        gamesListScript.RemoveNameFromGameRoom(roomID, playerName);
        if (!string.IsNullOrEmpty(MyRoomID) && MyRoomID == roomID) {
            if (playerName == roomHost && !Globals.Instance.inGame) {
                ChatServerController.Instance.SendExitRoom(roomID);
                hostQuit = true;
            }
            RemovePlayerFromMyGameRoomWindow(playerName);
        }
        return hostQuit;
    }

    /// <summary>
    /// Matching ignores case and clears the first slot holding the name. If no slot matches, the
    /// first slot showing "unknown" is cleared instead. For example, slots "Ann", "unknown", "Bob",
    /// "" with playerName "Cy" clear slot 2. At most one slot is cleared per call.
    /// </summary>
    private void RemovePlayerFromMyGameRoomWindow(string playerName) {
        string chatName = playerName.ToLower();
        if (gameroomName1.text.ToLower() == chatName) {
            gameroomName1.text = string.Empty;
        } else if (gameroomName2.text.ToLower() == chatName) {
            gameroomName2.text = string.Empty;
        } else if (gameroomName3.text.ToLower() == chatName) {
            gameroomName3.text = string.Empty;
        } else if (gameroomName4.text.ToLower() == chatName) {
            gameroomName4.text = string.Empty;
        } else if (gameroomName1.text.ToLower() == "unknown") {
            gameroomName1.text = string.Empty;
        } else if (gameroomName2.text.ToLower() == "unknown") {
            gameroomName2.text = string.Empty;
        } else if (gameroomName3.text.ToLower() == "unknown") {
            gameroomName3.text = string.Empty;
        } else if (gameroomName4.text.ToLower() == "unknown") {
            gameroomName4.text = string.Empty;
        } else {
            Debug.LogError("Error in RemovePlayerFromMyGameRoomWindow() the name, " + playerName + ", was not found.");
        }
    }

    /// <summary>
    /// Replaces the first "unknown" name in the matching games entry and then adds it through
    /// AddPlayerToRoom with that slot. The loop keeps scanning after a match, so if several entries
    /// parse to the same ID, the slot from the last one is used. Name1 to Name4 must be non-null
    /// because ToLower is called on them.
    /// </summary>
    public void UpdateUnknownName(string roomId, string name) {
        int slot = 1;
        bool found = false;
        for (int i = 0; i < Globals.gamesList.Count; i++) {
            if (Globals.Instance.ParseRoomID(Globals.gamesList[i].RoomID) == roomId) {
                if (Globals.gamesList[i].Name1.ToLower() == "unknown") {
                    Globals.gamesList[i].Name1 = name;
                    slot = 1;
                    found = true;
                } else if (Globals.gamesList[i].Name2.ToLower() == "unknown") {
                    Globals.gamesList[i].Name2 = name;
                    slot = 2;
                    found = true;
                } else if (Globals.gamesList[i].Name3.ToLower() == "unknown") {
                    Globals.gamesList[i].Name3 = name;
                    slot = 3;
                    found = true;
                } else if (Globals.gamesList[i].Name4.ToLower() == "unknown") {
                    Globals.gamesList[i].Name4 = name;
                    slot = 4;
                    found = true;
                }
            }
        }
        if (found) {
            AddPlayerToRoom(roomId, name, slot);
        }
    }

    // When user clicks Create Game - prepare game
    public void ClickCreateGame() {
        // In test server mode this connects straight to a game server with fixed arguments and
        // skips room creation through chat. Otherwise it requests a room and marks the game as
        // multiplayer.
        if (Globals.Instance.useTestServer) {
            GameServerController.Instance.ConnectToServer(9519, 2, 0);
        } else {
            ChatServerController.Instance.SendCreateRoom(Globals.Instance.myName);
            createGameBtn.gameObject.SetActive(false);
            Globals.Instance.singlePlayer = false;
        }
    }

    public void ClickExitRoom() {
        // Uses Globals.curRoom, not MyRoomID, as the room to leave.
        ChatServerController.Instance.SendExitRoom(Globals.Instance.curRoom);
    }

    // When user clicks email offline player in allplayerslist
    public void ClickOfflineEmail(string toPlayerName) {
        string trimmedPlayerName = Globals.Instance.ParsePlayerName(toPlayerName);
        OfflinePlayerEmailServer.Instance.SendOfflineEmail(Globals.Instance.myName, trimmedPlayerName);
    }

    // When user clicks Leave Room - Back to games list
    public void LeaveGameRoom() {
        // if this room is being hosted by myPlayer, hide the invite buttons in the lists
        if (!string.IsNullOrEmpty(roomHost) && roomHost == Globals.Instance.myName) {
            allPlayersListScript.HideInviteBtns();
            friendsListScript.HideInviteBtns();
        }
        // remove myPlayer from this gameroom locally
        gamesListScript.RemoveNameFromGameRoom(MyRoomID, Globals.Instance.myName);
        RemovePlayerFromMyGameRoomWindow(Globals.Instance.myName);

        roomHost = string.Empty;
        MyRoomID = string.Empty;

        MPBotsSlider.transform.parent.gameObject.SetActive(false);
        gameRoomWindow.SetActive(false);
        gamesListWindow.SetActive(true);

        createGameBtn.gameObject.SetActive(true);
        createSinglePlayerBtn.gameObject.SetActive(true);
        playBtn.gameObject.SetActive(false);
    }

    public void ClickStart() {
        // The play button is hidden right after sending, so a second click cannot send another
        // start request.
        ChatServerController.Instance.SendInitGame();
        playBtn.gameObject.SetActive(false);
    }

    public void ClickInvitePlayer(string playerName) {
        // Invites are sent only when this client hosts the current room. Any other call does
        // nothing.
        if (!string.IsNullOrEmpty(roomHost) && roomHost == Globals.Instance.myName) {
            // protect against "'s and parse the @ symbol
            Debug.Log("Splitting name: " + playerName);
            string trimmedPlayerName = Globals.Instance.ParsePlayerName(playerName);
            Debug.Log("Inviting: " + trimmedPlayerName);
            ChatServerController.Instance.SendInviteUser(trimmedPlayerName);
        }
    }

    // Functions which handle Invites
    public void UpdateInviteList() {
        // The window opens automatically only when invites exist, and this method never closes it.
        inviteListScript.BuildInviteList(Globals.inviteList);
        showInvitesText.text = Globals.inviteList.Count + " Room Invites";
        if (Globals.inviteList.Count > 0) {
            invitesWindow.SetActive(true);
        }
    }

    public void AddNewInvite(Invite newInvite) {
        inviteListScript.AddToInviteList(newInvite);
        showInvitesText.text = Globals.inviteList.Count + " Room Invites";
        //only show invites window automatically if they are NOT in gameroom waiting
        if (!waitingWindow.activeSelf) {
            invitesWindow.SetActive(true);
        }
    }

    public void RemoveInvite(Invite inviteToRemove) {
        inviteListScript.RemoveFromInviteList(inviteToRemove);
        showInvitesText.text = Globals.inviteList.Count + " Room Invites";
    }

    public void AcceptedInvite(string roomID, Invite inviteToRemove) {
        // Accepting also closes the invites window. DeclinedInvite below leaves it open so the
        // user can answer other invites.
        ChatServerController.Instance.SendInviteAccept(roomID, true); //Send message to join room
        Globals.Instance.RemoveFromInviteList(inviteToRemove);
        invitesWindow.SetActive(false);
    }

    public void DeclinedInvite(string roomID, Invite inviteToRemove) {
        ChatServerController.Instance.SendInviteAccept(roomID, false);
        Globals.Instance.RemoveFromInviteList(inviteToRemove);
    }

    // Powered by UI input onClick events
    public void ClickShowInvitesWindow() {
        invitesWindow.SetActive(true);
    }

    public void ClickCloseInvitesWindow() {
        invitesWindow.SetActive(false);
    }

    /// <summary>
    /// Single-player setup is local until ClickStartSinglePlayerGame. The player's name goes into
    /// the Text found at child path Slot1/Name.
    /// </summary>
    public void ClickCreateSinglePlayerRoom() {
        gamesListWindow.SetActive(false);
        SPGameRoomWindow.SetActive(true);
        createGameBtn.gameObject.SetActive(false);
        createSinglePlayerBtn.gameObject.SetActive(false);
        SPGameRoomWindow.transform.FindChild("Slot1").FindChild("Name").GetComponent<Text>().text = Globals.Instance.myName;
    }

    public void ClickExitSinglePlayerRoom() {
        // Resets the same room state LeaveGameRoom clears and restores the games list view.
        roomHost = string.Empty;
        MyRoomID = string.Empty;
        playBtn.gameObject.SetActive(false);
        SPGameRoomWindow.SetActive(false);
        gamesListWindow.SetActive(true);
        createGameBtn.gameObject.SetActive(true);
        createSinglePlayerBtn.gameObject.SetActive(true);
    }

    // operates the number of bots that can be played against in SP mode
    public void EditBotsForSinglePlayer(float amount) {
        numSPBots = (int)amount;
        int maxNumBots = 3;
        int minNumBots = 1;

        if (amount >= maxNumBots) {
            numSPBots = maxNumBots;
        } else if (amount < minNumBots) {
            numSPBots = minNumBots;
        }
        SPBotsSlider.value = numSPBots;
        SPBotsText.text = numSPBots.ToString();
    }

    // operates the number of bots that can be played against in Multi Player mode
    public void EditBotsForMultiPlayer(float amount) {
        numMPBots = (int)amount;
        int maxNumBots = 3;
        int minNumBots = 0;

        if (amount >= maxNumBots) {
            numMPBots = maxNumBots;
        } else if (amount < minNumBots) {
            numMPBots = minNumBots;
        }
        MPBotsSlider.value = numMPBots;
        MPBotsText.text = numMPBots.ToString();
    }

    // changes the LIMIT on the max value of the MPSlider based on how many players are in this game room
    public void SetNewMPBotLimit(int maxBots) {
        // Lowering the limit also lowers the chosen count if needed, for example a count of 3 with
        // maxBots 1 becomes 1. Raising the limit never raises the count.
        MPBotsSlider.maxValue = maxBots;
        if (numMPBots > maxBots) {
            numMPBots = maxBots;
        }
        MPBotsSlider.value = numMPBots;
        MPBotsText.text = numMPBots.ToString();
    }

    // Powered by UI input onClick events
    public void ClickStartSinglePlayerGame() {
        // The PlayerPrefs key is prefixed with the player name, so the flag is stored per player.
        // The room is then requested the same way as for multiplayer, but with singlePlayer set.
        Globals.Instance.singlePlayer = true;
        Globals.Instance.lastGameisSP = true;
        PlayerPrefs.SetInt(Globals.Instance.myName + "lastGameisSP", 1);
        ChatServerController.Instance.SendCreateRoom(Globals.Instance.myName);
    }

    // Functions which handle global banners on the bottom of the canvas
    public void SetBannerText(Globals.BannerType bannerType, string msg) {
        // Banner types other than NEWS and SCROLLING are ignored.
        switch (bannerType) {
            case Globals.BannerType.NEWS:
                newsText.text = msg;
                break;
            case Globals.BannerType.SCROLLING:
                scrollingText.text = msg;
                break;
        }
    }

    public void ClickShowNews() {
        newsWindow.SetActive(true);
    }

    public void ClickCloseNews() {
        newsWindow.SetActive(false);
    }

    public void ClickViewLeaderBoards() {
        Globals.Instance.ChangeScene("Ranking Scene", true);
    }

    public void ClickViewPrizeWheel() {
        Globals.Instance.ChangeScene("PrizeWheel Scene", true);
    }

    public void ClickShowTutorial() {
        Globals.Instance.ChangeScene("Tutorial Scene", true);
    }

    // Functions which handle user options
    public void ClickShowOptionsWindow() {
        // The toggles and labels are synced from Globals each time the window opens, before the
        // user can change anything.
        optionsWindow.SetActive(true);
        if (Globals.Instance.SoundOn) {
            soundToggle.isOn = true;
            soundOptionText.text = "Sound is On";
            Debug.Log("sound is on");
        } else {
            soundToggle.isOn = false;
            soundOptionText.text = "Sound is Off";
            Debug.Log("sound is off");
        }

        if (Globals.Instance.ShowTips) {
            showTipsToggle.isOn = true;
            tipsOptionText.text = "Show Tips";
        } else {
            showTipsToggle.isOn = false;
            tipsOptionText.text = "Hide Tips";
        }

        if (Globals.Instance.AllowEmailNotifications) {
            allowEmailToggle.isOn = true;
            emailOptionText.text = "Email Notifications On";
        } else {
            allowEmailToggle.isOn = false;
            emailOptionText.text = "Email Notifications Off";
        }

        // Changing the password is offered unless the user is logged in through Facebook.
        if (Globals.Instance.facebookEnabled) {
            if (FBHandler.Instance.FBIsLoggedIn) {
                showChangePasswordBtn.gameObject.SetActive(false);
            } else {
                showChangePasswordBtn.gameObject.SetActive(true);
            }
        } else {
            showChangePasswordBtn.gameObject.SetActive(true);
        }
    }

    public void ClickShowChangeEmailWindow() {
        changeWindow.SetActive(true);
        changeEmailForm.SetActive(true);
        changePassForm.SetActive(false);
        EventSystem.current.SetSelectedGameObject(newEmailInput.gameObject);
        newEmailInput.text = string.Empty;
    }

    public void ClickChangeEmail() {
        // Empty and badly formatted input produce the same error. Only a valid address is sent and
        // closes the window.
        if (newEmailInput.text != string.Empty) {
            bool validEmail = RegisterServer.Instance.ValidEmailFormat(newEmailInput.text);
            if (validEmail) {
                string email = newEmailInput.text;
                ChatServerController.Instance.ChangeInfo("real_email", email);
                changeWindow.SetActive(false);
            } else {
                DisplayErrorMessage("Please enter a valid email that is at least 8 characters long.");
            }
        } else {
            DisplayErrorMessage("Please enter a valid email that is at least 8 characters long.");
        }
    }

    /// <summary>
    /// Sets the flag that enables Tab switching in Update. Both fields are cleared each time the
    /// form opens.
    /// </summary>
    public void ClickShowChangePasswordWindow() {
        changeWindow.SetActive(true);
        changeEmailForm.SetActive(false);
        changePassForm.SetActive(true);
        changePassWindowActive = true;
        EventSystem.current.SetSelectedGameObject(newPassInput.gameObject);
        newPassInput.text = string.Empty;
        confPassInput.text = string.Empty;
    }

    public void ClickChangePassword() {
        // Both fields must be filled and equal. On a mismatch both are cleared, so the user
        // retypes them.
        if (newPassInput.text != string.Empty && confPassInput.text != string.Empty) {
            string newpass = newPassInput.text;
            string confpass = confPassInput.text;
            if (newpass == confpass) {
                ChatServerController.Instance.ChangeInfo("password", newpass);
                changeWindow.SetActive(false);
                changePassWindowActive = false;
            } else {
                DisplayErrorMessage("The 2 passwords do not match. Please try again");
                newPassInput.text = string.Empty;
                confPassInput.text = string.Empty;
            }
        } else {
            DisplayErrorMessage("Type your new password into both boxes");
        }
    }

    public void CloseChangeWindow() {
        changeWindow.SetActive(false);
        changePassWindowActive = false;
    }

    /// <summary>
    /// Each option toggle updates Globals, saves 1 or 0 in PlayerPrefs under the player name plus
    /// the option name, and relabels its text. Turning sound on also plays a sound.
    /// </summary>
    public void ClickToggleSound(bool soundOn) {
        if (soundOn) {
            Globals.Instance.SoundOn = true;
            PlayerPrefs.SetInt(Globals.Instance.myName + "SoundOn", 1);
            soundOptionText.text = "Sound is On";
            SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.MARKERLANDSEMPTY);
        } else {
            Globals.Instance.SoundOn = false;
            PlayerPrefs.SetInt(Globals.Instance.myName + "SoundOn", 0);
            soundOptionText.text = "Sound is Off";
        }
    }

    public void ClickToggleTips(bool showTips) {
        if (showTips) {
            Globals.Instance.ShowTips = true;
            PlayerPrefs.SetInt(Globals.Instance.myName + "ShowTips", 1);
            tipsOptionText.text = "Show Tips";
        } else {
            Globals.Instance.ShowTips = false;
            PlayerPrefs.SetInt(Globals.Instance.myName + "ShowTips", 0);
            tipsOptionText.text = "Hide Tips";
        }
    }

    /// <summary>
    /// The server field has the opposite sense of the toggle: allowing notifications sends "no" for
    /// emailban, and disallowing sends "yes".
    /// </summary>
    public void ClickToggleEmailNotifications(bool allow) {
        if (allow) {
            Globals.Instance.AllowEmailNotifications = true;
            PlayerPrefs.SetInt(Globals.Instance.myName + "AllowEmailNotifications", 1);
            ChatServerController.Instance.ChangeInfo("emailban", "no");
            emailOptionText.text = "Email Notifications On";
        } else {
            Globals.Instance.AllowEmailNotifications = false;
            PlayerPrefs.SetInt(Globals.Instance.myName + "AllowEmailNotifications", 0);
            ChatServerController.Instance.ChangeInfo("emailban", "yes");
            emailOptionText.text = "Email Notifications Off";
        }
    }

    public void ClickShowReferChoiceWindow() {
        referChoiceWindow.SetActive(true);
    }

    /// <summary>
    /// Opens the link window and fills the field. ResetLink can be called again later to restore
    /// the link text.
    /// </summary>
    public void ClickShowReferAFriendCopyLink() {
        referChoiceWindow.SetActive(false);
        referAFriendWindow.SetActive(true);
        ResetLink();
    }

    public void ClickReferAFriend() {
        Application.OpenURL(Globals.Instance.refLink);
    }

    public void ResetLink() {
        referralLink.text = Globals.Instance.refLink;
    }

    // powered by UI input onclick events
    public void ClickFacebookInviteToPlay() {
        if (Globals.Instance.facebookEnabled) {
            FBHandler.Instance.DoAction(FBHandler.FBAction.INVITE);
        }
    }

    public void ClickFacebookBrag() {
        if (Globals.Instance.facebookEnabled) {
            FBHandler.Instance.DoAction(FBHandler.FBAction.SHARE);
        }
    }

    public void ClickReportPlayer() {
        // The typed text is sent as entered, without the ParsePlayerName step the friend and
        // ignore methods use.
        string p = reportedPlayer.text;
        ChatServerController.Instance.ReportPlayer(p);
    }

    /// <summary>
    /// The friend and ignore methods share one pattern: parse the typed name, check the matching
    /// Globals list, and either send the change to the chat server or show an error.
    /// </summary>
    public void ClickAddFriend() {
        string playerName = Globals.Instance.ParsePlayerName(newFriend.text);
        if (!Globals.Instance.FriendListContains(playerName)) {
            ChatServerController.Instance.AddFriend(playerName);
        } else {
            this.DisplayErrorMessage(playerName + " is already in your friends list!");
        }
    }

    public void ClickRemoveFriend() {
        string playerName = Globals.Instance.ParsePlayerName(removeFriend.text);
        if (Globals.Instance.FriendListContains(playerName)) {
            ChatServerController.Instance.DeleteFriend(playerName);
        } else {
            this.DisplayErrorMessage(playerName + " was already not in your friends list!");
        }
    }

    public void ClickIgnore() {
        string playerName = Globals.Instance.ParsePlayerName(ignorePlayer.text);
        if (!Globals.Instance.IgnoreListContains(playerName)) {
            ChatServerController.Instance.AddIgnore(playerName);
        } else {
            this.DisplayErrorMessage(playerName + " was already being ingnored!");
        }
    }

    public void ClickUnignore() {
        string playerName = Globals.Instance.ParsePlayerName(stopIgnoringPlayer.text);
        if (Globals.Instance.IgnoreListContains(playerName)) {
            ChatServerController.Instance.DeleteIgnore(playerName);
        } else {
            this.DisplayErrorMessage("you were already not ignoring " + playerName);
        }
    }

    public void ClickReportBtn() {
        // The subject line includes the player name and the local time of the click.
        Globals.Instance.SendEmail("support@boardgame.example", "Bug/Issue Report by " + Globals.Instance.myName + " at " + System.DateTime.Now, string.Empty);
    }

    public void ClickReferralBtn() {
        Globals.Instance.SendEmail(string.Empty, "Come Play The Postal Game With Me!!!", "I am having a great time playing The Postal Game. Come join me by registering with the link below.\n\n" + Globals.Instance.refLink);
    }

    public void ClickInstructions() {
        Application.OpenURL("http://boardgame.example/index.php?page=how_to_play");
    }

    public void ClickYouTube() {
        Application.OpenURL("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID");
    }

    // Functions which handle ChatLog UI
    public void UpdateChatLog(string newMsg) {
        if (chatText.text == string.Empty) {
            chatText.text = newMsg;
        } else {
            string currChatLog = chatText.text;
            if (chatLines >= logLimit) {
                chatLines--;
                //Remove first line
                currChatLog = currChatLog.Substring(currChatLog.IndexOf('\n') + 1);
            }
            currChatLog = currChatLog + '\n' + newMsg;
            chatText.text = currChatLog;
        }
        chatLines++;
    }

    public void ClearChatLog() {
        // The counter is reset together with the text so trimming stays correct.
        chatText.text = string.Empty;
        chatLines = 0;
    }

    public void SubmitChatToServer(string msg) {
        // Sends only if the Submit input was pressed this frame, so ending the edit any other way
        // sends nothing. The input field is cleared only after a send.
        if (Input.GetButtonDown("Submit") && msg != "") {
            ChatServerController.Instance.SendChat(msg);
            chatInputField.text = string.Empty;
        }
    }

    public void ClickSendChatBtn(string msg) {
        // Empty messages are ignored, and the field is cleared only after a send.
        if (msg != "") {
            ChatServerController.Instance.SendChat(msg);
            chatInputField.text = string.Empty;
        }
    }

    // methods which control the disconnect window and rejoining a match
    public void ShowDisconnectedWindow() {
        Debug.Log("LastFinished: " + Globals.Instance.lastGameFinished + " LastGamePort: " + Globals.Instance.lastGamePort + " LastGameID: " + Globals.Instance.lastGameID + " DCTime: " + Globals.Instance.dcTime);
        // For an unfinished match, the window is moved on top and the countdown starts at the
        // seconds left until Globals.dcTime. For example, a deadline 45 seconds ahead gives
        // DCTimer 45, which Update counts down. For a finished match, an error is shown and the
        // finished flag is saved.
        if (!Globals.Instance.lastGameFinished) {
            DCWindow.SetActive(true);
            DCWindow.GetComponent<RectTransform>().SetAsLastSibling();
            DCRoomText.text = MyRoomID;
            TimeSpan countDown = Globals.Instance.dcTime.Subtract(DateTime.Now);
            Debug.Log("dcTime - DateTime.Now is: " + countDown.TotalSeconds);
            DCTimer = System.Convert.ToSingle(countDown.TotalSeconds);
            DCTimerActive = true;
        } else {
            DisplayErrorMessage("You've been disconnected, but the match was about to end so you cannot rejoin.");
            Globals.Instance.lastGameFinished = true;
            PlayerPrefs.SetInt(Globals.Instance.myName + "lastGameFinished", 1);
        }
    }

    public void ClickRejoin() {
        // Rejoining needs both a stored game ID and a nonzero port. Otherwise only an error is
        // logged and no connection is tried.
        if (Globals.Instance.lastGameID != string.Empty && Globals.Instance.lastGamePort != 0) {
            GameServerController.Instance.ConnectToServer(Globals.Instance.lastGamePort, 1, -1);
        } else {
            Debug.LogError("Globals.Instance.lastGameID is: " + Globals.Instance.lastGameID + " and Globals.Instance.lastGamePort is: " + Globals.Instance.lastGamePort);
        }
    }

    public void ClickDcCanel() {
        // Cancelling stops the countdown without marking the last game finished, unlike running
        // out of time.
        DCWindow.SetActive(false);
        DCTimer = 0;
        DCTimerActive = false;
    }
    // end of disconnect window methods

    public void ShowNoWinnerMessage() {
        // The alert panel is the grandparent of alertText. Unlike DisplayErrorMessage, this method
        // does not move the panel to the front.
        alertText.transform.parent.parent.gameObject.SetActive(true);
        alertText.text = "All Players left the game so there was no winner.";
    }

    public void ShowErrorOutOfTimeToRejoin() {
        alertText.transform.parent.parent.gameObject.SetActive(true);
        alertText.text = "You ran out of time to rejoin the match";
        Globals.Instance.lastGameFinished = true;
        PlayerPrefs.SetInt(Globals.Instance.myName + "lastGameFinished", 1);
    }

    public void DisplayErrorMessage(string msg) {
        // Moving the panel to last sibling draws it above any window opened earlier.
        alertText.transform.parent.parent.gameObject.SetActive(true);
        alertText.transform.parent.parent.GetComponent<RectTransform>().SetAsLastSibling();
        alertText.text = msg;
    }

    public void ClickAlertOk() {
        alertText.transform.parent.parent.gameObject.SetActive(false);
    }

    // All Players List Canvas
    public void UpdateAllPlayersList() {
        // The Globals lists are sorted in place before the lobby list is built from them.
        Globals.onlineList.Sort();
        Globals.inGameList.Sort();
        Globals.offlineList.Sort();
        allPlayersListScript.BuildPlayerListInLobby(Globals.onlineList, Globals.inGameList, Globals.offlineList);
    }

    public void AddPlayerToList(Person player) {
        allPlayersListScript.AddToList(player, CreatePlayerList.PlayerListType.ALLPLAYERS);
    }

    public void RemovePlayerFromList(string playerName) {
        allPlayersListScript.RemoveFromList(playerName, CreatePlayerList.PlayerListType.ALLPLAYERS);
    }

    public void UpdateFriendsList() {
        friendsListScript.PopulateList(Globals.friendsList, CreatePlayerList.PlayerListType.FRIENDS);
    }

    public void AddPlayerToFriendList(Person player) {
        friendsListScript.AddToList(player, CreatePlayerList.PlayerListType.FRIENDS);
    }

    public void RemovePlayerFromFriendList(string playerName) {
        friendsListScript.RemoveFromList(playerName, CreatePlayerList.PlayerListType.FRIENDS);
    }

    public void UpdateIgnoreList() {
        ignoreListScript.PopulateList(Globals.ignoreList, CreatePlayerList.PlayerListType.IGNORE);
    }

    public void AddPlayerToIgnoreList(Person player) {
        ignoreListScript.AddToList(player, CreatePlayerList.PlayerListType.IGNORE);
    }

    public void RemovePlayerFromIgnoreList(string playerName) {
        ignoreListScript.RemoveFromList(playerName, CreatePlayerList.PlayerListType.IGNORE);
    }

    public CreatePlayerList AllPlayersListScript {
        get {
            return allPlayersListScript;
        }
    }
    
    public CreatePlayerList FriendsListScript {
        get {
            return friendsListScript;
        }
    }

    public CreatePlayerList IgnoreListScript {
        get {
            return ignoreListScript;
        }
    }

    /// <summary>
    /// The read-only bot count properties expose the values chosen on the sliders. Their private
    /// setters have empty bodies.
    /// </summary>
    public int NumSPBots {
        get {
            return numSPBots;
        }

        private set { }
    }

    public int NumMPBots {
        get {
            return numMPBots;
        }

        private set { }
    }

    // start of waiting window methods
    public void ShowWaitingWindow() {
        // The timer restarts at 0 each time the window opens. HideWaitingWindow stops it before
        // the 20-second timeout in Update can fire.
        waitingWindow.SetActive(true);
        timer = 0;
        timerActive = true;
        createGameBtn.gameObject.SetActive(false);
        createSinglePlayerBtn.gameObject.SetActive(false);
    }

    public void HideWaitingWindow() {
        waitingWindow.SetActive(false);
        timerActive = false;
        createGameBtn.gameObject.SetActive(true);
        createSinglePlayerBtn.gameObject.SetActive(true);
    }
    // end of waiting window methods
}
