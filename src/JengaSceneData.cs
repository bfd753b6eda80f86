/*
 * Builds one level's layout from JSON: the row count, the win animation name and a single brick
 * list. The goodBricks, badBricks and emptyBricks arrays are read in that order, each inside its
 * own try block, so a missing or malformed array only logs an error and the others still load;
 * bricks parsed before a failure stay in the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class JengaSceneData
{
	public List<JengaBrickData> bricks { get; private set; }
	/// <summary>
	/// Number of three-brick rows in the tower; it also sets the character's starting height.
	/// </summary>
	public int height { get; private set; }

	public string winAnimation { get; private set; }

	public void parseSceneData(LitJson.JsonData sceneJsonData)
	{
		height = int.Parse(IGameData.TryParseNonAbsolutePathGameParameter(sceneJsonData, "height", false));
		winAnimation = IGameData.TryParseNonAbsolutePathGameParameter (sceneJsonData, "winAnimation", false);

		// The order good, bad, empty matters, because JengaController.GetBrick takes the first
		// entry at a position.
		bricks = new List<JengaBrickData>();

		try
		{
			LitJson.JsonData goodBricksJson = sceneJsonData["goodBricks"];
			for (int i = 0; i < goodBricksJson.Count; i += 1)
			{
				LitJson.JsonData brickJsonData = goodBricksJson[i];
				JengaBrickData jengaBrick = new JengaBrickData(JengaBrickData.BrickType.GOOD);
				jengaBrick.ParseData(brickJsonData);
				bricks.Add(jengaBrick);
			}
		}
		catch
		{
			Debug.LogError("[Fenlevel Error] Parsing field goodBricks from json");
		}

		try
		{
			LitJson.JsonData badBricksJson = sceneJsonData["badBricks"];
			for (int i = 0; i < badBricksJson.Count; i += 1)
			{
				LitJson.JsonData brickJsonData = badBricksJson[i];
				JengaBrickData jengaBrick = new JengaBrickData(JengaBrickData.BrickType.BAD);
				jengaBrick.ParseData(brickJsonData);
				bricks.Add(jengaBrick);
			}
		}
		catch
		{
			Debug.LogError("[Fenlevel Error] Parsing field badBricks from json");
		}

		try
		{
			LitJson.JsonData emptyBricksJson = sceneJsonData["emptyBricks"];
			for (int i = 0; i < emptyBricksJson.Count; i += 1)
			{
				LitJson.JsonData brickJsonData = emptyBricksJson[i];
				JengaBrickData jengaBrick = new JengaBrickData(JengaBrickData.BrickType.EMPTY);
				jengaBrick.ParseData(brickJsonData);
				bricks.Add(jengaBrick);
			}
		  }
		  catch
		  {
			  Debug.LogError("[Fenlevel Error] Parsing field emptyBricks from json");
		  }
	}
}
