/*
 * Builds the joinroom request with the room id under message.room and returns the string
 * JsonHandler.Instance.CreateJsonData produces from the nested dictionaries.
 */
using System.Collections.Generic;

public class JoinRoom
{
    public JoinRoom()
    {
    }

    public string CreatePacket(string roomId)
    {
        Dictionary<string, object> messageJson = new Dictionary<string, object>();
        Dictionary<string, object> messageContentsJson = new Dictionary<string, object>();

        messageContentsJson.Add("room", roomId);

        messageJson.Add("message", messageContentsJson);
        messageJson.Add("type", "joinroom");

        return JsonHandler.Instance.CreateJsonData(messageJson);
    }
}
