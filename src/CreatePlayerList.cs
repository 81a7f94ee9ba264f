using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;

public class CreatePlayerList : MonoBehaviour
{
	// This is an enum for comparing our PlayerListType
	public enum PlayerListType
	{
		ALLPLAYERS,
		FRIENDS,
		IGNORE
	}

	[SerializeField]
	private Transform contentPanelTransform;
	private List<ListedPlayerName> playerList = new List<ListedPlayerName>();

	//#########################
	// List functions
	//#########################
	
	// This is the main function to create or re-create a list
	//
	// List<Person> people - This is a preset list we get from somewhere else that we will use as the input
	// PlayerListType listType - This is the dropdown for the list type we are using
	public void PopulateList(List<Person> people, PlayerListType listType)
	{
		// We start off with an empty list
		ClearList();
		
		// Now we make a Ranked Item Prefab for each element in our input list
		for(int i = 0; i < people.Count; i++)
		{
			GameObject tempName = Instantiate(Resources.Load<GameObject>("Prefabs/ListedPlayerName"));
			// Unity names a clone "<prefab>(Clone)", and cutting the last 7 characters restores
			// the prefab name. For example "ListedPlayerName(Clone)" becomes "ListedPlayerName".
			tempName.name = tempName.name.Substring(0, tempName.name.Length - 7);
			
			// We will now add and format the name
			ListedPlayerName tempPlayer = tempName.GetComponent<ListedPlayerName>();
			// Rank is used as a colour word for ColorName, so an unknown or empty rank falls back
			// to white.
			tempPlayer.Name = ColorName(people[i].Name, people[i].Rank);
			
			// This serves for our friends and ignore list since we've already set them in our permanent lists
			switch(listType)
			{
				case PlayerListType.FRIENDS:
					tempPlayer.IsFriend = true;
					tempPlayer.IsIgnored = CheckIgnored(people[i].Name);
					// This passes the coloured name, and SetFriend runs it through ParsePlayerName
					// before comparing. It also updates the matching rows in the All Players and
					// Ignore lists, not just this one.
					SetFriend(tempPlayer.Name, true);
					break;
				case PlayerListType.IGNORE:
					tempPlayer.IsFriend = CheckFriends(people[i].Name);
					tempPlayer.IsIgnored = true;
					// Same as for friends, but this updates the matching rows in the All Players
					// and Friends lists.
					SetIgnored(tempPlayer.Name, true);
					break;
			}
			
			
			// We now add it to the list View and to our List
			tempName.transform.SetParent(contentPanelTransform, false);
			playerList.Add(tempPlayer);
		}
		
		// Lastly we need to show the invite button for our friends list if we are the host
		if(listType == PlayerListType.FRIENDS && !String.IsNullOrEmpty(LobbyHandler2.Instance.roomHost) && LobbyHandler2.Instance.roomHost == Globals.Instance.myName)
		{
			ShowInviteBtnsInList();
		}
	}
	
	// This function builds our list of online players in a "proper" fashion from scratch in our lobby scene. 
	//
	// List<Persons> onlinePlayers - This is our input list from our lastFullOnlineList
	// List<Persons> inGamePlayers - This is our input list of people who are playing
	public void BuildPlayerListInLobby(List<Person> onlinePlayers, List<Person> inGamePlayers, List<Person> offlinePlayers)
	{
		// We only do this within the lobby scene, don't attempt this if we're not in the lobby scene
		if(SceneManager.GetActiveScene().name == "Lobby2")
		{	
			// We start off with an empty list
			ClearList();
			
			// Now we people add our lists through our helper function
			AddListIntoAllPlayers(onlinePlayers, false, false, false);
			
			// We have to show all the invite buttons for the lobby just in case
			if(!String.IsNullOrEmpty(LobbyHandler2.Instance.roomHost) && LobbyHandler2.Instance.roomHost == Globals.Instance.myName)
			{
				ShowInviteBtnsInList();
			}
			
			AddListIntoAllPlayers(inGamePlayers, false, false, false);
			// Offline rows get the grey "(offline)" colouring. If we are the host they get an
			// email invite button instead of a regular invite button.
			AddListIntoAllPlayers(offlinePlayers, false, false, true);
		}
	}
	
	// This function builds our list of online players in a "proper" fashion from scratch for the Game Scene.
	//
	// List<Persons> onlinePlayers - This is our input list of players playing
	// List<Persons> inGamePlayers - This is our input list of people who are spectating
	public void BuildPlayerListInGameScene(List<Person> players, List<Person> spectators)
	{
		// We only do this within the game scene, don't attempt this if we're not in the game scene
		if(SceneManager.GetActiveScene().name == "Game Scene")
		{
			// We start off with an empty list
			ClearList();
			
			// Players come before spectators. Both use the narrower game-scene width.
			AddListIntoAllPlayers(players, false, true, false);
			AddListIntoAllPlayers(spectators, true, true, false);
		}
		else
		{
			Debug.LogError("Error. BuildPlayerListInGameScene called but the active scene is not the Game Scene");
		}
	}
	
