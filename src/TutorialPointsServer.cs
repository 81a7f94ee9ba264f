using UnityEngine;

/// <summary>
/// The web service that adds the tutorial bonus to the player's score.
/// </summary>
public class TutorialPointsServer : MonoBehaviour
{
    private static TutorialPointsServer instance;

    public static TutorialPointsServer Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject obj = GameObject.Find("TutorialPointsServerDontDestroy");
                if (!obj)
                {
                    obj = new GameObject("TutorialPointsServer");
                    instance = obj.AddComponent<TutorialPointsServer>();
                }
                else
                {
                    instance = obj.GetComponent<TutorialPointsServer>();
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
        else if (GameObject.Find("TutorialPointsServerDontDestroy") != null && gameObject.name == "TutorialPointsServer")
        {
            DestroyImmediate(gameObject);
        }
    }

    public bool SendTutorialBonus(string name) { return false; }
}
