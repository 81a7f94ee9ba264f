/*
 * Drives the ranking screen. Each Click handler picks a column-header layout and calls
 * DisplayRanking. That method hides the window of the ranking shown so far, shows the new one,
 * sets the title, asks RankingServer.Instance for that ranking and refreshes the reset-time label.
 * UpdateRanking fills the matching list component from the corresponding Globals collection. The
 * field displayType links these steps: DisplayRanking uses it to know which window to close,
 * UpdateCurrentRanking uses it to skip rankings that are not on screen, and UpdateResetTimes can
 * use it in place of a passed type. Reset-time strings are cached per type, so a ranking opened
 * again shows its last known value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RankingSceneHandler : MonoBehaviour
{
    /// <summary>
    /// Set by Awake, or filled lazily by the Instance getter.
    /// </summary>
    private static RankingSceneHandler instance;

    /// <summary>
    /// List components for the time-period rankings; UpdateRanking fills each one from its own
    /// Globals collection.
    /// </summary>
    [SerializeField]
    private CreateRankedList dailyScript = null;
    [SerializeField]
    private CreateRankedList weekScript = null;
    [SerializeField]
    private CreateRankedList CAPTenScript = null;
    [SerializeField]
    private CreateRankedList lastWeekScript = null;
    [SerializeField]
    private CreateRankedList monthScript = null;
    [SerializeField]
    private CreateRankedList lastMonthScript = null;
    [SerializeField]
    private CreateRankedList yearScript = null;
    [SerializeField]
    private CreateRankedList allTimeScript = null;

    /// <summary>
    /// List components for the single-score rankings; bestGameScript receives the BESTGAME data,
    /// whose window is mostPointsWindow.
    /// </summary>
    [SerializeField]
    private CreateOtherRankedList bestGameScript = null;
    [SerializeField]
    private CreateOtherRankedList winsScript = null;
    [SerializeField]
    private CreateOtherRankedList s1compScript = null;
    [SerializeField]
    private CreateOtherRankedList s2compScript = null;
    [SerializeField]
    private CreateOtherRankedList s3compScript = null;
    [SerializeField]
    private CreateOtherRankedList moneyScript = null;
    [SerializeField]
    private CreateOtherRankedList richestGameScript = null;
    [SerializeField]
    private CreateOtherRankedList biggestGainScript = null;
    [SerializeField]
    private CreateOtherRankedList richestPlayerScript = null;
    
    /// <summary>
    /// Windows switched by DisplayRanking, one per ranking type; weekTenWindow belongs to CAPTEN
    /// and mostPointsWindow to BESTGAME.
    /// </summary>
    [SerializeField]
    private GameObject allTimeWindow = null;
    [SerializeField]
    private GameObject yearWindow = null;
    [SerializeField]
    private GameObject monthWindow = null;
    [SerializeField]
    private GameObject lastMonthWindow = null;
    [SerializeField]
    private GameObject weekWindow = null;
    [SerializeField]
    private GameObject lastWeekWindow = null;
    [SerializeField]
    private GameObject weekTenWindow = null;
    [SerializeField]
    private GameObject dailyWindow = null;

    [SerializeField]
    private GameObject winsWindow = null;
    [SerializeField]
    private GameObject s1compWindow = null;
    [SerializeField]
    private GameObject s2compWindow = null;
    [SerializeField]
    private GameObject s3compWindow = null;
    [SerializeField]
    private GameObject moneyWindow = null;
    [SerializeField]
    private GameObject richestGameWindow = null;
    [SerializeField]
    private GameObject biggestGainWindow = null;
    [SerializeField]
    private GameObject richestPlayerWindow = null;
    [SerializeField]
    private GameObject mostPointsWindow = null;

    /// <summary>
    /// Header rows for the two table layouts; DisplayNamePointsGamesWon and DisplayNameAndScoreOnly
    /// each leave exactly one of them active.
    /// </summary>
    [SerializeField]
    private GameObject pointsInfoTitles = null;    
    [SerializeField]
    private GameObject otherInfoTitles = null;

    [SerializeField]
    private Text titleText = null;
    [SerializeField]
    private Text scoreTitleText = null;
    /// <summary>
    /// Shows the cached reset time of the displayed ranking; UpdateResetTimes shows it and
    /// HideResetTime hides it.
    /// </summary>
    [SerializeField]
    private Text resetTime = null;
    /// <summary>
    /// The alert panel is the grandparent of this text, and DisplayErrorMessage and ClickAlertOk
    /// toggle that grandparent.
    /// </summary>
    [SerializeField]
    private Text alertText = null;
    [SerializeField]
    private Text lastUpdateText = null;

    /// <summary>
    /// Ranking whose window is currently open. It starts as ALL, so the first DisplayRanking call
    /// (DAILY, from Awake) deactivates allTimeWindow before it activates dailyWindow.
    /// </summary>
    private RankingServer.RANKINGTYPES displayType = RankingServer.RANKINGTYPES.ALL;

    /// <summary>
    /// Last reset-time string received for each ranking type; only UpdateResetTimes writes or reads
    /// it.
    /// </summary>
    private Dictionary<RankingServer.RANKINGTYPES, string> resetTimes = new Dictionary<RankingServer.RANKINGTYPES, string>();



    /// <summary>
    /// Returns the cached instance. On first use it looks up a GameObject named
    /// "RankingSceneHandler" and takes its component; if none is found it logs the error and
    /// returns null, so callers get null outside this scene.
    /// </summary>
    public static RankingSceneHandler Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject obj = GameObject.Find("RankingSceneHandler");
                if (!obj)
                    Debug.Log("ERROR: The RankingSceneHandler was not found in this scene");
                else
                    instance = obj.GetComponent<RankingSceneHandler>();
            }
            return instance;
        }
        private set { }
    }

    /// <summary>
    /// Keeps the first instance that wakes as the singleton, then opens the daily ranking so the
    /// screen starts with a window shown and a request sent.
    /// </summary>
    void Awake()
    {
        if (instance == null)
            instance = this;

        DisplayRanking(RankingServer.RANKINGTYPES.DAILY);
    }




    /// <summary>
    /// Copies the stored data for one ranking type into its list component. It reads whatever the
    /// Globals collection holds at the moment of the call, so that collection must already be
    /// updated. CAPTEN goes to CAPTenScript and BESTPCT to winsScript; any type without a case is
    /// only logged.
    /// </summary>
    public void UpdateRanking(RankingServer.RANKINGTYPES type)
    {
        switch (type)
        {
            case RankingServer.RANKINGTYPES.DAILY: dailyScript.PopulateRanking(Globals.dailyRanking); break;
            case RankingServer.RANKINGTYPES.CAPTEN: CAPTenScript.PopulateRanking(Globals.CAPTenRanking); break;
            case RankingServer.RANKINGTYPES.WEEK: weekScript.PopulateRanking(Globals.weekRanking); break;
            case RankingServer.RANKINGTYPES.LASTWEEK: lastWeekScript.PopulateRanking(Globals.lastWeekRanking); break;
            case RankingServer.RANKINGTYPES.MONTH: monthScript.PopulateRanking(Globals.monthRanking); break;
            case RankingServer.RANKINGTYPES.LASTMONTH: lastMonthScript.PopulateRanking(Globals.lastMonthRanking); break;
            case RankingServer.RANKINGTYPES.YEAR: yearScript.PopulateRanking(Globals.yearRanking); break;
            case RankingServer.RANKINGTYPES.ALL: allTimeScript.PopulateRanking(Globals.allTimeRanking); break;
            case RankingServer.RANKINGTYPES.BESTPCT: winsScript.PopulateRanking(Globals.bestPctRanking); break;
            case RankingServer.RANKINGTYPES.S1COMP: s1compScript.PopulateRanking(Globals.s1CompRanking); break;
            case RankingServer.RANKINGTYPES.S2COMP: s2compScript.PopulateRanking(Globals.s2CompRanking); break;
            case RankingServer.RANKINGTYPES.S3COMP: s3compScript.PopulateRanking(Globals.s3CompRanking); break;
            case RankingServer.RANKINGTYPES.MONEY: moneyScript.PopulateRanking(Globals.moneyRanking); break;
            case RankingServer.RANKINGTYPES.RICHESTGAME: richestGameScript.PopulateRanking(Globals.richestGameRanking); break;
            case RankingServer.RANKINGTYPES.BIGGESTGAIN: biggestGainScript.PopulateRanking(Globals.biggestGainRanking); break;
            case RankingServer.RANKINGTYPES.RICHESTPLAYER: richestPlayerScript.PopulateRanking(Globals.richestPlayerRanking); break;
            case RankingServer.RANKINGTYPES.BESTGAME: bestGameScript.PopulateRanking(Globals.bestGameRanking); break;
            default: Debug.LogError("UpdateRanking in RankingSceneHandler was sent the wrong type: " + type); break;
        }
    }



    /// <summary>
    /// Leaves the ranking screen for the lobby scene; the meaning of the true flag lies in
    /// Globals.ChangeScene.
    /// </summary>
    public void ClickBack()
    {
        Globals.Instance.ChangeScene("Lobby2", true);
    }

    /// <summary>
    /// The period rankings share the name/points/games-won header, so each of these handlers
    /// switches to it before calling DisplayRanking.
    /// </summary>
    public void ClickShowAllTimeRanking()
    {
        DisplayNamePointsGamesWon();
        DisplayRanking(RankingServer.RANKINGTYPES.ALL);
    }

    public void ClickShowYearRanking()
    {
        DisplayNamePointsGamesWon();
        DisplayRanking(RankingServer.RANKINGTYPES.YEAR);
    }

    public void ClickShowMonthRanking()
    {
        DisplayNamePointsGamesWon();
        DisplayRanking(RankingServer.RANKINGTYPES.MONTH);
    }

    public void ClickShowLastMonthRanking()
    {
        DisplayNamePointsGamesWon();
        DisplayRanking(RankingServer.RANKINGTYPES.LASTMONTH);
    }

    public void ClickShowCAPTenRanking()
    {
        DisplayNamePointsGamesWon();
        DisplayRanking(RankingServer.RANKINGTYPES.CAPTEN);
    }

    public void ClickShowWeekRanking()
    {
        DisplayNamePointsGamesWon();
        DisplayRanking(RankingServer.RANKINGTYPES.WEEK);
    }

    public void ClickShowLastWeekRanking()
    {
        DisplayNamePointsGamesWon();
        DisplayRanking(RankingServer.RANKINGTYPES.LASTWEEK);
    }

    public void ClickShowDailyRanking()
    {
        DisplayNamePointsGamesWon();
        DisplayRanking(RankingServer.RANKINGTYPES.DAILY);
    }

    /// <summary>
    /// The single-score rankings use the name-and-score header instead; DisplayRanking then sets
    /// the score column title for each one.
    /// </summary>
    public void ClickShowBestGameRanking()
    {
        DisplayNameAndScoreOnly();
        DisplayRanking(RankingServer.RANKINGTYPES.BESTGAME);
    }

    /// <summary>
    /// Shows the BESTPCT ranking, titled as win ratio, in winsWindow.
    /// </summary>
    public void ClickShowWinsRanking()
    {
        DisplayNameAndScoreOnly();
        DisplayRanking(RankingServer.RANKINGTYPES.BESTPCT);
    }

    public void ClickShowStage1Ranking()
    {
        DisplayNameAndScoreOnly();
        DisplayRanking(RankingServer.RANKINGTYPES.S1COMP);
    }

    public void ClickShowStage2Ranking()
    {
        DisplayNameAndScoreOnly();
        DisplayRanking(RankingServer.RANKINGTYPES.S2COMP);
    }

    public void ClickShowStage3Ranking()
    {
        DisplayNameAndScoreOnly();
        DisplayRanking(RankingServer.RANKINGTYPES.S3COMP);
    }

    public void ClickShowMoneyRanking()
    {
        DisplayNameAndScoreOnly();
        DisplayRanking(RankingServer.RANKINGTYPES.MONEY);
    }

    public void ClickShowBiggestGainRanking()
    {
        DisplayNameAndScoreOnly();
        DisplayRanking(RankingServer.RANKINGTYPES.BIGGESTGAIN);
    }

    public void ClickShowRichestGameRanking()
    {
        DisplayNameAndScoreOnly();
        DisplayRanking(RankingServer.RANKINGTYPES.RICHESTGAME);
    }

    public void ClickShowRichestPlayerRanking()
    {
        DisplayNameAndScoreOnly();
        DisplayRanking(RankingServer.RANKINGTYPES.RICHESTPLAYER);
    }


    /// <summary>
    /// Switches the visible ranking in three steps: close the window of displayType, record and
    /// open the new one, then refresh the reset-time label. Passing the type already shown closes
    /// and reopens its window and sends a fresh request.
    /// </summary>
    private void DisplayRanking(RankingServer.RANKINGTYPES newRankingToDisplay)
    {
        // A type without a case here closes no window.
        switch (displayType)
        {
            case RankingServer.RANKINGTYPES.ALL: allTimeWindow.SetActive(false); break;
            case RankingServer.RANKINGTYPES.YEAR: yearWindow.SetActive(false); break;
            case RankingServer.RANKINGTYPES.MONTH: monthWindow.SetActive(false); break;
            case RankingServer.RANKINGTYPES.LASTMONTH: lastMonthWindow.SetActive(false); break;
            case RankingServer.RANKINGTYPES.WEEK: weekWindow.SetActive(false); break;
            case RankingServer.RANKINGTYPES.LASTWEEK: lastWeekWindow.SetActive(false); break;
            case RankingServer.RANKINGTYPES.CAPTEN: weekTenWindow.SetActive(false); break;
            case RankingServer.RANKINGTYPES.DAILY: dailyWindow.SetActive(false); break;
            
            case RankingServer.RANKINGTYPES.BESTPCT: winsWindow.SetActive(false); break;
            case RankingServer.RANKINGTYPES.S1COMP: s1compWindow.SetActive(false); break;
            case RankingServer.RANKINGTYPES.S2COMP: s2compWindow.SetActive(false); break;
            case RankingServer.RANKINGTYPES.S3COMP: s3compWindow.SetActive(false); break;
            case RankingServer.RANKINGTYPES.MONEY: moneyWindow.SetActive(false); break;
            case RankingServer.RANKINGTYPES.RICHESTGAME: richestGameWindow.SetActive(false); break;
            case RankingServer.RANKINGTYPES.BIGGESTGAIN: biggestGainWindow.SetActive(false); break;
            case RankingServer.RANKINGTYPES.RICHESTPLAYER: richestPlayerWindow.SetActive(false); break;
            case RankingServer.RANKINGTYPES.BESTGAME: mostPointsWindow.SetActive(false); break;
        }


        // Recorded before the new window opens, so that UpdateCurrentRanking and UpdateResetTimes
        // with useLastType refer to this ranking from now on.
        displayType = newRankingToDisplay;
        switch (newRankingToDisplay)
        {
            // Each case opens its window, sets titleText and asks RankingServer for that ranking;
            // the list itself is not filled here, UpdateRanking does that. Period rankings set
            // only titleText.
            case RankingServer.RANKINGTYPES.ALL: allTimeWindow.SetActive(true);
                titleText.text = "Top Ranking of All Time";
                RankingServer.Instance.RequestRankings(RankingServer.RANKINGTYPES.ALL);
                break;
            case RankingServer.RANKINGTYPES.YEAR: yearWindow.SetActive(true);
                titleText.text = "Top Ranking of All Year";
                RankingServer.Instance.RequestRankings(RankingServer.RANKINGTYPES.YEAR);
                break;
            case RankingServer.RANKINGTYPES.MONTH: monthWindow.SetActive(true);
                titleText.text = "Top Month Ranking";
                RankingServer.Instance.RequestRankings(RankingServer.RANKINGTYPES.MONTH);
                break;
            case RankingServer.RANKINGTYPES.LASTMONTH: lastMonthWindow.SetActive(true);
                titleText.text = "Top Last Month Ranking";
                RankingServer.Instance.RequestRankings(RankingServer.RANKINGTYPES.LASTMONTH);
                break;
            case RankingServer.RANKINGTYPES.WEEK: weekWindow.SetActive(true);
                titleText.text = "Top Current Week Ranking";
                RankingServer.Instance.RequestRankings(RankingServer.RANKINGTYPES.WEEK);
                break;
            case RankingServer.RANKINGTYPES.LASTWEEK: lastWeekWindow.SetActive(true);
                titleText.text = "Top Last Week Ranking";
                RankingServer.Instance.RequestRankings(RankingServer.RANKINGTYPES.LASTWEEK);
                break;
            case RankingServer.RANKINGTYPES.CAPTEN: weekTenWindow.SetActive(true);
                titleText.text = "First Ten Games of the Week Ranking";
                RankingServer.Instance.RequestRankings(RankingServer.RANKINGTYPES.CAPTEN);
                break;
            case RankingServer.RANKINGTYPES.DAILY: dailyWindow.SetActive(true);
                titleText.text = "Top Daily Ranking";
                RankingServer.Instance.RequestRankings(RankingServer.RANKINGTYPES.DAILY);
                break;

            // The single-score rankings also set scoreTitleText, the header of their score column,
            // for example "Turns" for the three stage-completion rankings.
            case RankingServer.RANKINGTYPES.BESTPCT: winsWindow.SetActive(true);
                titleText.text = "Top Win Ratio Ranking";
                scoreTitleText.text = "Win Percent";
                RankingServer.Instance.RequestRankings(RankingServer.RANKINGTYPES.BESTPCT);
                break;
            case RankingServer.RANKINGTYPES.S1COMP: s1compWindow.SetActive(true);
                titleText.text = "Fastest To Complete Stage 1 Ranking";
                scoreTitleText.text = "Turns";
                RankingServer.Instance.RequestRankings(RankingServer.RANKINGTYPES.S1COMP);
                break;
            case RankingServer.RANKINGTYPES.S2COMP: s2compWindow.SetActive(true);
                titleText.text = "Fastest To Complete Stage 2 Ranking";
                scoreTitleText.text = "Turns";
                RankingServer.Instance.RequestRankings(RankingServer.RANKINGTYPES.S2COMP);
                break;
            case RankingServer.RANKINGTYPES.S3COMP: s3compWindow.SetActive(true);
                titleText.text = "Fastest To Complete Stage 3 Ranking";
                scoreTitleText.text = "Turns";
                RankingServer.Instance.RequestRankings(RankingServer.RANKINGTYPES.S3COMP);
                break;
            case RankingServer.RANKINGTYPES.MONEY: moneyWindow.SetActive(true);
                titleText.text = "Most Money at End of Game";
                scoreTitleText.text = "Money";
                RankingServer.Instance.RequestRankings(RankingServer.RANKINGTYPES.MONEY);
                break;
            case RankingServer.RANKINGTYPES.RICHESTGAME: richestGameWindow.SetActive(true);
                titleText.text = "Most Money Held at Any Point During a Game";
                scoreTitleText.text = "Money";
                RankingServer.Instance.RequestRankings(RankingServer.RANKINGTYPES.RICHESTGAME);
                break;
            case RankingServer.RANKINGTYPES.BIGGESTGAIN: biggestGainWindow.SetActive(true);
                titleText.text = "Most Money Gained in a Single Turn";
                scoreTitleText.text = "Money Gained";
                RankingServer.Instance.RequestRankings(RankingServer.RANKINGTYPES.BIGGESTGAIN);
                break;
            case RankingServer.RANKINGTYPES.RICHESTPLAYER: richestPlayerWindow.SetActive(true);
                titleText.text = "Total Money Collected From All Games Played";
                scoreTitleText.text = "Total Money Collected";
                RankingServer.Instance.RequestRankings(RankingServer.RANKINGTYPES.RICHESTPLAYER);
                break;
            case RankingServer.RANKINGTYPES.BESTGAME: mostPointsWindow.SetActive(true);
                titleText.text = "Most Points Gained in One Game";
                scoreTitleText.text = "Points";
                RankingServer.Instance.RequestRankings(RankingServer.RANKINGTYPES.BESTGAME);
                break;
        }

        // Called with the default time "?", so it can only show a reset time already cached for
        // this type; if none is cached the label is left as it was.
        UpdateResetTimes(newRankingToDisplay);
    }

    /// <summary>
    /// Re-requests a ranking only if it is the one on screen; for example, a WEEK update while
    /// DAILY is shown is ignored.
    /// </summary>
    public void UpdateCurrentRanking(RankingServer.RANKINGTYPES type)
    {
        if(displayType == type)
            RankingServer.Instance.RequestRankings(type);
    }






    /// <summary>
    /// The two header methods switch the rows in opposite directions, so after either call exactly
    /// one header is active.
    /// </summary>
    public void DisplayNameAndScoreOnly()
    {
        pointsInfoTitles.SetActive(false);
        otherInfoTitles.SetActive(true);
    }

    public void DisplayNamePointsGamesWon()
    {
        otherInfoTitles.SetActive(false);
        pointsInfoTitles.SetActive(true);
    }







    

    /// <summary>
    /// Hides the reset-time label; the next UpdateResetTimes call that stores or finds a value
    /// shows it again.
    /// </summary>
    public void HideResetTime()
    {
        resetTime.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stores and shows the reset time for a ranking. The default "?" means there is no new value:
    /// the cached one is shown if present, otherwise nothing changes. The literal string "null" is
    /// stored as empty, so the label is shown but blank. With useLastType the passed type is
    /// replaced by displayType. Example: (MONTH, "3 days") caches and shows "3 days"; a later
    /// DisplayRanking(MONTH) passes "?" and shows "3 days" again.
    /// </summary>
    public void UpdateResetTimes(RankingServer.RANKINGTYPES type, string time = "?", bool useLastType = false)
    {
        if (time == "null")
            time = string.Empty;

        if (useLastType)
            type = displayType;  //last (currently shown) type
        
        // A real value overwrites any earlier one for this type, so the dictionary keeps one entry
        // per type.
        if (time != "?")
        {
            if (resetTimes.ContainsKey(type)) resetTimes[type] = time;
            else resetTimes.Add(type, time);
        }
        else if (!resetTimes.ContainsKey(type)) return;

        resetTime.text = resetTimes[type];
        // Reactivates the label only when it is hidden, which undoes HideResetTime.
        if (!resetTime.gameObject.activeSelf) resetTime.gameObject.SetActive(true);
    }



    /// <summary>
    /// Hides the last-update label; nothing in this class shows it again.
    /// </summary>
    public void HideLastUpdateObject()
    {
        lastUpdateText.gameObject.SetActive(false);
    }





    // --- Error Alert ---
    public void DisplayErrorMessage(string msg)
    {
        // The text sits two levels below the panel object, so the panel is activated through
        // parent.parent; moving the text elsewhere in the hierarchy changes which object gets
        // shown.
        alertText.transform.parent.parent.gameObject.SetActive(true);
        alertText.text = msg;
    }
    public void ClickAlertOk()
    {
        // Closes the same grandparent object that DisplayErrorMessage opened.
        alertText.transform.parent.parent.gameObject.SetActive(false);
    }
}
