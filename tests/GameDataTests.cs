/*
 * Checks IGameData's level bookkeeping on small hand-written Mech JSON, and checks the missions'
 * tutorial numbers under a culture whose decimal mark is a comma. Both helpers run
 * ParseBasicGameData and then ParseGameData on the same JsonData, so the shared fields and the
 * game's own fields come from one document.
 */
using System.Globalization;
using System.IO;
using LitJson;
using Xunit;

/// <summary>IGameData's level bookkeeping on a mission's tutorial JSON, and the games' numbers read from it.</summary>
public class GameDataTests : EngineTest
{
    /// <summary>
    /// Wraps the given objects into {"Mech":[...]}, so a test writes only the mechanics entries,
    /// read by EmptyExampleGameData.
    /// </summary>
    static EmptyExampleGameData Parse(string mech)
    {
        var data = new EmptyExampleGameData();
        JsonData json = JsonMapper.ToObject("{\"Mech\":[" + mech + "]}");
        data.ParseBasicGameData(json);
        data.ParseGameData(json);
        return data;
    }

    [Fact]
    public void LevelsAreOneMoreThanTheTextsAndAdvanceThroughThem()
    {
        // Two texts give levelsAmount 3, one more than the texts.
        var data = Parse("{\"NextLevelsTexts\":[\"one\",\"two\"],\"finalVictoryTime\":\"2.5\",\"Guanyar\":\"3\",\"TotalTimeLvl\":[\"10\",\"20\",\"30\"]}");
        Assert.Equal(3, data.levelsAmount);
        Assert.Equal(2.5f, data.finalVictoryTime);
        Assert.Equal(3, data.ReturnGuanyar());
        Assert.Equal(new[] { 10, 20, 30 }, data.totalTimeLvl);
        Assert.True(data.checkMoreLevels());
        // Each call returns the next text and raises currentLevel, from 0 to 1 to 2. At 2 of 3
        // levels checkMoreLevels turns false, and FinishGame sets currentLevel back to 0.
        Assert.Equal("one", data.IncreaseNextLevelText());
        Assert.Equal("two", data.IncreaseNextLevelText());
        Assert.Equal(2, data.currentLevel);
        Assert.False(data.checkMoreLevels());
        data.FinishGame();
        Assert.Equal(0, data.currentLevel);
    }

    [Fact]
    public void MissingTextsAndTimeGiveNoLevelsAndZeroTime()
    {
        var data = Parse("{\"Guanyar\":\"1\"}");
        Assert.Equal(0, data.levelsAmount);
        Assert.Equal(0f, data.finalVictoryTime);
        Assert.False(data.checkMoreLevels());
        Assert.Empty(data.totalTimeLvl);
    }

    /// <summary>The mission's game data parsed as GamesManager parses it, its tutorial JSON's text first replaced.</summary>
    static T Mission<T>(string id, string from = "", string to = "") where T : IGameData, new()
    {
        string text = File.ReadAllText(Path.Combine(Root, "stubs", "Server", "content", id + "tutorial.json"));
        // An empty from means no edit. Otherwise a plain text replace, which must match the file's
        // exact spacing.
        JsonData json = JsonMapper.ToObject(from == "" ? text : text.Replace(from, to));
        var data = new T();
        data.ParseBasicGameData(json);
        data.ParseGameData(json);
        return data;
    }

    [Fact]
    public void TheGamesDotDecimalsReadTheSameOnADeviceWhoseLocaleWritesDecimalCommas()
    {
        var culture = CultureInfo.CurrentCulture;
        // InvariantCulture is read-only, so a clone is changed instead. Under these separators,
        // "2.5" read with the current culture would become 25.
        var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = ".";
        CultureInfo.CurrentCulture = comma;
        try
        {
            Assert.Equal(0.5f, Mission<BasketGameData>("BASKET").reloadTime);
            Assert.Equal(0.5f, Mission<NewBasketGameData>("NEWBASKET").reloadTime);
            Assert.Equal(2.5f, Mission<CLYGameData>("CLY", "\"nauFillSpeed\": \"5\"", "\"nauFillSpeed\": \"2.5\"").nauFillSpeed);
            Assert.Equal(2.5f, Mission<CastlevsCastleGameData>("CASTLEVSCASTLE", "\"SoldierVel\": \"5\"", "\"SoldierVel\": \"2.5\"").SoldierVel);
            Assert.Equal(3.6f, Mission<JengaGameData>("JENGA").BadBrickSpeed);
            Assert.Equal(1.5f, Mission<SpreadGameData>("SPREAD").bombEffectArea);
            Assert.Equal(0.1f, Mission<NewLandingGameData>("NEWLANDING").upVelocity);
            var shooter = Mission<FilledShooterGameData>("FILLEDSHOOTER", "\"finalVictoryTime\": \"2\"", "\"finalVictoryTime\": \"2.5\"");
            Assert.Equal(0.05f, shooter.shootDelay);
            Assert.Equal(2.5f, shooter.finalVictoryTime);
            Assert.Equal(1.5f, Mission<CatcherGameData>("CATCHER", "[\"1\", \"1\"]", "[\"1.5\", \"1\"]").PointsVelocityLvl[0]);
        }
        finally
        {
            // Restored in finally so later tests run under the original culture even when an
            // assertion fails.
            CultureInfo.CurrentCulture = culture;
        }
    }
}
