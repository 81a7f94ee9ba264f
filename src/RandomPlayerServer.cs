using UnityEngine;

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

    public void SendRandomPlayerRequest() { }
}
