/*
 * Loads and sequences the shooter game. LoadGame builds the game object and canvas from Resources
 * prefabs, adds the level and shooting controllers, and instantiates one scene per level. It then
 * loads the victory object, the bullet, the shot clip and four UI sprites, wires each into place,
 * and leaves everything inactive. StartGame runs the controller's Init. nextLevel either shows the
 * next-level text and reloads the controller, or ends the game with the final victory and the
 * Fenlevel object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using SolsaVo;
using UnityEngine.UI;

/// <summary>
/// Fields are public so the controllers and bullets can reach them through
/// GamesManager.GetCurrentGame.
/// </summary>
public class FilledShooterGame : IGame {
    public GameObject gameCanv;
    public GameObject gameObj;
    public FilledShooterGameData gameData;
    public FilledShooterController gameController;
    public FilledShooterShootController fenlevelShooterController;
    public List<GameObject> scenes = new List<GameObject>();
    private GameObject victoryGameObject;
    #region Bullet
    public Image scope;
    /// <summary>
    /// The fill Image inside the canvas's Timer object; the level controller resets its fillAmount
    /// to 1 at the start of each level.
    /// </summary>
    public Image timer;
    public GameObject bullet;
    public ContinousProgressBar bulletBar;
    #endregion
    #region Audioclips
    public AudioClip shootClip { get; private set; }
    #endregion

    /// <summary>
    /// gameData is created with the game because LoadGame reads levelsAmount from it.
    /// </summary>
    public FilledShooterGame() {
        this.gameData = new FilledShooterGameData();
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
        if (gameObj) {
            gameObj.SetActive(activate);
        }

        if (gameCanv) {
            gameCanv.SetActive(activate);
        }
    }

    public override IEnumerator LoadGame(AssetBundle myLoadedAssetBundle, MonoBehaviour owner) {
        loadBar = GamesManager.Instance.ManagerLoader.loadingBar.GetComponent<PercentageLoader>();
        Transform parent = GamesManager.Instance.GameMark.transform;
        //Object instantiation and attaching
        gameObj = (GameObject)Instantiate(Resources.Load("GamesPrefab/FilledShooter/FilledShooterObj"));
        gameObj.transform.SetParent(GamesManager.Instance.GameMark.transform, false);

        gameCanv = (GameObject)Instantiate(Resources.Load("GamesPrefab/FilledShooter/FilledShooterCanv"));
        gameCanv.transform.SetParent(GamesManager.Instance.Canv.transform, false);
        loadBar.UpdatePercentageText(10);
        //Components
        gameController = gameObj.AddComponent<FilledShooterController>();
        fenlevelShooterController = gameObj.AddComponent<FilledShooterShootController>();
        loadBar.UpdatePercentageText(10);
        //Asset loading task
        for (int i = 0; i < gameData.levelsAmount; i++) {
            FenlevelAssetLoader nal = new FenlevelAssetLoader();
            CoroutineWithData cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("FillerScene" + (i + 1), myLoadedAssetBundle));
            yield return cr.coroutine;
            // Scenes are instantiated active and stay that way until the end of LoadGame, where
            // each one is deactivated.
            GameObject fillerScene = Instantiate(cr.result as GameObject);
            fillerScene.transform.SetParent(gameObj.transform, false);
            scenes.Add(fillerScene);
            // Integer division: with 3 levels each scene adds 50 / 3 = 16, 48 in all.
            loadBar.UpdatePercentageText(50 / gameData.levelsAmount);
        }
        FenlevelAssetLoader nal1 = new FenlevelAssetLoader();
        CoroutineWithData cr1 = new CoroutineWithData(owner, nal1.LoadAssetFromResourcesOrAssetBundle<GameObject>("victoryGameObject", myLoadedAssetBundle));
        yield return cr1.coroutine;
        victoryGameObject = cr1.result as GameObject;
        loadBar.UpdatePercentageText(20);
        #region Bullet
        FenlevelAssetLoader nal2 = new FenlevelAssetLoader();
        CoroutineWithData cr2 = new CoroutineWithData(owner, nal2.LoadAssetFromResourcesOrAssetBundle<GameObject>("FilledBullet", myLoadedAssetBundle));
        yield return cr2.coroutine;
        loadBar.UpdatePercentageText(10);
        bullet = cr2.result as GameObject;
        bulletBar = gameCanv.gameObject.transform.GetComponentInChildren<ContinousProgressBar>();

        // The script is added to the loaded bullet object itself, so any copy instantiated from it
        // afterwards carries it.
        if (bullet.GetComponent<FilledBulletScript>() == null) {
            bullet.AddComponent<FilledBulletScript>();
        }

        foreach (GameObject ob in scenes) {
            // Only Target-tagged children that lack a FillerShooterTarget get one, so no
            // duplicates are added. Because the component goes on the stored scenes, the copies
            // Init instantiates from them carry it too.
            foreach (Transform t in Generic.GetChildRecursive(ob.transform, 0)) {
                if (t.tag == "Target" && t.GetComponent<FillerShooterTarget>() == null) {
                    Debug.Log("Added component");
                    t.gameObject.AddComponent<FillerShooterTarget>();
                }
            }
        }
        loadBar.UpdatePercentageText(10);
        // The canvas must contain Timer with a child also named Timer; that child's Image is the
        // one the level controller fills.
        timer = gameCanv.gameObject.transform.Find("Timer").transform.Find("Timer").gameObject.GetComponent<Image>();
        #endregion
        #region Audioclips
        FenlevelAssetLoader nal3 = new FenlevelAssetLoader();
        CoroutineWithData cr3 = new CoroutineWithData(owner, nal3.LoadAssetFromResourcesOrAssetBundle<AudioClip>("filledshootershoot", myLoadedAssetBundle));
        yield return cr3.coroutine;
        loadBar.UpdatePercentageText(10);
        shootClip = cr3.result as AudioClip;
        //Assign as audioSource of the shooter gameobject
        fenlevelShooterController.gameObject.GetComponent<AudioSource>().clip = shootClip;
        #region Sprites
        //BackgroundSprite
        FenlevelAssetLoader nal2a = new FenlevelAssetLoader();
        CoroutineWithData cr2a = new CoroutineWithData(owner, nal2a.LoadAssetFromResourcesOrAssetBundle<Sprite>("fuelBarBck", myLoadedAssetBundle));
        yield return cr2a.coroutine;
        loadBar.UpdatePercentageText(2);

        // A null result leaves the canvas's existing sprite in place; the same check guards each
        // of the four sprites.
        if (cr2a.result != null) {
            GameObject auxiliar = this.gameCanv.transform.Find("DiscreteBar/background").gameObject;
            auxiliar.GetComponent<Image>().sprite = cr2a.result as Sprite;
        }
        //foregroundSprite
        FenlevelAssetLoader nal2a1 = new FenlevelAssetLoader();
        CoroutineWithData cr2a1 = new CoroutineWithData(owner, nal2a1.LoadAssetFromResourcesOrAssetBundle<Sprite>("fuelBarFull", myLoadedAssetBundle));
        yield return cr2a1.coroutine;
        loadBar.UpdatePercentageText(2);

        if (cr2a1.result != null) {
            GameObject auxiliar = this.gameCanv.transform.Find("DiscreteBar/progressBar").gameObject;
            auxiliar.GetComponent<Image>().sprite = cr2a1.result as Sprite;
        }
        //Clock
        FenlevelAssetLoader nal2a2 = new FenlevelAssetLoader();
        // The clock background goes on the Timer object and the full clock on its child Timer, the
        // Image the controller fills.
        CoroutineWithData cr2a2 = new CoroutineWithData(owner, nal2a2.LoadAssetFromResourcesOrAssetBundle<Sprite>("GAME UI_clock_png", myLoadedAssetBundle));
        yield return cr2a2.coroutine;
        loadBar.UpdatePercentageText(2);

        if (cr2a2.result != null) {
            GameObject auxiliar = this.gameCanv.transform.Find("Timer").gameObject;
            auxiliar.GetComponent<Image>().sprite = cr2a2.result as Sprite;
        }
        //Clockfull
        FenlevelAssetLoader nal2a3 = new FenlevelAssetLoader();
        CoroutineWithData cr2a3 = new CoroutineWithData(owner, nal2a3.LoadAssetFromResourcesOrAssetBundle<Sprite>("GAME UI_clock full_png", myLoadedAssetBundle));
        yield return cr2a3.coroutine;
        loadBar.UpdatePercentageText(2);

        if (cr2a3.result != null) {
            GameObject auxiliar = this.gameCanv.transform.Find("Timer/Timer").gameObject;
            auxiliar.GetComponent<Image>().sprite = cr2a3.result as Sprite;
        }
        #endregion
        #endregion
        // Everything ends inactive; the stored scenes stay hidden, and Init shows only the copies
        // it makes of them.
        gameObj.SetActive(false);
        gameCanv.SetActive(false);
        foreach (GameObject v in scenes) {
            v.SetActive(false);
        }
        loadBar.UpdatePercentageText(10);
        gameObj.SetActive(false);
        gameCanv.SetActive(false);
        yield return new WaitForSeconds(0.5f);
    }

    private IEnumerator FinalVictory() {
        // A zero time or a missing victory object skips the sequence. With a text, dialeg shows it
        // for finalVictoryTime; without one, the scenery is still held for finalVictoryTime
        // seconds before it is destroyed.
        if(gameData.finalVictoryTime != 0 && victoryGameObject) {
            GameObject finalScenery = Instantiate(victoryGameObject, gameObj.transform, false);
            if(gameData.finalVictoryText != string.Empty) {
                yield return GamesManager.Instance.dialeg(gameData.finalVictoryText, gameData.finalVictoryTime);
            } else {
                yield return new WaitForSeconds(gameData.finalVictoryTime);
            }
            Destroy(finalScenery);
        }
    }

    public override IEnumerator nextLevel(string victoryText = null) {
        if (gameData.checkMoreLevels()) { //If it still has more levels
            yield return GamesManager.Instance.dialeg(gameData.IncreaseNextLevelText(), 1f);
            gameController.NextLevel();
        } else {
            // StopGame comes first, so the controller leaves Play and gameData is finished before
            // the victory scenery appears.
            StopGame();
            yield return FinalVictory();
            GamesManager.Instance.ManagerLoader.Fenlevel.SetActive(true);
            GamesManager.Instance.ManagerLoader.Fenlevel.GetComponent<FenlevelBehavTut>().finish(0);
        }
    }

    public override void StartGame() {
        GamesManager.Instance.ManagerLoader.StartCoroutine(gameController.Init());
    }

    public override void StopGame() {
        gameController.Stop();
        gameData.FinishGame();
    }
}
