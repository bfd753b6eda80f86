using System.Collections.Generic;
using LitJson;

/// <summary>
/// Settings for the building game; only the win value and per-level times are read here.
/// </summary>
public class Builder3DGameData : IGameData {
    public int guanyar { get; private set; }
    public List<int> totalTimeLvl { get; private set; }

    public Builder3DGameData() { }

    public override int ReturnGuanyar() {
        return this.guanyar;
    }

    public override void ParseGameData(JsonData jsonData) {
        guanyar = int.Parse(ParseGameParameter(jsonData, "Guanyar", true));
        totalTimeLvl = ParseIntList(jsonData, "TotalTimeLvl");
    }
}
