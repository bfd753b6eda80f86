using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Vuforia;
using Xunit;

/// <summary>
/// Whack, Memory, Builder3D, Platform3D and PerspectivePuzzle played from their missions in the AR
/// scene, as the start joins them: the files placed as the download leaves them, the target found,
/// the guide's Go, then the game's input (a press on a Collider is OnMouseDown, a trigger is
/// OnTriggerEnter).
/// </summary>
public class ARGamesCTests : MenuTest
{

    static int Level { get { return GamesManager.Instance.currentGame.GetGameData().currentLevel; } }

    /// <summary>An object of the level's scene, as "SceneN(Clone)(Clone)/path" under the game object.</summary>
    static GameObject InScene(string game, string path)
    {
        var t = GamesManager.Instance.currentGame.GetGameObj().transform.Find(game + "Scene" + (Level + 1) + "(Clone)(Clone)/" + path);
        return t == null ? null : t.gameObject;
    }

    static void Press(string game, string path) { InScene(game, path).SendMessage("OnMouseDown"); Engine.Run(0.1f); }
    static void Touch(string game, string path, string other) { InScene(game, path).SendMessage("OnTriggerEnter", InScene(game, other).GetComponent<Collider>()); Engine.Run(0.1f); }

    [Fact]
    public void WhackCountsGoodTapsUpToTheGoalThenEscapedMolesLoseTheNextLevel()
    {
        Play("WHACK");
        var points = GameObject.Find("Canvas/WhackCanv(Clone)/UIPoints/CounterPoints/Current").GetComponent<Text>();
        Assert.False(GameObject.Find("Canvas/WhackCanv(Clone)").transform.Find("UITime").gameObject.activeSelf);
        Press("Whack", "Hole1/GoodAgent(Clone)");
        Assert.Equal("3", points.text);
        // A smashed mole takes no second point.
        Press("Whack", "Hole1/GoodAgent(Clone)");
        Assert.Equal("3", points.text);
        Press("Whack", "Hole2/GoodAgent(Clone)");
        Assert.Equal("Level 2!", ScreenText);
        Engine.Run(2f);
        Assert.Equal(1, Level);
        Assert.Equal("2", points.text);
        // Level 2's moles stay up 2 s; each one that hides costs a point, and 0 points lose.
        Engine.Run(4f);
        Assert.False(GamesManager.Instance.playing);
        Assert.Equal("Oh no, the moles got away. Try again!", GuideText);
    }

    [Fact]
    public void MemoryShowsTheCardsOnTheFirstTapTurnsBackAWrongPairAndClearsARightOne()
    {
        Play("MEMORY");
        Press("Memory", "Spot1/Card");
        Assert.True(InScene("Memory", "Spot2/Card/Released").activeSelf);
        Engine.Run(1.5f);
        Assert.True(InScene("Memory", "Spot2/Card/Locked").activeSelf);
        Press("Memory", "Spot1/Card");
        Press("Memory", "Spot2/Card");
        Engine.Run(4.5f);
        Assert.Equal("Level 2!", ScreenText);
        Engine.Run(1.5f);
        // Level 2 deals two faces onto its four spots: one spot has Spot1's face, two the other (the draws
        // are seeded from a table whose place the other Memory games move on).
        System.Func<string, int> face = spot => InScene("Memory", spot + "/Card").GetComponent<MemoryAgent>().CardIndex;
        var spots = new[] { "Spot2", "Spot3", "Spot4" };
        string match = System.Array.Find(spots, spot => face(spot) == face("Spot1")), wrong = System.Array.Find(spots, spot => face(spot) != face("Spot1"));
        Press("Memory", "Spot1/Card");
        Engine.Run(1.5f);
        Press("Memory", "Spot1/Card");
        Press("Memory", wrong + "/Card");
        Engine.Run(1.5f);
        Assert.True(InScene("Memory", "Spot1/Card/Locked").activeSelf);
        Assert.True(InScene("Memory", wrong + "/Card/Locked").activeSelf);
        Press("Memory", "Spot1/Card");
        Press("Memory", match + "/Card");
        Engine.Run(1.5f);
        Assert.True(InScene("Memory", match + "/Card/Deleting").activeSelf);
        Assert.True(GamesManager.Instance.playing);
        // The time (20 s) runs out with a pair left: the loss.
        Engine.Run(22f);
        Assert.Equal("Oh no, the time ran out. Try again!", GuideText);
    }

