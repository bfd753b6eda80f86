using System.Collections.Generic;
using LitJson;

/// <summary>
/// Settings for the platformer, one entry per level: the time of each try, the lives (tries) and
/// how much a puddle slows the player.
/// </summary>
public class Platform3DGameData : IGameData {
    public int guanyar { get; private set; }
    public List<float> TotalTimeLvl { get; private set; }
    public List<int> NumLivesLvl { get; private set; }
    public List<float> SlowFactorLvl { get; private set; }

    public Platform3DGameData() { }

    public override int ReturnGuanyar() {
        return this.guanyar;
    }

    public override void ParseGameData(JsonData jsonData) {
        guanyar = int.Parse(ParseGameParameter(jsonData, "Guanyar", true));
        TotalTimeLvl = ParseFloatList(jsonData, "TotalTimeLvl");
        NumLivesLvl = ParseIntList(jsonData, "NumLivesLvl");
        SlowFactorLvl = ParseFloatList(jsonData, "SlowFactorLvl");
    }
}