	// Adds a single player into our list
	public void AddToList(Person player, PlayerListType listType)
	{
		GameObject tempName = Instantiate(Resources.Load<GameObject>("Prefabs/ListedPlayerName"));
		// This strips "(Clone)" from the instance name, the same as in PopulateList.
		tempName.name = tempName.name.Substring(0, tempName.name.Length - 7);
		
		// We will now add and format the name
		ListedPlayerName tempPlayer = tempName.GetComponent<ListedPlayerName>();
		tempPlayer.Name = ColorName(player.Name, player.Rank);
		
		// This serves for our friends and ignore list since we've already set them in our permanent lists
		switch(listType)
		{
		case PlayerListType.FRIENDS:
			tempPlayer.IsFriend = true;
			tempPlayer.IsIgnored = CheckIgnored(player.Name);
			SetFriend(tempPlayer.Name, true);
			break;
		case PlayerListType.IGNORE:
			tempPlayer.IsFriend = CheckFriends(player.Name);
			tempPlayer.IsIgnored = true;
			SetIgnored(tempPlayer.Name, true);
			break;
		}
		
		// Before we add we need to show the invite button for our friends list if we are the host
		if(!String.IsNullOrEmpty(LobbyHandler2.Instance.roomHost) && LobbyHandler2.Instance.roomHost == Globals.Instance.myName
		   && player.Name != Globals.Instance.myName)
		{
			// Now technically we can only invite eligible players, right not we'll do it this way
			tempPlayer.ShowInviteBtn();
		}
		
		// We now add it to the list View and to our List
		tempName.transform.SetParent(contentPanelTransform, false);
		playerList.Add(tempPlayer);
	}
	
	// Removes a single player, we don't actually use this when we ranked stuff right away
	public void RemoveFromList(string playerName, PlayerListType listType)		
	{
		string parsedInputName = Globals.Instance.ParsePlayerName(playerName);
		for(int i = 0; i < playerList.Count; i++)
		{
			string parsedName = Globals.Instance.ParsePlayerName(playerList[i].Name);
			if(parsedName == parsedInputName)
			{
				switch(listType)
				{
				case PlayerListType.FRIENDS:
					SetFriend(parsedInputName, false);
					break;
				case PlayerListType.IGNORE:
					SetIgnored(parsedInputName, false);
					break;
				}
				Destroy(playerList[i].gameObject);
				playerList.RemoveAt(i);
				i--;
			}
		}
	}
	
	// This function will show invite button. We use this in our BuildPlayerListInLobby when we become host
	public void ShowInviteBtnsInList()
	{
		
		for(int i = 0; i < playerList.Count; i++)
		{
			string parsedName = Globals.Instance.ParsePlayerName(playerList[i].Name);
			if(Globals.Instance.myName == parsedName)
			{
				continue;
			}
			// Now technically we can only invite eligible players, right not we'll do it this way
			playerList[i].ShowInviteBtn();
		}
	}
	
	// This function will only show invite buttons to eligible players. We use this when we are host and send eligible invites
	public void ShowInviteBtnsForEligiblePlayers()
	{
		for(int i = 0; i < playerList.Count; i++)
		{			
			// We check if this name is within our eligible online players
			if(Globals.Instance.OnlineListContains(playerList[i].Name))
			{
				string parsedName = Globals.Instance.ParsePlayerName(playerList[i].Name);
				if(Globals.Instance.myName == parsedName)
				{
					continue;
				}
				// Now technically we can only invite eligible players, right not we'll do it this way
				playerList[i].ShowInviteBtn();
			}
		}
	}
	
	// We hide all the invite buttons. We use this if the host leaves room and we aren't the host anymore
	public void HideInviteBtns()
	{
		for(int i = 0; i < playerList.Count; i++)
		{
			playerList[i].HideInviteBtn();
		}
	}
	
	// Clears our list
	public void ClearList()
	{
		// Destroy is deferred to the end of the frame, but the list is cleared at once, so no
		// stale references stay in it.
		for(int i = 0; i < playerList.Count; i++)
		{
			Destroy(playerList[i].gameObject);
		}
		playerList.Clear();
	}
	
	// Public getter
	public List<ListedPlayerName> PlayerList
	{
		get
		{
			return playerList;
		}
	}
	
