using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ListedPlayerName : MonoBehaviour
{
	// Reference to the Layout Element script we attach to a root gameobject
	[SerializeField]
	private LayoutElement layoutScript;
	
	[SerializeField]
	private Text nameOnUI;

	// These buttons are turned on and off depending if we're in the lobby with invites or not
	[SerializeField]
	private GameObject inviteBtn;

	// This special case invite btn is for people who are offline in our lobby list. 
	[SerializeField]
	private GameObject emailInviteBtn;
	
	// All of these are toggled depending on if we expand the player or not (See our ClickPlayerName)
	[SerializeField]
	private GameObject UnfriendBtn;
	
	[SerializeField]
	private GameObject AddFriendBtn;
	
	[SerializeField]
	private GameObject UnignoreBtn;
	
	[SerializeField]
	private GameObject IgnoreBtn;
	
	// These are some private instance variables
	private bool isFriend;
	private bool isIgnored;
	private string name = String.Empty;
	private bool isExpanding = true;
	private bool allowEmailReceived = true;
	
	// This is the UI Object we give our name to. We don't have a helper function for this since it is set in the InGameList when we create it
	//
	// string name - The same name we have in our ListedPlayerName prefab object
	// 
	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
			if(nameOnUI)
			{
				nameOnUI.text = name;
			}
		}
	}
	
	// This is the main function we attach to our button that sits on top of our invite button.
	// A similar concept as GameRoom or our Friend/Ignore Buttons
	public void ClickPlayerName()
	{
		// We strip the color tags to get the plain name
		string[] nameParts = name.Split(new char[] {'<', '>'});
		string plainName = name;
		if(nameParts.Length > 2)
		{
			plainName = nameParts[2];
		}
		
		// We don't expand our own name or an offline player
		if((plainName == Globals.Instance.myName && !String.IsNullOrEmpty(Globals.Instance.myName)) || Globals.Instance.OfflineListContains(plainName))
		{
			return;
		}
		
		// We have two actions here
		if(isExpanding)
		{
			Expand();
		}
		else
		{
			Shrink();
		}
	}
	
	// Similar function to the one in GameRoom
	private void Expand()
	{
		if(isExpanding)
		{
			// We do our visualization here and make this 70 tall
			layoutScript.minHeight = 70.0f;
			
			ShowCorrectFriendBtn();
			ShowCorrectIgnoreBtn();
			
			isExpanding = false;
		}
	}
	
	// Function that shrinks these layout elements
	private void Shrink()
	{
		if(!isExpanding)
		{
			// We do our visualization here and make this 35 tall
			layoutScript.minHeight = 35.0f;
			
			// Buttons section
			AddFriendBtn.SetActive(false);
			UnfriendBtn.SetActive(false);
			IgnoreBtn.SetActive(false);
			UnignoreBtn.SetActive(false);
			
			isExpanding = true;
		}
	}
	
	// This function clicks an invite button. A helper function to our regular ClickInviteBtn which does the actual sending of the invite
	public void ClickInviteBtn()
	{
		string parsedName = Globals.Instance.ParsePlayerName(name);
		LobbyHandler2.Instance.ClickInvitePlayer(parsedName);
	}
	
	// This function clicks an email invite button. This only happens in the all players list and offline people
	public void ClickEmailInviteBtn()
	{
		string parsedName = Globals.Instance.ParsePlayerName(name);
		LobbyHandler2.Instance.ClickOfflineEmail(parsedName);
	}
	
	// This shows the invite button
	public void ShowInviteBtn()
	{
		inviteBtn.SetActive(true);
	}
	
	// This hides the invite button
	public void HideInviteBtn()
	{
		inviteBtn.SetActive(false);
	}
	
	public void ShowEmailInviteBtn()
	{
		emailInviteBtn.SetActive(true);
	}
	
	public void HideEmailInviteBtn()
	{
		emailInviteBtn.SetActive(false);
	}

	// A simple function of two boolean checks to show our add friend button or unfriend button
	public void ShowCorrectFriendBtn()
	{
		// 70 is the height set by Expand, so it also marks the row as expanded. Collapsed rows
		// keep their buttons hidden when the flags change.
		if(layoutScript.minHeight == 70.0f)
		{
			if(isFriend)
			{
				UnfriendBtn.SetActive(true);
				AddFriendBtn.SetActive(false);
			}
			else
			{
				UnfriendBtn.SetActive(false);
				AddFriendBtn.SetActive(true);
			}
		}
	}
	
	// A simple function of two boolean checks to show our ignore button or unignore button
	public void ShowCorrectIgnoreBtn()
	{
		if(layoutScript.minHeight == 70.0f)
		{
			if(isIgnored)
			{
				UnignoreBtn.SetActive(true);
				IgnoreBtn.SetActive(false);
			}
			else
			{
				UnignoreBtn.SetActive(false);
				IgnoreBtn.SetActive(true);
			}
		}
	}
	
	// Simple getter and setter for our isFriend. When we set it we will check our buttons. This is usually for checking our own friend list
	public bool IsFriend
	{
		get
		{
			return isFriend;
		}
		set
		{
			isFriend = value;
			ShowCorrectFriendBtn();
		}
	}
	
	// Simple getter and setter for our isIgnored. When we set it we will check our buttons. This is usually for checking our own ignorelist
	public bool IsIgnored
	{
		get
		{
			return isIgnored;
		}
		set
		{
			isIgnored = value;
			ShowCorrectIgnoreBtn();
		}
	}
	
	//#########################
	// Friends List and Ignore List Buttons
	//#########################
	
	// Main function where we send add a friend. We check our friends list first to determine which function to use. This can help if we are out of sync. Very early naive check
	public void ClickAddFriend()
	{
		Debug.Log("Clicked add friend");
		string parsedName = Globals.Instance.ParsePlayerName(name);
		if(!Globals.Instance.FriendListContains(parsedName))
		{
			ChatServerController.Instance.AddFriend(parsedName);
		}
		else
		{
			// Resync isFriend and our friend buttons in case we're out of sync
			isFriend = true;
			ShowCorrectFriendBtn();
		}
	}
	
	// Main function where we delete a friend. We check our friends list first to determine which function to use. This can help if we are out of sync. Very early naive check
	public void ClickUnfriend()
	{
		Debug.Log("Clicked Unfriend");
		string parsedName = Globals.Instance.ParsePlayerName(name);
		if(Globals.Instance.FriendListContains(parsedName))
		{
			ChatServerController.Instance.DeleteFriend(parsedName);
		}
		else
		{
			// Resync isFriend and our friend buttons in case we're out of sync
			isFriend = false;
			ShowCorrectFriendBtn();
		}
	}
	
	// Main function where we add an ignore. We check our ignore list first to determine which function to use. This can help if we are out of sync. Very early naive check
	public void ClickIgnore()
	{
		Debug.Log("Clicked Ignore");
		string parsedName = Globals.Instance.ParsePlayerName(name);
		if(!Globals.Instance.IgnoreListContains(parsedName))
		{
			ChatServerController.Instance.AddIgnore(parsedName);
		}
		else
		{
			// Resync isIgnored and our ignore buttons in case we're out of sync
			isIgnored = true;
			ShowCorrectIgnoreBtn();
		}
	}
	
	// Main function where we delete a ignore. We check our ignore list first to determine which function to use. This can help if we are out of sync. Very early naive check
	public void ClickUnignore()
	{
		Debug.Log("Clicked Unignore");
		string parsedName = Globals.Instance.ParsePlayerName(name);
		if(Globals.Instance.IgnoreListContains(parsedName))
		{
			ChatServerController.Instance.DeleteIgnore(parsedName);
		}
		else
		{
			// Resync isIgnored and our ignore buttons in case we're out of sync
			isIgnored = false;
			ShowCorrectIgnoreBtn();
		}
	}
	
	// This makes a smaller width name when we are playing a game since we are low on space
	public void SetToGameSceneWidth()
	{
		layoutScript.minWidth = 470.0f;
	}
}
