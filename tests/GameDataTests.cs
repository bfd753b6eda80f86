using LitJson;
using Xunit;

/// <summary>IGameData's level bookkeeping on a mission's tutorial JSON.</summary>
public class GameDataTests
{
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
        var data = Parse("{\"NextLevelsTexts\":[\"one\",\"two\"],\"finalVictoryTime\":\"2.5\",\"Guanyar\":\"3\",\"TotalTimeLvl\":[\"10\",\"20\",\"30\"]}");
        Assert.Equal(3, data.levelsAmount);
        Assert.Equal(2.5f, data.finalVictoryTime);
        Assert.Equal(3, data.ReturnGuanyar());
        Assert.Equal(new[] { 10, 20, 30 }, data.totalTimeLvl);
        Assert.True(data.checkMoreLevels());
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
}
