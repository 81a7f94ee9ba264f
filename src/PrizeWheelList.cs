/*
 * Builds the prize_wheel_list request, which needs no arguments and sends an empty message object
 * with the type through JsonHandler.Instance.
 */
using System.Collections.Generic;

public class PrizeWheelList
{
    public PrizeWheelList()
    {
    }

    public string CreatePacket()
    {

        Dictionary<string, object> messageJson = new Dictionary<string, object>();
        Dictionary<string, object> messageContentsJson = new Dictionary<string, object>();

        messageJson.Add("message", messageContentsJson);
        messageJson.Add("type", "prize_wheel_list");

        return JsonHandler.Instance.CreateJsonData(messageJson);
    }
}
