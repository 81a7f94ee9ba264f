/*
 * Builds the invite_reply request: the queue id goes under message.queueid, and the nested
 * dictionaries are serialized by the shared JsonHandler instance into the returned string.
 */
using System.Collections.Generic;

public class AcceptChallenge
{
    public AcceptChallenge()
    {
    }

    public string CreatePacket(string queueId)
    {
        Dictionary<string, object> messageJson = new Dictionary<string, object>();
        Dictionary<string, object> messageContentsJson = new Dictionary<string, object>();

        messageContentsJson.Add("queueid", queueId);

        messageJson.Add("message", messageContentsJson);
        messageJson.Add("type", "invite_reply");

        return JsonHandler.Instance.CreateJsonData(messageJson);
    }
}
