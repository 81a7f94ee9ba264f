/*
 * Builds the set_banner request with the same field/value layout as ChangeInfo: message.field
 * names the banner field and message.value carries the new data, serialized by
 * JsonHandler.Instance.
 */
using System.Collections.Generic;

public class SetBanner
{
    public SetBanner()
    {
    }

    public string CreatePacket(string field, string newData)
    {
        Dictionary<string, object> messageJson = new Dictionary<string, object>();
        Dictionary<string, object> messageContentsJson = new Dictionary<string, object>();

        messageContentsJson.Add("field", field);
        messageContentsJson.Add("value", newData);

        messageJson.Add("message", messageContentsJson);
        messageJson.Add("type", "set_banner");

        return JsonHandler.Instance.CreateJsonData(messageJson);
    }
}
