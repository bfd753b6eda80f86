using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Vuforia;
using Xunit;

/// <summary>
/// The Catcher, Jenga, FilledShooter and CLY missions played in the AR scene as the start joins
/// them: the mission's files placed as the download leaves them, the target found, the guide's Go,
/// then the game's input.
/// </summary>
public class CatcherJengaShooterCLYTests : MenuTest
{


    /// <summary>The start's touch: OnTriggerEnter, and OnCollisionEnter when neither collider is a trigger.</summary>
    static void Touch(GameObject target, GameObject other)
    {
        var collider = other.GetComponent<Collider>();
        target.SendMessage("OnTriggerEnter", collider);
        if (!collider.isTrigger && !target.GetComponent<Collider>().isTrigger) target.SendMessage("OnCollisionEnter", new Collision(collider));
        Engine.Frame();
    }

    static void Tap(float x, int frames = 1)
    {
        for (int i = 0; i < frames; i++) { Input.Tap(x, 500); Engine.Frame(); }
    }

    [Fact]
    public void CatcherIsWonByCatchingTheGoodAndDiscardingTheBad()
    {
        Play("CATCHER");
        for (int level = 0; level < 2; level++)
        {
            Assert.Equal(level, GamesManager.Instance.GetGameData<CatcherGameData>().currentLevel);
            for (int i = 0; i < 2; i++) { Tap(level == 0 ? 100 : 1800); Engine.Run(0.3f); }
            Engine.Run(4.5f);
        }
        Assert.Equal("All levels done!", ScreenText);
        Engine.Run(6f);
        Assert.Equal("Well done, you won!", GuideText);
    }

    [Fact]
    public void CatcherSpawnsEveryAgentKindAndWrongThrowsLoseAtZeroPoints()
    {
        Play("CATCHER");
        var spawn = GameObject.Find("ImageTargetGame/CatcherObj(Clone)/CatcherScene1(Clone)(Clone)/Generator/Spawn").transform;
        var generator = spawn.parent.gameObject;
        // Each round spawns a good agent; discarding it costs a point, catching it gives one back.
        for (int i = 0; i < 12; i++)
        {
            generator.SendMessage(i % 2 == 0 ? "RightScreenTouched" : "LeftScreenTouched");
            Engine.Run(1f);
        }
        var kinds = spawn.Cast<Transform>().Select(t => t.name).Distinct().ToList();
        Assert.Contains("GoodAgent1(Clone)", kinds);
        Assert.Contains("GoodAgent2(Clone)", kinds);
        Assert.True(GamesManager.Instance.playing);
        Tap(1800); Engine.Run(0.3f);
        Tap(1800); Engine.Run(5f);
        Assert.Equal("Oh no, you lost. Try again!", GuideText);
    }

    /// <summary>A tap on a brick of the tower's bottom row, the device looking at it end-on from -x: 960 is the middle brick, 850 the +z one, 1070 the -z one.</summary>
    static void TapBrick(float x)
    {
        Camera.main.transform.position = new Vector3(-10, 0.5f, 0);
        Camera.main.transform.LookAt(new Vector3(0, 0.5f, 0));
        Input.Tap(x, 540);
        Engine.Frame();
    }

    [Fact]
    public void JengaIsWonByPullingTheFruitBricks()
    {
        Play("JENGA");
        for (int level = 1; level <= 2; level++)
        {
            var bottom = GameObject.Find("ImageTargetGame/JengaObj(Clone)/JengaScene" + level + "(Clone)(Clone)/JengaBottom").transform;
            Assert.Equal(3, bottom.childCount);
            // Tower 2 leaves its EMPTY position in the second row open.
            Assert.Equal(level == 1 ? 3 : 2, bottom.GetChild(1).childCount);
            TapBrick(level == 1 ? 960 : 850);
            Engine.Run(0.5f);
            Assert.Equal(level == 1 ? "Well done, you found an apple!" : "Well done, you found a pear!", ScreenText);
            Engine.Run(4.5f);
        }
        Engine.Run(6f);
        Assert.Equal("Well done, you won!", GuideText);
    }

    [Fact]
    public void JengaBombBlocksLaterPullsAndTheTimeRunningOutLoses()
    {
        Play("JENGA");
        var scene = GameObject.Find("ImageTargetGame/JengaObj(Clone)/JengaScene1(Clone)(Clone)").transform;
        var game = GamesManager.Instance.GetCurrentGame<JengaGame>();
        var row = scene.Find("JengaBottom/New Game Object");
        TapBrick(1070);
        Engine.Run(0.5f);
        Assert.Equal("Oh no, a bomb!", ScreenText);
        Assert.False(game.gameController.canPullBricks);
        TapBrick(960);
        Engine.Run(2f);
        Assert.True(row.Find("BrickGood(Clone)").gameObject.activeSelf);
        Engine.Run(12.5f);
        Assert.Equal("Time is up!", ScreenText);
        Engine.Run(5f);
        Assert.Equal("Oh no, you lost. Try again!", GuideText);
    }

