/*
 * Builds the get_banner request, naming the requested field under message.field; unlike SetBanner
 * it sends no value, and the result is serialized by JsonHandler.Instance.
 */
using System.Collections.Generic;

public class GetBanner
{
    public GetBanner()
    {
    }

    public string CreatePacket(string field)
    {
        Dictionary<string, object> messageJson = new Dictionary<string, object>();
        Dictionary<string, object> messageContentsJson = new Dictionary<string, object>();

        messageContentsJson.Add("field", field);

        messageJson.Add("message", messageContentsJson);
        messageJson.Add("type", "get_banner");

        return JsonHandler.Instance.CreateJsonData(messageJson);
    }
}
