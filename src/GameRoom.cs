using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameRoom : MonoBehaviour
{
	// Reference to the Layout Element script we attach to a root gameobject
	[SerializeField]
	private LayoutElement layoutScript;
	
	// Text in the UI that shows the room ID
	[SerializeField]
	private Text roomIDText;
	
	// Buttons we will turn on and off depending if we're in game or not
	[SerializeField]
	private GameObject joinBtn;
	
	[SerializeField]
	private GameObject watchBtn;
	
	// Gameobjects we will expand and shrink depending if we're in game or not
	[SerializeField]
	private GameObject slot1;
	
	[SerializeField]
	private GameObject slot2;
	
	[SerializeField]
	private GameObject slot3;
	
	[SerializeField]
	private GameObject slot4;
	
	// private instance variables
	private string roomID;
	private string name1;
	private string name2;
	private string name3;
	private string name4;
	private int port;
	private int playerCount;
	private bool started;
	private bool isExpanding = true;
	
	//#########################
	// UI functions
	//#########################
	
	// This is the main function called when clicking on any game room object
	public void ClickGameRoom()
	{
		// We have two possible actions here to switch from basically opening a closing the object
		if(isExpanding)
		{
			Expand();
		}
		else
		{
			Shrink();
		}
	}
	
	// A smaller function that expands a game room object
	private void Expand()
	{
		if(isExpanding)
		{
			// We do our visualization here
			layoutScript.minHeight = 105.0f;
			slot1.SetActive(true);
			slot2.SetActive(true);
			slot3.SetActive(true);
			slot4.SetActive(true);
			isExpanding = false;
		}
	}
	
	// A smaller function that shrinks a game room object
	private void Shrink()
	{
		if(!isExpanding)
		{
			// We do our visualization here
			layoutScript.minHeight = 35.0f;
			slot1.SetActive(false);
			slot2.SetActive(false);
			slot3.SetActive(false);
			slot4.SetActive(false);
			isExpanding = true;
		}
	}

	// This function is called when we press the join button
	public void ClickJoin()
	{
		ChatServerController.Instance.SendJoinGame(roomID);	
	}

	// This function is called when we press the watch button
	public void ClickWatch()
	{
		ChatServerController.Instance.WatchGame(roomID);
	}

	
	// Makes the game room show with a join button rather than a watch one, assuming the buttons exist in editor
	public void ShowJoinBtn()
	{
		if (joinBtn)
			joinBtn.SetActive(true);

		if (watchBtn)
			watchBtn.SetActive(false);
	}
	
	// Makes the game room show with a watch button rather than a join one, assuming the buttons exist in editor
	public void ShowWatchBtn()
	{
		if (joinBtn)
			joinBtn.SetActive(false);
		
		if (watchBtn)
			watchBtn.SetActive(true);
	}
	
	
	//#########################
	// Properties
	//#########################
	// Every property just sets a name and following the usual if statement if the setting exists in editor
	public string RoomID
	{
		get
		{
			return roomID;
		}
		set
		{
			roomID = value;
			if(roomIDText)
			{
				roomIDText.text = roomID;
			}
		}
	}
	public string Name1
	{
		get
		{
			return name1;
		}
		set
		{
			name1 = value;
			if(slot1)
			{
				// This expects each slot to have a child named "Name" that holds a Text component.
				// If it is missing, FindChild returns null and this line throws.
				slot1.transform.FindChild("Name").GetComponent<Text>().text = name1;
			}
		}
	}
	public string Name2
	{
		get
		{
			return name2;
		}
		set
		{
			name2 = value;
			if(slot2)
			{
				slot2.transform.FindChild("Name").GetComponent<Text>().text = name2;
			}
		}
	}
	public string Name3
	{
		get
		{
			return name3;
		}
		set
		{
			name3 = value;
			if(slot3)
			{
				slot3.transform.FindChild("Name").GetComponent<Text>().text = name3;
			}
		}
	}
	public string Name4
	{
		get
		{
			return name4;
		}
		set
		{
			name4 = value;
			if(slot4)
			{
				slot4.transform.FindChild("Name").GetComponent<Text>().text = name4;
				// We check if our game room is full based on our fourth player. If so we show the watch button
				if(!String.IsNullOrEmpty(name4))
				{
					ShowWatchBtn();
				}
			}
		}
	}
	public int Port
	{
		get
		{
			return port;
		}
		set
		{
			port = value;
		}
	}
	public int PlayerCount
	{
		get
		{
			return playerCount;
		}
		// This setter is empty, so the count only changes through IncrementCount and
		// DecrementCount.
		private set
		{
			
		}
	}
	public void IncrementCount()
	{
		playerCount++;
		// The count is kept between 0 and 4, the number of slots.
		if(playerCount > 4)
		{
			playerCount = 4;
		}
	}
	public void DecrementCount()
	{
		playerCount--;
		if(playerCount < 0)
		{
			playerCount = 0;
		}
	}
	public bool Started
	{
		get
		{
			return started;
		}
		set
		{
			started = value;
			if(started)
			{
				ShowWatchBtn();
			}
			else
			{
				ShowJoinBtn();
			}
		}
	}
	
}
