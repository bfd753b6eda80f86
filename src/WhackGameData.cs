/*
 * Reads the whack-a-mole settings from the mission's JSON into properties: a win value, a game
 * mode and twelve lists, nine of floats and three of ints. All setters are private, so
 * ParseGameData is the only writer and every value stays unset until it runs.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Whack-a-mole settings: the mode for the whole game and one entry per level in every list.
/// </summary>
public class WhackGameData : IGameData
{
    /// <summary>
    /// Time is the first member, so it is also gameType's value before parsing.
    /// </summary>
    public enum GameType { Time, Points };

    public int guanyar { get; private set; }
    public GameType gameType { get; private set; }

    public List<float> FrecuencyInitLvl { get; private set; }
    public List<float> FrecuencyIncLvl { get; private set; }
    public List<float> GoodProbabilityLvl { get; private set; }
    public List<float> InitSimultElementsLvl { get; private set; }
    public List<float> IncSimultElementsLvl { get; private set; }
    public List<float> InitAgentWaitTimeLvl { get; private set; }
    public List<float> InitAgentMinWaitTimeLvl { get; private set; }
    public List<float> DecAgentWaitTimeLvl { get; private set; }
    public List<float> TotalTimeLvl { get; private set; }
    public List<int> NumLivesLvl { get; private set; }
    public List<int> PointsToReachLvl { get; private set; }
    public List<int> InitPointsValueLvl { get; private set; }

    public WhackGameData() { }

    public override void ParseGameData(JsonData jsonData)
    {
        // int.Parse throws a FormatException when the Guanyar value is not a whole number, so
        // parsing stops before the mode and the lists are set.
        guanyar = int.Parse(ParseGameParameter(jsonData, "Guanyar", true));
        // Only the exact string "Points" selects Points; any other value falls back to Time.
        gameType = ParseGameParameter(jsonData, "GameType", false) == "Points" ? GameType.Points : GameType.Time;

        // Each list is read on its own; nothing here checks that their lengths agree with each
        // other or with the level count.
        FrecuencyInitLvl = ParseFloatList(jsonData, "FrecuencyInitLvl");
        FrecuencyIncLvl = ParseFloatList(jsonData, "FrecuencyIncLvl");
        GoodProbabilityLvl = ParseFloatList(jsonData, "GoodProbabilityLvl");
        InitSimultElementsLvl = ParseFloatList(jsonData, "InitSimultElementsLvl");
        IncSimultElementsLvl = ParseFloatList(jsonData, "IncSimultElementsLvl");
        InitAgentWaitTimeLvl = ParseFloatList(jsonData, "InitAgentWaitTimeLvl");
        InitAgentMinWaitTimeLvl = ParseFloatList(jsonData, "InitAgentMinWaitTimeLvl");
        DecAgentWaitTimeLvl = ParseFloatList(jsonData, "DecAgentWaitTimeLvl");
        TotalTimeLvl = ParseFloatList(jsonData, "TotalTimeLvl");
        NumLivesLvl = ParseIntList(jsonData, "NumLivesLvl");
        PointsToReachLvl = ParseIntList(jsonData, "PointsToReachLvl");
        InitPointsValueLvl = ParseIntList(jsonData, "InitPointsValueLvl");
    }

    /// <summary>
    /// Returns the parsed Guanyar value, which stays 0 if ParseGameData has not run.
    /// </summary>
    public override int ReturnGuanyar()
    {
        return guanyar;
    }
}
