/*
 * Builds the present request, placing the given string as message.value beside the type and
 * returning what JsonHandler.Instance.CreateJsonData makes of it.
 */
using System.Collections.Generic;

public class Present
{
    public Present()
    {
    }

    public string CreatePacket(string msg)
    {
        Dictionary<string, object> messageJson = new Dictionary<string, object>();
        Dictionary<string, object> messageContentsJson = new Dictionary<string, object>();

        messageContentsJson.Add("value", msg);

        messageJson.Add("message", messageContentsJson);
        messageJson.Add("type", "present");

        return JsonHandler.Instance.CreateJsonData(messageJson);
    }
}
