using UnityEngine;

/// <summary>
/// The leaderboards web service: asks for one board's rows.
/// </summary>
public class RankingServer : MonoBehaviour
{
    public enum RANKINGTYPES
    {
        DAILY, CAPTEN, WEEK, LASTWEEK, MONTH, LASTMONTH, YEAR, ALL, MONEY, S1COMP, S2COMP, S3COMP,
        RICHESTGAME, BIGGESTGAIN, RICHESTPLAYER, BESTPCT, BESTGAME
    }

    private static RankingServer instance;

    public static RankingServer Instance
    {
        get
        {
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
            gameObject.name += "DontDestroy";
        }
        else if (GameObject.Find("RankingServerDontDestroy") != null && gameObject.name == "RankingServer")
        {
            DestroyImmediate(gameObject);
        }
    }

    public void RequestRankings(RANKINGTYPES type) { }
}
