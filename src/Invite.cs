using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Invite : MonoBehaviour
{
	// Reference to the Text in the UI that shows the invite message
	[SerializeField]
	private Text textOnUI;
	
	// So far our invites don't store that much info except the sender and the room
	private string sender;
	private string roomID;
	
	// This clicks an accept invite btn
	public void ClickAccept()
	{
		// This passes itself so the handler can remove this invite's UI.
		LobbyHandler2.Instance.AcceptedInvite(roomID, this);
	}
	
	// This clicks a decline invite btn
	public void ClickDecline()
	{
		LobbyHandler2.Instance.DeclinedInvite(roomID, this);
	}
	
	//#########################
	// Properties
	//#########################
	// Every property just sets a name and following the usual if statement if the setting exists in editor
	public string Sender
	{
		get
		{
			return sender;
		}
		set
		{
			sender = value;
			if(textOnUI)
			{
				// The text is updated only when the sender is set. RoomID does not affect what is
				// shown.
				textOnUI.text = sender + " invited you to play.";
			}
		}
	}
	public string RoomID
	{
		get
		{
			return roomID;
		}
		set
		{
			roomID = value;
		}
	}
	
}
