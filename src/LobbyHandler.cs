/*
 * Runs the lobby screen as a singleton MonoBehaviour that connects inspector-assigned UI widgets
 * to ChatServerController, GameServerController, Globals and FBHandler. Awake registers the
 * instance, hooks up the chat send button, decides whether the Facebook invite button is visible,
 * tells the chat server when the player comes back to the lobby, and fills the three player lists.
 * Update runs a 40-second wait timeout for queue, single-player and accepted-challenge waits,
 * hides the incoming challenge prompt after 30 seconds, and handles Tab between the two password
 * fields. The Click methods are button handlers, while UpdateChatLog, DisplayChallengePrompt, the
 * message methods and the list updates are called from other code. Every alert goes through one
 * shared popup, which is the grandparent of alertText.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LobbyHandler : MonoBehaviour
{
	/// <summary>
	/// Backing field for Instance. Awake fills it if it is still empty, or the getter fills it on
	/// first access.
	/// </summary>
	private static LobbyHandler instance;

	/// <summary> <para> Singleton design pattern. </para> </summary>
	public static LobbyHandler Instance
	{
		get
		{
			if (instance == null)
			{
				// Looks the object up by the exact name "LobbyHandler". If no such object exists,
				// the getter logs the error and returns null, so callers get null rather than an
				// exception.
				GameObject temp = GameObject.Find("LobbyHandler");
				if (!temp)
				{
					Debug.Log("ERROR: The LobbyHandler was not found in this scene");
				}
				else
				{
					instance = temp.GetComponent<LobbyHandler>();
				}
			}
			return instance;
		}
		// The setter body is empty, so an assignment through Instance has no effect and only the
		// getter and Awake ever set the field.
		private set {}
	}

    [SerializeField] private GameObject optionsWindow;
    [SerializeField] private GameObject waitingWindow;
    [SerializeField] private GameObject changeWindow;
    [SerializeField] private GameObject changeEmailForm;
    [SerializeField] private GameObject changePassForm;
    [SerializeField] private GameObject referAFriendWindow;
    [SerializeField] private GameObject prizeWheelBtn;

    [SerializeField] private InputField chatInputField;
    [SerializeField] private InputField challengeNamesInput;
    [SerializeField] private InputField reportedPlayer;
    [SerializeField] private InputField newEmailInput;
    [SerializeField] private InputField newPassInput;
    [SerializeField] private InputField confPassInput;
    [SerializeField] private InputField newFriend;
    [SerializeField] private InputField removeFriend;
    [SerializeField] private InputField ignorePlayer;
    [SerializeField] private InputField stopIgnoringPlayer;
    [SerializeField] private InputField referralLink;

    [SerializeField] private Button sendChatBtn;
    [SerializeField] private Button leaveQueueBtn;
    [SerializeField] private Button fbInviteBtn;
    [SerializeField] private Button showChangePasswordBtn;

    [SerializeField] private Toggle soundToggle;
    [SerializeField] private Slider botsSlider;

    [SerializeField] private CreatePlayerList allPlayersListScript;
    [SerializeField] private CreatePlayerList friendsListScript;
    [SerializeField] private CreatePlayerList IgnoreListScript;

    [SerializeField] private Text chatText;
    [SerializeField] private Text alertText;
    [SerializeField] private Text promptText;
    [SerializeField] private Text challengePromptText;
    [SerializeField] private Text waitingText;
    [SerializeField] private Text startingText;
    [SerializeField] private Text TimerDescription;
    [SerializeField] private Text timerText;
    [SerializeField] private Text avgWaitText;
    [SerializeField] private Text botsText;
    [SerializeField] private Text curSticker;

    //Variables
    private int chatLines;
    /// <summary>
    /// Maximum number of chat messages kept in chatText. chatLines counts how many are currently
    /// shown.
    /// </summary>
    private int logLimit = 49;

    /// <summary>
    /// Seconds since the waiting window was opened. Update advances it only while timerActive is
    /// true.
    /// </summary>
    private float timer;
    /// <summary>
    /// Seconds since the challenge prompt appeared. Update advances it only while promptTimerActive
    /// is true.
    /// </summary>
    private float promptTimer;
    private bool timerActive;
    private bool promptTimerActive;

    /// <summary>
    /// Bot count passed to the single-player server connection. EditBotsForSinglePlayer keeps it
    /// between 1 and 3.
    /// </summary>
    private int numBots = 1;

    /// <summary>
    /// True while the change-password form is open. It turns on the Tab handling in Update.
    /// </summary>
    private bool changePassWindowActive;

    #region InitializeAndUpdates
    private void Awake()
    {
        // An instance that the Instance getter already found is kept, so this object only
        // registers itself when nothing is registered yet.
        if (instance == null)
        {
            instance = this;
        }

        chatInputField.inputType = InputField.InputType.Standard;

        // The lambda reads chatInputField.text when the button is clicked, not when the listener
        // is added, so the current text is always the one sent.
        sendChatBtn.onClick.AddListener(() => { ClickSendChatBtn(chatInputField.text); } );

        if (Globals.Instance.facebookEnabled)
        {
            if (FBHandler.Instance.FBIsLoggedIn)
            {
                // The invite button is shown only when Facebook is enabled and the player is
                // logged in through it.
                fbInviteBtn.gameObject.SetActive(true);
            }
            else
            {
                fbInviteBtn.gameObject.SetActive(false);
            }
        }
        else
        {
            fbInviteBtn.gameObject.SetActive(false);
        }

        // On the first lobby visit this only sets the flag. On every later Awake the chat server
        // is told the player is back in the lobby.
        if (Globals.Instance.beenToLobby)
        {
            ChatServerController.Instance.SendBackInLobby();
        }
        else
        {
            Globals.Instance.beenToLobby = true;
        }
        
        // Fills the three lists from the static Globals lists, so they are correct as soon as the
        // scene opens.
        UpdateIgnoreList();
        UpdateFriendsList();
        UpdateAllPlayersList();
    }

    private void Update()
    {
        if (timerActive)
        {
            timer += Time.deltaTime;
            // The custom "#" format rounds to a whole number and shows nothing for zero, e.g. 12.6
            // displays as "13" and 0 displays as an empty string.
            timerText.text = timer.ToString("#");
            // The 40-second limit applies to every flow that sets timerActive, including single
            // player, and all of them close with the same timeout message.
            if (timer >= 40f)
            {
                timerActive = false;
                waitingWindow.SetActive(false);
                DisplayErrorMessage("Error. Challenge request timed out. Please try again later");
            }

        }

        if (promptTimerActive)
        {
            promptTimer += Time.deltaTime;
            // After 30 seconds the prompt is hidden exactly as ClickDeclineChallenge would hide
            // it, and the timer is reset.
            if (promptTimer >= 30f)
            {
                promptTimer = 0f;
                promptTimerActive = false;
                challengePromptText.transform.parent.parent.gameObject.SetActive(false);
            }

        }

        if (changePassWindowActive)
        {
            // Fields are matched by GameObject name, so the two password inputs need different
            // names. Tab moves to the other field in either direction.
            if (Input.GetKeyDown(KeyCode.Tab) && EventSystem.current.currentSelectedGameObject != null)
            {
                if (EventSystem.current.currentSelectedGameObject.name == newPassInput.name)
                {
                    EventSystem.current.SetSelectedGameObject(confPassInput.gameObject);
                }
                else if (EventSystem.current.currentSelectedGameObject.name == confPassInput.name)
                {
                    EventSystem.current.SetSelectedGameObject(newPassInput.gameObject);
                }
            }
        }
    }
    #endregion

    #region Visible
    public void EditBotsForSinglePlayer(float amount)
    {
        // The cast truncates, but the range checks use the original float. For example, 2.7 gives
        // 2, 5 is clamped to 3, and 0.4 casts to 0 and is then raised to 1.
        numBots = (int)amount;

        int maxBots = 3;
        int minBots = 1;

        if (amount >= maxBots)
        {
            numBots = maxBots;
        }
        else if (amount < minBots)
        {
            numBots = minBots;
        }
        // Writing the value back moves the slider to the chosen whole number.
        botsSlider.value = numBots;
        botsText.text = numBots.ToString();
    }
    #endregion

    #region MainMenuButtons
    //This function is called to join the queue for a random game
    public void ClickJoinRandomQueue()
    {
        // The random queue shows the waiting text, the leave button and the average wait, and
        // starts the 40-second timeout.
        waitingWindow.SetActive(true);
        startingText.gameObject.SetActive(false);
        waitingText.gameObject.SetActive(true);
        leaveQueueBtn.gameObject.SetActive(true);
        TimerDescription.gameObject.SetActive(true);
        avgWaitText.gameObject.SetActive(true);
        timerText.gameObject.SetActive(true);
        timerActive = true;
        timer = 0;

        // The UI is switched before the server request, so the waiting window is already open when
        // any reply arrives.
        ChatServerController.Instance.EnterRandomQueue();
    }

    public void ClickExitRandomQueue()
    {
        // Stopping the timer first means Update cannot show a timeout error after the player has
        // left the queue.
        timerActive = false;
        waitingWindow.SetActive(false);
        ChatServerController.Instance.ExitRandomQueue();
    }

    public void ClickChallenge()
    {
        Globals.Instance.ChangeScene("Challenge Scene", true);
    }

    public void ClickSinglePlayer()
    {
        // Single player reuses the waiting window with the starting text and without the leave
        // button or average wait, so the wait can only end by connecting or timing out.
        waitingWindow.SetActive(true);
        waitingText.gameObject.SetActive(false);
        leaveQueueBtn.gameObject.SetActive(false);
        startingText.gameObject.SetActive(true);
        TimerDescription.gameObject.SetActive(true);
        avgWaitText.gameObject.SetActive(false);
        timerText.gameObject.SetActive(true);
        timerActive = true;
        timer = 0;

        // Passes the current bot count as the third argument. AddToSpectator makes the same call
        // with -1 in that place.
        GameServerController.Instance.ConnectToServer(5818, 1, numBots);
    }

    public void ClickViewLeaderBoards()
    {
        Globals.Instance.ChangeScene("Ranking Scene", true);
    }

    public void ClickViewPrizeWheel()
    {
        Globals.Instance.ChangeScene("PrizeWheel Scene", true);
    }

    public void DisplayChallengePrompt(string challenger)
    {
        // The prompt panel is the grandparent of challengePromptText. Showing a new challenge
        // replaces the text and restarts the 30-second window.
        challengePromptText.transform.parent.parent.gameObject.SetActive(true);
        challengePromptText.text = challenger + " challenged you to play a match. Do you accept?";
        promptTimerActive = true;
        promptTimer = 0;
    }

    public void ClickAcceptChallenge()
    {
        // Accepting hides the prompt and opens the waiting window without a leave button, subject
        // to the usual 40-second timeout.
        challengePromptText.transform.parent.parent.gameObject.SetActive(false);
        ChatServerController.Instance.AcceptChallenge();
        waitingWindow.SetActive(true);
        leaveQueueBtn.gameObject.SetActive(false);
        startingText.gameObject.SetActive(false);
        waitingText.gameObject.SetActive(true);
        TimerDescription.gameObject.SetActive(true);
        timerText.gameObject.SetActive(true);
        timer = 0;
        timerActive = true;
    }

    public void ClickDeclineChallenge()
    {
        challengePromptText.transform.parent.parent.gameObject.SetActive(false);
    }
    #endregion

    #region Options

    public void ClickShowOptionsWindow()
    {
        // The options window cannot be opened while the waiting window is showing.
        if (!waitingWindow.activeSelf)
        {
            optionsWindow.SetActive(true);
            if (Globals.Instance.facebookEnabled)
            {
                if (FBHandler.Instance.FBIsLoggedIn)
                {
                    // Players logged in through Facebook do not get the change-password button.
                    showChangePasswordBtn.gameObject.SetActive(false);
                }
                else
                {
                    showChangePasswordBtn.gameObject.SetActive(true);
                }
            }
            else
            {
                showChangePasswordBtn.gameObject.SetActive(true);
            }
        }
    }

    public void ClickShowChangeEmailWindow()
    {
        changeWindow.SetActive(true);
        changeEmailForm.SetActive(true);
        changePassForm.SetActive(false);
        // Focuses the email field so the player can type straight away, then clears any earlier
        // entry.
        EventSystem.current.SetSelectedGameObject(newEmailInput.gameObject);
        newEmailInput.text = string.Empty;
    }

    public void ClickChangeEmail()
    {
        // An empty address is ignored without a message, and the window stays open.
        if (newEmailInput.text != string.Empty)
        {
            string email = newEmailInput.text;
            ChatServerController.Instance.ChangeInfo("real_email", email);
            changeWindow.SetActive(false);
        }
    }

    public void ClickShowChangePasswordWindow()
    {
        changeWindow.SetActive(true);
        changeEmailForm.SetActive(false);
        changePassForm.SetActive(true);
        changePassWindowActive = true;
        EventSystem.current.SetSelectedGameObject(newPassInput.gameObject);     
        newPassInput.text = string.Empty;
        confPassInput.text = string.Empty;
    }

    public void ClickChangePassword()
    {
        // If either field is empty nothing happens, the window stays open and the Tab handling
        // stays on.
        if (newPassInput.text != string.Empty && confPassInput.text != string.Empty)
        {
            string newPass = newPassInput.text;
            string confPass = confPassInput.text;
            // Plain string equality. On a mismatch both fields are cleared and an alert is shown,
            // while the form stays open.
            if (newPass == confPass)
            {
                ChatServerController.Instance.ChangeInfo("password", newPass);
                changeWindow.SetActive(false);
                changePassWindowActive = false;
            }
            else
            {
                DisplayErrorMessage("The 2 passwords do not match. Please try again");
                newPassInput.text = string.Empty;
                confPassInput.text = string.Empty;
            }
        }
    }

    public void CloseChangeWindow()
    {
        changeWindow.SetActive(false);
        // Turns off the Tab handling, as a successful password change does.
        changePassWindowActive = false;
    }

    public void ClickToggleSound(bool soundOn)
    {
        if (soundOn)
        {
            Globals.Instance.SoundOn = true;
            // The key is the player's name plus "SoundOn", so the setting is saved per player as 1
            // or 0.
            PlayerPrefs.SetInt(Globals.Instance.myName + "SoundOn", 1);
            // Plays a sound only when sound is turned on.
            SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.MARKERLANDSEMPTY);
        }
        else
        {
            Globals.Instance.SoundOn = false;
            PlayerPrefs.SetInt(Globals.Instance.myName + "SoundOn", 0);
        }
    }

    public void ClickShowReferAFriend()
    {
        referAFriendWindow.SetActive(true);
        // The field is reset to Globals.Instance.refLink each time the window opens, overwriting
        // any edits made to it earlier.
        ResetLink();
    }

    public void ClickReferAFriend()
    {
        Application.OpenURL(Globals.Instance.refLink);
    }

    public void ResetLink()
    {
        referralLink.text = Globals.Instance.refLink;
    }

    public void ClickFacebookInviteToPlay()
    {
        if (Globals.Instance.facebookEnabled)
        {
            FBHandler.Instance.DoAction(FBHandler.FBAction.INVITE);
        }
    }

    #endregion

    #region PopUps
    public void ClickReportPlayer()
    {
        string playerName = reportedPlayer.text;
        ChatServerController.Instance.ReportPlayer(playerName);
    }

    public void ClickAddFriend()
    {
        string playerName = newFriend.text;
        // The check uses the local Globals list before contacting the server. The displayed list
        // is refreshed only when UpdateFriendsList is called.
        if (!Globals.Instance.FriendListContains(playerName))
        {
            ChatServerController.Instance.AddFriend(playerName);
        }
        else
        {
            DisplayErrorMessage(playerName + " is already in your friends list!");
        }
    }

    public void ClickRemoveFriend()
    {
        string playerName = removeFriend.text;
        if (Globals.Instance.FriendListContains(playerName))
        {
            // Removal is sent only for names found in the local friends list. Any other name gets
            // an alert instead.
            ChatServerController.Instance.DeleteFriend(playerName);
        }
        else
        {
            DisplayErrorMessage(playerName + " was already not in your friends list!");
        }
    }

    public void ClickIgnore()
    {
        string playerName = ignorePlayer.text;
        if (!Globals.Instance.IgnoreListContains(playerName))
        {
            // As with friends, the ignore list is checked locally first, and duplicates produce an
            // alert rather than a request.
            ChatServerController.Instance.AddIgnore(playerName);
        }
        else {
            DisplayErrorMessage(playerName + " was already being ingnored!");
        }
    }

    public void ClickUnignore()
    {
        string playerName = stopIgnoringPlayer.text;
        if (Globals.Instance.IgnoreListContains(playerName))
        {
            ChatServerController.Instance.DeleteIgnore(playerName);
        }
        else {
            DisplayErrorMessage("you were already not ignoring " + playerName);
        }
    }

    public void ClickInstructions()
    {
        // ExternalEval runs this JavaScript in the page that hosts the web build, opening the
        // instructions in a new browser window.
        Application.ExternalEval("window.open('http://instructions.example/index.php?page=how_to_play', 'Postal Game Instructions')");
    }
    #endregion

    #region ChatFunctions
    //Handle displaying new chat messages and removing ones off the list if over the chat limit
    public void UpdateChatLog(string newMsg)
    {
        //1st message
        if (chatText.text == string.Empty)
        {
            // The first message goes in without a leading line break. It is still counted below.
            chatText.text = newMsg;
        }
        else
        {
            string log = chatText.text;
            // Once 49 messages are shown, everything up to the first line break is dropped and the
            // new message is appended, so the count stays at 49. chatLines counts messages rather
            // than line breaks, so a message containing its own line break puts the two out of
            // step.
            if (chatLines >= logLimit)
            {
                chatLines--;
                log = log.Substring(log.IndexOf('\n') + 1);
            }
            log = log + '\n' + newMsg;
            chatText.text = log;
        }
        chatLines++;
    }

    public void ClearChatLog()
    {
        chatText.text = string.Empty;
        // Resetting the count together with the text keeps the trimming in UpdateChatLog in step
        // with what is shown.
        chatLines = 0;
    }

    public void SubmitChatToServer(string msg)
    {
        // Sends only if the Submit button was pressed this frame, so leaving the field any other
        // way does not send the chat.
        if (Input.GetButtonDown("Submit"))
        {
            if (msg != string.Empty)
            {
                ChatServerController.Instance.SendChat(msg);
                chatInputField.text = string.Empty;
            }
        }
    }

    public void ClickSendChatBtn(string msg)
    {
        // Empty messages are dropped. The input is cleared only after a message is sent.
        if (msg != string.Empty)
        {
            ChatServerController.Instance.SendChat(msg);
            chatInputField.text = string.Empty;
        }
    }
    #endregion

    #region ErrorMessages

    public void ShowDisconnectedMessage()
    {
        // All alerts share one popup, and each new message replaces the text of the previous one.
        alertText.transform.parent.parent.gameObject.SetActive(true);
        alertText.text = "You were disconnected for being inactive for too long";
    }

    public void ShowNoWinnerMessage()
    {
        alertText.transform.parent.parent.gameObject.SetActive(true);
        alertText.text = "All Players left the game so there was no winner.";
    }

    public void DisplayErrorMessage(string msg)
    {
        alertText.transform.parent.parent.gameObject.SetActive(true);
        alertText.text = msg;
    }

    public void ClickAlertOk()
    {
        // Hides the shared alert popup, whichever method opened it.
        alertText.transform.parent.parent.gameObject.SetActive(false);
    }

    #endregion

    #region Lists

    //Used for when a new player logs in or out the server or if in all players tab, and someone is challenged
    public void UpdateAllPlayersList()
    {
        // Rebuilds the list from the static Globals.onlineList, tagged as the all-players type.
        allPlayersListScript.PopulateList(Globals.onlineList, CreatePlayerList.PlayerListType.ALLPLAYERS);
    }

    public void UpdateFriendsList()
    {
        // Rebuilds the friends list from Globals.friendsList.
        friendsListScript.PopulateList(Globals.friendsList, CreatePlayerList.PlayerListType.FRIENDS);
    }

    public void UpdateIgnoreList()
    {
        // Rebuilds the ignore list from Globals.ignoreList.
        IgnoreListScript.PopulateList(Globals.ignoreList, CreatePlayerList.PlayerListType.IGNORE);
    }
    #endregion

    #region Misc
    public void AddToSpectator()
    {
        // Same connection as ClickSinglePlayer except the third argument is -1 instead of a bot
        // count, and no waiting window is shown.
        GameServerController.Instance.ConnectToServer(5818, 1, -1);
    }
    #endregion
}
