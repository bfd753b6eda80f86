/*
 * Sets up a castle-versus-castle minigame. LoadGame instantiates the world prefab and its UI
 * canvas, then loads assets one at a time from the asset bundle or Resources, waiting on each
 * loader coroutine before it uses the result and advances the loading bar. The player castle
 * (cast1) gets a Spawner holding the two button soldier prefabs, and the enemy castle (cast2) gets
 * one holding the enemy prefabs. The Events component receives one seven-sprite set per level, and
 * the canvas buttons are wired to the player castle's spawn methods. StartGame only hands control
 * to Events.init, so LoadGame must have finished first.
 */
using System;
using System.Collections;
using DG.Tweening;
using LitJson;
using SolsaVo;
using UnityEngine;
using UnityEngine.UI;

public class CastlevsCastleGame : IGame
{
	/// <summary>
	/// ParseGameData must fill its string arrays before LoadGame runs, because LoadGame indexes
	/// bons, dolents, elements, upgrades, goodStats and badStats.
	/// </summary>
	private CastlevsCastleGameData gameData;
	/// <summary>
	/// UI root under the manager's canvas. Spawner and Events find its buttons, bars, slider and
	/// end image by child path, so those paths must match the prefab.
	/// </summary>
	private GameObject CvcCanvas;
	private GameObject Cvc;

	public CastlevsCastleGame()
	{
		gameData = new CastlevsCastleGameData();
	}

	/// <summary>
	/// Result image. It is hidden at load and in Events.init, and Events sets its sprite to the
	/// level's win or lose sprite.
	/// </summary>
	public Image endImage { get; private set; }

	/// <summary>
	/// Player and enemy castle instances. Events and Spawner reach them by casting currentGame to
	/// this class.
	/// </summary>
	public GameObject cast1 { get; private set; }
	public GameObject cast2 { get; private set; }

	public override IGameData GetGameData()
	{
		return gameData;
	}

	public override IEnumerator LoadGame(AssetBundle myLoadedAssetBundle, MonoBehaviour owner)
	{
		loadBar = GamesManager.Instance.ManagerLoader.loadingBar.GetComponent<PercentageLoader>();
		var parent = GamesManager.Instance.GameMark.transform;

		// Parented with worldPositionStays false, so the prefab keeps its local placement under
		// GameMark.
		Cvc =
			UnityEngine.Object.Instantiate(Resources.Load("GamesPrefab/CastlevsCastle/CastlevsCastle")) as GameObject;
		Cvc.transform.SetParent(GamesManager.Instance.GameMark.transform, false);

		CvcCanvas =
		    UnityEngine.Object.Instantiate(Resources.Load("GamesPrefab/CastlevsCastle/CastlevsCastleCanv")) as GameObject;
		CvcCanvas.transform.SetParent(GamesManager.Instance.Canv.transform, false);

		loadBar.UpdatePercentageText(2);

		// Looked up before the canvas is deactivated at the end of loading. Hiding it here keeps
		// the end screen off until a level ends.
		endImage = CvcCanvas.transform.Find("EndState").GetComponent<Image>();
		endImage.gameObject.SetActive(false);
		
		var nal = new FenlevelAssetLoader();
		// CoroutineWithData runs the loader on owner. Yielding its coroutine waits until cd.result
		// holds the loaded asset, and every later load repeats this pattern.
		var cd = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("bckgnd", myLoadedAssetBundle));
		yield return cd.coroutine;
		
		loadBar.UpdatePercentageText(2);
		Transform origin = Cvc.transform.Find("bckgnd").transform;
		// The background is created at the position of the placeholder named "bckgnd". After
		// SetParent keeps that world position, the placeholder's local scale and rotation are
		// copied so the two match.
		GameObject aux = UnityEngine.Object.Instantiate(cd.result as GameObject, origin.position, Quaternion.identity);
		aux.transform.SetParent(Cvc.transform);
		aux.transform.localScale = origin.localScale;
		aux.transform.localRotation = origin.localRotation;

		// The player's two soldier prefabs are named by bons. The same names prefixed with "B" are
		// later loaded as the button sprites.
		var soldiers = new GameObject[2]; 
		nal = new FenlevelAssetLoader();
		cd = new CoroutineWithData(owner,
			nal.LoadAssetFromResourcesOrAssetBundle<GameObject>(gameData.bons[0], myLoadedAssetBundle));
		yield return cd.coroutine;

		loadBar.UpdatePercentageText(2);
		soldiers[0] = cd.result as GameObject;

		nal = new FenlevelAssetLoader();
		cd = new CoroutineWithData(owner,
			nal.LoadAssetFromResourcesOrAssetBundle<GameObject>(gameData.bons[1], myLoadedAssetBundle));
		yield return cd.coroutine;

		loadBar.UpdatePercentageText(5);
		soldiers[1] = cd.result as GameObject;

		nal = new FenlevelAssetLoader();
		cd = new CoroutineWithData(owner,
			nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("cast1", myLoadedAssetBundle));
		yield return cd.coroutine;

