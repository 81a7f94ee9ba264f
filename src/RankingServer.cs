/*
 * Fetches one leaderboard at a time from the web service and stores its rows in Globals. The
 * component lives on one object that survives scene loads. RequestRankings asks CanCall whether
 * this board may be fetched now. If not, the scene redraws the rows it already holds. If so,
 * ReceiveRankings waits for the reply, passes each parsed row to Globals.UpdateRankedPoints, and
 * redraws only while "Ranking Scene" is active.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// The leaderboards web service: asks for one board's rows.
/// </summary>
public class RankingServer : MonoBehaviour
{
    public enum RANKINGTYPES
    {
        /// <summary>
        /// Each name is sent as text in the query, for example "rankings?type=WEEK", so renaming a
        /// member changes the request.
        /// </summary>
        DAILY, CAPTEN, WEEK, LASTWEEK, MONTH, LASTMONTH, YEAR, ALL, MONEY, S1COMP, S2COMP, S3COMP,
        RICHESTGAME, BIGGESTGAIN, RICHESTPLAYER, BESTPCT, BESTGAME
    }

    private static RankingServer instance;

    public static RankingServer Instance
    {
        get
        {
            // "RankingServerDontDestroy" is the name Awake gives the first instance. If no such
            // object exists, a new "RankingServer" is made, and its Awake runs inside
            // AddComponent, so it is renamed and kept at once.
            if (instance == null)
            {
                GameObject obj = GameObject.Find("RankingServerDontDestroy");
                if (!obj)
                {
                    obj = new GameObject("RankingServer");
                    instance = obj.AddComponent<RankingServer>();
                }
                else
                {
                    instance = obj.GetComponent<RankingServer>();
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
            // The new name lets the getter and later copies of this object find the persistent
            // one.
            gameObject.name += "DontDestroy";
        }
        else if (GameObject.Find("RankingServerDontDestroy") != null && gameObject.name == "RankingServer")
        {
            // A later copy named exactly "RankingServer", such as one placed in a scene, is
            // destroyed; a copy with any other name is kept.
            DestroyImmediate(gameObject);
        }
    }

    /// <summary>
    /// Within the board's cooldown the rows already held are drawn again without asking the
    /// service; otherwise the service's rows replace them.
    /// </summary>
    public void RequestRankings(RANKINGTYPES type)
    {
        if (!CanCall(type))
        {
            // No request is made here, and the scene redraws from the rows already held. Unlike
            // ReceiveRankings, this path does not check which scene is active.
            RankingSceneHandler.Instance.UpdateRanking(type);
            return;
        }
        // The coroutine runs on this persistent object, so the reply is still handled after a
        // scene change.
        StartCoroutine(ReceiveRankings(type, new WWW(Globals.Instance.webUrl + "rankings?type=" + type)));
    }

    /// <summary>
    /// The service answers with one row per player, best first; an empty board has no rows.
    /// </summary>
    IEnumerator ReceiveRankings(RANKINGTYPES type, WWW www)
    {
        yield return www;
        // The scene is checked after the wait, because the player may have left during the
        // download; the rows are still stored but nothing is drawn.
        bool shown = SceneManager.GetActiveScene().name == "Ranking Scene";
        if (!string.IsNullOrEmpty(www.error))
        {
            // On a failed request the held rows stay as they were.
            if (shown) RankingSceneHandler.Instance.DisplayErrorMessage("Failed to reach the leaderboards. Please try again later.");
            yield break;
        }
        // Empty entries are dropped, so a trailing newline or blank lines add no rows.
        string[] rows = www.text.Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        // Only an answer with no rows clears the list here; a non-empty answer is passed row by
        // row to UpdateRankedPoints.
        if (rows.Length == 0) HeldRows(type).Clear();
        for (int i = 0; i < rows.Length; i++)
        {
            // The flag is true only for the first row: three rows give true, false, false. Each
            // row is parsed with the same reader the chat server's messages use.
            Globals.Instance.UpdateRankedPoints(type, ChatServerController.ReadMessage(rows[i]), i == 0);
        }
        if (shown) RankingSceneHandler.Instance.UpdateRanking(type);
    }

    /// <summary>
    /// Checks and starts the board's cooldown in Globals.
    /// </summary>
    private bool CanCall(RANKINGTYPES type)
    {
        Globals globals = Globals.Instance;
        switch (type)
        {
            case RANKINGTYPES.DAILY: return globals.CanCallDailyRanking();
            case RANKINGTYPES.CAPTEN: return globals.CanCallWeekTenRanking();
            case RANKINGTYPES.WEEK: return globals.CanCallWeeklyRanking();
            case RANKINGTYPES.LASTWEEK: return globals.CanCallLastWeekRanking();
            case RANKINGTYPES.MONTH: return globals.CanCallMonthlyRanking();
            case RANKINGTYPES.LASTMONTH: return globals.CanCallLastMonthRanking();
            case RANKINGTYPES.YEAR: return globals.CanCallYearlyRanking();
            case RANKINGTYPES.ALL: return globals.CanCallAllTimeRanking();
            case RANKINGTYPES.MONEY: return globals.CanCallMoneyWaitTimeRanking();
            case RANKINGTYPES.S1COMP: return globals.CanCallS1CompWaitTimeRanking();
            case RANKINGTYPES.S2COMP: return globals.CanCallS2CompWaitTimeRanking();
            case RANKINGTYPES.S3COMP: return globals.CanCallS3CompWaitTimeRanking();
            case RANKINGTYPES.RICHESTGAME: return globals.CanCallRichestGameWaitTimeRanking();
            case RANKINGTYPES.BIGGESTGAIN: return globals.CanCallBiggestGainWaitTimeRanking();
            case RANKINGTYPES.RICHESTPLAYER: return globals.CanCallRichestPlayerWaitTimeRanking();
            case RANKINGTYPES.BESTPCT: return globals.CanCallBestPctWaitTimeRanking();
            // BESTGAME and any value without its own case fall through to this check, so a new
            // board needs a case added here.
            default: return globals.CanCallMostPointsWaitTimeRanking();
        }
    }

    /// <summary>
    /// The board's rows held in Globals.
    /// </summary>
    private IList HeldRows(RANKINGTYPES type)
    {
        // The lists are static fields of Globals and are returned as a non-generic IList, so each
        // can be cleared whatever its element type. BESTGAME and any unmatched value map to
        // bestGameRanking.
        switch (type)
        {
            case RANKINGTYPES.DAILY: return Globals.dailyRanking;
            case RANKINGTYPES.CAPTEN: return Globals.CAPTenRanking;
            case RANKINGTYPES.WEEK: return Globals.weekRanking;
            case RANKINGTYPES.LASTWEEK: return Globals.lastWeekRanking;
            case RANKINGTYPES.MONTH: return Globals.monthRanking;
            case RANKINGTYPES.LASTMONTH: return Globals.lastMonthRanking;
            case RANKINGTYPES.YEAR: return Globals.yearRanking;
            case RANKINGTYPES.ALL: return Globals.allTimeRanking;
            case RANKINGTYPES.MONEY: return Globals.moneyRanking;
            case RANKINGTYPES.S1COMP: return Globals.s1CompRanking;
            case RANKINGTYPES.S2COMP: return Globals.s2CompRanking;
            case RANKINGTYPES.S3COMP: return Globals.s3CompRanking;
            case RANKINGTYPES.RICHESTGAME: return Globals.richestGameRanking;
            case RANKINGTYPES.BIGGESTGAIN: return Globals.biggestGainRanking;
            case RANKINGTYPES.RICHESTPLAYER: return Globals.richestPlayerRanking;
            case RANKINGTYPES.BESTPCT: return Globals.bestPctRanking;
            default: return Globals.bestGameRanking;
        }
    }
}
