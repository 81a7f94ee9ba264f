/*
 * Builds the exitmatch request with the room id nested at message.room, then returns the string
 * JsonHandler.Instance.CreateJsonData makes from the outer dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExitMatch
{
    public ExitMatch()
    {
    }

    public string CreatePacket(string room)
    {
        Dictionary<string, object> messageJson = new Dictionary<string, object>();
        Dictionary<string, object> messageContentsJson = new Dictionary<string, object>();

        messageContentsJson.Add("room", room);

        messageJson.Add("message", messageContentsJson);
        messageJson.Add("type", "exitmatch");

        return JsonHandler.Instance.CreateJsonData(messageJson);
    }
}
