/*
 * Connects the tower game to the shared games manager. It owns the scene and canvas roots, the
 * loaded prefabs, sprites and audio, and the controller component. LoadGame must run first: it
 * creates the roots, attaches the controller and loads every asset in sequence. StartGame then
 * launches the controller's Init. nextLevel either rebuilds through the controller or, when no
 * levels remain, stops the game, plays the final victory scene and calls finish(0) on the loader's
 * Fenlevel object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SolsaVo;

[Serializable]
public class JengaGame : IGame
{
    public GameObject gameCanv;
    public GameObject gameObj;
    public JengaGameData gameData;
    /// <summary>
    /// The three brick prefabs are set only by LoadGame; JengaController.GetBrick picks among them
    /// for each slot.
    /// </summary>
    public GameObject brick { get; private set; }
    public GameObject GoodBrick { get; private set; }
    public GameObject BadBrick { get; private set; }
    public JengaController gameController;

    public List<GameObject> scenes = new List<GameObject> ();

    public TimerUI timer;

    /// <summary>
    /// Maps each brick's containName to its sprite; LoadGame fills it once per distinct non-empty
    /// name, and the tower builder reads it.
    /// </summary>
    public Dictionary<string, Sprite> brickSprites;

    public AudioClip jengaFail;
    public AudioClip jengaFalling;

    GameObject victoryGameObject;

    public JengaGame()
    {
        gameData = new JengaGameData();
		brickSprites = new Dictionary<string, Sprite> ();
    }

    public override GameObject GetGameCanv()
    {
        return gameCanv;
    }

    public override IGameData GetGameData()
    {
        return gameData;
    }

    public override GameObject GetGameObj()
    {
        return gameObj;
    }

    /// <summary>
    /// Either root may be unset before LoadGame, so each is toggled only if present.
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

    /// <summary>
    /// Each asset is loaded by name through a CoroutineWithData and awaited before the next one
    /// starts, so loads happen strictly in order.
    /// </summary>
    public override IEnumerator LoadGame(AssetBundle myLoadedAssetBundle, MonoBehaviour owner)
    {
        loadBar = GamesManager.Instance.ManagerLoader.loadingBar.GetComponent<PercentageLoader>();
		Transform parent = GamesManager.Instance.GameMark.transform;
        this.gameObj = Instantiate(Resources.Load("GamesPrefab/Jenga/JengaObj")) as GameObject;
		gameObj.transform.SetParent(GamesManager.Instance.GameMark.transform, false);
		this.gameCanv = Instantiate(Resources.Load("GamesPrefab/Jenga/JengaCanv")) as GameObject;
		gameCanv.transform.SetParent(GamesManager.Instance.Canv.transform, false);
		this.gameController = gameObj.AddComponent<JengaController> ();


		//UI TIME GRAPHICS
		FenlevelAssetLoader nal = new FenlevelAssetLoader();
		CoroutineWithData cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<Sprite>("GAME UI_clock_png", myLoadedAssetBundle));
		yield return cr.coroutine;
		loadBar.UpdatePercentageText (2);
		// A missing clock sprite leaves the canvas image as it was instead of clearing it.
		if (cr.result != null)
		{
			GameObject aux = gameCanv.transform.Find ("TimerUI").gameObject;
			aux.GetComponent<Image> ().sprite = cr.result as Sprite;
		}

		nal = new FenlevelAssetLoader();
		cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<Sprite>("GAME UI_clock full_png", myLoadedAssetBundle));
		yield return cr.coroutine;
		loadBar.UpdatePercentageText (2);
		if (cr.result != null)
		{
			GameObject aux = gameCanv.transform.Find ("TimerUI/Timer").gameObject;
			aux.GetComponent<Image> ().sprite = cr.result as Sprite;
		}


		nal = new FenlevelAssetLoader();
		cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("BrickGood", myLoadedAssetBundle));
		yield return cr.coroutine;
		GoodBrick = cr.result as GameObject;
		loadBar.UpdatePercentageText (5);

		nal = new FenlevelAssetLoader();
		cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("BrickBad", myLoadedAssetBundle));
		yield return cr.coroutine;
		BadBrick = cr.result as GameObject;
		loadBar.UpdatePercentageText (5);

		nal = new FenlevelAssetLoader();
		cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("Brick", myLoadedAssetBundle));
		yield return cr.coroutine;
		brick = cr.result as GameObject;
		loadBar.UpdatePercentageText (10);

		// Level scenes are named JengaScene1 to JengaSceneN, where N is levelsAmount; each is
		// instantiated under the game root and deactivated, serving as the template that
		// JengaController.Init clones.
		for (int i = 0; i < gameData.levelsAmount; i++) {
			nal = new FenlevelAssetLoader();
			cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("JengaScene" + (i+1), myLoadedAssetBundle));
			yield return cr.coroutine;
			GameObject jengaScene = Instantiate(cr.result as GameObject);
			jengaScene.transform.SetParent (gameObj.transform, false);
			scenes.Add (jengaScene);
			jengaScene.SetActive (false);
		}
		loadBar.UpdatePercentageText (30);

		foreach (JengaSceneData sceneData in gameData.jengaScenesData) {
			foreach (JengaBrickData brickData in sceneData.bricks) {
				// The ContainsKey check loads a sprite shared by several bricks only once; a
				// failed load is stored as null.
				if ((brickData.containName != string.Empty) && !brickSprites.ContainsKey(brickData.containName)) 
				{
					nal = new FenlevelAssetLoader();
					cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<Sprite>(brickData.containName, myLoadedAssetBundle));
					yield return cr.coroutine;
					brickSprites.Add(brickData.containName, cr.result as Sprite);
				}
			}
		}

		loadBar.UpdatePercentageText (20);

		// Set only after the asset loads, so the timer is available only once LoadGame has
		// finished.
		timer = gameCanv.transform.Find ("TimerUI").GetComponent<TimerUI> ();

		// LOAD VICTORY OBJECT
		nal = new FenlevelAssetLoader();
		cr = new CoroutineWithData (owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject> ("victoryGameObject", myLoadedAssetBundle));
		yield return cr.coroutine;
		victoryGameObject = cr.result as GameObject;
		loadBar.UpdatePercentageText (10);

		// LOAD JENGA FAIL
		nal = new FenlevelAssetLoader();
		cr = new CoroutineWithData (owner, nal.LoadAssetFromResourcesOrAssetBundle<AudioClip> ("JengaFail", myLoadedAssetBundle));
		yield return cr.coroutine;
		jengaFail = cr.result as AudioClip;
		loadBar.UpdatePercentageText (10);

		// LOAD JENGA FALLING
		nal = new FenlevelAssetLoader ();
		cr = new CoroutineWithData (owner, nal.LoadAssetFromResourcesOrAssetBundle<AudioClip> ("JengaFalling", myLoadedAssetBundle));
		yield return cr.coroutine;
		jengaFalling = cr.result as AudioClip;
		loadBar.UpdatePercentageText (10);
		yield return new WaitForSeconds (0.4f);

    }

    public override IEnumerator nextLevel(string victoryText = null)
    {
        // With levels left, the level text shows for 1 second and the controller's Init rebuilds
        // from gameData.currentLevel; otherwise the game is stopped first, so the controller's
        // Update no longer checks outcomes during the final scene.
        if (gameData.checkMoreLevels())
        {
            yield return GamesManager.Instance.dialeg(gameData.IncreaseNextLevelText(), 1);
            gameController.NextLevel();
        }
        else
        {
            StopGame();
            yield return FinalVictory();
            GamesManager.Instance.ManagerLoader.Fenlevel.SetActive(true);
            GamesManager.Instance.ManagerLoader.Fenlevel.GetComponent<FenlevelBehavTut>().finish(0);
        }
    }

    IEnumerator FinalVictory()
    {
        // Skipped entirely when finalVictoryTime is 0 or the victory prefab failed to load; the
        // scenery is removed once the optional dialog finishes.
        if (gameData.finalVictoryTime != 0 && victoryGameObject)
        {
            GameObject finalScenery = Instantiate(victoryGameObject, gameObj.transform, false);

            if (gameData.finalVictoryText != string.Empty)
            {
                yield return GamesManager.Instance.dialeg(gameData.finalVictoryText, gameData.finalVictoryTime);
            }

            Destroy(finalScenery);
        }
    }

    public override void StartGame()
    {
        GamesManager.Instance.ManagerLoader.StartCoroutine(gameController.Init());
    }

    /// <summary>
    /// Setting the controller back to Initialize stops its per-frame checks before the game data is
    /// finished.
    /// </summary>
    public override void StopGame()
    {
        gameController.Stop();
        gameData.FinishGame();

    }
}
