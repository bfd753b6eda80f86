/*
 * Plays four AR mini-games from their missions and checks scores, round results and the guide's
 * closing lines. Each test starts a game with the base class's Play helper and then advances time
 * with Engine.Run, so the waits between steps follow the games' own timers. Collisions are sent by
 * hand with SendMessage to OnTriggerEnter or OnTriggerStay, carrying the other object's collider.
 * Spread's bombs are taps whose screen position picks the ground point. Objects are found by full
 * hierarchy paths under ImageTargetGame and each game's canvas, so renaming a prefab or clone
 * breaks these lookups.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Vuforia;
using Xunit;

/// <summary>
/// Basket, NewBasket, Castle vs Castle and Spread played from their missions in the AR scene, as
/// the start joins them: the guide's Go starts the game; hits reach it as OnTriggerEnter/Stay,
/// Spread's bombs as taps.
/// </summary>
public class BasketCastleSpreadTests : MenuTest
{


    static GameObject Obj(string path) { return GameObject.Find(path); }
    /// <summary>
    /// The object at other supplies the collider passed in the message. OnTriggerEnter is the
    /// default, and the castle tests pass OnTriggerStay.
    /// </summary>
    static void Hit(string path, string other, string message = "OnTriggerEnter") { Obj(path).SendMessage(message, Obj(other).GetComponent<Collider>()); }

    /// <summary>
    /// Path prefix of the Basket game under the game's image target.
    /// </summary>
    const string B = "ImageTargetGame/Basket(Clone)/";

    /// <summary>Throws the round's three coins; the counts are set on the baskets as DragAndThrow leaves them.</summary>
    static void BasketRound(int blue, int orange, int green)
    {
        // Each of the three taps throws a coin, followed by 0.6 s. The counts are then written
        // straight into the TextMesh of baskets 1, 2 and 3, in blue, orange, green order. The last
        // 3.5 s let the round be judged.
        for (int i = 0; i < 3; i++) { Input.Tap(1, 1); Engine.Run(0.6f); }
        int[] counts = { blue, orange, green };
        for (int i = 0; i < 3; i++) Obj(B + (i + 1) + "(Clone)/count").GetComponent<TextMesh>().text = counts[i].ToString();
        Engine.Run(3.5f);
    }

    /// <summary>
    /// Presses the results canvas's button to start the next round.
    /// </summary>
    static void NextRound() { Obj("Canvas/BaketCanv(Clone)/Button").GetComponent<Button>().onClick.Invoke(); Engine.Run(0.5f); }

    [Fact]
    public void BasketCountsACoinPerBasketJudgesEachRoundByMarginAndEndsAfterThree()
    {
        Play("BASKET");
        Input.Tap(1, 1);
        Engine.Run(0.1f);
        // The same coin touches basket 2 and then basket 3. Only the first counts, so basket 3
        // stays at "0".
        Hit(B + "coin(Clone)", B + "2(Clone)");
        Hit(B + "coin(Clone)", B + "3(Clone)");
        Assert.Equal("1", Obj(B + "2(Clone)/count").GetComponent<TextMesh>().text);
        Assert.Equal("0", Obj(B + "3(Clone)/count").GetComponent<TextMesh>().text);
        BasketRound(4, 2, 1);
        Assert.Equal("Blue wins!", ScreenText);
        // After 4, 2, 1 blue wins, the 4 marker on 1-R is shown and the 5 marker is not. No object
        // tagged groc is left.
        Assert.True(Obj(B + "1-R(Clone)/4").activeSelf);
        Assert.False(Obj(B + "1-R(Clone)").transform.Find("5").gameObject.activeSelf);
        Assert.Empty(GameObject.FindGameObjectsWithTag("groc"));
        NextRound();
        // 3, 2, 2 ends in a draw although blue has the most coins, and 0, 3, 3 is a loss for blue.
        BasketRound(3, 2, 2);
        Assert.Equal("A draw!", ScreenText);
        NextRound();
        BasketRound(0, 3, 3);
        Assert.Equal("Blue loses!", ScreenText);
        NextRound();
        // After the third round's button, four seconds let the game end: playing is false and the
        // guide gives its closing line.
        Engine.Run(4f);
        Assert.False(GamesManager.Instance.playing);
        Assert.Equal("The three rounds are over. Thanks for throwing!", GuideText);
    }

    [Fact]
    public void BasketByPointsShowsTheLeaderAndADrawOnATie()
    {
        // The mission's Punts setting is changed from no to si. Then 1, 3, 2 is won by orange, and
        // 2, 2, 0 is a draw.
        Play("BASKET", t => t.Replace("\"Punts\": \"no\"", "\"Punts\": \"si\""));
        BasketRound(1, 3, 2);
        Assert.Equal("Orange wins!", ScreenText);
        NextRound();
        BasketRound(2, 2, 0);
        Assert.Equal("A draw!", ScreenText);
    }

    /// <summary>
    /// Path prefix of the NewBasket game's scene.
    /// </summary>
    const string N = "ImageTargetGame/NewBasketObj(Clone)/NewBasketScene";

    /// <summary>Throws the level's two balls; the i-th listed target gets the i-th ball.</summary>
    static void Throw(int level, params string[] targets)
    {
        // Each tap throws a ball, and the last SphereCollider in the scene is taken as the ball
        // just thrown and sent to the i-th target. With fewer targets than two, the remaining
        // balls hit nothing. The closing 3.2 s let the level end.
        var scene = GamesManager.Instance.GetCurrentGame<NewBasketGame>().gameController.currentGameScene;
        for (int i = 0; i < 2; i++)
        {
            Input.Tap(1, 1);
            Engine.Run(0.1f);
            var balls = scene.GetComponentsInChildren<SphereCollider>();
            if (i < targets.Length) scene.transform.Find(targets[i]).SendMessage("OnTriggerEnter", balls[balls.Length - 1]);
            Engine.Run(0.6f);
        }
        Engine.Run(3.2f);
    }

    [Fact]
    public void NewBasketIsWonByTheMostHitsWhenTheTimeEndsThenByTheHardConditionAndTheGuideFinishes()
    {
        Play("NEWBASKET");
        Assert.Equal("Throw into the basket you like best!", ScreenText);
        Input.Tap(1, 1);
        Engine.Run(0.1f);
        // The ball hits Blue and raises its count to 1. The 17.5 s that follow run out the level's
        // time.
        Hit(N + "1(Clone)(Clone)/Blue", N + "1(Clone)(Clone)/ball(Clone)");
        Assert.Equal("1", Obj(N + "1(Clone)(Clone)/Blue/count").GetComponent<TextMesh>().text);
        Engine.Run(17.5f);
        Assert.Equal("Blue got the most!", ScreenText);
        Engine.Run(1.5f);
        // currentLevel is 1 once the first level has ended, before any ball of the second is
        // thrown.
        Assert.Equal(1, GamesManager.Instance.GetGameData<NewBasketGameData>().currentLevel);
        Throw(2, "Red");
        Assert.Equal("Both levels done!", ScreenText);
        Engine.Run(6f);
        Assert.Equal("Well done, you won!", GuideText);
    }

    [Fact]
    public void NewBasketScoresABallOnceGoesOnOnADrawAndIsLostOnAnUnmetHardCondition()
    {
        Play("NEWBASKET");
        // A ball scores once, even on a second target.
        Input.Tap(1, 1);
        Engine.Run(0.1f);
        Hit(N + "1(Clone)(Clone)/Blue", N + "1(Clone)(Clone)/ball(Clone)");
        // The same ball then reaching Red adds nothing to Red.
        Hit(N + "1(Clone)(Clone)/Red", N + "1(Clone)(Clone)/ball(Clone)");
        Assert.Equal(0, GamesManager.Instance.GetCurrentGame<NewBasketGame>().gameController.GetTargetCurrentAmount("Red"));
        Engine.Run(0.6f);
        Input.Tap(1, 1);
        Engine.Run(0.1f);
        Hit(N + "1(Clone)(Clone)/Red", N + "1(Clone)(Clone)/ball(Clone)");
        var balls = GamesManager.Instance.GetCurrentGame<NewBasketGame>().gameController.currentGameScene.GetComponentsInChildren<SphereCollider>();
        // The path may find the first ball again, which has already scored. balls[1] is sent to
        // Red as well, so the second ball scores, leaving Blue and Red at one each and the level a
        // draw.
        Obj(N + "1(Clone)(Clone)/Red").SendMessage("OnTriggerEnter", balls[1]);
        Engine.Run(3.3f);
        Assert.Equal("A draw!", ScreenText);
        Engine.Run(1.5f);
        // In level 2, one ball in Blue and one in Red lose the game, and the guide names the
        // condition that was not met.
        Throw(2, "Blue", "Red");
        Engine.Run(3f);
        Assert.Equal("Now the red basket must get more!", GuideText);
        Assert.False(GamesManager.Instance.playing);
    }

    [Fact]
    public void NewBasketIsLostWithTooFewHits()
    {
        Play("NEWBASKET");
        // With no targets both balls miss, and the game is lost.
        Throw(1);
        Engine.Run(3f);
        Assert.Equal("No ball went in. Try again!", GuideText);
    }

    /// <summary>
    /// Path prefix of the castles: 1 is the one the spawn buttons serve, 2 the enemy's.
    /// </summary>
    const string C = "ImageTargetGame/CastlevsCastle(Clone)/Castle";

    static void Send(int soldiers)
    {
        // Each press of spawn1Btn makes a soldier that is then sent as touching the enemy castle,
        // with 0.2 s after each step.
        for (int i = 0; i < soldiers; i++)
        {
            Obj("Canvas/CastlevsCastleCanv(Clone)/spawn1/spawn1Btn").GetComponent<Button>().onClick.Invoke();
            Engine.Run(0.2f);
            Hit(C + "1/cast1(Clone)/soldier1(Clone)", C + "2/cast2(Clone)", "OnTriggerStay");
            Engine.Run(0.2f);
        }
    }

    static Slider TugOfWar { get { return Obj("Canvas/CastlevsCastleCanv(Clone)/Slider").GetComponent<Slider>(); } }

    [Fact]
    public void CastleVsCastleIsWonOverTwoLevelsBySoldiersReachingTheEnemyCastle()
    {
        Play("CASTLEVSCASTLE");
        Send(2);
        // Two soldiers at the enemy castle put the slider at 0.84, and a third wins level 1.
        Assert.Equal(0.84f, TugOfWar.value);
        Send(1);
        Assert.Equal("win1", Obj("Canvas/CastlevsCastleCanv(Clone)/EndState").GetComponent<Image>().sprite.name);
        Assert.Equal("Level 2: the castle fights back!", GuideText);
        Engine.Run(5f);
        Assert.Equal("state2_2", Obj("Canvas/CastlevsCastleCanv(Clone)/Slider/Handle Slide Area/Handle/State").GetComponent<Image>().sprite.name);
        // In level 2 the castle's Spawner holds 7 unit1 before any soldier is sent.
        Assert.Equal(7, Obj(C + "1/cast1(Clone)").GetComponent<Spawner>().unit1);
        Send(3);
        Engine.Run(5f);
        Assert.Equal("Well done, you won!", GuideText);
    }

    [Fact]
    public void CastleVsCastleIsLostByEnemiesAndARestartedMatchStartsLevel()
    {
        Play("CASTLEVSCASTLE");
        Send(2);
        // Stopping and restarting the game starts over: two soldiers give the same 0.84, with 8
        // unit1 left.
        GamesManager.Instance.StopGame();
        GamesManager.Instance.StartGame();
        Engine.Run(0.2f);
        Send(2);
        Assert.Equal(0.84f, TugOfWar.value);
        Assert.Equal(8, Obj(C + "1/cast1(Clone)").GetComponent<Spawner>().unit1);
        // Five times, 6 s are run and an enemy soldier is sent as reaching the player's castle.
        // After that the match is lost.
        for (int i = 0; i < 5; i++)
        {
            Engine.Run(6f);
            Hit(C + "2/cast2(Clone)/BadSoldier1(Clone)", C + "1/cast1(Clone)", "OnTriggerStay");
        }
        Engine.Run(4f);
        Assert.False(GamesManager.Instance.playing);
        Assert.Equal("Oh no, you lost. Try again!", GuideText);
    }

    [Fact]
    public void CastleVsCastleShooterFallsToTheStrikeThatTakesItBelowZeroAfterItsTargetIsGone()
    {
        Play("CASTLEVSCASTLE");
        // 11.5 s let the enemy spawn. Children 1 and 2 of the enemy castle are taken as its first
        // two soldiers.
        Engine.Run(11.5f);
        // The enemy's first two soldiers have marched into the shooter's range.
        var enemies = new[] { Obj(C + "2/cast2(Clone)").transform.GetChild(1).gameObject, Obj(C + "2/cast2(Clone)").transform.GetChild(2).gameObject };
        // Their positions are set by hand at x 10 and 15 before spawn2Btn adds the shooter.
        enemies[0].transform.position = new Vector3(10, 0, 0);
        enemies[1].transform.position = new Vector3(15, 0, 0);
        Obj("Canvas/CastlevsCastleCanv(Clone)/spawn2/spawn2Btn").GetComponent<Button>().onClick.Invoke();
        Engine.Run(0.5f);
        var shooter = Obj(C + "1/cast1(Clone)/shooter1(Clone)");
        // The second strikes the shooter; the shooter shoots the first again, which then reaches the castle and is gone.
        enemies[1].SendMessage("OnTriggerStay", shooter.GetComponent<Collider>());
        Engine.Run(1.3f);
        enemies[0].SendMessage("OnTriggerStay", Obj(C + "1/cast1(Clone)").GetComponent<Collider>());
        Engine.Run(0.1f);
        // Unity's == treats a destroyed object as null, so these checks tell whether the soldier
        // and the shooter were destroyed.
        Assert.True(enemies[0] == null);
        Assert.True(shooter != null);
        // The second's next strike takes the shooter below zero.
        Engine.Run(0.5f);
        Assert.True(shooter == null);
    }

    /// <summary>A tap dropping a bomb where the AR camera's ray hits (a ground point x, z is at 960 + 85·x, 540 + 85·z).</summary>
    static void Drop(float x, float y) { Input.Tap(x, y); Engine.Frame(); }

    /// <summary>
    /// Points text on Spread's score panel for the current level.
    /// </summary>
    static string Points { get { return Obj("Canvas/SpreadCanv(Clone)/Score/points").GetComponent<Text>().text; } }

    [Fact]
    public void SpreadScoresBlastsAndChainsGoesToTheNextLevelAtItsMinimumAndIsWonAfterTheLast()
    {
        Play("SPREAD");
        // Level 1: a bomb beside the character at x 1 catches it, whose blast catches the one at 2.5 (the
        // blast back at it scores nothing); a bomb beside the one at x -3 catches it.
        Drop(960, 540);
        // By the formula above, 960, 540 is ground point (0, 0) and 705, 642 is (-3, 1.2): (705 −
        // 960) / 85 = −3 and (642 − 540) / 85 = 1.2.
        Drop(705, 642);
        Engine.Run(2.2f);
        // Points reach 2 and then 3 as the blasts are scored, and 3 carries into the level total.
        Assert.Equal("2", Points);
        Engine.Run(2f);
        Assert.Equal("3", Points);
        Engine.Run(2.3f);
        Assert.Equal("Level 2!", ScreenText);
        Engine.Run(3f);
        Assert.Equal("3", Obj("Canvas/SpreadCanv(Clone)/Score/total").GetComponent<Text>().text);
        // Level 2: one bomb starts a chain through the row of three; the other falls far from anyone.
        Drop(662, 370);
        Drop(1300, 880);
        Engine.Run(8.5f);
        Assert.Equal("3", Points);
        Engine.Run(4f);
        Assert.Equal("Well done, every level is clear!", GuideText);
    }

    [Fact]
    public void SpreadSpendsNoBombOffTheGroundAndIsLostBelowTheLevelsMinimum()
    {
        Play("SPREAD");
        // 1800 gives x of about 9.9, off the ground, so no bomb is spent and bombs stays 2.
        Drop(1800, 540);
        Assert.Equal(2, Obj("ImageTargetGame/Spread(Clone)").GetComponent<SpreadManager>().bombs);
        Drop(705, 642);
        Drop(1300, 880);
        Engine.Run(2.5f);
        // Only the bomb at (-3, 1.2) catches a character. A score of 1 is below level 1's minimum,
        // so the game is lost.
        Assert.Equal("1", Points);
        Engine.Run(8.5f);
        Assert.Equal("Not enough explosions. Try again!", GuideText);
    }
}
