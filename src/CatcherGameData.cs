/*
 * Holds tuning values read from a JSON game configuration: a Guanyar integer, two counts, and
 * per-level lists of integers and floats. ParseGameData fills every property from the JsonData it
 * receives. ReturnGuanyar hands back the parsed Guanyar value through the IGameData override.
 * Every property has a private setter, so it changes only inside ParseGameData.
 */
using System.Collections.Generic;
using UnityEngine;
using SolsaVo;
using LitJson;

public class CatcherGameData : IGameData {
    public int guanyar { get; private set; }
    //Level data
    public List<int> MinPointsLvl { get; private set; }
    public List<int> TotalPointsLvl { get; private set; }
    public List<float> PointsVelocityLvl { get; private set; }
    public List<float> TotalTimeLvl { get; private set; }

    //Good and Bad obj levels parameters
    public List<float> GoodProbabilityLvl { get; private set; }

    //General and global gameplay parameters
    public int GoodDiferentAmount { get; private set; }
    public int BadDiferentAmount { get; private set; }
    //-------------------------------------------------------------------------------
    public CatcherGameData() { }

    public override void ParseGameData(JsonData jsonData) {
        // int.Parse throws if the parameter string is not a plain integer, so a malformed Guanyar
        // aborts the rest of the parsing and leaves the later properties unset.
        guanyar = int.Parse(ParseGameParameter(jsonData, "Guanyar", true));

        GoodDiferentAmount = int.Parse(ParseGameParameter(jsonData, "GoodDiferentAmount", true));
        BadDiferentAmount = int.Parse(ParseGameParameter(jsonData, "BadDiferentAmount", true));

        MinPointsLvl = ParseIntList(jsonData, "MinPointsLvl");
        TotalPointsLvl = ParseIntList(jsonData, "TotalPointsLvl");
        PointsVelocityLvl = ParseFloatList(jsonData, "PointsVelocityLvl");
        TotalTimeLvl = ParseFloatList(jsonData, "TotalTimeLvl");

        GoodProbabilityLvl = ParseFloatList(jsonData, "GoodProbabilityLvl");
    }

    public override int ReturnGuanyar() {
        return this.guanyar;
    }

}
