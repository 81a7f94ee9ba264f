/*
 * Builds the delignore request, the counterpart of AddIgnore with the same message.username
 * layout, and returns the JsonHandler.Instance serialization of the nested dictionaries.
 */
using System.Collections.Generic;

public class DeleteIgnore
{
    public DeleteIgnore()
    {
    }

    public string CreatePacket(string ignoreName)
    {
        Dictionary<string, object> messageJson = new Dictionary<string, object>();
        Dictionary<string, object> messageContentsJson = new Dictionary<string, object>();

        messageContentsJson.Add("username", ignoreName);

        messageJson.Add("message", messageContentsJson);
        messageJson.Add("type", "delignore");

        return JsonHandler.Instance.CreateJsonData(messageJson);
    }
}
