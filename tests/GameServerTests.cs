using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameServerTests : IDisposable
{
    readonly Online online = new Online();
    Game game;
    int port;
    OtherGamePlayer al;

    static Globals G { get { return Globals.Instance; } }
    static GameHandler Handler { get { return GameHandler.Instance; } }
    static Player Bob { get { return Globals.Instance.players[Globals.Instance.myPlayerNum]; } }

    /// <summary>
    /// Bob logs in and joins a new game on the stand-in server; with another player, Al is seated
    /// first.
    /// </summary>
    void Join(int players, int bots)
    {
        online.LogIn("Bob");
        online.Servers.Games.BotSeconds = 60;
        // Lets EngineLoop build Game Scene when the client loads it.
        Board.Register();
        port = online.Servers.Games.Open();
        game = online.Servers.Games.Game(port);
        // Al is seated before Bob connects, so Al takes the first seat and Bob the second.
        if (players > 1)
        {
            al = new OtherGamePlayer(port, "Al", players);
            Start.Until(() => game.Seats.Count == 1, "Al seated");
        }
        GameServerController.Instance.ConnectToServer(port, players, bots);
        Start.Until(() => Start.Scene == "Game Scene", "the game");
    }

    /// <summary>What the game server knows, read under its lock.</summary>
    T Server<T>(Func<Seat, T> read)
    {
        // Seats[0] is Bob in a one-player join but Al once Al is seated first, so the tests that
        // read it join alone.
        lock (game) return read(game.Seats[0]);
    }

    static GameObject Window(string name)
    {
        return Start.Field<GameObject>(GameHandler.Instance, name);
    }

    static string TextOf(string name)
    {
        return Start.Field<Text>(GameHandler.Instance, name).text;
    }

    /// <summary>Rolls as the developer's field lets a player: the first die's value is proposed.</summary>
    static void Roll(int first)
    {
        Start.Field<InputField>(GameHandler.Instance, "deleteInputfield").text = first.ToString();
        GameHandler.Instance.RequestRollDie();
    }

    public void Dispose()
    {
        // Leave first, then run frames so the scene change finishes before the connections and
        // servers close.
        if (G.inGame) GameServerController.Instance.LeaveGame();
        Start.Frames();
        if (al != null) al.Dispose();
        online.Dispose();
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>
    /// With one player and two bots the four player slots hold Bob, Bot 1, Bot 2 and an empty name.
    /// Summary row 1 is Bob's, so row 4, for the unused fourth seat, is hidden.
    /// </summary>
    [Fact]
    public void JoiningSeatsThePlayersAndBotsAndStartsTheFirstTurn()
    {
        Join(1, 2);
        Assert.Equal(new[] { "Bob", "Bot 1", "Bot 2", "" }, G.players.Select(p => p.Name));
        Assert.Same(G.players[0], G.myPlayer);
        Assert.True(G.isPlayer && G.inGame && !G.lastGameFinished && !G.reconnecting);
        Assert.Equal(port, G.lastGamePort);
        Assert.Equal(game.Id, G.lastGameID);
        Assert.Equal(new[] { "Bob", "Bot 1", "Bot 2" }, Globals.roomPlayers.Select(p => p.Name));
        Assert.False(Handler.summaryNames[4].gameObject.activeSelf);
        Assert.Equal("Bob's", TextOf("curPlayerText"));
        Assert.True(Window("diceWindow").activeSelf);
        Assert.Null(GameObject.Find("Loading Screen"));
    }

    /// <summary>
    /// Roll(3) puts 3 on the first die. The loop records each new node Darren jumps to, skipping
    /// Node0 and repeats, so the path reads Node1, Node2, Node3. The server's seat holds 3 once
    /// Bob's landing is reported, and the view moves to board 1, the bot's.
    /// </summary>
    [Fact]
    public void TheServersDieMovesTheMarkerNodeByNodeAndTheTurnPassesAfterTheLanding()
    {
        Join(1, 1);
        Marker darren = Bob.Markers[0];
        List<string> path = new List<string>();
        Roll(3);
        Start.Until(() =>
        {
            if (darren.JumpTarget.name != "Node0" && !path.Contains(darren.JumpTarget.name)) path.Add(darren.JumpTarget.name);
            return G.curPlayerNum == 1;
        }, "the bot's turn");
        Assert.Equal(new[] { "Node1", "Node2", "Node3" }, path);
        Assert.Equal(1, darren.JumpTarget.markerAmt);
        Assert.Equal(new[] { 3 }, Server(s => s.Nodes.ToArray()));
        Assert.Equal(1, GameHandler.Instance.GetComponent<SwitchView>().curBoardLoc);
        Assert.Equal("Bot 1's", TextOf("curPlayerText"));
    }

    /// <summary>
    /// The first confirm gives Darren 1 of the 3 and Sandra none, so it is refused. The later
    /// clicks leave Darren 2 and Sandra 1, which the server reports as nodes 2 and 1 in marker
    /// order.
    /// </summary>
    [Fact]
    public void ARollSplitBetweenTwoMarkersMustAddUpAndMovesBoth()
    {
        Join(1, 0);
        GameServerController.Instance.BuyExtraPlayer("sandra");
        Start.Until(() => Bob.Markers.Count == 2, "Sandra");
        Roll(3);
        Start.Until(() => TextOf("splitName2") == "Sandra", "the split window");
        Handler.ClickMoveBox1();
        Handler.ClickSplitConfirm();
        Assert.Equal("Error. You must use the entire die amount between your markers", TextOf("alertMsg"));

        Handler.ClickMoveBox1();
        Handler.ClickMoveBox1();
        Handler.ClickMoveBox2();
        Handler.ClickSplitConfirm();
        Assert.False(Window("splitWindow").activeSelf);
        Start.Until(() => Server(s => s.Nodes.SequenceEqual(new[] { 2, 1 })), "the landing report");
        Assert.Equal(new[] { "Node2", "Node1" }, Bob.Markers.Select(m => m.JumpTarget.name));
        Assert.Equal(new[] { "darren", "sandra" }, game.Seats[0].Markers);
    }

    [Fact]
    public void PurchasesComeBackFromTheServerAndTheTruckDrivesOnTwoDice()
    {
        Join(1, 0);
        GameServerController.Instance.BuyMailStation();
        Start.Until(() => Bob.HasMailStation, "the mail station");
        Assert.Equal("2", Bob.Stage);
        Assert.NotNull(GameObject.Find("Navy MailStation"));
        Assert.StartsWith("Tour with Tom White?", TextOf("promptText"));

        Handler.ClickPromptYes();
        Start.Until(() => Bob.TomStartedTour, "Tom's tour");
        Assert.Equal("2T", Bob.Stage);
        Assert.Equal(Marker.markerType.TOM, Bob.Markers.Single().mType);

        // The dice window is hidden first, so it can only come back once the extra-player purchase
        // is answered.
        Window("diceWindow").SetActive(false);
        GameServerController.Instance.BuyExtraPlayer("darren");
        Start.Until(() => Window("diceWindow").activeSelf, "the dice again");
        Assert.Equal(2, Bob.Markers.Count);
        Assert.False(Bob.FirstMarkerPurchase);

        // The server allows Earl and gives Navy, Bob's board, 1000. DisplayBuyPrompts then leads
        // to Earl and after him the truck.
        game.Broadcast("can_buy_earl", "seat", 0, "value", true);
        game.Broadcast("money", "colour", "navy", "gained", 1000, "station_gained", 0, "event", "normal", "total", 1000, "station", 0);
        Start.Until(() => Bob.CanBuyEarl && Bob.Money == 1000, "Earl allowed");
        Handler.DisplayBuyPrompts();
        Start.Until(() => Bob.HasMailTruck, "Earl, then the truck");
        Assert.True(Bob.HasEarl);
        Assert.Equal(new[] { Marker.markerType.TOM, Marker.markerType.EARL }, Bob.Markers.Select(m => m.mType));
        Assert.Equal("3", Bob.Stage);
        Assert.StartsWith("Take the mail truck on a grand tour", TextOf("promptText"));

        Handler.ClickPromptYes();
        Start.Until(() => Bob.Stage == "3G", "the grand tour");
        Marker truck = Bob.Markers.Single();
        Assert.Equal(Marker.travelType.GRANDTOUR, truck.travelPlan);
        List<Dice> dice = Start.Field<List<Dice>>(Handler, "dice");
        Assert.True(dice[1].gameObject.activeSelf);

        // On the grand tour the truck moves by both dice: the first is set to 4 and the second is
        // the server's. The node name and the server's node both equal their sum, so 4 + 3 would
        // land on Node7.
        Roll(4);
        Start.Until(() => Server(s => s.Markers[0] == "mailtruck" && s.Nodes[0] != 0), "the truck's landing report");
        int sum = (int)dice[0].FaceUp + (int)dice[1].FaceUp;
        Assert.Equal(4, (int)dice[0].FaceUp);
        Assert.Equal("Node" + sum, truck.JumpTarget.name);
        Assert.Equal(sum, game.Seats[0].Nodes[0]);
    }

    /// <summary>
    /// Each broadcast sets one of Bob's figures, shown in summary row 1. A later summary message
    /// replaces money, station money and points with its own values.
    /// </summary>
    [Fact]
    public void MoneyAndPointsMessagesChangeThePlayersFiguresAndTheSummary()
    {
        Join(1, 0);
        game.Broadcast("money", "colour", "navy", "gained", 300, "station_gained", 60, "event", "normal", "total", 300, "station", 60);
        game.Broadcast("points", "amount", 50, "reason", 9, "multiplier", 1);
        game.Broadcast("station_points", "gained", 20, "landed", 1, "total", 20);
        game.Broadcast("jackpot", "amount", 520);
        Start.Until(() => TextOf("jackpotMoneyText") == "$520", "the jackpot");
        Assert.Equal(new[] { 300, 60, 50, 20 }, new[] { Bob.Money, Bob.StationMoney, Bob.Points, Bob.StationPoints });
        Assert.Equal(new[] { "$300", "$60", "50" }, new[] { Handler.summaryMoney[1].text, Handler.summaryStationMoney[1].text, Handler.summaryPoints[1].text });
        // Index 0 is the Navy board's text, which is Bob's.
        Assert.Equal("Station Points: 20", Handler.stationPointsText[0].text);

        game.Broadcast("summary", "seat", 0, "stage", 2, "money", 80, "station", 0, "points", 75, "station_points", 0);
        Start.Until(() => Handler.summaryMoney[1].text == "$80", "the summary");
        Assert.Equal(new[] { "2", "$0", "75" }, new[] { Handler.summaryStages[1].text, Handler.summaryStationMoney[1].text, Handler.summaryPoints[1].text });
    }

    [Fact]
    public void LeavingTellsTheServerAndReturnsToTheLobby()
    {
        Join(2, 0);
        Assert.Equal(new[] { "Al", "Bob", "", "" }, G.players.Select(p => p.Name));
        Assert.Equal(1, G.myPlayerNum);

        // Leaving ends the game for the other player: Al gets a chat line, then a game over naming
        // him winner, and the server records both results.
        Handler.LeaveGame();
        Start.Until(() => Start.Scene == "Lobby2", "the lobby");
        Assert.False(G.inGame);
        Assert.Equal("Bob left the game", ChatServerController.Text(al.Expect("chat"), "msg"));
        Assert.Equal("Al", ChatServerController.Text(al.Expect("gameover"), "winnerName"));
        Assert.Equal(new[] { "Al True", "Bob False" }, online.Servers.Accounts.Results.Select(r => r.Name + " " + r.Won).OrderBy(r => r));
    }

    /// <summary>
    /// Dropping Bob's connection sends him to the lobby with a rejoin timer about a minute ahead.
    /// Rejoining rebuilds his money, summary, truck at Node0 and grand tour from the server.
    /// Stopping the game server afterwards marks the game finished and stops the timer.
    /// </summary>
    [Fact]
    public void ALostConnectionOffersTheRejoinWhileTheGameServerAnswers()
    {
        G.lastGameisSP = true; // as an earlier single-player game leaves it
        Join(1, 1);
        game.Broadcast("money", "colour", "navy", "gained", 300, "station_gained", 0, "event", "normal", "total", 300, "station", 0);
        GameServerController.Instance.BuyMailTruck();
        GameServerController.Instance.ChooseTourMode(true);
        Start.Until(() => Bob.Money == 300 && Bob.Stage == "3G", "the money and the grand tour");
        game.Drop("Bob");
        Start.Until(() => Start.Scene == "Lobby2", "the lobby");
        Assert.True(Start.Field<bool>(LobbyHandler2.Instance, "DCTimerActive"));
        Assert.InRange((G.dcTime - DateTime.Now).TotalSeconds, 50, 60);

        LobbyHandler2.Instance.ClickRejoin();
        Start.Until(() => Start.Scene == "Game Scene" && GameObject.Find("Loading Screen") == null, "the game again");
        Assert.True(G.isPlayer && !G.reconnecting);
        Assert.Equal(new[] { "Bob", "Bot 1", "", "" }, G.players.Select(p => p.Name));
        Assert.Equal(300, Bob.Money);
        Assert.Equal("$300", Handler.summaryMoney[1].text);
        Assert.Equal("Node0", Bob.Markers.Single().JumpTarget.name);
        Assert.Equal(Marker.travelType.GRANDTOUR, Bob.Markers.Single().travelPlan);
        Assert.True(GameServerController.Instance.PingServer(port));

        online.Servers.Games.Stop();
        Start.Until(() => Start.Scene == "Lobby2", "the lobby");
        Assert.False(GameServerController.Instance.PingServer(port));
        Assert.True(G.lastGameFinished);
        Assert.False(Start.Field<bool>(LobbyHandler2.Instance, "DCTimerActive"));
    }

    /// <summary>
    /// Bob is seat 1, so the summary sets his figures and his colour is cyan, Colours[1]. With Al
    /// gone Bob wins, ranks with nobody read unknown, and the third rank is hidden.
    /// </summary>
    [Fact]
    public void GameOverShowsTheServersFigures()
    {
        Join(2, 0);
        game.Broadcast("summary", "seat", 1, "stage", 2, "money", 700, "station", 100, "points", 120, "station_points", 0);
        al.Send("leave", "");
        Start.Until(() => Start.Scene == "Gameover Scene", "the game over");
        Assert.True(G.lastGameFinished);
        Assert.Equal(new object[] { "Bob", "cyan", 120, 700, 100, "Al", "unknown", "unknown" }, new object[] { G.gameover.winnerName, G.gameover.winnerColor,
            G.gameover.winnerPoints, G.gameover.winnerEndMoney, G.gameover.winnerEndStation, G.gameover.secName, G.gameover.thirdName, G.gameover.fourthName });
        GameoverHandler over = GameoverHandler.Instance;
        Assert.Equal("Bob", Start.Field<Text>(over, "winnerName").text);
        Assert.Equal("700", Start.Field<Text>(over, "winnerEndMoney").text);
        Assert.False(Start.Field<GameObject>(over, "thirdRank").activeSelf);
        GameResult bob = online.Servers.Accounts.Results.Single(r => r.Name == "Bob");
        Assert.Equal(new object[] { true, 120, 700, 2 }, new object[] { bob.Won, bob.Points, bob.Money, bob.Stage });
    }

    /// <summary>
    /// Board cameras are built yawed 45 degrees. After the view turns back one board the zoom-out
    /// camera is expected at 45 - 90 = -45, which euler angles, read from 0 to 360, give as 315.
    /// </summary>
    [Fact]
    public void AReverseTurnTurnsTheZoomOutCameraToo()
    {
        Join(1, 0);
        SwitchView view = Handler.GetComponent<SwitchView>();
        view.RotateView(3);
        Start.Until(() => !view.rotateTheView, "the reverse turn");
        view.ZoomOutGameCam();
        Assert.Equal(315f, G.CurCam.transform.rotation.eulerAngles.y, 0.1f);
    }

    /// <summary>
    /// With -1 for bots Bob only watches, so myPlayer stays null. Al's Sandra waits beside the
    /// start at z -2. When Al's whole roll of 1 goes to Darren, Sandra slides onto the start at z
    /// 0.
    /// </summary>
    [Fact]
    public void ASpectatorSeesATokenLeaveStartAndTheOtherSlideUp()
    {
        online.LogIn("Bob");
        Board.Register();
        port = online.Servers.Games.Open();
        al = new OtherGamePlayer(port, "Al", 1);
        al.Expect("joined");
        GameServerController.Instance.ConnectToServer(port, 1, -1);
        Start.Until(() => Start.Scene == "Game Scene" && GameObject.Find("Loading Screen") == null, "the game to watch");
        al.Send("buy_extra_player", "\"marker\":\"sandra\"");
        Start.Until(() => G.players[0].Markers.Count == 2, "Al's Sandra");
        Marker sandra = G.players[0].Markers[1];
        Assert.Equal(-2f, sandra.transform.position.z);

        al.Send("roll", "\"first\":1");
        Start.Until(() => TextOf("gameLogText").EndsWith("Al Rolled: 1"), "Al's roll");
        al.Send("split", "\"markers\":[\"darren\",\"sandra\"],\"amounts\":[1,0]");
        AudioSource steps = Start.Field<AudioSource>(SoundHandler.Instance, "footStepsSource");
        Start.Until(() => sandra.Jumping, "the slide");
        // The positions are read only after the slide has begun and then both it and the footsteps
        // sound have stopped.
        Start.Until(() => !sandra.Jumping && !steps.isPlaying, "the landing and the steps' end");
        Assert.Null(G.myPlayer);
        Assert.Equal("Node1", G.players[0].Markers[0].JumpTarget.name);
        Assert.Equal(0f, sandra.transform.position.z, 0.01f);
    }
}
