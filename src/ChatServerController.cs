using UnityEngine;

/// <summary>
/// The client's connection to the chat/lobby server, kept across scene loads.
/// </summary>
public class ChatServerController : MonoBehaviour
{
    private static ChatServerController instance;

    public static ChatServerController Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject obj = GameObject.Find("ChatServerControllerDontDestroy");
                if (!obj)
                {
                    obj = new GameObject("ChatServerController");
                    instance = obj.AddComponent<ChatServerController>();
                }
                else
                {
                    instance = obj.GetComponent<ChatServerController>();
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
        else if (GameObject.Find("ChatServerControllerDontDestroy") != null && gameObject.name == "ChatServerController")
        {
            DestroyImmediate(gameObject);
        }
    }

    public void ConnectToServer() { }

    public void SendLogin(string user, string password) { }

    public void SendChat(string msg) { }

    public void SendExitRoom(string room) { }

    public void ChangeInfo(string field, string value) { }

    public void SendRematch() { }

    public void AddFriend(string name) { }

    public void DeleteFriend(string name) { }

    public void AddIgnore(string name) { }

    public void DeleteIgnore(string name) { }

    public void ChallengePlayers(string[] names) { }

    public void AcceptChallenge() { }

    public void SendBackInLobby() { }

    public void SendCreateRoom(string owner) { }

    public void SendInitGame() { }

    public void SendInviteUser(string name) { }

    public void SendInviteAccept(string roomID, bool accept) { }

    public void SendJoinGame(string roomID) { }

    public void WatchGame(string roomID) { }

    public void ReportPlayer(string name) { }

    public void EnterRandomQueue() { }

    public void ExitRandomQueue() { }
}
