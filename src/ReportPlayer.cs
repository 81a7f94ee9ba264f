/*
 * Builds a request whose type string is report_chat, with the reported name under
 * message.username, and returns the JsonHandler.Instance serialization of it.
 */
using System.Collections.Generic;

public class ReportPlayer
{
    public ReportPlayer()
    {
    }

    public string CreatePacket(string playerName)
    {
        Dictionary<string, object> messageJson = new Dictionary<string, object>();
        Dictionary<string, object> messageContentsJson = new Dictionary<string, object>();

        messageContentsJson.Add("username", playerName);

        messageJson.Add("message", messageContentsJson);
        messageJson.Add("type", "report_chat");

        return JsonHandler.Instance.CreateJsonData(messageJson);
    }
}
