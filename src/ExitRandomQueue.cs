/*
 * Builds the exit_random_queue request, the counterpart of EnterRandomQueue, carrying only the
 * type and no message object.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExitRandomQueue
{
    public ExitRandomQueue()
    {
    }

    public string CreatePacket()
    {
        Dictionary<string, object> messageJson = new Dictionary<string, object>();

        messageJson.Add("type", "exit_random_queue");

        return JsonHandler.Instance.CreateJsonData(messageJson);
    }
}
