/*
 * Builds the switchplayer request, nesting the room id at message.room like ExitMatch, and returns
 * the string JsonHandler.Instance.CreateJsonData makes from the dictionaries.
 */
using System.Collections.Generic;

public class SwitchPlayer
{
    public SwitchPlayer()
    {
    }

    public string CreatePacket(string room)
    {
        Dictionary<string, object> messageJson = new Dictionary<string, object>();
        Dictionary<string, object> messageContentsJson = new Dictionary<string, object>();

        messageContentsJson.Add("room", room);

        messageJson.Add("message", messageContentsJson);
        messageJson.Add("type", "switchplayer");

        return JsonHandler.Instance.CreateJsonData(messageJson);
    }
}
