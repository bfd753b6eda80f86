/*
 * Holds the game settings parsed from JSON: a Guanyar value, per-level target groups, and
 * per-level total times and object counts. The controller reads each list by
 * gameData.currentLevel. ParseGameData builds one GameLvlData per GameLvls entry through
 * ParseGameLvl.
 */
using System.Collections.Generic;
using LitJson;

public class NewThirdPersonGameData : IGameData
{
    public int guanyar { get; private set; }
    public List<float> TotalTimeLvl { get; private set; }
    public List<GameLvlData> gameLevels { get; private set; }    
    public List<float> LevelsTime { get; private set; }
    public List<int> ObjectsAmountLvl {get; private set;}
        

    public NewThirdPersonGameData() {}

    public override void ParseGameData(JsonData jsonData)
    {
        // int.Parse throws if the parameter is not an integer.
        guanyar = int.Parse(IGameData.ParseGameParameter(jsonData, "Guanyar"));
        
        JsonData jsonDataGameLevels = IGameData.GetBasicJsonData(jsonData, "GameLvls");

        gameLevels = new List<GameLvlData>();
        foreach(JsonData lvlData in jsonDataGameLevels)
        {
            gameLevels.Add(ParseGameLvl(lvlData));
        }

        // TotalTimeLvl and ObjectsAmountLvl need at least one entry per level, since they are
        // indexed by level.
        TotalTimeLvl = IGameData.ParseFloatList(jsonData, "TotalTimeLvl");
        ObjectsAmountLvl = IGameData.ParseIntList(jsonData, "ObjectsAmountLvl");
    }

    private GameLvlData ParseGameLvl(JsonData jsonData)
    {
        GameLvlData gameLvl;
        gameLvl = new GameLvlData();

        // Targets are read from numbered keys: with TargetsAmount 2 it reads TargetName0,
        // Targets0, TargetName1 and Targets1.
        gameLvl.TargetsAmount = int.Parse(IGameData.TryParseNonAbsolutePathGameParameter(jsonData, "TargetsAmount", false));        
        gameLvl.Targets = new List<TargetData>();
        // NameTargets is created empty here.
        gameLvl.NameTargets = new List<string>();

        for (int i = 0; i < gameLvl.TargetsAmount; i++)
        {
            TargetData aux;
            aux = new TargetData();

            aux.targetName = IGameData.TryParseNonAbsolutePathGameParameter(jsonData, "TargetName" + i.ToString(), false);
            aux.targetObjs = IGameData.ParseNotAbsolutePathGameArrayParameter(jsonData, "Targets" + i, false);
            gameLvl.Targets.Add(aux);
        }

        return gameLvl;
    }

    public override int ReturnGuanyar()
    {
        return guanyar;
    }

    /// <summary>
    /// These structs hold lists, so a copy of either shares the same lists.
    /// </summary>
    public struct GameLvlData
    {
        public int TargetsAmount;
        public List<TargetData> Targets;
        public List<string> NameTargets;        
    }

    public struct TargetData
    {
        public string targetName;
        public List<string> targetObjs;
    }
}
