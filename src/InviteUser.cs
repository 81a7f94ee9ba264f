/*
 * Builds the invite_user request for a single user, put under message.user, unlike
 * ChallengePlayers, which sends an array; JsonHandler.Instance serializes the result.
 */
using System.Collections.Generic;

public class InviteUser
{
    public InviteUser()
    {
    }

    public string CreatePacket(string user)
    {
        Dictionary<string, object> messageJson = new Dictionary<string, object>();
        Dictionary<string, object> messageContentsJson = new Dictionary<string, object>();

        messageContentsJson.Add("user", user);

        messageJson.Add("message", messageContentsJson);
        messageJson.Add("type", "invite_user");

        return JsonHandler.Instance.CreateJsonData(messageJson);
    }
}
