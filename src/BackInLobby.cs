/*
 * Builds the join_lobby request, which carries no data but still sends an empty message object
 * beside the type, serialized through JsonHandler.Instance.
 */
using System.Collections.Generic;

public class BackInLobby
{
    public BackInLobby()
    {
    }

    public string CreatePacket()
    {
        Dictionary<string, object> messageJson = new Dictionary<string, object>();
        Dictionary<string, object> messageContentsJson = new Dictionary<string, object>();

        messageJson.Add("message", messageContentsJson);
        messageJson.Add("type", "join_lobby");

        return JsonHandler.Instance.CreateJsonData(messageJson);
    }
}
