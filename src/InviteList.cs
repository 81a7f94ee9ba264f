/*
 * Builds the invite_list request, sending the friendsOnly choice as message.friends and
 * serializing it through JsonHandler.Instance.
 */
using System.Collections.Generic;

public class InviteList
{
    public InviteList()
    {
    }

    public string CreatePacket(bool friendsOnly)
    {
        // The flag is sent as an integer, not a boolean: true gives friends 1 and false gives
        // friends 0.
        int friends = 0;
        if (friendsOnly)
        {
            friends = 1;
        }
        else
        {
            friends = 0;
        }

        Dictionary<string, object> messageJson = new Dictionary<string, object>();
        Dictionary<string, object> messageContentsJson = new Dictionary<string, object>();

        messageContentsJson.Add("friends", friends);

        messageJson.Add("message", messageContentsJson);
        messageJson.Add("type", "invite_list");

        return JsonHandler.Instance.CreateJsonData(messageJson);
    }
}
