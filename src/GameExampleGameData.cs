/*
 * Reads one integer parameter, "Guanyar", from the game JSON and returns it from ReturnGuanyar.
 */
using LitJson;
using UnityEngine;

public class GameExampleGameData : IGameData
{
    public int guanyar { get; private set; }

    public GameExampleGameData(){}

    public override void ParseGameData(JsonData jsonData)
    {
        guanyar = int.Parse(ParseGameParameter(jsonData, "Guanyar"));
    }

    public override int ReturnGuanyar()
    {
        return guanyar;
    }
}
