using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The lobby's list of game rooms, one row per GameRoom.
/// </summary>
public class CreateGameRoomList : MonoBehaviour
{
    public void BuildGamesList(List<GameRoom> rooms) { }

    public void ShowJoinBtn(string roomID) { }

    public void ShowWatchBtn(string roomID) { }

    public void DeleteRoom(string roomID) { }

    public void AddNameToGameRoom(string roomID, string name, int slot) { }

    public void RemoveNameFromGameRoom(string roomID, string name) { }
}
