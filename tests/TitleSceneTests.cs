/*
 * Drives the title scene's buttons and alert through its handler singleton. It checks which scene
 * loads, the alert's text and sound, and that the persistent overlays exist once after moving
 * between scenes.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleSceneTests
{
    [Fact]
    public void PlayWithNobodyLoggedInOpensTheLoginScene()
    {
        Start.TitleScene();
        // An empty name is the not-logged-in case that sends Play to the login scene.
        Globals.Instance.myName = string.Empty;

        TitleSceneHandler.Instance.ClickPlay();
        Start.Frames();

        Assert.Equal("Login Scene", Start.Scene);
        Assert.NotNull(GameObject.Find("LoginSceneHandler"));
        // Start.Load clears this list after loading, so it counts only errors raised by the click
        // and the frame after it.
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void QuestionMarkOpensCreditsAndBackReturns()
    {
        Start.TitleScene();

        TitleSceneHandler.Instance.ClickQuestionMark();
        Start.Frames();
        Assert.Equal("Credits", Start.Scene);

        GameObject.Find("CreditsHandler").GetComponent<CreditsHandler>().ClickBack();
        Start.Frames();
        Assert.Equal("Title Scene", Start.Scene);
        Assert.NotNull(TitleSceneHandler.Instance);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AlertShowsItsTextPlaysTheAlertAndOkHidesIt()
    {
        Start.TitleScene();
        Globals.Instance.SoundOn = true;
        // alertText is private, so it is read by reflection from the live handler.
        Text alert = (Text)typeof(TitleSceneHandler).GetField("alertText", BindingFlags.Instance | BindingFlags.NonPublic)
            .GetValue(TitleSceneHandler.Instance);

        string printed = Start.Output(() => TitleSceneHandler.Instance.DisplayErrorMessage("Server is down"));
        Assert.True(alert.gameObject.activeInHierarchy);
        Assert.Equal("Server is down", alert.text);
        // The alert sound shows up in the console output as "[sound] ALERT", which Start.Output
        // captures.
        Assert.Contains("[sound] ALERT", printed);

        TitleSceneHandler.Instance.ClickAlertOk();
        Assert.False(alert.gameObject.activeInHierarchy);
    }

    [Fact]
    public void WithSoundOffTheAlertIsSilent()
    {
        Start.TitleScene();
        Globals.Instance.SoundOn = false;

        string printed = Start.Output(() => TitleSceneHandler.Instance.DisplayErrorMessage("Quiet"));
        // SoundOn is set back before asserting, because Globals.Instance outlives scene loads and
        // later tests would inherit it.
        Globals.Instance.SoundOn = true;

        Assert.DoesNotContain("[sound]", printed);
    }

    [Fact]
    public void OverlaysSurviveSceneLoadsWithoutDuplicates()
    {
        Start.TitleScene();
        Start.Load("Credits");
        Start.TitleScene();

        // After title, credits and title again, only the one Globals on GlobalsDontDestroy is
        // found, and no object under the scene's own overlay names.
        Assert.Same(Globals.Instance, GameObject.Find("GlobalsDontDestroy").GetComponent<Globals>());
        Assert.Null(GameObject.Find("Globals"));
        Assert.Null(GameObject.Find("SoundHandler"));
        Assert.Null(GameObject.Find("ConnectMessageHandler"));
    }
}
