/*
 * Builds the change_info request as a generic field/value pair: message.field names what to change
 * and message.value carries the new data, both passed unchanged to JsonHandler.Instance for
 * serialization.
 */
using System.Collections.Generic;

public class ChangeInfo
{
    public ChangeInfo()
    {
    }

    public string CreatePacket(string field, string newData)
    {
        Dictionary<string, object> messageJson = new Dictionary<string, object>();
        Dictionary<string, object> messageContentsJson = new Dictionary<string, object>();

        messageContentsJson.Add("field", field);
        messageContentsJson.Add("value", newData);

        messageJson.Add("message", messageContentsJson);
        messageJson.Add("type", "change_info");

        return JsonHandler.Instance.CreateJsonData(messageJson);
    }
}