		loadBar.UpdatePercentageText(10);
		Transform origin2 = Cvc.transform.Find("Castle1").transform;
		// Instantiated without a parent, then attached under the Castle1 placeholder with
		// worldPositionStays false, so it takes the placeholder's local frame.
		cast1 = UnityEngine.Object.Instantiate(cd.result as GameObject);
		cast1.transform.SetParent(origin2, false);

		loadBar.UpdatePercentageText(10);
		// Spawner.assign finds the spawn buttons and bars through currentGame.GetGameCanv(), so
		// this game must already be currentGame and CvcCanvas must exist by this point.
		cast1.AddComponent<Spawner>();
		cast1.GetComponent<Spawner>().assign(soldiers);

		// Holds one enemy prefab per configured Dolent entry. The enemy Spawner's timed spawns use
		// only the first entry.
		var bsoldiers = new GameObject[gameData.numDolents]; 
		for (int x = 0; x < gameData.numDolents; x++)
		{
			nal = new FenlevelAssetLoader();
			cd = new CoroutineWithData(owner,
				nal.LoadAssetFromResourcesOrAssetBundle<GameObject>(gameData.dolents[x], myLoadedAssetBundle));
			yield return cd.coroutine;
			bsoldiers[x] = cd.result as GameObject;
		}

		loadBar.UpdatePercentageText(10);
		nal = new FenlevelAssetLoader();
		cd = new CoroutineWithData(owner,
			nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("cast2", myLoadedAssetBundle));
		yield return cd.coroutine;

		loadBar.UpdatePercentageText(10);
		origin2 = Cvc.transform.Find("Castle2").transform;
		cast2 = UnityEngine.Object.Instantiate(cd.result as GameObject);
		cast2.transform.SetParent(origin2, false);
		
		cast2.AddComponent<Spawner>();
		// Both castles' Spawners look up the same canvas buttons and bars, so this second assign
		// reinitialises the bars that cast1's Spawner already set.
		cast2.GetComponent<Spawner>().assign(bsoldiers);
		
		var gmObjs = cast2.transform.GetChild(0).GetComponent<Renderer>().material;
		// The first child's material is switched to the built-in legacy diffuse shader.
		// Shader.Find only returns shaders that are included in the build.
		gmObjs.shader = Shader.Find("Legacy Shaders/Diffuse");

		// Layout shared by both levels: indices 0–4 are the state sprites Events shows for states
		// -2 to 2, index 5 is the lose sprite and index 6 is the win sprite.
		var lvl1 = new Sprite[7];
		
		for (int x = 0; x < 5; x++)
		{
			nal = new FenlevelAssetLoader();
			cd = new CoroutineWithData(owner,
				nal.LoadAssetFromResourcesOrAssetBundle<Sprite>(gameData.elements[x], myLoadedAssetBundle));
			yield return cd.coroutine;
			lvl1[x] = cd.result as Sprite;
		}
		
		loadBar.UpdatePercentageText(4);
		
		nal = new FenlevelAssetLoader();
		cd = new CoroutineWithData(owner,
			nal.LoadAssetFromResourcesOrAssetBundle<Sprite>(gameData.badStats[0], myLoadedAssetBundle));
		yield return cd.coroutine;
		
		loadBar.UpdatePercentageText(4);
		lvl1[5] = cd.result as Sprite;
		
		nal = new FenlevelAssetLoader();
		cd = new CoroutineWithData(owner,
			nal.LoadAssetFromResourcesOrAssetBundle<Sprite>(gameData.goodStats[0], myLoadedAssetBundle));
		yield return cd.coroutine;
		
		loadBar.UpdatePercentageText(4);
		lvl1[6] = cd.result as Sprite;

		// Second-level set with the same seven-slot layout, built from upgrades and the second bad
		// and good entries.
		var lvl2 = new Sprite[7];
		
		for (int x = 0; x < 5; x++)
		{
			nal = new FenlevelAssetLoader();
			cd = new CoroutineWithData(owner,
				nal.LoadAssetFromResourcesOrAssetBundle<Sprite>(gameData.upgrades[x], myLoadedAssetBundle));
			yield return cd.coroutine;
			lvl2[x] = cd.result as Sprite;
		}
		
		loadBar.UpdatePercentageText(4);
		
		nal = new FenlevelAssetLoader();
		cd = new CoroutineWithData(owner,
			nal.LoadAssetFromResourcesOrAssetBundle<Sprite>(gameData.badStats[1], myLoadedAssetBundle));
		yield return cd.coroutine;
		
		loadBar.UpdatePercentageText(4);
		lvl2[5] = cd.result as Sprite;
		
		nal = new FenlevelAssetLoader();
		cd = new CoroutineWithData(owner,
			nal.LoadAssetFromResourcesOrAssetBundle<Sprite>(gameData.goodStats[1], myLoadedAssetBundle));
		yield return cd.coroutine;
		
		loadBar.UpdatePercentageText(4);
		lvl2[6] = cd.result as Sprite;

