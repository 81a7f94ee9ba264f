/*
 * Shows one message window that survives scene loads, for server disconnects, failed connections
 * or any other text. The two connection-failure messages also log out of Facebook when it is
 * enabled and logged in, clear the stored player name, and mark the window so that pressing OK
 * returns to the title scene; plain messages leave that flag off.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ConnectMessageHandler : MonoBehaviour {
	private static ConnectMessageHandler instance;
	
	[SerializeField]
	private GameObject window;
	[SerializeField]
	private Text msg;

	private bool goBackToTitle;
	
	public static ConnectMessageHandler Instance {
		get{
			if(instance == null) {
				var go = GameObject.Find("ConnectMessageHandler");
				if (!go) {
					Debug.Log("ERROR: The ConnectMessageHandler was not found in this scene");
					go = new GameObject("ConnectMessageHandler");
					instance = go.AddComponent<ConnectMessageHandler> ();
				} else {
					instance = go.GetComponent<ConnectMessageHandler>();
				}
			}
			
			return instance;
		}
		
		private set {

		}
	}
	
	/// <summary>
	/// The first instance is kept across scene loads and renamed with a "DontDestroy" suffix, so a
	/// scene's own copy, still bearing the plain name, can be told apart and destroyed when it
	/// wakes.
	/// </summary>
	void Awake() {
		// if instance doesn't exist yet
		if (instance == null) {
			DontDestroyOnLoad(this);
			instance = this;
			gameObject.name += "DontDestroy";
		} else {
			// a persistent "ConnectMessageHandlerDontDestroy" already exists,
			//so remove the duplicate "ConnectMessageHandler" of the new scene
			if (GameObject.Find("ConnectMessageHandlerDontDestroy") != null &&
			    gameObject.name == "ConnectMessageHandler") {
				DestroyImmediate(gameObject);
				return;
			}
		}
	}

	public void DisplayDisconnectMessage() {
		window.SetActive(true);
		goBackToTitle = true;
		msg.text = "You have been disconnected from the server";

		if (Globals.Instance.facebookEnabled && FBHandler.Instance.FBIsLoggedIn) {
			FBHandler.Instance.LogOut();
		}
		
		Globals.Instance.myName = string.Empty;
	}

	public void DisplayFailedToConnectMessage() {
		window.SetActive(true);
		goBackToTitle = true;
		msg.text = "Failed to connect to the server. Please try again later.";

		if (Globals.Instance.facebookEnabled && FBHandler.Instance.FBIsLoggedIn) {
			FBHandler.Instance.LogOut();
		}

		Globals.Instance.myName = string.Empty;
	}

	public void DisplayMessage(string str) {
		window.SetActive(true);
		goBackToTitle = false;
		msg.text = str;
	}
	
	public void ClickOK() {
		// Only a connection-failure message sends the player back, and never when the title scene
		// is already active.
		if (SceneManager.GetActiveScene().name != "Title Scene" &&
		    goBackToTitle) {

			Globals.Instance.ChangeScene("Title Scene", true);
		}

		window.SetActive(false);
	}
} // end ConnectMessageHandler
