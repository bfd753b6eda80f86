using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine.SceneManagement;
using System.Globalization;

public class BasketGameData : IGameData
{
    public List<float> timeToEnd { get; private set; } //temps segons per a dir el temps de les rondes
    public List<int> bulletPerLevel { get; private set; } //balles per a dir les balles de les rondes
    public float reloadTime { get; private set; } //temps de recarregar
    public float bulletVelocity { get; private set; } //velocitat de les balles
    public bool punts { get; private set; } //quin tipus de regles, si guanyen els mes votat o els menys votats
    public string[] elements { get; private set; } /*missatges que surten per pantalla, 0 = empat, 1 = no hi ha cap guanyador, 2 =te que 
    continuar jugant, 3 = guanya el blau, 4 = guanya el taronga, 5 = guanya el verd, 6 = pierden 0 lo azul, 7 = pierden 0 lo taronja, 8 = pierden 0 lo verde*/
    public int guanyar { get; private set; } //diferencia amb la que s'ha de guanyar si son punts baixes
    public string[] bons { get; private set; } /*el premi que pots guanyar, 0 = blau, 1 = taronga, 2 = verd*/
    public string[] upgrades { get; private set; } /*upgrades de les cistelles, 0 = blau, 1 = taronga, 2 = verd*/
    public string[] dolents { get; private set; } //upgrades malas

    public int points { get; private set; }

    /// <summary>
    /// int.Parse and float.Parse below throw on values that are not numbers. float.Parse takes the
    /// invariant culture, so the JSON's dot decimals read the same whatever the device locale.
    /// </summary>
    public override void ParseGameData(JsonData jsonvale)
    {
        // Only the exact text "si" turns on the points rules. Any other value, including different
        // casing, selects the margin rules.
        if (ParseGameParameter(jsonvale, "Punts", true) == "si")
        {
            punts = true;
        }
        else
        {
            punts = false;
        }

        // Index i holds "Estat" + (i + 1), so Estat1 is elements[0]. TrowManager reads indexes 0
        // to 8, so all nine messages are needed.
        elements = new string[9];
        for (int i = 0; i < 9; i++)
        {
            elements[i] = ParseGameParameter(jsonvale, "Estat" + (i + 1), true);
        }

        guanyar = int.Parse(ParseGameParameter(jsonvale, "Guanyar", true)); //si hi ha punts negatius, punts per a guanyar

        bons = new string[3];
        for (int i = 0; i < 3; i++)
        {
            bons[i] = ParseGameParameter(jsonvale, "Caja" + (i + 1), true);
        }

        upgrades = new string[3];
        for (int i = 0; i < 3; i++)
        {
            upgrades[i] = ParseGameParameter(jsonvale, "zona" + (i + 1), true);
        }

        dolents = new string[1];
        dolents[0] = ParseGameParameter(jsonvale, "Object", true);

        // Indexed by round in TrowManager. Rounds 0, 1 and 2 are played, so both lists need at
        // least three entries.
        timeToEnd = new List<float>();
        foreach (string ob in ParseGameArrayParameter(jsonvale, "timeToEnd", true))
        {
            timeToEnd.Add (float.Parse (ob, CultureInfo.InvariantCulture));
        }

        bulletPerLevel = new List<int>();
        foreach (string ob in ParseGameArrayParameter(jsonvale, "bulletPerLevel", true))
        {
            bulletPerLevel.Add (int.Parse (ob));
        }

        reloadTime = float.Parse(ParseGameParameter(jsonvale, "reloadTime", true), CultureInfo.InvariantCulture);

        bulletVelocity = float.Parse(ParseGameParameter(jsonvale, "bulletVelocity", true), CultureInfo.InvariantCulture);
    }

    public override int ReturnGuanyar()
    {
        return guanyar;
    }
}
