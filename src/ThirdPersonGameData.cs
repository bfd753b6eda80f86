/*
 * Reads a third-person level's settings from JSON: a Punts flag, counts of points of interest and
 * bonuses, one element name per bonus, and the Guanyar and Perdre values.
 */
using UnityEngine;
using LitJson;
using System;


public class ThirdPersonGameData : IGameData
{

    

    public bool punts { get; private set; }
    public int Pi { get; private set; }
    public int numBons { get; private set; }
    public int guanyar { get; private set; }
    public int perdre { get; private set; }


    public string[] elements { get; private set; }


    public ThirdPersonGameData()
    {

    }

    public override void ParseGameData(JsonData jsonvale)
    {

        // Only the exact text "si" sets punts; any other value leaves it false.
        if (IGameData.ParseGameParameter(jsonvale, "Punts", true) == "si")
        {
            punts = true;
        }
        // Int32.Parse throws on non-numeric text, so these keys must hold integers.
        Pi = Int32.Parse(IGameData.ParseGameParameter(jsonvale, "Punts_interes", true));

        numBons = Int32.Parse(IGameData.ParseGameParameter(jsonvale, "Num_Bons", true));
        elements = new string[numBons];
        // Keys Element1 to ElementN fill indexes 0 to N-1; Num_Bons 2 reads Element1 and Element2.
        for (int a = 1; a <= numBons; a++)
        {
            elements[a - 1] = IGameData.ParseGameParameter(jsonvale, "Element" + a, true);
        }

        guanyar = Int32.Parse(IGameData.ParseGameParameter(jsonvale, "Guanyar", true));
        perdre = Int32.Parse(IGameData.ParseGameParameter(jsonvale, "Perdre", true));

    }

    public override int ReturnGuanyar()
    {
        return guanyar;
    }
}
