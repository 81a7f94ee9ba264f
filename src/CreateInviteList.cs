using UnityEngine;
using System.Collections.Generic;

// The lobby's list of room invites: one Invite row for each invite received
public class CreateInviteList : MonoBehaviour
{
	[SerializeField]
	private Transform contentPanelTransform;
	private List<Invite> inviteRows = new List<Invite>();

	public void BuildInviteList(List<Invite> invites)
	{
		ClearList();

		for(int i = 0; i < invites.Count; i++)
		{
			AddToInviteList(invites[i]);
		}
	}

	public void AddToInviteList(Invite invite)
	{
		GameObject tempInvite = Instantiate(Resources.Load<GameObject>("Prefabs/Invite"));
		// This strips "(Clone)" from the name of the Invite instance.
		tempInvite.name = tempInvite.name.Substring(0, tempInvite.name.Length - 7);

		Invite row = tempInvite.GetComponent<Invite>();
		row.Sender = invite.Sender;
		row.RoomID = invite.RoomID;

		tempInvite.transform.SetParent(contentPanelTransform, false);
		inviteRows.Add(row);
	}

	// Rows are matched by RoomID, like Globals.RemoveFromInviteList
	public void RemoveFromInviteList(Invite invite)
	{
		Invite row = inviteRows.Find(r => r.RoomID == invite.RoomID);
		if(row)
		{
			inviteRows.Remove(row);
			Destroy(row.gameObject);
		}
	}

	public void ClearList()
	{
		for(int i = 0; i < inviteRows.Count; i++)
		{
			Destroy(inviteRows[i].gameObject);
		}
		inviteRows.Clear();
	}
}
