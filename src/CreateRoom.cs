/*
 * Builds the createroom request: an empty message object plus the type, serialized by
 * JsonHandler.Instance into the returned string.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreateRoom: MonoBehaviour
{
    public CreateRoom()
    {
    }

    public string CreatePacket(string player)
    {
        Dictionary<string, object> messageJson = new Dictionary<string, object>();
        Dictionary<string, object> messageContentsJson = new Dictionary<string, object>();

        messageJson.Add("message", messageContentsJson);
        messageJson.Add("type", "createroom");

        return JsonHandler.Instance.CreateJsonData(messageJson);
    }
}
