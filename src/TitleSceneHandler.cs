/*
 * Handles the title screen's buttons and its error alert. ClickPlay chooses the lobby, the login
 * scene or a Facebook login from Globals flags and whether a player name is set, and the alert
 * panel is shown and hidden through the grandparent of its text.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleSceneHandler : MonoBehaviour
{
    private static TitleSceneHandler instance;

    [SerializeField]
    private Text alertText = null;



    /// <summary>
    /// Finds the GameObject named "TitleSceneHandler" on first use; if it is absent, logs the error
    /// and returns null.
    /// </summary>
    public static TitleSceneHandler Instance
    {
        get
        {
            if(instance == null)
            {
                GameObject obj = GameObject.Find("TitleSceneHandler");
                if (!obj)
                    Debug.Log("ERROR: The TitleSceneHandler was not found in this scene");
                else
                    instance = obj.GetComponent<TitleSceneHandler>();
            }
            return instance;
        }
        private set { }
    }



    /// <summary>
    /// The test server skips login and uses a fixed name. Otherwise FBHandler logs out first,
    /// whatever facebookEnabled is; after that an empty myName leads to login and a set one to the
    /// lobby.
    /// </summary>
    public void ClickPlay()
    {
        if (Globals.Instance.useTestServer)
        {
            Globals.Instance.myName = "TestPlayer";
            Globals.Instance.ChangeScene("Lobby2", false);
        }
        else
        {
            FBHandler.Instance.LogOut();

            if (Globals.Instance.facebookEnabled)
            {
                if (Globals.Instance.myName == string.Empty)
                {
                    if (!FBHandler.Instance.FBIsLoggedIn)
                    {
                        Globals.Instance.ChangeScene("Login Scene", false);
                    }
                    else
                    {
                        // The chat connection is started before the Facebook login call.
                        ChatServerController.Instance.ConnectToServer();
                        FBHandler.Instance.Login(true);
                    }
                }
                else Globals.Instance.ChangeScene("Lobby2", false);
            }
            else
            {
                if (Globals.Instance.myName == string.Empty) Globals.Instance.ChangeScene("Login Scene", false);
                else Globals.Instance.ChangeScene("Lobby2", false);
            }
        }
    }

    public void ClickQuestionMark()
    {
        Globals.Instance.ChangeScene("Credits", false);
    }



    // --- Error Alert ---
    public void DisplayErrorMessage(string msg)
    {
        // Also plays the alert sound, which the ranking screen's version does not.
        alertText.transform.parent.parent.gameObject.SetActive(true);
        alertText.text = msg;
        SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.ALERT);
    }
    public void ClickAlertOk()
    {
        alertText.transform.parent.parent.gameObject.SetActive(false);
    }
}
