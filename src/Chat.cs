/*
 * Builds the chat request; only the text sits inside message.msg, while room is added at the top
 * level beside type, unlike ExitMatch and SwitchPlayer, which nest it inside message.
 */
using System.Collections.Generic;

public class Chat
{
    public Chat()
    {
    }

    public string CreatePacket(string msg, string room)
    {
        Dictionary<string, object> messageJson = new Dictionary<string, object>();
        Dictionary<string, object> messageContentsJson = new Dictionary<string, object>();

        messageContentsJson.Add("msg", msg);

        messageJson.Add("message", messageContentsJson);
        messageJson.Add("room", room);
        messageJson.Add("type", "chat");

        return JsonHandler.Instance.CreateJsonData(messageJson);
    }
}
