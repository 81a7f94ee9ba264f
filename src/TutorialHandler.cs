/*
 * Runs a scripted tutorial game for one local player on the navy board. It walks through three
 * stages with fixed die rolls. The integer curStage and the roll counter tomRolls drive three UI
 * entry points: CloseButtonPressed advances the tutorial popup, RollDie plays the next scripted
 * roll, and LoadNextStage applies that roll's scripted payout and text. Money, jackpot and markers
 * are mirrored into shared Globals player objects and drawn as stacked bill sprites and marker
 * prefabs. The Prompt, split-window, chat, log, timer and marker-spawning helpers match the
 * multiplayer board's interface, so server-facing calls are forwarded to GameServerController and
 * ChatServerController.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TutorialHandler : MonoBehaviour {

    /// <summary>
    /// Cached scene instance; the first Awake or the first Instance lookup fills it.
    /// </summary>
    private static TutorialHandler instance;
    public TutorialHandler() { }
    /// <summary>
    /// Lazily resolves the handler by finding a GameObject named "TutorialHandler" and reading its
    /// component. When none exists it logs an error and returns null, so callers must tolerate
    /// null. The private setter is empty, so assigning Instance has no effect; only the backing
    /// field changes it.
    /// </summary>
    public static TutorialHandler Instance {
        get {
            if (instance == null) {
                GameObject obj = GameObject.Find("TutorialHandler");
                // Comparing to false uses Unity's implicit bool conversion on Object, which is
                // false for both a missing and a destroyed object.
                if(obj == false) {
                    Debug.Log("ERROR: The TutorialHandler was not found in this scene");
                }
                else {
                    instance = obj.GetComponent<TutorialHandler>();
                }
            }
            return instance;
        }

        private set { }
    }

    /// <summary>
    /// Records which question the prompt window is asking, so ClickPromptYes knows which server
    /// request to send when the player answers yes.
    /// </summary>
    private enum PromptType { NOTSET=0, BUYEXTRAMARKER, BUYMAILSTATION, STARTTOMTOUR, BUYEARL, BUYMAILTRUCK, CHOOSETOURMODE};

    /// <summary>
    /// Selects the payout rule in GiveMoney, which decides the message, sounds, and whether station
    /// money is added or emptied.
    /// </summary>
    public enum moneyEvent { NORMAL = 0, DARRENPASSEDSTART, DARRENLANDEDONSTART, TOMPASSEDSTART, TOMLANDEDONSTART, WINJACKPOT };

    //constants
    const int MAXBILLSINSTACK = 30;
    /// <summary>
    /// Length in seconds of the turn countdown that Update decrements and that DisplayBuyPrompts
    /// and ResetDCTimer restore.
    /// </summary>
    const float STARTTIME = 30f;
    /// <summary>
    /// World-unit spacing between markers waiting on a start node. The axis and sign depend on
    /// board colour (see CreateMarkerPrefab).
    /// </summary>
    public const float STARTPOSOFFSET = 2f;
    /// <summary>
    /// Seconds Update waits before opening a tutorial popup. It is also the pause before a scripted
    /// roll is announced in the roll coroutines.
    /// </summary>
    const float MAXPOPUPDELAY = 1.5f;
    [SerializeField] MsgBannerHandler msgBnrHandler;
    [SerializeField] SwitchView viewScript;

    /// <summary>
    /// Index 0 is the only die used for single rolls. Index 1 is shown only for two-dice mail-truck
    /// turns (see MoveDiceToNextPlayer).
    /// </summary>
    [SerializeField] List<Dice> dice = new List<Dice>();

    /// <summary>
    /// Set by the Prompt* methods just before the prompt window opens, and read by ClickPromptYes
    /// and ClickPromptNo.
    /// </summary>
    PromptType pType;

    [SerializeField] GameObject diceWindow;
    [SerializeField] GameObject alertWindow;
    [SerializeField] GameObject promptWindow;
    [SerializeField] GameObject timerWindow;
    [SerializeField] GameObject splitWindow;
    [SerializeField] GameObject splitReportWindow;
    [SerializeField] GameObject TutorialWindow;

    [SerializeField] Text splitName1;
    [SerializeField] Text splitName2;
    [SerializeField] Text splitName3;
    [SerializeField] Text moveAmt1;
    [SerializeField] Text moveAmt2;
    [SerializeField] Text moveAmt3;
    [SerializeField] InputField chatInputField;
    [SerializeField] Button sendChatBtn;
    [SerializeField] Button resetMoveboxesBtn;

    [SerializeField] Text curPlayerText;
    [SerializeField] Text turnText;
    [SerializeField] Text jackpotTitle;

    [SerializeField] Text jackpotMoneyText;
    [SerializeField] Text chatText;
    [SerializeField] Text gameLogText;
    [SerializeField] Text promptText;
    [SerializeField] Text alertMsg;
    [SerializeField] Text timerText;
    [SerializeField] Text tutorialText;
    [SerializeField] Text tutorialBtnText;
    /// <summary>
    /// One spawn transform per board seat, indexed by the seat number passed to
    /// MoveDiceToNextPlayer.
    /// </summary>
    [SerializeField] List<GameObject> diceSpawnPos;

    [SerializeField] List<Image> phaseIcons = new List<Image>();
    [SerializeField] GameObject phaseWindow;
    [SerializeField] GameObject camsWindow;

    [SerializeField] InputField deleteInputfield;

    [SerializeField]Scrollbar tutWindScrollBar;
    //summary window
    public List<Text> summaryNames;
    /// <summary>
    /// The summary lists are indexed by player number plus one, as in UpdatePlayerStatSummary and
    /// ChangePlayerName. Player 0 therefore writes to index 1, and index 0 never holds a player.
    /// </summary>
    public List<Text> summaryStages;
    public List<Text> summaryMoney;
    public List<Text> summaryStationMoney;
    public List<Text> summaryPoints;
    public List<Text> summaryStationPoints;

    //vars
    int logLimit = 29;
    /// <summary>
    /// Cleared the first time PromptToGoOnGrandTour runs, so only the first tour prompt shows the
    /// longer explanation.
    /// </summary>
    bool firstMailTruckTour = true;
    /// <summary>
    /// Countdown value in seconds. Update shows it and stops at or below zero.
    /// </summary>
    float timer = STARTTIME;
    /// <summary>
    /// Remaining delay before a pending tutorial popup opens. Update resets it to MAXPOPUPDELAY
    /// after each popup.
    /// </summary>
    float WindowPopUpDelay = MAXPOPUPDELAY;
    /// <summary>
    /// Flipped after each local turn start, so DisplayBuyPrompts alternates the drum-roll sound
    /// with the start-turn sound.
    /// </summary>
    bool playDrumRoll = true;


    static Dictionary<string, int> cashPositions1;
    static Dictionary<string, int> cashPositions2;
    static Dictionary<string, int> cashPositions3;
    static Dictionary<string, int> cashPositions4;

    static Dictionary<string, int> cashPositions5;
    static Dictionary<string, int> cashPositions6;
    static Dictionary<string, int> cashPositions7;
    static Dictionary<string, int> cashPositions8;

    static Dictionary<string, int> cashPositions9;
    static Dictionary<string, int> cashPositions10;
    static Dictionary<string, int> cashPositions11;
    static Dictionary<string, int> cashPositions12;
    static Dictionary<string, int> cashPositions13;
    static Dictionary<string, int> cashPositions14;

    static Dictionary<string, int> cashPositions15;

    /// <summary>
    /// Running count of bills already stacked under each money spawn point. Each Spawn* method
    /// starts its vertical offset from this count, so new bills land on top of existing ones.
    /// ClearMoneyGOs resets it to 0.
    /// </summary>
    private int curJackpotBillAmt = 0;
    private int curNavyBillAmt = 0;
    private int curCyanBillAmt = 0;
    private int curRedBillAmt = 0;
    private int curSilverBillAmt = 0;
    /// <summary>
    /// Current jackpot in dollars. SetJackpot compares the new total against this to work out how
    /// many bills to add. A jackpot win resets it to 0.
    /// </summary>
    private int jackpot = 0;
    /// <summary>
    /// Last single-die roll. The split window's increment and confirm checks measure against it,
    /// and SendMarkerLocations clears it to 0 once all markers land.
    /// </summary>
    private int curDieRoll = 0;
    /// <summary>
    /// Needed roll and point value of a placed sticker, kept for the banner text and the "K" label
    /// until RemoveSticker zeroes them.
    /// </summary>
    private int stickerRoll;
    private int stickerAmt;

    /// <summary>
    /// Line counters for the chat and game-log texts. UpdateChatLog and LogAction use them to trim
    /// the oldest line once logLimit is reached.
    /// </summary>
    private int chatLines = 0;
    private int gameLogLines = 0;

    private bool splitRoll;
    private bool timerActive = false;

    /// <summary>
    /// Tutorial step, from 0 for the intro to 6 when finished. CloseButtonPressed, RollDie,
    /// LoadNextStage, RollDieAndMoveMarker and ClickSplitConfirm each switch on it, so all five
    /// must agree on its meaning.
    /// </summary>
    private int curStage = 0;
    /// <summary>
    /// Set when a new tutorial text is ready. Update opens the window after the popup delay and
    /// clears the flag.
    /// </summary>
    bool popupWindow = false;
    /// <summary>
    /// Count of RollDie calls made from curStage 3 onward. It selects the scripted roll, and
    /// LoadNextStage reads tomRolls - 1 because RollDie has already incremented it by then.
    /// </summary>
    int tomRolls = 0;


    //methods

    // Use this for initialization
    void Awake () {
        // Keeps the first instance, so a scene lookup through Instance is only needed before Awake
        // has run.
        if (instance == null) {
            instance = this;
        }

        // Makes the camera named "Zoom-In Cam" the current camera in Globals. The lookup throws if
        // the scene lacks that object.
        Globals.Instance.CurCam = GameObject.Find("Zoom-In Cam").GetComponent<Camera>();

        InitWindowGameObjects();
        // Must run before SetPlayerNames. InitSummaryWindow hides players[1..3].Markers[0], and
        // that list is only filled here.
        FindAndInitDarrenMarkers();
        InitDice();
        SetPlayerNames();

        // Starts the phase and camera panels in their lowered idle animation states.
        phaseWindow.GetComponent<Animator>().Play("Phase Lower Idle");
        camsWindow.GetComponent<Animator>().Play("Cams Lower Idle");

	}

    /// <summary>
    /// Applies the outcome of the roll just played and, at the end of each section, swaps in the
    /// next tutorial text and advances curStage. The nested switches use tomRolls - 1 because
    /// RollDie increments tomRolls right after starting the roll coroutine. For example, the first
    /// Tom roll has tomRolls 1 here and matches case 0. Each GiveMoney call carries the expected
    /// totals, which become the player's money and station money regardless of earlier values.
    /// </summary>
    public void LoadNextStage() {

        switch (curStage) {

            // After the first Darren roll: shows the extra-player animation, adds SANDRA as the
            // second marker and queues the stage 1 split explanation.
            case 1:
                ExtraPlayerAniHandler.Instance.ShowExtraPlayerAnimation(Marker.markerType.SANDRA);
                SpawnExtraPlayer();
                tutorialText.text = "When you have an extra player(s), you can split the die roll amount between them to improve your odds of landing on the space you need.\n\n Darren, Tom or Earl can achieve the bonus square( 2 extra players, start bonus, jackpot) when landing with an exact roll. " +
                    "\n\n Roll the die and split the amount evenly between Darren and Sandra so they both land on the mailbox circle (circle with a filled in circle).";
                 popupWindow = true;
                curStage++;
            break;
            case 2:
                // Pays $40 with a $40 total, and SetJackpot(40) stacks one $40 bill in the
                // jackpot, since 40 splits into a single 40.
                GiveMoney("navy", 40, 0, moneyEvent.NORMAL, 40, 0);
                SetJackpot(40);

                tutorialText.text = "In stage 2, you will be prompted to tour with Tom White. Tom delivers the packages therefore he gets $100 per land and $100 goes inside of your mail station.  When you make your tour with Tom you lose all your players therefore you can purchase an extra player for $240.  The goal with Tom's tour is to collect $1,000, including your station money when you go around Start.";
                popupWindow = true;
                curStage++;
                break;
            case 3:

                // Scripted Tom tour, rolls 0 to 5. Each case pays a mailbox landing and reopens
                // the dice window for the next roll.
                switch (tomRolls - 1) {
                    case 0:
                    // $100 to the player and $100 to the station, with totals 140 and 100. The
                    // jackpot goes 240 to 340, which crosses 250 and adds one $100 bill.
                    GiveMoney("navy", 100, 100, moneyEvent.NORMAL, 140, 100);
                    diceWindow.SetActive(true);
                    SetJackpot(340);

                    break;
                    case 1:
                    GiveMoney("navy", 100, 100, moneyEvent.NORMAL, 240, 200);
                    diceWindow.SetActive(true);
                    SetJackpot(440);

                    break;
                    case 2:
                    // Roll 2 lands on the jackpot. WINJACKPOT adds 440, empties the jackpot to 0,
                    // clears its bills and enforces the total of 680.
                    JackpotAniHandler.Instance.ShowJackpotAnimation(440);
                    GiveMoney("navy", 440, 0, moneyEvent.WINJACKPOT, 680, 200);
                    diceWindow.SetActive(true);

                    break;
                    case 3:
                    diceWindow.SetActive(true);

                    break;
                    case 4:
                    GiveMoney("navy", 100, 100, moneyEvent.NORMAL, 780, 300);
                    diceWindow.SetActive(true);
                    // The jackpot was emptied by the win two rolls earlier, so SetJackpot(100)
                    // spawns a full $100 of bills from a base of 0.
                    SetJackpot(100);

                    break;
                    case 5:
                    // Passing start with Tom adds $300 and zeroes the station. This is exactly the
                    // earlier $780 total plus 300, giving the 1080 passed in.
                    GiveMoney("navy", 300, 0, moneyEvent.TOMPASSEDSTART, 1080, 0);
                    curStage++;
                        tutorialText.text = "When you collect at least $1,000.00 then you earn Earl Dottson, mail truck driver.\n\n"+
                            "When you collect a total of $1500.00  then you earn a mail truck( 2 dice) and advance to the third and final stage.";
                        popupWindow = true;

                    break;
                }

                break;
            case 4:

                // Stage 4 handles the two Tom-and-Earl split rolls, counts 6 and 7. The second one
                // moves on to the mail-truck stage.
                switch (tomRolls - 1) {
                    case 6:
                    // Totals 380 and 300 replace the values left by the Earl purchase. Jackpot 100
                    // to 400 logs the 250 threshold and stacks three $100 bills.
                    GiveMoney("navy", 300, 300, moneyEvent.NORMAL, 380, 300);
                    SetJackpot(400);
                    diceWindow.SetActive(true);

                    break;

                    case 7:
                    GiveMoney("navy", 300, 300, moneyEvent.NORMAL, 680, 600);
                    SetJackpot(700);
                    curStage++;
                        tutorialText.text = "Stage 3: Now that you have a mail truck(expedited delivery) you get $500 per land.  The object is to tour through at least two territories before your opponents do." +
                            "\n\nGrand Tour: Chosen when you have a substantial lead. Your mail truck has to go around the whole board. If you are successful; You get a huge bonus and all opponents station money. Click Next to start a Normal Tour.";
                        popupWindow = true;

                    break;
                }

                break;
            case 5:

                // Mail-truck rolls 8 and 9 only reopen the dice. Roll 10 finishes the tutorial.
                switch (tomRolls - 1) {
                    case 8:
                    diceWindow.SetActive(true);

                    break;
                    case 9:
                    diceWindow.SetActive(true);

                    break;

                    case 10:
                    // curStage 6 makes the next CloseButtonPressed leave for the lobby, and the
                    // button label changes to match.
                    curStage++;
                    tutorialBtnText.text = "Finish";
                    // The completion text depends on whether TutorialPointsServer reports the
                    // bonus as sent for the local name.
                    if (TutorialPointsServer.Instance.SendTutorialBonus(Globals.Instance.myName)) {
                        tutorialText.text = "Congratulations! You finished the tour and recieved 5,000 points for completing this tutorial!\n\nWe recommend playing vs 1 bot " +
                        "or watch live games to get a feel for the game before jumping right in. Have fun!";
                    }
                    else {
                        tutorialText.text = "Congratulations! You finished the tour!\n\nWe recommend playing vs 1 bot " +
                        "or watch live games to get a feel for the game before jumping right in. Have fun!";
                    }
                    popupWindow = true;

                    break;
                }

                break;
            }
        }

    /// <summary>
    /// Handles the tutorial popup's button. It either shows the next explanation (stage 0) or hides
    /// the popup and sets up the stage that curStage now names. Stage-specific setup for stages 3
    /// to 5 runs here rather than in LoadNextStage, so the board changes only after the player
    /// dismisses the text.
    /// </summary>
    public void CloseButtonPressed() {

        switch (curStage) {
            case 0:
                tutorialText.text = "Stage 1: Starts with Darren Williams. Darren gets paid $20 everytime you land on a filled in circle. $20 also goes in the jackpot located in the middle of the board. " +
                    "Once you deliver the mail to all 8 mailboxes and have $400.00 then you graduate to Stage 2.";
                // Stage 0 only swaps the text. The window stays open, and the next click reaches
                // case 1 and shows the dice.
                curStage = 1;
                break;
                
               
            case 1:
                TutorialWindow.SetActive(false);
                diceWindow.SetActive(true);
                break;
            case 2:
                TutorialWindow.SetActive(false);
                diceWindow.SetActive(true);

                break;
            
            case 3:
                //START TOM TOUR
                //BUY MAIL STATION
               
                TutorialWindow.SetActive(false);
                diceWindow.SetActive(true);
                
                // BuyMailStation must run first: it only acts while the stage starts with "1" and
                // sets it to "2". StartTomTour then clears every marker and spawns Tom as the only
                // one.
                BuyMailStation();
                StartTomTour();

                //SPAWN MAILBOXES
                SpawnMailbox("navy", 4);
                SpawnMailbox("navy", 9);
                SpawnMailbox("navy", 12);
                SpawnMailbox("navy", 14);
                SpawnMailbox("navy", 17);
                SpawnMailbox("navy", 19);

                // Jackpot 40 to 240 adds $200, which SpawnMoney stacks as two $100 bills.
                SetJackpot(240);
                
                // Repeats the "2T" stage marker for player 0, whose stage the roll coroutines read
                // through curPlayer.
                Globals.Instance.players[0].Stage = "2T";
                break;


            case 4:
                TutorialWindow.SetActive(false);
                diceWindow.SetActive(true);

                //BUY EARL
                BuyEarl();

                //update money for station money
                GiveMoney("navy", 0, 0, TutorialHandler.moneyEvent.TOMLANDEDONSTART, 80, 0);
                break;
            case 5:
                TutorialWindow.SetActive(false);

                //BUY MAIL TRUCK
                BuyMailTruck();

                GiveMoney("navy", 0, 0, moneyEvent.TOMLANDEDONSTART, 180, 0);


                // Normal tour (type 0) with the truck spawned on navy node 4. Sticker amount 0
                // skips sticker placement, and SetTourMode also replaces all markers with the
                // truck and shows two dice.
                SetTourMode(0, 4, "navy", 6,0,0);


                diceWindow.SetActive(true);

                break;
            case 6:
                //go to Lobby2 scene
                Globals.Instance.ChangeScene("Lobby2", true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Plays the next scripted roll for the current stage. Stages 1 and 2 use one fixed roll each.
    /// From stage 3 on, tomRolls picks the roll and is then incremented, even when no case matched.
    /// Stage 5 rolls two dice for the truck: 6+6, 6+6 and 3+1, 28 spaces in all.
    /// </summary>
    public void RollDie() {

        switch (curStage) {

            case 1:
                diceWindow.SetActive(false);
                StartCoroutine(RollDieAndMoveMarker(5));
                break;
            case 2:
                diceWindow.SetActive(false);
                StartCoroutine(RollDieAndMoveMarker(4));

                break;
            
            case 3:
                switch (tomRolls) {
                    case 0:
                        diceWindow.SetActive(false);
                        StartCoroutine(RollDieAndMoveMarker(4));

                        break;
                    case 1:
                        diceWindow.SetActive(false);
                        StartCoroutine(RollDieAndMoveMarker(3));

                        break;
                    case 2:
                        diceWindow.SetActive(false);
                        StartCoroutine(RollDieAndMoveMarker(3));

                        break;
                    case 3:
                        diceWindow.SetActive(false);
                        StartCoroutine(RollDieAndMoveMarker(3));

                        break;
                    case 4:
                        diceWindow.SetActive(false);
                        StartCoroutine(RollDieAndMoveMarker(6));

                        break;
                    case 5:
                        diceWindow.SetActive(false);
                        StartCoroutine(RollDieAndMoveMarker(2));

                        break;
                    default:
                        break;
                }

                tomRolls++;
                break;


            case 4:
                switch (tomRolls) {
                    case 6:
                        diceWindow.SetActive(false);
                        StartCoroutine(RollDieAndMoveMarker(5));

                        break;
                    case 7:
                        diceWindow.SetActive(false);
                        StartCoroutine(RollDieAndMoveMarker(5));

                        break;
                    default:
                        break;
                }

                tomRolls++;
                break;


            case 5:

                switch (tomRolls) {
                    case 8:
                        diceWindow.SetActive(false);
                        StartCoroutine(RollDiceAndMoveMailTruck(6, 6));

                        break;
                    case 9:
                        diceWindow.SetActive(false);
                        StartCoroutine(RollDiceAndMoveMailTruck(6, 6));

                        break;
                    case 10:
                        diceWindow.SetActive(false);
                        StartCoroutine(RollDiceAndMoveMailTruck(3, 1));

                        break;
                    default:
                        break;
                }

                tomRolls++;
                break;
            default:
                break;
        }
	}

    public void SkipTutorial() {
        //go to Lobby2 scene
        Globals.Instance.ChangeScene("Lobby2", true);
    }
    /// <summary>
    /// Creates an empty "Main"+prefabName holder under parent and fills it with amt copies of
    /// Prefabs/&lt;prefabName&gt;NonMarker. Copy i is pushed along z by i × 0.1 × the z half-extent
    /// of the first copy's sprite bounds. The first copy's extents serve for all copies.
    /// </summary>
    void SpawnNonMarker(int amt, string prefabName, GameObject parent) {

        Vector3 mainExtents = new Vector3(0f, 0f, 0f);
        GameObject main = new GameObject("Main" + prefabName);
        main.transform.parent = parent.transform;
        main.transform.position = parent.transform.position;
        for (int i = 0; i < amt; i++) {
            GameObject temp = Instantiate(Resources.Load<GameObject>("Prefabs/" + prefabName + "NonMarker"));
            SpriteRenderer sr = temp.GetComponent<SpriteRenderer>();
            temp.transform.parent = main.transform;
            temp.transform.position = main.transform.position;

            if (i == 0) {
                mainExtents = sr.bounds.extents;
            }

            Vector3 newPos = temp.transform.position;
            newPos.z += mainExtents.z * 0.1f * i;
            temp.transform.position = newPos;

        }
    }

    /// <summary>
    /// Wires the send button to submit the chat field's current text and sets the fixed turn and
    /// jackpot captions.
    /// </summary>
    void InitWindowGameObjects() {
        chatInputField.inputType = InputField.InputType.Standard;
        // The lambda reads chatInputField.text at click time, not at registration, so the current
        // contents are sent.
        sendChatBtn.onClick.AddListener(() => { ClickSendChatBtn(chatInputField.text); });
        turnText.text = "Turn";
        jackpotTitle.text = "Jackpot";


    }

    /// <summary>
    /// For each of the four seats, looks up "&lt;Colour&gt; Markers" and "&lt;Colour&gt; Nodes" in
    /// the scene and registers the child "Darren Marker" as that player's first marker. It needs
    /// players[0..3] to exist and every named object to be present; otherwise the lookups throw.
    /// </summary>
    void FindAndInitDarrenMarkers() {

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
    /// Hides the dice window until the tutorial asks for a roll, parks die 0 at seat 0 and hides
    /// die 1 for single-die play.
    /// </summary>
    void InitDice() {

        diceWindow.SetActive(false);
        dice[0].transform.position = diceSpawnPos[0].transform.position;
        dice[1].gameObject.SetActive(false);
    }

    /// <summary>
    /// Names only player 0 and blanks the others. The counting below then yields 1, so
    /// InitSummaryWindow hides summary rows 2 to 4, the cyan, red and silver icons, and their
    /// Darren markers.
    /// </summary>
    public void SetPlayerNames() {

        Globals.Instance.players[0].Name = "TutorialPlayer";
        Globals.Instance.players[1].Name = string.Empty;
        Globals.Instance.players[2].Name = string.Empty;
        Globals.Instance.players[3].Name = string.Empty;

        int nameCount = 4;

        if (Globals.Instance.players[3].Name == string.Empty) {
            nameCount--;
        }
        if (Globals.Instance.players[2].Name == string.Empty) {
            nameCount--;
        }
        if (Globals.Instance.players[1].Name == string.Empty) {
            nameCount--;
        }

        InitSummaryWindow(nameCount);

        //show players turn name
        curPlayerText.text = "TutorialPlayer's";
    }

    //sets player names in summary window
    void InitSummaryWindow(int nameCount) {
        // Summary rows are offset by one from player numbers, so player 0 fills row 1.
        summaryNames[1].text = Globals.Instance.players[0].Name;
        summaryNames[2].text = Globals.Instance.players[1].Name;
        summaryNames[3].text = Globals.Instance.players[2].Name;
        summaryNames[4].text = Globals.Instance.players[3].Name;

        // nameCount n leaves rows 1..n visible. Each smaller count also hides the next row down,
        // along with that colour's icon and first marker. Counts of 4 or more hide nothing.
        switch (nameCount) {
            case 3:

                summaryNames[4].gameObject.SetActive(false);
                summaryStages[4].gameObject.SetActive(false);
                summaryMoney[4].gameObject.SetActive(false);
                summaryStationMoney[4].gameObject.SetActive(false);
                summaryPoints[4].gameObject.SetActive(false);
                // GameObject.Find only returns active objects, so this lookup throws if the icon
                // is already inactive.
                GameObject.Find("SilverIcon").SetActive(false);
                Globals.Instance.players[3].Markers[0].gameObject.SetActive(false);
                break;

            case 2:

                summaryNames[4].gameObject.SetActive(false);
                summaryStages[4].gameObject.SetActive(false);
                summaryMoney[4].gameObject.SetActive(false);
                summaryStationMoney[4].gameObject.SetActive(false);
                summaryPoints[4].gameObject.SetActive(false);
                GameObject.Find("SilverIcon").SetActive(false);
                Globals.Instance.players[3].Markers[0].gameObject.SetActive(false);

                summaryNames[3].gameObject.SetActive(false);
                summaryStages[3].gameObject.SetActive(false);
                summaryMoney[3].gameObject.SetActive(false);
                summaryStationMoney[3].gameObject.SetActive(false);
                summaryPoints[3].gameObject.SetActive(false);
                GameObject.Find("RedIcon").SetActive(false);
                Globals.Instance.players[2].Markers[0].gameObject.SetActive(false);
                break;

            case 1:

                summaryNames[4].gameObject.SetActive(false);
                summaryStages[4].gameObject.SetActive(false);
                summaryMoney[4].gameObject.SetActive(false);
                summaryStationMoney[4].gameObject.SetActive(false);
                summaryPoints[4].gameObject.SetActive(false);
                GameObject.Find("SilverIcon").SetActive(false);
                Globals.Instance.players[3].Markers[0].gameObject.SetActive(false);

                summaryNames[3].gameObject.SetActive(false);
                summaryStages[3].gameObject.SetActive(false);
                summaryMoney[3].gameObject.SetActive(false);
                summaryStationMoney[3].gameObject.SetActive(false);
                summaryPoints[3].gameObject.SetActive(false);
                GameObject.Find("RedIcon").SetActive(false);
                Globals.Instance.players[2].Markers[0].gameObject.SetActive(false);

                summaryNames[2].gameObject.SetActive(false);
                summaryStages[2].gameObject.SetActive(false);
                summaryMoney[2].gameObject.SetActive(false);
                summaryStationMoney[2].gameObject.SetActive(false);
                summaryPoints[2].gameObject.SetActive(false);
                GameObject.Find("CyanIcon").SetActive(false);
                Globals.Instance.players[1].Markers[0].gameObject.SetActive(false);
                break;

            default:

                break;
        }


    }
     
    /// <summary>
    /// Starts the local player's turn. It returns when myPlayer is null and does nothing when
    /// another colour is current. Otherwise it resets and shows the 30 s countdown and offers the
    /// purchases or tour choice that fit the first character of the player's stage string. For
    /// example, "2T" routes to stage 2 and "3N" to stage 3.
    /// </summary>
    public void DisplayBuyPrompts() {

        //check if player using this client is same that starts with first turn
        if (Globals.Instance.myPlayer == null) {
            return;
        }

        if (Globals.Instance.curPlayer.Color == Globals.Instance.myPlayer.Color) {

            if (playDrumRoll) {
                SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.DRUMROLL);
            }
            else {
                SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.STARTTURN);
            }

            playDrumRoll = !playDrumRoll;

            timerWindow.SetActive(true);
            timer = STARTTIME;
            timerActive = true;
            string stageNumber = Globals.Instance.myPlayer.Stage.Substring(0, 1);

            switch (stageNumber) {
                case "1":
                    PromptsForStage1();
                    break;
                case "2":
                    PromptsForStage2();
                    break;
                case "3":

                    // In stage 3 the tour question is asked only while the player both owns the
                    // truck and is flagged to choose a tour. SendMarkerBackToStart sets that flag
                    // when a truck is sent home.
                    if (Globals.Instance.myPlayer.HasMailTruck && Globals.Instance.myPlayer.AskTourMode) {
                        PromptToGoOnGrandTour();
                    }
                    else {
                        DisplayDiceWindow();
                    }
                    break;
                default:
                    break;
            }

        }
    }

    public void DisplayDiceWindow() {

        diceWindow.SetActive(true);
    }

    /// <summary>
    /// Valid phases are 1 to 3. The icon at index phase-1 is greyed to (125,125,125)/255 and the
    /// other two are reset to white. Phases 1 and 3 also hide the message banner. Any other value
    /// only logs.
    /// </summary>
    public void SetPhase(int newPhase) {

        if (newPhase > 0 && newPhase < 4) {
            switch (newPhase) {
                case 1:
                    phaseIcons[1].color = Color.white;
                    phaseIcons[2].color = Color.white;
                    phaseIcons[0].color = new Color(125 / 255f, 125 / 255f, 125 / 255f);

                   
                    msgBnrHandler.HideWindow();
                    break;
                case 2:
                    phaseIcons[2].color = Color.white;
                    phaseIcons[0].color = Color.white;
                    phaseIcons[1].color = new Color(125 / 255f, 125 / 255f, 125 / 255f);
                    break;
                case 3:

                    phaseIcons[0].color = Color.white;
                    phaseIcons[1].color = Color.white;
                    phaseIcons[2].color = new Color(125 / 255f, 125 / 255f, 125 / 255f);
                    
                    msgBnrHandler.HideWindow();
                    break;
                default:
                    break;
            }
        }
        else {
            Debug.Log("error phase was an invalid number. (should be 1,2 or 3)");
        }


    }

    /// <summary>
    /// Offers an extra marker only while the player has one. The price shown is $240 while
    /// FirstMarkerPurchase is set and $500 otherwise. If the player cannot afford it, or already
    /// has more markers, the dice window opens instead, so the turn never stalls.
    /// </summary>
    void PromptToBuyExtraMarker() {

        if (Globals.Instance.myPlayer.Markers.Count == 1) { //less than 2 players

            if (Globals.Instance.myPlayer.FirstMarkerPurchase) {
                if (Globals.Instance.myPlayer.Money >= 240) {
                    promptWindow.SetActive(true);
                    promptText.text = "Buy an extra player for $240? You can split the dice roll between them for greater success!";

                    pType = PromptType.BUYEXTRAMARKER;
                    SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.ALERT);
                }
                else {
                    DisplayDiceWindow();
                }

            }
            else {
                if (Globals.Instance.myPlayer.Money >= 500) {
                    promptWindow.SetActive(true);
                    promptText.text = "Buy an extra player for $500?";

                    pType = PromptType.BUYEXTRAMARKER;
                    SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.ALERT);
                }
                else {
                    DisplayDiceWindow();
                }
            }

        }
        else {
            DisplayDiceWindow();
        }

    }

    /// <summary>
    /// Auto-completes stage 1 through the server once the player has no mail station, at least $400
    /// and 8 mailboxes. The alert then stands in for the dice this turn. Otherwise a lone marker
    /// gets the extra-player offer.
    /// </summary>
    void PromptsForStage1() {

        //check if finished stage 1 and needs mail station
        if (Globals.Instance.myPlayer.HasMailStation == false && Globals.Instance.myPlayer.Money >= 400 && Globals.Instance.myPlayer.MailboxCount == 8) {

            GameServerController.Instance.BuyMailStation();
            alertWindow.SetActive(true);
            alertMsg.text = "Congratulations! You collected $400 and now have a mail station!";
            SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.CANGOSTAGE2);
        }
        else if (Globals.Instance.myPlayer.Markers.Count == 1) {
            PromptToBuyExtraMarker();
        }
        else {
            DisplayDiceWindow();
        }

    }

    /// <summary>
    /// Checks are ordered: start Tom's tour if not started, then buy Earl at $1000 if allowed, then
    /// buy the truck at $500 once Earl is owned. Only the first matching branch runs each turn.
    /// </summary>
    void PromptsForStage2() {


        if (!Globals.Instance.myPlayer.TomStartedTour) {

            PromptToStartTomTour();
        }
        else if (Globals.Instance.myPlayer.HasEarl == false && Globals.Instance.myPlayer.CanBuyEarl && Globals.Instance.myPlayer.Money >= 1000) {

            GameServerController.Instance.BuyEarl();
            alertWindow.SetActive(true);
            alertMsg.text = "Congratulations! You collected $1000 and now have Earl!";
            SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.ALERT);
        }
        else if (Globals.Instance.myPlayer.HasMailTruck == false && Globals.Instance.myPlayer.HasEarl && Globals.Instance.myPlayer.Money >= 500) {

            GameServerController.Instance.BuyMailTruck();
            alertWindow.SetActive(true);
            alertMsg.text = "Congratulations! You collected another $500 and now have the mail truck!";
            SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.ALERT);
        }
        else if (Globals.Instance.myPlayer.Markers.Count == 1) {
            PromptToBuyExtraMarker();
        }
        else {
            DisplayDiceWindow();
        }

    }

    /// <summary>
    /// Sets pType to STARTTOMTOUR so a yes answer asks the server to start the tour. It does
    /// nothing if the tour has already begun.
    /// </summary>
    void PromptToStartTomTour() {

        if (Globals.Instance.myPlayer.TomStartedTour == false) {
            promptWindow.SetActive(true);
            promptText.text = "Tour with Tom White? He gets $100 per mailbox. When passing start, Tom collects all your station money. Placing Tom removes all your players but you can get more.";
            pType = PromptType.STARTTOMTOUR;
            SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.ALERT);
        }

    }

    /// <summary>
    /// Buys the truck through the server when Earl is owned, no truck is owned and at least $500 is
    /// held. Every other case falls back to the dice window.
    /// </summary>
    void PromptToBuyMailTruck() {
        if (Globals.Instance.myPlayer.HasMailTruck == false && Globals.Instance.myPlayer.HasEarl) {

            if (Globals.Instance.myPlayer.Money >= 500) {
                GameServerController.Instance.BuyMailTruck();
                alertWindow.SetActive(true);
                alertMsg.text = "Congratulations! You collected another $500 and now have the mail truck!";
                SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.ALERT);
            }
            else {
                DisplayDiceWindow();
            }

        }
        else {
            DisplayDiceWindow();
        }

    }

    /// <summary>
    /// Sets pType to CHOOSETOURMODE. ClickPromptYes then sends true and ClickPromptNo sends false.
    /// The alert sound plays after either branch.
    /// </summary>
    void PromptToGoOnGrandTour() {

        if (Globals.Instance.myPlayer.HasMailTruck) {
            promptWindow.SetActive(true);
            pType = PromptType.CHOOSETOURMODE;

            if (firstMailTruckTour) {
                promptText.text = "Take the mail truck on a grand tour to collect everyone's money? Choose No to go on a normal tour of half the board";
                firstMailTruckTour = false;
            }
            else {
                promptText.text = "Take grand tour this time? Or choose No to take a normal tour.";
            }
        }
        else {
            Debug.Log("Error. prompted to go on grand tour but does not have mailtruck");
        }
        SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.ALERT);
    }

    /// <summary>
    /// Acts only for a current player whose stage starts with "1" and who has no station. It moves
    /// them to stage "2" and announces it.
    /// </summary>
    public void BuyMailStation() {

        if (Globals.Instance.curPlayer.Stage.Substring(0, 1) == "1" && Globals.Instance.curPlayer.HasMailStation == false) {
            Globals.Instance.curPlayer.HasMailStation = true;
            Globals.Instance.curPlayer.Stage = "2";
            msgBnrHandler.DisplayMessage(Globals.Instance.curPlayer.Name + " just bought a mail station and entered stage 2!");
            LogAction(Globals.Instance.curPlayer.Name + " bought a mail station and entered stage 2!");
            SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.CELEBRATION);
        }

    }

    /// <summary>
    /// Spawns EARL for the current player, then marks player 0 as owning Earl. The banner and log
    /// also use player 0's name.
    /// </summary>
    public void BuyEarl() {
      
        CreateMarkerPrefab(Marker.markerType.EARL);
       
        Globals.Instance.players[0].HasEarl = true;
        msgBnrHandler.DisplayMessage(Globals.Instance.players[0].Name + " just bought Earl!");
        LogAction(Globals.Instance.players[0].Name + " bought Earl, replacing Darren and Sandra");
    }

    /// <summary>
    /// The stage "3" set here is what RollDiceAndMoveMailTruck and ChangeTurn test to switch to two
    /// dice.
    /// </summary>
    public void BuyMailTruck() {
        Globals.Instance.players[0].Stage = "3";
        Globals.Instance.players[0].HasMailTruck = true;
        msgBnrHandler.DisplayMessage(Globals.Instance.players[0].Name + " just bought a mail truck and entered stage 3!");
        LogAction(Globals.Instance.players[0].Name + " bought a mail truck and entered stage 3! They win if the mail truck completes a tour");
        SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.CELEBRATION);

    }

    /// <summary>
    /// Flags the tour and stage "2T" on player 0. It then destroys every marker of the current
    /// player, zeroing their nodes' counts, and spawns Tom as the only marker. The current and
    /// first player must coincide, as in the tutorial.
    /// </summary>
    public void StartTomTour() {


        Globals.Instance.players[0].TomStartedTour = true;


        Globals.Instance.players[0].Stage = "2T";


        //clear all old markers
        ClearMarkers();

        //get the 1st marker
        CreateMarkerPrefab(Marker.markerType.TOM);

        msgBnrHandler.DisplayMessage(Globals.Instance.players[0].Name + " just started Tom's tour!");
        LogAction(Globals.Instance.players[0].Name + " started Tom's tour, removing all their previous players");


    }

    /// <summary>
    /// Replaces the current player's markers with a mail truck when mailtruckSpawnPos is 0 to 19,
    /// and moves two dice to seat 0. It then sets the tour plan on players[0].Markers[0], and
    /// optionally places a sticker on the named board. tourType 0 and 1 both record stage "3N",
    /// while 2 records "3G". A position outside 0 to 19 keeps the existing markers, and then the
    /// plan is applied only if the first one is already a truck.
    /// </summary>
    public void SetTourMode(int tourType, int mailtruckSpawnPos,string board,int stickerPos,int theStickerAmt,int theStickerRoll) {

        if (mailtruckSpawnPos > -1 && mailtruckSpawnPos < 20) {
            ClearMarkers();

            CreateMailTruckPrefab(mailtruckSpawnPos);

            MoveDiceToNextPlayer(0, false);
        }
        if (Globals.Instance.players[0].Markers[0].mType == Marker.markerType.MAILTRUCK) {

            switch (tourType) {
                case 0:
                    Globals.Instance.players[0].Markers[0].travelPlan = Marker.travelType.TOUR;
                    Globals.Instance.players[0].AskTourMode = false;
                    Globals.Instance.players[0].Stage = "3N";
                    msgBnrHandler.DisplayMessage(Globals.Instance.players[0].Name + " is starting a normal tour with their mail truck");
                    LogAction(Globals.Instance.players[0].Name + " chose to send the mail truck on a normal tour");
                    break;
                case 1:
                    Globals.Instance.players[0].Markers[0].travelPlan = Marker.travelType.ALTTOUR;
                    Globals.Instance.players[0].AskTourMode = false;
                    Globals.Instance.players[0].Stage = "3N";
                    msgBnrHandler.DisplayMessage(Globals.Instance.players[0].Name + " is starting a normal tour with their mail truck");
                    LogAction(Globals.Instance.players[0].Name + " chose to send the mail truck on a normal tour");
                    break;
                case 2:
                    Globals.Instance.players[0].Markers[0].travelPlan = Marker.travelType.GRANDTOUR;
                    Globals.Instance.players[0].AskTourMode = false;
                    Globals.Instance.players[0].Stage = "3G";
                    msgBnrHandler.DisplayMessage(Globals.Instance.players[0].Name + " is sending the mail truck on a grand tour for bonus points!");
                    LogAction(Globals.Instance.players[0].Name + " chose to send the mail truck on a full Grand Tour for bonus points!!!");
                    break;
                default:
                    Debug.LogError("Error. tourType was not valid when SetTourMode() was called");
                    break;
            }
        }
        else {
            Debug.Log("ERROR. mailtruck not found when GoOnTour() was called");
        }

        //spawn sticker
        if (theStickerAmt > 0) {
            stickerAmt = theStickerAmt;
            stickerRoll = theStickerRoll;
            LogAction(Globals.Instance.players[0].Name + " just placed a sticker worth " + stickerAmt + " points! But can they land on it?");
            PlaceSticker(board, stickerPos);
        }
        DisplayDiceWindow();
    }

    /// <summary>
    /// Writes one player's stage, money, station money and points into summary row playerNum + 1.
    /// Money values get a "$" prefix.
    /// </summary>
    public void UpdatePlayerStatSummary(int playerNum, int stage, int money, int stationMoney, int points, int stationPoints) {



        int summaryPlayerNum = playerNum + 1;

        summaryStages[summaryPlayerNum].text = stage.ToString();
        summaryMoney[summaryPlayerNum].text = "$" + money.ToString();
        summaryStationMoney[summaryPlayerNum].text = "$" + stationMoney.ToString();
        summaryPoints[summaryPlayerNum].text = points.ToString();
    }

    /// <summary>
    /// Runs each frame. It counts down the turn timer, and separately delays a pending tutorial
    /// popup by MAXPOPUPDELAY seconds before opening it scrolled to the top.
    /// </summary>
    void Update() {

        //update countdown timer
        if (timerActive) {
            timer -= Time.deltaTime;
            // The "#" format rounds to a whole number, so 29.6 shows "30". Any value that rounds
            // to zero prints as an empty string, which is why the expiry branch writes "0" itself.
            timerText.text = timer.ToString("#");

            if (timer <= 0f) {
                timerActive = false;
                timerText.text = "0";
            }
        }

        //tutorial window popup delayer
        if (popupWindow) {
            if (WindowPopUpDelay > 0) {
                WindowPopUpDelay -= Time.deltaTime;
            }
            else {
                TutorialWindow.SetActive(true);
                // A scrollbar value of 1 is the top, so each new text starts from its first line.
                tutWindScrollBar.value = 1;
                WindowPopUpDelay = MAXPOPUPDELAY;
                popupWindow = false;
            }
        }



    }

    /// <summary>
    /// Forwards the roll request to the game server. The tutorial's own dice use RollDie.
    /// </summary>
    public void RequestRollDie() {

        GameServerController.Instance.RollDie();
    }

    /// <summary>
    /// Places the dice at seat curPlayerNum. A single die sits on the seat's spawn point. Two dice
    /// straddle it along x, each shifted by 1.5 × the x half-extent of die 0's first child mesh.
    /// For example, a half-extent of 0.4 gives an offset of 0.6 and centres 1.2 apart. Seats
    /// outside 0 to 3 only change die 1's visibility.
    /// </summary>
    public void MoveDiceToNextPlayer(int curPlayerNum, bool singleDie = true) {

        if (singleDie) {
            dice[1].gameObject.SetActive(false);
        }
        else {
            dice[1].gameObject.SetActive(true);
        }

        switch (curPlayerNum) {

            case 0:

                if (singleDie) {
                    dice[0].transform.position = diceSpawnPos[0].transform.position;
                }
                else {

                    float xOffset = dice[0].transform.GetChild(0).gameObject.GetComponent<MeshRenderer>().bounds.extents.x * 1.5f;
                    dice[0].transform.position = new Vector3(
                        diceSpawnPos[0].transform.position.x - xOffset,
                        diceSpawnPos[0].transform.position.y,
                        diceSpawnPos[0].transform.position.z);

                    dice[1].transform.position = new Vector3(
                        diceSpawnPos[0].transform.position.x + xOffset,
                        diceSpawnPos[0].transform.position.y,
                        diceSpawnPos[0].transform.position.z);
                }
                break;

            case 1:

                if (singleDie) {
                    dice[0].transform.position = diceSpawnPos[1].transform.position;
                }
                else {
                    float xOffset = dice[0].transform.GetChild(0).gameObject.GetComponent<MeshRenderer>().bounds.extents.x * 1.5f;
                    dice[0].transform.position = new Vector3(
                        diceSpawnPos[1].transform.position.x - xOffset,
                        diceSpawnPos[1].transform.position.y,
                        diceSpawnPos[1].transform.position.z);

                    dice[1].transform.position = new Vector3(
                        diceSpawnPos[1].transform.position.x + xOffset,
                        diceSpawnPos[1].transform.position.y,
                        diceSpawnPos[1].transform.position.z);
                }

                break;

            case 2:

                if (singleDie) {
                    dice[0].transform.position = diceSpawnPos[2].transform.position;
                }
                else {

                    float xOffset = dice[0].transform.GetChild(0).gameObject.GetComponent<MeshRenderer>().bounds.extents.x * 1.5f;
                    dice[0].transform.position = new Vector3(
                        diceSpawnPos[2].transform.position.x - xOffset,
                        diceSpawnPos[2].transform.position.y,
                        diceSpawnPos[2].transform.position.z);

                    dice[1].transform.position = new Vector3(
                        diceSpawnPos[2].transform.position.x + xOffset,
                        diceSpawnPos[2].transform.position.y,
                        diceSpawnPos[2].transform.position.z);
                }

                break;

            case 3:

                if (singleDie) {
                    dice[0].transform.position = diceSpawnPos[3].transform.position;
                }
                else {
                    float xOffset = dice[0].transform.GetChild(0).gameObject.GetComponent<MeshRenderer>().bounds.extents.x * 1.5f;
                    dice[0].transform.position = new Vector3(
                        diceSpawnPos[3].transform.position.x - xOffset,
                        diceSpawnPos[3].transform.position.y,
                        diceSpawnPos[3].transform.position.z);

                    dice[1].transform.position = new Vector3(
                        diceSpawnPos[3].transform.position.x + xOffset,
                        diceSpawnPos[3].transform.position.y,
                        diceSpawnPos[3].transform.position.z);
                }
                break;


        }

    }

    /// <summary>
    /// Coroutine for one scripted die. A roll of 1 to 6 sets die 0's face and stores curDieRoll for
    /// the split checks. It waits MAXPOPUPDELAY seconds, announces the roll, and then either jumps
    /// the only marker (stages 1 and 3) or opens the split window (stages 2 and 4). Other rolls
    /// only log.
    /// </summary>
    public IEnumerator RollDieAndMoveMarker(int roll) {

        if (roll > 0 && roll < 7) {
            // The cast relies on the roll number matching the Dice.DiceSide value for that face.
            dice[0].FaceUp = (Dice.DiceSide)roll;

            curDieRoll = roll;

            yield return StartCoroutine(Wait(MAXPOPUPDELAY));

            msgBnrHandler.DisplayDiceRoll(Globals.Instance.curPlayer.Name + " Rolled: " + roll);
            LogAction(Globals.Instance.curPlayer.Name + " Rolled: " + roll);

            Debug.Log("curStage: " + curStage);
            switch (curStage) {
                case 1:
                    //set jump target to correct position
                    Globals.Instance.curPlayer.Markers[0].SetJumpTarget(roll, true);

                    SoundHandler.Instance.PlayFootSteps();


                    break;

                case 2:
                    DisplaySplitWindow();
                    break;


                case 3:
                    //set jump target to correct position
                    Globals.Instance.curPlayer.Markers[0].SetJumpTarget(roll, true);

                    SoundHandler.Instance.PlayFootSteps();
                   

                    break;


                case 4:
                    DisplaySplitWindow();
                    break;
                default:
                    break;
            }

        }
        else {
            Debug.Log("invalid roll given to RollDiceTo(roll) method");
        }

    }

    /// <summary>
    /// Two-dice coroutine for the truck. It acts only when the current player's stage starts with
    /// "3" and both rolls are 1 to 6. It then sets both faces, waits, announces, and drives the
    /// single marker by the sum, so 6 and 6 drive 12 spaces. More than one marker only logs an
    /// error.
    /// </summary>
    public IEnumerator RollDiceAndMoveMailTruck(int firstRoll, int secondRoll) {

        if (Globals.Instance.curPlayer.Stage.Substring(0, 1) == "3") {


            if (firstRoll > 0 && firstRoll < 7 && secondRoll > 0 && secondRoll < 7) {
                dice[0].FaceUp = (Dice.DiceSide)firstRoll;
                dice[1].FaceUp = (Dice.DiceSide)secondRoll;

                yield return StartCoroutine(Wait(MAXPOPUPDELAY));

                msgBnrHandler.DisplayMessage(Globals.Instance.curPlayer.Name + " Rolled: " + firstRoll + ", " + secondRoll);
                LogAction(Globals.Instance.curPlayer.Name + " Rolled: " + firstRoll + ", " + secondRoll);

                if (Globals.Instance.curPlayer.Markers.Count == 1) {


                    Globals.Instance.curPlayer.Markers[0].SetDriveTarget(firstRoll + secondRoll, true);
                }
                else {
                    Debug.Log("Error. curPlayer.Markers.Count != 1 when RollDiceAndMoveMailTruck() was called");
                }


            }
            else {
                Debug.Log("invalid roll given to RollDiceTo(firstRoll,secondRoll) method");
            }

        }
    }

    //displays a window so the player can choose to move their markers their specified amounts
    void DisplaySplitWindow() {


        //set name and color of move boxes
        
        SetSplitWindow(Globals.Instance.curPlayer.Markers[0].mType, Globals.Instance.curPlayer.Markers[1].mType, Marker.markerType.NOTSET);


    }

    /// <summary>
    /// Shows the occupied-space alert and reopens the split window so the player can choose another
    /// split.
    /// </summary>
    public void DisplayInvalidMoveError() {


        alertWindow.SetActive(true);
        alertMsg.text = "You cannot land on a space occupied by another marker. Please choose again";
        SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.ALERT);

        DisplaySplitWindow();

    }

    void TellServerMarkerMoveAmounts(List<Marker> curPlayerMarkers, List<int> moveAmts) {


        GameServerController.Instance.TellServerMoveMarkerAmounts(curPlayerMarkers, moveAmts);

    }

    /// <summary>
    /// Pairs markerTypes[i] with moveAmnts[i] by index. Every current-player marker of that type
    /// jumps by the amount, so a type absent from the list does not move. The two lists must be the
    /// same length or at least as long as markerTypes.
    /// </summary>
    public void MoveMarkersFromServerAmounts(List<Marker.markerType> markerTypes, List<int> moveAmnts) {

        for (int i = 0; i < markerTypes.Count; i++) {

            for (int j = 0; j < Globals.Instance.curPlayer.Markers.Count; j++) {

                if (Globals.Instance.curPlayer.Markers[j].mType == markerTypes[i]) {
                    Globals.Instance.curPlayer.Markers[j].SetJumpTarget(moveAmnts[i], true);
                }

            }

        }


        SoundHandler.Instance.PlayFootSteps();

    }

    /// <summary>
    /// Runs only for the local player's turn. Once no marker is still jumping, it reports every
    /// marker's landing node to the server in marker order and clears curDieRoll.
    /// </summary>
    public void SendMarkerLocations() {

        if (Globals.Instance.myPlayer.Color == Globals.Instance.curPlayer.Color) {

            //check if all markers have landed
            bool notLanded = false;

            for (int i = 0; i < Globals.Instance.curPlayer.Markers.Count; i++) {
                if (Globals.Instance.curPlayer.Markers[i].Jumping) {
                    notLanded = true;
                }

            }

            //all markers landed??
            if (!notLanded) {

                List<int> markerPositions = new List<int>();

                for (int i = 0; i < Globals.Instance.curPlayer.Markers.Count; i++) {
                    string name = Globals.Instance.curPlayer.Markers[i].JumpTarget.name;
                    // Node objects are named "Node" plus their index, so "Node12".Substring(4)
                    // yields 12.
                    int pos = int.Parse(name.Substring(4));
                    markerPositions.Add(pos);
                }


                GameServerController.Instance.CheckSpotsLanded(Globals.Instance.curPlayer.Markers, markerPositions);
                curDieRoll = 0;
            }


        }
    }

    /// <summary>
    /// Snaps current-player marker i onto node pos of the named board as reported by the server. It
    /// decrements the marker count of the node it was targeting and increments the new one, so node
    /// counts stay in step with marker positions. board must be a lower-case colour name.
    /// </summary>
    public void ForceMarkerToServerLoc(int i, string board, int pos) {


        Marker curMarker = Globals.Instance.curPlayer.Markers[i];
        Player temp = new Player();

        switch (board) {

            case "navy":
                temp = Globals.Instance.players[0];
                break;
            case "cyan":
                temp = Globals.Instance.players[1];
                break;
            case "red":
                temp = Globals.Instance.players[2];
                break;
            case "silver":
                temp = Globals.Instance.players[3];
                break;
            default:
                break;
        }

        //find node at server's spot and set it to that node
        //make sure to decrement the old nodes marker amt value
        Node newNode = temp.NodesParent.transform.FindChild("Node" + pos).GetComponent<Node>();

        curMarker.JumpTarget.markerAmt--;
        curMarker.transform.position = newNode.transform.position;
        newNode.markerAmt++;
        curMarker.JumpTarget = newNode;

    }

    //sends a marker to start position. Used for when a marker lands on an occuppied space
    public void SendMarkerBackToStart(int playerNum, Marker.markerType type) {

        // Every marker of the given type on that player is sent home, which can be more than one
        // if duplicates exist.
        if (playerNum > -1 && playerNum < 4) {
            for (int i = 0; i < Globals.Instance.players[playerNum].Markers.Count; i++) {
                Marker temp = Globals.Instance.players[playerNum].Markers[i];
                if (temp.mType == type) {
                    // The count is decremented only when positive, so it never goes below zero.
                    if (temp.JumpTarget.markerAmt > 0) {
                        temp.JumpTarget.markerAmt--;
                    }
                    // The markers parent's position is the start spot. InitJump is then called on
                    // the marker at that spot.
                    temp.transform.position = temp.transform.parent.position;
                    temp.InitJump();

                    //ask player what mode they want tour to play out
                    if (temp.mType == Marker.markerType.MAILTRUCK) {

                        Globals.Instance.players[playerNum].AskTourMode = true;
                    }

                    // Markers already on Node0 push this one outward so they don't overlap. For
                    // example, two navy markers there move it 2 × STARTPOSOFFSET = 4 units toward
                    // −z.
                    int markerAmt = Globals.Instance.players[playerNum].NodesParent.transform.FindChild("Node0").GetComponent<Node>().markerAmt;
                    if (markerAmt > 0) {
                        Vector3 newPos = temp.transform.position;

                        switch (Globals.Instance.players[playerNum].Color) {
                            case Globals.turn.NAVY:
                                newPos.z -= STARTPOSOFFSET * markerAmt;
                                break;
                            case Globals.turn.CYAN:
                                newPos.x -= STARTPOSOFFSET * markerAmt;
                                break;
                            case Globals.turn.RED:
                                newPos.z += STARTPOSOFFSET * markerAmt;
                                break;
                            case Globals.turn.SILVER:
                                newPos.x += STARTPOSOFFSET * markerAmt;
                                break;
                            default:
                                break;
                        }

                        temp.transform.position = newPos;
                    }
                    //increment the markeramt at the start node
                    Globals.Instance.players[playerNum].NodesParent.transform.FindChild("Node0").GetComponent<Node>().markerAmt++;




                    SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.HITANOTHERPLAYER1);

                }

            }
        }
        else {
            Debug.Log("ERROR. SendMarkerBackToStart() was given a playernumber that is not 0, 1, 2 or 3");
        }
    }

    /// <summary>
    /// Returns the lower-case name of the marker the local player would receive next: "sandra" then
    /// "lisa" before Tom's tour, "darren" then "sandra" after it. An empty string means three or
    /// more markers are already out. ClickPromptYes sends this name to the server.
    /// </summary>
    public string GetNextPlayerToSpawn() {

        if (!Globals.Instance.myPlayer.TomStartedTour) {



            if (Globals.Instance.myPlayer.Markers.Count == 1) {
                return Marker.markerType.SANDRA.ToString().ToLower();
            }
            else if (Globals.Instance.myPlayer.Markers.Count == 2) {
                return Marker.markerType.LISA.ToString().ToLower();
            }
            else {
                Debug.Log(Globals.Instance.curPlayer.Name + " already has 3 markers!");
            }

        }
        else {
            if (Globals.Instance.myPlayer.Markers.Count == 1) {
                return Marker.markerType.DARREN.ToString().ToLower();
            }
            else if (Globals.Instance.myPlayer.Markers.Count == 2) {
                return Marker.markerType.SANDRA.ToString().ToLower();

            }
            else {
                Debug.Log(Globals.Instance.myPlayer.Name + " already has 3 markers!");
            }

        }

        return string.Empty;

    }

    /// <summary>
    /// Gives the current player their next marker, following the same order as
    /// GetNextPlayerToSpawn, and logs it. With three markers it only logs.
    /// </summary>
    public void SpawnExtraPlayer() {

        if (!Globals.Instance.curPlayer.TomStartedTour) {



            if (Globals.Instance.curPlayer.Markers.Count == 1) {
                CreateMarkerPrefab(Marker.markerType.SANDRA);
                LogAction(Globals.Instance.curPlayer.Name + " now has Sandra!");
            }
            else if (Globals.Instance.curPlayer.Markers.Count == 2) {
                CreateMarkerPrefab(Marker.markerType.LISA);
                LogAction(Globals.Instance.curPlayer.Name + " now has Lisa!");
            }
            else {
                Debug.Log(Globals.Instance.curPlayer.Name + " already has 3 markers!");
            }

        }
        else {
            if (Globals.Instance.curPlayer.Markers.Count == 1) {
                CreateMarkerPrefab(Marker.markerType.DARREN);
                LogAction(Globals.Instance.curPlayer.Name + " now has Darren!");
            }
            else if (Globals.Instance.curPlayer.Markers.Count == 2) {
                //find out if marker is sandra or darren and spawn the one they dont have( this looks for bug where darren and sandra were both spawned)
                if (Globals.Instance.curPlayer.Markers[1].mType == Marker.markerType.DARREN) {
                    CreateMarkerPrefab(Marker.markerType.SANDRA);
                    LogAction(Globals.Instance.curPlayer.Name + " now has Sandra!");
                }
                else {
                    CreateMarkerPrefab(Marker.markerType.DARREN);
                    LogAction(Globals.Instance.curPlayer.Name + " now has Darren!");
                }



            }
            else {
                Debug.Log(Globals.Instance.curPlayer.Name + " already has 3 markers!");
            }

        }
    }

    /// <summary>
    /// Creates the named marker when the current player has fewer than three. Names are compared
    /// case-insensitively, and an unrecognised name adds nothing.
    /// </summary>
    public void SpawnExtraPlayer(string markerName) {

        if (Globals.Instance.curPlayer.Markers.Count < 3) {

            switch (markerName.ToLower()) {
                case "sandra":
                    CreateMarkerPrefab(Marker.markerType.SANDRA);
                    break;
                case "lisa":
                    CreateMarkerPrefab(Marker.markerType.LISA);
                    break;
                case "darren":
                    CreateMarkerPrefab(Marker.markerType.DARREN);
                    break;
                default:
                    break;
            }
        }
        else {
            Debug.Log(Globals.Instance.curPlayer.Name + " already has 3 markers!");
        }

    }

    /// <summary>
    /// Destroys the current player's marker objects, empties their list and zeroes the marker count
    /// of every node on their board. Every child of NodesParent must carry a Node component.
    /// </summary>
    public void ClearMarkers() {

        for (int i = 0; i < Globals.Instance.curPlayer.Markers.Count; i++) {

            Destroy(Globals.Instance.curPlayer.Markers[i].gameObject);
        }

        //remove markers from list
        Globals.Instance.curPlayer.Markers.Clear();

        //set all nodes markerAmt to 0
        for (int i = 0; i < Globals.Instance.curPlayer.NodesParent.transform.childCount; i++) {
            Globals.Instance.curPlayer.NodesParent.transform.GetChild(i).GetComponent<Node>().markerAmt = 0;
        }
    }

    /// <summary>
    /// Same clearing, but for whichever players' colour enum name matches playerColor
    /// case-insensitively. A colour matching no player changes nothing.
    /// </summary>
    public void ClearMarkers(string playerColor) {

        for (int i = 0; i < Globals.Instance.players.Length; i++) {
            if (playerColor.ToLower() == Globals.Instance.players[i].Color.ToString().ToLower()) {
                Player temp = Globals.Instance.players[i];

                for (int j = 0; j < temp.Markers.Count; j++) {

                    Destroy(temp.Markers[j].gameObject);
                }

                //remove markers from list
                temp.Markers.Clear();

                //set all nodes markerAmt to 0
                for (int j = 0; j < temp.NodesParent.transform.childCount; j++) {
                    temp.NodesParent.transform.GetChild(j).GetComponent<Node>().markerAmt = 0;
                }
            }
        }
    }

    //spawns a mailbox at given node
    public void SpawnMailbox(string color, int node) {

        // The colour is lowered, so "Navy" works. It places the mailbox on that board's Node<node>
        // and calls AddMailBox on the matching player. An unknown colour spawns nothing.
        switch (color.ToLower()) {
            case "navy":
            Globals.Instance.players[0].NodesParent.transform.FindChild("Node" + node).GetComponent<Node>().PlaceMailbox(Globals.turn.NAVY);
                Globals.Instance.players[0].AddMailBox();
                break;
            case "cyan":
            Globals.Instance.players[1].NodesParent.transform.FindChild("Node" + node).GetComponent<Node>().PlaceMailbox(Globals.turn.CYAN);
                Globals.Instance.players[1].AddMailBox();
                break;
            case "red":
            Globals.Instance.players[2].NodesParent.transform.FindChild("Node" + node).GetComponent<Node>().PlaceMailbox(Globals.turn.RED);
                Globals.Instance.players[2].AddMailBox();
                break;
            case "silver":
            Globals.Instance.players[3].NodesParent.transform.FindChild("Node" + node).GetComponent<Node>().PlaceMailbox(Globals.turn.SILVER);
                Globals.Instance.players[3].AddMailBox();
                break;
            default:
                break;
        }

    }
    //Places a sticker with amt text at specified node;
    public void PlaceSticker(string color, int node) {

        // Spawns a sticker on a board node. Its label shows whole thousands, for example 6000 as
        // "6K" and 2500 as "2K" through integer division. The current player is recorded as the
        // sticker's owner, and any mailbox on that node is hidden until RemoveSticker restores it.
        GameObject sticker = Instantiate(Resources.Load<GameObject>("Prefabs/Sticker"));

        string name = sticker.name;
        // Unity names instantiated copies with a trailing "(Clone)", 7 characters, which this
        // strips.
        sticker.name = name.Substring(0, name.Length - 7);

        //get node
        Transform nodeTran = sticker.transform;

        switch (color.ToLower()) {
            case "navy":
                nodeTran = Globals.Instance.players[0].NodesParent.transform.FindChild("Node" + node);
                break;
            case "cyan":
                nodeTran = Globals.Instance.players[1].NodesParent.transform.FindChild("Node" + node);
                break;
            case "red":
                nodeTran = Globals.Instance.players[2].NodesParent.transform.FindChild("Node" + node);
                break;
            case "silver":
                nodeTran = Globals.Instance.players[3].NodesParent.transform.FindChild("Node" + node);
                break;
            default:
                break;
        }

        //set sticker prefab and script info
        Globals.Instance.curPlayer.PlacedSticker = true;
        Globals.Instance.curPlayer.Sticker = sticker;
        sticker.transform.FindChild("Amt").GetComponent<TextMesh>().text = (stickerAmt / 1000) + "K";
        sticker.transform.parent = nodeTran;
        sticker.transform.position = nodeTran.position;

        //disable mailbox if one was on the space
        if (nodeTran.GetComponent<Node>().hasMailbox) {
            nodeTran.FindChild("Mailbox").gameObject.SetActive(false);
        }

        msgBnrHandler.DisplayDiceRoll(Globals.Instance.curPlayer.Name + " needs a " + stickerRoll + " to land on the " + stickerAmt + " sticker!");
        LogAction(Globals.Instance.curPlayer.Name + " needs a " + stickerRoll + " to land on the " + stickerAmt + " sticker!");
    }

    /// <summary>
    /// Awards the sticker's points (reason 11) if landed, else logs a miss. In both cases it
    /// reshows a hidden mailbox, destroys the sticker and resets the sticker state and banner. The
    /// current player must own a placed sticker, since its parent node is read.
    /// </summary>
    public void RemoveSticker(bool landed, int theStickerAmt) {

        if (landed) {
            GivePoints(theStickerAmt, 11);
        }
        else {
            LogAction(Globals.Instance.curPlayer.Name + " did not land on the sticker. Better luck next time!");
        }



        //enable mailbox if one was on the space
        if (Globals.Instance.curPlayer.Sticker.transform.parent.GetComponent<Node>().hasMailbox) {
            Globals.Instance.curPlayer.Sticker.transform.parent.FindChild("Mailbox").gameObject.SetActive(true);
        }
        Destroy(Globals.Instance.curPlayer.Sticker);
        Globals.Instance.curPlayer.Sticker = null;
        Globals.Instance.curPlayer.PlacedSticker = false;
        stickerAmt = 0;
        stickerRoll = 0;

        //hide message banner
        msgBnrHandler.HideWindow();
    }

    /// <summary>
    /// Applies one money event to the player whose colour enum name, lowered, equals playerColor.
    /// The argument must therefore already be lower case, and an unmatched colour logs and returns
    /// without touching money. Whatever the event adds, money and station money are finally
    /// overwritten with totalMoney and totalStationMoney. For example, NORMAL with 100 and 100 on a
    /// player holding 40 and 0 yields 140 and 100 when those totals are passed.
    /// </summary>
    public void GiveMoney(string playerColor, int moneyGained, int stationMoneyGained, TutorialHandler.moneyEvent specialEvent, int totalMoney, int totalStationMoney) {

        //get player reference
        int startMoney = 100;
        int bonus = 0;
        Player p = null;

        for (int i = 0; i < Globals.Instance.players.Length; i++) {
            if (Globals.Instance.players[i].Color.ToString().ToLower() == playerColor) {
                p = Globals.Instance.players[i];
                break;
            }
        }

        if (p == null) {
            Debug.LogError("Failed to GiveMoney to player due to player being null");
            return;
        }

        switch (specialEvent) {
            case moneyEvent.DARRENPASSEDSTART:

                if (moneyGained > 0) {

                    msgBnrHandler.DisplayMessage(p.Name + "'s Darren just earned $" + startMoney + " for passing start!");
                    LogAction(p.Name + "'s Darren just earned $" + startMoney + " for passing start!");

                    p.Money += moneyGained;

                    //additional money earned by landing on bills
                    bonus = moneyGained - startMoney;
                    if (bonus > 0) {
                        msgBnrHandler.DisplayMessage(p.Name + " collected $" + bonus);
                        LogAction(p.Name + " collected $" + bonus);
                    }

                    SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.EARNMONEY);
                }
                else {
                    Debug.Log("darren passed start but moneygained was <= 0");
                }

                break;

            case moneyEvent.DARRENLANDEDONSTART:

                if (moneyGained > 0 && stationMoneyGained > 0) {

                    msgBnrHandler.DisplayMessage(p.Name + "'s Darren just earned $" + startMoney + " and sent $" + stationMoneyGained + " to their station!");
                    LogAction(p.Name + "'s Darren just earned $" + startMoney + " and sent $" + stationMoneyGained + " to their station!");

                    p.Money += moneyGained;
                    p.StationMoney += stationMoneyGained;

                    SpawnMoney(stationMoneyGained, p.Color.ToString().ToLower());

                    bonus = moneyGained - startMoney;
                    if (bonus > 0) {
                        msgBnrHandler.DisplayMessage(p.Name + " collected $" + bonus);
                        LogAction(p.Name + " collected $" + bonus);
                    }



                    SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.EARNMONEY);
                }
                else {
                    Debug.Log("darren landed on start but moneygained or stationmoneygained was <= 0");
                }

                break;

            case moneyEvent.TOMPASSEDSTART:
                if (moneyGained > 0) {
                    msgBnrHandler.DisplayMessage("Tom collected $" + moneyGained + " from " + p.Name + "'s station by passing start");
                    LogAction("Tom collected $" + moneyGained + " from " + p.Name + "'s station by passing start");
                    p.Money += moneyGained;
                    // Tom's start pass empties the station. Its navy bill stack is removed,
                    // regardless of the player's colour.
                    p.StationMoney = 0;

                    ClearMoneyGOs("navy");
                    SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.EARNMONEY);

                }
                else {
                    Debug.Log("Tom passed start but moneygained was <= 0");
                }
                break;

            case moneyEvent.TOMLANDEDONSTART:

                if (moneyGained > 0) {

                    //calculate bonus money
                    bonus = moneyGained - startMoney;

                    msgBnrHandler.DisplayMessage("Tom collected $" + bonus + " from " + p.Name + "'s station and got a bonus $" + startMoney + " for landing on start!");
                    LogAction("Tom collected $" + bonus + " from " + p.Name + "'s station and got a bonus $" + startMoney + " for landing on start!");

                    p.Money += moneyGained;
                    p.StationMoney = 0;
                    ClearMoneyGOs(p.Color.ToString().ToLower());
                    SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.EARNMONEY);

                }
                else {
                    Debug.Log("tom landed on start but moneygained was <= 0");
                }

                break;

            case moneyEvent.WINJACKPOT:

                if (moneyGained == 0) {

                    msgBnrHandler.DisplayMessage(p.Name + " just landed on the jackpot, but it was empty!");
                    LogAction(p.Name + " landed on the jackpot, but it was empty!");
                }
                else {
                    p.Money += moneyGained;
                    msgBnrHandler.DisplayMessage(p.Name + " just won $" + moneyGained + " in the jackpot!!!");
                    LogAction(p.Name + " won $" + moneyGained + " in the jackpot!");
                    SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.YOUWINPOT);

                }

                // Whether won or empty, the jackpot resets to 0 and its bills are cleared, so a
                // later SetJackpot spawns its full new amount.
                jackpot = 0;
                jackpotMoneyText.text = "$" + jackpot.ToString();
                ClearMoneyGOs("jackpot");
                break;

            case moneyEvent.NORMAL:

                // NORMAL adds each positive part on its own. Only station money spawns bills, on
                // the player's stack.
                if (moneyGained > 0) {
                    p.Money += moneyGained;
                    msgBnrHandler.DisplayMessage(p.Name + " collected $" + moneyGained);
                    LogAction(p.Name + " collected $" + moneyGained);
                    SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.EARNMONEY);
                }

                if (stationMoneyGained > 0) {
                    p.StationMoney += stationMoneyGained;
                    LogAction(p.Name + " stored $" + stationMoneyGained + " in their station");

                    SpawnMoney(stationMoneyGained, p.Color.ToString().ToLower());
                }

                break;
            default:
                break;
        }

        //set money to the value the server says it is( used to correct errors)
        if (p.Money != totalMoney) {
            p.Money = totalMoney;
        }
        if (p.StationMoney != totalStationMoney) {
            p.StationMoney = totalStationMoney;
        }

    }

    /// <summary>
    /// Adds amount to the current player's points before building the message, so points are
    /// credited even for an unknown reason code, which only leaves the message empty. reason 0 to
    /// 11 picks the announced cause; the sticker uses 11.
    /// </summary>
    public void GivePoints(int amount, int reason) {

        Globals.Instance.curPlayer.Points += amount;

        string msg = string.Empty;

        switch (reason) {
            case 0:
                msg = Globals.Instance.curPlayer.Name + " earned " + amount + " points for completing stage 1 first!!!";
                break;
            case 1:
                msg = Globals.Instance.curPlayer.Name + " earned " + amount + " points for winning the jackpot!!!";
                break;
            case 2:
                msg = Globals.Instance.curPlayer.Name + " earned " + amount + " points for completing stage 2 first!!!";
                break;
            case 3:
                msg = Globals.Instance.curPlayer.Name + " earned " + amount + " points for completing the grand tour!!!";
                break;
            case 4:
                msg = Globals.Instance.curPlayer.Name + " earned " + amount + " points for hitting another marker with the mailtruck!!!";
                break;
            case 5:
                msg = Globals.Instance.curPlayer.Name + " earned " + amount + " points for getting max markers on the board first!!!";
                break;
            case 6:
                msg = Globals.Instance.curPlayer.Name + " earned " + amount + " points for landing all 3 markers on a mailbox!!!";
                break;
            case 7:
                msg = Globals.Instance.curPlayer.Name + " earned " + amount + " points for winning after completing stage 1 last!!!";
                break;
            case 8:
                msg = Globals.Instance.curPlayer.Name + " earned " + amount + " points for winning after completing stage 2 last!!!";
                break;
            case 9:
                msg = Globals.Instance.curPlayer.Name + " earned " + amount + " points for winning!!!";
                break;
            case 10:
                msg = Globals.Instance.curPlayer.Name + " earned " + amount + " points for natural rolling on Extra Player with max markers!!!";
                break;
            case 11:
                msg = Globals.Instance.curPlayer.Name + " just landed on the sticker and earned  " + amount + " points!!!";
                break;

            default:
                break;
        }

        msgBnrHandler.DisplayMessage(msg);
        LogAction(msg);
    }

    /// <summary>
    /// Sets the jackpot to amount and stacks bills for the difference only. It logs when the total
    /// crosses into a higher multiple of 250. For example, 240 to 340 gives floor values 0 and 1,
    /// so it logs "$250 or higher" and stacks a $100 bill. A lower amount gives a negative
    /// difference, and SpawnMoney then adds no bills.
    /// </summary>
    public void SetJackpot(int amount) {

        float curJakHund = Mathf.Floor(jackpot / 250f);//used to figure out when jackpot goes past a 250. eg. 1250 ,2250
        float newJakHund = Mathf.Floor(amount / 250f);

        if (newJakHund > curJakHund) {
            LogAction("Jackpot is now $" + (newJakHund * 250f) + " or higher!");
        }

        int newMoney = amount - jackpot;
        jackpot = amount;
        jackpotMoneyText.text = "$" + jackpot.ToString();
        SpawnMoney(newMoney, "jackpot");
    }

    /// <summary>
    /// Breaks money into $500, $100, $40 and $20 bills by repeated division and stacks them under
    /// the named child of "Money Spawn Points": 20s first, then 40s, 100s and 500s. For example,
    /// 340 becomes 3 × 100 and 1 × 40. A remainder below 20, such as the 10 left from 30, gets no
    /// bill, and a negative amount spawns nothing.
    /// </summary>
    public void SpawnMoney(int money, string parentName) {

        int bill100 = 0;
        int bill40 = 0;
        int bill20 = 0;
        int bill500 = 0;
        bool bill20s = false;
        bool bill40s = false;
        int billAmt = 0;


        //long division money by bills( 500, 100, 40, 20s)
        bill500 = money / 500;
        money -= (bill500 * 500);

        bill100 = money / 100;
        money -= (bill100 * 100);

        bill40 = money / 40;
        money -= (bill40 * 40);
        if (bill40 > 0) {
            billAmt++;
            bill40s = true;
        }

        bill20 = money / 20;
        money -= (bill20 * 20);
        if (bill20 > 0) {
            billAmt++;
            bill20s = true;
        }


        if (bill100 > 0) {
            billAmt++;
        }

        if (bill500 > 0) {
            billAmt++;
        }


        GameObject parent = GameObject.Find("Money Spawn Points").transform.FindChild(parentName).gameObject;

        Spawn20s(bill20, billAmt, parent);
        Spawn40s(bill40, billAmt, parent, bill20s);
        Spawn100s(bill100, billAmt, parent, bill20s, bill40s);
        Spawn500s(bill500, billAmt, parent);

    }

    /// <summary>
    /// Destroys every bill under the named spawn point and resets that stack's running count, so
    /// the next bills start at the bottom. Destroy is deferred to the end of the frame, so the
    /// index loop still visits every child.
    /// </summary>
    void ClearMoneyGOs(string parentName) {

        Debug.Log("parent name: " + parentName);
        GameObject parent = GameObject.Find("Money Spawn Points").transform.FindChild(parentName).gameObject;

        for (int i = 0; i < parent.transform.childCount; i++) {
            Destroy(parent.transform.GetChild(i).transform.gameObject);
        }

        switch (parentName) {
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
            default:
                break;
        }


    }

    /// <summary>
    /// Stacks amt $20 bills under parent. The vertical offset starts from the parent's stored
    /// count, using 1.05 × the first new bill's y half-extent per slot, and the grown count is
    /// written back. The parent's object name must be one of the five stack names for the count to
    /// be read and saved.
    /// </summary>
    void Spawn20s(int amt, int billAmt, GameObject parent) {

        Vector3 extents = new Vector3();

        int curPos = 0;

        switch (parent.gameObject.name) {
            case "jackpot":
                curPos = curJackpotBillAmt;
                break;
            case "navy":
                curPos = curNavyBillAmt;
                break;
            case "cyan":
                curPos = curCyanBillAmt;
                break;
            case "red":
                curPos = curRedBillAmt;
                break;
            case "silver":
                curPos = curSilverBillAmt;
                break;
            default:
                break;
        }



        for (int i = 0; i < amt; i++) {

            GameObject newMoney = Instantiate(Resources.Load<GameObject>("Prefabs/Money20"));
            SpriteRenderer sr = newMoney.GetComponent<SpriteRenderer>();

            newMoney.transform.parent = parent.transform;
            newMoney.transform.position = parent.transform.position;

            if (i == 0) {
                extents = sr.bounds.extents;
            }

            Vector3 newPos = newMoney.transform.position;
            // For example, with an existing count of 3 and a half-extent of 0.1, the next bill
            // rises 0.315 above the spawn point.
            newPos.y += (extents.y * 1.05f * curPos);

            newMoney.transform.position = newPos;
            newMoney.transform.rotation = new Quaternion(0f, 0f, 0f, 0f);

            curPos++;
        }

        //store new money pos
        switch (parent.gameObject.name) {
            case "jackpot":
                curJackpotBillAmt = curPos;
                break;
            case "navy":
                curNavyBillAmt = curPos;
                break;
            case "cyan":
                curCyanBillAmt = curPos;
                break;
            case "red":
                curRedBillAmt = curPos;
                break;
            case "silver":
                curSilverBillAmt = curPos;
                break;
            default:
                break;
        }


    }

    /// <summary>
    /// Same stacking as Spawn20s for $40 bills. It continues from the count that Spawn20s just
    /// saved, so 40s sit above the new 20s.
    /// </summary>
    void Spawn40s(int amt, int billAmt, GameObject parent, bool is20s) {

        Vector3 extents = new Vector3();
        int curPos = 0;

        switch (parent.gameObject.name) {
            case "jackpot":
                curPos = curJackpotBillAmt;
                break;
            case "navy":
                curPos = curNavyBillAmt;
                break;
            case "cyan":
                curPos = curCyanBillAmt;
                break;
            case "red":
                curPos = curRedBillAmt;
                break;
            case "silver":
                curPos = curSilverBillAmt;
                break;
            default:
                break;
        }

        for (int i = 0; i < amt; i++) {

            GameObject newMoney = Instantiate(Resources.Load<GameObject>("Prefabs/Money40"));
            SpriteRenderer sr = newMoney.GetComponent<SpriteRenderer>();

            newMoney.transform.parent = parent.transform;
            newMoney.transform.position = parent.transform.position;

            if (i == 0) {
                extents = sr.bounds.extents;
            }

            Vector3 newPos = newMoney.transform.position;
            newPos.y += extents.y * 1.05f * curPos;

            newMoney.transform.position = newPos;
            newMoney.transform.rotation = new Quaternion(0f, 0f, 0f, 0f);

            curPos++;
        }

        switch (parent.gameObject.name) {
            case "jackpot":
                curJackpotBillAmt = curPos;
                break;
            case "navy":
                curNavyBillAmt = curPos;
                break;
            case "cyan":
                curCyanBillAmt = curPos;
                break;
            case "red":
                curRedBillAmt = curPos;
                break;
            case "silver":
                curSilverBillAmt = curPos;
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Same stacking for $100 bills, continuing above any 20s and 40s spawned in the same
    /// SpawnMoney call.
    /// </summary>
    void Spawn100s(int amt, int billAmt, GameObject parent, bool is20s, bool is40s) {

        Vector3 extents = new Vector3();

        int curPos = 0;

        switch (parent.gameObject.name) {
            case "jackpot":
                curPos = curJackpotBillAmt;
                break;
            case "navy":
                curPos = curNavyBillAmt;
                break;
            case "cyan":
                curPos = curCyanBillAmt;
                break;
            case "red":
                curPos = curRedBillAmt;
                break;
            case "silver":
                curPos = curSilverBillAmt;
                break;
            default:
                break;
        }

        for (int i = 0; i < amt; i++) {

            GameObject newMoney = Instantiate(Resources.Load<GameObject>("Prefabs/Money100"));
            SpriteRenderer sr = newMoney.GetComponent<SpriteRenderer>();

            newMoney.transform.parent = parent.transform;
            newMoney.transform.position = parent.transform.position;

            if (i == 0) {
                extents = sr.bounds.extents;
            }

            Vector3 newPos = newMoney.transform.position;
            newPos.y += extents.y * 1.05f * curPos;
            newMoney.transform.position = newPos;
            newMoney.transform.rotation = new Quaternion(0f, 0f, 0f, 0f);

            curPos++;
        }

        switch (parent.gameObject.name) {
            case "jackpot":
                curJackpotBillAmt = curPos;
                break;
            case "navy":
                curNavyBillAmt = curPos;
                break;
            case "cyan":
                curCyanBillAmt = curPos;
                break;
            case "red":
                curRedBillAmt = curPos;
                break;
            case "silver":
                curSilverBillAmt = curPos;
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Same stacking for $500 bills, placed last and therefore on top of the pile for this call.
    /// </summary>
    void Spawn500s(int amt, int billAmt, GameObject parent) {

        Vector3 extents = new Vector3();

        int curPos = 0;

        switch (parent.gameObject.name) {
            case "jackpot":
                curPos = curJackpotBillAmt;
                break;
            case "navy":
                curPos = curNavyBillAmt;
                break;
            case "cyan":
                curPos = curCyanBillAmt;
                break;
            case "red":
                curPos = curRedBillAmt;
                break;
            case "silver":
                curPos = curSilverBillAmt;
                break;
            default:
                break;
        }

        for (int i = 0; i < amt; i++) {
            GameObject newMoney = Instantiate(Resources.Load<GameObject>("Prefabs/Money500"));
            SpriteRenderer sr = newMoney.GetComponent<SpriteRenderer>();

            newMoney.transform.parent = parent.transform;
            newMoney.transform.position = parent.transform.position;

            if (i == 0) {
                extents = sr.bounds.extents;
            }

            Vector3 newPos = newMoney.transform.position;
            newPos.y += extents.y * 1.05f * curPos;
            newMoney.transform.position = newPos;
            newMoney.transform.rotation = new Quaternion(0f, 0f, 0f, 0f);

            curPos++;
        }

        switch (parent.gameObject.name) {
            case "jackpot":
                curJackpotBillAmt = curPos;
                break;
            case "navy":
                curNavyBillAmt = curPos;
                break;
            case "cyan":
                curCyanBillAmt = curPos;
                break;
            case "red":
                curRedBillAmt = curPos;
                break;
            case "silver":
                curSilverBillAmt = curPos;
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Makes the named colour the current player: an unknown colour keeps the previous index. It
    /// rotates the view to boardLoc and moves the dice there. Players whose stage starts with "3"
    /// get two dice, everyone else one.
    /// </summary>
    public void ChangeTurn(string colorOfNextTurn, int boardLoc) {
        switch (colorOfNextTurn.ToLower()) {

            case "navy":
                Globals.Instance.curPlayerNum = 0;
                break;
            case "cyan":
                Globals.Instance.curPlayerNum = 1;
                break;
            case "red":
                Globals.Instance.curPlayerNum = 2;
                break;
            case "silver":
                Globals.Instance.curPlayerNum = 3;
                break;
            default:
                break;
        }

        Globals.Instance.curPlayer = Globals.Instance.players[Globals.Instance.curPlayerNum];

        LogAction("It's now " + Globals.Instance.curPlayer.Name + "'s turn");
        curPlayerText.text = Globals.Instance.curPlayer.Name + "'s";

        viewScript.RotateView(boardLoc);

        //move dice if marker is npt mailtruck
        if (Globals.Instance.curPlayer.Stage.Substring(0, 1) != "3") {
            MoveDiceToNextPlayer(boardLoc);
        }
        else {
            MoveDiceToNextPlayer(boardLoc, false);
        }

    }

    //spawns a new instance of the correct individual marker prefab
    void CreateMarkerPrefab(Marker.markerType mType) {

        // Starts as this object so the name trimming below always has a value. In the default case
        // it would trim and reparent the handler itself.
        GameObject temp = gameObject;

        switch (mType) {
            case Marker.markerType.DARREN:
                temp = Instantiate(Resources.Load<GameObject>("Prefabs/Darren Marker"));
                break;
            case Marker.markerType.LISA:
                temp = Instantiate(Resources.Load<GameObject>("Prefabs/Lisa Marker"));
                break;

            case Marker.markerType.SANDRA:
                temp = Instantiate(Resources.Load<GameObject>("Prefabs/Sandra Marker"));
                break;
            case Marker.markerType.TOM:
                temp = Instantiate(Resources.Load<GameObject>("Prefabs/Tom Marker"));
                break;
            case Marker.markerType.EARL:
                temp = Instantiate(Resources.Load<GameObject>("Prefabs/Earl Marker"));
                break;
            default:
                Debug.Log("ERROR: reached default case in marker prefab creation!");
                break;
        }

        string name = temp.name;
        temp.name = name.Substring(0, name.Length - 7);

        if (!Globals.Instance.showNames) {
            temp.transform.FindChild("Name Canvas").FindChild("Bg").gameObject.SetActive(false);

        }


        // Parenting first lets the marker take the markers parent's position, which is that
        // player's start spot.
        temp.transform.parent = Globals.Instance.curPlayer.MarkersParent.transform;
        Globals.Instance.curPlayer.Markers.Add(temp.GetComponent<Marker>());
        temp.transform.position = temp.transform.parent.position;
        int markerAmt = Globals.Instance.curPlayer.NodesParent.transform.FindChild("Node0").GetComponent<Node>().markerAmt;

        if (markerAmt > 0) {
            Vector3 newPos = temp.transform.position;

            switch (Globals.Instance.curPlayer.Color) {
                case Globals.turn.NAVY:
                    newPos.z -= STARTPOSOFFSET * markerAmt;
                    break;
                case Globals.turn.CYAN:
                    newPos.x -= STARTPOSOFFSET * markerAmt;
                    break;
                case Globals.turn.RED:
                    newPos.z += STARTPOSOFFSET * markerAmt;
                    break;
                case Globals.turn.SILVER:
                    newPos.x += STARTPOSOFFSET * markerAmt;
                    break;
                default:
                    break;
            }
            temp.transform.position = newPos;
        }
        Globals.Instance.curPlayer.NodesParent.transform.FindChild("Node0").GetComponent<Node>().markerAmt++;
        temp.GetComponent<Marker>().InitJump();
    }

    /// <summary>
    /// Spawns the current player's truck on node mailtruckSpawnPos, 0.28 units above it. It shows
    /// the player's name and swaps every sprite under "Sprites" for that colour's truck art. The
    /// truck is turned to face along its side of the board.
    /// </summary>
    void CreateMailTruckPrefab(int mailtruckSpawnPos) {

        GameObject temp = Instantiate(Resources.Load<GameObject>("Prefabs/MailTruck Marker"));

        string name = temp.name;
        temp.name = name.Substring(0, name.Length - 7);
        temp.transform.FindChild("Name Canvas").FindChild("Bg").FindChild("Name").GetComponent<Text>().text = Globals.Instance.curPlayer.Name;

        //get sprite renderers of marker
        SpriteRenderer[] srs = temp.transform.FindChild("Sprites").GetComponentsInChildren<SpriteRenderer>();

        //change sprite based on player's color
        switch (Globals.Instance.curPlayer.Color) {
            case Globals.turn.NAVY:

                for (int i = 0; i < srs.Length; i++) {
                    srs[i].sprite = Resources.Load<Sprite>("Art/MailTruckNavy");
                }
                break;
            case Globals.turn.CYAN:

                for (int i = 0; i < srs.Length; i++) {
                    srs[i].sprite = Resources.Load<Sprite>("Art/MailTruckCyan");
                }
                break;
            case Globals.turn.RED:

                for (int i = 0; i < srs.Length; i++) {
                    srs[i].sprite = Resources.Load<Sprite>("Art/MailTruckRed");
                }
                break;
            case Globals.turn.SILVER:

                for (int i = 0; i < srs.Length; i++) {
                    srs[i].sprite = Resources.Load<Sprite>("Art/MailTruckSilver");
                }
                break;
            default:
                break;
        }
        //turn off name tag if user toggled them to be off
        if (!Globals.Instance.showNames) {
            temp.transform.FindChild("Name Canvas").FindChild("Bg").gameObject.SetActive(false);

        }


        temp.transform.parent = Globals.Instance.curPlayer.MarkersParent.transform;
        Globals.Instance.curPlayer.Markers.Add(temp.GetComponent<Marker>());

        var newNode = Globals.Instance.curPlayer.NodesParent.transform.FindChild("Node" + mailtruckSpawnPos).gameObject;

        temp.transform.position = new Vector3(newNode.transform.position.x, newNode.transform.position.y + 0.28f, newNode.transform.position.z);
        temp.GetComponent<Marker>().InitJump(mailtruckSpawnPos);

        //rotate placement to face right direction
        float rotToAdd = ((int)Globals.Instance.curPlayer.Color + 1) * 90f;
        if (mailtruckSpawnPos > 5 && mailtruckSpawnPos < 11) {
            rotToAdd += 90;
        }
        if (rotToAdd >= 360f) {
            rotToAdd -= 360f;
        }
        temp.transform.rotation = Quaternion.Euler(new Vector3(temp.transform.rotation.eulerAngles.x, rotToAdd, 0));
    }

    /// <summary>
    /// Places a marker of any type directly on markerPos of the named player's board, with the same
    /// 0.28 lift and facing rule as the truck. It counts the marker on that node. Unlike
    /// CreateMailTruckPrefab, it leaves the truck's prefab sprites and name text unchanged.
    /// </summary>
    public void SpawnMarkerAtPos(string playerColor, Marker.markerType type, int markerPos) {

        Player tempPlayer = new Player();//used for containers to access curplayers nodes,markers,etc
        //get player with given color
        for (int i = 0; i < Globals.Instance.players.Length; i++) {
            if (playerColor.ToLower() == Globals.Instance.players[i].Color.ToString().ToLower()) {
                tempPlayer = Globals.Instance.players[i];
                Debug.Log("Spawning marker: " + type.ToString() + " For player: " + playerColor);
                break;
            }
        }

        //instantiate and init new marker type stuff
        GameObject go = null;
        switch (type) {
            case Marker.markerType.DARREN:
                go = Instantiate(Resources.Load<GameObject>("Prefabs/Darren Marker"));
                break;
            case Marker.markerType.EARL:
                go = Instantiate(Resources.Load<GameObject>("Prefabs/Earl Marker"));
                break;
            case Marker.markerType.LISA:
                go = Instantiate(Resources.Load<GameObject>("Prefabs/Lisa Marker"));
                break;
            case Marker.markerType.MAILTRUCK:
                go = Instantiate(Resources.Load<GameObject>("Prefabs/MailTruck Marker"));

                break;
            case Marker.markerType.SANDRA:
                go = Instantiate(Resources.Load<GameObject>("Prefabs/Sandra Marker"));
                break;
            case Marker.markerType.TOM:
                go = Instantiate(Resources.Load<GameObject>("Prefabs/Tom Marker"));
                break;
            default:
                break;
        }

        string name = go.name;
        go.name = name.Substring(0, name.Length - 7);

        //turn off name tag if user toggled them to be off
        if (!Globals.Instance.showNames) {
            go.transform.FindChild("Name Canvas").FindChild("Bg").gameObject.SetActive(false);
        }

        //attach marker to player
        Debug.Log("Markers Parent: " + tempPlayer.MarkersParent.ToString());
        go.transform.parent = tempPlayer.MarkersParent.transform;
        tempPlayer.Markers.Add(go.GetComponent<Marker>());

        //init it to proper pos and spriterenderer
        Debug.Log("Nodes Parent: " + tempPlayer.NodesParent.ToString());
        var newNode = tempPlayer.NodesParent.transform.FindChild("Node" + markerPos).gameObject;
        go.transform.position = new Vector3(newNode.transform.position.x, newNode.transform.position.y + 0.28f, newNode.transform.position.z);
        Debug.Log("New Marker Pos: " + go.transform.position);

        tempPlayer.NodesParent.transform.FindChild("Node" + markerPos).GetComponent<Node>().markerAmt++;
        go.GetComponent<Marker>().InitJump(markerPos);

        //rotate placement to face right direction
        float rotToAdd = ((int)tempPlayer.Color + 1) * 90f;
        if (markerPos > 5 && markerPos < 11) {
            rotToAdd += 90;
        }
        if (rotToAdd >= 360f) {
            rotToAdd -= 360f;
        }
        go.transform.rotation = Quaternion.Euler(new Vector3(go.transform.rotation.eulerAngles.x, rotToAdd, 0));
    }

    /// <summary>
    /// Sends the server request matching the open prompt's pType, then closes the prompt. A yes on
    /// the extra-player prompt sends the name from GetNextPlayerToSpawn.
    /// </summary>
    public void ClickPromptYes() {

        switch (pType) {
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
            default:
                break;
        }

        promptWindow.SetActive(false);
    }

    /// <summary>
    /// A no on the tour prompt still needs a server answer (normal tour). Any other no just
    /// continues the turn with the dice.
    /// </summary>
    public void ClickPromptNo() {

        if (pType == PromptType.CHOOSETOURMODE) {
            GameServerController.Instance.ChooseTourMode(false);
        }
        else {
            DisplayDiceWindow();
        }

        promptWindow.SetActive(false);


    }

    public void ClickAlertOk() {
        alertWindow.SetActive(false);
    }

    /// <summary>
    /// Opens the split window with each box's label and text colour taken from its marker type. A
    /// NOTSET third type hides the third label and box, so IsActive excludes that box from the
    /// totals. The split report window is shown the first time for this player name and then stays
    /// hidden unless the stored preference is above 0.
    /// </summary>
    public void SetSplitWindow(Marker.markerType name1, Marker.markerType name2, Marker.markerType name3) {

        splitWindow.SetActive(true);

        splitName1.text = GetMarkerName(name1);
        splitName2.text = GetMarkerName(name2);
        splitName3.text = GetMarkerName(name3);


        moveAmt1.color = GetMarkerColor(name1);
        moveAmt2.color = GetMarkerColor(name2);
        moveAmt3.color = GetMarkerColor(name3);

        if (name3 == Marker.markerType.NOTSET) {
            Debug.Log("hiding 3rd name");
            splitName3.gameObject.SetActive(false);
            moveAmt3.transform.parent.gameObject.SetActive(false);
        }
        else {
            Debug.Log("displaying all 3 names");
            splitName3.gameObject.SetActive(true);
            moveAmt3.transform.parent.gameObject.SetActive(true);
        }


        //checks if the split report window should be shown
        if (PlayerPrefs.HasKey(Globals.Instance.myName + "showSplitReportWin")) {
            if (PlayerPrefs.GetInt(Globals.Instance.myName + "showSplitReportWin") > 0) {
                splitReportWindow.SetActive(true);
            }
            else {
                splitReportWindow.SetActive(false);
            }
        }
        else {
            splitReportWindow.SetActive(true);
            // Storing 0 on first display means later openings take the hide branch.
            PlayerPrefs.SetInt(Globals.Instance.myName + "showSplitReportWin", 0);
        }


    }

    /// <summary>
    /// Display name for a marker type. Types without a label, including NOTSET and MAILTRUCK,
    /// return an empty string.
    /// </summary>
    public string GetMarkerName(Marker.markerType marker) {

        switch (marker) {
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
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Text colour for a marker's move box. Types without a colour use white.
    /// </summary>
    public Color GetMarkerColor(Marker.markerType marker) {

        switch (marker) {
            case Marker.markerType.DARREN:
                return new Color(121 / 255f, 173 / 255f, 34 / 255f);
            case Marker.markerType.SANDRA:
                return new Color(255 / 255f, 0 / 255f, 206 / 255f);
            case Marker.markerType.LISA:
                return new Color(0 / 255f, 255 / 255f, 234 / 255f);
            case Marker.markerType.TOM:
                return new Color(255 / 255f, 0 / 255f, 0 / 255f);
            case Marker.markerType.EARL:
                return new Color(241 / 255f, 255 / 255f, 0 / 255f);
            default:
                return Color.white;
        }
    }

    public void ClickMoveBox1() {

        UpdateMoveBoxText(moveAmt1);

    }

    public void ClickMoveBox2() {

        UpdateMoveBoxText(moveAmt2);
    }

    public void ClickMoveBox3() {

        UpdateMoveBoxText(moveAmt3);
    }

    /// <summary>
    /// Raises the clicked box by 1, but only while the active boxes together are below curDieRoll
    /// and the result stays within 0 to 6. For example, a roll of 4 with boxes at 2 and 1 allows
    /// one more click, after which the boxes are frozen until reset. Every active box must hold an
    /// integer.
    /// </summary>
    private void UpdateMoveBoxText(Text MoveBox) {

        int value = int.Parse(MoveBox.text);

        int total = 0;

        if (moveAmt1.IsActive()) {
            total += int.Parse(moveAmt1.text);
        }
        if (moveAmt2.IsActive()) {
            total += int.Parse(moveAmt2.text);
        }
        if (moveAmt3.IsActive()) {
            total += int.Parse(moveAmt3.text);
        }

        if (total < curDieRoll) {
            if (value + 1 > -1 && value + 1 < 7) {
                value++;
            }
        }

        MoveBox.text = value.ToString();
    }

    /// <summary>
    /// Reads the active boxes in order and requires their sum to equal curDieRoll, reporting too
    /// little or too much. Tutorial stages 2 and 4 also require the scripted split. On success it
    /// moves the markers locally by type. Stages below 4 map the boxes to DARREN and SANDRA, and
    /// stage 4 onward to TOM and EARL.
    /// </summary>
    public void ClickSplitConfirm() {

        List<int> moveAmts = new List<int>();

        if (moveAmt1.IsActive()) {
            moveAmts.Add(int.Parse(moveAmt1.text));
        }
        if (moveAmt2.IsActive()) {
            moveAmts.Add(int.Parse(moveAmt2.text));
        }
        if (moveAmt3.IsActive()) {
            moveAmts.Add(int.Parse(moveAmt3.text));
        }

        int total = 0;

        for (int i = 0; i < moveAmts.Count; i++) {
            total += moveAmts[i];
        }

        bool update = false;
        if (total < curDieRoll) {

            alertWindow.SetActive(true);
            alertMsg.text = "Error. You must use the entire die amount between your markers";
            SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.ALERT);


        }
        else if (total > curDieRoll) {
            alertWindow.SetActive(true);
            alertMsg.text = "Error. You cannot move more than the die amount";
            SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.ALERT);
        }
        else {
            update = true;

            //special cases for stage 2 and 4. Must split them for mailbox drop and to get points 
            switch (curStage) {
                case 2:
                    // The total already equals the roll of 4, so box 1 or box 2 being 2 forces the
                    // other to 2 as well.
                    if (moveAmt1.text != "2" && moveAmt2.text != "2") {
                        alertWindow.SetActive(true);
                        alertMsg.text = "Try moving Darren and Sandra 2 spaces each so they both land on the desired spaces.";
                        SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.ALERT);
                        update = false;
                    }
                    else {
                        SpawnMailbox("navy", 2);
                        SpawnMailbox("navy", 7);
                    }

                    break;
                case 4:
                    // tomRolls - 1 because RollDie has already counted this roll. With a total of
                    // 5, box 1 at 3 or box 2 at 2 forces the 3/2 split.
                    if (tomRolls - 1 == 6) {

                        if (moveAmt1.text != "3" && moveAmt2.text != "2") {
                            alertWindow.SetActive(true);
                            alertMsg.text = "Try moving Tom 3 spaces and Earl 2 spaces so they both land on the desired spaces.";
                            SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.ALERT);
                            update = false;
                        }

                    }
                    else if (tomRolls - 1 == 7) {

                        if (moveAmt1.text != "3" && moveAmt2.text != "2") {
                            alertWindow.SetActive(true);
                            alertMsg.text = "Try moving Tom 3 spaces and Earl 2 spaces so they both land on the desired spaces.";
                            SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.ALERT);
                            update = false;

                        }
                    }
                    else {
                        break;
                    }
                    break;

            }

            if (update) {
                splitRoll = false;

                List<Marker.markerType> names = new List<Marker.markerType>();
                if (curStage < 4) {
                    names.Add(Marker.markerType.DARREN);
                    names.Add(Marker.markerType.SANDRA);
                }
                else {
                    names.Add(Marker.markerType.TOM);
                    names.Add(Marker.markerType.EARL);
                }
                MoveMarkersFromServerAmounts(names, moveAmts);
            }
        }


        // Boxes are zeroed after every attempt. On failure the window stays open for a fresh
        // split.
        ClickResetMoveBoxes();

        if (update) {
            splitWindow.SetActive(false);
            splitReportWindow.SetActive(false);
        }
        else {
            splitWindow.SetActive(true);
        }


    }

    /// <summary>
    /// Zeroes only the boxes that are currently active, leaving the hidden third box untouched.
    /// </summary>
    public void ClickResetMoveBoxes() {
        if (moveAmt1.IsActive()) {
            moveAmt1.text = "0";
        }

        if (moveAmt2.IsActive()) {
            moveAmt2.text = "0";
        }

        if (moveAmt3.IsActive()) {
            moveAmt3.text = "0";
        }

    }

    //sets the reset btn object to inactive
    public void HideResetMoveBoxesBtn() {

        resetMoveboxesBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Appends a chat line and keeps at most logLimit lines. At the limit, everything up to the
    /// first newline is dropped before appending. For example, with 29 lines the count drops to 28,
    /// the oldest line is removed and the new one brings it back to 29.
    /// </summary>
    public void UpdateChatLog(string newMsg) {

        if (chatText.text == string.Empty) {
            chatText.text = newMsg;
        }
        else {
            string temp = chatText.text;

            if (chatLines >= logLimit) {
                chatLines--;
                temp = temp.Substring(temp.IndexOf('\n') + 1);
            }
            temp = temp + '\n' + newMsg;

            chatText.text = temp;
        }

        chatLines++;

    }

    /// <summary>
    /// Sends only when the Submit button went down this frame and the text is not empty, then
    /// clears the input field.
    /// </summary>
    public void SubmitChatToServer(string msg) {

        if (Input.GetButtonDown("Submit") && msg != string.Empty) {
            ChatServerController.Instance.SendChat(msg);
            chatInputField.text = string.Empty;
        }
    }

    /// <summary>
    /// Button path for chat. Unlike SubmitChatToServer it needs no key press and only rejects an
    /// empty message.
    /// </summary>
    public void ClickSendChatBtn(string msg) {

        if (msg != string.Empty) {
            ChatServerController.Instance.SendChat(msg);
            chatInputField.text = string.Empty;
        }
    }

    /// <summary>
    /// Same trimming rule as UpdateChatLog, applied to the game log with its own line counter.
    /// </summary>
    public void LogAction(string newMsg) {

        if (gameLogText.text == string.Empty) {
            gameLogText.text = newMsg;
        }
        else {
            string temp = gameLogText.text;

            if (gameLogLines >= logLimit) {
                gameLogLines--;
                temp = temp.Substring(temp.IndexOf('\n') + 1);
            }
            temp = temp + '\n' + newMsg;

            gameLogText.text = temp;
        }


        gameLogLines++;



    }

    /// <summary>
    /// Flips the global name-tag setting and shows or hides the tag background on every marker of
    /// every player. CreateMarkerPrefab and SpawnMarkerAtPos read the same flag, so later markers
    /// match.
    /// </summary>
    public void ToggleNameTags() {

        if (Globals.Instance.showNames) {
            Globals.Instance.showNames = false;

            for (int i = 0; i < Globals.Instance.players.Length; i++) {

                for (int j = 0; j < Globals.Instance.players[i].Markers.Count; j++) {
                    Globals.Instance.players[i].Markers[j].transform.FindChild("Name Canvas").FindChild("Bg").gameObject.SetActive(false);
                }

            }

        }
        else {
            Globals.Instance.showNames = true;
            for (int i = 0; i < Globals.Instance.players.Length; i++) {

                for (int j = 0; j < Globals.Instance.players[i].Markers.Count; j++) {
                    Globals.Instance.players[i].Markers[j].transform.FindChild("Name Canvas").FindChild("Bg").gameObject.SetActive(true);
                }


            }
        }

    }

    /// <summary>
    /// Accepts player numbers 0 to 3. It renames the player and their summary row (number + 1), and
    /// refreshes the turn label when that player is current.
    /// </summary>
    public void ChangePlayerName(int playerNumber, string newName) {

        if (playerNumber < 0 || playerNumber > 3) {
            Debug.Log("Error. ChangePlayerName() was expecting a player number between 0-3");
        }
        else {
            //update user names
            Globals.Instance.players[playerNumber].Name = newName;
            summaryNames[playerNumber + 1].text = newName;

            if (Globals.Instance.curPlayer.Color == Globals.Instance.players[playerNumber].Color) {
                curPlayerText.text = Globals.Instance.players[playerNumber].Name + "'s";
            }
        }


    }

    /// <summary>
    /// Opens a bug report through Globals.SendEmail, with the player name and local time in the
    /// subject and an empty body.
    /// </summary>
    public void ClickReportBtn() {

        Globals.Instance.SendEmail("reports@mailgame.example", "Bug/Issue Report by " + Globals.Instance.myName + " at " + DateTime.Now, string.Empty);
    }

    /// <summary>
    /// Same report path, with a subject that marks it as a split window issue.
    /// </summary>
    public void ClickSplitReportBtn() {

        Globals.Instance.SendEmail("reports@mailgame.example", "Split Window Issue Report by " + Globals.Instance.myName + " at " + DateTime.Now, string.Empty);
    }

    public void CloseSplitReportWindow() {
        splitReportWindow.SetActive(false);
    }

    /// <summary>
    /// Restarts the countdown at STARTTIME and shows it at once, without changing whether it is
    /// running.
    /// </summary>
    public void ResetDCTimer() {

        timer = STARTTIME;
        timerText.text = timer.ToString("#");
    }

    /// <summary>
    /// Hides the countdown and stops Update from decrementing it.
    /// </summary>
    public void TurnOffDCTimer() {
        timerWindow.SetActive(false);
        timerActive = false;
    }

    public void LeaveGame() {
        GameServerController.Instance.LeaveGame();

    }

    /// <summary>
    /// Pause helper for the roll coroutines, which wait on it with yield return StartCoroutine.
    /// </summary>
    IEnumerator Wait(float seconds) {

        yield return new WaitForSeconds(seconds);

    }
}
