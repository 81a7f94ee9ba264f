/*
 * Builds the invite_users request, putting the whole players array, unchanged, under
 * message.players and handing the nested dictionaries to JsonHandler.Instance for serialization.
 */
using System.Collections.Generic;

public class ChallengePlayers
{
    public ChallengePlayers()
    {
    }

    public string CreatePacket(string[] players)
    {
        Dictionary<string, object> messageJson = new Dictionary<string, object>();
        Dictionary<string, object> messageContentsJson = new Dictionary<string, object>();

        messageContentsJson.Add("players", players);

        messageJson.Add("message", messageContentsJson);
        messageJson.Add("type", "invite_users");

        return JsonHandler.Instance.CreateJsonData(messageJson);
    }
}
