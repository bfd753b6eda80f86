/*
 * Implements the catcher game for the game manager. LoadGame builds the game's world and canvas,
 * adds a CatcherController and fetches each asset by name, one after another, and StartGame hands
 * over to the controller. Assets are per-level scenes named CatcherScene1 onward, good and bad
 * agent prefabs named GoodAgent1 and BadAgent1 onward, and three sound clips the controller plays.
 * nextLevel either starts the controller's next level or, after the last one, stops the game,
 * shows the final victory scene and finishes through the Fenlevel object.
 */
using System.Collections;
using System.Collections.Generic;
using SolsaVo;
using UnityEngine;
using UnityEngine.UI;


public class CatcherGame : IGame
{
    public GameObject gameCanv, gameObj;
    public CatcherGameData gameData;
    /// <summary>
    /// These are prefabs, not instances; the generator clones an entry picked at random.
    /// </summary>
    public List<GameObject> goodAgents { get; private set; }
    public List<GameObject> badAgents { get; private set; }

    /// <summary>
    /// One inactive instance per level, indexed by the current level; the controller clones from
    /// these.
    /// </summary>
    public List<GameObject> scenes = new List<GameObject>();

    public CatcherController gameController;
    public AudioClip badActionClip { get; private set; }
    public AudioClip nextLevelClip { get; private set; }
    public AudioClip loseLevelClip { get; private set; }

    GameObject victoryGameObject;

    public CatcherGame()
    {
        // Created here so level counts and agent amounts can be read before LoadGame runs.
        gameData = new CatcherGameData();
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

    public override void SetActive(bool activate)
    {
        if (gameObj) gameObj.SetActive(activate);
        if (gameCanv) gameCanv.SetActive(activate);
    }

    public override IEnumerator LoadGame(AssetBundle myLoadedAssetBundle, MonoBehaviour owner)
    {
        loadBar = GamesManager.Instance.ManagerLoader.loadingBar.GetComponent<PercentageLoader>();
        Transform parent = GamesManager.Instance.GameMark.transform;
        // The world and canvas come from Resources, while the other assets go through the loader
        // with the given bundle.
        gameObj = Instantiate(Resources.Load("GamesPrefab/Catcher/CatcherObj")) as GameObject;
        gameObj.transform.SetParent(GamesManager.Instance.GameMark.transform, false);
        gameCanv = Instantiate(Resources.Load("GamesPrefab/Catcher/CatcherCanv")) as GameObject;
        gameCanv.transform.SetParent(GamesManager.Instance.Canv.transform, false);
        gameController = gameObj.AddComponent<CatcherController>();

        FenlevelAssetLoader nal = new FenlevelAssetLoader();
        // Each asset gets a fresh loader and is awaited before the next, so the steps run strictly
        // in order and cr.result holds the latest asset.
        CoroutineWithData cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("victoryGameObject", myLoadedAssetBundle));
        yield return cr.coroutine;
        this.victoryGameObject = cr.result as GameObject;

        loadBar.UpdatePercentageText(10);

        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<Sprite>("GAME UI_bar_background", myLoadedAssetBundle));
        yield return cr.coroutine;
        gameCanv.transform.Find("PointsBar/background").GetComponent<Image>().sprite = cr.result as Sprite;