	//#########################
	// Functions used only by the create lists
	//#########################
	
	// A private helper function used for our different lists and adding people
	// List<Person> newList - This is our new input list
	// bool areSpectators - This is for if we're setting a list comprised of spectators
	// bool isInGameScene - This is for our game scene setup
	private void AddListIntoAllPlayers(List<Person> newList, bool areSpectators = false, bool isInGameScene = false, bool isOfflinePlayers = false)
	{
		for(int i = 0; i < newList.Count; i++)
		{
			// We make a list per person who is in the input list
			GameObject tempName = Instantiate(Resources.Load<GameObject>("Prefabs/ListedPlayerName"));
			// This strips "(Clone)" from the instance name, the same as elsewhere.
			tempName.name = tempName.name.Substring(0, tempName.name.Length - 7);
			
			// We now format the input list of people to our own specification
			ListedPlayerName tempPlayer = tempName.GetComponent<ListedPlayerName>();
			if(areSpectators)
			{
				string name = ColorName(newList[i].Name, newList[i].Rank);
				// The "(spectator)" suffix is added outside the colour tag, so it shows in the
				// default text colour.
				tempPlayer.Name = name + " (spectator)";				
			}
			else if(isOfflinePlayers)
			{
				// We format the name "<player name> (offline)"
				tempPlayer.Name = ColorName(newList[i].Name, "offline");
				
				// This is a special case and if we are host we show an email invite button
				if(!String.IsNullOrEmpty(LobbyHandler2.Instance.roomHost) && LobbyHandler2.Instance.roomHost == Globals.Instance.myName)
				{
					tempPlayer.ShowEmailInviteBtn();
				}
			}
			else
			{
				tempPlayer.Name = ColorName(newList[i].Name, newList[i].Rank);
			}
			
			// We check our own ignore and friend list when adding to determine how to display our friend/ignore buttons
			tempPlayer.IsFriend = CheckFriends(tempPlayer.Name);
			tempPlayer.IsIgnored = CheckIgnored(tempPlayer.Name);
			
			// We return our newly created name with formattings and add it to our list
			// This is for the game scene where our spectators will become more thin 
			if(isInGameScene)
			{
				// This sets a minimum width of 470 for both players and spectators in the game
				// scene.
				tempPlayer.SetToGameSceneWidth();
			}
			tempName.transform.SetParent(contentPanelTransform, false);
			playerList.Add(tempPlayer);
		}
	}
	
	// This is a helper function that adds text opening and ending strings to color the name properly
	private string ColorName(string name, string color)
	{
		string newName = String.Empty;
		// ToLower throws if color is null. A Person built with the default constructor has Rank
		// set to an empty string, not null.
		switch(color.ToLower())
		{
		case "white":
			newName = "<color=#ffffffff>" + name + "</color>";
			break;
		case "black":
			newName = "<color=#000000ff>" + name + "</color>";
			break;
		case "blue":
			newName = "<color=#00caffff>" + name + "</color>";
			break;
		case "red":
			newName = "<color=#ff0000ff>" + name + "</color>";
			break;
		case "purple":
			newName = "<color=#f334ffff>" + name + "</color>";
			break;
		case "yellow":
			newName = "<color=#f0ff00ff>" + name + "</color>";
			break;
		case "gold":
			newName = "<color=#ffd700ff>" + name + "</color>";
			break;
		case "green":
			newName = "<color=#00ff00ff>" + name + "</color>";
			break;
		case "offline":
			// The "(offline)" suffix goes inside the colour tag, so it is grey along with the
			// name.
			newName = "<color=#4a4a4aff>" + name + " (offline)</color>";
			break;
		default:
			newName = "<color=#ffffffff>" + name + "</color>";
			break;
		}
		return newName;
	}
	
	// A simple function that checks if a string is in our friend list or not. Usually to add our ignore funtion
	private bool CheckFriends(string playerName)
	{
		string parsedName = Globals.Instance.ParsePlayerName(playerName);
		for(int i = 0; i < Globals.friendsList.Count; i++)
		{
			string parsedFriendName = Globals.Instance.ParsePlayerName(Globals.friendsList[i].Name);
			if(parsedFriendName == parsedName)
			{
				return true;
			}
		}
		return false;
	}
	
	// A simple function that checks if a string is in our ignore list or not
	private bool CheckIgnored(string playerName)
	{
		string parsedName = Globals.Instance.ParsePlayerName(playerName);
		for(int i = 0; i < Globals.ignoreList.Count; i++)
		{
			string parsedIgnoredName = Globals.Instance.ParsePlayerName(Globals.ignoreList[i].Name);
			if(parsedIgnoredName == parsedName)
			{
				return true;
			}
		}
		return false;
	}
	
