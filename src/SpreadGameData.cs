/*
 * Reads the Spread game's settings from JSON into read-only properties: bomb height, fuse and
 * blast radius, the targets' wandering values, the bomb count per level and a minimum score for
 * each level.
 */
using LitJson;
using System.Globalization;

public class SpreadGameData : IGameData {
    

    public int guanyar { get; private set; }

    public float initialBombHeight { get; private set; }

    public float bombEffectArea { get; private set; }

    public float ajustEffectBombTime { get; private set; }

    public float wanderRadius { get; private set; }

    public float wanderTimer { get; private set; }

    public float speed { get; private set; }

    public int bombWaitExplosionTime { get; private set; }

    public int bombsAmounts { get; private set; }

    /// <summary>
    /// SpreadManager uses the entry for the current level as the score needed to pass it.
    /// </summary>
    public int[] minBombsLvl { get; private set; }

    public override void ParseGameData(JsonData jsonvale) {

        // Floats are parsed with the invariant culture, so a value like 0.5 reads the same on
        // devices whose locale uses a decimal comma.
        initialBombHeight = float.Parse(ParseGameParameter(jsonvale, "InitialBombHeight"), CultureInfo.InvariantCulture);
        bombEffectArea = float.Parse(ParseGameParameter(jsonvale, "BombEffectArea"), CultureInfo.InvariantCulture);
        bombWaitExplosionTime = int.Parse(ParseGameParameter(jsonvale, "bombWaitExplosionTime"));
        ajustEffectBombTime = float.Parse(ParseGameParameter(jsonvale, "ajustEffectBombTime"), CultureInfo.InvariantCulture);
        bombsAmounts = int.Parse(ParseGameParameter(jsonvale, "bombsAmount"));
        wanderRadius = float.Parse(ParseGameParameter(jsonvale, "wanderRadius"), CultureInfo.InvariantCulture);
        wanderTimer = float.Parse(ParseGameParameter(jsonvale, "wanderTimer"), CultureInfo.InvariantCulture);
        speed = float.Parse(ParseGameParameter(jsonvale, "speed"), CultureInfo.InvariantCulture);
        // levelsAmount must already be set before this runs. With 3 levels, it reads the keys
        // Minlvl1 to Minlvl3 into indices 0 to 2.
        minBombsLvl = new int[levelsAmount];
        for (int i = 0; i < levelsAmount; i++)
        {
            minBombsLvl[i] = int.Parse(ParseGameParameter(jsonvale, "Minlvl" + (i + 1), true));
        }

        guanyar = int.Parse(ParseGameParameter(jsonvale, "Guanyar", true));
    }

    public override int ReturnGuanyar()
    {
        return guanyar;
    }
}
