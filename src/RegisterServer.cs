using UnityEngine;

/// <summary>
/// The register web service of the Login Scene, also asked from the lobby to check an e-mail.
/// </summary>
public class RegisterServer : MonoBehaviour
{
    private static RegisterServer instance;

    public static RegisterServer Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject obj = GameObject.Find("RegisterServer");
                if (!obj)
                {
                    obj = new GameObject("RegisterServer");
                    instance = obj.AddComponent<RegisterServer>();
                }
                else
                {
                    instance = obj.GetComponent<RegisterServer>();
                }
            }
            return instance;
        }
        private set { }
    }

    void Awake()
    {
        instance = this;
    }

    public bool ValidEmailFormat(string email) { return false; }

    public void Register(string name, string pass, string email, string birthday, string fifth) { }
}