    [Fact]
    public void MemoryDealsAsManyCardsOfAFaceAsAreSetAndATapOnASpareCardStartsNoSecondReveal()
    {
        Play("MEMORY");
        Press("Memory", "Spot1/Card");
        Engine.Run(1.5f);
        Press("Memory", "Spot1/Card");
        Press("Memory", "Spot2/Card");
        // Three cards of a face, as the inspector may set: level 2's four spots take one face, the fourth card stays spare.
        GamesManager.Instance.GetCurrentGame<MemoryGame>().gameController.AmountOfEqualCards = 3;
        Engine.Run(6f);
        Assert.Equal(1, Level);
        var spots = new System.Collections.Generic.List<string> { "Spot1", "Spot2", "Spot3", "Spot4" };
        string spare = spots.Find(spot => InScene("Memory", spot + "/Card/Released/card/Aspect").transform.childCount == 0);
        spots.Remove(spare);
        // The spare card, tapped during the 1 s reveal, starts no second reveal, whose end would turn back a card flipped since.
        Press("Memory", spots[0] + "/Card");
        Engine.Run(0.4f);
        Press("Memory", spare + "/Card");
        Engine.Run(0.6f);
        Press("Memory", spots[0] + "/Card");
        Engine.Run(0.6f);
        Assert.True(InScene("Memory", spots[0] + "/Card/Released").activeSelf);
        Press("Memory", spots[1] + "/Card");
        Press("Memory", spots[2] + "/Card");
        Engine.Run(4.5f);
        Assert.Equal("Every pair found!", ScreenText);
    }

    /// <summary>
    /// The device carries a piece with Builder3D's catcher, as the start's camera, press and release
    /// do: over the piece on the floor at x = from (the camera 10 above, looking down), the screen
    /// held, over x = to, the screen let go. Returns the piece's position.
    /// </summary>
    static Vector3 Carry(float from, float to)
    {
        var camera = GamesManager.Instance.ManagerLoader.ARCamera.transform;
        camera.position = new Vector3(from, 10, 0);
        camera.LookAt(new Vector3(from, 0, 0));
        Input.Hold(960, 540);
        Engine.Run(0.1f);
        var held = GamesManager.Instance.GetCurrentGame<Builder3DGame>().gameController.catcherController.pointedObject;
        camera.position = new Vector3(to, 10, 0);
        camera.LookAt(new Vector3(to, 0, 0));
        Engine.Frame();
        Input.Release();
        Engine.Run(0.1f);
        return held.transform.position;
    }

    [Fact]
    public void Builder3DCarriesEachPieceToItsSpotWhichLocksOnlyTheRightOne()
    {
        // The pieces appear at x=-2, the spots are at x=2. The engine stand-in detects no contacts, so a
        // spot's trigger contact (Touch) is sent once the catcher has put the piece inside it.
        Play("BUILDER3D");
        Assert.True(Carry(-2, 2) == new Vector3(2, 0.5f, 0));
        Touch("Builder3D", "Spot1", "Base(Clone)");
        Engine.Run(2.5f);
        Assert.Equal(1, Level);
        Assert.True(GameObject.Find("Canvas/Builder3DCanv(Clone)/TimerUI/Fill").GetComponent<Image>().fillAmount > 0.9f);
        Engine.Run(0.6f);
        // The base, caught first, is put aside; the roof in the base's spot does not count, nor is it locked.
        Carry(-2, 0);
        Carry(-2, 2);
        Touch("Builder3D", "Spot1", "Roof(Clone)");
        Assert.False(InScene("Builder3D", "Roof(Clone)").GetComponent<Builder3DCatchable>().IsReady());
        // The roof is taken out, the base goes in and is locked: it can't be caught again.
        Carry(2, -2);
        Carry(0, 2);
        Touch("Builder3D", "Spot1", "Base(Clone)");
        Assert.True(Carry(2, 0) == new Vector3(2, 0.5f, 0));
        Assert.Equal(1, Level);
        // The roof lands on the base, in its spot.
        Assert.True(Carry(-2, 2) == new Vector3(2, 1.5f, 0));
        Touch("Builder3D", "Spot2", "Roof(Clone)");
        Engine.Run(6f);
        Assert.Equal("Well done, you built it!", GuideText);
    }

