/*
 * Builds the cargo ship game in two stages. LoadGame creates the game object and canvas, adds the
 * CLYController and loads the victory object plus one inactive template per level, moving the
 * loading bar as it goes. StartGame and each level won go through the controller's Init, which
 * builds a fresh copy of the current level's template. After the last level the game stops, shows
 * the victory scenery and hands control back to the guide with finish(0). LoadGame must run before
 * StartGame, because it creates gameController.
 */
using System.Collections;
using System.Collections.Generic;
using SolsaVo;
using UnityEngine;

/// <summary>
/// The cargo ship game: one scene per level, each with the ship ("nau", carrying the catcher and
/// its load) and a port. CLYController flies the level; this class loads the assets and moves play
/// from level to level until the final victory.
/// </summary>
public class CLYGame : IGame
{
    public GameObject gameCanv;
    public GameObject gameObj;
    public CLYGameData gameData;
    public CLYController gameController;
    /// <summary>
    /// Templates indexed by level; CLYController.Init copies scenes[currentLevel], so the template
    /// itself is never played and can be used again on a replay.
    /// </summary>
    public List<GameObject> scenes = new List<GameObject>();
    GameObject victoryGameObject;

    public CLYGame()
    {
        gameData = new CLYGameData();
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
        // Both objects are null until LoadGame has created them, so each is checked on its own.
        if (gameObj) gameObj.SetActive(activate);
        if (gameCanv) gameCanv.SetActive(activate);
    }

    /// <summary>
    /// The object and canvas come from Resources, the victory object and the scenes CLYScene1 to
    /// CLYSceneN from the bundle; each scene is kept inactive as the template of its level.
    /// </summary>
    public override IEnumerator LoadGame(AssetBundle myLoadedAssetBundle, MonoBehaviour owner)
    {
        loadBar = GamesManager.Instance.ManagerLoader.loadingBar.GetComponent<PercentageLoader>();
        gameObj = Instantiate(Resources.Load("GamesPrefab/CLY/CLYObj")) as GameObject;
        gameObj.transform.SetParent(GamesManager.Instance.GameMark.transform, false);
        gameCanv = Instantiate(Resources.Load("GamesPrefab/CLY/CLYCanv")) as GameObject;
        gameCanv.transform.SetParent(GamesManager.Instance.Canv.transform, false);
        gameController = gameObj.AddComponent<CLYController>();

        FenlevelAssetLoader nal = new FenlevelAssetLoader();
        CoroutineWithData cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("victoryGameObject", myLoadedAssetBundle));
        yield return cr.coroutine;
        victoryGameObject = cr.result as GameObject;
        // The bar gets 20 here, 70 split across the levels and 10 at the end. The split uses
        // integer division, so with 3 levels each level adds 23.
        loadBar.UpdatePercentageText(20);

        for (int i = 0; i < gameData.levelsAmount; i++)
        {
            nal = new FenlevelAssetLoader();
            cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("CLYScene" + (i + 1), myLoadedAssetBundle));
            yield return cr.coroutine;
            GameObject scene = Instantiate(cr.result as GameObject);
            scene.transform.SetParent(gameObj.transform, false);
            scenes.Add(scene);
            scene.SetActive(false);
            // Each level adds its share of the 70 once its template is loaded.
            loadBar.UpdatePercentageText(70 / gameData.levelsAmount);
        }

        yield return new WaitForSeconds(0.4f);
        loadBar.UpdatePercentageText(10);
    }

    public override IEnumerator nextLevel(string victoryText = null)
    {
        if (gameData.checkMoreLevels())
        {
            // The text shows for one second; the controller's Init then destroys the old level
            // scene and builds the current level's one.
            yield return GamesManager.Instance.dialeg(gameData.IncreaseNextLevelText(), 1f);
            gameController.NextLevel();
        }
        else
        {
            // Stopping first halts the fuel updates in the controller before the victory is shown.
            StopGame();
            yield return FinalVictory();
            GamesManager.Instance.ManagerLoader.Fenlevel.SetActive(true);
            GamesManager.Instance.ManagerLoader.Fenlevel.GetComponent<FenlevelBehavTut>().finish(0);
        }
    }

    IEnumerator FinalVictory()
    {
        // Skipped when the time is zero or no victory object was loaded; with an empty text the
        // scenery is destroyed at once, since nothing waits.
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
        // Init runs on ManagerLoader, not on this object.
        GamesManager.Instance.ManagerLoader.StartCoroutine(gameController.Init());
    }

    public override void StopGame()
    {
        gameController.Stop();
        gameData.FinishGame();
    }
}
