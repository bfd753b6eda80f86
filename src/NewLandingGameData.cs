/*
 * Holds the landing game's tuning values, filled by ParseGameData from a JSON object. The
 * controller, obstacle spawner, obstacle movement and flight setup read them through GamesManager
 * during play. Every property has a private setter, so values change only when this data is parsed
 * again.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System.Globalization;

public class NewLandingGameData : IGameData {

	public int guanyar { 
		get;
		private set;
	} 

	/// <summary>
	/// Starting fuel per level, indexed by currentLevel in NewLandingController.Init.
	/// </summary>
	public List<float> fuelAmount { 
		get;
		private set;
	}

	/// <summary>
	/// Seconds between spawns in ObstacleGenerator; since the check uses &gt;=, a value of 0 spawns
	/// on every frame.
	/// </summary>
	public float birdSpawnTime{ 
		get;
		private set;
	} 
	
	/// <summary>
	/// Speed along the obstacle's forward axis, applied as its velocity every frame.
	/// </summary>
	public float birdVelocity{ 
		get;
		private set;
	} 


	/// <summary>
	/// Seconds an obstacle lives after its Start before it destroys itself.
	/// </summary>
	public float birdTimeLine{ 
		get;
		private set;
	} 

	/// <summary>
	/// This and the next five values go to FlightController.InitFlightController in the order down,
	/// left, right, up, turnVelocity, turnAngle.
	/// </summary>
	public float upVelocity{ 
		get;
		private set;
	} 

	public float leftVelocity{ 
		get;
		private set;
	} 

	public float rightVelocity{ 
		get;
		private set;
	} 

	public float downVelocity{ 
		get;
		private set;
	} 

	public float turnAngle{ 
		get;
		private set;
	} 

	public float turnVelocity{ 
		get;
		private set;
	} 

	/// <summary>
	/// Fuel burnt per second while either motor is on; nauConsumptionDefault applies otherwise.
	/// </summary>
	public float nauConsumptionOn{ 
		get;
		private set;
	} 


	public float nauConsumptionDefault{ 
		get;
		private set;
	} 

	/// <summary>
	/// Fuel taken by each bullet hit and by each delayed out-of-fuel hit.
	/// </summary>
	public float hitDamage{ 
		get;
		private set;
	} 
	
	public override void ParseGameData(JsonData jsonvale){
		
		fuelAmount = IGameData.ParseFloatList(jsonvale, "FuelAmount");

		// Parsed with int.Parse and no culture argument, unlike the float values below.
		guanyar = int.Parse(IGameData.ParseGameParameter(jsonvale, "Guanyar", true));
		
		// Each value goes through float.Parse with the invariant culture, so a malformed or missing
		// value throws and stops the parse at that key.
		birdSpawnTime =  float.Parse(IGameData.ParseGameParameter(jsonvale, "BirdSpawnTime",false), CultureInfo.InvariantCulture);
		birdVelocity =  float.Parse(IGameData.ParseGameParameter(jsonvale, "BirdVelocity",false), CultureInfo.InvariantCulture);
		birdTimeLine = float.Parse(IGameData.ParseGameParameter(jsonvale, "BirdTimeLine",false), CultureInfo.InvariantCulture);
		upVelocity = float.Parse(IGameData.ParseGameParameter(jsonvale, "upVelocity",false), CultureInfo.InvariantCulture);
		leftVelocity= float.Parse(IGameData.ParseGameParameter(jsonvale, "leftVelocity",false), CultureInfo.InvariantCulture);
		rightVelocity= float.Parse(IGameData.ParseGameParameter(jsonvale, "rightVelocity",false), CultureInfo.InvariantCulture);
		downVelocity= float.Parse(IGameData.ParseGameParameter(jsonvale, "downVelocity",false), CultureInfo.InvariantCulture);
		turnAngle= float.Parse(IGameData.ParseGameParameter(jsonvale, "turnAngle",false), CultureInfo.InvariantCulture);
		turnVelocity= float.Parse(IGameData.ParseGameParameter(jsonvale, "turnVelocity",false), CultureInfo.InvariantCulture);
		nauConsumptionOn = float.Parse(IGameData.ParseGameParameter(jsonvale, "nauConsumptionOn",false), CultureInfo.InvariantCulture);
		nauConsumptionDefault = float.Parse(IGameData.ParseGameParameter(jsonvale, "nauConsumptionDefault",false), CultureInfo.InvariantCulture);
		hitDamage = float.Parse(IGameData.ParseGameParameter(jsonvale, "hitDamage",false), CultureInfo.InvariantCulture);


	}
	
	public override int ReturnGuanyar()
	{
		return guanyar;
	}
}
