using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The lobby's list of invites received.
/// </summary>
public class CreateInviteList : MonoBehaviour
{
    public void BuildInviteList(List<Invite> invites) { }

    public void AddToInviteList(Invite invite) { }

    public void RemoveFromInviteList(Invite invite) { }
}
