using System.Collections.Generic;
using LitJson;

/// <summary>
/// Settings for the perspective puzzle: per level, the time to find the viewpoint and the
/// animations the guide's figure in the scene plays at the start, on a win and on a loss.
/// </summary>
public class PerspectivePuzzleGameData : IGameData {
    public int guanyar { get; private set; }
    public List<int> totalTimeLvl { get; private set; }
    public List<string> idleAnimationsLvl { get; private set; }
    public List<string> winAnimationsLvl { get; private set; }
    public List<string> loseAnimationsLvl { get; private set; }

    public PerspectivePuzzleGameData() { }

    public override int ReturnGuanyar() {
        return this.guanyar;
    }

    public override void ParseGameData(JsonData jsonData) {
        guanyar = int.Parse(ParseGameParameter(jsonData, "Guanyar", true));
        totalTimeLvl = ParseIntList(jsonData, "TotalTimeLvl");
        // Animation state names, such as happy_idle or sit_sad.
        idleAnimationsLvl = ParseGameArrayParameter(jsonData, "idleAnimationsLvl", false);
        winAnimationsLvl = ParseGameArrayParameter(jsonData, "winAnimationsLvl", false);
        loseAnimationsLvl = ParseGameArrayParameter(jsonData, "loseAnimationsLvl", false);
    }
}
