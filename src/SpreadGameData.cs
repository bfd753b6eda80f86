using LitJson;

/// <summary>
/// Settings for the bomb game; levelsAmount comes from the base class and must be set before
/// parsing.
/// </summary>
public class SpreadGameData : IGameData {
    

    public int guanyar { get; private set; }

    public float initialBombHeight { get; private set; }

    public float bombEffectArea { get; private set; }

    public float ajustEffectBombTime { get; private set; }

    public float wanderRadius { get; private set; }

    public float wanderTimer { get; private set; }

    public float speed { get; private set; }

    /// <summary>
    /// Parsed as int, so a fractional wait in the JSON fails to parse.
    /// </summary>
    public int bombWaitExplosionTime { get; private set; }

    public int bombsAmounts { get; private set; }

    public int[] minBombsLvl { get; private set; }

    public override void ParseGameData(JsonData jsonvale) {

        initialBombHeight = float.Parse(ParseGameParameter(jsonvale, "InitialBombHeight"));
        bombEffectArea = float.Parse(ParseGameParameter(jsonvale, "BombEffectArea"));
        bombWaitExplosionTime = int.Parse(ParseGameParameter(jsonvale, "bombWaitExplosionTime"));
        ajustEffectBombTime = float.Parse(ParseGameParameter(jsonvale, "ajustEffectBombTime"));
        bombsAmounts = int.Parse(ParseGameParameter(jsonvale, "bombsAmount"));
        wanderRadius = float.Parse(ParseGameParameter(jsonvale, "wanderRadius"));
        wanderTimer = float.Parse(ParseGameParameter(jsonvale, "wanderTimer"));
        speed = float.Parse(ParseGameParameter(jsonvale, "speed"));
        // Needs keys Minlvl1..MinlvlN, one per level; a missing key fails in int.Parse.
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
