using UnityEngine;
using System.Collections;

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

    /// <summary>
    /// Answers at once: true when the bonus is sent, which is once a session. The service adds it
    /// to the player's score.
    /// </summary>
    public bool SendTutorialBonus(string name)
    {
        if (!Globals.Instance.canSendTutBonus)
        {
            return false;
        }
        Globals.Instance.canSendTutBonus = false;
        StartCoroutine(SendBonus(new WWW(Globals.Instance.webUrl + "tutorialbonus?name=" + Globals.Instance.ConvertStringToURL(name))));
        return true;
    }

    IEnumerator SendBonus(WWW www)
    {
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("Failed to reach the tutorial bonus service: " + www.error);
        }
    }
}
