/*
 * Loads and drives the platformer for GamesManager. LoadGame builds the game object and canvas
 * under the manager's marks, adds the controller, then loads a victory object, one hidden scene
 * per level and three clips while advancing the loading bar. Platform3DController.Init clones
 * scenes[currentLevel] and plays backGroundClip looped, so the loaded scenes are only templates.
 * StartGame runs the controller's Init on the loader's coroutine runner and needs LoadGame to have
 * set gameController first. nextLevel either shows the next level text and restarts the
 * controller, or stops the game, shows the final scenery and calls the Fenlevel tutorial's finish.
 */
using System.Collections;
using System.Collections.Generic;
using SolsaVo;
using UnityEngine;

/// <summary>
/// The platformer: its object (with the half-screen touch reader), its canvas with the clock and
/// the lives, one scene per level loaded from the asset bundle, and the music and the clips.
/// </summary>
public class Platform3DGame : IGame {
    #region Audioclips
    /// <summary>
    /// The controller plays this looped; its PlayClip sets loop back to false for the next level
    /// and lose clips.
    /// </summary>
    public AudioClip backGroundClip { get; private set; }
    public AudioClip nextLevelClip { get; private set; }
    public AudioClip loseClip { get; private set; }
    #endregion
    public GameObject gameCanv;
    public GameObject gameObj;
    public Platform3DGameData gameData;
    public Platform3DController gameController;
    /// <summary>
    /// Platform3DController.Init instantiates scenes[currentLevel] and activates only the copy, so
    /// these templates stay hidden and unchanged across levels and replays.
    /// </summary>
    public List<GameObject> scenes = new List<GameObject>();
    private GameObject victoryGameObject;

    public Platform3DGame() {
        this.gameData = new Platform3DGameData();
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
    /// Both objects are null until LoadGame runs, so each is checked before it is shown or hidden.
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
            // The increased next level text shows for 1 s before the controller destroys the old
            // scene and builds the next one.
            yield return GamesManager.Instance.dialeg(gameData.IncreaseNextLevelText(), 1f);
            gameController.NextLevel();
        } else {
            StopGame();
            yield return FinalVictory();
            GamesManager.Instance.ManagerLoader.Fenlevel.SetActive(true);
            GamesManager.Instance.ManagerLoader.Fenlevel.GetComponent<FenlevelBehavTut>().finish(0);
        }
    }

    private IEnumerator FinalVictory() {
        // A finalVictoryTime of 0 or a missing victory object skips the scenery; with an empty
        // finalVictoryText the copy is destroyed in the same frame.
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
        // The controller's Stop sets its state to Initialize, so its Update zeroes the movement
        // and skips input and the lives check.
        gameController.Stop();
        gameData.FinishGame();
    }

    /// <summary>
    /// The controller goes beside the object prefab's HalfScreenTouchController, whose messages it
    /// takes. Load order is the victory object, one scene per level, then the three clips.
    /// </summary>
    public override IEnumerator LoadGame(AssetBundle myLoadedAssetBundle, MonoBehaviour owner) {
        loadBar = GamesManager.Instance.ManagerLoader.loadingBar.GetComponent<PercentageLoader>();
        gameObj = (GameObject)Instantiate(Resources.Load("GamesPrefab/Platform3D/Platform3DObj"));
        gameObj.transform.SetParent(GamesManager.Instance.GameMark.transform, false);
        // AddComponent puts the controller on this instance beside the prefab's touch reader,
        // which sends it the right-screen touch messages.
        gameController = gameObj.AddComponent<Platform3DController>();

        gameCanv = (GameObject)Instantiate(Resources.Load("GamesPrefab/Platform3D/Platform3DCanv"));
        gameCanv.transform.SetParent(GamesManager.Instance.Canv.transform, false);
        FenlevelAssetLoader nal = new FenlevelAssetLoader();
        CoroutineWithData cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("victoryGameObject", myLoadedAssetBundle));
        yield return cr.coroutine;
        victoryGameObject = cr.result as GameObject;
        loadBar.UpdatePercentageText(20);
        // Scene names count from 1: level index 0 loads Platform3DScene1, and each copy is
        // parented under gameObj and hidden.
        for (int i = 0; i < gameData.levelsAmount; i++) {
            nal = new FenlevelAssetLoader();
            cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("Platform3DScene" + (i + 1), myLoadedAssetBundle));
            yield return cr.coroutine;
            GameObject scene = Instantiate(cr.result as GameObject);
            scene.transform.SetParent(gameObj.transform, false);
            scenes.Add(scene);
            scene.SetActive(false);
            // Integer division: with 3 levels each step adds 10, so the steps total 20 + 30 + 10 +
            // 20 + 10 + 10 = 100.
            loadBar.UpdatePercentageText(30 / gameData.levelsAmount);
        }
        #region Audioclips
        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<AudioClip>("Platform3DBackgroundClip", myLoadedAssetBundle));
        yield return cr.coroutine;
        backGroundClip = cr.result as AudioClip;
        loadBar.UpdatePercentageText(10);
        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<AudioClip>("Platform3DnextLevelClip", myLoadedAssetBundle));
        yield return cr.coroutine;
        nextLevelClip = cr.result as AudioClip;
        loadBar.UpdatePercentageText(20);
        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<AudioClip>("Platform3DLoseClip", myLoadedAssetBundle));
        yield return cr.coroutine;
        loseClip = cr.result as AudioClip;
        loadBar.UpdatePercentageText(10);
        #endregion
        // The last bar step comes 0.4 s after the clips, so the coroutine ends only after that
        // wait.
        yield return new WaitForSeconds(0.4f);
        loadBar.UpdatePercentageText(10);
    }
}
