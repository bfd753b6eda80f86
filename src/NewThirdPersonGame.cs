/*
 * Builds and holds the game's objects and assets. LoadGame instantiates the root object and canvas
 * from Resources and attaches the controller. It then loads, through FenlevelAssetLoader, the
 * victory object, one scene per level, four audio clips, every target prefab and two tick sprites,
 * stepping the loading bar as it goes. Targets mirrors gameData.gameLevels, so
 * Targets[level][target] lists the prefabs named in that target's targetObjs, in the same order.
 * StartGame starts the controller's Init. nextLevel either restarts the controller for another
 * level or stops the game and plays the final victory.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SolsaVo;

public class NewThirdPersonGame : IGame
{
    public GameObject gameCanv;
    public GameObject gameObj;
    public NewThirdPersonGameData gameData;
    public NewThirdPersonController gameController;
    public List<GameObject> scenes = new List<GameObject>();    
    public AudioClip NewThirdPersonnextLevelclip { get; private set; }
    public AudioClip NewThirdPersonLoseClip { get; private set; }
    /// <summary>
    /// Indexed as Targets[level][target][prefab]. It is filled near the end of LoadGame, so it is
    /// null until then.
    /// </summary>
    public List<List<List<GameObject>>> Targets { get; private set; }
    public Sprite RightSprite { get; private set; }
    public Sprite WrongSprite { get; private set; }
    public AudioClip RightClip { get; private set; }
    public AudioClip WrongClip { get; private set; }

    /// <summary>
    /// Loaded in LoadGame and shown by FinalVictory.
    /// </summary>
    private GameObject victoryGameObject;

    public NewThirdPersonGame()
    {
        // The data object is created up front, so GetGameData returns it even before LoadGame
        // runs.
        gameData = new NewThirdPersonGameData();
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
        // The checks let this run before LoadGame has created either object.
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

        Transform parent = GamesManager.Instance.GameMark.transform;
        gameObj = Instantiate(Resources.Load("GamesPrefab/ThirdPerson/NewThirdPersonObj")) as GameObject;
        gameObj.transform.SetParent(GamesManager.Instance.GameMark.transform, false);

        gameCanv = Instantiate(Resources.Load("GamesPrefab/ThirdPerson/NewThirdPersonCanv")) as GameObject;
        gameCanv.transform.SetParent(GamesManager.Instance.Canv.transform, false);
        // The controller lives on the root object, so its GetComponent<AudioSource> calls look on
        // that object.
        gameController = gameObj.AddComponent<NewThirdPersonController>();

        FenlevelAssetLoader nal = new FenlevelAssetLoader();
        // CoroutineWithData runs the load on owner. After its coroutine is yielded, the asset is
        // read from result, and a failed cast leaves null.
        CoroutineWithData cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("victoryGameObject", myLoadedAssetBundle));
        yield return cr.coroutine;

        victoryGameObject = cr.result as GameObject;

        loadBar.UpdatePercentageText(10);

        for (int i = 0; i < gameData.levelsAmount; i++)
        {
            nal = new FenlevelAssetLoader();
            cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("NewThirdPersonScene" + (i + 1), myLoadedAssetBundle));
            yield return cr.coroutine;

            // Each scene is kept as an inactive instance under the root; the controller clones the
            // one for the current level at each Init.
            GameObject jengaScene = Instantiate( (cr.result as GameObject) );
            jengaScene.transform.SetParent(gameObj.transform, false);
            scenes.Add(jengaScene);
            jengaScene.SetActive(false);
            // This is integer division: with 4 levels each step passes 7.
            loadBar.UpdatePercentageText(30/gameData.levelsAmount);
        }

        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<AudioClip>("NewThirdPersonnextLevelClip", myLoadedAssetBundle));
        yield return cr.coroutine;

        NewThirdPersonnextLevelclip = cr.result as AudioClip;
        loadBar.UpdatePercentageText(10);

        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<AudioClip>("NewThirdPersonLoseClip", myLoadedAssetBundle));
        yield return cr.coroutine;

        NewThirdPersonLoseClip = cr.result as AudioClip;
        loadBar.UpdatePercentageText(5);

        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<AudioClip>("right_clip", myLoadedAssetBundle));
        yield return cr.coroutine;

        RightClip = cr.result as AudioClip;
        loadBar.UpdatePercentageText(10);

        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<AudioClip>("wrong_clip", myLoadedAssetBundle));
        yield return cr.coroutine;

        WrongClip = cr.result as AudioClip;
        loadBar.UpdatePercentageText(10);

        yield return new WaitForSeconds(0.4f);

        // Built in gameLevels order, so Targets[i] matches level i and each inner list matches the
        // level's TargetData order. Every prefab load steps the bar by 5.
        Targets = new List<List<List<GameObject>>>();
        foreach (NewThirdPersonGameData.GameLvlData levelData in gameData.gameLevels)
        {
            List<List<GameObject>> LevelsTargets = new List<List<GameObject>>();
            foreach (NewThirdPersonGameData.TargetData auxTargets in levelData.Targets)
            {
                List<GameObject> auxTargetsObj = new List<GameObject>();
                foreach (string target in auxTargets.targetObjs)
                {
                    nal = new FenlevelAssetLoader();
                    cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>(target, myLoadedAssetBundle));
                    yield return cr.coroutine;
                    auxTargetsObj.Add(cr.result as GameObject);
                    loadBar.UpdatePercentageText(5);
                }
                LevelsTargets.Add(auxTargetsObj);
            }
            Targets.Add(LevelsTargets);
        }

        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<Sprite>("right_sprite", myLoadedAssetBundle));
        yield return cr.coroutine;

        RightSprite = cr.result as Sprite;
        loadBar.UpdatePercentageText(10);

        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<Sprite>("wrong_sprite", myLoadedAssetBundle));
        yield return cr.coroutine;

        WrongSprite = cr.result as Sprite;
        loadBar.UpdatePercentageText(10);
        loadBar.UpdatePercentageText(5);
    }

    public override IEnumerator nextLevel(string victoryText = null)
    {
        // With another level to play, the next-level dialog is shown for 1 before the controller
        // rebuilds the scene.
        if (gameData.checkMoreLevels())
        {
            yield return GamesManager.Instance.dialeg(gameData.IncreaseNextLevelText(), 1);
            gameController.NextLevel();
        }
        else
        {
            // Stopping first takes the controller out of Play, so no result is checked while the
            // final victory runs.
            StopGame();
            yield return FinalVictory();
            GamesManager.Instance.ManagerLoader.Fenlevel.SetActive(true);
            GamesManager.Instance.ManagerLoader.Fenlevel.GetComponent<FenlevelBehavTut>().finish(0);
        }
    }

    /// <summary>
    /// Corutina que executa la victoria final, instancia el GameObject d'escena de victoria final i llegeix el text de finalVictoryText
    /// </summary>    
    /// <returns>IEnumerator</returns>
    private IEnumerator FinalVictory()
    {
        // Skipped when finalVictoryTime is 0 or no victory object loaded. With empty text, the
        // scenery is created and destroyed at once.
        if (gameData.finalVictoryTime != 0 && victoryGameObject)
        {
            GameObject finalScenery = GameObject.Instantiate(victoryGameObject, gameObj.transform, false);
            if (gameData.finalVictoryText != string.Empty)
            {
                yield return GamesManager.Instance.dialeg(gameData.finalVictoryText, gameData.finalVictoryTime);
            }
            GameObject.Destroy(finalScenery);
        }
    }

    public override void StartGame()
    {
        // Init runs as a coroutine on the loader, because it waits a frame when replacing a scene.
        GamesManager.Instance.ManagerLoader.StartCoroutine(gameController.Init());
    }

    public override void StopGame()
    {
        gameController.Stop();
        gameData.FinishGame();
    }
}
