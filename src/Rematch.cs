/*
 * Builds the rematch request, an empty message object plus the type, and returns the string
 * JsonHandler.Instance produces from it.
 */
using System.Collections.Generic;

public class Rematch
{
    public Rematch()
    {
    }

    public string CreatePacket()
    {
        Dictionary<string, object> messageJson = new Dictionary<string, object>();
        Dictionary<string, object> messageContentsJson = new Dictionary<string, object>();

        messageJson.Add("message", messageContentsJson);
        messageJson.Add("type", "rematch");

        return JsonHandler.Instance.CreateJsonData(messageJson);
    }
}
