/*
 * Plays the whole tutorial from the lobby against the online services the way a player would,
 * answering whichever window is open. It then checks the closing text, the mailboxes placed on the
 * board, and that one tutorial bonus reached the accounts service.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialTests
{
    [Fact]
    public void TheTutorialFromTheLobbyPlaysItsStagesToTheEndAndGivesTheBonusOnce()
    {
        using (Online online = new Online())
        {
            Globals.Instance.canSendTutBonus = true; // as a new session starts
            online.LogIn("Bob");
            Board.Register();
            LobbyHandler2.Instance.ClickShowTutorial();
            Start.Until(() => Start.Scene == "Tutorial Scene", "the tutorial");
            TutorialHandler tutorial = TutorialHandler.Instance;
            // The handler's windows are read once, and their activeSelf flags tell the loop which
            // step is waiting.
            GameObject window = Start.Field<GameObject>(tutorial, "TutorialWindow");
            GameObject dice = Start.Field<GameObject>(tutorial, "diceWindow");
            GameObject split = Start.Field<GameObject>(tutorial, "splitWindow");

            // each step as the player takes it: close the tutorial's text, roll, or split the roll
            while (Start.Field<int>(tutorial, "curStage") < 6)
            {
                // The text window goes first, then a pending split; otherwise the wait below has
                // ended on the dice window.
                if (window.activeSelf) tutorial.CloseButtonPressed();
                else if (split.activeSelf)
                {
                    tutorial.ClickMoveBox2();
                    tutorial.ClickMoveBox2();
                    for (int i = 0; i < 6; i++) tutorial.ClickMoveBox1();
                    tutorial.ClickSplitConfirm();
                }
                else tutorial.RollDie();
                // ten frames a wait: the markers and the truck move for many frames
                Start.Until(() =>
                {
                    Start.Frames(9);
                    return window.activeSelf || split.activeSelf || dice.activeSelf;
                }, "the next step");
            }
            Assert.StartsWith("Congratulations! You finished the tour and recieved 5,000 points", Start.Field<Text>(tutorial, "tutorialText").text);
            Assert.Equal("Finish", Start.Field<Text>(tutorial, "tutorialBtnText").text);
            // By the last stage, eight of the Navy Nodes carry a mailbox.
            Assert.Equal(8, GameObject.Find("Navy Nodes").GetComponentsInChildren<Node>().Count(n => n.hasMailbox));
            Start.Until(() => online.Servers.Accounts.Results.Count == 1, "the bonus");
            // The one result recorded is flagged as Tutorial.
            Assert.True(online.Servers.Accounts.Results.Single().Tutorial);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
