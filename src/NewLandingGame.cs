/*
 * Builds and runs the landing game behind the IGame interface. LoadGame instantiates the world
 * root and the canvas, adds the NewLandingController, loads levelsAmount level prefabs, wires the
 * needed components onto each level's ship and spawn points, and keeps every level as a
 * deactivated template; it then loads the obstacle prefab, audio clips, fuel bar sprites and
 * victory scenery. StartGame hands off to the controller, nextLevel either moves the controller to
 * the next level or plays the final victory and stops, and StopGame clears scenery, controller and
 * data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SolsaVo;
using UnityEngine.UI;

public class NewLandingGame : IGame {

	public GameObject gameCanv;
	public GameObject gameObj;
	public NewLandingGameData gameData;
	public NewLandingController gameController;
	public List<GameObject> Levels;
	public AudioClip landingClip{ 
		get;
		private set;
	}


	public AudioClip crashedClip{ 
		get;
		private set;
	}


	public AudioClip initialAudioClip{ 
		get;
		private set;
	}

	public GameObject izq{ 
		get;
		private set;
	}
	public GameObject der{ 
		get;
		private set;
	}


	private GameObject victoryGameObject;

	public GameObject Obs;
	public GameObject obs{ 
		get; 
		private set;
	}
	private GameObject finalScenery;

	/// <summary>
	/// gameController, the levels and every loaded asset stay null until LoadGame has run.
	/// </summary>
	public NewLandingGame()
	{
		gameData = new NewLandingGameData();
	}

	public override GameObject GetGameCanv(){
		return gameCanv;
	}

	public override IGameData GetGameData(){
			
			
		return gameData;
	}


	public override GameObject GetGameObj(){
			
		return gameObj;
	}

	/// <summary>
	/// The null checks let this be called before LoadGame has created the objects.
	/// </summary>
	public override void SetActive(bool activate)
	{
		if (gameObj)
		{
			gameObj.SetActive(activate);
		}

		if (gameCanv)
		{
			gameCanv.SetActive(activate);
		}
	}

	public override IEnumerator LoadGame(AssetBundle myLoadedAssetBundle, MonoBehaviour owner)
	{

		loadBar = GamesManager.Instance.ManagerLoader.loadingBar.GetComponent<PercentageLoader>();
		loadBar.UpdatePercentageText (1f);

		//obtenir les dimensions del GameFrame on pintarem el joc
		Transform gameFrame = GamesManager.Instance.GameMark.transform;
		// The world root goes under GameMark and the canvas under Canv; passing false keeps each
		// prefab's local transform.
		gameObj = (GameObject) GameObject.Instantiate (Resources.Load ("GamesPrefab/Landing/LandingObj"));

			
		gameObj.transform.SetParent (GamesManager.Instance.GameMark.transform, false);

		gameCanv = (GameObject)Instantiate (Resources.Load ("GamesPrefab/Landing/LandingCanv"));

		gameCanv.transform.SetParent (GamesManager.Instance.Canv.transform, false);

		loadBar.UpdatePercentageText (9f);

		// Added to the world root, so the controller is enabled and disabled along with it.
		gameController = gameObj.AddComponent<NewLandingController>();
		Levels = new List<GameObject>();


		//Create ALL prefab levels and hide them
		for(int i = 0; i< gameData.levelsAmount; i++)
		{


			FenlevelAssetLoader nal = new FenlevelAssetLoader ();
			
			// Level prefabs are named LandingLevel1 to LandingLevelN with N = levelsAmount, and
			// each load is awaited before the next one starts.
			CoroutineWithData cd = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("LandingLevel" + (i+1).ToString(), myLoadedAssetBundle));
			
			yield return cd.coroutine;


			loadBar.UpdatePercentageText (10f);

			GameObject Level = (GameObject)Instantiate (cd.result as GameObject, gameObj.gameObject.transform);


			nal = new FenlevelAssetLoader ();
			cd = new CoroutineWithData (owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject> ("nau", myLoadedAssetBundle));
			
			yield return cd.coroutine;

			loadBar.UpdatePercentageText (10f);
			// Each level must contain a child named nau; components are added only if missing, so
			// a level prefab may bring its own configured ones.
			GameObject nau = Level.transform.Find("nau").gameObject;

			if(nau.GetComponent<FlightController>() == null)
			{
				nau.AddComponent<FlightController>();
			}
			
			if(nau.GetComponent<HalfScreenTouchController>() == null)
			{
				nau.AddComponent<HalfScreenTouchController>();
			}



			if(nau.GetComponent<LandingCollitionChecker>() == null)
			{
				nau.AddComponent<LandingCollitionChecker>();
			}

			// FindGameObjectsWithTag returns only active objects; earlier levels are already
			// deactivated, so this reaches the new level's spawn points plus any other active
			// Respawn object in the scene.
			GameObject[] g = GameObject.FindGameObjectsWithTag ("Respawn");

			foreach (GameObject i2 in g) {
				if(i2.GetComponent<ObstacleGenerator>() == null)
				{
					i2.AddComponent<ObstacleGenerator>();
				}

			}
			


			
			// The list index equals i, matching the currentLevel index the controller uses.
			Levels.Add(Level);
			Level.SetActive(false);

		}


		//Landing obstacles: bird
		loadBar.UpdatePercentageText (10f);
		FenlevelAssetLoader nal1 = new FenlevelAssetLoader ();

		CoroutineWithData cd1 = new CoroutineWithData(owner, nal1.LoadAssetFromResourcesOrAssetBundle<GameObject>("obst", myLoadedAssetBundle));

		yield return cd1.coroutine;
		// Prefab that ObstacleGenerator clones at every spawn.
		obs = cd1.result as GameObject;

		loadBar.UpdatePercentageText (10f);
		nal1 = new FenlevelAssetLoader ();

		cd1 = new CoroutineWithData(owner, nal1.LoadAssetFromResourcesOrAssetBundle<AudioClip>("landingClip", myLoadedAssetBundle));

		yield return cd1.coroutine;
		landingClip = cd1.result as AudioClip;

		loadBar.UpdatePercentageText (10f);
		nal1 = new FenlevelAssetLoader ();

		cd1 = new CoroutineWithData(owner, nal1.LoadAssetFromResourcesOrAssetBundle<AudioClip>("crashedClip", myLoadedAssetBundle));

		yield return cd1.coroutine;
		crashedClip = cd1.result as AudioClip;

		loadBar.UpdatePercentageText (10f);
		nal1 = new FenlevelAssetLoader ();
		cd1 = new CoroutineWithData(owner, nal1.LoadAssetFromResourcesOrAssetBundle<AudioClip>("initialAudioClip", myLoadedAssetBundle));
		yield return cd1.coroutine;
		initialAudioClip = cd1.result as AudioClip;

		loadBar.UpdatePercentageText (10f);
		nal1 = new FenlevelAssetLoader ();

		cd1 = new CoroutineWithData (owner, nal1.LoadAssetFromResourcesOrAssetBundle<Sprite> ("fuelBarBck", myLoadedAssetBundle));

		yield return cd1.coroutine;
		loadBar.UpdatePercentageText (2f);


		// Sprites are optional; when one is not found the prefab's own sprite stays.
		if (cd1.result != null) {
			GameObject aux1 = gameCanv.transform.Find ("FuelBar/background").gameObject;
			aux1.GetComponent<Image> ().sprite = cd1.result as Sprite;
		}
			
		nal1 = new FenlevelAssetLoader();
		cd1 = new CoroutineWithData (owner, nal1.LoadAssetFromResourcesOrAssetBundle<Sprite> ("fuelBarFull", myLoadedAssetBundle));

		yield return cd1.coroutine;
		loadBar.UpdatePercentageText (2f);



		if (cd1.result != null) {
			GameObject aux2 = gameCanv.transform.Find ("FuelBar/progressBar").gameObject;
			aux2.GetComponent<Image> ().sprite = cd1.result as Sprite;
		}
		// Both roots stay hidden until SetActive(true) is called.
		gameObj.SetActive(false);	
		gameCanv.SetActive(false);
		nal1 = new FenlevelAssetLoader ();
		cd1 = new CoroutineWithData (owner, nal1.LoadAssetFromResourcesOrAssetBundle<GameObject> ("victoryGameObject", myLoadedAssetBundle));
		yield return cd1.coroutine;
		victoryGameObject = cd1.result as GameObject;

		AudioSource aSource = victoryGameObject.GetComponent<AudioSource>(); 

		nal1 = new FenlevelAssetLoader();
		cd1 = new CoroutineWithData(owner, nal1.LoadAssetFromResourcesOrAssetBundle<AudioClip>("victoria_electro", myLoadedAssetBundle));
		yield return cd1.coroutine;
		AudioClip victoryAudio = cd1.result as AudioClip;
		
		// The clip is set on the loaded victory prefab, so every copy made by FinalVictory carries
		// it.
		aSource.clip = victoryAudio;
		yield return new WaitForSeconds(0.3f);



	}

	public override IEnumerator nextLevel(string victoryText = null)
	{


		// With more levels left, the next-level text shows for 1 s and the controller reloads;
		// otherwise the final victory runs, the game stops and control passes to Fenlevel.
		if (gameData.checkMoreLevels())
		{
			yield return GamesManager.Instance.dialeg(gameData.IncreaseNextLevelText(), 1f);
			gameController.NextLevel();
		}
		else
		{
			yield return FinalVictory();
			
			StopGame();
			
			GamesManager.Instance.ManagerLoader.Fenlevel.SetActive(true);
			GamesManager.Instance.ManagerLoader.Fenlevel.GetComponent<FenlevelBehavTut>().finish(0);
		}
	}

	
	private IEnumerator FinalVictory()
	{
		// Runs only with a nonzero finalVictoryTime and a loaded victory object; true keeps the
		// world pose when parenting. With no text the scenery is destroyed in the same step it was
		// made.
		if (gameData.finalVictoryTime != 0.0f && victoryGameObject)
		{
			finalScenery = Instantiate(victoryGameObject, gameObj.transform, true) as GameObject;
			if (gameData.finalVictoryText != string.Empty)
			{
				yield return GamesManager.Instance.dialeg(gameData.finalVictoryText, gameData.finalVictoryTime);
			}
			Destroy(finalScenery);
		}
	}


	public override void StartGame(){

		gameController.Init();

	}

	public override void StopGame(){

		// Removes scenery left behind when FinalVictory did not reach its own Destroy.
		if (finalScenery)
		{
			Destroy(finalScenery);
		}
		gameController.Stop();
		gameData.FinishGame();
	}

}
