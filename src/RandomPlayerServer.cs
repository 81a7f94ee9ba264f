using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// The web service that names some registered players who are not online.
/// </summary>
public class RandomPlayerServer : MonoBehaviour
{
    private static RandomPlayerServer instance;

    public static RandomPlayerServer Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject obj = GameObject.Find("RandomPlayerServerDontDestroy");
                if (!obj)
                {
                    obj = new GameObject("RandomPlayerServer");
                    instance = obj.AddComponent<RandomPlayerServer>();
                }
                else
                {
                    instance = obj.GetComponent<RandomPlayerServer>();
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
        else if (GameObject.Find("RandomPlayerServerDontDestroy") != null && gameObject.name == "RandomPlayerServer")
        {
            DestroyImmediate(gameObject);
        }
    }

    /// <summary>
    /// Within the cooldown the offline players already held stay as they are.
    /// </summary>
    public void SendRandomPlayerRequest()
    {
        if (Globals.Instance.CanRequestRandomPlayers())
        {
            StartCoroutine(ReceiveRandomPlayers(new WWW(Globals.Instance.webUrl + "randomplayers")));
        }
    }

    /// <summary>
    /// One row per player; they replace the offline players held, and the lobby lists them grey.
    /// </summary>
    IEnumerator ReceiveRandomPlayers(WWW www)
    {
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("Failed to reach the random players service: " + www.error);
            yield break;
        }
        Globals.offlineList.Clear();
        foreach (string row in www.text.Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries))
        {
            Globals.offlineList.Add(new Person(ChatServerController.Text(ChatServerController.ReadMessage(row), "player"), "offline"));
        }
        if (SceneManager.GetActiveScene().name == "Lobby2")
        {
            LobbyHandler2.Instance.UpdateAllPlayersList();
        }
    }
}
