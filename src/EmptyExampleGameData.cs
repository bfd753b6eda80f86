/*
 * Reads the minimal game's configuration from the JsonData given to ParseGameData: the Guanyar
 * integer, which ReturnGuanyar returns, and a per-level integer list under TotalTimeLvl.
 */
using System.Collections.Generic;
using UnityEngine;
using SolsaVo;
using LitJson;

public class EmptyExampleGameData : IGameData {
    public int guanyar { get; private set; }
    public List<int> totalTimeLvl { get; private set; }

    //-------------------------------------------------------------------------------
    public EmptyExampleGameData() { }

    public override int ReturnGuanyar() {
        return this.guanyar;
    }

    public override void ParseGameData(JsonData jsonData) {
        guanyar = int.Parse(ParseGameParameter(jsonData, "Guanyar", true));
        totalTimeLvl = ParseIntList(jsonData, "TotalTimeLvl");
    }

}