		// Events keeps both arrays. It shows lvl1 first and switches to lvl2 after the first win.
		Cvc.GetComponentInChildren<Events>().assign(lvl1, lvl2);
		
		nal = new FenlevelAssetLoader();
		cd = new CoroutineWithData(owner,
			nal.LoadAssetFromResourcesOrAssetBundle<Sprite>("B" + gameData.bons[0], myLoadedAssetBundle));
		yield return cd.coroutine;
		
		aux = CvcCanvas.transform.Find("spawn1/spawn1Btn").gameObject;

		aux.GetComponent<Image>().sprite = cd.result as Sprite;
		
		// The lambda reads cast1 when clicked, not when added, and calls the player castle's
		// Spawner.
		aux.GetComponent<Button>().onClick.AddListener(() => { cast1.GetComponent<Spawner>().spawn1(); });
		
		loadBar.UpdatePercentageText(4);
		
		nal = new FenlevelAssetLoader();
		cd = new CoroutineWithData(owner,
			nal.LoadAssetFromResourcesOrAssetBundle<Sprite>("B" + gameData.bons[1], myLoadedAssetBundle));
		yield return cd.coroutine;
		
		aux = CvcCanvas.transform.Find("spawn2/spawn2Btn").gameObject;

		aux.GetComponent<Image>().sprite = cd.result as Sprite;
		
		// Both buttons drive cast1. The second one spawns the shooter soldier through spawn2.
		aux.GetComponent<Button>().onClick.AddListener(() => { cast1.GetComponent<Spawner>().spawn2(); });
		
		loadBar.UpdatePercentageText(4);
		
		nal = new FenlevelAssetLoader();
		cd = new CoroutineWithData(owner,
			nal.LoadAssetFromResourcesOrAssetBundle<Sprite>("counterSoldier1Bck", myLoadedAssetBundle));
		yield return cd.coroutine;
		
		// Background and fill sprites for each button's circular counter. DiscreteProgressBar in
		// Spawner drives these bars.
		aux = CvcCanvas.transform.Find("spawn1/circularBar/spawn1/Background").gameObject;

		aux.GetComponent<Image>().sprite = cd.result as Sprite;
		
		loadBar.UpdatePercentageText(4);
		
		nal = new FenlevelAssetLoader();
		cd = new CoroutineWithData(owner,
			nal.LoadAssetFromResourcesOrAssetBundle<Sprite>("counterSoldier1Full", myLoadedAssetBundle));
		yield return cd.coroutine;
		
		aux = CvcCanvas.transform.Find("spawn1/circularBar/spawn1/Fill Area/Fill").gameObject;

		aux.GetComponent<Image>().sprite = cd.result as Sprite;
		
		loadBar.UpdatePercentageText(2);
		
		nal = new FenlevelAssetLoader();
		cd = new CoroutineWithData(owner,
			nal.LoadAssetFromResourcesOrAssetBundle<Sprite>("counterSoldier2Bck", myLoadedAssetBundle));
		yield return cd.coroutine;
		
		aux = CvcCanvas.transform.Find("spawn2/circularBar/spawn2/Background").gameObject;

		aux.GetComponent<Image>().sprite = cd.result as Sprite;
		
		loadBar.UpdatePercentageText(4);
		
		nal = new FenlevelAssetLoader();
		cd = new CoroutineWithData(owner,
			nal.LoadAssetFromResourcesOrAssetBundle<Sprite>("counterSoldier2Full", myLoadedAssetBundle));
		yield return cd.coroutine;
		
		aux = CvcCanvas.transform.Find("spawn2/circularBar/spawn2/Fill Area/Fill").gameObject;

		aux.GetComponent<Image>().sprite = cd.result as Sprite;

		loadBar.UpdatePercentageText(20);
		

		// World and canvas stay hidden after loading until SetActive(true) or Events.init shows
		// them.
		Cvc.SetActive(false);
		CvcCanvas.SetActive(false);

		yield return new WaitForSeconds(0.3f);
	}

	public override GameObject GetGameCanv()
	{
		return CvcCanvas;
	}

	public override GameObject GetGameObj()
	{
		return Cvc;
	}

	public override void SetActive(bool activate)
	{
		// Unity's object truth test skips references that were never created or have been
		// destroyed, so this can be called before LoadGame.
		if (Cvc)
		{
			Cvc.SetActive(activate);
		}

		if (CvcCanvas)
		{
			CvcCanvas.SetActive(activate);
		}
	}

	public override void StartGame()
	{
		// Events.init resets the level, sprites, slider and unit stocks, and it starts the enemy
		// spawn loop.
		Cvc.GetComponentInChildren<Events>().init();
	}

	public override void StopGame()
	{
		SetActive(false);
		// Deactivates both roots and clears the manager's screen text. Deactivating the objects
		// also halts the Spawner coroutines on them.
		GamesManager.Instance.HideScreenText();
	}

	/// <summary>
	/// Events moves to the second level itself when the first is won.
	/// </summary>
	public override IEnumerator nextLevel(string victoryText = null)
	{
		yield break;
	}
}
