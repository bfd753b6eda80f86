using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Vuforia;
using Xunit;

/// <summary>
/// A downloaded mission played in the AR scene: GamesManager loads it, the game target starts the
/// guide (BenvingudaTut), which starts the game; its levels, loss and end come back to the guide.
/// The mission's files are placed by hand, as the download would leave them.
/// </summary>
public class ARGameTests : MenuTest
{


    static void Press(string path)
    {
        // GameObject.Find needs the full hierarchy path; a missing button fails the test with a
        // null reference rather than an assertion.
        GameObject.Find(path).GetComponent<Button>().onClick.Invoke();
        // The second of run time lets whatever the click starts take effect before the caller
        // asserts.
        Engine.Run(1f);
    }

    /// <summary>The target is found and the guide talks; for EmptyExample its Go button starts the game.</summary>
    static void FindTargetAndListen()
    {
        // Report returns false when no loaded target has this name, so a scene without the game
        // target fails here, not later.
        Assert.True(TrackerStandIn.Report("target_game", true));
        Engine.Run(9f);
    }

    [Fact]
    public void EmptyExampleIsWonThroughItsThreeLevelsAndTheGuideFinishes()
    {
        Enter("EMPTYEXAMPLE");
        Assert.True(GamesManager.readyToTrack);
        Assert.Equal("100%", GameObject.Find("GamesManager").GetComponent<GamesManagerLoader>().loadingBar.GetComponentInChildren<Text>(true).text);
        Assert.Equal(2, Persistent.Instance.InteractionsTut.Count);
        FindTargetAndListen();
        Assert.Equal("Press W to win each level, or L to give up.", GuideText);
        Press("Canvas/Image/Buttons/ButtonGo(Clone)");
        Assert.True(GamesManager.Instance.playing);
        for (int level = 1; level <= 3; level++)
        {
            // currentLevel counts from zero, so on loop pass 3 the game is expected at level 2.
            Assert.Equal(level - 1, GamesManager.Instance.GetGameData<EmptyExampleGameData>().currentLevel);
            Input.Press(KeyCode.W);
            // The last win waits only 1.5 s so that "All levels done!" is still on screen for the
            // next assertion.
            Engine.Run(level < 3 ? 3f : 1.5f);
        }
        Assert.Equal("All levels done!", GamesManager.Instance.ManagerLoader.screenText.text);
        Engine.Run(6f);
        Assert.False(GamesManager.Instance.playing);
        Assert.False(GamesManager.Instance.GetCurrentGame<EmptyExampleGame>().gameObj.activeSelf);
        Assert.Equal("Well done, you won!", GuideText);
    }

    [Fact]
    public void GameExampleStartsFromTheGuidesPlayOptionWinsALevelThenTheRightButtonLosesIt()
    {
        Enter("GAMEEXAMPLE");
        FindTargetAndListen();
        Assert.Equal("Shall we play, Earthling?", GuideText);   // the child name's default, in the user's language
        // The second option is the one that starts play.
        GameObject.Find("OptionButtons").transform.GetChild(1).GetComponent<Button>().onClick.Invoke();
        Engine.Run(0.5f);
        Assert.True(GamesManager.Instance.playing);
        // A tap anywhere wins level 1.
        Input.Tap(10, 10);
        Engine.Run(0.5f);
        Assert.Equal("Level 2!", GameObject.Find("Canvas/ScreenText").GetComponent<Text>().text);
        Engine.Run(3f);
        // Mouse1 is the right mouse button; losing puts currentLevel back to 0.
        Input.Press(KeyCode.Mouse1);
        Engine.Run(3f);
        Assert.False(GamesManager.Instance.playing);
        Assert.Equal(0, GamesManager.Instance.GetGameData<GameExampleGameData>().currentLevel);
        Assert.Equal("Oh no, you lost. Try again!", GuideText);
    }

    [Fact]
    public void LosingTheTargetMidGameHidesTheGameAndFindingItAgainResumesIt()
    {
        Enter("EMPTYEXAMPLE");
        FindTargetAndListen();
        Press("Canvas/Image/Buttons/ButtonGo(Clone)");
        // The game is captured before the target is lost so that the same object can be checked
        // again once tracking resumes.
        var game = GamesManager.Instance.GetCurrentGame<EmptyExampleGame>();
        TrackerStandIn.Report("target_game", false);
        Engine.Run(0.5f);
        Assert.False(game.gameObj.activeSelf);
        Assert.True(GamesManager.Instance.ManagerLoader.Fenlevel.GetComponent<FenlevelBehavTut>().backbutton.activeSelf);
        TrackerStandIn.Report("target_game", true);
        Engine.Run(0.5f);
        Assert.True(game.gameObj.activeSelf);
        Input.Press(KeyCode.L);
        Engine.Run(4f);
        Assert.Equal("Oh no, you lost. Try again!", GuideText);
    }

    [Fact]
    public void AMissionWithoutItsFilesIsNotLoadedAndTrackingStaysOff()
    {
        Enter("NOTHERE", false);
        // No game is loaded, and the static readyToTrack flag stays false.
        Assert.Null(GamesManager.Instance.currentGame);
        Assert.False(GamesManager.readyToTrack);
    }
}