	// A simple function that sets our friend button to off or on depending on the input
	public void SetFriend(string playerName, bool toggle, bool inGameScene = false)
	{
		string parsedName = Globals.Instance.ParsePlayerName(playerName);
		if(inGameScene)
		{
			// We check the setting of our game room
			if(SceneManager.GetActiveScene().name == "Game Scene")
			{
				for(int i = 0; i < playerList.Count; i++)
				{
					string parsedPlayerListName = Globals.Instance.ParsePlayerName(playerList[i].Name);
					if(parsedPlayerListName == parsedName)
					{
						playerList[i].IsFriend = toggle;
						break;
					}
				}
			}
			else
			{
				Debug.LogError("Error. SetFriend was called with inGameScene = true but detected the active scene is not the Game Scene");
			}
		}
		else
		{
			List<ListedPlayerName> tempList = LobbyHandler2.Instance.AllPlayersListScript.PlayerList;
			for(int i = 0; i < tempList.Count; i++)
			{
				string parsedPlayerName = Globals.Instance.ParsePlayerName(tempList[i].Name);
				if(parsedPlayerName == parsedName)
				{
					LobbyHandler2.Instance.AllPlayersListScript.PlayerList[i].IsFriend = toggle;
					break;
				}
			}
			
			List<ListedPlayerName> tempList2 = LobbyHandler2.Instance.IgnoreListScript.PlayerList;
			for(int i = 0; i < tempList2.Count; i++)
			{
				string parsedPlayerName = Globals.Instance.ParsePlayerName(tempList2[i].Name);
				if(parsedPlayerName == parsedName)
				{
					LobbyHandler2.Instance.IgnoreListScript.PlayerList[i].IsFriend = toggle;
					break;
				}
			}
		}
	}
	
	// A simple function that sets our ignore button to off or on depending on the input
	public void SetIgnored(string playerName, bool toggle, bool inGameScene = false)
	{
		string parsedName = Globals.Instance.ParsePlayerName(playerName);
		if(inGameScene)
		{
			// We check the setting of our game room
			if(SceneManager.GetActiveScene().name == "Game Scene")
			{
				for(int i = 0; i < playerList.Count; i++)
				{
					string parsedPlayerListName = Globals.Instance.ParsePlayerName(playerList[i].Name);
					if(parsedPlayerListName == parsedName)
					{
						playerList[i].IsIgnored = toggle;
						break;
					}
				}
			}
			else
			{
				Debug.LogError("Error. SetIgnored was called with inGameScene = true but detected the active scene is not the Game Scene");
			}
		}
		else
		{
			List<ListedPlayerName> tempList = LobbyHandler2.Instance.AllPlayersListScript.PlayerList;
			for(int i = 0; i < tempList.Count; i++)
			{
				string parsedPlayerName = Globals.Instance.ParsePlayerName(tempList[i].Name);
				if(parsedPlayerName == parsedName)
				{
					LobbyHandler2.Instance.AllPlayersListScript.PlayerList[i].IsIgnored = toggle;
					break;
				}
			}
			
			List<ListedPlayerName> tempList2 = LobbyHandler2.Instance.FriendsListScript.PlayerList;
			for(int i = 0; i < tempList2.Count; i++)
			{
				string parsedPlayerName = Globals.Instance.ParsePlayerName(tempList2[i].Name);
				if(parsedPlayerName == parsedName)
				{
					LobbyHandler2.Instance.FriendsListScript.PlayerList[i].IsIgnored = toggle;
					break;
				}
			}
		}
	}
	
	// This is a special case at the end of the All Players List where we add email invite buttons for offline players when we are host
	// Also this function is only called when we are the host of a room or make a new one (Vice versa for the email invite btn)
	public void ShowEmailInviteBtnsForOfflinePlayers()
	{
		for(int i = 0; i < Globals.offlineList.Count; i++)
		{
			for(int j = 0; j < playerList.Count; j++)
			{
				string parsedPlayerListName = Globals.Instance.ParsePlayerName(playerList[j].Name);
				string parsedOfflineListName = Globals.Instance.ParsePlayerName(Globals.offlineList[i].Name);
				// Spaces are removed from both names so that differences in spacing left by the
				// suffix still match.
				parsedPlayerListName = parsedPlayerListName.Replace(" ", String.Empty);
				parsedOfflineListName = parsedOfflineListName.Replace(" ", String.Empty);
				
				if(String.Equals(parsedPlayerListName, parsedOfflineListName))
				{
					playerList[j].ShowEmailInviteBtn();
					break;
				}
			}
		}
	}
}
