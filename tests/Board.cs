/*
 * Builds by hand the objects that the game code looks up in the two board scenes, and gives tests
 * a second player on a game server. Register gives EngineLoop one builder per scene name, and both
 * builders run Build. Build tags the marker prefabs, lays four rings of twenty nodes with a Darren
 * marker on each start, and adds the cameras and named objects. It then adds the scene's handler
 * and fills its fields through Set. OtherGamePlayer joins a game server on a port and wraps each
 * later message in a JSON envelope with its type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The few objects of "Game Scene" and "Tutorial Scene" that the code finds (scene data, which is
/// not written): four boards of twenty linked nodes in a row with eight mailbox nodes each, each
/// colour's markers with Darren on its start, the cameras, the named objects, and the lists of
/// GameHandler or TutorialHandler.
/// </summary>
public static class Board
{
    /// <summary>
    /// Index b names every object of board b (nodes, markers, station, camera), and board b lies at
    /// z = 10 * b.
    /// </summary>
    public static readonly string[] Colours = { "Navy", "Cyan", "Red", "Silver" };

    public static void Register()
    {
        EngineLoop.RegisterScene("Game Scene", () => Build(typeof(GameHandler)));
        EngineLoop.RegisterScene("Tutorial Scene", () => Build(typeof(TutorialHandler)));
    }

    static void Build(Type handlerType)
    {
        foreach (string name in new[] { "Darren", "Lisa", "Sandra", "Tom", "Earl", "MailTruck" })
        {
            // Enum.Parse with ignoreCase maps each prefab name to its marker type, so "MailTruck"
            // needs a matching member; a name with no member throws.
            Resources.Load<GameObject>("Prefabs/" + name + " Marker").GetComponent<Marker>().mType =
                (Marker.markerType)Enum.Parse(typeof(Marker.markerType), name, true);
        }
        GameObject stations = new GameObject("MailStation Parent");
        for (int b = 0; b < 4; b++)
        {
            Vector3 start = new Vector3(0, 0, b * 10);
            GameObject nodes = new GameObject(Colours[b] + " Nodes");
            Node[] row = new Node[20];
            for (int n = 0; n < 20; n++)
            {
                row[n] = Child(nodes, "Node" + n, start + new Vector3(n * 2, 0, 0)).AddComponent<Node>();
                // Type by position: 0 is START, 10 JACKPOT, 5 and 15 EXTRAPLAYER. Otherwise n % 5
                // of 2 or 4 gives MAILBOX and 1 or 3 gives EMPTY, so nodes 2, 4, 7, 9, 12, 14, 17
                // and 19 are the eight mailboxes. For example n = 7 gives 7 % 5 = 2, a mailbox,
                // and n = 8 gives 3, empty.
                row[n].type = n == 0 ? Node.nodeType.START : n == 10 ? Node.nodeType.JACKPOT : n % 5 == 0 ? Node.nodeType.EXTRAPLAYER
                    : n % 5 % 2 == 0 ? Node.nodeType.MAILBOX : Node.nodeType.EMPTY;
                if (row[n].type == Node.nodeType.MAILBOX)
                {
                    GameObject mailbox = Child(row[n].gameObject, "Mailbox", row[n].transform.position);
                    mailbox.AddComponent<ObjectColor>();
                    Child(mailbox, "Base", mailbox.transform.position).AddComponent<MeshRenderer>();
                    mailbox.SetActive(false);
                }
                // Each node links to the next, and node 19 links back to node 0 below, so a move
                // past Node19 wraps round the ring.
                if (n > 0) row[n - 1].nextNode = row[n];
            }
            row[19].nextNode = row[0];
            // The start counts one marker, the Darren marker placed on it just below.
            row[0].markerAmt = 1;
            GameObject markers = Child(null, Colours[b] + " Markers", start);
            Child(markers, "Darren Marker", start).AddComponent<Marker>().mType = Marker.markerType.DARREN;
            Child(stations, Colours[b] + " MailStation", start).SetActive(false);
        }
        GameObject cameras = new GameObject("Cameras");
        foreach (string name in new[] { "CamPivot", "Zoom-Out Cam", "Zoom-In Cam", "Top Cam", "Navy Cam", "Cyan Cam", "Red Cam", "Silver Cam" })
        {
            GameObject cam = Child(cameras, name, new Vector3(-20, 10, -20));
            cam.transform.rotation = Quaternion.Euler(new Vector3(30, 45, 0));
            // CamPivot is the only one here with no Camera; all eight start at the same spot,
            // yawed 45 degrees.
            if (name != "CamPivot") cam.AddComponent<Camera>();
        }
        GameObject money = new GameObject("Money Spawn Points");
        foreach (string name in new[] { "jackpot", "navy", "cyan", "red", "silver" }) Child(money, name, Vector3.zero);
        foreach (string name in new[] { "SilverIcon", "RedIcon", "CyanIcon", "Leave Game Btn", "Loading Screen" }) new GameObject(name);
        Text(Child(Child(null, "Message Banner", Vector3.zero), "Bg", Vector3.zero), string.Empty);

        // AddComponent(Type) lets one builder serve both handlers. The fields filled next are
        // found by name, so both handler types must declare each of them.
        GameObject handler = new GameObject(handlerType.Name);
        Component game = handler.AddComponent(handlerType);
        Set(game, "viewScript", handler.AddComponent<SwitchView>());
        Set(game, "dice", new List<Dice> { Die(), Die() });
        Set(game, "diceSpawnPos", new List<GameObject> { new GameObject("Dice0"), new GameObject("Dice1"), new GameObject("Dice2"), new GameObject("Dice3") });
        Set(game, "phaseIcons", new List<Image> { new GameObject("Phase1").AddComponent<Image>(), new GameObject("Phase2").AddComponent<Image>(), new GameObject("Phase3").AddComponent<Image>() });
        foreach (string name in new[] { "moveAmt1", "moveAmt2", "moveAmt3" }) Set(game, name, Text(new GameObject(name + " Box"), "0"));
        foreach (string list in new[] { "summaryNames", "summaryStages", "summaryMoney", "summaryStationMoney", "summaryPoints" })
        {
            Set(game, list, Enumerable.Range(0, 5).Select(i => Text(null, string.Empty)).ToList());
        }
        GameObject split = new GameObject("Split Window");
        split.SetActive(false);
        Set(game, "splitWindow", split);
        // Only GameHandler gets the four station points texts, one per board in Colours order.
        if (game is GameHandler)
        {
            for (int i = 0; i < 4; i++) ((GameHandler)game).stationPointsText.Add(new GameObject("Station Points").AddComponent<TextMesh>());
        }
    }

    static GameObject Child(GameObject parent, string name, Vector3 position)
    {
        GameObject go = new GameObject(name);
        // A null parent leaves a root object. Parenting comes first and the position is set
        // afterwards, so the value given is the world position.
        if (parent) go.transform.SetParent(parent.transform, false);
        go.transform.position = position;
        return go;
    }

    static Text Text(GameObject parent, string text)
    {
        Text t = Child(parent, "Text", Vector3.zero).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Dice Die()
    {
        Dice die = new GameObject("Die").AddComponent<Dice>();
        Child(die.gameObject, "Mesh", Vector3.zero).AddComponent<MeshRenderer>();
        return die;
    }

    /// <summary>
    /// Writes a public or private instance field by name. GetField gives null for a name the type
    /// lacks, so a misspelt field throws NullReferenceException here.
    /// </summary>
    public static void Set(object handler, string field, object value)
    {
        handler.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(handler, value);
    }
}

/// <summary>Another player's connection to a game server, joined with that many players.</summary>
public class OtherGamePlayer : OtherConnection
{
    public OtherGamePlayer(int port, string name, int mode) : base(port)
    {
        // The name goes into the JSON as it is, so it must hold no quote or backslash.
        Send("join", "\"name\":\"" + name + "\",\"mode\":" + mode + ",\"bots\":0");
    }

    public void Send(string type, string fields)
    {
        // Wraps the raw JSON fields as the message object: Send("roll", "\"first\":1") sends
        // {"message":{"first":1},"type":"roll"}.
        Send("{\"message\":{" + fields + "},\"type\":\"" + type + "\"}");
    }
}
