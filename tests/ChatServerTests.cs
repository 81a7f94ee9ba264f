using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChatServerTests
{
    static LobbyHandler2 Lobby { get { return LobbyHandler2.Instance; } }

    /// <summary>
    /// Gives the alert text only while the box is shown. When the text or its grandparent window is
    /// hidden it gives null, so a closed alert never matches a string.
    /// </summary>
    static string Alert(object handler)
    {
        Text alert = Start.Field<Text>(handler, "alertText");
        return alert.gameObject.activeInHierarchy && alert.transform.parent.parent.gameObject.activeSelf ? alert.text : null;
    }

    /// <summary>
    /// Each row holds the six inputs in the order of fields, then the expected alert, and each row
    /// breaks one rule. The rules are checked in the order email, name (Bo has 2 of the 3 letters
    /// needed), password (pw has 2 of 4) and date (2-30-1990 is no real date).
    /// </summary>
    [Fact]
    public void RegisterChecksEachFieldThenMakesTheAccountOnce()
    {
        using (Online online = new Online())
        {
            Start.Load("Login Scene");
            LoginSceneHandler login = LoginSceneHandler.Instance;
            login.PressNewUser();
            string[][] forms =
            {
                new[] { "bob", "Bob", "secret", "", "", "", "Please enter a valid email that is at least 8 characters long." },
                new[] { "bob@mail.example", "Bo", "secret", "", "", "", "Please enter a username that is atleast 3 characters long" },
                new[] { "bob@mail.example", "Bob", "pw", "", "", "", "Please enter a password that is atleast 4 characters long" },
                new[] { "bob@mail.example", "Bob", "secret", "2", "30", "1990", "Please enter a valid birth date or leave the mm-dd-yyyy fields blank to opt out" },
            };
            string[] fields = { "emailInput", "nameInput", "passInput", "monthInput", "dayInput", "yearInput" };
            foreach (string[] form in forms)
            {
                for (int i = 0; i < fields.Length; i++) Start.Field<InputField>(login, fields[i]).text = form[i];
                login.PressRegister();
                // These checks are made before any request, so the alert is already there and no
                // account is made.
                Assert.Equal(form[6], Alert(login));
            }
            Assert.Empty(online.Servers.Accounts.All());

            // The last row's inputs stay in the boxes and only the month changes, giving
            // 3-30-1990, which the account stores as that string.
            Start.Field<InputField>(login, "monthInput").text = "3";
            login.PressRegister();
            Start.Until(() => Alert(login) == "Your account has been created. You can log in now.", "the account");
            Assert.Equal("bob@mail.example", online.Servers.Accounts.Find("Bob").Email);
            Assert.Equal("3-30-1990", online.Servers.Accounts.Find("Bob").Birthday);

            login.ClickAlertOk();
            EngineLoop.PressKey(KeyCode.Return); // Return registers in the register layout
            // The boxes still hold Bob's details, so this second register reaches the server and
            // is refused.
            Start.Until(() => Alert(login) == "The name Bob is already taken", "the refusal");
        }
    }

    /// <summary>
    /// Bob's account lists Cy as a friend and Al as ignored; Al is connected and Cy is not. After
    /// login the friend and ignore lists come from the account whether or not the player is online.
    /// The online list holds Al, though ignored, and Bob himself, sorted before comparing because
    /// arrival order is not fixed. The all-players list therefore has two rows.
    /// </summary>
    [Fact]
    public void LoginOpensTheLobbyWithThePlayersLists()
    {
        using (Online online = new Online())
        using (OtherPlayer al = new OtherPlayer(online, "Al"))
        {
            online.Account("Bob");
            online.Account("Cy");
            online.Servers.Accounts.Find("Bob").Friends.Add("Cy");
            online.Servers.Accounts.Find("Bob").Ignores.Add("Al");

            online.LogIn("Bob");

            Assert.Equal("Bob", Globals.Instance.myName);
            Assert.True(Globals.Instance.loggedIn);
            Assert.Equal(new[] { "Cy" }, Globals.friendsList.Select(p => p.Name));
            Assert.Equal(new[] { "Al" }, Globals.ignoreList.Select(p => p.Name));
            Assert.Equal(new[] { "Al", "Bob" }, Globals.onlineList.Select(p => p.Name).OrderBy(n => n));
            Assert.Equal(2, Lobby.AllPlayersListScript.PlayerList.Count);
            Assert.Single(Lobby.FriendsListScript.PlayerList);
        }
    }

    [Fact]
    public void RefusedLoginShowsTheReasonAndStays()
    {
        using (Online online = new Online())
        {
            online.Account("Bob");
            Start.Load("Login Scene");
            LoginSceneHandler login = LoginSceneHandler.Instance;
            Start.Field<InputField>(login, "nameInput").text = "Bob";
            Start.Field<InputField>(login, "passInput").text = "wrong";
            // Return submits the login form here, as PressLogin does below.
            EngineLoop.PressKey(KeyCode.Return);
            Start.Until(() => Alert(login) == "Wrong password for Bob", "the wrong password");

            Start.Field<InputField>(login, "nameInput").text = "Nobody";
            login.PressLogin();
            Start.Until(() => Alert(login) == "There is no player named Nobody", "the unknown name");
            // Neither refusal changes the scene or sets the logged-in flag.
            Assert.Equal("Login Scene", Start.Scene);
            Assert.False(Globals.Instance.loggedIn);
        }
    }

    /// <summary>
    /// The empty message is never sent: the first chat Al receives is the second one, with its
    /// quotes, comma, colon and brackets intact after the JSON round trip.
    /// </summary>
    [Fact]
    public void LobbyChatReachesEveryPlayerWithTheSendersName()
    {
        using (Online online = new Online())
        using (OtherPlayer al = new OtherPlayer(online, "Al"))
        {
            online.LogIn("Bob");
            Lobby.ClickSendChatBtn(string.Empty);
            Lobby.ClickSendChatBtn("say \"hi\", all: [ok]");

            Dictionary<string, object> line = al.Expect("chat");
            Assert.Equal("Bob", ChatServerController.Text(line, "username"));
            Assert.Equal("say \"hi\", all: [ok]", ChatServerController.Text(line, "msg"));

            al.Send(new Chat().CreatePacket("hello Bob", string.Empty));
            Text chat = Start.Field<Text>(Lobby, "chatText");
            Start.Until(() => chat.text.EndsWith("<color=white>Al</color>: hello Bob"), "Al's line");
            // Two lines: Bob's own message as shown to him, then Al's.
            Assert.Equal(2, chat.text.Split('\n').Length);

            // a cleared log holds the lines that come after it, however many came before
            for (int i = 0; i < 50; i++) al.Send(new Chat().CreatePacket("line " + i, string.Empty));
            Start.Until(() => chat.text.EndsWith("line 49"), "fifty lines");
            // Both lobby handlers are cleared, and afterwards both are expected to hold the same
            // text.
            Lobby.ClearChatLog();
            LobbyHandler.Instance.ClearChatLog();
            al.Send(new Chat().CreatePacket("one", string.Empty));
            al.Send(new Chat().CreatePacket("two", string.Empty));
            al.Send(new Chat().CreatePacket("three", string.Empty));
            Start.Until(() => chat.text.EndsWith("three"), "the lines after clearing");
            Assert.Equal(3, chat.text.Split('\n').Length);
            Assert.Equal(chat.text, Start.Field<Text>(LobbyHandler.Instance, "chatText").text);
        }
    }

    /// <summary>
    /// An empty object gives an empty dictionary. An array value comes back as an object[] whose
    /// items keep their JSON quotes, so the name Al reads with its quote marks.
    /// </summary>
    [Fact]
    public void AnObjectWithNoFlatPairReadsAsItsListsAlone()
    {
        Assert.Empty(JsonHandler.Instance.GetJsonData("{}"));
        Dictionary<string, object> data = JsonHandler.Instance.GetJsonData("{\"players\":[\"Al\",\"Bob\"]}");
        Assert.Equal(new object[] { "\"Al\"", "\"Bob\"" }, (object[])data.Single().Value);
    }

    /// <summary>
    /// Al connects only after Bob is in the lobby, so both Al's arrival and his leaving, by
    /// disposing his connection, reach Bob as changes to a list that starts with one row.
    /// </summary>
    [Fact]
    public void PlayersLoggingInAndOutJoinAndLeaveTheList()
    {
        using (Online online = new Online())
        {
            online.LogIn("Bob");
            OtherPlayer al = new OtherPlayer(online, "Al");
            Start.Until(() => Lobby.AllPlayersListScript.PlayerList.Count == 2, "Al in the list");
            Assert.True(Globals.Instance.OnlineListContains("Al"));

            al.Dispose();
            Start.Until(() => Lobby.AllPlayersListScript.PlayerList.Count == 1, "Al gone");
            Assert.False(Globals.Instance.OnlineListContains("Al"));
        }
    }

    /// <summary>
    /// Covers adding a friend by the name box, which sends Al a request and stores the friend on
    /// Bob's account. It then covers a repeat add refused by the client, unfriending and ignoring
    /// from Al's row, unignoring by name, and an unknown name refused by the server.
    /// </summary>
    [Fact]
    public void FriendsAndIgnoresByNameAndFromARow()
    {
        using (Online online = new Online())
        using (OtherPlayer al = new OtherPlayer(online, "Al"))
        {
            online.LogIn("Bob");
            Start.Field<InputField>(Lobby, "newFriend").text = "Al";
            Lobby.ClickAddFriend();
            Start.Until(() => Globals.Instance.FriendListContains("Al"), "Al a friend");
            Assert.True(Start.Field<GameObject>(FriendRequestHandler.Instance, "sentWindow").activeSelf);
            Assert.Equal("Bob", ChatServerController.Text(al.Expect("friend_request"), "username"));
            Assert.Contains("Al", online.Servers.Accounts.Find("Bob").Friends);

            // The box still says Al and Al is already a friend, so the alert appears without any
            // wait.
            Lobby.ClickAddFriend();
            Assert.Equal("Al is already in your friends list!", Alert(Lobby));

            // Row names are rich text, so Al's row is the one with >Al< between tags.
            ListedPlayerName row = Lobby.AllPlayersListScript.PlayerList.First(r => r.Name.Contains(">Al<"));
            row.ClickUnfriend();
            Start.Until(() => !Globals.Instance.FriendListContains("Al"), "Al no friend");
            Assert.Empty(Lobby.FriendsListScript.PlayerList);

            row.ClickIgnore();
            Start.Until(() => Globals.Instance.IgnoreListContains("Al"), "Al ignored");
            Start.Field<InputField>(Lobby, "stopIgnoringPlayer").text = "Al";
            Lobby.ClickUnignore();
            Start.Until(() => !Globals.Instance.IgnoreListContains("Al"), "Al unignored");
            Assert.Empty(online.Servers.Accounts.Find("Bob").Ignores);

            Start.Field<InputField>(Lobby, "newFriend").text = "Nobody";
            Lobby.ClickAddFriend();
            Start.Until(() => Alert(Lobby) == "There is no player named Nobody", "the unknown name");
        }
    }

    [Fact]
    public void AcceptingAFriendRequestMakesTheSenderAFriend()
    {
        using (Online online = new Online())
        using (OtherPlayer al = new OtherPlayer(online, "Al"))
        {
            online.LogIn("Bob");
            // Al's packet names Bob as the friend to add. Bob's request window shows the sender,
            // and accepting closes it before the server answers.
            al.Send(new AddFriend().CreatePacket("Bob"));
            Text sender = Start.Field<Text>(FriendRequestHandler.Instance, "senderTxt");
            Start.Until(() => sender.text == "Al", "the request window");
            FriendRequestHandler.Instance.ClickAcceptFriend();
            Assert.False(Start.Field<GameObject>(FriendRequestHandler.Instance, "receivedWindow").activeSelf);
            Start.Until(() => Globals.Instance.FriendListContains("Al"), "Al a friend");
            Assert.Contains(">Al<", Lobby.FriendsListScript.PlayerList.Single().Name);
        }
    }

    [Fact]
    public void APlayerInAGameShowsInTheInGameListUntilBackInTheLobby()
    {
        using (Online online = new Online())
        using (OtherPlayer al = new OtherPlayer(online, "Al"))
        {
            online.LogIn("Bob");
            // Al opens a room and starts a single-player game. This moves him from Bob's online
            // list to the in-game list, shown as Al(ingame) in his row, and BackInLobby moves him
            // back.
            al.Send(new CreateRoom().CreatePacket("Al"));
            al.Send(new StartSinglePlayer().CreatePacket());
            Start.Until(() => Globals.Instance.InGameListContains("Al"), "Al in a game");
            Assert.False(Globals.Instance.OnlineListContains("Al"));
            Assert.Contains(Lobby.AllPlayersListScript.PlayerList, r => r.Name.Contains("Al(ingame)"));

            al.Send(new BackInLobby().CreatePacket());
            Start.Until(() => Globals.Instance.OnlineListContains("Al"), "Al back");
            Assert.False(Globals.Instance.InGameListContains("Al"));
            Assert.Contains(Lobby.AllPlayersListScript.PlayerList, r => r.Name.Contains(">Al<"));
        }
    }

    [Fact]
    public void ChatReachesTheTutorial()
    {
        using (Online online = new Online())
        using (OtherPlayer al = new OtherPlayer(online, "Al"))
        {
            online.LogIn("Bob");
            // Board.Register comes before the load, since EngineLoop builds the tutorial scene's
            // objects from it.
            Board.Register();
            Start.Load("Tutorial Scene");
            al.Send(new Chat().CreatePacket("welcome", string.Empty));
            Text chat = Start.Field<Text>(TutorialHandler.Instance, "chatText");
            Start.Until(() => chat.text.EndsWith("Al</color>: welcome"), "Al's line");
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    /// <summary>
    /// Al ignores Bob. Bob's line is sent before Al's marker line, and Al's first chat is his own
    /// marker, so Bob's line never reached Al.
    /// </summary>
    [Fact]
    public void IgnoredPlayersChatIsNotRelayed()
    {
        using (Online online = new Online())
        using (OtherPlayer al = new OtherPlayer(online, "Al"))
        {
            online.Servers.Accounts.Find("Al").Ignores.Add("Bob");
            online.LogIn("Bob");
            Lobby.ClickSendChatBtn("anyone?");
            al.Send(new Chat().CreatePacket("marker", string.Empty));
            Assert.Equal("Al", ChatServerController.Text(al.Expect("chat"), "username"));
        }
    }

    /// <summary>
    /// Failing email and password checks show their alert at once, while each accepted change is
    /// awaited on Bob's stored account.
    /// </summary>
    [Fact]
    public void OptionsChangeTheAccountAndAreKeptPerPlayer()
    {
        using (Online online = new Online())
        {
            online.LogIn("Bob");
            StandIn.Account bob = online.Servers.Accounts.Find("Bob");

            Lobby.ClickShowChangeEmailWindow();
            Start.Field<InputField>(Lobby, "newEmailInput").text = "bad";
            Lobby.ClickChangeEmail();
            Assert.Equal("Please enter a valid email that is at least 8 characters long.", Alert(Lobby));
            Start.Field<InputField>(Lobby, "newEmailInput").text = "bob@new.example";
            Lobby.ClickChangeEmail();
            Start.Until(() => bob.Email == "bob@new.example", "the new e-mail");

            Lobby.ClickShowChangePasswordWindow();
            Lobby.ClickChangePassword();
            Assert.Equal("Type your new password into both boxes", Alert(Lobby));
            Start.Field<InputField>(Lobby, "newPassInput").text = "abcd";
            Start.Field<InputField>(Lobby, "confPassInput").text = "abce";
            Lobby.ClickChangePassword();
            Assert.Equal("The 2 passwords do not match. Please try again", Alert(Lobby));
            Start.Field<InputField>(Lobby, "newPassInput").text = "abcd";
            Start.Field<InputField>(Lobby, "confPassInput").text = "abcd";
            Lobby.ClickChangePassword();
            Start.Until(() => bob.Password == "abcd", "the new password");

            Lobby.ClickToggleEmailNotifications(false);
            Start.Until(() => bob.EmailBan, "the e-mail ban");
            Lobby.ClickToggleTips(false);
            Lobby.ClickToggleSound(false);
            // The flags are set back to true before reloading Lobby2, so the false values read
            // afterwards must come from the off choices kept for Bob.
            Globals.Instance.SoundOn = true;
            Globals.Instance.ShowTips = true;
            Start.Load("Lobby2");
            Assert.False(Globals.Instance.SoundOn);
            Assert.False(Globals.Instance.ShowTips);
            Assert.False(Globals.Instance.AllowEmailNotifications);
            // With sound off, PlaySound prints no [sound] line in the output that Start.Output
            // returns.
            Assert.DoesNotContain("[sound]", Start.Output(() => SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.ALERT)));
            Lobby.ClickToggleSound(true);
            Lobby.ClickToggleEmailNotifications(true);
        }
    }

    [Fact]
    public void ReportingAPlayerIsRecorded()
    {
        using (Online online = new Online())
        {
            online.LogIn("Bob");
            Start.Field<InputField>(Lobby, "reportedPlayer").text = "Al";
            Lobby.ClickReportPlayer();
            Text msg = Start.Field<Text>(ConnectMessageHandler.Instance, "msg");
            Start.Until(() => msg.text == "Thank you. Your report about Al has been sent.", "the thanks");
            // The server records each report as the reporter, a colon and the reported name.
            Assert.Equal(new[] { "Bob: Al" }, online.Servers.Chat.Reports);
        }
    }

    [Fact]
    public void NewsAndScrollingBannerShowTheServersTexts()
    {
        using (Online online = new Online())
        {
            online.LogIn("Bob");
            // Once the scrolling text arrives, the news and the end-game banner match the defaults
            // of a new StandIn.Settings too.
            Start.Until(() => Start.Field<Text>(Lobby, "scrollingText").text == new StandIn.Settings().Scrolling, "the scrolling text");
            Assert.Equal(new StandIn.Settings().News, Start.Field<Text>(Lobby, "newsText").text);
            Assert.Equal(new StandIn.Settings().EndGame, Globals.Instance.bannerStr);
        }
    }

    [Fact]
    public void ReferAFriendShowsAndOpensTheLink()
    {
        using (Online online = new Online())
        {
            online.LogIn("Bob Smith");
            Lobby.ClickShowReferAFriendCopyLink();
            // The space in Bob Smith appears as %20 in the link. The stub's OpenURL prints the
            // URL, so the click is checked through the captured output.
            string link = online.Servers.Web.BaseUrl + "register?ref=Bob%20Smith";
            Assert.Equal(link, Start.Field<InputField>(Lobby, "referralLink").text);
            Assert.Contains("[open url] " + link, Start.Output(() => Lobby.ClickReferAFriend()));
        }
    }

    [Fact]
    public void ADroppedConnectionShowsTheDisconnectAndOkReturnsToTheTitle()
    {
        // No using block here: the servers are stopped by hand partway through.
        Online online = new Online();
        online.LogIn("Bob");
        online.Servers.Stop();
        Text msg = Start.Field<Text>(ConnectMessageHandler.Instance, "msg");
        Start.Until(() => msg.text == "You have been disconnected from the server", "the disconnect");
        ConnectMessageHandler.Instance.ClickOK();
        // Frames runs on so that the scene load, which happens at the end of a frame, takes place.
        Start.Frames();
        Assert.Equal("Title Scene", Start.Scene);

        Start.Load("Login Scene");
        // With the servers stopped the connection fails at once, so the message is there without
        // waiting.
        LoginSceneHandler.Instance.PressLogin();
        Assert.Equal("Failed to connect to the server. Please try again later.", msg.text);
        ConnectMessageHandler.Instance.ClickOK();
        Start.Frames();
    }
}