    [Fact]
    public void Platform3DJumpLandsTheArrowsTurnTheTerrainEachTimeOutCostsALifeALifeUpAddsOneAndTheGoalWins()
    {
        Play("PLATFORM3D");
        var lives = GameObject.Find("Canvas/Platform3DCanv(Clone)/LifesCounter/Text").GetComponent<Text>();
        var terrain = InScene("Platform3D", "Terrain").transform;
        // A touch held on the right half jumps; released, the player lands and runs by the arrows.
        Input.Hold(1500, 540);
        Engine.Run(0.3f);
        Assert.Equal(50f, InScene("Platform3D", "Player").GetComponent<Rigidbody>().velocity.y);
        Input.Release();
        Engine.Run(0.3f);
        for (int frame = 0; frame < 4; frame++)
        {
            Input.Press(KeyCode.LeftArrow);
            Engine.Frame();
        }
        Assert.InRange(terrain.eulerAngles.y, 350f, 359.9f);
        Assert.True(InScene("Platform3D", "Player/RunLeft").activeSelf);
        Touch("Platform3D", "Terrain/Life", "Player");
        Assert.Equal("3", lives.text);
        Engine.Run(8f);
        Assert.Equal("2", lives.text);
        Assert.True(GamesManager.Instance.playing);
        Touch("Platform3D", "Terrain/Goal", "Player");
        Assert.True(InScene("Platform3D", "Player/Win").activeSelf);
        Engine.Run(2.5f);
        Assert.Equal(1, Level);
        // Level 2 starts with its own lives; two time-outs end them.
        Assert.Equal("2", lives.text);
        Engine.Run(19f);
        Assert.Equal("Oh no, no lives left. Try again!", GuideText);
    }

    [Fact]
    public void Platform3DReplayedBuildsALevelWhosePlayerRunsOnItsOwnState()
    {
        // The target found again starts the level anew from another copy of the bundle's scene, whose private
        // state (the player's state table) is its own.
        Play("PLATFORM3D");
        Assert.True(TrackerStandIn.Report("target_game", false));
        Engine.Run(1f);
        Assert.True(TrackerStandIn.Report("target_game", true));
        Engine.Run(1f);
        Input.Press(KeyCode.RightArrow);
        Engine.Frame();
        Input.Press(KeyCode.RightArrow);
        Engine.Run(0.1f);
        Assert.True(InScene("Platform3D", "Player/RunRight").activeSelf);
    }

    static void LookFrom(string target)
    {
        var camera = GamesManager.Instance.ManagerLoader.ARCamera.transform;
        camera.position = InScene("PerspectivePuzzle", target).transform.position;
        camera.rotation = Quaternion.LookRotation(InScene("PerspectivePuzzle", "TargetLook").transform.position - camera.position);
    }

    [Fact]
    public void PerspectivePuzzleIsWonAtTheViewpointOnceAndNotAfterTheTimeRanOut()
    {
        Play("PERSPECTIVEPUZZLE");
        LookFrom("TargetPosition");
        Engine.Run(0.1f);
        Assert.True(InScene("PerspectivePuzzle", "Composition/Fixed").activeSelf);
        Engine.Run(1.5f);
        Assert.Equal("Level 2!", ScreenText);
        Engine.Run(1f);
        Assert.Equal(1, Level);
        // Level 2's viewpoint is elsewhere; the time runs out, then the player finds it during the loss.
        Engine.Run(19.5f);
        Assert.True(GamesManager.Instance.playing);
        Engine.Run(0.5f);
        LookFrom("TargetPosition");
        Engine.Run(1.5f);
        Assert.False(GamesManager.Instance.playing);
        Assert.Equal("", ScreenText);
        Engine.Run(3f);
        Assert.Equal("Oh no, the time ran out. Try again!", GuideText);
    }
}
