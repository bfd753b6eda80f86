using System.Collections;
using System.Collections.Generic;
using SolsaVo;
using UnityEngine;

/// <summary>
/// Holds the whack-a-mole game's objects and loaded assets: one scene per level, whose spawn holes
/// pop the good and bad agent prefabs, and moves play from level to level until the final victory.
/// </summary>
public class WhackGame : IGame
{
    public GameObject gameCanv, gameObj;
    public WhackGameData gameData;
    public WhackController gameController;
    public List<GameObject> scenes = new List<GameObject>();

    public GameObject GoodAgent { get; private set; }
    public GameObject BadAgent { get; private set; }

    GameObject victoryGameObject;

    public WhackGame()
    {
        gameData = new WhackGameData();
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

    /// <summary>
    /// Loads the victory object, one scene per level (WhackScene1..N) and the two agent prefabs,
    /// adding to the progress bar after each step.
    /// </summary>
    public override IEnumerator LoadGame(AssetBundle myLoadedAssetBundle, MonoBehaviour owner)
    {
        loadBar = GamesManager.Instance.ManagerLoader.loadingBar.GetComponent<PercentageLoader>();
        gameObj = Instantiate(Resources.Load("GamesPrefab/Whack/WhackObj")) as GameObject;
        gameObj.transform.SetParent(GamesManager.Instance.GameMark.transform, false);
        gameCanv = Instantiate(Resources.Load("GamesPrefab/Whack/WhackCanv")) as GameObject;
        gameCanv.transform.SetParent(GamesManager.Instance.Canv.transform, false);
        gameController = gameObj.AddComponent<WhackController>();

        FenlevelAssetLoader nal = new FenlevelAssetLoader();
        // The victory object may be missing; FinalVictory checks for it before using it.
        CoroutineWithData cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("victoryGameObject", myLoadedAssetBundle));
        yield return cr.coroutine;
        victoryGameObject = cr.result as GameObject;
        loadBar.UpdatePercentageText(10);

        for (int i = 0; i < gameData.levelsAmount; i++)
        {
            nal = new FenlevelAssetLoader();
            // The generators in the scene read the current game in Awake, which is already set
            // while the game loads.
            cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("WhackScene" + (i + 1), myLoadedAssetBundle));
            yield return cr.coroutine;
            GameObject scene = Instantiate(cr.result as GameObject);
            scene.transform.SetParent(gameObj.transform, false);
            scenes.Add(scene);
            scene.SetActive(false);
            loadBar.UpdatePercentageText(50 / gameData.levelsAmount);
        }

        // The agent prefabs are stored without being created; each spawn hole creates its own.
        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("GoodAgent", myLoadedAssetBundle));
        yield return cr.coroutine;
        GoodAgent = cr.result as GameObject;
        loadBar.UpdatePercentageText(20);

        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("BadAgent", myLoadedAssetBundle));
        yield return cr.coroutine;
        BadAgent = cr.result as GameObject;
        loadBar.UpdatePercentageText(20);

        yield return new WaitForSeconds(0.4f);
    }

    public override IEnumerator nextLevel(string victoryText = null)
    {
        if (gameData.checkMoreLevels())
        {
            yield return GamesManager.Instance.dialeg(gameData.IncreaseNextLevelText(), 1f);
            gameController.NextLevel();
        }
        else
        {
            // Stopped before the victory scene, so the agents freeze during it.
            StopGame();
            yield return FinalVictory();
            GamesManager.Instance.ManagerLoader.Fenlevel.SetActive(true);
            GamesManager.Instance.ManagerLoader.Fenlevel.GetComponent<FenlevelBehavTut>().finish(0);
        }
    }

    IEnumerator FinalVictory()
    {
        // A time of zero or a missing victory object skips the victory scene completely.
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

    public override void StopGame()
    {
        gameController.Stop();
        gameData.FinishGame();
    }
}