        loadBar.UpdatePercentageText(2);

        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<Sprite>("barFull", myLoadedAssetBundle));
        yield return cr.coroutine;

        // A missing sprite leaves the prefab's own sprite in place.
        if (cr.result != null)
        {
            gameCanv.transform.Find("PointsBar/progressBar").GetComponent<Image>().sprite = cr.result as Sprite;
        }

        loadBar.UpdatePercentageText(2);

        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<Sprite>("GAME UI_clock_png", myLoadedAssetBundle));
        yield return cr.coroutine;

        if (cr.result != null)
        {
            gameCanv.transform.Find("TimerUI").GetComponent<Image>().sprite = cr.result as Sprite;
        }

        loadBar.UpdatePercentageText(2);

        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<Sprite>("GAME UI_clock full_png", myLoadedAssetBundle));
        yield return cr.coroutine;

        if (cr.result != null)
        {
            gameCanv.transform.Find("TimerUI/Timer").GetComponent<Image>().sprite = cr.result as Sprite;
        }

        loadBar.UpdatePercentageText(2);

        //Load scenes!
        for (int i = 0; i < gameData.levelsAmount; i++)
        {
            nal = new FenlevelAssetLoader();
            cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("CatcherScene" + (i + 1), myLoadedAssetBundle));
            yield return cr.coroutine;
            // Each scene is instantiated once and kept inactive under gameObj.
            var scene = GameObject.Instantiate(cr.result as GameObject);
            scene.transform.SetParent(gameObj.transform, false);
            scenes.Add(scene);
            scene.SetActive(false);

            // This is integer division. With 3 levels each step passes 6, 18 across the loop
            // rather than 20, and with more than 20 levels each step passes 0. With no levels the
            // loop body never runs.
            loadBar.UpdatePercentageText(20 / gameData.levelsAmount);
        }

        //Load agents!
        goodAgents = new List<GameObject>();
        for (int i = 0; i < gameData.GoodDiferentAmount; i++)
        {
            nal = new FenlevelAssetLoader();
            cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("GoodAgent" + (i + 1), myLoadedAssetBundle));
            yield return cr.coroutine;
            goodAgents.Add(cr.result as GameObject);

            loadBar.UpdatePercentageText(20 / gameData.GoodDiferentAmount);
        }

        badAgents = new List<GameObject>();
        for (int i = 0; i < gameData.BadDiferentAmount; i++)
        {
            nal = new FenlevelAssetLoader();
            cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("BadAgent" + (i + 1), myLoadedAssetBundle));
            yield return cr.coroutine;
            badAgents.Add(cr.result as GameObject);

            loadBar.UpdatePercentageText(20 / gameData.BadDiferentAmount);
        }

        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<AudioClip>("CatcherBadActionClip", myLoadedAssetBundle));
        yield return cr.coroutine;
        badActionClip = (cr.result as AudioClip);

        loadBar.UpdatePercentageText(10);

        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<AudioClip>("CatcherNextLevelClip", myLoadedAssetBundle));
        yield return cr.coroutine;
        nextLevelClip = (cr.result as AudioClip);

        loadBar.UpdatePercentageText(10);

        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<AudioClip>("CatcherLoseLevelClip", myLoadedAssetBundle));
        yield return cr.coroutine;
        loseLevelClip = (cr.result as AudioClip);

        loadBar.UpdatePercentageText(10);

        yield return new WaitForSeconds(0.4f);
    }

    public override IEnumerator nextLevel(string victoryText = null)
    {
        // When more levels remain, the dialog shows the next-level text before the controller's
        // NextLevel runs Init again.
        if (gameData.checkMoreLevels())
        {
            yield return GamesManager.Instance.dialeg(gameData.IncreaseNextLevelText(), 1);

            gameController.NextLevel();
        }
        else
        {
            // Stopping first halts the controller and its timer before the victory scene and the
            // Fenlevel object take over.
            StopGame();

            yield return FinalVictory();

            GamesManager.Instance.ManagerLoader.Fenlevel.SetActive(true);
            GamesManager.Instance.ManagerLoader.Fenlevel.GetComponent<FenlevelBehavTut>().finish(0);
        }
    }

    IEnumerator FinalVictory()
    {
        // Skipped when finalVictoryTime is 0 or the victory object did not load. The scenery
        // exists only while the dialog runs and is removed right after it.
        if (gameData.finalVictoryTime != 0 && victoryGameObject)
        {
            var finalScenery = GameObject.Instantiate(victoryGameObject, gameObj.transform, false);

            if (gameData.finalVictoryText != string.Empty)
            {
                yield return GamesManager.Instance.dialeg(gameData.finalVictoryText, gameData.finalVictoryTime);
            }

            GameObject.Destroy(finalScenery);
        }
    }

    public override void StartGame()
    {
        GamesManager.Instance.ManagerLoader.StartCoroutine(gameController.Init());
    }

    /// <summary>
    /// Returns the controller to Initialize, which ends its win and loss checks, and stops its
    /// timer before finishing the game data.
    /// </summary>
    public override void StopGame()
    {
        //Stop all stuff
        gameController.Stop();
        gameData.FinishGame();
    }
}
