/*
 * Holds the Runner3D settings read from JSON: a few single values plus per-level lists that other
 * components index with the game data's currentLevel, so each list needs an entry for every level
 * played. ParseGameData fills the properties in one pass, and ReturnGuanyar exposes the parsed
 * Guanyar value.
 */
using System.Collections.Generic;
using LitJson;
using Random = UnityEngine.Random;

public class Runner3DGameData : IGameData
{
    public enum TypeOfGame { Time, Points };

    public Runner3DGameData()
    {
    }

    public TypeOfGame typeOfGame { get; private set; }

    public List<int> amountToWin { get; private set; }
    public int lifesAmount { get; private set; }

    public int guanyar { get; private set; }

    /// <summary>
    /// Each probability is a percentage that Runner3DObstacle compares against a roll of 0 to 99,
    /// so 30 gives about a 30% chance at that level.
    /// </summary>
    public List<float> goodObsProb { get; private set; }

    public List<float> lifeObsProb { get; private set; }

    public List<float> smallObsProb { get; private set; }

    public List<float> bigObsProb { get; private set; }

    public List<float> torqueAcceleration { get; private set; }

    public List<float> torqueSpeedLimit { get; private set; }

    public List<float> torqueSpeedTarget { get; private set; }

    public List<float> crashWaitTime { get; private set; }

    /// <summary>
    /// The factor compounds across crashes: two crashes at 0.9 leave the speed target at 0.81 of
    /// its value.
    /// </summary>
    public List<float> crashSpeedReductionFactor { get; private set; }

    public List<float> initLerpVelocityTime { get; private set; }

    public List<float> inmortalDelay { get; private set; }

    public int goodObsTypeAmount { get; private set; }

    /// <summary>
    /// Keys are parsed in order, so non-numeric text makes int.Parse throw partway through, and the
    /// properties after that key keep their previous values.
    /// </summary>
    public override void ParseGameData(JsonData jsonData)
    {
        guanyar = int.Parse(ParseGameParameter(jsonData, "Guanyar", true));
        lifesAmount = int.Parse(ParseGameParameter(jsonData, "livesAmount", true));
        lifeObsProb = ParseFloatList(jsonData, "lifeObsProb");
        goodObsTypeAmount = int.Parse(ParseGameParameter(jsonData, "goodObsTypeAmount", true));
        goodObsProb = ParseFloatList(jsonData, "goodObsProb");
        smallObsProb = ParseFloatList(jsonData, "smallObsProb");
        bigObsProb = ParseFloatList(jsonData, "bigObsProb");
        torqueAcceleration = ParseFloatList(jsonData, "torqueAcceleration");
        torqueSpeedLimit = ParseFloatList(jsonData, "torqueSpeedLimit");
        crashWaitTime = ParseFloatList(jsonData, "crashWaitTime");
        crashSpeedReductionFactor = ParseFloatList(jsonData, "crashSpeedReductionFactor");
        initLerpVelocityTime = ParseFloatList(jsonData, "initLerpVelocityTime");
        torqueSpeedTarget = ParseFloatList(jsonData, "torqueSpeedTarget");
        inmortalDelay = ParseFloatList(jsonData, "inmortalDelay");
        // Only the exact string "Points" selects Points; any other value, including a different
        // letter case, gives Time.
        typeOfGame = ParseGameParameter(jsonData, "typeOfGame", false) == "Points" ? TypeOfGame.Points : TypeOfGame.Time;
        amountToWin = ParseIntList(jsonData, "amountToWin");
    }

    public override int ReturnGuanyar()
    {
        return guanyar;
    }

}
