/*
 * Shows friend-request windows that persist across scene loads: one confirms a sent request and
 * one names the sender of a received request. Accepting reads the sender back from the displayed
 * text and passes it to the chat server controller's AddFriend; declining only closes the window.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendRequestHandler : MonoBehaviour {
	private static FriendRequestHandler instance;

	[SerializeField]
	private GameObject sentWindow;
	[SerializeField]
	private GameObject receivedWindow;
	[SerializeField]
	private Text senderTxt;
	
	public static FriendRequestHandler Instance {
		get{
			if(instance == null) {
				var go = GameObject.Find("FriendRequestHandler");
				if (!go) {
					Debug.Log("ERROR: The FriendRequestHandler was not found in this scene");
					go = new GameObject("FriendRequestHandler");
					instance = go.AddComponent<FriendRequestHandler> ();
				} else {
					instance = go.GetComponent<FriendRequestHandler>();
				}
			}
			
			return instance;
		}
		
		private set {
			
		}
	}
	
	/// <summary>
	/// Keeps the first instance across scenes with a "DontDestroy" suffix, so a later scene's copy
	/// with the plain name is recognized and destroyed immediately.
	/// </summary>
	void Awake() {	
		// if instance doesn't exist yet
		if (instance == null) {
			DontDestroyOnLoad(this);
			instance = this;
			gameObject.name += "DontDestroy";
		} else {
			// a persistent "FriendRequestHandlerDontDestroy" already exists,
			//so remove the duplicate "FriendRequestHandler" of the new scene
			if (GameObject.Find("FriendRequestHandlerDontDestroy") != null &&
			    gameObject.name == "FriendRequestHandler") {
				DestroyImmediate(gameObject);
				return;
			}
		}
	}

	public void DisplayRequestSent() {
		sentWindow.SetActive (true);
	}

	public void DisplayRequestReceived(string sender) {
		receivedWindow.SetActive (true);
		// The label doubles as the store for the sender, which ClickAcceptFriend reads back.
		senderTxt.text = sender;
	}

	public void ClickSentOk() {
		sentWindow.SetActive (false);
	}

	public void ClickAcceptFriend() {
		receivedWindow.SetActive (false);
		ChatServerController.Instance.AddFriend(senderTxt.text);
	}

	public void ClickDeclineFriend() {
		receivedWindow.SetActive (false);
	}
} // end FriendRequestHandler
