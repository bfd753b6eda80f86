/*
 * Loads a memory game from the mission's bundle and moves it through its levels to the final
 * victory. LoadGame must finish before StartGame, because StartGame and StopGame use the
 * controller that LoadGame adds to the game object. The level scenes, card faces and clips it
 * keeps are read by that controller. nextLevel either advances the controller or ends the game and
 * hands back to the guide with finish(0), the win entry; GamesManager.LoseGame uses finish(1) for
 * a loss.
 */
using System.Collections;
using System.Collections.Generic;
using SolsaVo;
using UnityEngine;

/// <summary>
/// The memory game: its object (the controller plays the music and the clips on its AudioSource),
/// its canvas with the timer, one scene per level loaded from the asset bundle, the card faces and
/// the clips.
/// </summary>
public class MemoryGame : IGame {
    #region Audioclips
    /// <summary>
    /// Each clip stays null until its step of LoadGame has run.
    /// </summary>
    public AudioClip backGroundClip { get; private set; }
    public AudioClip nextLevelClip { get; private set; }
    public AudioClip runOutTimeClip { get; private set; }
    public AudioClip goodPairClip { get; private set; }
    public AudioClip wrongPairClip { get; private set; }
    #endregion
    public GameObject gameCanv;
    public GameObject gameObj;
    public MemoryGameData gameData;
    public MemoryController gameController;
    /// <summary>
    /// Holds one inactive scene per level, so index i holds the scene "MemoryScene" + (i + 1).
    /// </summary>
    public List<GameObject> scenes = new List<GameObject>();
    /// <summary>
    /// Holds the face prefabs themselves, never instances of them.
    /// </summary>
    public List<GameObject> Aspects = new List<GameObject>();
    private GameObject victoryGameObject;

    /// <summary>
    /// The data object must exist from construction, because GamesManager.LoadMission parses the
    /// tutorial JSON into GetGameData() right after creating the game and before LoadGame runs.
    /// </summary>
    public MemoryGame() {
        this.gameData = new MemoryGameData();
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
    /// Both objects are checked because GamesManager.SetGameActive can reach this before LoadGame
    /// has created them.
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
        if (gameData.checkMoreLevels()) {
            // Shows the text from IncreaseNextLevelText for 1 second, and only then lets the
            // controller move on.
            yield return GamesManager.Instance.dialeg(gameData.IncreaseNextLevelText(), 1f);
            gameController.NextLevel();
        } else {
            // Stops the controller and ends the data's game before the victory, so nothing keeps
            // playing during it.
            StopGame();
            yield return FinalVictory();
            GamesManager.Instance.ManagerLoader.Fenlevel.SetActive(true);
            GamesManager.Instance.ManagerLoader.Fenlevel.GetComponent<FenlevelBehavTut>().finish(0);
        }
    }

    private IEnumerator FinalVictory() {
        // The victory is skipped when its time is 0 or no victory object was loaded.
        if (gameData.finalVictoryTime != 0 && victoryGameObject) {
            // Parenting under gameObj places the scenery on the game's mark. When finalVictoryText
            // is empty there is no wait, so the scenery is destroyed in the same frame.
            GameObject finalScenery = Instantiate(victoryGameObject, gameObj.transform, false);
            if (gameData.finalVictoryText != string.Empty) {
                yield return GamesManager.Instance.dialeg(gameData.finalVictoryText, gameData.finalVictoryTime);
            }
            Destroy(finalScenery);
        }
    }

    public override void StartGame() {
        // Init runs as a coroutine on the scene's GamesManagerLoader.
        GamesManager.Instance.ManagerLoader.StartCoroutine(gameController.Init());
    }

    public override void StopGame() {
        gameController.Stop();
        gameData.FinishGame();
    }

    /// <summary>
    /// Load order is the victory object, one scene per level, the card faces MemoryAspect1..N,
    /// then the five clips.
    /// </summary>
    public override IEnumerator LoadGame(AssetBundle myLoadedAssetBundle, MonoBehaviour owner) {
        loadBar = GamesManager.Instance.ManagerLoader.loadingBar.GetComponent<PercentageLoader>();
        gameObj = (GameObject)Instantiate(Resources.Load("GamesPrefab/Memory/MemoryObj"));
        // Passing false keeps the prefab's local placement relative to the mark.
        gameObj.transform.SetParent(GamesManager.Instance.GameMark.transform, false);
        gameController = gameObj.AddComponent<MemoryController>();

        gameCanv = (GameObject)Instantiate(Resources.Load("GamesPrefab/Memory/MemoryCanv"));
        gameCanv.transform.SetParent(GamesManager.Instance.Canv.transform, false);
        FenlevelAssetLoader nal = new FenlevelAssetLoader();
        // Each CoroutineWithData runs the loader on owner, and its result is read only after the
        // yield returns.
        CoroutineWithData cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("victoryGameObject", myLoadedAssetBundle));
        yield return cr.coroutine;
        victoryGameObject = cr.result as GameObject;
        // The bar gets 20 here, 30 divided by the levels, 20 divided by the faces, 4 per clip and
        // 10 at the end. With 3 levels, each level passes 10.
        loadBar.UpdatePercentageText(20);
        for (int i = 0; i < gameData.levelsAmount; i++) {
            nal = new FenlevelAssetLoader();
            cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("MemoryScene" + (i + 1), myLoadedAssetBundle));
            yield return cr.coroutine;
            GameObject scene = Instantiate(cr.result as GameObject);
            scene.transform.SetParent(gameObj.transform, false);
            scenes.Add(scene);
            // Scenes start hidden; which one is shown is left to the controller.
            scene.SetActive(false);
            loadBar.UpdatePercentageText(30 / gameData.levelsAmount);
        }
        // The faces are stored without being created; the controller puts a copy on each card.
        for (int i = 0; i < gameData.AspectsAmount; i++) {
            nal = new FenlevelAssetLoader();
            cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("MemoryAspect" + (i + 1), myLoadedAssetBundle));
            yield return cr.coroutine;
            Aspects.Add(cr.result as GameObject);
            loadBar.UpdatePercentageText(20 / gameData.AspectsAmount);
        }
        #region Audioclips
        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<AudioClip>("MemoryBackgroundClip", myLoadedAssetBundle));
        yield return cr.coroutine;
        backGroundClip = cr.result as AudioClip;
        loadBar.UpdatePercentageText(4);
        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<AudioClip>("MemoryNextLevelClip", myLoadedAssetBundle));
        yield return cr.coroutine;
        nextLevelClip = cr.result as AudioClip;
        loadBar.UpdatePercentageText(4);
        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<AudioClip>("MemoryRunOutTimeClip", myLoadedAssetBundle));
        yield return cr.coroutine;
        runOutTimeClip = cr.result as AudioClip;
        loadBar.UpdatePercentageText(4);
        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<AudioClip>("MemoryGoodPairClip", myLoadedAssetBundle));
        yield return cr.coroutine;
        goodPairClip = cr.result as AudioClip;
        loadBar.UpdatePercentageText(4);
        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<AudioClip>("MemoryWrongPairClip", myLoadedAssetBundle));
        yield return cr.coroutine;
        wrongPairClip = cr.result as AudioClip;
        loadBar.UpdatePercentageText(4);
        #endregion
        // The short wait holds the bar on screen before the last share.
        yield return new WaitForSeconds(0.4f);
        loadBar.UpdatePercentageText(10);
    }
}
