/*
 * Asks a web service to e-mail an invite to an offline player, and only logs a failure. One
 * persistent object serves every scene: Instance finds it by its "DontDestroy" name or creates it,
 * and Awake keeps the first copy across scene loads. SendOfflineEmail builds the request URL and
 * hands it to the SendEmail coroutine, which checks the answer once it arrives.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The web service that e-mails an offline player an invite.
/// </summary>
public class OfflinePlayerEmailServer : MonoBehaviour
{
    private static OfflinePlayerEmailServer instance;

    public static OfflinePlayerEmailServer Instance
    {
        get
        {
            if (instance == null)
            {
                // Awake adds the "DontDestroy" suffix to the kept object, so this lookup finds it
                // even after instance is lost.
                GameObject obj = GameObject.Find("OfflinePlayerEmailServerDontDestroy");
                if (!obj)
                {
                    obj = new GameObject("OfflinePlayerEmailServer");
                    instance = obj.AddComponent<OfflinePlayerEmailServer>();
                }
                else
                {
                    instance = obj.GetComponent<OfflinePlayerEmailServer>();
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
        else if (GameObject.Find("OfflinePlayerEmailServerDontDestroy") != null && gameObject.name == "OfflinePlayerEmailServer")
        {
            // A second copy still bearing the plain name is removed, so only one object keeps
            // handling requests.
            DestroyImmediate(gameObject);
        }
    }

    public void SendOfflineEmail(string from, string to)
    {
        Globals globals = Globals.Instance;
        // Both names are encoded by ConvertStringToURL, so characters such as '&' cannot break the
        // query string.
        StartCoroutine(SendEmail(to, new WWW(globals.webUrl + "offlineemail?from=" + globals.ConvertStringToURL(from) + "&to=" + globals.ConvertStringToURL(to))));
    }

    /// <summary>
    /// The service answers with one row: the invite was sent, or not.
    /// </summary>
    IEnumerator SendEmail(string to, WWW www)
    {
        yield return www;
        // A transport error and a "result" other than "ok" are treated alike, and the caller is
        // never told of either.
        if (!string.IsNullOrEmpty(www.error) || ChatServerController.Text(ChatServerController.ReadMessage(www.text), "result") != "ok")
        {
            Debug.Log("The e-mail invite to " + to + " was not sent.");
        }
    }
}
