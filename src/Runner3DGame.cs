/*
 * Loads and runs the wheel runner: LoadGame builds the wheel object and canvas and fetches the
 * obstacle and pickup prefabs into public fields, StartGame and nextLevel hand play to the player
 * controller found under the wheel, and StopGame halts that controller before closing the data.
 * gameData is created in the constructor, but its goodObsTypeAmount must already be set when
 * LoadGame runs, and gameController exists only after LoadGame, so the calls go LoadGame, then
 * StartGame, then nextLevel or StopGame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SolsaVo;

/// <summary>
/// Wheel runner: the wheel (Runner3DWheelController) spins under the player, its spawn points
/// (Runner3DObstacle) take the obstacles and pickups loaded here, and the player
/// (Runner3DPlayerController) plays each level with the level's settings.
/// </summary>
public class Runner3DGame : IGame
{
    public GameObject gameCanv;
    public GameObject gameObj;
    public Runner3DGameData gameData;
    public Runner3DPlayerController gameController;

    public GameObject smallObs;
    public GameObject bigObs;
    /// <summary>
    /// Filled by LoadGame in the order goodObs1, goodObs2 and so on, so index 0 holds goodObs1.
    /// </summary>
    public List<GameObject> goodObs = new List<GameObject>();
    public GameObject lifeUpObs;

    public Runner3DGame()
    {
        gameData = new Runner3DGameData();
    }

    public override GameObject GetGameCanv() { return gameCanv; }
    public override IGameData GetGameData() { return gameData; }
    public override GameObject GetGameObj() { return gameObj; }

    /// <summary>
    /// Either object is null until LoadGame creates it, so each is checked on its own.
    /// </summary>
    public override void SetActive(bool activate)
    {
        if (gameObj)
            gameObj.SetActive(activate);
        if (gameCanv)
            gameCanv.SetActive(activate);
    }

    /// <summary>
    /// The wheel and its canvas come from Resources; the obstacles from the bundle: smallObs,
    /// bigObs, goodObs1..goodObsN (N = goodObsTypeAmount) and lifeUpObs.
    /// </summary>
    public override IEnumerator LoadGame(AssetBundle myLoadedAssetBundle, MonoBehaviour owner)
    {
        loadBar = GamesManager.Instance.ManagerLoader.loadingBar.GetComponent<PercentageLoader>();
        gameObj = Instantiate(Resources.Load("GamesPrefab/Runner3D/Runner3DObj")) as GameObject;
        gameObj.transform.SetParent(GamesManager.Instance.GameMark.transform, false);
        // The controller is looked for among the wheel object's children, while Init takes the
        // wheel itself from gameObj.
        gameController = gameObj.GetComponentInChildren<Runner3DPlayerController>();

        gameCanv = Instantiate(Resources.Load("GamesPrefab/Runner3D/Runner3DCanv")) as GameObject;
        gameCanv.transform.SetParent(GamesManager.Instance.Canv.transform, false);
        // Five progress steps of 20 each, 100 in all.
        loadBar.UpdatePercentageText(20);

        FenlevelAssetLoader nal = new FenlevelAssetLoader();
        CoroutineWithData cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("smallObs", myLoadedAssetBundle));
        yield return cr.coroutine;
        smallObs = cr.result as GameObject;
        loadBar.UpdatePercentageText(20);

        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("bigObs", myLoadedAssetBundle));
        yield return cr.coroutine;
        bigObs = cr.result as GameObject;
        loadBar.UpdatePercentageText(20);

        // With goodObsTypeAmount 3 this loads goodObs1, goodObs2 and goodObs3 one after another;
        // with 0 the list stays empty but the progress step below still runs.
        for (int i = 0; i < gameData.goodObsTypeAmount; i++)
        {
            nal = new FenlevelAssetLoader();
            cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("goodObs" + (i + 1), myLoadedAssetBundle));
            yield return cr.coroutine;
            goodObs.Add(cr.result as GameObject);
        }
        loadBar.UpdatePercentageText(20);

        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("lifeUpObs", myLoadedAssetBundle));
        yield return cr.coroutine;
        lifeUpObs = cr.result as GameObject;
        loadBar.UpdatePercentageText(20);
    }

    public override IEnumerator nextLevel(string victoryText = null)
    {
        // With more levels, the next level's text shows for one second and Init restarts the
        // runner on the new level's settings; after the last level the game stops and the level
        // window is finished.
        if (gameData.checkMoreLevels())
        {
            yield return GamesManager.Instance.dialeg(gameData.IncreaseNextLevelText(), 1f);
            gameController.Init();
        }
        else
        {
            StopGame();
            GamesManager.Instance.ManagerLoader.Fenlevel.SetActive(true);
            GamesManager.Instance.ManagerLoader.Fenlevel.GetComponent<FenlevelBehavTut>().finish(0);
        }
    }

    public override void StartGame()
    {
        gameController.Init();
    }

    public override void StopGame()
    {
        // Stopped first, so the controller leaves the Play state before the data is closed.
        gameController.Stop();
        gameData.FinishGame();
    }
}
