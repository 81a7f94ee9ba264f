/*
 * Builds the start_single_player request, which carries only the type key and no message object,
 * like the random-queue requests.
 */
using System.Collections.Generic;
using UnityEngine;

public class StartSinglePlayer
{
    public StartSinglePlayer()
    {
    }

    public string CreatePacket()
    {
        Dictionary<string, object> messageJson = new Dictionary<string, object>();

        messageJson.Add("type", "start_single_player");

        return JsonHandler.Instance.CreateJsonData(messageJson);
    }
}
