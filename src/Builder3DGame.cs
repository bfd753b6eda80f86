/*
 * Loads and runs the building game as an IGame. LoadGame builds the game object (adding a
 * Builder3DController at run time), the canvas, the victory prefab, one inactive scene copy per
 * level and two clips, and moves the loading bar on as each asset arrives. StartGame hands control
 * to the controller's Init. nextLevel either shows the next-level line and moves the controller
 * on, or stops the game, plays the final victory and hands back to the guide with finish(0).
 * SetActive shows or hides the object and the canvas together.
 */
using System.Collections;
using System.Collections.Generic;
using SolsaVo;
using UnityEngine;

/// <summary>
/// The building game: its object (with the piece catcher), its canvas with the timer, one scene
/// per level loaded from the asset bundle, and the win and lose clips.
/// </summary>
public class Builder3DGame : IGame {
    #region Audioclips
    public AudioClip Builder3DnextLevelclip { get; private set; }
    public AudioClip Builder3DLoseClip { get; private set; }
    #endregion
    public GameObject gameCanv;
    public GameObject gameObj;
    public Builder3DGameData gameData;
    public Builder3DController gameController;
    public List<GameObject> scenes = new List<GameObject>();
    /// <summary>
    /// The victory prefab from LoadGame. It stays null when the loader yields no GameObject, and
    /// then FinalVictory does nothing.
    /// </summary>
    private GameObject victoryGameObject;

    /// <summary>
    /// Created up front, so GetGameData returns the same instance both before and after loading.
    /// </summary>
    public Builder3DGame() {
        this.gameData = new Builder3DGameData();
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

    public override void SetActive(bool activate) {
        // Both objects are null until LoadGame runs, so a call before then changes nothing.
        if (gameObj) {
            gameObj.SetActive(activate);
        }

        if (gameCanv) {
            gameCanv.SetActive(activate);
        }
    }

    public override IEnumerator nextLevel(string victoryText = null) {
        if (gameData.checkMoreLevels()) {
            yield return GamesManager.Instance.dialeg(gameData.IncreaseNextLevelText(), 1f);
            gameController.NextLevel();
        } else {
            // Stopping first halts the controller before the victory scenery and dialogue play.
            StopGame();
            yield return FinalVictory();
            GamesManager.Instance.ManagerLoader.Fenlevel.SetActive(true);
            GamesManager.Instance.ManagerLoader.Fenlevel.GetComponent<FenlevelBehavTut>().finish(0);
        }
    }

    private IEnumerator FinalVictory() {
        // A zero finalVictoryTime skips the whole scene. With an empty text, the scenery is
        // created and destroyed in the same frame.
        if (gameData.finalVictoryTime != 0 && victoryGameObject) {
            GameObject finalScenery = Instantiate(victoryGameObject, gameObj.transform, false);
            if (gameData.finalVictoryText != string.Empty) {
                yield return GamesManager.Instance.dialeg(gameData.finalVictoryText, gameData.finalVictoryTime);
            }
            Destroy(finalScenery);
        }
    }

    public override void StartGame() {
        // Runs on ManagerLoader rather than on gameObj, so hiding the game object does not end the
        // coroutine.
        GamesManager.Instance.ManagerLoader.StartCoroutine(gameController.Init());
    }

    public override void StopGame() {
        gameController.Stop();
        gameData.FinishGame();
    }

    /// <summary>
    /// The object prefab carries the Builder3DCatcherController that the controller looks up on
    /// it. Load order is the victory object, one scene per level, then the two clips.
    /// </summary>
    public override IEnumerator LoadGame(AssetBundle myLoadedAssetBundle, MonoBehaviour owner) {
        loadBar = GamesManager.Instance.ManagerLoader.loadingBar.GetComponent<PercentageLoader>();
        gameObj = (GameObject)Instantiate(Resources.Load("GamesPrefab/Builder3D/Builder3DObj"));
        gameObj.transform.SetParent(GamesManager.Instance.GameMark.transform, false);
        gameController = gameObj.AddComponent<Builder3DController>();

        gameCanv = (GameObject)Instantiate(Resources.Load("GamesPrefab/Builder3D/Builder3DCanv"));
        gameCanv.transform.SetParent(GamesManager.Instance.Canv.transform, false);
        FenlevelAssetLoader nal = new FenlevelAssetLoader();
        CoroutineWithData cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("victoryGameObject", myLoadedAssetBundle));
        yield return cr.coroutine;
        victoryGameObject = cr.result as GameObject;
        loadBar.UpdatePercentageText(20);
        // Level i gets the asset named Builder3DScene(i+1). With three levels these are
        // Builder3DScene1 to Builder3DScene3, stored at scenes[0] to scenes[2].
        for (int i = 0; i < gameData.levelsAmount; i++) {
            nal = new FenlevelAssetLoader();
            cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("Builder3DScene" + (i + 1), myLoadedAssetBundle));
            yield return cr.coroutine;
            GameObject scene = Instantiate(cr.result as GameObject);
            scene.transform.SetParent(gameObj.transform, false);
            scenes.Add(scene);
            scene.SetActive(false);
            // Integer division shares 30 among the levels, so three levels add 10 each. With no
            // levels, the loop and this division never run.
            loadBar.UpdatePercentageText(30 / gameData.levelsAmount);
        }
        #region Audioclips
        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<AudioClip>("Builder3DnextLevelClip", myLoadedAssetBundle));
        yield return cr.coroutine;
        Builder3DnextLevelclip = cr.result as AudioClip;
        loadBar.UpdatePercentageText(20);
        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<AudioClip>("Builder3DLoseClip", myLoadedAssetBundle));
        yield return cr.coroutine;
        Builder3DLoseClip = cr.result as AudioClip;
        loadBar.UpdatePercentageText(20);
        #endregion
        yield return new WaitForSeconds(0.4f);
        loadBar.UpdatePercentageText(20);
    }
}
