/*
 * Tests the lobby and ranking scenes against the services reached through Online: games are added
 * as results, and each test runs frames until a board, the offline list, the outbox or the results
 * reach the expected state. Rows are read by reflection from the ranking scene's list scripts. A
 * board keeps its rows between requests until a cooldown passes, which one 360-second frame does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WebServicesTests : IDisposable
{
    static LobbyHandler2 Lobby { get { return LobbyHandler2.Instance; } }
    static RankingSceneHandler Ranking { get { return RankingSceneHandler.Instance; } }

    /// <summary>
    /// Each test starts as a new session: six minutes pass, so no cooldown holds, and no offline
    /// players are held; it leaves none to the next test's lobby.
    /// </summary>
    public WebServicesTests()
    {
        EngineLoop.Frame(360f);
        Globals.offlineList.Clear();
    }

    public void Dispose() { Globals.offlineList.Clear(); }

    static GameResult Played(Online online, string name, int points, int money, int stage, bool won, int daysAgo = 0)
    {
        // The name cpu gets no account, and the expected rows show its 999-point win stays off
        // every board.
        if (online.Servers.Accounts.Find(name) == null && name != "cpu") online.Account(name);
        // Finished is set daysAgo days back from now, which decides which period boards a game
        // falls on.
        GameResult result = new GameResult { Name = name, Points = points, Money = money, Stage = stage, Won = won, Finished = DateTime.Now.AddDays(-daysAgo) };
        online.Servers.Accounts.Results.Add(result);
        return result;
    }

    /// <summary>The rows a board draws: "name points games won", or "name score".</summary>
    static string[] Rows(string script)
    {
        object list = Start.Field<object>(Ranking, script);
        // Points boards hold RankedItem rows with points, games and wins; the other boards hold
        // RankedItem2 rows with one score.
        if (list is CreateRankedList)
            return Start.Field<List<RankedItem>>(list, "rankedList").Select(r => r.Name + " " + r.Points + " " + r.Games + " " + r.Won).ToArray();
        return Start.Field<List<RankedItem2>>(list, "rankedList").Select(r => r.Name + " " + r.Score).ToArray();
    }

    static void UntilRows(string script, params string[] rows)
    {
        // SequenceEqual makes the order of rows part of the check, not just their contents.
        Start.Until(() => Rows(script).SequenceEqual(rows), script + ": " + string.Join(", ", rows));
    }

    static void OpenLeaderboards()
    {
        Lobby.ClickViewLeaderBoards();
        Start.Until(() => Start.Scene == "Ranking Scene", "the leaderboards");
    }

    [Fact]
    public void EachBoardShowsItsHeaderAndTheServicesRowsAndBackReturns()
    {
        using (Online online = new Online())
        {
            online.Account("Cy");
            Played(online, "Al", 300, 900, 3, true);
            Played(online, "Bob", 200, 400, 2, false);
            // This 800-day-old game counts only on the all-time board, where Al has 300 + 100 =
            // 400 points from 2 games with 1 won.
            Played(online, "Al", 100, 50, 1, false, 800);
            Played(online, "cpu", 999, 999, 3, true);
            online.LogIn("Bob");

            OpenLeaderboards();
            // Only the two games from today, each a single game, with Al's one win.
            string[] today = { "Al 300 1 1", "Bob 200 1 0" };
            UntilRows("dailyScript", today);
            var boards = new[]
            {
                new { Button = "ClickShowCAPTenRanking", Window = "weekTenWindow", Script = "CAPTenScript", Score = "", Rows = today },
                new { Button = "ClickShowWeekRanking", Window = "weekWindow", Script = "weekScript", Score = "", Rows = today },
                new { Button = "ClickShowLastWeekRanking", Window = "lastWeekWindow", Script = "lastWeekScript", Score = "", Rows = new string[0] },
                new { Button = "ClickShowMonthRanking", Window = "monthWindow", Script = "monthScript", Score = "", Rows = today },
                new { Button = "ClickShowLastMonthRanking", Window = "lastMonthWindow", Script = "lastMonthScript", Score = "", Rows = new string[0] },
                new { Button = "ClickShowYearRanking", Window = "yearWindow", Script = "yearScript", Score = "", Rows = today },
                new { Button = "ClickShowAllTimeRanking", Window = "allTimeWindow", Script = "allTimeScript", Score = "", Rows = new[] { "Al 400 2 1", "Bob 200 1 0" } },
                new { Button = "ClickShowDailyRanking", Window = "dailyWindow", Script = "dailyScript", Score = "", Rows = today },
                new { Button = "ClickShowMoneyRanking", Window = "moneyWindow", Script = "moneyScript", Score = "Money", Rows = new[] { "Al 900", "Bob 400" } },
                new { Button = "ClickShowRichestGameRanking", Window = "richestGameWindow", Script = "richestGameScript", Score = "Money", Rows = new[] { "Al 900" } },
                new { Button = "ClickShowBiggestGainRanking", Window = "biggestGainWindow", Script = "biggestGainScript", Score = "Money Gained", Rows = new[] { "Al 900", "Bob 400" } },
                new { Button = "ClickShowRichestPlayerRanking", Window = "richestPlayerWindow", Script = "richestPlayerScript", Score = "Total Money Collected", Rows = new[] { "Al 950", "Bob 400" } },
                new { Button = "ClickShowStage1Ranking", Window = "s1compWindow", Script = "s1compScript", Score = "Turns", Rows = new[] { "Al 1", "Bob 1" } },
                new { Button = "ClickShowStage2Ranking", Window = "s2compWindow", Script = "s2compScript", Score = "Turns", Rows = new[] { "Al 1" } },
                new { Button = "ClickShowStage3Ranking", Window = "s3compWindow", Script = "s3compScript", Score = "Turns", Rows = new[] { "Al 1" } },
                new { Button = "ClickShowWinsRanking", Window = "winsWindow", Script = "winsScript", Score = "Win Percent", Rows = new[] { "Al 50", "Bob 0" } },
                new { Button = "ClickShowBestGameRanking", Window = "mostPointsWindow", Script = "bestGameScript", Score = "Points", Rows = new[] { "Al 300", "Bob 200" } },
            };
            // Tracks the window open before each click, starting with the daily board the scene
            // opens on.
            string shown = "dailyWindow";
            foreach (var board in boards)
            {
                bool nameAndScore = board.Score != "";
                typeof(RankingSceneHandler).GetMethod(board.Button).Invoke(Ranking, null);
                // From the games above, richest player sums Al's money over all games, 900 + 50 =
                // 950, and win percent is 1 win in 2 games, 50.
                UntilRows(board.Script, board.Rows);
                Assert.False(Start.Field<GameObject>(Ranking, shown).activeSelf);
                // The assignment inside the call moves shown to this board's window for the next
                // pass.
                Assert.True(Start.Field<GameObject>(Ranking, shown = board.Window).activeSelf);
                // Boards with an empty Score use the points headers; the others show the score
                // headers with Score in scoreTitleText.
                Assert.Equal(!nameAndScore, Start.Field<GameObject>(Ranking, "pointsInfoTitles").activeSelf);
                Assert.Equal(nameAndScore, Start.Field<GameObject>(Ranking, "otherInfoTitles").activeSelf);
                if (nameAndScore) Assert.Equal(board.Score, Start.Field<Text>(Ranking, "scoreTitleText").text);
            }

            Ranking.ClickBack();
            Start.Until(() => Start.Scene == "Lobby2", "the lobby");
        }
    }

    [Fact]
    public void WithinItsCooldownABoardShowsTheRowsHeldWithoutAskingAgain()
    {
        using (Online online = new Online())
        {
            // A game seven days ago lands on last week's board.
            Played(online, "Cy", 500, 0, 1, false, 7);
            online.LogIn("Bob");
            OpenLeaderboards();
            Ranking.ClickShowLastWeekRanking();
            UntilRows("lastWeekScript", "Cy 500 1 0");

            Played(online, "Al", 600, 0, 1, true, 7);
            // Within the cooldown this click must keep the held row, so after 25 frames Al's newer
            // game is still absent.
            Ranking.ClickShowLastWeekRanking();
            for (int i = 0; i < 25; i++)
            {
                Start.Frames();
                Thread.Sleep(10);
            }
            Assert.Equal(new[] { "Cy 500 1 0" }, Rows("lastWeekScript"));

            // One 360-second frame ends the cooldown, so the next click asks again and Al's 600
            // sorts above Cy's 500.
            EngineLoop.Frame(360f);
            Ranking.ClickShowLastWeekRanking();
            UntilRows("lastWeekScript", "Al 600 1 1", "Cy 500 1 0");
        }
    }

    [Fact]
    public void ABoardWithNobodyOnItShowsNoRows()
    {
        using (Online online = new Online())
        {
            GameResult game = Played(online, "Al", 300, 900, 3, true);
            online.LogIn("Bob");
            OpenLeaderboards();
            UntilRows("dailyScript", "Al 300 1 1");

            // Moving the game to yesterday and ending the cooldown leaves nobody for today.
            game.Finished = DateTime.Now.AddDays(-1);
            EngineLoop.Frame(360f);
            Ranking.ClickShowDailyRanking();
            // The wait is on the held daily list, since the rows already drawn would not show
            // whether the empty reply has come.
            Start.Until(() => Globals.dailyRanking.Count == 0, "the empty board");
            Assert.Empty(Rows("dailyScript"));
        }
    }

    [Fact]
    public void OfflinePlayersShowGreyAndTheHostSeesAnEmailInviteOnThem()
    {
        // With al open as a second player, only Cy and Di are offline, so two offline players are
        // awaited.
        using (Online online = new Online())
        using (OtherPlayer al = new OtherPlayer(online, "Al"))
        {
            online.Account("Cy");
            online.Account("Di");
            online.LogIn("Bob");
            Start.Until(() => Globals.offlineList.Count == 2, "the offline players");
            List<ListedPlayerName> rows = Lobby.AllPlayersListScript.PlayerList;
            // Splitting on < and > leaves the text inside the first tag pair at index 2, so each
            // row's name is expected to sit inside markup.
            Assert.Equal(new[] { "Al", "Bob", "Cy (offline)", "Di (offline)" }, rows.Select(r => r.Name.Split('<', '>')[2]));
            // The two offline rows carry this colour prefix, and the online ones do not.
            Assert.Equal(2, rows.Count(r => r.Name.StartsWith("<color=#4a4a4aff>")));

            // The prefab's e-mail buttons start hidden; the room that Bob made shows them, as the
            // chat server's reply to his new room will (rooms are not in the stand-in yet).
            foreach (ListedPlayerName row in rows) Start.Field<GameObject>(row, "emailInviteBtn").SetActive(false);
            // A room hosted by Bob sits in the games list only while JoinGameRoom runs with its
            // ID, then is taken out so later tests do not see it.
            GameRoom room = new GameObject("GameRoom").AddComponent<GameRoom>();
            room.RoomID = "1";
            room.Name1 = "Bob";
            Globals.gamesList.Add(room);
            Lobby.JoinGameRoom("1");
            Globals.gamesList.Remove(room);
            // Only the offline rows, Cy and Di, show the invite button for the host.
            Assert.Equal(new[] { false, false, true, true }, rows.Select(r => Start.Field<GameObject>(r, "emailInviteBtn").activeSelf));
        }
    }

    [Fact]
    public void TheEmailInviteToAnOfflinePlayerGoesOutWithBothNames()
    {
        using (Online online = new Online())
        {
            online.Account("Cy");
            online.LogIn("Bob");
            Start.Until(() => Globals.offlineList.Count == 1, "the offline player");

            Lobby.AllPlayersListScript.PlayerList.Single(r => r.Name.Contains("Cy (offline)")).ClickEmailInviteBtn();
            Start.Until(() => online.Servers.Web.Outbox.Count == 1, "the e-mail");
            Mail mail = online.Servers.Web.Outbox[0];
            // From is the logged-in Bob and To is the offline Cy.
            Assert.Equal(new[] { "Bob", "Cy", "Cy@mail.example" }, new[] { mail.From, mail.To, mail.Address });
        }
    }

    [Fact]
    public void TheTutorialBonusIsSentOnceASessionAndAddsToTheScore()
    {
        using (Online online = new Online())
        {
            Globals.Instance.canSendTutBonus = true;
            online.LogIn("Bob");

            // The first send is accepted and the second refused, since canSendTutBonus allows one
            // send a session.
            Assert.True(TutorialPointsServer.Instance.SendTutorialBonus("Bob"));
            Assert.False(TutorialPointsServer.Instance.SendTutorialBonus("Bob"));
            Start.Until(() => online.Servers.Accounts.Results.Count == 1, "the bonus");
            OpenLeaderboards();
            // The bonus shows on today's board as 5000 points with no games and no wins.
            UntilRows("dailyScript", "Bob 5000 0 0");
        }
    }
}
