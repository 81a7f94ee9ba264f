/*
 * Exercises game rooms in the lobby against the servers: creating, joining, a full room, invites
 * that are accepted, declined or expire, leaving, and a host closing the room. Rows, Invites and
 * Slot read private UI state through Start.Field, and Alert returns the alert text only while its
 * window shows. The last three tests load scenes without logging in and step the engine one second
 * per frame to check the client's own timers for the random queue, a challenge and watching.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoomTests
{
    static LobbyHandler2 Lobby { get { return LobbyHandler2.Instance; } }

    static List<GameRoom> Rows
    {
        // Returns the current row list of the lobby's room-list script each time it is read.
        get { return Start.Field<List<GameRoom>>(Start.Field<CreateGameRoomList>(Lobby, "gamesListScript"), "roomList"); }
    }

    static List<Invite> Invites
    {
        get { return Start.Field<List<Invite>>(Start.Field<CreateInviteList>(Lobby, "inviteListScript"), "inviteRows"); }
    }

    static string Slot(int slot)
    {
        // Reads the field gameroomName plus the slot number; for example, slot 2 reads
        // gameroomName2.
        return Start.Field<Text>(Lobby, "gameroomName" + slot).text;
    }

    static string Alert()
    {
        Text alert = Start.Field<Text>(Lobby, "alertText");
        // Gives null both when the window two parents up is hidden and when the text is empty, so
        // leftover text behind a hidden window doesn't count.
        return alert.transform.parent.parent.gameObject.activeSelf && alert.text != string.Empty ? alert.text : null;
    }

    [Fact]
    public void CreatedRoomIsListedForEveryoneWithTheHostControls()
    {
        using (Online online = new Online())
        using (OtherPlayer al = new OtherPlayer(online, "Al"))
        {
            online.LogIn("Bob");
            Lobby.ClickCreateGame();

            Dictionary<string, object> created = al.Expect("room_new");
            Assert.Equal("Bob", ChatServerController.Text(created, "host"));
            Start.Until(() => Lobby.MyRoomID != string.Empty, "my room");
            // ParseRoomID turns the message's room into "1", while curRoom and the row's RoomID
            // keep "game_1".
            Assert.Equal("1", Globals.Instance.ParseRoomID(ChatServerController.Text(created, "room")));
            Assert.Equal("game_1", Globals.Instance.curRoom);
            Assert.Equal("Bob", Slot(1));
            Assert.Equal("game_1", Rows.Single().RoomID);
            Assert.Equal("Bob", Rows.Single().Name1);
            Assert.True(Start.Field<Slider>(Lobby, "MPBotsSlider").transform.parent.gameObject.activeSelf);
            // The host's room allows up to three bots.
            Assert.Equal(3f, Start.Field<Slider>(Lobby, "MPBotsSlider").maxValue);
            Assert.True(Start.Field<Button>(Lobby, "playBtn").gameObject.activeSelf);
            // Player rows hold color-tagged names, so Al is found by ">Al<" rather than by
            // equality.
            ListedPlayerName alRow = Lobby.AllPlayersListScript.PlayerList.First(r => r.Name.Contains(">Al<"));
            Assert.True(Start.Field<GameObject>(alRow, "inviteBtn").activeSelf);
        }
    }

    [Fact]
    public void JoiningAListedRoomNamesTheSlotForEveryoneAndAFullRoomIsRefused()
    {
        using (Online online = new Online())
        using (OtherPlayer al = new OtherPlayer(online, "Al"))
        using (OtherPlayer cy = new OtherPlayer(online, "Cy"))
        {
            online.LogIn("Bob");
            al.Send(new CreateRoom().CreatePacket("Al"));
            Start.Until(() => Rows.Count == 1, "Al's room");
            Rows[0].ClickJoin();
            Start.Until(() => Slot(2) == "Bob", "my slot");
            Assert.Equal("Al", Slot(1));
            Dictionary<string, object> joined = cy.Expect("room_player");
            while (ChatServerController.Text(joined, "username") != "Bob") joined = cy.Expect("room_player");
            Assert.Equal("2", ChatServerController.Text(joined, "slot"));

            using (OtherPlayer dee = new OtherPlayer(online, "Dee"))
            using (OtherPlayer ed = new OtherPlayer(online, "Ed"))
            {
                // Cy and Dee take seats 3 and 4 behind Al and Bob, so Ed, the fifth, gets the
                // full-room error.
                cy.Send(new JoinRoom().CreatePacket("game_1"));
                cy.Expect("room_joined");
                dee.Send(new JoinRoom().CreatePacket("game_1"));
                dee.Expect("room_joined");
                ed.Send(new JoinRoom().CreatePacket("game_1"));
                Assert.Equal("That game room is full", ChatServerController.Text(ed.Expect("error"), "msg"));
                Start.Until(() => Rows[0].Name4 == "Dee" && Slot(4) == "Dee", "Dee's slot");
            }
        }
    }

    [Fact]
    public void InvitesAreAcceptedDeclinedAndExpire()
    {
        // Invites expire after one second here; the second-invite wait relies on this.
        using (Online online = new Online(1))
        using (OtherPlayer al = new OtherPlayer(online, "Al"))
        using (OtherPlayer cy = new OtherPlayer(online, "Cy"))
        {
            online.LogIn("Bob");
            Lobby.ClickCreateGame();
            Start.Until(() => Lobby.MyRoomID != string.Empty, "my room");
            Lobby.AllPlayersListScript.PlayerList.First(r => r.Name.Contains(">Al<")).ClickInviteBtn();
            Dictionary<string, object> invite = al.Expect("invite");
            Assert.Equal("Bob", ChatServerController.Text(invite, "username"));
            // Al accepts into seat 2; then both leave, and the room drops out of the list.
            al.Send(new InviteAccept().CreatePacket("game_1", true));
            Start.Until(() => Slot(2) == "Al", "Al in my room");
            Lobby.ClickExitRoom();
            al.Send(new ExitMatch().CreatePacket("game_1"));
            Start.Until(() => Rows.Count == 0, "the room closed");

            al.Send(new CreateRoom().CreatePacket("Al"));
            al.Send(new InviteUser().CreatePacket("Bob"));
            Start.Until(() => Invites.Count == 1, "Al's invite");
            Assert.Equal("Al", Globals.inviteList.Single().Sender);
            Invites[0].ClickDecline();
            // Declining removes the row at once and sets the counter to 0.
            Assert.Equal("0 Room Invites", Start.Field<Text>(Lobby, "showInvitesText").text);
            Assert.Empty(Invites);
            // Accepting game_2 with a blank invite after declining it is refused as expired.
            Lobby.AcceptedInvite("game_2", new Invite());
            Start.Until(() => Alert() == "That invite has expired", "the refusal");

            al.Send(new InviteUser().CreatePacket("Bob"));
            Start.Until(() => Invites.Count == 1, "Al's second invite");
            // With the one-second limit, the invite leaves both the global list and the lobby rows
            // without being answered.
            Start.Until(() => Globals.inviteList.Count == 0 && Invites.Count == 0, "the invite expired");

            cy.Send(new CreateRoom().CreatePacket("Cy"));
            cy.Send(new InviteUser().CreatePacket("Bob"));
            al.Send(new InviteUser().CreatePacket("Bob"));
            Start.Until(() => Invites.Count == 2, "Al's third invite and Cy's");
            // Accepting Al's invite leaves Cy's, so the counter reads 1, and Bob takes seat 2 in
            // Al's room 2.
            Invites.Single(i => i.Sender == "Al").ClickAccept();
            Assert.Equal("1 Room Invites", Start.Field<Text>(Lobby, "showInvitesText").text);
            Start.Until(() => Lobby.MyRoomID == "2" && Slot(2) == "Bob", "Bob in Al's room");
        }
    }

    [Fact]
    public void LeavingFreesTheSlotAndAHostLeavingClosesTheRoom()
    {
        using (Online online = new Online())
        using (OtherPlayer al = new OtherPlayer(online, "Al"))
        using (OtherPlayer cy = new OtherPlayer(online, "Cy"))
        {
            online.LogIn("Bob");
            Lobby.ClickCreateGame();
            Start.Until(() => Lobby.MyRoomID != string.Empty, "my room");
            al.Send(new JoinRoom().CreatePacket("1"));
            Start.Until(() => Slot(2) == "Al", "Al's slot");
            al.Send(new ExitMatch().CreatePacket("game_1"));
            // ExitMatch empties the seat both in Bob's room panel and in the listed row.
            Start.Until(() => Slot(2) == string.Empty && Rows[0].Name2 == string.Empty, "Al's slot freed");

            Lobby.ClickExitRoom();
            // The host leaving removes the room from both lists and clears curRoom.
            Start.Until(() => Rows.Count == 0 && Globals.gamesList.Count == 0, "the room closed");
            Assert.Equal(string.Empty, Globals.Instance.curRoom);

            cy.Send(new CreateRoom().CreatePacket("Cy"));
            Start.Until(() => Rows.Count == 1, "Cy's room");
            Rows[0].ClickJoin();
            Start.Until(() => Slot(2) == "Bob", "Bob in Cy's room");
            cy.Send(new ExitMatch().CreatePacket("game_2"));
            // When Cy, the host, leaves, Bob is taken out of the room and back to the games list.
            Start.Until(() => Rows.Count == 0 && Lobby.MyRoomID == string.Empty, "Cy's room closed for Bob");
            Assert.True(Start.Field<GameObject>(Lobby, "gamesListWindow").activeSelf);
        }
    }

    [Fact]
    public void AfterLeavingASinglePlayerGameAJoinedRoomSeatsThePlayer()
    {
        using (Online online = new Online())
        using (OtherPlayer al = new OtherPlayer(online, "Al"))
        {
            // The board is registered before the single-player game loads the Game Scene.
            Board.Register();
            online.LogIn("Bob");
            Lobby.ClickStartSinglePlayerGame();
            Start.Until(() => Start.Scene == "Game Scene" && Globals.Instance.inGame, "the single-player game");
            GameHandler.Instance.LeaveGame();
            Start.Until(() => Start.Scene == "Lobby2", "the lobby");
            al.Send(new CreateRoom().CreatePacket("Al"));
            Start.Until(() => Rows.Exists(r => r.Name1 == "Al"), "Al's room");
            Rows.Find(r => r.Name1 == "Al").ClickJoin();
            // Nothing left over from the single-player game may stop Bob from taking seat 2 in
            // Al's room.
            Start.Until(() => Slot(2) == "Bob", "Bob in Al's room");
            Assert.Equal("Al", Slot(1));
        }
    }

    [Fact]
    public void LeavingTheRandomQueueClosesTheWaitingWindowAndStopsItsTimer()
    {
        Start.TitleScene();
        Start.Load("Lobby2");
        LobbyHandler.Instance.ClickJoinRandomQueue();
        LobbyHandler.Instance.ClickExitRandomQueue();
        Assert.False(Start.Field<GameObject>(LobbyHandler.Instance, "waitingWindow").activeSelf);
        // 41 one-second frames run past the queue's timer; an empty alert shows that leaving the
        // queue stopped it.
        for (int i = 0; i < 41; i++) EngineLoop.Frame(1f);
        Assert.Equal(string.Empty, Start.Field<Text>(LobbyHandler.Instance, "alertText").text);
    }

    [Fact]
    public void AChallengeWithNoAnswerTimesOutBackToTheChallengePanel()
    {
        Start.TitleScene();
        Start.Load("Challenge Scene");
        ChallengeSceneHandler challenge = ChallengeSceneHandler.Instance;
        challenge.FillChallengeSlot("<color=#ffffffff>Al</color>");
        challenge.ClickChallenge();
        // With no server answering, 40 seconds let the challenge time out, and the panel and back
        // button come back.
        for (int i = 0; i < 40; i++) EngineLoop.Frame(1f);
        Assert.Equal("Error. Challenge request timed out. Please try again later", Start.Field<Text>(challenge, "alertText").text);
        Assert.True(Start.Field<GameObject>(challenge, "parentGO").activeSelf);
        Assert.True(Start.Field<GameObject>(challenge, "backBtn").activeSelf);
    }

    [Fact]
    public void WatchingWithNoAnswerFailsAfterTwentySecondsEachTime()
    {
        Start.TitleScene();
        Start.Load("Lobby2");
        ChatServerController.Instance.WatchGame("game_9");
        // Nineteen seconds give no alert; the twentieth frame brings the spectate failure.
        for (int i = 0; i < 19; i++) EngineLoop.Frame(1f);
        Assert.Null(Alert());
        EngineLoop.Frame(1f);
        Assert.Equal("Failed to spectate match. Please try another game.", Alert());

        Lobby.ClickAlertOk();
        // A second watch starts a new count, so one frame later there is no alert and the waiting
        // window shows.
        ChatServerController.Instance.WatchGame("game_9");
        EngineLoop.Frame(1f);
        Assert.Null(Alert());
        Assert.True(Start.Field<GameObject>(Lobby, "waitingWindow").activeSelf);
    }
}
