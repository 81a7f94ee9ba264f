using UnityEngine;
using System.Collections.Generic;

// The lobby's list of game rooms: one GameRoom row for each room of Globals.gamesList
public class CreateGameRoomList : MonoBehaviour
{
	[SerializeField]
	private Transform contentPanelTransform;
	private List<GameRoom> roomList = new List<GameRoom>();

	public void BuildGamesList(List<GameRoom> rooms)
	{
		ClearList();

		for(int i = 0; i < rooms.Count; i++)
		{
			GameObject tempRoom = Instantiate(Resources.Load<GameObject>("Prefabs/GameRoom"));
			// This strips "(Clone)" from the name of the GameRoom instance.
			tempRoom.name = tempRoom.name.Substring(0, tempRoom.name.Length - 7);

			GameRoom room = tempRoom.GetComponent<GameRoom>();
			room.RoomID = rooms[i].RoomID;
			room.Name1 = rooms[i].Name1;
			room.Name2 = rooms[i].Name2;
			room.Name3 = rooms[i].Name3;
			room.Name4 = rooms[i].Name4;
			room.Port = rooms[i].Port;
			room.Started = rooms[i].Started;

			tempRoom.transform.SetParent(contentPanelTransform, false);
			roomList.Add(room);
		}
	}

	public void ShowJoinBtn(string roomID)
	{
		GameRoom room = FindRoom(roomID);
		if(room)
		{
			room.ShowJoinBtn();
		}
	}

	public void ShowWatchBtn(string roomID)
	{
		GameRoom room = FindRoom(roomID);
		if(room)
		{
			room.ShowWatchBtn();
		}
	}

	public void DeleteRoom(string roomID)
	{
		GameRoom room = FindRoom(roomID);
		if(room)
		{
			roomList.Remove(room);
			Destroy(room.gameObject);
		}
	}

	// Slots are numbered 1 to 4
	public void AddNameToGameRoom(string roomID, string name, int slot)
	{
		GameRoom room = FindRoom(roomID);
		if(!room)
		{
			return;
		}
		switch(slot)
		{
			case 1: room.Name1 = name; break;
			case 2: room.Name2 = name; break;
			case 3: room.Name3 = name; break;
			case 4: room.Name4 = name; break;
		}
	}

	// Only the first slot holding the name is cleared
	public void RemoveNameFromGameRoom(string roomID, string name)
	{
		GameRoom room = FindRoom(roomID);
		if(!room)
		{
			return;
		}
		if(room.Name1 == name)
		{
			room.Name1 = string.Empty;
		}
		else if(room.Name2 == name)
		{
			room.Name2 = string.Empty;
		}
		else if(room.Name3 == name)
		{
			room.Name3 = string.Empty;
		}
		else if(room.Name4 == name)
		{
			room.Name4 = string.Empty;
		}
	}

	// The row of a bare room id such as "7"
	private GameRoom FindRoom(string roomID)
	{
		return roomList.Find(r => Globals.Instance.ParseRoomID(r.RoomID) == roomID);
	}

	public void ClearList()
	{
		for(int i = 0; i < roomList.Count; i++)
		{
			Destroy(roomList[i].gameObject);
		}
		roomList.Clear();
	}
}
