/*
 * Parses the shooter game's tuning from JSON. It reads the Guanyar integer and single values for
 * bullet speed, bullet lifetime, shot delay, fill speed, extra gravity, two random factors and
 * target life. It also reads per-level lists for totalMunition and levelsTime. Floats use the
 * invariant culture, so "0.5" parses the same whatever the device's locale.
 */
using System.Collections.Generic;
using UnityEngine;
using SolsaVo;
using LitJson;
using System.Globalization;

public class FilledShooterGameData : IGameData {
    public int guanyar { get; private set; }
    public float bulletVelocity { get; private set; }
    public float bulletLifeTime { get; private set; }
    public List<int> totalMunition { get; private set; }
    public float shootDelay { get; private set; }
    public float fillVelocity { get; private set; }
    public float extraGravityForce { get; private set; }
    public float randomAmount { get; private set; }
    public float randomScale { get; private set; }
    public int targetLife { get; private set; }
    public List<float> levelsTime { get; private set; }

    //-------------------------------------------------------------------------------
    public FilledShooterGameData() { }

    public override void ParseGameData(JsonData jsonData) {
        // A malformed value makes the Parse call throw, which leaves this property and every later
        // one unset.
        guanyar = int.Parse(ParseGameParameter(jsonData, "Guanyar", false));
        bulletVelocity = float.Parse(ParseGameParameter(jsonData, "bulletVelocity", false), CultureInfo.InvariantCulture);
        bulletLifeTime = float.Parse(ParseGameParameter(jsonData, "bulletLifeTime", false), CultureInfo.InvariantCulture);
        shootDelay = float.Parse(ParseGameParameter(jsonData, "shootDelay", false), CultureInfo.InvariantCulture);
        fillVelocity = float.Parse(ParseGameParameter(jsonData, "fillVelocity", false), CultureInfo.InvariantCulture);
        extraGravityForce = float.Parse(ParseGameParameter(jsonData, "extraGravityForce", false), CultureInfo.InvariantCulture);
        randomAmount = float.Parse(ParseGameParameter(jsonData, "randomAmount", false), CultureInfo.InvariantCulture);
        randomScale = float.Parse(ParseGameParameter(jsonData, "randomScale", false), CultureInfo.InvariantCulture);
        targetLife = int.Parse(ParseGameParameter(jsonData, "targetLife", false));

        // The array arrives as strings, and each string becomes one level's entry, so ["10", "8"]
        // gives totalMunition [10, 8].
        List<string> lvlNames = ParseGameArrayParameter(jsonData, "totalMunition", false);
        totalMunition = new List<int>();
        foreach (string s in lvlNames) {
            totalMunition.Add(int.Parse(s));
        }

        // levelsTime needs at least as many entries as the game has levels, because the level
        // controller indexes it by the current level.
        List<string> fillingTime = ParseGameArrayParameter(jsonData, "levelsTime", false);
        levelsTime = new List<float>();
        foreach (string s in fillingTime) {
            levelsTime.Add(float.Parse(s, CultureInfo.InvariantCulture));
        }
    }

    public override int ReturnGuanyar() {
        return guanyar;
    }
}