    static System.Collections.Generic.List<GameObject> Bullets()
    {
        return GameObject.Find("ImageTargetGame/FilledShooterObj(Clone)").transform.Cast<Transform>()
            .Where(t => t.tag == "Bullet" && t.gameObject.activeSelf).Select(t => t.gameObject).ToList();
    }

    [Fact]
    public void FilledShooterIsWonByFillingTheTargets()
    {
        Play("FILLEDSHOOTER");
        Engine.Run(1f);
        for (int level = 1; level <= 2; level++)
        {
            foreach (var target in GameObject.FindGameObjectsWithTag("Target").ToList())
            {
                Tap(960, 2); Engine.Run(0.1f);
                Touch(target, Bullets().Last());
                Touch(target, Bullets().Last());
                Assert.True(target.transform.parent.Find("AspectReady").gameObject.activeSelf);
            }
            Engine.Run(level == 1 ? 2.5f : 0.5f);
        }
        Assert.Equal("All targets filled!", ScreenText);
        Engine.Run(6f);
        Assert.Equal("Well done, you won!", GuideText);
    }

    [Fact]
    public void FilledShooterBulletsLiveTheirWholeTimeAndAimingAtTheFillerRefills()
    {
        Play("FILLEDSHOOTER");
        // A shot fired late in the pool's first bullet life time still flies its whole life time.
        Engine.Run(2f);
        var bar = GameObject.Find("Canvas/FilledShooterCanv(Clone)/DiscreteBar/progressBar").GetComponent<Image>();
        Tap(960, 4);
        Assert.Equal(0f, bar.fillAmount);
        var bullets = Bullets();
        Assert.Equal(3, bullets.Count);
        Engine.Run(1.5f);
        Assert.All(bullets, b => Assert.True(b.gameObject.activeSelf));
        // The device tilts to the filler station; the screen held there refills a shot a frame after the first.
        GamesManager.Instance.ManagerLoader.ARCamera.transform.LookAt(new Vector3(5, 0, 0));
        Input.Hold(960, 540);
        Engine.Run(0.15f);
        Input.Release();
        Engine.Frame();
        Assert.Equal(2f / 3f, bar.fillAmount, 3);
    }

    [Fact]
    public void FilledShooterHandsOutANewBulletForEachShotPastItsPoolAndRefillsAtItsFillVelocity()
    {
        Play("FILLEDSHOOTER", t => t.Replace("\"bulletLifeTime\": \"3\"", "\"bulletLifeTime\": \"60\"").Replace("\"fillVelocity\": \"0.05\"", "\"fillVelocity\": \"0.5\"")
            .Replace("\"totalMunition\": [\"3\"", "\"totalMunition\": [\"502\"").Replace("\"levelsTime\": [\"20\"", "\"levelsTime\": [\"60\""));
        // A shot a frame: the pool's 500 bullets, then two of their own.
        Tap(960, 504);
        Assert.Equal(502, Bullets().Count);
        // Aimed at the filler station, the screen held for 0.6 s refills one shot a 0.5 s.
        var bar = GameObject.Find("Canvas/FilledShooterCanv(Clone)/DiscreteBar/progressBar").GetComponent<Image>();
        GamesManager.Instance.ManagerLoader.ARCamera.transform.LookAt(new Vector3(5, 0, 0));
        Input.Hold(960, 540);
        Engine.Run(0.6f);
        Input.Release();
        Engine.Frame();
        Assert.Equal(1f / 502, bar.fillAmount, 5);
    }

    [Fact]
    public void CLYIsWonByRefuellingInThePortWithTheLoad()
    {
        Play("CLY");
        for (int level = 1; level <= 2; level++)
        {
            var scene = GameObject.Find("ImageTargetGame/CLYObj(Clone)/CLYScene" + level + "(Clone)(Clone)").transform;
            Engine.Run(1f);
            Touch(scene.Find("port").gameObject, scene.Find("nau").gameObject);
            Assert.NotNull(scene.Find("load"));
            Assert.False(scene.Find("load").GetComponent<Rigidbody>().isKinematic);
            Engine.Run(4.5f);
        }
        Assert.Equal("All loads delivered!", ScreenText);
        Engine.Run(6f);
        Assert.Equal("Well done, you won!", GuideText);
    }

    [Fact]
    public void CLYLeavingThePortBeforeTheTankIsFullDoesNotWinAndEmptyFuelLoses()
    {
        Play("CLY");
        var scene = GameObject.Find("ImageTargetGame/CLYObj(Clone)/CLYScene1(Clone)(Clone)").transform;
        var controller = GamesManager.Instance.GetCurrentGame<CLYGame>().gameController;
        Engine.Run(4f);
        Touch(scene.Find("port").gameObject, scene.Find("nau").gameObject);
        Assert.True(controller.fillingfuel);
        Engine.Run(0.2f);
        scene.Find("port").SendMessage("OnTriggerExit", scene.Find("nau").GetComponent<Collider>());
        Assert.False(controller.fillingfuel);
        Engine.Run(3f);
        Assert.Equal(0, GamesManager.Instance.GetGameData<CLYGameData>().currentLevel);
        Tap(100); Tap(1800);
        Engine.Run(9f);
        Assert.Equal("Oh no, you lost. Try again!", GuideText);
    }
}
