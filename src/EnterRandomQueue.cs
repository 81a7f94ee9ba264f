/*
 * Builds the enter_random_queue request, which has only a type key and, unlike most requests here,
 * no message object.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnterRandomQueue
{
    public EnterRandomQueue()
    {
    }

    public string CreatePacket()
    {
        Dictionary<string, object> messageJson = new Dictionary<string, object>();

        messageJson.Add("type", "enter_random_queue");

        return JsonHandler.Instance.CreateJsonData(messageJson);
    }
}
