/*
 * Builds the delfriend request with the friend's name under message.username, the same layout
 * AddFriend uses, and returns the string JsonHandler.Instance.CreateJsonData makes from it.
 */
using System.Collections.Generic;

public class DeleteFriend
{
    public DeleteFriend()
    {
    }

    public string CreatePacket(string friendName)
    {
        Dictionary<string, object> messageJson = new Dictionary<string, object>();
        Dictionary<string, object> messageContentsJson = new Dictionary<string, object>();

        messageContentsJson.Add("username", friendName);

        messageJson.Add("message", messageContentsJson);
        messageJson.Add("type", "delfriend");

        return JsonHandler.Instance.CreateJsonData(messageJson);
    }
}
