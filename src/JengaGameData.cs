/*
 * Parses the tower game's settings from JSON: timings, speech strings, brick speeds and throw
 * force, one time limit per level and one scene description per level. Floats use the invariant
 * culture, so a value like 0.5 parses the same on devices whose locale writes decimals with a
 * comma. ReturnGuanyar exposes the parsed Guanyar value through the shared base type.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

public class JengaGameData : IGameData
{
	public int guanyar { get; private set; }
	/// <summary>
	/// Indexed by level number in JengaController.Init, so it needs one entry per playable level.
	/// </summary>
	public List<float> levelsTime { get; private set; }
	public List<JengaSceneData> jengaScenesData { get; private set; }
	public float BadBrickSpeed { get; private set; }
	public float GoodBrickSpeed { get; private set; }
	public string wellDoneText { get; private set; }
	public string badText { get; private set; }
	public float speachTime { get; private set; }
	public float throwForce { get; private set; }
	public string runOutTime { get; private set; }
	public float loseTime { get; private set; }

	public override void ParseGameData(LitJson.JsonData jsonData)
	{
		guanyar = int.Parse (ParseGameParameter (jsonData, "Guanyar"));
		runOutTime = ParseGameParameter (jsonData, "runOutTime");
		loseTime = float.Parse (ParseGameParameter (jsonData, "loseTime"), CultureInfo.InvariantCulture);
		//Mechanics
		BadBrickSpeed = float.Parse(ParseGameParameter(jsonData, "BadBrickSpeed"), CultureInfo.InvariantCulture);
		GoodBrickSpeed = float.Parse(ParseGameParameter(jsonData, "GoodBrickSpeed"), CultureInfo.InvariantCulture);
		wellDoneText = ParseGameParameter(jsonData, "WellDoneText");
		badText = ParseGameParameter(jsonData, "BadText");
		speachTime = float.Parse(ParseGameParameter(jsonData, "SpeachTime"), CultureInfo.InvariantCulture);
		throwForce = float.Parse(ParseGameParameter(jsonData, "ThrowForce"), CultureInfo.InvariantCulture);

		List<string> levelsTimeString = ParseGameArrayParameter (jsonData, "levelsTime", false);
		levelsTime = new List<float> ();
		foreach (string s in levelsTimeString) {
			levelsTime.Add (float.Parse (s, CultureInfo.InvariantCulture));
		}

		// Scene descriptions sit under the first Mech entry; each is parsed in array order, which
		// is also the level order the controller uses.
		LitJson.JsonData sceneData = jsonData["Mech"][0]["scenesData"];
		jengaScenesData = new List<JengaSceneData>();

		for (int i = 0; i < sceneData.Count; i += 1)
		{
			LitJson.JsonData jsonSceneData = sceneData[i];
			JengaSceneData sceneScript = new JengaSceneData();
			sceneScript.parseSceneData(jsonSceneData);
			jengaScenesData.Add(sceneScript);
		}
	}

	public override int ReturnGuanyar()
	{
		return guanyar;
	}
}
