/*
 * Sets up and sequences a minimal game built on IGame. LoadGame instantiates the game object and
 * canvas prefabs from Resources and adds the controller. It then loads the victory object, one
 * scene per level, and the next-level and lose clips, advancing the loading bar as it goes.
 * StartGame runs the controller's Init. nextLevel either shows the next-level text and restarts
 * the controller on the following level, or, when no levels remain, stops the game, plays the
 * final victory and shows the Fenlevel object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using SolsaVo;
using UnityEngine.UI;

public class EmptyExampleGame : IGame {
    #region Audioclips
    public AudioClip EmptyExamplenextLevelclip { get; private set; }
    public AudioClip EmptyExampleLoseClip { get; private set; }
    #endregion
    public GameObject gameCanv;
    public GameObject gameObj;
    public EmptyExampleGameData gameData;
    public EmptyExampleController gameController;
    public List<GameObject> scenes = new List<GameObject>();
    private GameObject victoryGameObject;

    /// <summary>
    /// gameData is created with the game because LoadGame reads gameData.levelsAmount to know how
    /// many scenes to load.
    /// </summary>
    public EmptyExampleGame() {
        this.gameData = new EmptyExampleGameData();
    }

    public override GameObject GetGameCanv() {
        return this.gameCanv;
    }

    public override IGameData GetGameData() {
        return this.gameData;
    }

    public override GameObject GetGameObj() {
        return this.gameObj;
    }

    /// <summary>
    /// Each object is checked first, so calling this before LoadGame has created them does nothing
    /// instead of throwing.
    /// </summary>
    public override void SetActive(bool activate) {
        if (gameObj) {
            gameObj.SetActive(activate);
        }

        if (gameCanv) {
            gameCanv.SetActive(activate);
        }
    }

    public override IEnumerator nextLevel(string victoryText = null) {
        if (gameData.checkMoreLevels()) { //If it still has more levels
            // The level text is awaited before the controller rebuilds the scene.
            yield return GamesManager.Instance.dialeg(gameData.IncreaseNextLevelText(), 1f);
            gameController.NextLevel();
        } else {
            // StopGame runs before the victory sequence, so the controller leaves Play and no key
            // press can trigger another win or loss meanwhile.
            StopGame();
            yield return FinalVictory();
            GamesManager.Instance.ManagerLoader.Fenlevel.SetActive(true);
            GamesManager.Instance.ManagerLoader.Fenlevel.GetComponent<FenlevelBehavTut>().finish(0);
        }
    }

    private IEnumerator FinalVictory() {
        // A zero finalVictoryTime or a missing victory object skips the sequence. With an empty
        // text, the scenery is created and destroyed at once without waiting.
        if (gameData.finalVictoryTime != 0 && victoryGameObject) {
            GameObject finalScenery = Instantiate(victoryGameObject, gameObj.transform, false);
            if (gameData.finalVictoryText != string.Empty) {
                yield return GamesManager.Instance.dialeg(gameData.finalVictoryText, gameData.finalVictoryTime);
            }
            Destroy(finalScenery);
        }
    }

    public override void StartGame() {
        GamesManager.Instance.ManagerLoader.StartCoroutine(gameController.Init());
    }

    public override void StopGame() {
        gameController.Stop();
        gameData.FinishGame();
    }

    public override IEnumerator LoadGame(AssetBundle myLoadedAssetBundle, MonoBehaviour owner) {
        loadBar = GamesManager.Instance.ManagerLoader.loadingBar.GetComponent<PercentageLoader>();
        Transform parent = GamesManager.Instance.GameMark.transform;
        //Object instantiation and attaching
        gameObj = (GameObject)Instantiate(Resources.Load("GamesPrefab/EmptyExample/EmptyExampleObj"));
        gameObj.transform.SetParent(GamesManager.Instance.GameMark.transform, false);
        gameController = gameObj.AddComponent<EmptyExampleController>();

        gameCanv = (GameObject)Instantiate(Resources.Load("GamesPrefab/EmptyExample/EmptyExampleCanv"));
        gameCanv.transform.SetParent(GamesManager.Instance.Canv.transform, false);
        //Asset loading task
        FenlevelAssetLoader nal = new FenlevelAssetLoader();
        // The load runs through CoroutineWithData on owner, and its result is read only after the
        // coroutine has been yielded on.
        CoroutineWithData cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("victoryGameObject", myLoadedAssetBundle));
        yield return cr.coroutine;
        victoryGameObject = cr.result as GameObject;
        loadBar.UpdatePercentageText(20);
        for (int i = 0; i < gameData.levelsAmount; i++) {
            nal = new FenlevelAssetLoader();
            cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("EmptyExampleScene" + (i + 1), myLoadedAssetBundle));
            yield return cr.coroutine;
            GameObject jengaScene = Instantiate(cr.result as GameObject);
            jengaScene.transform.SetParent(gameObj.transform,false);
            scenes.Add(jengaScene);
            // The loaded scenes stay inactive; Init shows instantiated copies of them.
            jengaScene.SetActive(false);
            // Integer division: with 4 levels each scene adds 30 / 4 = 7, so the scenes contribute
            // 28 in total.
            loadBar.UpdatePercentageText(30 / gameData.levelsAmount);
        }
        //Audioclip loading
        #region Audioclips
        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<AudioClip>("EmptyExamplenextLevelClip", myLoadedAssetBundle));
        yield return cr.coroutine;
        EmptyExamplenextLevelclip = cr.result as AudioClip;
        loadBar.UpdatePercentageText(20);
        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<AudioClip>("EmptyExampleLoseClip", myLoadedAssetBundle));
        yield return cr.coroutine;
        EmptyExampleLoseClip = cr.result as AudioClip;
        loadBar.UpdatePercentageText(20);
        #endregion
        yield return new WaitForSeconds(0.4f);
        loadBar.UpdatePercentageText(20);
    }

}
