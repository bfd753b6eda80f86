/*
 * Reads the minigame's settings from JSON through IGameData.ParseGameParameter, which returns each
 * value as a string that is then converted. Keys are numbered: Dolent0 up to Num_Dolents−1,
 * Estat1_0–4 and Estat2_0–4 for the two levels' state sprites, and Button0–1 for the player
 * soldiers. Good1/Good2 and Bad1/Bad2 are one-based keys stored at zero-based indices, so Good1
 * becomes goodStats[0] and belongs to level 1.
 */
using LitJson;
using System.Globalization;

public class CastlevsCastleGameData : IGameData
{
    public CastlevsCastleGameData()
    {
    }

    public int numDolents { get; private set; }
    public int guanyar { get; private set; }
    public float SoldierVel { get; private set; }

    public string[] goodStats { get; private set; }
    public string[] badStats { get; private set; }
    public string[] dolents { get; private set; }
    public string[] elements { get; private set; }
    public string[] upgrades { get; private set; }
    public string[] bons { get; private set; }

    public override void ParseGameData(JsonData jsonvale)
    {
        // Parsed with the invariant culture's number format, as the JSON writes it.
        SoldierVel = float.Parse(IGameData.ParseGameParameter(jsonvale, "SoldierVel", true), CultureInfo.InvariantCulture);
        // This count sets the size of dolents, so "3" reads Dolent0, Dolent1 and Dolent2.
        // int.Parse uses the current culture and throws on non-integer text.
        numDolents = int.Parse(IGameData.ParseGameParameter(jsonvale, "Num_Dolents", true));

        dolents = new string[numDolents];
        for (int x = 0; x < numDolents; x++)
        {
            dolents[x] = IGameData.ParseGameParameter(jsonvale, "Dolent" + x, true);
        }

        elements = new string[5];
        for (int x = 0; x < 5; x++)
        {
            elements[x] = IGameData.ParseGameParameter(jsonvale, "Estat1_" + x, true);
        }
        
        upgrades = new string[5];
        for (int x = 0; x < 5; x++)
        {
            upgrades[x] = IGameData.ParseGameParameter(jsonvale, "Estat2_" + x, true);
        }
        
        // Each name serves twice: as a player soldier prefab, and with a "B" prefix as that
        // soldier's button sprite.
        bons = new string[2];
        for (int x = 0; x < 2; x++)
        {
            bons[x] = IGameData.ParseGameParameter(jsonvale, "Button" + x, true);
        }
        
        goodStats = new string[2];
        for (int x = 0; x < 2; x++)
        {
            goodStats[x] = IGameData.ParseGameParameter(jsonvale, "Good" + (x + 1), true);
        }
        
        badStats = new string[2];
        for (int x = 0; x < 2; x++)
        {
            badStats[x] = IGameData.ParseGameParameter(jsonvale, "Bad" + (x + 1), true);
        }

        // Exposed through ReturnGuanyar.
        guanyar = int.Parse(IGameData.ParseGameParameter(jsonvale, "Guanyar", true));
    }

    public override int ReturnGuanyar()
    {
        return guanyar;
    }
}
