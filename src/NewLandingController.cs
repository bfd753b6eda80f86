/*
 * Runs one level of the landing game. Init clones the current level, sets up the ship's flight
 * controller and the fuel bar, and enters Play. While in Play, Update turns the nauState written
 * by LandingCollitionChecker into a win or a loss, each followed after three seconds by a call
 * into GamesManager, and burns fuel every frame. Bullet hits and running dry subtract hitDamage
 * through GetHitted; Stop tears the level down.
 */
using UnityEngine;
using System.Collections;


public class NewLandingController : MonoBehaviour {




	private enum FlowStates{

		Initialize,
		Play,
		NextLevel,
		Lose

	}

	public enum NauStates{

		Flying,
		Crashing,
		Landing

	}

	/// <summary>
	/// Gates Update: only Play runs the checks and fuel logic, and switching to NextLevel or Lose
	/// on the first detection makes each end routine start once.
	/// </summary>
	private FlowStates nextState;
	public NauStates nauState;

	private float fuelAmount;
	private ContinousProgressBar fuelBar;

	private GameObject currentGameScene;
	private GameObject nau;


	public void Init()
	{
		if (currentGameScene != null)
		{
			Destroy(currentGameScene);
		}

		AudioSource source = GetComponent<AudioSource> ();
		if (source)
		{
			source.clip = GamesManager.Instance.GetCurrentGame<NewLandingGame>().initialAudioClip;
			source.Play ();
		}

		nextState = FlowStates.Play;



		NewLandingGameData gameData = GamesManager.Instance.GetGameData<NewLandingGameData>();
		NewLandingGame game = GamesManager.Instance.GetCurrentGame<NewLandingGame>();

		Transform gameCanvas = game.gameObj.transform;

		// Levels holds deactivated copies made during loading, so the clone starts inactive (hence
		// SetActive below) and already carries the components added to the ship and spawn points
		// at load time.
		currentGameScene = (GameObject)Instantiate(game.Levels[gameData.currentLevel]);
		currentGameScene.transform.SetParent (gameCanvas, false);


		currentGameScene.SetActive(true);

		nau = currentGameScene.transform.Find("nau").gameObject;


		nau.GetComponent<FlightController>().InitFlightController(gameData.downVelocity, gameData.leftVelocity, gameData.rightVelocity, gameData.upVelocity, gameData.turnVelocity, gameData.turnAngle);
		nau.GetComponent<FlightController>().Ready();


		// The list needs an entry for every level index reached, or this indexer throws.
		fuelAmount = gameData.fuelAmount[gameData.currentLevel];
		fuelBar = GamesManager.Instance.currentGame.GetGameCanv().transform.Find("FuelBar").gameObject.GetComponent<ContinousProgressBar>();
		fuelBar.Init(fuelAmount,true);


		nauState = NauStates.Flying; 



	}


	void Update()
	{
		if (nextState != FlowStates.Play)
			return;
		
		if (CheckVictoryCondition())
		{
			nextState = FlowStates.NextLevel;
			
			nau.GetComponent<FlightController>().Stop();


			AudioSource source = nau.GetComponent<AudioSource> ();
			if (source)
			{
				
				source.clip = GamesManager.Instance.GetCurrentGame<NewLandingGame>().landingClip;
				source.Play ();
				
			}

			nau.GetComponent<FlightController>().Freeze();
			
			// Started on ManagerLoader so the coroutine lives on that object; the three-second
			// wait lets the landing clip play before the level advances.
			GamesManager.Instance.ManagerLoader.StartCoroutine(NextLevelRoutine());
		}
		else if (CheckLoseCondition()){
			nextState = FlowStates.Lose;
			
			nau.GetComponent<FlightController>().Stop();
			
			AudioSource source = nau.GetComponent<AudioSource> ();
			if (source)
			{
				
				source.clip = GamesManager.Instance.GetCurrentGame<NewLandingGame>().crashedClip;
				source.Play ();
				
			}



			GamesManager.Instance.ManagerLoader.StartCoroutine(LoseRoutine());
			
		}

		// Also runs on the frame a win or loss is detected, so fuel drains one more time.
		UpdateFuel();
	}


	void UpdateFuel()
	{
		// At zero or below the motors stop and a delayed hit is scheduled, on every frame this is
		// reached while still in Play; consumption and the bar update below are skipped.
		if (fuelAmount<=0) { 
			
			nau.GetComponent<FlightController>().Stop();
			runOutFuel();
			return;
		}

		if (nau.GetComponent<FlightController>().leftMotorTurnedOn || nau.GetComponent<FlightController>().rightMotorTurnedOn){
			// Drain is per second times the frame time, e.g. 2 per second over a 0.02 s frame
			// removes 0.04.
			fuelAmount -= GamesManager.Instance.GetGameData<NewLandingGameData>().nauConsumptionOn*Time.deltaTime;
		}else{
			fuelAmount -= GamesManager.Instance.GetGameData<NewLandingGameData>().nauConsumptionDefault*Time.deltaTime;
		}


		fuelBar.UpdateBar(fuelAmount);
	}

	IEnumerator NextLevelRoutine(){

		yield return new WaitForSeconds(3);
		GamesManager.Instance.NextLevel(null);
	}

	IEnumerator LoseRoutine(){
		
		yield return new WaitForSeconds(3);
		GamesManager.Instance.LoseGame(null);
	}


	bool CheckVictoryCondition(){
		if (nauState == NauStates.Landing) {
			return true;		
		} 
		return false;
	}


	bool CheckLoseCondition(){
		if (nauState == NauStates.Crashing) {
			return true;		
		} 

		return false;
	}

	public void NextLevel()
	{
		// Init reads currentLevel again, so the level shown is whatever index the game data holds
		// at this call.
		Init();
	}


	public void Stop()
	{
		if (currentGameScene != null){
			Destroy(currentGameScene);
		}
			
		// Initialize leaves Update idle until Init runs again.
		nextState = FlowStates.Initialize;

	}

	public void GetHitted (){
		NewLandingGameData gameData = GamesManager.Instance.GetGameData<NewLandingGameData>();

		// Not clamped: fuel may go negative, which the next UpdateFuel treats as empty.
		fuelAmount-= gameData.hitDamage;
		fuelBar.UpdateBar(fuelAmount);

	}


	public void runOutFuel (){
		
		GamesManager.Instance.ManagerLoader.StartCoroutine(runOutFuelCoroutine());
		
	}

	IEnumerator runOutFuelCoroutine(){
		
		yield return new WaitForSeconds(3);
		GetHitted();

	}

}
