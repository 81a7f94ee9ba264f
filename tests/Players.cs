using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The stand-in servers of one test, with the game's client pointed at them; the client is left
/// disconnected at the end.
/// </summary>
public class Online : IDisposable
{
    public readonly Servers Servers;

    public Online(int inviteSeconds = 30)
    {
        Servers = Servers.Start(new Settings { ChatPort = 0, WebPort = 0, InviteSeconds = inviteSeconds });
        Start.TitleScene();
        Globals.Instance.serverHost = "localhost";
        Globals.Instance.chatPort = Servers.Chat.Port;
        Globals.Instance.webUrl = Servers.Web.BaseUrl;
        Globals.Instance.SoundOn = true;
    }

    public void Account(string name, string password = "secret")
    {
        Assert.Null(Servers.Accounts.Register(name, password, name + "@mail.example", "--"));
    }

    /// <summary>Logs in through the Login Scene as the player would and waits for the lobby.</summary>
    public void LogIn(string name, string password = "secret")
    {
        if (Servers.Accounts.Find(name) == null) Account(name, password);
        Start.Load("Login Scene");
        Start.Field<InputField>(LoginSceneHandler.Instance, "nameInput").text = name;
        Start.Field<InputField>(LoginSceneHandler.Instance, "passInput").text = password;
        LoginSceneHandler.Instance.PressLogin();
        Start.Until(() => Start.Scene == "Lobby2", "the lobby");
    }

    public void Dispose()
    {
        Servers.Stop();
        Start.Until(() => !ChatServerController.Instance.Connected, "the disconnect");
        ConnectMessageHandler.Instance.ClickOK();
        Start.Frames();
    }
}

/// <summary>Another player's connection to a stand-in server, speaking the wire format.</summary>
public class OtherConnection : IDisposable
{
    private readonly TcpClient tcp;
    private readonly StreamWriter writer;
    private readonly BlockingCollection<Dictionary<string, object>> received = new BlockingCollection<Dictionary<string, object>>();

    public OtherConnection(int port)
    {
        tcp = new TcpClient("localhost", port);
        writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true };
        StreamReader reader = new StreamReader(tcp.GetStream());
        new Thread(() =>
        {
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null) received.Add(ChatServerController.ReadMessage(line));
            }
            catch (Exception)
            {
            }
        }) { IsBackground = true }.Start();
    }

    public void Send(string packet) { writer.WriteLine(packet); }

    /// <summary>The next message of that type, passing over others.</summary>
    public Dictionary<string, object> Expect(string type)
    {
        Dictionary<string, object> message;
        while (received.TryTake(out message, 5000))
        {
            if (ChatServerController.Text(message, "type") == type) return message;
        }
        throw new TimeoutException("no " + type + " message");
    }

    public void Dispose() { tcp.Close(); }
}

/// <summary>Another player's chat client, logged in with the game's packet classes.</summary>
public class OtherPlayer : OtherConnection
{
    public OtherPlayer(Online online, string name) : base(PortOf(online, name))
    {
        Send(new Login().CreatePacket("english", 0, "cpu", "secret", "now", "0", "2.0.0", name, "1x1", "os"));
        Expect("login");
    }

    static int PortOf(Online online, string name)
    {
        online.Account(name);
        return online.Servers.Chat.Port;
    }
}
