/*
 * Builds the addignore request with the given name under message.username; the outer dictionary
 * pairs that inner message with its type and is serialized by JsonHandler.Instance.
 */
using System.Collections.Generic;

public class AddIgnore
{
    public AddIgnore()
    {
    }

    public string CreatePacket(string ignoreName)
    {
        Dictionary<string, object> messageJson = new Dictionary<string, object>();
        Dictionary<string, object> messageContentsJson = new Dictionary<string, object>();

        messageContentsJson.Add("username", ignoreName);

        messageJson.Add("message", messageContentsJson);
        messageJson.Add("type", "addignore");

        return JsonHandler.Instance.CreateJsonData(messageJson);
    }
}
