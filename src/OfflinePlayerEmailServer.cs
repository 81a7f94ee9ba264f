using UnityEngine;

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
            DestroyImmediate(gameObject);
        }
    }

    public void SendOfflineEmail(string from, string to) { }
}
