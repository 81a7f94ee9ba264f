/*
 * Drives the end-of-game results screen. Awake reads flags from the shared Globals instance to
 * decide whether the share button, countdown and play-again controls appear. Update then counts
 * the timer down each frame and, once it reaches zero, hides those controls and loads "Lobby2" if
 * a rematch was requested. SetGameOverStats is the public entry point that takes a
 * Globals.GameoverStats record and fills the statistics panel, ranking rows and per-player
 * breakdowns. It works out the player count from which names equal "unknown", and it uses
 * SetBgColor to tint each rank's background. The button handlers quit to the lobby, set the
 * rematch flag that Update acts on, or post the winner's name through FBHandler.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameoverHandler : MonoBehaviour {
    /// <summary>
    /// Cached singleton reference. Awake sets it for the first instance created, and the Instance
    /// getter fills it lazily if it is read before then.
    /// </summary>
    private static GameoverHandler instance;
    public static GameoverHandler Instance {
        get {
            // The lazy lookup serves callers that run before this object's Awake. It searches the
            // loaded scene for a GameObject named exactly "GameoverHandler" and takes its
            // component. If none exists it only logs, and the getter returns null rather than
            // throwing.
            if (instance == null) {
                GameObject go = GameObject.Find("GameoverHandler");
                if (go == null) {
                    Debug.Log("ERROR: The GameoverHandler was not found in this scene");
                } else {
                    instance = go.GetComponent<GameoverHandler>();
                }
            }
            return instance;
        }
        private set { }
    }

    [SerializeField]
    private Text rectangularBannerText;

    [SerializeField]
    private Text timerText;

    #region Statistics Panel
    [SerializeField]
    private Text largestJPAmount;
    [SerializeField]
    private Text largestJPName;
    [SerializeField]
    private Text mostJPCount;
    [SerializeField]
    private Text mostJPName;
    [SerializeField]
    private Text mostMBCount;
    [SerializeField]
    private Text mostMBName;
    [SerializeField]
    private Text largestSMAmount;
    [SerializeField]
    private Text largestSMName;
    [SerializeField]
    private Text bannerText;
    [SerializeField]
    private GameObject statsPanel;
    #endregion

    #region Player Rankings
    [SerializeField]
    private GameObject winnerSticker;
    [SerializeField]
    private GameObject grandTourBonus;
    [SerializeField]
    private GameObject ceoBonus;
    [SerializeField]
    private GameObject firstRank;
    [SerializeField]
    private GameObject secondRank;
    [SerializeField]
    private GameObject thirdRank;
    [SerializeField]
    private GameObject fourthRank;
    #endregion

    //winner stats
    [SerializeField]
    private Text winnerName;
    [SerializeField]
    private Text winnerEndMoney;
    [SerializeField]
    private Text winnerEndStation;
    [SerializeField]
    private Text winnerEndPoints;
    [SerializeField]
    private Text opntBonus;
    [SerializeField]
    private Text winBonus;
    [SerializeField]
    private Text winnerTotal;
    [SerializeField]
    private GameObject stolenA;
    [SerializeField]
    private GameObject stolenB;
    [SerializeField]
    private GameObject stolenC;

    //second stats
    [SerializeField]
    private Text secName;
    [SerializeField]
    private Text secEndMoney;
    [SerializeField]
    private Text secEndStation;
    [SerializeField]
    private Text secEndPoints;
    [SerializeField]
    private Text secTotal;
    [SerializeField]
    private GameObject secBuiltStation;
    [SerializeField]
    private GameObject secEarl;
    [SerializeField]
    private GameObject secTruck;
    [SerializeField]
    private GameObject secSticker;

    //third stats
    [SerializeField]
    private Text thirdName;
    [SerializeField]
    private Text thirdEndMoney;
    [SerializeField]
    private Text thirdEndStation;
    [SerializeField]
    private Text thirdEndPoints;
    [SerializeField]
    private Text thirdTotal;
    [SerializeField]
    private GameObject thirdBuiltStation;
    [SerializeField]
    private GameObject thirdEarl;
    [SerializeField]
    private GameObject thirdTruck;
    [SerializeField]
    private GameObject thirdSticker;

    //fourth stats
    [SerializeField]
    private Text fourthName;
    [SerializeField]
    private Text fourthEndMoney;
    [SerializeField]
    private Text fourthEndStation;
    [SerializeField]
    private Text fourthEndPoints;
    [SerializeField]
    private Text fourthTotal;
    [SerializeField]
    private GameObject fourthBuiltStation;
    [SerializeField]
    private GameObject fourthEarl;
    [SerializeField]
    private GameObject fourthTruck;
    [SerializeField]
    private GameObject fourthSticker;

    [SerializeField]
    private Button quitBtn;
    [SerializeField]
    private Button playAgainBtn;

    [SerializeField]
    private Button fbShareBtn;

    [SerializeField]
    private Text restartingText;

    [SerializeField]
    private Image winnerBg;

    [SerializeField]
    private Image secondBg;

    [SerializeField]
    private Image thirdBg;

    [SerializeField]
    private Image fourthBg;

    [SerializeField]
    private Image waitingBg;

    /// <summary>
    /// Starts at 4, and SetGameOverStats lowers it to 3 or 2. The third- and fourth-player sections
    /// read it to decide whether to fill their fields or hide their rows.
    /// </summary>
    private int numPlayers = 4;
    /// <summary>
    /// Countdown in seconds that Update reduces by frame time, starting from 15.
    /// </summary>
    private float timer = 15.0f;
    /// <summary>
    /// Awake clears this for non-players and single-player games, so Update never runs the
    /// countdown for them.
    /// </summary>
    private bool timerActive = true;

    // Use this for initialization
    void Awake () {
        // The first instance claims the singleton slot. A later instance leaves the existing
        // reference alone but still runs the rest of Awake on itself.
        if (instance == null)
        {
            instance = this;
        }

        // The share button shows only when the global flag is on and FBHandler reports a logged-in
        // session. Both other branches hide it.
        if (Globals.Instance.facebookEnabled) {
            if (FBHandler.Instance.FBIsLoggedIn) {
                fbShareBtn.gameObject.SetActive(true);
            } else {
                fbShareBtn.gameObject.SetActive(false);
            }
        }
        else
        {
            fbShareBtn.gameObject.SetActive(false);
        }
        // The banner shows whatever string was stored in Globals.bannerStr before this scene
        // loaded.
        SetBannerText(Globals.Instance.bannerStr);

        // Players without a rematch choice (isPlayer false, or a single-player game) get no
        // countdown, restart text or play-again button. Resetting singlePlayer here means the flag
        // affects only this one load of the results screen.
        if (!Globals.Instance.isPlayer || Globals.Instance.singlePlayer)
        {
            timerActive = false;
            timerText.gameObject.SetActive(false);
            restartingText.gameObject.SetActive(false);
            playAgainBtn.gameObject.SetActive(false);
            Globals.Instance.singlePlayer = false;
        }
	}

    void Update()
    {
        // Every frame does nothing once timerActive is false.
        if (timerActive)
        {
            // Subtracting frame time makes the countdown independent of frame rate. At 60 fps each
            // frame removes about 0.0167 seconds, so 15 seconds takes roughly 900 frames.
            timer -= Time.deltaTime;
            // The "#" format rounds to a whole number with no decimals, so 14.6 shows "15" and 3.2
            // shows "3".
            timerText.text = timer.ToString("#");

            // timerActive stays true after expiry, so this block runs again on every later frame,
            // and the rematch check is repeated each time.
            if (timer <= 0)
            {
                // Overwrites this frame's formatted value, which is computed from a timer that may
                // already be below zero.
                timerText.text = "0";
                playAgainBtn.gameObject.SetActive(false);
                restartingText.gameObject.SetActive(false);
                timerText.gameObject.SetActive(false);

                if (Globals.Instance.clickedRematch)
                {
                    // A rematch goes to the same scene with the same arguments as PressQuit. Only
                    // Globals.clickedRematch, set by PressPlayAgain, differs between the two
                    // paths.
                    Globals.Instance.ChangeScene("Lobby2", false);
                }
            }
        }

    }

    public void SetBannerText(string msg)
    {
        // Awake calls this with the stored banner string, and since it is public it can be called
        // again later to replace the text.
        rectangularBannerText.text = msg;
    }

    public void SetGameOverStats(Globals.GameoverStats gameover)
    {
        // The player count is derived from the names. If thirdName is "unknown" the game had 2
        // players and the panel height becomes 1260. Otherwise, if fourthName is "unknown" it had
        // 3 players and the height becomes 1600. Otherwise the count stays 4 and the panel keeps
        // its scene height. Only the height changes; the width is read back from the current
        // sizeDelta. A missing third name means two players even if a fourth name is set.
        if (gameover.thirdName == "unknown")
        {
            numPlayers = 2;
            statsPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(statsPanel.GetComponent<RectTransform>().sizeDelta.x, 1260f);
        }
        else if (gameover.fourthName == "unknown")
        {
            numPlayers = 3;
            statsPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(statsPanel.GetComponent<RectTransform>().sizeDelta.x, 1600f);
        }

        //color request
        SetBgColor(gameover.winnerColor, 1);
        // The winner and runner-up backgrounds are always tinted. The third and fourth backgrounds
        // are tinted only when their names are not "unknown", which mirrors the checks used for
        // numPlayers.
        SetBgColor(gameover.secColor, 2);

        if (gameover.thirdName != "unknown")
        {
            SetBgColor(gameover.thirdColor, 3);
        }

        if (gameover.fourthName != "unknown")
        {
            SetBgColor(gameover.fourthColor, 4);
        }

        #region Stats Panel
        // Money values get a "$" prefix with default ToString, so no thousands separator appears
        // here, unlike the "#,0" fields below. For example, 12500 shows as "$12500".
        largestJPAmount.text = "$" + gameover.largestJackpotAmount.ToString();
        largestJPName.text = gameover.largestJackpotName;
        mostJPCount.text = gameover.mostJackpotsCount.ToString();
        mostJPName.text = gameover.mostJackpotsName;
        mostMBCount.text = gameover.mostMailboxesCount.ToString();
        mostMBName.text = gameover.mostMailboxesName;
        largestSMAmount.text = "$" + gameover.largestStationAmountCollected.ToString();
        largestSMName.text = gameover.largestStationName;
        #endregion

        #region Player Rankings
        // FindChild matches direct children named exactly "Name", "Points" or "Amt"; if a child is
        // renamed, the lookup returns null and GetComponent throws. "#,0" adds group separators
        // and keeps at least one digit, so 12500 shows "12,500" and 0 shows "0".
        firstRank.transform.FindChild("Name").GetComponent<Text>().text = gameover.winnerName;
        firstRank.transform.FindChild("Points").GetComponent<Text>().text = gameover.winnerPoints.ToString("#,0");
        secondRank.transform.FindChild("Name").GetComponent<Text>().text = gameover.secName;
        secondRank.transform.FindChild("Points").GetComponent<Text>().text = gameover.secPoints.ToString("#,0");

        // The third ranking row is filled for 3 or 4 players and hidden for 2. The fourth row
        // below is filled only for exactly 4.
        if (numPlayers > 2)
        {
            thirdRank.transform.FindChild("Name").GetComponent<Text>().text = gameover.thirdName;
            thirdRank.transform.FindChild("Points").GetComponent<Text>().text = gameover.thirdPoints.ToString("#,0");
        }
        else
        {
            thirdRank.SetActive(false);
        }

        if (numPlayers == 4)
        {
            fourthRank.transform.FindChild("Name").GetComponent<Text>().text = gameover.fourthName;
            fourthRank.transform.FindChild("Points").GetComponent<Text>().text = gameover.fourthPoints.ToString("#,0");
        }
        else
        {
            fourthRank.SetActive(false);
        }
        #endregion

        #region First Player
        winnerName.text = gameover.winnerName;

        winnerEndMoney.text = gameover.winnerEndMoney.ToString("#,0");
        winnerEndStation.text = gameover.winnerEndStation.ToString("#,0");
        winnerEndPoints.text = gameover.winnerEndPoints.ToString("#,0");
        // Each bonus widget is activated and filled only for a positive amount; zero or a negative
        // amount hides it. Calling SetActive(true) makes the widget appear even if it starts
        // disabled in the scene.
        if (gameover.winnerSticker > 0)
        {
            winnerSticker.SetActive(true);
            winnerSticker.transform.FindChild("Amt").GetComponent<Text>().text = gameover.winnerSticker.ToString("#,0");
        }
        else
        {
            winnerSticker.SetActive(false);
        }
        //blocked bonus
        opntBonus.text = gameover.opntBonus.ToString("#,0");
        // Unlike the conditional bonuses, these two values are always shown, even when they are
        // zero.
        winBonus.text = gameover.winBonus.ToString("#,0");

        if (gameover.grandTourBonus > 0)
        {
            grandTourBonus.SetActive(true);
            grandTourBonus.transform.FindChild("Amt").GetComponent<Text>().text = gameover.grandTourBonus.ToString("#,0");
        }
        else
        {
            grandTourBonus.SetActive(false);
        }

        if (gameover.ceobonus > 0)
        {
            ceoBonus.SetActive(true);
            ceoBonus.transform.FindChild("Amt").GetComponent<Text>().text = gameover.ceobonus.ToString("#,0");
        }
        else
        {
            ceoBonus.SetActive(false);
        }

        //stolenBonus or station builders
        stolenA.transform.FindChild("Name").GetComponent<Text>().text = "from " + gameover.stolenNameA;
        stolenA.transform.FindChild("Amt").GetComponent<Text>().text = gameover.stolenAmtA.ToString("#,0");
        // Slot A is always filled. Slots B and C follow the same "from " name prefix but are
        // hidden when their amount is zero or less.
        if (gameover.stolenAmtB > 0)
        {
            stolenB.transform.FindChild("Name").GetComponent<Text>().text = "from " + gameover.stolenNameB;
            stolenB.transform.FindChild("Amt").GetComponent<Text>().text = gameover.stolenAmtB.ToString("#,0");
        }
        else
        {
            stolenB.SetActive(false);
        }

        if (gameover.stolenAmtC > 0)
        {
            stolenC.transform.FindChild("Name").GetComponent<Text>().text = "from " + gameover.stolenNameC;
            stolenC.transform.FindChild("Amt").GetComponent<Text>().text = gameover.stolenAmtC.ToString("#,0");
        }
        else
        {
            stolenC.SetActive(false);
        }

        // The winner's total uses winnerPoints, the same value as the first ranking row, not a sum
        // of the fields above.
        winnerTotal.text = gameover.winnerPoints.ToString("#,0");
        #endregion

        #region Second Player
        //second player
        secName.text = gameover.secName;
        secEndMoney.text = gameover.secEndMoney.ToString("#,0");
        secEndStation.text = gameover.secEndStation.ToString("#,0");
        secEndPoints.text = gameover.secEndPoints.ToString("#,0");

        // Each of this player's extra widgets is hidden when its amount is zero or less; otherwise
        // its "Amt" child receives the formatted value. Only the Sticker widget is also explicitly
        // activated.
        if (gameover.secBuiltStation > 0)
        {
            secBuiltStation.transform.FindChild("Amt").GetComponent<Text>().text = gameover.secBuiltStation.ToString("#,0");
        }
        else
        {
            secBuiltStation.SetActive(false);
        }

        if (gameover.secEarl > 0)
        {
            secEarl.transform.FindChild("Amt").GetComponent<Text>().text = gameover.secEarl.ToString("#,0");
        }
        else
        {
            secEarl.SetActive(false);
        }

        if (gameover.secTruck > 0)
        {
            secTruck.transform.FindChild("Amt").GetComponent<Text>().text = gameover.secTruck.ToString("#,0");
        }
        else
        {
            secTruck.SetActive(false);
        }

        if (gameover.secSticker > 0)
        {
            secSticker.SetActive(true);
            secSticker.transform.FindChild("Amt").GetComponent<Text>().text = gameover.secSticker.ToString("#,0");
        }
        else
        {
            secSticker.SetActive(false);
        }
        // As with the winner, this total repeats secPoints from the ranking row.
        secTotal.text = gameover.secPoints.ToString("#,0");
        #endregion

        #region Third Player
        //third player
        if (numPlayers > 2)
        {
            // This block is skipped for two players, so none of the third-player fields are
            // written in that case.
            thirdName.text = gameover.thirdName;
            thirdEndMoney.text = gameover.thirdEndMoney.ToString("#,0");
            thirdEndStation.text = gameover.thirdEndStation.ToString("#,0");
            thirdEndPoints.text = gameover.thirdEndPoints.ToString("#,0");

            if (gameover.thirdBuiltStation > 0)
            {
                thirdBuiltStation.transform.FindChild("Amt").GetComponent<Text>().text = gameover.thirdBuiltStation.ToString("#,0");
            }
            else
            {
                thirdBuiltStation.SetActive(false);
            }

            if (gameover.thirdEarl > 0)
            {
                thirdEarl.transform.FindChild("Amt").GetComponent<Text>().text = gameover.thirdEarl.ToString("#,0");
            }
            else
            {
                thirdEarl.SetActive(false);
            }

            if (gameover.thirdTruck > 0)
            {
                thirdTruck.transform.FindChild("Amt").GetComponent<Text>().text = gameover.thirdTruck.ToString("#,0");
            }
            else
            {
                thirdTruck.SetActive(false);
            }

            if (gameover.thirdSticker > 0)
            {
                thirdSticker.SetActive(true);
                thirdSticker.transform.FindChild("Amt").GetComponent<Text>().text = gameover.thirdSticker.ToString("#,0");
            }
            else
            {
                thirdSticker.SetActive(false);
            }
            thirdTotal.text = gameover.thirdPoints.ToString("#,0");
        }
        #endregion

        #region Fourth Player
        //fourth player
        if (numPlayers == 4)
        {
            // Runs only for exactly four players and uses the same widget rules as the second and
            // third players.
            fourthName.text = gameover.fourthName;
            fourthEndMoney.text = gameover.fourthEndMoney.ToString("#,0");
            fourthEndStation.text = gameover.fourthEndStation.ToString("#,0");
            fourthEndPoints.text = gameover.fourthEndPoints.ToString("#,0");

            if (gameover.fourthBuiltStation > 0)
            {
                fourthBuiltStation.transform.FindChild("Amt").GetComponent<Text>().text = gameover.fourthBuiltStation.ToString("#,0");
            }
            else
            {
                fourthBuiltStation.SetActive(false);
            }

            if (gameover.fourthEarl > 0)
            {
                fourthEarl.transform.FindChild("Amt").GetComponent<Text>().text = gameover.fourthEarl.ToString("#,0");
            }
            else
            {
                fourthEarl.SetActive(false);
            }

            if (gameover.fourthTruck > 0)
            {
                fourthTruck.transform.FindChild("Amt").GetComponent<Text>().text = gameover.fourthTruck.ToString("#,0");
            }
            else
            {
                fourthTruck.SetActive(false);
            }

            if (gameover.fourthSticker > 0)
            {
                fourthSticker.SetActive(true);
                fourthSticker.transform.FindChild("Amt").GetComponent<Text>().text = gameover.fourthSticker.ToString("#,0");
            }
            else
            {
                fourthSticker.SetActive(false);
            }
            fourthTotal.text = gameover.fourthPoints.ToString("#,0");
        }
        #endregion
    }

    /// <summary>
    /// Maps a colour name to one of four RGB colours and applies it to the background image for
    /// rank 1 to 4. An unrecognised name falls back to Color.green. A rank outside 1 to 4 matches
    /// no branch and changes nothing. A null name throws at ToLower.
    /// </summary>
    private void SetBgColor(string color, int rank)
    {
        // The colours are rebuilt on every call from 0–255 components divided by 255f. For
        // example, 255/255f gives 1.0 and 0/255f gives 0.
        Color darkblue = new Color(0/255f, 113/255f, 181/255f);
        Color cyan = new Color(82 / 255f, 209 / 255f, 255 / 255f);
        Color silver = new Color(185 / 255f, 202 / 255f, 208 / 255f);
        Color red = new Color(255 / 255f, 28 / 255f, 36 / 255f);

        // Lower-casing makes the match case-insensitive, so "Navy" and "NAVY" both select the
        // "navy" branch.
        switch (color.ToLower())
        {
            case "navy":
                if (rank == 1)
                {
                    winnerBg.color = darkblue;
                }
                else if (rank == 2)
                {
                    secondBg.color = darkblue;
                }
                else if (rank == 3)
                {
                    thirdBg.color = darkblue;
                }
                else if (rank == 4)
                {
                    fourthBg.color = darkblue;
                }
                break;
            case "cyan":
                if (rank == 1)
                {
                    winnerBg.color = cyan;
                }
                else if (rank == 2)
                {
                    secondBg.color = cyan;
                }
                else if (rank == 3)
                {
                    thirdBg.color = cyan;
                }
                else if (rank == 4)
                {
                    fourthBg.color = cyan;
                }
                break;
            case "silver":
                if (rank == 1)
                {
                    winnerBg.color = silver;
                }
                else if (rank == 2)
                {
                    secondBg.color = silver;
                }
                else if (rank == 3)
                {
                    thirdBg.color = silver;
                }
                else if (rank == 4)
                {
                    fourthBg.color = silver;
                }
                break;
            case "red":
                if (rank == 1)
                {
                    winnerBg.color = red;
                }
                else if (rank == 2)
                {
                    secondBg.color = red;
                }
                else if (rank == 3)
                {
                    thirdBg.color = red;
                }
                else if (rank == 4)
                {
                    fourthBg.color = red;
                }
                break;
            // Any name other than the four listed, including an empty string, tints the chosen
            // rank's background green.
            default:
                if (rank == 1)
                {
                    winnerBg.color = Color.green;
                }
                else if (rank == 2)
                {
                    secondBg.color = Color.green;
                }
                else if (rank == 3)
                {
                    thirdBg.color = Color.green;
                }
                else if (rank == 4)
                {
                    fourthBg.color = Color.green;
                }
                break;
        }

    }

    public void PressQuit()
    {
        // Leaves the lobby without touching clickedRematch, so the flag keeps whatever value it
        // already had.
        Globals.Instance.ChangeScene("Lobby2", false);
    }

    public void PressPlayAgain()
    {
        //request rematch
        playAgainBtn.gameObject.SetActive(false);
        // Hiding both buttons stops a second choice, and the waiting overlay covers the wait.
        // Update acts on the flag set below only once the countdown has expired.
        quitBtn.gameObject.SetActive(false);
        waitingBg.gameObject.SetActive(true);

        Globals.Instance.clickedRematch = true;
    }

    public void PressShareOnFacebook()
    {
        // The global flag is checked again here, so nothing is posted when it is off, even if the
        // button is pressed. The posted name is read from Globals.Instance.gameover rather than
        // from anything this component stored.
        if (Globals.Instance.facebookEnabled)
        {
            FBHandler.Instance.VictoryPost(Globals.Instance.gameover.winnerName);
        }

    }
}
