/*
 * Drives the client side of a four-board multiplayer board game. GameServerController calls public
 * methods here for rolls, purchases, turn changes, money and point awards. Each call updates the
 * shared state in Globals.Instance (players, curPlayer, myPlayer) and the scene: markers, dice,
 * stacked money sprites, the game log and UI windows. Prompts and the dice window appear only when
 * curPlayer's color equals myPlayer's color. The local player's answers go back through
 * GameServerController, which then calls the matching method here on every client. The first
 * character of a player's Stage string ("1", "2" or "3") decides which prompts appear. Awake must
 * assign each player's marker and node parents before SetPlayerNames or any marker method runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene-wide controller; Instance can also locate it lazily by the GameObject name "GameHandler",
/// so the scene object must keep that name.
/// </summary>
public class GameHandler : MonoBehaviour
{
	#region Reference Variables
	//references for other scripts
	[SerializeField]private MsgBannerHandler msgBnrHandler;
    /// <summary>
    /// Rotates the camera view on a turn change; its curBoardLoc decides where the two dice go when
    /// a mail truck spawns.
    /// </summary>
    [SerializeField]private SwitchView viewScript;

	// references to other scripts
    [SerializeField] private CreatePlayerList playerListScript;
    #endregion Reference Variables

	#region GameObject Variables
	//game objects
	[SerializeField]private GameObject diceWindow;
	/// <summary>
	/// OK-only message window, closed by ClickAlertOk; alertMsg holds its text.
	/// </summary>
	[SerializeField]private GameObject alertWindow;
	/// <summary>
	/// Yes/no window; what a "Yes" does depends on pType, which is set together with promptText.
	/// </summary>
	[SerializeField]private GameObject promptWindow;
	/// <summary>
	/// Countdown window that DisplayBuyPrompts shows at the start of the local player's turn.
	/// </summary>
	[SerializeField]private GameObject timerWindow;
	/// <summary>
	/// Lets the local player divide a single die roll between two or three markers.
	/// </summary>
	[SerializeField]private GameObject splitWindow;
    /// <summary>
    /// Report window that SetSplitWindow opens alongside the split window the first time a given
    /// local name sees it.
    /// </summary>
    [SerializeField]private GameObject splitReportWindow;
	[SerializeField]private GameObject scrollingGO;
	/// <summary>
	/// Index 0 is used on every roll; index 1 is shown only for the two-dice mail truck rolls of
	/// stage 3.
	/// </summary>
	[SerializeField]private List<Dice> dice = new List<Dice>();
	/// <summary>
	/// One spawn point per board location 0–3, indexed by the boardLoc passed to
	/// MoveDiceToNextPlayer.
	/// </summary>
	[SerializeField]private List<GameObject> diceSpawnPos;

	// bottom UI windows
	[SerializeField]private GameObject bottomBar;
	/// <summary>
	/// The chat, phase and camera windows are switched between lowered and raised in
	/// RepositionBottomUI after the camera animation finishes.
	/// </summary>
	[SerializeField]private GameObject chatPanel;
	[SerializeField]private GameObject phaseWindow;
	[SerializeField]private GameObject camsWindow;

	// phase icon images
    [SerializeField] private List<Image> phaseIcons = new List<Image>();
	#endregion GameObject Variables
	
	#region Text Variables
	//UI TEXT elements
	[SerializeField]private Text splitName1;
	[SerializeField]private Text splitName2;
	[SerializeField]private Text splitName3;
	/// <summary>
	/// Move-box texts always hold an integer, because UpdateMoveBoxText and ClickSplitConfirm read
	/// them with int.Parse.
	/// </summary>
	[SerializeField]private Text moveAmt1;
	[SerializeField]private Text moveAmt2;
	[SerializeField]private Text moveAmt3;
    /// <summary>
    /// The send button reads this field's text at the moment of the click.
    /// </summary>
    [SerializeField] private InputField chatInputField;
    [SerializeField] private Button sendChatBtn;
    [SerializeField] private Text curPlayerText;
    [SerializeField] private Text turnText;
    [SerializeField] private Text jackpotTitle;
    [SerializeField] private Text jackpotMoneyText;
    /// <summary>
    /// Newline-separated chat history, trimmed from the front by UpdateChatLog.
    /// </summary>
    [SerializeField] private Text chatText;
    /// <summary>
    /// Newline-separated game log, trimmed from the front by LogAction.
    /// </summary>
    [SerializeField] private Text gameLogText;
    [SerializeField] private Text promptText;
    [SerializeField] private Text alertMsg;
    [SerializeField] private Text timerText;
	/// <summary>
	/// Its parent GameObject is the tip window that ShowTip, CloseTipWindow and DisableTips show or
	/// hide.
	/// </summary>
	[SerializeField]private Text showTipText;
	[SerializeField]private Text scrollingText;
	[SerializeField]private Text soundOptionText;

    // summary window text
	public List<Text> summaryNames = new List<Text>(); //1-4
	public List<Text> summaryStages = new List<Text>(); //1-4
	public List<Text> summaryMoney = new List<Text>(); //1-4
	public List<Text> summaryStationMoney = new List<Text>(); //1-4
	public List<Text> summaryPoints = new List<Text>(); //1-4
	public List<Text> summaryStationPoints = new List<Text>(); //1-4
	/// <summary>
	/// Unlike the summary lists, these texts are indexed by player number directly (0–3), with no
	/// jackpot row.
	/// </summary>
	public List<TextMesh> stationPointsText = new List<TextMesh>(); //1-4

	#endregion Text Variables

	#region Input Field Variables
    // input field for dev testing
    [SerializeField] private InputField deleteInputfield;
	#endregion Input Field Variables

	#region Other Variables
	//Singleton Variable
	private static GameHandler instance;

	// Money tracking for display
    private int curJackpotBillAmt;
    private int curNavyBillAmt;
    private int curCyanBillAmt;
    private int curRedBillAmt;
    private int curSilverBillAmt;

	/// <summary>
	/// Last jackpot total given to SetJackpot; only the increase over it gets spawned as bills.
	/// </summary>
	private int jackpot;

	// dice rolls
	private int curDieRoll;
	/// <summary>
	/// Roll needed to land on the placed sticker; shown in the banner and reset by RemoveSticker.
	/// </summary>
	private int stickerRoll;
	/// <summary>
	/// Sticker value; PlaceSticker displays it in thousands and RemoveSticker clears it.
	/// </summary>
	private int stickerAmt;
	
	// chat log tracking
	private int chatLines;
	/// <summary>
	/// Once a log holds 49 lines, its oldest line is dropped before each append, so chat and game
	/// log each stay at 49 lines.
	/// </summary>
	private int logLimit = 49;
	
	// game log tracking
	private int gameLogLines;
	/// <summary>
	/// Makes the grand-tour prompt use its longer wording only the first time the local player sees
	/// it.
	/// </summary>
	private bool firstMailTruckTour = true;

	//ui enums
	public enum moneyEvent{NORMAL,DARRENPASSEDSTART,DARRENLANDEDONSTART,TOMPASSEDSTART,TOMLANDEDONSTART,WINJACKPOT}
	/// <summary>
	/// Kept in pType while the prompt window is open, so ClickPromptYes and ClickPromptNo know
	/// which server request to send.
	/// </summary>
	enum PromptType{NOTSET,BUYEXTRAMARKER,BUYMAILSTATION,STARTTOMTOUR,BUYEARL,BUYMAILTRUCK,CHOOSETOURMODE}
	private PromptType pType;
	
	//timer variables
	private bool splitRoll = false;
	/// <summary>
	/// While true, Update counts timer down and shows it; it stops at 0 without any other action.
	/// </summary>
	private bool timerActive = false;
	private float timer = STARTTIME;
	
	//camera transition variables
	private bool updateCamsRect = false;
	/// <summary>
	/// Viewport units per second; the 0.1 travel between raised and lowered takes 0.1 / 0.5 = 0.2
	/// s.
	/// </summary>
	private float camSpeed = 0.5f;
	/// <summary>
	/// Direction of the next camera animation (true moves down to y 0, false moves up to y 0.1); it
	/// flips only when an animation completes.
	/// </summary>
	private bool lowerCamRects = true;
	/// <summary>
	/// Filled in Awake from the Camera components found on the direct children of the "Cameras"
	/// object.
	/// </summary>
	private List<Camera> cams = new List<Camera>();

	//global variables
	private const int MAXBILLSINSTACK = 30;
	/// <summary>
	/// Seconds on the turn countdown; both DisplayBuyPrompts and ResetDCTimer restore it.
	/// </summary>
	private const float STARTTIME = 30f;
	/// <summary>
	/// Multiplied by the number of markers already on a board's Node0, so each newly placed marker
	/// sits one step further from the start node.
	/// </summary>
	public const float STARTPOSOFFSET = 2f; //moves repeat markers on the node up or down/ left or right depending on the board. (y axis on pc)

    /// <summary>
    /// Lowercased marker type chosen at random in MoveMarkersFromServerAmounts; points reason 12
    /// names it and then clears it.
    /// </summary>
    private string bonusMarker = string.Empty;

	/// <summary>
	/// Flips every time DisplayBuyPrompts runs for the local player, so turn starts alternate
	/// between the drum roll and the start-turn sound.
	/// </summary>
	private bool playDrumRoll = true;
	
	#endregion Other Variables

	#region Properties
    public CreatePlayerList PlayerListScript
    {
        get { return playerListScript; }
    }
    /// <summary>
    /// Returns the cached handler or finds the "GameHandler" object and caches its component; if
    /// that object is missing, it logs and returns null.
    /// </summary>
    public static GameHandler Instance
    {
		get
			{
				if (instance == null)
				{
					GameObject gameHandlerObj= GameObject.Find("GameHandler");
					if(!gameHandlerObj)
					{
						Debug.Log("ERROR: The GameHandler was not found in this scene");

					}else{
						instance = gameHandlerObj.GetComponent<GameHandler>();
					}
				}
			return instance;
		}

		// Empty setter: assigning Instance does nothing, so only Awake and the getter set the
		// backing field.
		private set{}
    }
    #endregion Properties
	
	#region Base Methods
    /// <summary>
    /// Keeps the first registered instance, then wires the UI, binds the pre-placed markers and
    /// boards, resets the dice, builds the player list, sets the banner and collects the cameras.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

		InitWindowGameObjects();
		// Must come before anything that reads players[n].Markers[0], MarkersParent or
		// NodesParent, such as InitSummaryWindow and every marker spawn.
		FindAndInitDarrenMarkers();
		InitDice();
        UpdatePlayersInRoom();
		SetBannerText(Globals.Instance.scrollingStr);
		

		// fill cams list
		for(int i = 0;i<GameObject.Find("Cameras").transform.childCount;i++)
		{
			if(GameObject.Find("Cameras").transform.GetChild(i).GetComponent<Camera>()!=null)
			{
				cams.Add(GameObject.Find("Cameras").transform.GetChild(i).GetComponent<Camera>());
			}
		}
		scrollingGO.SetActive(true);
		// Shows the saved sound setting; ClickToggleSound keeps the text in step afterwards.
		if(Globals.Instance.SoundOn)
		{
            soundOptionText.text = "Sound is On";
		}else{
            soundOptionText.text = "Sound is Off";
		}
		
    }
	// spawns a stack of non-marker prefabs under a new parent
	private void SpawnNonMarker(int amt, string prefabName,GameObject parent)
	{
		Vector3 boundsExtents = new Vector3();

		GameObject exparent = new GameObject("Main"+prefabName);
		exparent.transform.parent = parent.transform;
		exparent.transform.position = parent.transform.position;
		// for each one, instantiate and offset it along z from the previous
		for(int i = 0; i<amt; i++)
		{
			GameObject newMoney = Instantiate(Resources.Load<GameObject>("Prefabs/"+prefabName+"NonMarker"));
			SpriteRenderer srend = newMoney.GetComponent<SpriteRenderer>();
			newMoney.transform.parent = exparent.transform;
			newMoney.transform.position = exparent.transform.position;
			
			// get extents from first spr bounds
			if(i==0)
			{
				// All copies are taken to have the size of the first sprite's bounds.
				boundsExtents = srend.bounds.extents;
			}
			
			// move bill and set rotation and parent
			Vector3 moneyPos = newMoney.transform.position;
			// Step is 0.1 × the first sprite's z extent × index; for example, the third copy (i =
			// 2) moves 0.2 × extent.z.
			moneyPos.z += boundsExtents.z * 0.1f * i;
			newMoney.transform.position = moneyPos;
		}
	}
	
	/// <summary>
	/// The send button's listener reads chatInputField.text when clicked, not when the listener is
	/// added, so it always sends the current text.
	/// </summary>
	private void InitWindowGameObjects()
	{
		// chat inputfield
		chatInputField.inputType=InputField.InputType.Standard;
		sendChatBtn.onClick.AddListener(() => {
			ClickSendChatBtn(chatInputField.text);
		});
		
		// update bottom UI window text on startup
		turnText.text = "Turn";
		jackpotTitle.text = "Jackpot";
		
	}
	
	/// <summary>
	/// Player slots 0–3 are bound to the navy, cyan, red and silver boards; each gets the "Darren
	/// Marker" already in the scene as its first marker, so all four boards must exist even in
	/// games with fewer players.
	/// </summary>
	private void FindAndInitDarrenMarkers()
	{
		// find darren markers and set Players markers variable
		Globals.Instance.players[0].MarkersParent = GameObject.Find("Navy Markers");
		Globals.Instance.players[0].Markers.Add(Globals.Instance.players[0].MarkersParent.transform.FindChild("Darren Marker").GetComponent<Marker>());
		Globals.Instance.players[0].NodesParent = GameObject.Find("Navy Nodes");
		
		Globals.Instance.players[1].MarkersParent = GameObject.Find("Cyan Markers");
		Globals.Instance.players[1].Markers.Add(Globals.Instance.players[1].MarkersParent.transform.FindChild("Darren Marker").GetComponent<Marker>());
		Globals.Instance.players[1].NodesParent = GameObject.Find("Cyan Nodes");
		
		Globals.Instance.players[2].MarkersParent = GameObject.Find("Red Markers");
		Globals.Instance.players[2].Markers.Add(Globals.Instance.players[2].MarkersParent.transform.FindChild("Darren Marker").GetComponent<Marker>());
		Globals.Instance.players[2].NodesParent = GameObject.Find("Red Nodes");
		
		Globals.Instance.players[3].MarkersParent = GameObject.Find("Silver Markers");
		Globals.Instance.players[3].Markers.Add(Globals.Instance.players[3].MarkersParent.transform.FindChild("Darren Marker").GetComponent<Marker>());
		Globals.Instance.players[3].NodesParent = GameObject.Find("Silver Nodes");
	}
	
	/// <summary>
	/// The second die stays hidden until a two-dice roll or a truck spawn activates it.
	/// </summary>
	private void InitDice()
	{
		diceWindow.SetActive(false);
		dice[0].transform.position = diceSpawnPos[0].transform.position;
		dice[1].gameObject.SetActive(false);
	}
	//////////////////////////////////////call this on gamescene start
	public void SetPlayerNames()
	{
		// Only slots 3, 2 and 1 are checked for empty names; for example, names in slots 0 and 1
		// only give 4 - 2 = 2.
		int nameCount= 4;
		if (Globals.Instance.players[3].Name == string.Empty)
		{
			nameCount--;
		}
		if (Globals.Instance.players[2].Name == string.Empty)
		{
			nameCount--;
		}
		if (Globals.Instance.players[1].Name == string.Empty)
		{
			nameCount--;
		}

		InitSummaryWindow(nameCount);

		//init UI
		curPlayerText.text = Globals.Instance.curPlayer.Name + "'s";
		
		// Slots are checked in order 0–3 and the first matching name wins; if no slot matches,
		// myPlayer keeps its current value, and DisplayBuyPrompts returns early while it is null.
		if(Globals.Instance.myName == Globals.Instance.players[0].Name)
		{
			Globals.Instance.myPlayer = Globals.Instance.players[0];
			Globals.Instance.myPlayerNum = 0;
			// Only slot 0 gets its prompts here; DisplayBuyPrompts still checks that slot 0 is the
			// current player.
			DisplayBuyPrompts();
			
		}else if(Globals.Instance.myName == Globals.Instance.players[1].Name)
		{
			Globals.Instance.myPlayer = Globals.Instance.players[1];
			Globals.Instance.myPlayerNum = 1;
			
		}else if(Globals.Instance.myName == Globals.Instance.players[2].Name)
		{
			Globals.Instance.myPlayer = Globals.Instance.players[2];
			Globals.Instance.myPlayerNum = 2;
			
		}else if(Globals.Instance.myName == Globals.Instance.players[3].Name)
		{
			Globals.Instance.myPlayer = Globals.Instance.players[3];
			Globals.Instance.myPlayerNum = 3;
		}
		
	}

    /// <summary>
    /// Hides the summary row, station-points text, board icon and starting marker of each unused
    /// slot; each smaller count repeats the hides of the larger one, and a count of 4 hides
    /// nothing.
    /// </summary>
    void InitSummaryWindow(int nameCount)
    {
        //set summary window onstartup
        summaryNames[1].text = Globals.Instance.players[0].Name;
        summaryNames[2].text = Globals.Instance.players[1].Name;
        summaryNames[3].text = Globals.Instance.players[2].Name;
        summaryNames[4].text = Globals.Instance.players[3].Name;
		
		switch (nameCount)
		{
			case 3:
				summaryNames[4].gameObject.SetActive(false);
				summaryStages[4].gameObject.SetActive(false);
				summaryMoney[4].gameObject.SetActive(false);
				summaryStationMoney[4].gameObject.SetActive(false);
				summaryPoints[4].gameObject.SetActive(false);

				stationPointsText[3].gameObject.SetActive(false);
				GameObject.Find("SilverIcon").SetActive(false);

				Globals.Instance.players[3].Markers[0].gameObject.SetActive(false);
				break;
			case 2:
				summaryNames[4].gameObject.SetActive(false);
				summaryStages[4].gameObject.SetActive(false);
				summaryMoney[4].gameObject.SetActive(false);
				summaryStationMoney[4].gameObject.SetActive(false);
				summaryPoints[4].gameObject.SetActive(false);

				stationPointsText[3].gameObject.SetActive(false);
				GameObject.Find("SilverIcon").SetActive(false);

				Globals.Instance.players[3].Markers[0].gameObject.SetActive(false);

				summaryNames[3].gameObject.SetActive(false);
				summaryStages[3].gameObject.SetActive(false);
				summaryMoney[3].gameObject.SetActive(false);
				summaryStationMoney[3].gameObject.SetActive(false);
				summaryPoints[3].gameObject.SetActive(false);

				stationPointsText[2].gameObject.SetActive(false);
				GameObject.Find("RedIcon").SetActive(false);

				Globals.Instance.players[2].Markers[0].gameObject.SetActive(false);
				break;
			case 1:
				summaryNames[4].gameObject.SetActive(false);
				summaryStages[4].gameObject.SetActive(false);
				summaryMoney[4].gameObject.SetActive(false);
				summaryStationMoney[4].gameObject.SetActive(false);
				summaryPoints[4].gameObject.SetActive(false);

				stationPointsText[3].gameObject.SetActive(false);
				GameObject.Find("SilverIcon").SetActive(false);

				Globals.Instance.players[3].Markers[0].gameObject.SetActive(false);

				summaryNames[3].gameObject.SetActive(false);
				summaryStages[3].gameObject.SetActive(false);
				summaryMoney[3].gameObject.SetActive(false);
				summaryStationMoney[3].gameObject.SetActive(false);
				summaryPoints[3].gameObject.SetActive(false);

				stationPointsText[2].gameObject.SetActive(false);
				GameObject.Find("RedIcon").SetActive(false);

				Globals.Instance.players[2].Markers[0].gameObject.SetActive(false);

				summaryNames[2].gameObject.SetActive(false);
				summaryStages[2].gameObject.SetActive(false);
				summaryMoney[2].gameObject.SetActive(false);
				summaryStationMoney[2].gameObject.SetActive(false);
				summaryPoints[2].gameObject.SetActive(false);

				stationPointsText[1].gameObject.SetActive(false);
				GameObject.Find("CyanIcon").SetActive(false);

				Globals.Instance.players[1].Markers[0].gameObject.SetActive(false);
				break;
		}
	}
    
    #endregion Base Methods
    
    #region Buy Functions

    #region Client Buy Prompts
    // myPlayer check
    public void DisplayBuyPrompts()
    {
	    // Returns while the local player is not yet known, for example while the room list is
	    // still being checked.
	    if(Globals.Instance.myPlayer == null)
	    {
		    // myplayer is waiting for logic to check room for spectators and errors with the players list
		    return;
	    }
		
		// Starts the local player's turn: plays the alternating sound, restarts the 30 s
		// countdown, then routes by the first character of Stage.
		if (Globals.Instance.curPlayer.Color == Globals.Instance.myPlayer.Color)
		{
			if(playDrumRoll)
			{
				SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.DRUMROLL);
			}else{
				SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.STARTTURN);
			}
			playDrumRoll = !playDrumRoll;
			timerWindow.SetActive(true);
			timer = STARTTIME;
			timerActive = true;
			// Stage values such as "2T", "3N" or "3G" all route by their first character; Stage
			// must not be empty.
			string stageNumber = Globals.Instance.myPlayer.Stage.Substring(0, 1);//what stage am i in
			
			switch (stageNumber)
			{
				case "1":
					PromptsForStage1();
					break;
				case "2":
					PromptsForStage2();
					break;
				// A stage 3 player whose truck is back at start (AskTourMode) must choose a tour
				// mode before rolling.
				case "3":
					// on grandtour we don't want to show the Dice window only a prompt to take it
					if (Globals.Instance.myPlayer.HasMailTruck && Globals.Instance.myPlayer.AskTourMode)
					{
						PromptToGoOnGrandTour();
					}
					else
					{
						DisplayDiceWindow();
					}
					break;
			}
		}
	}

	/// <summary>
	/// Checks the current player again, so callers reached from server events only open the dice
	/// window on the acting client.
	/// </summary>
	public void DisplayDiceWindow()
	{
		if (Globals.Instance.curPlayer.Color == Globals.Instance.myPlayer.Color)
		{
			diceWindow.SetActive(true);
			if (Globals.Instance.ShowTips)
			{
				ShowTip();
			}
		}
	}
	#endregion Client Buy Prompts
	
	#region Stage Buy Methods
	/// <summary>
	/// Phase n greys icon n-1 to mark it and whitens the others; values outside 1–3 only log an
	/// error.
	/// </summary>
	public void SetPhase(int newPhase)
	{
		if(newPhase > 0 && newPhase < 4)
		{
			switch(newPhase)
			{
			case 1:
				phaseIcons[1].color = Color.white;
				phaseIcons[2].color = Color.white;
				// 0.49 is about 125/255, a mid grey.
				phaseIcons[0].color = new Color(0.49019608f,0.49019608f,0.49019608f);
                msgBnrHandler.HideWindow();
				break;
			case 2:
				phaseIcons[2].color = Color.white;
				phaseIcons[0].color = Color.white;
				phaseIcons[1].color = new Color(0.49019608f,0.49019608f,0.49019608f);
				break;
			case 3:
				phaseIcons[1].color = Color.white;
				phaseIcons[0].color = Color.white;
				phaseIcons[2].color = new Color(0.49019608f,0.49019608f,0.49019608f);
                msgBnrHandler.HideWindow();
				break;
			}
		}else{
			Debug.Log("error phase was an invalid number. (should be 1,2 or 3)");
		}
	}
	
	#region Client side Prompts
	/// <summary>
	/// Offers a marker only to a player with exactly one marker: $240 on the first purchase and
	/// $500 after that. If the player can't pay, or already has more markers, the dice window opens
	/// instead.
	/// </summary>
	void PromptToBuyExtraMarker()
	{
		if(Globals.Instance.myPlayer.Markers.Count==1)
		{
			if(Globals.Instance.myPlayer.FirstMarkerPurchase)
			{
				if(Globals.Instance.myPlayer.Money >= 240)
				{
					promptWindow.SetActive(true);
					promptText.text = "Buy an extra player for $240? You can split the dice roll between them for greater success!";
					pType = PromptType.BUYEXTRAMARKER;
					SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.ALERT);
				}else{
					DisplayDiceWindow();
				}
			}else { // 2nd or 3rd purchase
				if(Globals.Instance.myPlayer.Money >= 500)
				{
					promptWindow.SetActive(true);
					promptText.text = "Buy an extra player for $500?";
					pType = PromptType.BUYEXTRAMARKER;
					SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.ALERT);
				}else{
					DisplayDiceWindow();
				}
			}
		}else{
			DisplayDiceWindow();
		}
	}
		
	/// <summary>
	/// At stage 1 the mail station is bought with no prompt once the player has no station, at
	/// least $400 and exactly 8 mailboxes; that branch shows an alert and no dice window.
	/// </summary>
	void PromptsForStage1()
	{
		if(!Globals.Instance.myPlayer.HasMailStation && Globals.Instance.myPlayer.Money >= 400 && Globals.Instance.myPlayer.MailboxCount == 8)
		{
			// The server request goes out immediately; the stage change arrives later through
			// BuyMailStation on every client.
			GameServerController.Instance.BuyMailStation();
			
			alertWindow.SetActive(true);
			alertMsg.text = "Congratulations! You collected $400 and now have a mail station!";
			SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.CANGOSTAGE2);

		}else if(Globals.Instance.myPlayer.Markers.Count==1)
		{
			PromptToBuyExtraMarker();
		}else{
			DisplayDiceWindow();
		}
	}
	
	/// <summary>
	/// Checks in priority order: the Tom tour offer, then an automatic Earl purchase, an automatic
	/// mail truck purchase, an extra-marker offer, and finally the dice window.
	/// </summary>
	void PromptsForStage2()
	{
		// prompt to start tour
		if(!Globals.Instance.myPlayer.TomStartedTour)
		{
			PromptToStartTomTour();			
		} // prompt to buy earl
		else if(!Globals.Instance.myPlayer.HasEarl && Globals.Instance.myPlayer.CanBuyEarl && Globals.Instance.myPlayer.Money >= 1000)
		{
			GameServerController.Instance.BuyEarl();
			alertWindow.SetActive(true);
			alertMsg.text = "Congratulations! You collected $1000 and now have Earl!";
			SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.ALERT);

		} // prompt to buy mailtruck
		else if(!Globals.Instance.myPlayer.HasMailTruck && Globals.Instance.myPlayer.HasEarl && Globals.Instance.myPlayer.Money>=500)
		{
			GameServerController.Instance.BuyMailTruck();

			alertWindow.SetActive(true);
			alertMsg.text = "Congratulations! You collected another $500 and now have the mail truck!";
			SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.ALERT);

		} // prompt to buy extra player (lisa) if no markers were purchased
		else if(Globals.Instance.myPlayer.Markers.Count==1)
		{
			PromptToBuyExtraMarker();
		}else{
			DisplayDiceWindow();
		}
	}

	/// <summary>
	/// The answer is sent from ClickPromptYes (start the tour) or ClickPromptNo (go straight to the
	/// dice).
	/// </summary>
	void PromptToStartTomTour()
	{
		if(!Globals.Instance.myPlayer.TomStartedTour)
		{
			promptWindow.SetActive(true);
			promptText.text="Tour with Tom White? He gets $100 per mailbox. When passing start, Tom collects all your station money. Placing Tom removes all your players but you can get more.";
			pType = PromptType.STARTTOMTOUR;
			SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.ALERT);
		}
	}
	
	/// <summary>
	/// Reached after the local player's Earl purchase; it buys the truck automatically if
	/// affordable and otherwise opens the dice window.
	/// </summary>
	void PromptToBuyMailTruck()
	{
		if(!Globals.Instance.myPlayer.HasMailTruck && Globals.Instance.myPlayer.HasEarl)
		{
			if(Globals.Instance.myPlayer.Money>=500)
			{
				GameServerController.Instance.BuyMailTruck();
			
				alertWindow.SetActive(true);
				alertMsg.text = "Congratulations! You collected another $500 and now have the mail truck!";
				SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.ALERT);
			}else{
				DisplayDiceWindow();
			}
		}else{
			DisplayDiceWindow();
		}
	}
	
	/// <summary>
	/// "Yes" sends ChooseTourMode(true) and "No" sends ChooseTourMode(false); the server's reply
	/// arrives through SetTourMode.
	/// </summary>
	void PromptToGoOnGrandTour()
	{
		if(Globals.Instance.myPlayer.HasMailTruck)
		{
			promptWindow.SetActive(true);
			pType=PromptType.CHOOSETOURMODE;
			
			if(firstMailTruckTour)
			{
				promptText.text = "Take the mail truck on a grand tour to collect everyone's money? Choose No to go on a normal tour of half the board";
				firstMailTruckTour = false;
			}else{
				promptText.text = "Take grand tour this time? Or choose No to take a normal tour.";
			}
		}else{
			Debug.Log("Error. prompted to go on grand tour but does not have mailtruck");
		}
		// The alert sound plays even when the player has no mail truck.
		SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.ALERT);
    }

    #endregion Client side Prompts

    #region Buy On Client and Server Methods
    /// <summary>
    /// Runs on every client for curPlayer; the stage 1 check and the HasMailStation flag make a
    /// repeated call do nothing.
    /// </summary>
    public void BuyMailStation()
    {
        if (Globals.Instance.curPlayer.Stage.Substring(0, 1) == "1" && !Globals.Instance.curPlayer.HasMailStation)
		{
			// set stage and mail station
			Globals.Instance.curPlayer.HasMailStation = true;
			Globals.Instance.curPlayer.Stage = "2";

			msgBnrHandler.DisplayMessage(Globals.Instance.curPlayer.Name + " just bought a mail station and entered stage 2!");
			LogAction(Globals.Instance.curPlayer.Name + " bought a mail station and entered stage 2!");
            SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.CELEBRATION);
			
			// prompt to start tour
			if(Globals.Instance.curPlayer.Color == Globals.Instance.myPlayer.Color)
			{
				PromptToStartTomTour();
			}
		}
    }

    /// <summary>
    /// Removes every marker except index 0, places an EARL marker on start and marks Earl as owned;
    /// the stage stays "2".
    /// </summary>
    public void BuyEarl()
    {
        if (Globals.Instance.curPlayer.Stage.Substring(0, 1) == "2" && !Globals.Instance.curPlayer.HasEarl)
		{
			// destroy old markers and remove from client
			if(Globals.Instance.curPlayer.Markers.Count>1)
			{
				// Iterates backward so RemoveAt does not shift the indices still to be visited.
				for(int i=Globals.Instance.curPlayer.Markers.Count-1; i>0; i--)
				{
					// Entries that are already destroyed are skipped and stay in the list.
					if(Globals.Instance.curPlayer.Markers[i])
					{
						Globals.Instance.curPlayer.Markers[i].JumpTarget.markerAmt--;
						// Clamped so a node's marker count never goes below 0.
						if(Globals.Instance.curPlayer.Markers[i].JumpTarget.markerAmt < 0)
						{
							Globals.Instance.curPlayer.Markers[i].JumpTarget.markerAmt = 0;
						}
						Destroy(Globals.Instance.curPlayer.Markers[i].gameObject);
						Globals.Instance.curPlayer.Markers.RemoveAt(i);
					}
				}
			}
			
			// set earl on client and server and spawn marker
			CreateMarkerPrefab(Marker.markerType.EARL);
			Globals.Instance.curPlayer.HasEarl = true;
			
			msgBnrHandler.DisplayMessage(Globals.Instance.curPlayer.Name + " just bought Earl!");
			LogAction(Globals.Instance.curPlayer.Name + " bought Earl, replacing Darren and Sandra");

			if(Globals.Instance.curPlayer.Color == Globals.Instance.myPlayer.Color)
			{
				PromptToBuyMailTruck();	
			}
		}
    }

	/// <summary>
	/// Moves a stage 2 player without a truck to stage 3; a repeated call does nothing once
	/// HasMailTruck is set.
	/// </summary>
	public void BuyMailTruck()
	{
		if (Globals.Instance.curPlayer.Stage.Substring(0, 1) == "2" && !Globals.Instance.curPlayer.HasMailTruck)
		{
			// set stage and has mailtruck
			Globals.Instance.curPlayer.Stage="3";
			Globals.Instance.curPlayer.HasMailTruck = true;
			
			msgBnrHandler.DisplayMessage(Globals.Instance.curPlayer.Name+" just bought a mail truck and entered stage 3!");
			LogAction(Globals.Instance.curPlayer.Name+" bought a mail truck and entered stage 3! They win if the mail truck completes a tour");
            SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.CELEBRATION);

			//prompt to go on tour
			if(Globals.Instance.curPlayer.Color == Globals.Instance.myPlayer.Color)
			{
				PromptToGoOnGrandTour();
			}
		}
	}

	/// <summary>
	/// Has no guard; Stage becomes "2T", so the first-character routing still treats the player as
	/// stage 2 on later turns.
	/// </summary>
	public void StartTomTour()
	{
		Globals.Instance.curPlayer.TomStartedTour = true;
		Globals.Instance.curPlayer.Stage = "2T";
		// destroy old markers and remove from client
		ClearMarkers();
		CreateMarkerPrefab(Marker.markerType.TOM);

		msgBnrHandler.DisplayMessage(Globals.Instance.curPlayer.Name+" just started Tom's tour!");
		LogAction(Globals.Instance.curPlayer.Name + " started Tom's tour, removing all their previous players");

		//only the active player shows buy prompts after buyin vars updated
		if(Globals.Instance.myPlayer.Color == Globals.Instance.curPlayer.Color)
		{
			// darren should be removed, so if it can buy another marker prompt to buy sandra
			PromptToBuyExtraMarker();
		}
	}

	/// <summary>
	/// Applies the server's tour choice: tourType 0 and 1 are normal tours ("3N") and 2 is the
	/// grand tour ("3G"). A spawn position of 0–19 replaces every marker with a new truck and shows
	/// both dice; -1 keeps the existing truck.
	/// </summary>
	public void SetTourMode(int tourType, int mailtruckSpawnPos, string board,int stickerPos, int theStickerAmt, int theStickerRoll)
	{ 
		//spawn mailtruck if mailtruckSpawn pos >0; otherwise it will be -1 and wont be spawned
		if(mailtruckSpawnPos>-1 && mailtruckSpawnPos<20)
		{
			ClearMarkers();
			CreateMailTruckPrefab(mailtruckSpawnPos);
			// Uses the view's current board location, so the two dice appear at the board being
			// viewed.
			MoveDiceToNextPlayer(viewScript.curBoardLoc,false);
		}
		
		// Markers[0] must exist here; after a spawn it is the new truck.
		if(Globals.Instance.curPlayer.Markers[0].mType == Marker.markerType.MAILTRUCK)
		{
			switch(tourType)
			{
				case 0: // normal tour, stops on mailbox opponents are on
					Globals.Instance.curPlayer.Markers[0].travelPlan = Marker.travelType.TOUR;
	                Globals.Instance.curPlayer.AskTourMode = false;
					Globals.Instance.curPlayer.Stage = "3N";
					msgBnrHandler.DisplayMessage(Globals.Instance.curPlayer.Name+" is starting a normal tour with their mail truck");
					LogAction(Globals.Instance.curPlayer.Name + " chose to send the mail truck on a normal tour");
					break;
				case 1: // alt normal tour, stops on mailbox empty mailboxes
					Globals.Instance.curPlayer.Markers[0].travelPlan = Marker.travelType.ALTTOUR;
	                Globals.Instance.curPlayer.AskTourMode = false;
					Globals.Instance.curPlayer.Stage = "3N";
					msgBnrHandler.DisplayMessage(Globals.Instance.curPlayer.Name+" is starting a normal tour with their mail truck");
					LogAction(Globals.Instance.curPlayer.Name+" chose to send the mail truck on a normal tour");
					break;
				case 2: // grand tour
					Globals.Instance.curPlayer.Markers[0].travelPlan = Marker.travelType.GRANDTOUR;
	                Globals.Instance.curPlayer.AskTourMode = false;
					Globals.Instance.curPlayer.Stage = "3G";
					msgBnrHandler.DisplayMessage(Globals.Instance.curPlayer.Name+" is sending the mail truck on a grand tour for bonus points!");
					LogAction(Globals.Instance.curPlayer.Name + " chose to send the mail truck on a full Grand Tour for bonus points!!!");
					break;
				default: 
					Debug.LogError("Error. tourType was not valid when SetTourMode() was called");
					break;
			}
		}else{
			Debug.Log("ERROR. mailtruck not found when GoOnTour() was called");
		}
        // A positive sticker value records the value and the roll needed before PlaceSticker runs,
        // because PlaceSticker's text and log read those fields.
        if (theStickerAmt>0)
        {
	        stickerAmt = theStickerAmt;
	        stickerRoll = theStickerRoll;
	        LogAction(Globals.Instance.curPlayer.Name+" just placed a sticker worth "+stickerAmt+" points! But can they land on it?");
	        //spawn sticker
	        PlaceSticker(board, stickerPos);
        }
		// Runs on every client, but DisplayDiceWindow only acts for the local current player.
		DisplayDiceWindow();
	}
    #endregion Buy Methods

    #region Buy UI Methods
    
    /// <summary>
    /// Writes one player's row of the summary window; stationPoints below 0 (for example -1) leaves
    /// the station-points text unchanged.
    /// </summary>
    public void UpdatePlayerStatSummary(int playerNum, int stage, int money, int stationMoney, int points, int stationPoints)
    {
        // For example, player 2 writes summary row 3.
        int listedpos = playerNum+1; // first listed pos is jackpot

        summaryStages[listedpos].text = stage.ToString();
        summaryMoney[listedpos].text = "$" + money.ToString();
        summaryStationMoney[listedpos].text = "$" + stationMoney.ToString();
        summaryPoints[listedpos].text = points.ToString();
		if(stationPoints>-1)
		{
			stationPointsText[playerNum].text = "Station Points: " + stationPoints.ToString();
		}
    }

	/// <summary>
	/// Runs every frame: counts the turn timer down and animates the camera viewports when a toggle
	/// is pending.
	/// </summary>
	void Update()
	{
		// buy button timer
		if(timerActive)
		{
			timer -= Time.deltaTime;
			// The "#" format shows whole seconds, for example 12.6 shows as "13".
			timerText.text = timer.ToString("#"); //removes decimal points
			
			if(timer <= 0)
			{
				timerActive = false;
				timerText.text = "0";
			}
		}

		// cameras get rects lowered after player called the togglecamtoview from raise or reset back up
		if(updateCamsRect)
		{
			int count = 0;
			
			for(int i = 0; i<cams.Count;i++)
			{
				if(lowerCamRects)
				{
					Rect camRect = cams[i].rect;
					camRect.y -= (camSpeed*Time.deltaTime);
					if(camRect.y > 0)
					{
						cams[i].rect = camRect;
					}else{
						camRect.y = 0;
						cams[i].rect = camRect;
						count++;
					}
				}else{
					Rect camRect = cams[i].rect;
					camRect.y += (camSpeed*Time.deltaTime);
					if(camRect.y <=0.1f)
					{
						cams[i].rect = camRect;
					}else{
						camRect.y = 0.1f;
						cams[i].rect = camRect;
						count++;
					}
				}
			}
			
			// The animation ends only when every camera has reached its limit in the same frame;
			// then the direction flips and the bottom windows move to match.
			if(count >= cams.Count)
			{
				updateCamsRect = false;
				lowerCamRects = !lowerCamRects;
				RepositionBottomUI();
			}
		}
	}
    #endregion Buy UI Methods

    #endregion Stage Buy Methods

    #endregion Buy Functions
    
    #region Dice Roll Functions
	/// <summary>
	/// With the input field filled, its integer is sent as the first roll; int.Parse throws on text
	/// that is not a number.
	/// </summary>
	public void RequestRollDie()
	{
		if(deleteInputfield.text!=string.Empty) 
		{
			int dblRollFirst = int.Parse(deleteInputfield.text);
			GameServerController.Instance.RollDie(dblRollFirst);
		}else{
			GameServerController.Instance.RollDie();
		}
	}

	/// <summary>
	/// The argument is a board location (0–3) that indexes diceSpawnPos, not a player slot. Other
	/// values leave both dice where they are but still show or hide the second die.
	/// </summary>
	public void MoveDiceToNextPlayer(int curPlayerNum, bool singleDie = true)
	{
		if(singleDie)
		{
			dice[1].gameObject.SetActive(false);
		}else{
			dice[1].gameObject.SetActive(true);
		}
		
        switch (curPlayerNum)
        {
			case 0:
				if (singleDie)
				{
					dice[0].transform.position = diceSpawnPos[0].transform.position;
				}else{
					// The dice sit on either side of the spawn point, 1.5 × the x half-width of
					// die 0's first child mesh away from it; for example, a half-width of 0.2
					// gives an offset of 0.3, so the dice are 0.6 apart.
					float diceSpawnOffset = dice[0].transform.GetChild(0).gameObject.GetComponent<MeshRenderer>().bounds.extents.x*1.5f;
					dice[0].transform.position = new Vector3(diceSpawnPos[0].transform.position.x - diceSpawnOffset,diceSpawnPos[0].transform.position.y,diceSpawnPos[0].transform.position.z);
					dice[1].transform.position = new Vector3(diceSpawnPos[0].transform.position.x + diceSpawnOffset,diceSpawnPos[0].transform.position.y,diceSpawnPos[0].transform.position.z);
				}
                break;
			case 1:
				if (singleDie)
				{
					dice[0].transform.position = diceSpawnPos[1].transform.position;
				}else{
					float diceSpawnOffset = dice[0].transform.GetChild(0).gameObject.GetComponent<MeshRenderer>().bounds.extents.x*1.5f;
					dice[0].transform.position = new Vector3(diceSpawnPos[1].transform.position.x - diceSpawnOffset,diceSpawnPos[1].transform.position.y,diceSpawnPos[1].transform.position.z);
					dice[1].transform.position = new Vector3(diceSpawnPos[1].transform.position.x + diceSpawnOffset,diceSpawnPos[1].transform.position.y,diceSpawnPos[1].transform.position.z);
				}
                break;
			case 2:
				if (singleDie)
				{
					dice[0].transform.position = diceSpawnPos[2].transform.position;
				}else{
					float diceSpawnOffset = dice[0].transform.GetChild(0).gameObject.GetComponent<MeshRenderer>().bounds.extents.x*1.5f;
					dice[0].transform.position = new Vector3(diceSpawnPos[2].transform.position.x - diceSpawnOffset,diceSpawnPos[2].transform.position.y,diceSpawnPos[2].transform.position.z);
					dice[1].transform.position = new Vector3(diceSpawnPos[2].transform.position.x + diceSpawnOffset,diceSpawnPos[2].transform.position.y,diceSpawnPos[2].transform.position.z);
				}
                break;
			case 3:
				if (singleDie)
				{
					dice[0].transform.position = diceSpawnPos[3].transform.position;
				}else{
					float diceSpawnOffset = dice[0].transform.GetChild(0).gameObject.GetComponent<MeshRenderer>().bounds.extents.x*1.5f;
					dice[0].transform.position = new Vector3(diceSpawnPos[3].transform.position.x - diceSpawnOffset,diceSpawnPos[3].transform.position.y,diceSpawnPos[3].transform.position.z);
					dice[1].transform.position = new Vector3(diceSpawnPos[3].transform.position.x + diceSpawnOffset,diceSpawnPos[3].transform.position.y,diceSpawnPos[3].transform.position.z);
				}
                break;
		}
	}

    // from server.. markers will move
	public IEnumerator RollDieAndMoveMarker(int roll)
	{
		// Rolls outside 1–6 only log an error.
		if (roll > 0 && roll < 7)
		{
			//rollTheDie
			dice[0].FaceUp = (Dice.DiceSide)roll;
			// Saved so the split window can check that the boxes add up to exactly this roll.
			curDieRoll = roll;
			
			//wait
			yield return StartCoroutine(Wait(1.5f));
			
			//update message and log
			msgBnrHandler.DisplayDiceRoll(Globals.Instance.curPlayer.Name+" Rolled: "+roll);
			LogAction(Globals.Instance.curPlayer.Name+" Rolled: "+roll);
			
			// only one marker, so move it
			if (Globals.Instance.curPlayer.Markers.Count == 1)
			{
				Globals.Instance.curPlayer.Markers[0].SetJumpTarget(roll,true);
				SoundHandler.Instance.PlayFootSteps();
				
			} else {// need to show split window before moving
				DisplaySplitWindow();	
			}

            // reset bonusMarker for check
            bonusMarker = string.Empty;

		}else{
			Debug.Log("invalid roll given to RollDiceTo(roll) method");
		}
	}
	
	#region Capital Methods
	// from server only
	public IEnumerator RollDiceAndMoveMailTruck(int firstRoll, int secondRoll)
	{
		if (Globals.Instance.curPlayer.Stage.Substring(0,1) == "3") // if on 3rd stage
		{
			if (firstRoll > 0 && firstRoll < 7 && secondRoll > 0 && secondRoll < 7)
			{
				//roll the dice
				dice[0].FaceUp = (Dice.DiceSide)firstRoll;
				dice[1].FaceUp = (Dice.DiceSide)secondRoll;
                
				//wait
				yield return StartCoroutine(Wait(1.5f));
				
				//update message and log
				msgBnrHandler.DisplayMessage(Globals.Instance.curPlayer.Name+" Rolled: "+firstRoll+", "+secondRoll);
				LogAction(Globals.Instance.curPlayer.Name+" Rolled: "+firstRoll+", "+secondRoll);
				
				//move the truck
				if (Globals.Instance.curPlayer.Markers.Count == 1)
				{
					Globals.Instance.curPlayer.Markers[0].SetDriveTarget(firstRoll+secondRoll,true);
				} else {
					Debug.Log("Error. curPlayer.Markers.Count != 1 when RollDiceAndMoveMailTruck() was called");
				}
                
			} else {
				Debug.Log("invalid roll given to RollDiceTo(firstRoll,secondRoll) method");
			}
		}
	}
	#endregion Capital Methods
    #endregion Dice Roll Functions

    #region Marker Move Functions

    /// <summary>
    /// Opens the split window for the local current player, showing three columns when there are
    /// three or more markers and hiding the third when there are two.
    /// </summary>
    private void DisplaySplitWindow()
    {
	    if(Globals.Instance.myPlayer == null)
	    {
		    // myplayer is waiting for logic to check room for spectators and errors with the players list
		    return;
	    }
	    
        if (Globals.Instance.curPlayer.Color == Globals.Instance.myPlayer.Color)
        {
			splitRoll = true;
			// need to check which markers are visible and update split window
			if(Globals.Instance.curPlayer.Markers.Count>2)
			{
			SetSplitWindow(Globals.Instance.curPlayer.Markers[0].mType, 
					       Globals.Instance.curPlayer.Markers[1].mType, 
				  		   Globals.Instance.curPlayer.Markers[2].mType);
			}else if(Globals.Instance.curPlayer.Markers.Count==2)
			{
			SetSplitWindow(Globals.Instance.curPlayer.Markers[0].mType, 
					       Globals.Instance.curPlayer.Markers[1].mType, 
				  		   Marker.markerType.NOTSET);
			}
		}
	}

    /// <summary>
    /// Tells the player the chosen split landed on an occupied space and reopens the split window
    /// to choose again.
    /// </summary>
    public void DisplayInvalidMoveError()
    {
        alertWindow.SetActive(true);
		alertMsg.text = "You cannot land on a space occupied by another marker. Please choose again";
        SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.ALERT);
		DisplaySplitWindow();
    }
	void TellServerMarkerMoveAmounts(List<Marker> curPlayerMarkers,List<int> moveAmts)
	{
		GameServerController.Instance.TellServerMoveMarkerAmounts(curPlayerMarkers,moveAmts);	
	}
	
	// called client side from server
	public void MoveMarkersFromServerAmounts(List<Marker.markerType> markerTypes, List<int> moveAmnts)
	{
		for(int i = 0;i<markerTypes.Count; i++)
		{
			for(int j = 0;j<Globals.Instance.curPlayer.Markers.Count;j++)
			{
				if(Globals.Instance.curPlayer.Markers[j].mType == markerTypes[i])
				{
					Globals.Instance.curPlayer.Markers[j].SetJumpTarget(moveAmnts[i],true);
				}
			}
		}

        // Integer Random.Range excludes the upper bound, so the pick is 0 to Count-1; markerTypes
        // must not be empty.
        int luckyOne = UnityEngine.Random.Range(0, markerTypes.Count);
        bonusMarker = markerTypes[luckyOne].ToString().ToLower();

		Debug.Log("Chose "+bonusMarker+" as the marker who landed on the bonus");
        
		SoundHandler.Instance.PlayFootSteps();
	}
	
	// called when jump states end in each marker to see if they landed on spaces or need to split roll/play again
	public void SendMarkerLocations()
	{
		if(Globals.Instance.myPlayer.Color == Globals.Instance.curPlayer.Color)
		{
			// only if each marker is not jumping
			bool hasStillJumpingMarkers = false;
			for(int m=0; m<Globals.Instance.curPlayer.Markers.Count; m++)
			{
				if(Globals.Instance.curPlayer.Markers[m].Jumping)
				{
					hasStillJumpingMarkers = true;
				}
			}
			
			if(!hasStillJumpingMarkers)
			{
				List<int> moveAmts = new List<int>();

				//store their locations
				for(int i = 0;i<Globals.Instance.curPlayer.Markers.Count;i++)
				{
					string nodeName = Globals.Instance.curPlayer.Markers[i].JumpTarget.name;
					// Node names are "Node" plus a number, so the text after the first four
					// characters is the position; for example "Node12" gives 12. This list holds
					// node positions, not move amounts.
					int nodenum = int.Parse(nodeName.Substring(4));
					
					moveAmts.Add(nodenum);
				}
				
				// call to server with locations
				GameServerController.Instance.CheckSpotsLanded(Globals.Instance.curPlayer.Markers,moveAmts);
				curDieRoll = 0; // reset roll
			}
		}
	}
	// called from the server
	public void ForceMarkerToServerLoc(int i, string board, int pos)
	{
		Marker targetMarker = Globals.Instance.curPlayer.Markers[i];
		Player boardHolder = new Player();
		// Only "navy", "cyan", "red" and "silver" (lowercase) select a board.
		switch(board)
		{
			case "navy":
				boardHolder = Globals.Instance.players[0];
				break;
			case "cyan":
				boardHolder = Globals.Instance.players[1];
				break;
			case "red":
				boardHolder = Globals.Instance.players[2];
				break;
			case "silver":
				boardHolder = Globals.Instance.players[3];
				break;
		}
		Node targetNode = boardHolder.NodesParent.transform.FindChild("Node"+pos).GetComponent<Node>();

		// remove marker from previous node
		targetMarker.JumpTarget.markerAmt--;

		// place marker on new node
		targetMarker.transform.position = targetNode.transform.position;
		targetNode.markerAmt++;
		targetMarker.JumpTarget = targetNode;
	}
	
	// called from person who owns the marker
	public void SendMarkerBackToStart(int playerNum, Marker.markerType type)
	{
		if(playerNum > -1 && playerNum < 4)
			{
				for(int i = 0;i<Globals.Instance.players[playerNum].Markers.Count;i++)
				{
					//get marker if its of the passed in type
					Marker curMarker = Globals.Instance.players[playerNum].Markers[i];
					if(curMarker.mType == type)
					{
						// algo: set jumptarget amt -1. then send marker to the parent board position. then reset parent bool and increfment start amt
						// only remove markeramt if its greater than 0
                        if (curMarker.JumpTarget.markerAmt > 0)
                        {
                            curMarker.JumpTarget.markerAmt--;	
                        }
						// The markers parent sits on the start position, so the marker returns
						// there before any stacking offset.
						curMarker.transform.position = curMarker.transform.parent.position;
						curMarker.InitJump();
						// set boolean if its a mailtruck
						if(curMarker.mType == Marker.markerType.MAILTRUCK)
						{
							// A returned truck makes the next stage 3 turn ask for a tour mode
							// again.
							Globals.Instance.players[playerNum].AskTourMode = true;
						}
						// stack players based on the amt on start
						int playerMarkerAmtOnStart = Globals.Instance.players[playerNum].NodesParent.transform.FindChild("Node0").GetComponent<Node>().markerAmt;
						
						if(playerMarkerAmtOnStart>0)
						{
							Vector3 newPos = curMarker.transform.position;
							switch(Globals.Instance.players[playerNum].Color)
							{
								case Globals.turn.NAVY:
									// For example, with two markers already on start, the new one
									// moves 2 × 2 = 4 units along the board's axis.
									newPos.z-=STARTPOSOFFSET*playerMarkerAmtOnStart;
									break;
								case Globals.turn.CYAN:
									newPos.x-=STARTPOSOFFSET*playerMarkerAmtOnStart;
									break;
								case Globals.turn.RED:
									newPos.z+=STARTPOSOFFSET*playerMarkerAmtOnStart;
									break;
								case Globals.turn.SILVER:
									newPos.x+=STARTPOSOFFSET*playerMarkerAmtOnStart;
									break;
							}
							curMarker.transform.position = newPos;
						}

						// The start count goes up only after the offset is applied, so the next
						// returning marker stacks one step further out.
						Globals.Instance.players[playerNum].NodesParent.transform.FindChild("Node0").GetComponent<Node>().markerAmt++;
						SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.HITANOTHERPLAYER1);
					}
				}
			}else{
                Debug.Log("ERROR. SendMarkerBackToStart() was given a playernumber that is not 0, 1, 2 or 3");
			}
	}
	
	#endregion Functions Sent From Server

	#region Make/Clear Player Markers
	// called client side when player has control and on server
	public string GetNextPlayerToSpawn()
	{
		if(!Globals.Instance.myPlayer.TomStartedTour)
		{ // sandra/lisa
			if(Globals.Instance.myPlayer.Markers.Count==1)
			{
				return Marker.markerType.SANDRA.ToString().ToLower();
			}else if(Globals.Instance.myPlayer.Markers.Count==2)
			{
				return Marker.markerType.LISA.ToString().ToLower();
			}else{
                Debug.Log(Globals.Instance.curPlayer.Name+" already has 3 markers!");
			}
		}else{ // darren/sandra
			if(Globals.Instance.myPlayer.Markers.Count==1)
			{
				return Marker.markerType.DARREN.ToString().ToLower();
			}else if(Globals.Instance.myPlayer.Markers.Count==2)
			{
				return Marker.markerType.SANDRA.ToString().ToLower();
			}else{
                Debug.Log(Globals.Instance.myPlayer.Name+" already has 3 markers!");
			}
		}
		return string.Empty;
	}
	/// <summary>
	/// Spawns the next marker for curPlayer by the same order. After the Tom tour with two markers,
	/// it picks SANDRA if Markers[1] is DARREN and DARREN otherwise.
	/// </summary>
	public void SpawnExtraPlayer()
	{
		if(!Globals.Instance.curPlayer.TomStartedTour)
		{ // default to sandra then lisa
			if(Globals.Instance.curPlayer.Markers.Count==1)
			{
				CreateMarkerPrefab(Marker.markerType.SANDRA);
				LogAction(Globals.Instance.curPlayer.Name+ " now has Sandra!");
				ExtraPlayerAniHandler.Instance.ShowExtraPlayerAnimation(Marker.markerType.SANDRA);
			}else if(Globals.Instance.curPlayer.Markers.Count==2)
			{
				CreateMarkerPrefab(Marker.markerType.LISA);
				LogAction(Globals.Instance.curPlayer.Name+ " now has Lisa!");
				ExtraPlayerAniHandler.Instance.ShowExtraPlayerAnimation(Marker.markerType.LISA);
			}else{
                Debug.Log(Globals.Instance.curPlayer.Name+" already has 3 markers!");
			}
		}else{// default to darren then sandra
			if(Globals.Instance.curPlayer.Markers.Count==1)
			{
				CreateMarkerPrefab(Marker.markerType.DARREN);
				LogAction(Globals.Instance.curPlayer.Name+ " now has Darren!");
				ExtraPlayerAniHandler.Instance.ShowExtraPlayerAnimation(Marker.markerType.DARREN);
			}else if(Globals.Instance.curPlayer.Markers.Count==2)
			{
				if(Globals.Instance.curPlayer.Markers[1].mType == Marker.markerType.DARREN)
				{
					CreateMarkerPrefab(Marker.markerType.SANDRA);
					LogAction(Globals.Instance.curPlayer.Name+ " now has Sandra!");
					ExtraPlayerAniHandler.Instance.ShowExtraPlayerAnimation(Marker.markerType.SANDRA);
				}else{
					CreateMarkerPrefab(Marker.markerType.DARREN);
					LogAction(Globals.Instance.curPlayer.Name+ " now has Darren!");
					ExtraPlayerAniHandler.Instance.ShowExtraPlayerAnimation(Marker.markerType.DARREN);
				}
			}else{
                Debug.Log(Globals.Instance.curPlayer.Name+" already has 3 markers!");
			}
		}
	}

    /// <summary>
    /// Spawns the named marker, matched case-insensitively, for curPlayer while they have fewer
    /// than 3 markers; unknown names do nothing.
    /// </summary>
    public void SpawnExtraPlayer(string markerName)
	{
        if (Globals.Instance.curPlayer.Markers.Count < 3)
		{
			switch(markerName.ToLower())
			{
				case "sandra":
					CreateMarkerPrefab(Marker.markerType.SANDRA);
					ExtraPlayerAniHandler.Instance.ShowExtraPlayerAnimation(Marker.markerType.SANDRA);
					break;
				case "lisa":
					CreateMarkerPrefab(Marker.markerType.LISA);
					ExtraPlayerAniHandler.Instance.ShowExtraPlayerAnimation(Marker.markerType.LISA);
					break;
				case "darren":
					CreateMarkerPrefab(Marker.markerType.DARREN);
					ExtraPlayerAniHandler.Instance.ShowExtraPlayerAnimation(Marker.markerType.DARREN);
					break;
			}
		}else{
			Debug.Log(Globals.Instance.curPlayer.Name+" already has 3 markers!");
		}
	}
	/// <summary>
	/// Destroys all of curPlayer's markers and sets every node count on their board to 0, leaving
	/// no stale occupancy.
	/// </summary>
	public void ClearMarkers()
	{
		for(int i = 0; i < Globals.Instance.curPlayer.Markers.Count;i++)
		{
			Destroy(Globals.Instance.curPlayer.Markers[i].gameObject);
		}
		Globals.Instance.curPlayer.Markers.Clear();
		
		// reset nodes to be empty
		for(int i = 0;i<Globals.Instance.curPlayer.NodesParent.transform.childCount;i++)
		{
			Globals.Instance.curPlayer.NodesParent.transform.GetChild(i).GetComponent<Node>().markerAmt = 0;
		}
	}
	
	/// <summary>
	/// Same clearing as above, but for the player whose color name matches, without regard to case.
	/// </summary>
	public void ClearMarkers(string playerColor) // color overload used only for the mailtruck ending
	{
		for(int i=0;i<Globals.Instance.players.Length;i++)
		{
			if(playerColor.ToLower() == Globals.Instance.players[i].Color.ToString().ToLower())
			{
				Player curPlayer = Globals.Instance.players[i];
				for(int j = 0; j < curPlayer.Markers.Count;j++)
				{
					Destroy(curPlayer.Markers[j].gameObject);
				}
				curPlayer.Markers.Clear();
				// reset nodes
				for(int j = 0;j<curPlayer.NodesParent.transform.childCount;j++)
				{
					curPlayer.NodesParent.transform.GetChild(j).GetComponent<Node>().markerAmt = 0;
				}
			}
		}
	}
	#endregion Make/Clear Player Markers

	#region Make Mailbox/Sticker
	/// <summary>
	/// Places a mailbox on the numbered node of the named board and records it on that player;
	/// unknown colors do nothing.
	/// </summary>
	public void SpawnMailbox(string color,int node) // string must be the lowercase color of target node
	{
		// get target node from color and node num passed in
		switch(color.ToLower())
		{
			case "navy":
				Globals.Instance.players[0].NodesParent.transform.FindChild("Node"+node).GetComponent<Node>().PlaceMailbox(Globals.turn.NAVY);
				Globals.Instance.players[0].AddMailBox();
				break;
			case "cyan":
				Globals.Instance.players[1].NodesParent.transform.FindChild("Node"+node).GetComponent<Node>().PlaceMailbox(Globals.turn.CYAN);
				Globals.Instance.players[1].AddMailBox();
				break;
			case "red":	
				Globals.Instance.players[2].NodesParent.transform.FindChild("Node"+node).GetComponent<Node>().PlaceMailbox(Globals.turn.RED);
				Globals.Instance.players[2].AddMailBox();
				break;
			case "silver":
				Globals.Instance.players[3].NodesParent.transform.FindChild("Node"+node).GetComponent<Node>().PlaceMailbox(Globals.turn.SILVER);
				Globals.Instance.players[3].AddMailBox();
				break;
		}
	}

	/// <summary>
	/// Places the sticker on the named board's node, links it to curPlayer and announces it;
	/// stickerAmt and stickerRoll must already be set.
	/// </summary>
	public void PlaceSticker(string color, int node)
	{
		GameObject prefab = Instantiate(Resources.Load<GameObject>("Prefabs/Sticker"));
		string name = prefab.name;
		// Unity appends "(Clone)" (7 characters) to instantiated names, and this strips it.
		prefab.name = name.Substring(0,name.Length - 7);
		
		Transform targetNode = prefab.transform;
		
		switch(color.ToLower())
		{
			case "navy":
				targetNode = Globals.Instance.players[0].NodesParent.transform.FindChild("Node"+node);
				break;
			case "cyan":
				targetNode = Globals.Instance.players[1].NodesParent.transform.FindChild("Node"+node);
				break;
			case "red":	
				targetNode = Globals.Instance.players[2].NodesParent.transform.FindChild("Node"+node);
				break;
			case "silver":
				targetNode = Globals.Instance.players[3].NodesParent.transform.FindChild("Node"+node);
				break;
		}
		Globals.Instance.curPlayer.PlacedSticker = true;
		Globals.Instance.curPlayer.Sticker = prefab;
		// Integer division shows thousands, for example 2500 shows "2K".
		prefab.transform.FindChild("Amt").GetComponent<TextMesh>().text = (stickerAmt/1000)+"K";
		prefab.transform.parent = targetNode; // move to the location
		prefab.transform.position = targetNode.position;
		
		// hide the mailbox under the sticker
		if(targetNode.GetComponent<Node>().hasMailbox)
		{
			targetNode.FindChild("Mailbox").gameObject.SetActive(false);
		}

        //display the message
        msgBnrHandler.DisplayDiceRoll(Globals.Instance.curPlayer.Name + " needs a " + stickerRoll + " to land on the " + stickerAmt + " sticker!");
        LogAction(Globals.Instance.curPlayer.Name + " needs a " + stickerRoll + " to land on the " + stickerAmt + " sticker!");
	}
	
	// called to remove the sticker with text and mailbox + gives sticker points if they landed on it
	public void RemoveSticker(bool landed, int theStickerAmt)
	{			
		if(landed)
		{
			GivePoints(theStickerAmt,11,1);
		}else{
			LogAction(Globals.Instance.curPlayer.Name+" did not land on the sticker. Better luck next time!");
		}
		// set mailbox to active and destroy
		if(Globals.Instance.curPlayer.Sticker.transform.parent.GetComponent<Node>().hasMailbox)
		{
			Globals.Instance.curPlayer.Sticker.transform.parent.FindChild("Mailbox").gameObject.SetActive(true);
		}
		Destroy(Globals.Instance.curPlayer.Sticker);
		Globals.Instance.curPlayer.Sticker = null;
		Globals.Instance.curPlayer.PlacedSticker=false;
		
		// clear variables
		stickerAmt = 0;
		stickerRoll=0;
		msgBnrHandler.HideWindow();
	}
	#endregion Make Mailbox/sticker

	#region Money Functions
	// determines if a prefab will be spawned from the moneys or not
	public void GiveMoney(string playerColor, int moneyGained, int stationMoneyGained, moneyEvent specialEvent, int totalMoney, int totalStationMoney)
	{
		// Used only in the message text; the balance grows by the server's moneyGained.
		int MONEYATPASSSTART = 100;
		int EXTRAMONEYGAINED = 0;
		Player matchedPlayer = null;

		// match player by color
		for(int i = 0;i<Globals.Instance.players.Length;i++)
		{
			// Only the enum side is lowercased, so playerColor must already be lowercase.
			if(Globals.Instance.players[i].Color.ToString().ToLower() == playerColor)
			{
				matchedPlayer = Globals.Instance.players[i];
				break;
			}
		}

		if(matchedPlayer==null)
		{
			Debug.LogError("Failed to GiveMoney to player due to player being null");
			return;
		}

		switch(specialEvent)
		{
			case moneyEvent.DARRENPASSEDSTART:
				if(moneyGained > 0)
				{
                    msgBnrHandler.DisplayMessage(matchedPlayer.Name + "'s Darren just earned $" + MONEYATPASSSTART + " for passing start!");
					LogAction(matchedPlayer.Name + "'s Darren just earned $"+MONEYATPASSSTART+" for passing start!");
					matchedPlayer.Money += moneyGained;
                    
					// if extras, log that thay were added to player
					EXTRAMONEYGAINED = moneyGained - MONEYATPASSSTART;
					if(EXTRAMONEYGAINED > 0)
					{
                        msgBnrHandler.DisplayMessage(matchedPlayer.Name + " collected $" + EXTRAMONEYGAINED);
						LogAction(matchedPlayer.Name+ " collected $"+EXTRAMONEYGAINED);
					}
					SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.EARNMONEY);
				}else{
					Debug.Log("darren passed start but moneygained was <= 0");
				}
				break;
			case moneyEvent.DARRENLANDEDONSTART:
				if(moneyGained > 0 && stationMoneyGained > 0)
				{
                    msgBnrHandler.DisplayMessage(matchedPlayer.Name + "'s Darren just earned $" + MONEYATPASSSTART + " and sent $" + stationMoneyGained + " to their station!");
					LogAction(matchedPlayer.Name + "'s Darren just earned $"+MONEYATPASSSTART+" and sent $"+stationMoneyGained+ " to their station!");
					matchedPlayer.Money += moneyGained;
					matchedPlayer.StationMoney += stationMoneyGained;
					
					// spawn money
					SpawnMoney(stationMoneyGained,matchedPlayer.Color.ToString().ToLower());// station start pass is sent from server as 200
					
					// if extras, log that thay were added to player
					EXTRAMONEYGAINED = moneyGained - MONEYATPASSSTART;
					if(EXTRAMONEYGAINED > 0)
					{
                        msgBnrHandler.DisplayMessage(matchedPlayer.Name + " collected $" + EXTRAMONEYGAINED);
						LogAction(matchedPlayer.Name+" collected $"+EXTRAMONEYGAINED);
					}
					SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.EARNMONEY);
				}else{
					Debug.Log("darren landed on start but moneygained or stationmoneygained was <= 0");
				}
				break;
			case moneyEvent.TOMPASSEDSTART:
				if(moneyGained > 0)
				{
                    msgBnrHandler.DisplayMessage("Tom collected $" + moneyGained + " from " + matchedPlayer.Name + "'s station by passing start");
					LogAction("Tom collected $"+moneyGained+" from "+matchedPlayer.Name+"'s station by passing start");
					matchedPlayer.Money += moneyGained;
					// Tom empties the station, so its bills are cleared and the stack counter
					// restarts at 0.
					matchedPlayer.StationMoney = 0;
                    
					//remove old money

					ClearMoneyGOs(matchedPlayer.Color.ToString().ToLower());
					SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.EARNMONEY);
				}else{
					Debug.Log("Tom passed start but moneygained was <= 0");
				}
				break;
			case moneyEvent.TOMLANDEDONSTART:
				if(moneyGained > 0)
				{
					 // For example, moneyGained 350 reports $250 from the station and the $100
					 // start bonus.
					 EXTRAMONEYGAINED = moneyGained - MONEYATPASSSTART;
                    msgBnrHandler.DisplayMessage("Tom collected $" + EXTRAMONEYGAINED + " from " + matchedPlayer.Name + "'s station and got a bonus $" + MONEYATPASSSTART + " for landing on start!");
					LogAction("Tom collected $"+EXTRAMONEYGAINED+" from "+matchedPlayer.Name+"'s station and got a bonus $"+MONEYATPASSSTART+" for landing on start!");
					matchedPlayer.Money += moneyGained;
					matchedPlayer.StationMoney = 0;
                    
					//remove old money

					ClearMoneyGOs(matchedPlayer.Color.ToString().ToLower());
					SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.EARNMONEY);
				}else{
					Debug.Log("tom landed on start but moneygained was <= 0");
				}
				break;
			case moneyEvent.WINJACKPOT:
				if(moneyGained == 0)
				{
					msgBnrHandler.DisplayMessage(matchedPlayer.Name+ " just landed on the jackpot, but it was empty!");
					LogAction(matchedPlayer.Name + " landed on the jackpot, but it was empty!");
				}else{// animate jackpot then reset
					matchedPlayer.Money += moneyGained;
                    msgBnrHandler.DisplayMessage(matchedPlayer.Name + " just won $" + moneyGained + " in the jackpot!!!");
					LogAction(matchedPlayer.Name+" won $"+moneyGained+" in the jackpot!");
                    SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.YOUWINPOT);
					JackpotAniHandler.Instance.ShowJackpotAnimation(moneyGained);
				}
                // The jackpot resets to 0 and its bills are cleared whether or not it held money.
                jackpot = 0;
				jackpotMoneyText.text = "$" + jackpot;
				ClearMoneyGOs("jackpot");
				break;
			case moneyEvent.NORMAL:
				if(moneyGained > 0)
				{
					matchedPlayer.Money += moneyGained;
                    msgBnrHandler.DisplayMessage( matchedPlayer.Name + " collected $" + moneyGained);
					LogAction(matchedPlayer.Name + " collected $" + moneyGained);
                    SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.EARNMONEY);
				}
				
				if(stationMoneyGained > 0)
				{
					matchedPlayer.StationMoney += stationMoneyGained;
					LogAction(matchedPlayer.Name+ " stored $"+stationMoneyGained+" in their station");
					SpawnMoney(stationMoneyGained,matchedPlayer.Color.ToString().ToLower());
				}
				break;
		}
		// in some cases moneyGained amt wont line up with totalmoney amt. this is checked on server so enforcs amts server side
		if(matchedPlayer.Money!=totalMoney)
		{
			matchedPlayer.Money = totalMoney;
		}
		if(matchedPlayer.StationMoney != totalStationMoney)
		{
			matchedPlayer.StationMoney = totalStationMoney;
		}
	}
	
	/// <summary>
	/// Adds points to curPlayer and builds the message for the reason code; an unknown reason still
	/// displays and logs an empty message.
	/// </summary>
	public void GivePoints(int amount, int reason, int multiplier)
	{
        Globals.Instance.curPlayer.Points += amount;
        string textToSend= string.Empty;

        switch (reason)
        { // used for base display message case
            case 0:
                textToSend = Globals.Instance.curPlayer.Name+ " earned " + amount+" points for completing stage 1 first!!!";
                break;
            case 1:
                textToSend = Globals.Instance.curPlayer.Name + " earned " + amount + " points for winning the jackpot!!!";
                break;
            case 2:
                textToSend = Globals.Instance.curPlayer.Name + " earned " + amount + " points for completing stage 2 first!!!";
                break;
            case 3:
                textToSend = Globals.Instance.curPlayer.Name + " earned " + amount + " points for completing the grand tour!!!";
                break;
            case 4:
                textToSend = Globals.Instance.curPlayer.Name + " earned " + amount + " points for hitting another marker with the mailtruck!!!";
                break;
            case 5:
                textToSend = Globals.Instance.curPlayer.Name + " earned " + amount + " points for getting max markers on the board first!!!";
                break;
            case 6:
                textToSend = Globals.Instance.curPlayer.Name + " earned " + amount + " points for landing all 3 markers on a mailbox!!!";
                break;
            case 7:
                textToSend = Globals.Instance.curPlayer.Name + " earned " + amount + " points for winning after completing stage 1 last!!!";
                break;
            case 8:
                textToSend = Globals.Instance.curPlayer.Name + " earned " + amount + " points for winning after completing stage 2 last!!!";
                break;
            case 9:
                textToSend = Globals.Instance.curPlayer.Name + " earned " + amount + " points for winning!!!";
                break;
            case 10:
                textToSend = Globals.Instance.curPlayer.Name + " earned " + amount + " points for natural rolling on Extra Player with max markers!!!";
                break;
            case 11:
                textToSend = Globals.Instance.curPlayer.Name + " just landed on the sticker and earned  " + amount + " points!!!";
                break;
            case 12:
                textToSend = Globals.Instance.curPlayer.Name + "'s " + bonusMarker + " just landed on the hidden points bonus and earned " + amount + " points!!!";
                PresentHandler.Instance.ShowPointAnimation(amount);
                bonusMarker = string.Empty;
                SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.CELEBRATION);
                break;
            // Reason 13 also resets the station points to 0; multiplier only matters here, where a
            // value above 1 marks an exact landing on start.
            case 13:
                if (multiplier > 1)
                {
                    textToSend = Globals.Instance.curPlayer.Name + " just landed on start with an exact roll and earned " + amount + " points from a x" + multiplier + " multiplier!!";
                }else{
                    textToSend = Globals.Instance.curPlayer.Name + " just passed start and collected " + amount + " points from the station.";
                }
                Globals.Instance.curPlayer.StationPoints = 0;
                break;
            default:
                break;
        }
        msgBnrHandler.DisplayMessage(textToSend);
        LogAction(textToSend);

	}
	
	/// <summary>
	/// The station-points total is replaced by the server's value, not added to.
	/// </summary>
	public void GiveStationPoints(int pointsGainedThisTurn, int markersLanded, int newTotalStationPoints)
	{
		string textToSend = string.Empty;

        if (markersLanded > 1)
        {
            textToSend = Globals.Instance.curPlayer.Name + " landed " + markersLanded + " markers on mailboxes and earned " + pointsGainedThisTurn + " station points!";
        }else{
            textToSend = Globals.Instance.curPlayer.Name + " landed a marker on a mailbox and earned " + pointsGainedThisTurn + " station points!";
        }
        Globals.Instance.curPlayer.StationPoints = newTotalStationPoints;
        msgBnrHandler.DisplayMessage(textToSend);
        LogAction(textToSend);
	}
	
	public void ClearStationPoints()
	{
		Globals.Instance.curPlayer.StationPoints = 0;
	}

	/// <summary>
	/// Logs a milestone whenever the jackpot crosses a multiple of 250; for example, going from 480
	/// to 520 moves from 1 to 2 and logs "$500 or higher". Only the increase becomes bills.
	/// </summary>
	public void SetJackpot(int amount)
	{
		float oldjp = Mathf.Floor(jackpot/250f);
		float newjp = Mathf.Floor(amount/250f);
		
		if(newjp>oldjp)
		{
			LogAction("Jackpot is now $"+(newjp*250f)+" or higher!");
		}
		int difference = amount - jackpot;
		jackpot = amount;
		jackpotMoneyText.text = "$" + jackpot.ToString();
		SpawnMoney(difference,"jackpot"); // only updates with new amount
		
	}

	/// <summary>
	/// Breaks an amount into 500, 100, 40 and 20 bills, largest first, and stacks them under the
	/// named spawn point. For example, 760 gives one 500, two 100s, one 40 and one 20.
	/// </summary>
	public void SpawnMoney(int money, string parentName)
	{
		int b20s = 0;
		int b40s = 0;
		int b100s = 0;
		int b500s = 0;

		bool have20 = false;
		bool have40 = false;
		int billAmt = 0;
		
		// get amt of each bill
		b500s = money / 500;
		money = money-(b500s*500);
        
		b100s = money / 100;
		money = money-(b100s*100);
		
		b40s = money / 40;
		money = money-(b40s*40);
		
		b20s = money / 20;
		// Any remainder below 20 is not shown as a bill.
		money = money-(b20s*20);
		
		if(b20s > 0)
		{
			billAmt++;
			have20 = true;
		}
		if(b40s > 0)
		{
			billAmt++;
			have40 = true;
		}
		if(b100s > 0)
		{
			billAmt++;
		}
		if(b500s > 0)
		{
			billAmt++;
		}
		
		// The spawn point is the child of "Money Spawn Points" with this name: a lowercase color
		// or "jackpot".
		GameObject parent = GameObject.Find("Money Spawn Points").transform.FindChild(parentName).gameObject;
		
		//spawn bills on top of each other sorted by value
		Spawn20s(b20s,billAmt,parent);
		Spawn40s(b40s,billAmt,parent,have20);
		Spawn100s(b100s,billAmt,parent,have20,have40);
		Spawn500s(b500s,billAmt,parent);

	}
	
	/// <summary>
	/// Destroys every bill under the spawn point and resets its stack counter to 0.
	/// </summary>
	private void ClearMoneyGOs(string parentName)
	{
		// destroy money windows, set curbill var to 0
		GameObject parent = GameObject.Find("Money Spawn Points").transform.FindChild(parentName).gameObject;
		// Unity's Destroy takes effect at the end of the frame, so childCount stays the same
		// throughout this loop.
		for(int i = 0;i<parent.transform.childCount;i++)
		{
			Destroy(parent.transform.GetChild(i).transform.gameObject);
		}
		switch(parent.name)
		{ 
			case "jackpot":
				curJackpotBillAmt = 0;
				break;
			case "navy":
				curNavyBillAmt = 0;
				break;
			case "cyan":
				curCyanBillAmt = 0;
				break;
			case "red":
				curRedBillAmt = 0;
				break;
			case "silver":
				curSilverBillAmt = 0;
				break;
		}
	}
	
	/// <summary>
	/// Stacks amt 20 bills above the current height of the parent's stack and stores the new
	/// height; parents outside the five known names start at 0 and are not saved.
	/// </summary>
	private void Spawn20s(int amt,int billAmt,GameObject parent)
	{
		Vector3 boundsExtents = new Vector3();
		int billStack = 0;
		switch(parent.gameObject.name)
		{ 
			case "jackpot":
				billStack = curJackpotBillAmt;
				break;
			case "navy":
				billStack = curNavyBillAmt;
				break;
			case "cyan":
				billStack = curCyanBillAmt;
				break;
			case "red":
				billStack = curRedBillAmt;
				break;
			case "silver":
				billStack = curSilverBillAmt;
				break;
		}
		// for each money, instantiate and stack it above the previous
		for(int i = 0; i<amt; i++)
		{
			GameObject newMoney = Instantiate(Resources.Load<GameObject>("Prefabs/Money20"));
			SpriteRenderer srend = newMoney.GetComponent<SpriteRenderer>();
			newMoney.transform.parent = parent.transform;
			newMoney.transform.position = parent.transform.position;
			
			// get extents from first spr bounds
			if(i==0)
			{
				boundsExtents = srend.bounds.extents;
			}
			
			// move bill and set rotation and parent
			Vector3 moneyPos = newMoney.transform.position;
			// Each bill rises 1.05 × the first bill's y half-extent per slot; for example, a
			// half-extent of 0.5 gives 0.525 per bill.
			moneyPos.y += boundsExtents.y*1.05f*billStack;
			newMoney.transform.position = moneyPos;
			newMoney.transform.rotation = new Quaternion(0,0,0,0);
			billStack++;
		}
		
		// set the window amt
		switch(parent.gameObject.name)
		{ 
			case "jackpot":
				curJackpotBillAmt = billStack;
				break;
			case "navy":
				curNavyBillAmt = billStack;
				break;
			case "cyan":
				curCyanBillAmt = billStack;
				break;
			case "red":
				curRedBillAmt = billStack;
				break;
			case "silver":
				curSilverBillAmt = billStack;
				break;
		}
	}
	
	/// <summary>
	/// Same stacking as Spawn20s, using the 40 bill prefab.
	/// </summary>
	private void Spawn40s(int amt,int billAmt,GameObject parent,bool is20s)
	{
		Vector3 boundsExtents = new Vector3();
		int billStack = 0;
		switch(parent.gameObject.name)
		{ 
			case "jackpot":
				billStack = curJackpotBillAmt;
				break;
			case "navy":
				billStack = curNavyBillAmt;
				break;
			case "cyan":
				billStack = curCyanBillAmt;
				break;
			case "red":
				billStack = curRedBillAmt;
				break;
			case "silver":
				billStack = curSilverBillAmt;
				break;
		}
		// for each money, instantiate and stack it above the previous
		for(int i = 0; i<amt; i++)
		{
			GameObject newMoney = Instantiate(Resources.Load<GameObject>("Prefabs/Money40"));
			SpriteRenderer srend = newMoney.GetComponent<SpriteRenderer>();
			newMoney.transform.parent = parent.transform;
			newMoney.transform.position = parent.transform.position;
			
			// get extents from first spr bounds
			if(i==0)
			{
				boundsExtents = srend.bounds.extents;
			}
			
			// move bill and set rotation and parent
			Vector3 moneyPos = newMoney.transform.position;
			moneyPos.y += boundsExtents.y*1.05f*billStack;
			newMoney.transform.position = moneyPos;
			newMoney.transform.rotation = new Quaternion(0,0,0,0);
			billStack++;
		}
		
		// set the window amt
		switch(parent.gameObject.name)
		{ 
			case "jackpot":
				curJackpotBillAmt = billStack;
				break;
			case "navy":
				curNavyBillAmt = billStack;
				break;
			case "cyan":
				curCyanBillAmt = billStack;
				break;
			case "red":
				curRedBillAmt = billStack;
				break;
			case "silver":
				curSilverBillAmt = billStack;
				break;
		}
	}
	
	/// <summary>
	/// Same stacking as Spawn20s, using the 100 bill prefab.
	/// </summary>
	private void Spawn100s(int amt, int billAmt,GameObject parent, bool is20s, bool is40s)
	{
		Vector3 boundsExtents = new Vector3();
		int billStack = 0;
		switch(parent.gameObject.name)
		{ 
			case "jackpot":
				billStack = curJackpotBillAmt;
				break;
			case "navy":
				billStack = curNavyBillAmt;
				break;
			case "cyan":
				billStack = curCyanBillAmt;
				break;
			case "red":
				billStack = curRedBillAmt;
				break;
			case "silver":
				billStack = curSilverBillAmt;
				break;
		}
		// for each money, instantiate and stack it above the previous
		for(int i = 0; i<amt; i++)
		{
			GameObject newMoney = Instantiate(Resources.Load<GameObject>("Prefabs/Money100"));
			SpriteRenderer srend = newMoney.GetComponent<SpriteRenderer>();
			newMoney.transform.parent = parent.transform;
			newMoney.transform.position = parent.transform.position;
			
			// get extents from first spr bounds
			if(i==0)
			{
				boundsExtents = srend.bounds.extents;
			}
			
			// move bill and set rotation and parent
			Vector3 moneyPos = newMoney.transform.position;
			moneyPos.y += boundsExtents.y*1.05f*billStack;
			newMoney.transform.position = moneyPos;
			newMoney.transform.rotation = new Quaternion(0,0,0,0);
			billStack++;
		}
		
		// set the window amt
		switch(parent.gameObject.name)
		{ 
			case "jackpot":
				curJackpotBillAmt = billStack;
				break;
			case "navy":
				curNavyBillAmt = billStack;
				break;
			case "cyan":
				curCyanBillAmt = billStack;
				break;
			case "red":
				curRedBillAmt = billStack;
				break;
			case "silver":
				curSilverBillAmt = billStack;
				break;
		}
	}
	
	/// <summary>
	/// Same stacking as Spawn20s, using the 500 bill prefab.
	/// </summary>
	private void Spawn500s(int amt, int billAmt, GameObject parent)
	{
		Vector3 boundsExtents = new Vector3();
		int billStack = 0;
		switch(parent.gameObject.name)
		{ 
			case "jackpot":
				billStack = curJackpotBillAmt;
				break;
			case "navy":
				billStack = curNavyBillAmt;
				break;
			case "cyan":
				billStack = curCyanBillAmt;
				break;
			case "red":
				billStack = curRedBillAmt;
				break;
			case "silver":
				billStack = curSilverBillAmt;
				break;
		}
		// for each money, instantiate and stack it above the previous
		for(int i = 0; i<amt; i++)
		{
			GameObject newMoney = Instantiate(Resources.Load<GameObject>("Prefabs/Money500"));
			SpriteRenderer srend = newMoney.GetComponent<SpriteRenderer>();
			newMoney.transform.parent = parent.transform;
			newMoney.transform.position = parent.transform.position;
			
			// get extents from first spr bounds
			if(i==0)
			{
				boundsExtents = srend.bounds.extents;
			}
			
			// move bill and set rotation and parent
			Vector3 moneyPos = newMoney.transform.position;
			moneyPos.y += boundsExtents.y*1.05f*billStack;
			newMoney.transform.position = moneyPos;
			newMoney.transform.rotation = new Quaternion(0,0,0,0);
			billStack++;
		}
		
		// set the window amt
		switch(parent.gameObject.name)
		{ 
			case "jackpot":
				curJackpotBillAmt = billStack;
				break;
			case "navy":
				curNavyBillAmt = billStack;
				break;
			case "cyan":
				curCyanBillAmt = billStack;
				break;
			case "red":
				curRedBillAmt = billStack;
				break;
			case "silver":
				curSilverBillAmt = billStack;
				break;
		}
	}
	#endregion Money Functions

	#region Marker/ChangeTurn Functions
	// client side from server
	public void ChangeTurn(string colorOfNextTurn,int boardLoc)
	{
		Debug.Log("*****Change Turn: colorOfNextTurn: "+colorOfNextTurn+" boardLoc: "+boardLoc);
		switch(colorOfNextTurn.ToLower())
		{
				case "navy":
					Globals.Instance.curPlayerNum=0;
					break;
				case "cyan":
					Globals.Instance.curPlayerNum=1;
					break;
				case "red":
					Globals.Instance.curPlayerNum=2;
					break;
				case "silver":
					Globals.Instance.curPlayerNum=3;
					break;
		}
		Globals.Instance.curPlayer = Globals.Instance.players[Globals.Instance.curPlayerNum];
		LogAction("It's now "+Globals.Instance.curPlayer.Name+"'s turn");
		curPlayerText.text = Globals.Instance.curPlayer.Name + "'s";
		viewScript.RotateView(boardLoc);

		// A stage 3 player rolls two dice for the truck; every other stage uses one die.
		if(Globals.Instance.curPlayer.Stage.Substring(0,1)!="3")
		{
			MoveDiceToNextPlayer(boardLoc);
		}else{
			MoveDiceToNextPlayer(boardLoc,false);
		}
    }

    /// <summary>
    /// Spawns a marker of the given type for curPlayer on start, stacked by the count already on
    /// Node0, then raises that count and resets the marker's jump state.
    /// </summary>
    private void CreateMarkerPrefab(Marker.markerType mType)
    {
        GameObject prefab = gameObject; // will be set to prefab

        switch (mType)
        {
            case Marker.markerType.DARREN:
                prefab = Instantiate(Resources.Load<GameObject>("Prefabs/Darren Marker"));
                break;
            case Marker.markerType.LISA:
                prefab = Instantiate(Resources.Load<GameObject>("Prefabs/Lisa Marker"));
                break;
            case Marker.markerType.SANDRA:
                prefab = Instantiate(Resources.Load<GameObject>("Prefabs/Sandra Marker"));
                break;
            case Marker.markerType.TOM:
                prefab = Instantiate(Resources.Load<GameObject>("Prefabs/Tom Marker"));
                break;
            case Marker.markerType.EARL:
                prefab = Instantiate(Resources.Load<GameObject>("Prefabs/Earl Marker"));
                break;
            default:
                Debug.Log("ERROR: reached default case in marker prefab creation!");
                break;
        }
        // remove the clone from prefab name
        string name = prefab.name;
        prefab.name = name.Substring(0, name.Length - 7);
		
		// New markers follow the current name-tag setting; ToggleNameTags changes markers that
		// already exist.
		if(!Globals.Instance.showNames)
		{
			prefab.transform.FindChild("Name Canvas").FindChild("Bg").gameObject.SetActive(false);
		}
		
        //add marker to client
        prefab.transform.parent = Globals.Instance.curPlayer.MarkersParent.transform; //add marker to player markers
        Globals.Instance.curPlayer.Markers.Add(prefab.GetComponent<Marker>());
        prefab.transform.position = prefab.transform.parent.position;

        // stack on the start node
        int playerMarkerAmtOnStart = Globals.Instance.curPlayer.NodesParent.transform.FindChild("Node0").GetComponent<Node>().markerAmt;

        if (playerMarkerAmtOnStart > 0)
        {
            Vector3 newPos = prefab.transform.position;
            switch (Globals.Instance.curPlayer.Color)
            {
                case Globals.turn.NAVY:
                    newPos.z -= STARTPOSOFFSET * playerMarkerAmtOnStart;
                    break;
                case Globals.turn.CYAN:
                    newPos.x -= STARTPOSOFFSET * playerMarkerAmtOnStart;
                    break;
                case Globals.turn.RED:
                    newPos.z += STARTPOSOFFSET * playerMarkerAmtOnStart;
                    break;
                case Globals.turn.SILVER:
                    newPos.x += STARTPOSOFFSET * playerMarkerAmtOnStart;
                    break;
            }
            prefab.transform.position = newPos;
        }
        Globals.Instance.curPlayer.NodesParent.transform.FindChild("Node0").GetComponent<Node>().markerAmt++;
        prefab.GetComponent<Marker>().InitJump();
    }

    /// <summary>
    /// Spawns curPlayer's truck on node mailtruckSpawnPos with their name and color sprites, 0.28
    /// above the node, and turns it to face along the board.
    /// </summary>
    private void CreateMailTruckPrefab(int mailtruckSpawnPos)
    {
        // instantiate marker
        GameObject prefab = Instantiate(Resources.Load<GameObject>("Prefabs/MailTruck Marker"));
		
        // remove the clone from prefab name
        string name = prefab.name;
        prefab.name = name.Substring(0, name.Length - 7);

        // set name       
        prefab.transform.FindChild("Name Canvas").FindChild("Bg").FindChild("Name").gameObject.GetComponent<Text>().text = Globals.Instance.curPlayer.Name;

        // set color
        SpriteRenderer[] srends = prefab.transform.FindChild("Sprites").GetComponentsInChildren<SpriteRenderer>();
        switch(Globals.Instance.curPlayer.Color)
        {
            case Globals.turn.NAVY:
			for(int i=0;i<srends.Length;i++)
			{
                    srends[i].sprite = Resources.Load<Sprite>("Art/MailTruckNavy");
			}
                break;
            case Globals.turn.CYAN:
			for(int i=0;i<srends.Length;i++)
			{
                    srends[i].sprite = Resources.Load<Sprite>("Art/MailTruckCyan");
			}
                break;
            case Globals.turn.RED:
			for(int i=0;i<srends.Length;i++)
			{
                    srends[i].sprite = Resources.Load<Sprite>("Art/MailTruckRed");
			}
                break;
            case Globals.turn.SILVER:
			for(int i=0;i<srends.Length;i++)
			{
                    srends[i].sprite = Resources.Load<Sprite>("Art/MailTruckSilver");
			}
                break;
        }
		if(!Globals.Instance.showNames)
		{
			prefab.transform.FindChild("Name Canvas").FindChild("Bg").gameObject.SetActive(false);
		}
		
        //add marker to client
        prefab.transform.parent = Globals.Instance.curPlayer.MarkersParent.transform; //add marker to player markers
        Globals.Instance.curPlayer.Markers.Add(prefab.GetComponent<Marker>());
		
        GameObject targetNodeGO = Globals.Instance.curPlayer.NodesParent.transform.FindChild("Node" + mailtruckSpawnPos).gameObject;
        prefab.transform.position = new Vector3(targetNodeGO.transform.position.x, targetNodeGO.transform.position.y + 0.28f, targetNodeGO.transform.position.z);
        prefab.GetComponent<Marker>().InitJump(mailtruckSpawnPos);

        // need to rotate truck according to board
        float yRot = ((int)Globals.Instance.curPlayer.Color + 1) * 90;

        if (mailtruckSpawnPos > 5 && mailtruckSpawnPos < 11)
        {
            yRot = yRot + 90;
        }
        if (yRot >= 360)
        {
            yRot = yRot - 360;
        }
        prefab.transform.rotation = Quaternion.Euler(new Vector3(prefab.transform.rotation.eulerAngles.x , yRot , 0));
    }

	/// <summary>
	/// Spawns a marker of any type on a given node of the player with that color, raising that
	/// node's count. The same rotation rule as the truck applies to every type.
	/// </summary>
	public void SpawnMarkerAtPos(string playerColor, Marker.markerType type, int markerPos)
    {
        // find target node
		Player targetPlayer = new Player();
        for (int i = 0; i < Globals.Instance.players.Length; i++)
        {
            if (playerColor.ToLower() == Globals.Instance.players[i].Color.ToString().ToLower())
            {
                targetPlayer = Globals.Instance.players[i];
                Debug.Log("Spawning marker: " + type+ " For player: " + playerColor);
                break;
            }
        }

        GameObject prefab = null;
        switch (type)
        {
            case Marker.markerType.DARREN:
                prefab = Instantiate(Resources.Load<GameObject>("Prefabs/Darren Marker"));
                break;
            case Marker.markerType.EARL:
                prefab = Instantiate(Resources.Load<GameObject>("Prefabs/Earl Marker"));
                break;
            case Marker.markerType.LISA:
                prefab = Instantiate(Resources.Load<GameObject>("Prefabs/Lisa Marker"));
                break;
            case Marker.markerType.MAILTRUCK:
                prefab = Instantiate(Resources.Load<GameObject>("Prefabs/MailTruck Marker"));
                break;
            case Marker.markerType.SANDRA:
                prefab = Instantiate(Resources.Load<GameObject>("Prefabs/Sandra Marker"));
                break;
            case Marker.markerType.TOM:
                prefab = Instantiate(Resources.Load<GameObject>("Prefabs/Tom Marker"));
                break;
        }
        // remove the clone from prefab name
        string name = prefab.name;
        prefab.name = name.Substring(0, name.Length - 7);
		
		if(!Globals.Instance.showNames)
		{
			prefab.transform.FindChild("Name Canvas").FindChild("Bg").gameObject.SetActive(false);
		}
		
		Debug.Log("Markers Parent: "+targetPlayer.MarkersParent);
		
        //add marker to client
        prefab.transform.parent = targetPlayer.MarkersParent.transform; //add marker to player markers
        targetPlayer.Markers.Add(prefab.GetComponent<Marker>());
		Debug.Log("Nodes Parent: "+targetPlayer.NodesParent);
        GameObject targetNodeGO = targetPlayer.NodesParent.transform.FindChild("Node" + markerPos).gameObject;
        prefab.transform.position = new Vector3(targetNodeGO.transform.position.x, targetNodeGO.transform.position.y + 0.28f, targetNodeGO.transform.position.z);
        Debug.Log("New Marker Pos: "+prefab.transform.position);
		
		targetPlayer.NodesParent.transform.FindChild("Node" + markerPos).GetComponent<Node>().markerAmt++;
        prefab.GetComponent<Marker>().InitJump(markerPos);

        // need to rotate truck according to board
        float yRot = ((int)targetPlayer.Color + 1) * 90;

        if (markerPos > 5 && markerPos < 11)
        {
            yRot = yRot + 90;
        }
        if (yRot >= 360)
        {
            yRot = yRot - 360;
        }
        prefab.transform.rotation = Quaternion.Euler(new Vector3(prefab.transform.rotation.eulerAngles.x, yRot, 0));

    }
	#endregion Marker/ChangeTurn Functions
	
	#region Msg Window Button Methods
	
	/// <summary>
	/// Sends the server request for the prompt that is open, then closes it; pType keeps its value
	/// until the next prompt sets it.
	/// </summary>
	public void ClickPromptYes()
	{
		switch(pType)
		{
			case PromptType.BUYEXTRAMARKER:
				GameServerController.Instance.BuyExtraPlayer(GetNextPlayerToSpawn());
				break;
			case PromptType.BUYMAILSTATION:
				GameServerController.Instance.BuyMailStation();
				break;
			case PromptType.STARTTOMTOUR:
				GameServerController.Instance.StartTomTour();
				break;
			case PromptType.BUYEARL:
				GameServerController.Instance.BuyEarl();
				break;
			case PromptType.BUYMAILTRUCK:
				GameServerController.Instance.BuyMailTruck();
				break;
			case PromptType.CHOOSETOURMODE:
				GameServerController.Instance.ChooseTourMode(true);
				break;
			case PromptType.NOTSET:
				Debug.Log("ERROR. prompt type not set but player clicked yes on prompt");
				break;
		}
		promptWindow.SetActive(false);
	}

	/// <summary>
	/// Turning down a tour-mode prompt asks the server for a normal tour; turning down any other
	/// prompt goes straight to the dice.
	/// </summary>
	public void ClickPromptNo()
	{
		if(pType == PromptType.CHOOSETOURMODE)
		{
			GameServerController.Instance.ChooseTourMode(false);
		}else{
			DisplayDiceWindow();
		}
		promptWindow.SetActive(false);
	}

	public void ClickAlertOk()
	{
		alertWindow.SetActive(false);
	}
	
	/// <summary>
	/// Opens a report message through Globals.SendEmail, with the local name and the current time
	/// in the subject.
	/// </summary>
	public void ClickReportBtn()
	{
		Globals.Instance.SendEmail("support@gamestudio.example","Bug/Issue Report by "+Globals.Instance.myName+" at "+DateTime.Now,string.Empty);
	}
	
	public void ClickSplitReportBtn()
	{
		Globals.Instance.SendEmail("support@gamestudio.example","Split Window Issue Report by "+Globals.Instance.myName+" at "+DateTime.Now,string.Empty);
	}

    public void CloseSplitReportWindow()
    {
        splitReportWindow.SetActive(false);
    }
	#endregion Msg Window Button Methods

	#region Split Window Button Methods
	
	/// <summary>
	/// Fills the split window: a label and box color per marker type, with the third column hidden
	/// for NOTSET.
	/// </summary>
	public void SetSplitWindow(Marker.markerType name1, Marker.markerType name2, Marker.markerType name3)
	{
		splitWindow.SetActive(true);

		// set name text from the marker type
		splitName1.text = GetMarkerName(name1);
		splitName2.text = GetMarkerName(name2);
		splitName3.text = GetMarkerName(name3);
		
		// set color based on type
		moveAmt1.color = GetMarkerColor(name1);
		moveAmt2.color = GetMarkerColor(name2);
		moveAmt3.color = GetMarkerColor(name3);

		// if notset hide the move area
		if(name3 == Marker.markerType.NOTSET)
		{
			splitName3.gameObject.SetActive(false);
			moveAmt3.transform.parent.gameObject.SetActive(false);
		}else{
			splitName3.gameObject.SetActive(true);
			moveAmt3.transform.parent.gameObject.SetActive(true);
		}

        //Show the split report window the first time only

		if(PlayerPrefs.HasKey(Globals.Instance.myName+"showSplitReportWin"))
		{
	        if (PlayerPrefs.GetInt(Globals.Instance.myName+"showSplitReportWin") > 0)
	        {
	            splitReportWindow.SetActive(true);
	        }else{
	            splitReportWindow.SetActive(false);
	        }
		}else{
			splitReportWindow.SetActive(true);
			PlayerPrefs.SetInt(Globals.Instance.myName+"showSplitReportWin",0);
		}
	}
	/// <summary>
	/// Types without a case, such as MAILTRUCK or NOTSET, give an empty label.
	/// </summary>
	public string GetMarkerName(Marker.markerType marker)
	{
		switch (marker)
		{
			case Marker.markerType.DARREN:
				return "Darren";
			case Marker.markerType.SANDRA:
				return "Sandra";
			case Marker.markerType.LISA:
				return "Lisa";
			case Marker.markerType.TOM:
				return "Tom";
			case Marker.markerType.EARL:
				return "Earl";
		}
		return string.Empty;
	}
	/// <summary>
	/// Each marker type has its own move-box color; other types get white.
	/// </summary>
	public Color GetMarkerColor(Marker.markerType marker)
	{
		switch (marker)
		{
			case Marker.markerType.DARREN:
				return new Color(0.4745098f,0.6784314f,0.13333334f); 
			case Marker.markerType.SANDRA:
				return new Color(1,0,0.80784315f); 
			case Marker.markerType.LISA:
				return new Color(0,1,0.91764706f); 
			case Marker.markerType.TOM:
				return new Color(1,0,0); 
			case Marker.markerType.EARL:
				return new Color(0.94509804f,1,0); 
		}
		return Color.white;
	}

	public void ClickMoveBox1()
	{
		UpdateMoveBoxText(moveAmt1);
	}
	public void ClickMoveBox2()
	{
		UpdateMoveBoxText(moveAmt2);
	}
	public void ClickMoveBox3()
	{
		UpdateMoveBoxText(moveAmt3);
	}
	
	// increments the clicked move box, limited by the die roll
	private void UpdateMoveBoxText(Text MoveBox)
	{
		int newMoveAmt = int.Parse(MoveBox.text);
		int curTotal = 0;
		if(moveAmt1.IsActive())
		{
			curTotal+= int.Parse(moveAmt1.text);
		}
		if(moveAmt2.IsActive())
		{
			curTotal+= int.Parse(moveAmt2.text);
		}
		if(moveAmt3.IsActive())
		{
			curTotal+= int.Parse(moveAmt3.text);
		}
		if(curTotal < curDieRoll && newMoveAmt+1 >-1 && newMoveAmt+1 < 7 )
		{
			newMoveAmt++;
		}
		MoveBox.text = newMoveAmt.ToString();
	}

	/// <summary>
	/// Reads the visible boxes in order 1–3, which line up with Markers[0..2], and accepts the
	/// split only if they total exactly curDieRoll.
	/// </summary>
	public void ClickSplitConfirm()
	{
		//confirm roll
		List<int> moveAmts = new List<int>();
		if(moveAmt1.IsActive())
		{
			moveAmts.Add(int.Parse(moveAmt1.text));
		}
		if(moveAmt2.IsActive())
		{
			moveAmts.Add(int.Parse(moveAmt2.text));
		}
		if(moveAmt3.IsActive())
		{
			moveAmts.Add(int.Parse(moveAmt3.text));
		}
		
		//loop through to check for total
		int curTotal = 0;
		for(int i=0; i<moveAmts.Count;i++)
		{
			curTotal+= moveAmts[i];
		}
		
		bool isValidRoll = false;
		//if an invalid roll, inform player and roll again
		if(curTotal<curDieRoll)
		{
			alertWindow.SetActive(true);
			alertMsg.text = "Error. You must use the entire die amount between your markers";
            SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.ALERT);
		}else if(curTotal>curDieRoll)
		{
			alertWindow.SetActive(true);
			alertMsg.text = "Error. You cannot move more than the die amount";
            SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.ALERT);
		}else{// send roll in moveUiAmts to server and clear moveAmt boxes
			splitRoll = false;
			TellServerMarkerMoveAmounts(Globals.Instance.curPlayer.Markers, moveAmts);
			isValidRoll = true;
		}
		// The boxes go back to 0 whether or not the split was valid, so a rejected attempt starts
		// over from zero.
		ClickResetMoveBoxes();
		
		if(isValidRoll)
		{
            splitWindow.SetActive(false);
			splitReportWindow.SetActive(false);
		}else{
			splitWindow.SetActive(true);
		}
	}

	public void ClickResetMoveBoxes()
	{
		if(moveAmt1.IsActive())
		{
			moveAmt1.text = "0";
		}
		if(moveAmt2.IsActive())
		{
			moveAmt2.text = "0";
		}
		if(moveAmt3.IsActive())
		{
			moveAmt3.text = "0";
		}
	}
	#endregion Split Window Button Methods
	
	#region Chat Methods
	/// <summary>
	/// Appends a chat line; once 49 lines are counted, it cuts everything up to the first newline
	/// first, keeping the count at 49.
	/// </summary>
	public void UpdateChatLog(string newMsg)
	{
		if(chatText.text == string.Empty)
		{
			chatText.text = newMsg;
		}else{
			//chat log lines are limited to 50
			string tempChatMsg = chatText.text;
			if(chatLines >= logLimit)
			{
				chatLines--;
				tempChatMsg = tempChatMsg.Substring(tempChatMsg.IndexOf('\n')+1);
			}
			tempChatMsg = tempChatMsg + '\n' + newMsg;
			chatText.text = tempChatMsg;
		}
		chatLines++;
	}
	
	/// <summary>
	/// Sends only in the frame the "Submit" input button goes down and the message is not empty,
	/// then clears the field.
	/// </summary>
	public void SubmitChatToServer(string msg)
	{
		if(Input.GetButtonDown("Submit"))
		{
			if(msg != string.Empty)
			{
				ChatServerController.Instance.SendChat(msg);
				chatInputField.text = string.Empty;
			}
		}
	}

    public void ClickSendChatBtn(string msg)
    {
        if (msg != string.Empty)
        {
            ChatServerController.Instance.SendChat(msg);
            chatInputField.text = string.Empty;
        }
    }
	#endregion Chat Methods
	
	#region Game Log Methods
	/// <summary>
	/// Same trimming as UpdateChatLog, with its own line counter, applied to the game log shown to
	/// all players.
	/// </summary>
	public void LogAction(string newMsg)
	{
		if(gameLogText.text == string.Empty)
		{
			gameLogText.text = newMsg;
		}else{
			//game log lines are limited to 50
			string tempGameLogMsg = gameLogText.text;
			if(gameLogLines >= logLimit)
			{
				gameLogLines--;
				tempGameLogMsg = tempGameLogMsg.Substring(tempGameLogMsg.IndexOf('\n')+1);
			}
			tempGameLogMsg = tempGameLogMsg + '\n' + newMsg;
			gameLogText.text = tempGameLogMsg;
		}
		gameLogLines++;
	}		
	#endregion Game Log Methods

	#region Other Methods

	// shows a tip window at a random tip about your current stage
	void ShowTip()
	{
		showTipText.transform.parent.gameObject.SetActive(true);
		// get your stage
		string stageNumber = Globals.Instance.myPlayer.Stage.Substring(0, 1);//what stage am i in
        
		// pick a tip based on my stage
		switch(stageNumber)
		{
			case "1":
				PickRandomStage1Tip();
				break;
			case "2":
				PickRandomStage2Tip();
				break;
			case "3":
				PickRandomStage3Tip();
				break;
		}
	}
	
	// set a string to the active text on the tip window
	private void PickRandomStage1Tip()
	{
        // Integer Random.Range excludes the upper bound, so the roll is 0–4 and every case can
        // come up.
        int roll = UnityEngine.Random.Range(0, 5);
		switch(roll)
		{
			case 0:
				showTipText.text= "Darren earns a bonus when he lands on the square spaces with an exact roll of the die.";
				break;
			case 1:
				showTipText.text="Sandra and Lisa cannot earn square space bonuses.";
				break;
            case 2:
                showTipText.text = "Darren gets a $100 bonus in your station for landing on start with an exact roll.";
                break;
			case 3:
                showTipText.text = "Every 3rd roll there are hidden point bonuses on the board.";
				break;
			case 4:
                showTipText.text = "After you receive $240 you have an option to buy an extra player.";
				break;
            default:
                showTipText.text = "Darren earns a bonus when he lands on the square spaces with an exact roll of the die.";
                break;
		}
	}
	private void PickRandomStage2Tip()
	{
        // Roll is 0–5 here, matching the six tips.
        int roll = UnityEngine.Random.Range(0, 6);
		switch(roll)
		{
			case 0:
				showTipText.text=  "Tom White earns $100 for landing on a mailbox.";
				break;
			case 1:
				showTipText.text=  "Earl earns $200 for landing on a mailbox.";
				break;
			case 2:
				showTipText.text= "Tom and Earl can earn the square bonuses with an exact roll.";
				break;
			case 3:
				showTipText.text= "The goal of Tom's Tour is to have $1,000";
				break;
			case 4:
				showTipText.text= "You will earn Earl when you have $1,000 and Tom White completed atleast 1 tour.";
				break;
			case 5:
                showTipText.text = "You will earn a Mail Truck when you have Earl + $500 or $1500 total after Tom's tour.";
                break;
            default:
                showTipText.text = "You will earn a Mail Truck when you have Earl + $500 or $1500 total after Tom's tour.";
                break;
		}
	}
	private void PickRandomStage3Tip()
	{
        // Roll is 0–2 here, matching the three tips.
        int roll = UnityEngine.Random.Range(0, 3);
		switch(roll)
		{
			case 0:
				showTipText.text= "The Mail Truck can earn the jackpot bonus with an exact roll.";
				break;
			case 1:
				showTipText.text=  "The Mail Truck earns $500 per mailbox you land on!";
				break;
			case 2:
				showTipText.text=  "You can earn a big bonus if your Grand Tour is successful!";
				break;
            default:
                showTipText.text = "The Mail Truck earns $500 per mailbox you land on!";
                break;
		}
	}
	public void CloseTipWindow()
	{
		showTipText.transform.parent.gameObject.SetActive(false);		
	}
	
	/// <summary>
	/// Turns tips off for this session and saves the choice under the local name with a "ShowTips"
	/// key.
	/// </summary>
	public void DisableTips()
	{
		Globals.Instance.ShowTips = false;
		PlayerPrefs.SetInt(Globals.Instance.myName + "ShowTips",0);
		showTipText.transform.parent.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Flips the global name-tag setting and shows or hides the name background on every existing
	/// marker of every player.
	/// </summary>
	public void ToggleNameTags()
	{
		if(Globals.Instance.showNames)
		{
			Globals.Instance.showNames = false;
			for(int p = 0;p < Globals.Instance.players.Length;p++)
			{
				for(int m =0;m<Globals.Instance.players[p].Markers.Count;m++)
				{
					Globals.Instance.players[p].Markers[m].transform.FindChild("Name Canvas").FindChild("Bg").gameObject.SetActive(false);
				}
			}
		}else{
			Globals.Instance.showNames = true;
			for(int p = 0;p < Globals.Instance.players.Length;p++)
			{
				for(int m =0;m<Globals.Instance.players[p].Markers.Count;m++)
				{
					Globals.Instance.players[p].Markers[m].transform.FindChild("Name Canvas").FindChild("Bg").gameObject.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Renames the player in slot 0–3, updates their summary row at index slot+1, and updates the
	/// turn label if they are current.
	/// </summary>
	public void ChangePlayerName(int playerNumber, string newName)
	{
		if(playerNumber < 0 || playerNumber > 3)
		{
			Debug.Log("Error. ChangePlayerName() was expecting a player number between 0-3");
		}else{
			Globals.Instance.players[playerNumber].Name = newName;
			summaryNames[playerNumber+1].text = newName; // 0th element was jackpo
			if(Globals.Instance.curPlayer.Color == Globals.Instance.players[playerNumber].Color)
			{
				curPlayerText.text = Globals.Instance.players[playerNumber].Name + "'s";
			}		
		}
	}

    public void UpdatePlayersInRoom()
    {
        playerListScript.BuildPlayerListInGameScene(Globals.roomPlayers, Globals.roomSpectators);
    }
	
	/// <summary>
	/// Restores the full countdown and its display without changing whether it is running.
	/// </summary>
	public void ResetDCTimer()
	{
		timer = STARTTIME;
		timerText.text = timer.ToString("#"); //removes decimal points
	}
	
	public void TurnOffDCTimer()
	{
		timerWindow.SetActive(false);
		timerActive = false;
	}
	
    public void LeaveGame()
    {
        GameServerController.Instance.LeaveGame();
    }

    #region Camera View Transition and UI Repositioning Methods
	
    /// <summary>
    /// Starts the camera slide and moves the bottom bar with it: lowering when the cameras are
    /// about to go down, raising otherwise.
    /// </summary>
    public void ToggleCameraView()
    {
		updateCamsRect = true;
        if(!lowerCamRects)
        {
            bottomBar.GetComponent<ToggleBottomBar>().Raise();
        }else{
            bottomBar.GetComponent<ToggleBottomBar>().Lower();
        }
    }
	
    /// <summary>
    /// Runs after the direction flag flips. The flag is false once the cameras have lowered, so the
    /// windows are then marked lowered, and true after the cameras rise, so the windows are then
    /// raised.
    /// </summary>
    private void RepositionBottomUI()
    {
        if(lowerCamRects)
        {
	        phaseWindow.GetComponent<ToggleLowerableWindow>().Lowered = false;
	        chatPanel.GetComponent<ToggleLowerableWindow>().Lowered = false;
	        camsWindow.GetComponent<ToggleLowerableWindow>().Lowered = false;
        }else{
	        phaseWindow.GetComponent<ToggleLowerableWindow>().Lowered = true;
	        chatPanel.GetComponent<ToggleLowerableWindow>().Lowered = true;
			camsWindow.GetComponent<ToggleLowerableWindow>().Lowered = true;
        }
    }
    #endregion Camera View Transition and UI Repositioning Methods
	
	/// <summary>
	/// Switches sound and saves the choice under the local name; a test sound plays only after
	/// sound is turned on, so it can be heard.
	/// </summary>
	public void ClickToggleSound()
	{
		if(!Globals.Instance.SoundOn)
		{
			Globals.Instance.SoundOn = true;
			PlayerPrefs.SetInt(Globals.Instance.myName + "SoundOn",1);
            soundOptionText.text = "Sound is On";
            SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.MARKERLANDSEMPTY);
		}else{
			Globals.Instance.SoundOn = false;
			PlayerPrefs.SetInt(Globals.Instance.myName + "SoundOn",0);
            soundOptionText.text = "Sound is Off";
		}
	}
	#region Banner Scrolling

	public void SetBannerText(string msg)
	{
		scrollingText.text = msg;
    }
    #endregion Banner Scrolling
    
    #region Coroutine Methods
    /// <summary>
    /// Nested in the roll coroutines, which pause until these seconds have passed.
    /// </summary>
    IEnumerator Wait(float seconds)
    {
        yield return new WaitForSeconds(seconds);
    }
	#endregion Coroutine Methods

	#endregion Other Methods
}
