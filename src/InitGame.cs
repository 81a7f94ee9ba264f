/*
 * Builds the initgame request, which carries an empty message object and the type, serialized by
 * JsonHandler.Instance into the returned string.
 */
using System.Collections.Generic;

public class InitGame
{
    public InitGame()
    {
    }

    public string CreatePacket()
    {
        Dictionary<string, object> messageJson = new Dictionary<string, object>();
        Dictionary<string, object> messageContentsJson = new Dictionary<string, object>();

        messageJson.Add("message", messageContentsJson);
        messageJson.Add("type", "initgame");

        return JsonHandler.Instance.CreateJsonData(messageJson);
    }
}
