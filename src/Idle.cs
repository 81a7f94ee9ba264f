/*
 * Builds the idle request, sending the given string as message.value alongside the type and
 * returning the serialization produced by JsonHandler.Instance.
 */
using System.Collections.Generic;

public class Idle
{
    public Idle()
    {
    }

    public string CreatePacket(string msg)
    {
        Dictionary<string, object> messageJson = new Dictionary<string, object>();
        Dictionary<string, object> messageContentsJson = new Dictionary<string, object>();

        messageContentsJson.Add("value", msg);

        messageJson.Add("message", messageContentsJson);
        messageJson.Add("type", "idle");

        return JsonHandler.Instance.CreateJsonData(messageJson);
    }
}
