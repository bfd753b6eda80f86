/*
 * Drives five AR games through MenuTest.Play and then feeds them the input the frame loop would
 * bring. Taps go through Input, contact goes through Touch, and elapsed time goes through
 * Engine.Run. The assertions read objects by scene path, the game data through GamesManager, and
 * the guide and screen texts. The base class resets the engine and gives each test a new data
 * folder, so a test depends only on the mission files and on the tutorial edit it passes to Play.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Vuforia;
using Xunit;

/// <summary>
/// ThirdPerson, NewThirdPerson, NewLanding, Runner and Runner3D played from their missions in the AR
/// scene, as the start joins them: the guide's Go starts the game, triggers and collisions come as
/// the start's touch sends them.
/// </summary>
public class CarryLandRunGamesTests : MenuTest
{

    /// <summary>
    /// Sends both OnTriggerEnter and OnCollisionEnter to the object at path, carrying other's
    /// collider, whether or not either collider is a trigger, so the receiver reacts through
    /// whichever handler it has. It then runs wait seconds of frames (0.5 s by default) so the
    /// reaction's follow-ups play out before the next step. An unknown path gives a null
    /// GameObject, and the lookup then throws.
    /// </summary>
    static void Touch(string path, string other, float wait = 0.5f)
    {
        var collider = GameObject.Find(other).GetComponent<Collider>();
        GameObject.Find(path).SendMessage("OnTriggerEnter", collider);
        GameObject.Find(path).SendMessage("OnCollisionEnter", new Collision(collider));
        Engine.Run(wait);
    }

    static string Text(string path) { return GameObject.Find(path).GetComponent<Text>().text; }

    /// <summary>
    /// The path prefix of the third-person game's clone under the game's image target; the player
    /// and the containers sit below it.
    /// </summary>
    const string TP = "ImageTargetGame/third_person(Clone)/";

    /// <summary>
    /// One matching delivery: the player first touches the pickup named kind_1 directly under the
    /// target, then Cylinder06 of the container of the same kind.
    /// </summary>
    static void Deliver(string kind)
    {
        Touch(TP + "Player", "ImageTargetGame/" + kind + "_1(Clone)");
        Touch(TP + "Player", TP + kind + "(Clone)/Cylinder06");
    }

    [Fact]
    public void ThirdPersonWalksToATapAndItsLevelIsClearedByRightDeliveriesOnlyAndItsTextShowsBeforeLevelTwo()
    {
        Play("THIRDPERSON");
        // A tap on the ground at 0,0,2 (seen from the AR camera) walks the player there.
        Input.Tap(960, 727);
        // Five seconds is enough for the walk to end; the player must then be within 0.1 of the
        // tapped point.
        Engine.Run(5f);
        Assert.True(Vector3.Distance(GameObject.Find(TP + "Player").transform.position, new Vector3(0, 0, 2)) < 0.1f);
        // Picks up kind 1 and drops it into container 3, a mismatch, so the sign shows the sprite
        // named Nok.
        Touch(TP + "Player", "ImageTargetGame/1_1(Clone)");
        Touch(TP + "Player", TP + "3(Clone)/Cylinder06");
        Assert.Equal("Nok", GameObject.Find("Canvas/third(Clone)/Ok").GetComponent<Image>().sprite.name);
        // Drops the carried item into its own container 1. After four more pairs there is still no
        // screen text, and the fifth pair shows Level 2!.
        Touch(TP + "Player", TP + "1(Clone)/Cylinder06");
        foreach (var kind in new[] { "1", "1", "2", "2" }) Deliver(kind);
        Assert.Null(GameObject.Find("Canvas/ScreenText"));
        Deliver("3");
        Assert.Equal("Level 2!", Text("Canvas/ScreenText"));
        // After 6 s level two is built; each of the tags 4 and 1 must then find exactly three
        // objects.
        Engine.Run(6f);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("4").Length - 1);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("1").Length - 1);
    }

    [Fact]
    public void ThirdPersonStaysForATapOffTheGroundAndKeepsItsSignThreeSecondsAfterTheLastDelivery()
    {
        Play("THIRDPERSON");
        var player = GameObject.Find(TP + "Player").transform;
        Input.Tap(960, 727);
        Engine.Run(5f);
        // Right of the ground (x = 9) the ray meets no collider: the player stays at 0,0,2.
        Input.Tap(1800, 540);
        Engine.Run(3f);
        Assert.True(Vector3.Distance(player.position, new Vector3(0, 0, 2)) < 0.1f);
        // A wrong delivery's sign, then a right one's a second later: the sign stays 3 s after the last.
        var sign = GameObject.Find("Canvas/third(Clone)/Ok").GetComponent<Image>();
        Touch(TP + "Player", "ImageTargetGame/1_1(Clone)");
        // Timeline: the wrong drop, then 1 s, then the right drop, then 2.5 s, and the sign is
        // still on. One more second makes 3.5 s after the last drop, and it is off.
        Touch(TP + "Player", TP + "3(Clone)/Cylinder06", 1f);
        Touch(TP + "Player", TP + "1(Clone)/Cylinder06", 2.5f);
        Assert.True(sign.enabled);
        Engine.Run(1f);
        Assert.False(sign.enabled);
    }

    [Fact]
    public void ThirdPersonClockEndsTheGameWithTheGuidesFinishZero()
    {
        Play("THIRDPERSON");
        // The clock runs 300 s at the frames' own pace: at half time the game still plays.
        Engine.Run(152f);
        Assert.True(GamesManager.Instance.playing);
        // The two runs make 302 s, which passes the 300 s clock, so the game has stopped.
        Engine.Run(150f);
        Assert.False(GamesManager.Instance.playing);
        Assert.Equal("Time is up. Try again!", GuideText);
    }

    /// <summary>
    /// The doubled (Clone) suffix is part of the scene object's name as spawned.
    /// </summary>
    const string NT = "ImageTargetGame/NewThirdPersonObj(Clone)/NewThirdPersonScene1(Clone)(Clone)/";

    [Fact]
    public void NewThirdPersonWalksToATapAcceptsOnlyTheRightContainerAndALastDeliveryDuringTheTimeoutWaitAdvancesOneLevel()
    {
        Play("NEWTHIRDPERSON");
        // A tap on the ground at 0,0,2 (seen from the AR camera) walks the player there.
        Input.Tap(960, 727);
        // Only 0.5 s passes, so the walk is still under way when the off-ground tap comes; 2.5 s
        // in all then brings the player to 0,0,2.
        Engine.Run(0.5f);
        // A tap right of the ground (x = 9), where the ray meets no collider, doesn't turn the walk.
        Input.Tap(1800, 540);
        Engine.Run(2f);
        Assert.True(Vector3.Distance(GameObject.Find(NT + "Player").transform.position, new Vector3(0, 0, 2)) < 0.1f);
        // News dropped into glass leaves the counter at 0; paper then raises it to 1.
        Touch(NT + "Player", NT + "news(Clone)");
        Touch(NT + "Player", NT + "glass");
        Assert.Equal("0", Text("Canvas/NewThirdPersonCanv(Clone)/CounterPoints/current"));
        Touch(NT + "Player", NT + "paper");
        Assert.Equal("1", Text("Canvas/NewThirdPersonCanv(Clone)/CounterPoints/current"));
        Touch(NT + "Player", NT + "jar(Clone)");
        // Picks up the jar and waits 25.5 s before the glass drop. The drop then gets 8 s, after
        // which the game still plays, at currentLevel 1 with a total of 4.
        Engine.Run(25.5f);
        Touch(NT + "Player", NT + "glass", 8f);
        var data = GamesManager.Instance.GetGameData<NewThirdPersonGameData>();
        Assert.True(GamesManager.Instance.playing);
        Assert.Equal(1, data.currentLevel);
        Assert.Equal("4", Text("Canvas/NewThirdPersonCanv(Clone)/CounterPoints/total"));
    }

    [Fact]
    public void NewThirdPersonDrawsEveryThingOfAGroup()
    {
        // The tutorial edit puts box next to news in the first group, cuts the first level's
        // object amount from 2 to 1, and empties Targets1.
        System.Func<string, string> tutorial = t => t.Replace("\"Targets0\": [\"news\"]", "\"Targets0\": [\"news\", \"box\"]")
            .Replace("\"ObjectsAmountLvl\": [\"2\", \"4\"]", "\"ObjectsAmountLvl\": [\"1\", \"4\"]").Replace("\"Targets1\": [\"jar\"]", "\"Targets1\": []");
        bool boxDrawn = false;
        Play("NEWTHIRDPERSON", tutorial);
        var controller = GamesManager.Instance.GetCurrentGame<NewThirdPersonGame>().gameController;
        // Runs Init again, up to ten times with 1 s of frames each, until a box clone appears.
        // Init is a coroutine, so it is started on the manager's loader and advanced by the
        // frames.
        for (int i = 0; i < 10 && !boxDrawn; i++)
        {
            GamesManager.Instance.ManagerLoader.StartCoroutine(controller.Init());
            Engine.Run(1f);
            boxDrawn = GameObject.Find(NT + "box(Clone)") != null;
        }
        Assert.True(boxDrawn);
    }

    /// <summary>
    /// The level number and (Clone)(Clone) are appended to this prefix, so level one's objects live
    /// under LandingLevel1(Clone)(Clone).
    /// </summary>
    const string NL = "ImageTargetGame/LandingObj(Clone)/LandingLevel";

    [Fact]
    public void NewLandingBirdsCostFuelTheGroundLosesAndThePadWins()
    {
        Play("NEWLANDING");
        Engine.Run(4.2f);
        var bar = GameObject.Find("Canvas/LandingCanv(Clone)/FuelBar/progressBar").GetComponent<Image>();
        float before = bar.fillAmount;
        // A bird hit with only 0.05 s of frames must take between 0.1 and 0.11 of the fuel bar.
        // The short wait keeps the ongoing burn from adding to the drop.
        Touch(NL + "1(Clone)(Clone)/nau", NL + "1(Clone)(Clone)/birds/obst(Clone)", 0.05f);
        Assert.InRange(before - bar.fillAmount, 0.1f, 0.11f);
        // Touching the pad moves the game to level 1, and the level-two scene is then the one
        // whose ground ends the game.
        Touch(NL + "1(Clone)(Clone)/nau", NL + "1(Clone)(Clone)/pad", 4.5f);
        Assert.Equal(1, GamesManager.Instance.GetGameData<NewLandingGameData>().currentLevel);
        Touch(NL + "2(Clone)(Clone)/nau", NL + "2(Clone)(Clone)/ground", 5f);
        Assert.False(GamesManager.Instance.playing);
        Assert.Equal("Oh no, you lost. Try again!", GuideText);
    }

    /// <summary>
    /// The Runner lives on the canvas, not under the image target; its panel, stars and background
    /// are found below this prefix.
    /// </summary>
    const string RV = "Canvas/ScrollerGameVertical(Clone)/";

    [Fact]
    public void RunnerIsSteeredByAMovingTouchScoresItemsOnceFloorsAtZeroSellsPartsAndLaunchesByTheirTiersAndSellsThemAgainWhenStartedAgain()
    {
        Play("RUNNER");
        var game = GamesManager.Instance.GetCurrentGame<RunnerGame>();
        var ship = game.GetGameCanv().GetComponentInChildren<ControllerScr>(true);
        var scroller = GameObject.Find(RV + "BckGnd").GetComponent<Done_BGScroller>();
        var ignition = GameObject.Find(RV + "Panel(Clone)/Ignició").GetComponent<Button>();
        // With no parts bought, ignition sets the scroll speed to 3500. After motor1 is bought it
        // sets 5500.
        ignition.onClick.Invoke();
        Assert.Equal(3500, scroller.getSpeed());
        // A held touch moving up steers the ship up; held still, it stays.
        Input.Hold(960, 300);
        Engine.Frame();
        Input.Move(960, 400);
        Engine.Run(0.2f);
        Input.Release();
        Engine.Frame();
        Assert.Equal(10f, ship.transform.localPosition.y);
        // A rock from the asset bundle, given an items component, is sent straight to the ship.
        // The star count must stay at 0, and the collider is switched off so the rock can't score
        // a second time.
        var rock = Object.Instantiate(GamesManager.Instance.assetBundle.LoadAsset<GameObject>("rock"), game.GetGameCanv().transform);
        rock.AddComponent<items>();
        ship.SendMessage("OnTriggerEnter", rock.GetComponent<Collider>());
        Assert.Equal("0", Text(RV + "Stars"));
        Assert.False(rock.GetComponent<Collider>().enabled);
        // A score of 150 minus the motor's price leaves the 50 stars read after buying motor1.
        ship.puntuacio = 150;
        Engine.Run(45f);
        GameObject.Find(RV + "Panel(Clone)/Motor1/motor1").GetComponent<Button>().onClick.Invoke();
        Assert.Equal("50", Text(RV + "Stars"));
        Assert.True(GameObject.Find(RV + "Panel(Clone)/Motor1/Panel/bought").activeSelf);
        ignition.onClick.Invoke();
        Assert.Equal(5500, scroller.getSpeed());
        // Started again, the ship is back to tier 1 and the motor is sold again once the score affords it.
        GamesManager.Instance.StopGame();
        GamesManager.Instance.StartGame();
        var motor1 = game.GetGameCanv().transform.Find("Panel(Clone)/Motor1/Panel");
        Assert.False(motor1.Find("bought").gameObject.activeSelf);
        // After the restart the score is 150 again, and a rock pickup must hide the motor1 panel.
        ship.puntuacio = 150;
        rock = Object.Instantiate(GamesManager.Instance.assetBundle.LoadAsset<GameObject>("rock"), game.GetGameCanv().transform);
        rock.AddComponent<items>();
        ship.SendMessage("OnTriggerEnter", rock.GetComponent<Collider>());
        Assert.False(motor1.gameObject.activeSelf);
    }

    /// <summary>
    /// The path prefix of the 3D runner's clone under the game's image target.
    /// </summary>
    const string RW = "ImageTargetGame/Runner3DObj(Clone)/";

    [Fact]
    public void Runner3DPointsGameIsWonByPickupsAndARockAfterTheUnhurtTimeCostsTheLastLife()
    {
        // The tutorial edit makes the win condition 2 points instead of 5 time units, sets the
        // first level's good-obstacle chance to 100, and moves the small-obstacle chance of 100 to
        // level two.
        System.Func<string, string> tutorial = t => t.Replace("\"Time\", \"amountToWin\": [\"5\"", "\"Points\", \"amountToWin\": [\"2\"").Replace("\"goodObsProb\": [\"0\", \"0\"]", "\"goodObsProb\": [\"100\", \"0\"]")
            .Replace("\"smallObsProb\": [\"100\", \"0\"]", "\"smallObsProb\": [\"0\", \"100\"]");
        Play("RUNNER3D", tutorial);
        // Each round, Point1 first touches Respawn and then the player, and the two rounds give
        // the 2 points the edited goal asks for.
        for (int i = 0; i < 2; i++)
        {
            Touch(RW + "Wheel/Point1", RW + "Respawn");
            Touch(RW + "Wheel/Point1", RW + "Player");
        }
        Assert.Equal("2", Text("Canvas/Runner3DCanv(Clone)/Points/current"));
        Engine.Run(2.5f);
        var data = GamesManager.Instance.GetGameData<Runner3DGameData>();
        Assert.Equal(1, data.currentLevel);
        // Point2 touches Respawn, then the player twice in a row, which leaves one life.
        Touch(RW + "Wheel/Point2", RW + "Respawn");
        Touch(RW + "Wheel/Point2", RW + "Player");
        Touch(RW + "Wheel/Point2", RW + "Player");
        Assert.Equal("1", Text("Canvas/Runner3DCanv(Clone)/Lives/quantity"));
        // After 2 s, one more hit with 3 s of frames ends the game as a loss.
        Engine.Run(2f);
        Touch(RW + "Wheel/Point2", RW + "Player", 3f);
        Assert.False(GamesManager.Instance.playing);
        Assert.Equal("Oh no, you lost. Try again!", GuideText);
    }
}
