/*
 * Builds the private_chat request, with the recipient under message.to and the text under
 * message.msg; unlike Chat, no room is sent, and JsonHandler.Instance serializes the result.
 */
using System.Collections.Generic;

public class PrivateChat
{
    public PrivateChat()
    {
    }

    public string CreatePacket(string sendToName, string msg)
    {
        Dictionary<string, object> messageJson = new Dictionary<string, object>();
        Dictionary<string, object> messageContentsJson = new Dictionary<string, object>();

        messageContentsJson.Add("to", sendToName);
        messageContentsJson.Add("msg", msg);

        messageJson.Add("message", messageContentsJson);
        messageJson.Add("type", "private_chat");

        return JsonHandler.Instance.CreateJsonData(messageJson);
    }
}
