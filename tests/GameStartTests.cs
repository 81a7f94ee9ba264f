/*
 * Drives the client from the lobby into a game by each route: a hosted room with a bot, watching a
 * started room, single-player, play again, the random queue and challenges. Each test logs in as
 * Bob through Online and adds other players through Other, so Dispose closes them. It then reads
 * Al's game_start message for the game port, connects Al to that port as an OtherGamePlayer, and
 * waits until the client is in the Game Scene. Dispose leaves any running game, closes the other
 * players before the servers, resets the single-player flags and fails on any engine exception.
 * The nested Expired class builds its own instance with a one-second invite time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>From the lobby into a game: the chat server opens it and hands everyone its port.</summary>
public class GameStartTests : IDisposable
{
    /// <summary>
    /// Owns the servers and the client's settings for the test; it is disposed last, after every
    /// player added through Other.
    /// </summary>
    readonly Online online;
    /// <summary>
    /// Filled only through Other and closed in Dispose in the order the players were added.
    /// </summary>
    readonly List<IDisposable> others = new List<IDisposable>();

    static LobbyHandler2 Lobby { get { return LobbyHandler2.Instance; } }
    static Globals G { get { return Globals.Instance; } }

    /// <summary>
    /// The public constructor xUnit calls for each test uses a 30-second invite time.
    /// </summary>
    public GameStartTests() : this(30) { }

    /// <summary>
    /// Online loads the title scene before the board is registered, and singlePlayer is cleared so
    /// every test starts as multi-player.
    /// </summary>
    GameStartTests(int inviteSeconds)
    {
        online = new Online(inviteSeconds);
        Board.Register();
        G.singlePlayer = false;
    }

    /// <summary>
    /// Registers the player for disposal and returns the same object, so creation and registration
    /// fit in one expression.
    /// </summary>
    T Other<T>(T player) where T : IDisposable
    {
        others.Add(player);
        return player;
    }

    /// <summary>
    /// The port is read as text and parsed, so a non-numeric port throws.
    /// </summary>
    static int Port(Dictionary<string, object> gameStart)
    {
        return int.Parse(ChatServerController.Text(gameStart, "port"));
    }

    /// <summary>
    /// The wait needs both the scene name and the inGame flag; what names the wait in its failure
    /// message.
    /// </summary>
    static void UntilInGame(string what)
    {
        Start.Until(() => Start.Scene == "Game Scene" && G.inGame, what);
    }

    public void Dispose()
    {
        // Only a game that is still running is left, and this happens before the other players and
        // the servers are closed.
        if (G.inGame) GameServerController.Instance.LeaveGame();
        Start.Frames();
        others.ForEach(o => o.Dispose());
        online.Dispose();
        G.singlePlayer = G.lastGameisSP = false;
        // Fails the test if the engine loop recorded any exception, even when every assertion
        // passed.
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>Bob hosts a room with Al in it.</summary>
    OtherPlayer RoomWithAl()
    {
        OtherPlayer al = Other(new OtherPlayer(online, "Al"));
        online.LogIn("Bob");
        Lobby.ClickCreateGame();
        // Bob's first room on fresh servers gets ID 1, so Al can join it by that bare ID.
        Start.Until(() => Lobby.MyRoomID == "1", "my room");
        al.Send(new JoinRoom().CreatePacket("1"));
        // gameroomName2 is the second seat of the room panel; Bob, as host, holds the first.
        Start.Until(() => Lobby.roomHost == "Bob" && Start.Field<Text>(Lobby, "gameroomName2").text == "Al", "Al in my room");
        return al;
    }

    [Fact]
    public void TheHostsStartHandsEveryMemberToTheGameWithTheBotsAndTheRoomChatsOnInIt()
    {
        OtherPlayer al = RoomWithAl();
        OtherPlayer cy = Other(new OtherPlayer(online, "Cy"));
        // With one bot and Al, game_start reports 2 players, and the client's seats are Al, Bob,
        // Bot 1 and an empty fourth.
        Lobby.EditBotsForMultiPlayer(1);
        Lobby.ClickStart();

        Dictionary<string, object> start = al.Expect("game_start");
        Assert.Equal("2", ChatServerController.Text(start, "players"));
        // Cy is outside the room, so he only hears that room 1 started and gets no game_start.
        Assert.Equal("1", ChatServerController.Text(cy.Expect("room_started"), "id"));
        Other(new OtherGamePlayer(Port(start), "Al", 2));
        UntilInGame("the game");
        Assert.Equal(Port(start), G.lastGamePort);
        Assert.Equal(new[] { "Al", "Bob", "Bot 1", "" }, G.players.Select(p => p.Name));
        // gamesList must hold exactly this room, now marked as started.
        Start.Until(() => Globals.gamesList.Single().Started, "the room started");
        // curRoom keeps the room's chat name in game, which lets the chat below reach Al.
        Assert.Equal("game_1", G.curRoom);

        GameHandler.Instance.ClickSendChatBtn("good luck");
        Assert.Equal("good luck", ChatServerController.Text(al.Expect("chat"), "msg"));
        // The client's own line shows the sender's name in white before the message.
        Start.Until(() => Start.Field<Text>(GameHandler.Instance, "chatText").text == "<color=white>Bob</color>: good luck", "the chat line");
    }

    [Fact]
    public void AStartedGameIsWatched()
    {
        OtherPlayer al = Other(new OtherPlayer(online, "Al"));
        online.LogIn("Bob");
        // Al creates and starts a room by himself, so it is already started when Bob's list shows
        // it.
        al.Send(new CreateRoom().CreatePacket("Al"));
        al.Send(new InitGame().CreatePacket());
        Other(new OtherGamePlayer(Port(al.Expect("game_start")), "Al", 1));
        // rows is the lobby's row list object itself, so the wait below sees rows as they are
        // added.
        List<GameRoom> rows = Start.Field<List<GameRoom>>(Start.Field<CreateGameRoomList>(Lobby, "gamesListScript"), "roomList");
        Start.Until(() => rows.Count == 1 && Globals.gamesList[0].Started, "the started room");
        // A started room offers Watch and hides Join.
        Assert.True(Start.Field<GameObject>(rows[0], "watchBtn").activeSelf);
        Assert.False(Start.Field<GameObject>(rows[0], "joinBtn").activeSelf);

        rows[0].ClickWatch();
        Assert.True(Start.Field<GameObject>(Lobby, "waitingWindow").activeSelf);
        UntilInGame("the game to watch");
        // Bob watches without a seat: only Al is named and the other three seats are empty.
        Assert.False(G.isPlayer);
        Assert.Equal(new[] { "Al", "", "", "" }, G.players.Select(p => p.Name));
    }

    [Fact]
    public void ASinglePlayerGameHasTheChosenBots()
    {
        online.LogIn("Bob");
        Lobby.ClickCreateSinglePlayerRoom();
        // Three bots take the seats after Bob, in order.
        Lobby.EditBotsForSinglePlayer(3);
        Lobby.ClickStartSinglePlayerGame();
        UntilInGame("the single-player game");
        Assert.Equal(new[] { "Bob", "Bot 1", "Bot 2", "Bot 3" }, G.players.Select(p => p.Name));
        Assert.True(G.lastGameisSP);
    }

    [Fact]
    public void PlayAgainGivesTheSamePlayersANewGame()
    {
        OtherPlayer al = RoomWithAl();
        Lobby.ClickStart();
        OtherGamePlayer alInGame = Other(new OtherGamePlayer(Port(al.Expect("game_start")), "Al", 2));
        UntilInGame("the game");
        // Al leaving the game ends it, which sends Bob to the game-over scene.
        alInGame.Send("leave", "");
        Start.Until(() => Start.Scene == "Gameover Scene", "the game over");
        int firstPort = G.lastGamePort;

        // Both ask for a rematch, Bob on the game-over screen and Al by packet, and the new game
        // must get a different port.
        GameoverHandler.Instance.PressPlayAgain();
        Start.Frames(800);
        al.Send(new Rematch().CreatePacket());
        Dictionary<string, object> again = al.Expect("game_start");
        Assert.NotEqual(firstPort, Port(again));
        Other(new OtherGamePlayer(Port(again), "Al", 2));
        UntilInGame("the rematch");
        Assert.Equal(Port(again), G.lastGamePort);
        // Seat order can change in a rematch, so the names are sorted: the two empty names come
        // first, then Al and Bob.
        Assert.Equal(new[] { "", "", "Al", "Bob" }, G.players.Select(p => p.Name).OrderBy(n => n));
    }

    [Fact]
    public void TheRandomQueueMatchesTwoPlayersAndCanBeLeft()
    {
        OtherPlayer al = Other(new OtherPlayer(online, "Al"));
        online.LogIn("Bob");
        // Joining and leaving at once must give the leave message, which is dismissed before the
        // matched run.
        LobbyHandler.Instance.ClickJoinRandomQueue();
        LobbyHandler.Instance.ClickExitRandomQueue();
        Text msg = Start.Field<Text>(ConnectMessageHandler.Instance, "msg");
        Start.Until(() => msg.text == "You left the random queue", "the queue left");
        ConnectMessageHandler.Instance.ClickOK();
        // Al queues first, so Bob joining makes the pair that starts a game.
        al.Send(new EnterRandomQueue().CreatePacket());

        LobbyHandler.Instance.ClickJoinRandomQueue();
        Dictionary<string, object> start = al.Expect("game_start");
        Other(new OtherGamePlayer(Port(start), "Al", 2));
        UntilInGame("the queued game");
        Assert.Equal(Port(start), G.lastGamePort);
    }

    [Fact]
    public void AChallengeIsSentAcceptedAndStartsAGame()
    {
        OtherPlayer al = Other(new OtherPlayer(online, "Al"));
        online.LogIn("Bob");
        LobbyHandler.Instance.ClickChallenge();
        Start.Frames();
        ChallengeSceneHandler challenge = ChallengeSceneHandler.Instance;
        // The slot takes the name as the player list shows it, wrapped in a white color tag.
        challenge.FillChallengeSlot("<color=#ffffffff>Al</color>");
        challenge.ClickChallenge();
        Dictionary<string, object> challenged = al.Expect("challenge");
        Assert.Equal("Bob", ChatServerController.Text(challenged, "username"));

        // Al accepts with the queueid from Bob's challenge, which starts the game for both.
        al.Send(new AcceptChallenge().CreatePacket(ChatServerController.Text(challenged, "queueid")));
        Other(new OtherGamePlayer(Port(al.Expect("game_start")), "Al", 2));
        UntilInGame("the challenge's game");
    }

    [Fact]
    public void TheChallengedPlayerWaitsAfterAcceptingUntilTheGame()
    {
        OtherPlayer al = Other(new OtherPlayer(online, "Al"));
        online.LogIn("Bob");
        // The first challenge is shown by the lobby's prompt; the second is sent after Bob opens
        // the challenge scene, so that scene's prompt shows it.
        al.Send(new ChallengePlayers().CreatePacket(new[] { "Bob" }));
        Text prompt = Start.Field<Text>(LobbyHandler.Instance, "challengePromptText");
        Start.Until(() => prompt.text == "Al challenged you to play a match. Do you accept?", "the lobby's prompt");

        LobbyHandler.Instance.ClickChallenge();
        Start.Frames();
        al.Send(new ChallengePlayers().CreatePacket(new[] { "Bob" }));
        ChallengeSceneHandler challenge = ChallengeSceneHandler.Instance;
        Start.Until(() => Start.Field<GameObject>(challenge, "challengePromptWindow").activeSelf
            && Start.Field<Text>(challenge, "challengePromptText").text.StartsWith("Al challenged"), "the prompt");
        challenge.ClickAcceptChallenge();
        // Until Al's game starts, Bob sees the waiting text and timer but not the timeout text or
        // the OK button.
        Assert.True(Start.Field<Text>(challenge, "waitingText").gameObject.activeSelf);
        Assert.True(Start.Field<Text>(challenge, "timerText").gameObject.activeSelf);
        Assert.False(Start.Field<Text>(challenge, "TimedOutText").gameObject.activeSelf);
        Assert.False(Start.Field<GameObject>(challenge, "waitingOKBtn").activeSelf);

        Other(new OtherGamePlayer(Port(al.Expect("game_start")), "Al", 2));
        UntilInGame("the accepted game");
    }

    /// <summary>
    /// A separate class, so that its test gets its own instance with a one-second invite time;
    /// Dispose forwards to it.
    /// </summary>
    public class Expired : IDisposable
    {
        readonly GameStartTests run = new GameStartTests(1);

        public void Dispose() { run.Dispose(); }

        [Fact]
        public void AnUnansweredChallengeTimesOut()
        {
            run.Other(new OtherPlayer(run.online, "Al"));
            run.online.LogIn("Bob");
            LobbyHandler.Instance.ClickChallenge();
            Start.Frames();
            ChallengeSceneHandler challenge = ChallengeSceneHandler.Instance;
            challenge.FillChallengeSlot("<color=#ffffffff>Al</color>");
            challenge.ClickChallenge();
            // Al never answers, so with the one-second limit the timeout text appears, the OK
            // button shows and the waiting text hides.
            Start.Until(() => Start.Field<Text>(challenge, "TimedOutText").gameObject.activeSelf, "the timeout");
            Assert.True(Start.Field<GameObject>(challenge, "waitingOKBtn").activeSelf);
            Assert.False(Start.Field<Text>(challenge, "waitingText").gameObject.activeSelf);
            challenge.ClickBack();
            Start.Frames();
            Assert.Equal("Lobby2", Start.Scene);
        }
    }
}
