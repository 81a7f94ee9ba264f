/*
 * Builds the keepalive request, whose message holds one nested time object made of the two
 * timestamps passed in.
 */
using System.Collections.Generic;

public class KeepAlive
{
    public KeepAlive()
    {
    }

    public string CreatePacket(string time, string utime)
    {
        Dictionary<string, object> messageJson = new Dictionary<string, object>();
        Dictionary<string, object> messageContentsJson = new Dictionary<string, object>();
        Dictionary<string, object> timeJson = new Dictionary<string, object>();

        // Both values are stored as the strings given, with no parsing, in the same time layout
        // Login uses.
        timeJson.Add("utime", utime);
        timeJson.Add("time", time);

        messageContentsJson.Add("time", timeJson);
        messageJson.Add("message", messageContentsJson);
        messageJson.Add("type", "keepalive");

        return JsonHandler.Instance.CreateJsonData(messageJson);
    }
}
