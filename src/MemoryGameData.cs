using System.Collections.Generic;
using LitJson;

/// <summary>
/// Settings for the memory game: how many card faces the bundle holds, and per level the time to
/// clear the cards and how long they are shown first.
/// </summary>
public class MemoryGameData : IGameData {
    public int guanyar { get; private set; }
    public int AspectsAmount { get; private set; }
    public List<float> TotalTimeLvl { get; private set; }
    public List<float> ShowTimeLvl { get; private set; }

    public MemoryGameData() { }

    public override int ReturnGuanyar() {
        return this.guanyar;
    }

    public override void ParseGameData(JsonData jsonData) {
        guanyar = int.Parse(ParseGameParameter(jsonData, "Guanyar", true));
        // One face per pair of the largest level: a level of N spots needs N/2 faces.
        AspectsAmount = int.Parse(ParseGameParameter(jsonData, "AspectsAmount", true));
        TotalTimeLvl = ParseFloatList(jsonData, "TotalTimeLvl");
        ShowTimeLvl = ParseFloatList(jsonData, "ShowTimeLvl");
    }
}
