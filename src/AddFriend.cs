/*
 * Builds the addfriend request, putting the given name under message.username and returning the
 * string that JsonHandler.Instance.CreateJsonData produces from the nested dictionaries.
 */
using System.Collections.Generic;

public class AddFriend
{
    public AddFriend()
    {
    }

    public string CreatePacket(string friendName)
    {
        Dictionary<string, object> messageJson = new Dictionary<string, object>();
        Dictionary<string, object> messageContentsJson = new Dictionary<string, object>();

        messageContentsJson.Add("username", friendName);

        messageJson.Add("message", messageContentsJson);
        messageJson.Add("type", "addfriend");

        return JsonHandler.Instance.CreateJsonData(messageJson);
    }
}
