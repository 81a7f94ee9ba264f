/*
 * Builds the invite_accept request for a room, turning the accepted flag into an action word
 * inside message.
 */
using System.Collections.Generic;
using UnityEngine;

public class InviteAccept : MonoBehaviour
{
    public InviteAccept()
    {
    }

    public string CreatePacket(string roomID, bool accepted)
    {
        Dictionary<string, object> messageJson = new Dictionary<string, object>();
        Dictionary<string, object> messageContentsJson = new Dictionary<string, object>();

        messageContentsJson.Add("room", roomID);
        // The flag becomes text, so true sends action accept and false sends action decline next
        // to message.room.
        if (accepted)
        { 
            messageContentsJson.Add("action", "accept");
        }
        else
        {
            messageContentsJson.Add("action", "decline");
        }

        messageJson.Add("message", messageContentsJson);
        messageJson.Add("type", "invite_accept");

        return JsonHandler.Instance.CreateJsonData(messageJson);
    }
}
