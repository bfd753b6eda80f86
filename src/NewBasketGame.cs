/*
 * Sets up and runs the level-based basket shooting game. LoadGame instantiates the root object and
 * canvas and adds NewBasketController and NewBasketShootController to the root. It then loads
 * per-level scenes, bullets and counter sprites, plus the shared clips, icons and victory prefab,
 * each through a yielded FenlevelAssetLoader coroutine. The per-level lists (scenes, bullets,
 * counterSprites) are filled in level order, so index i belongs to level i. After a level is won,
 * nextLevel either shows a dialog and advances gameController, or, when no levels remain, stops
 * the game, plays the final victory and hands back to the Fenlevel screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SolsaVo;
using UnityEngine.UI;

public class NewBasketGame : IGame
{
    public NewBasketGameData gameData;

    public AudioClip NewBasketnextLevelclip { get; private set; }

    public AudioClip NewBasketLoseClip { get; private set; }

    public AudioClip readyClip { get; private set; }
    public AudioClip shootClip { get; private set; }

    public GameObject gameCanv;
    public GameObject gameObj;

    /// <summary>
    /// Each entry is an inactive scene instance parented under gameObj, indexed by level from 0.
    /// </summary>
    public List<GameObject> scenes = new List<GameObject>();

    public NewBasketController gameController;

    public List<GameObject> bullets { get; private set; }

    public List<Sprite> counterSprites { get; private set; }

    /// <summary>
    /// Holds the loaded prefab, not an instance; FinalVictory instantiates a copy and destroys it
    /// afterwards.
    /// </summary>
    GameObject victoryGameObject;

    public NewBasketGame() 
    {
        gameData = new NewBasketGameData();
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
        if (gameObj)
            gameObj.SetActive(activate);
        if (gameCanv)
            gameCanv.SetActive(activate);        
    }

    public override IEnumerator LoadGame(AssetBundle myLoadedAssetBundle, MonoBehaviour owner)
    {
        loadBar = GamesManager.Instance.ManagerLoader.loadingBar.GetComponent<PercentageLoader>();

        Transform parent = GamesManager.Instance.GameMark.transform;

        gameObj = Instantiate(Resources.Load("GamesPrefab/Basket/NewBasketObj")) as GameObject;

        gameObj.transform.SetParent(GamesManager.Instance.GameMark.transform, false);

        gameCanv = Instantiate(Resources.Load("GamesPrefab/Basket/NewBasketCanv")) as GameObject;

        gameCanv.transform.SetParent(GamesManager.Instance.Canv.transform, false);

        // The controller reference is kept for StartGame, StopGame and nextLevel. The shoot
        // controller is only attached here and is not initialised by this method.
        gameController = gameObj.AddComponent<NewBasketController>();

        gameObj.AddComponent<NewBasketShootController>();


        // VICTORY PERSONALIZED GO LOADING
        //**************************************

        FenlevelAssetLoader nal = new FenlevelAssetLoader();
        CoroutineWithData cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("victoryGameObject", myLoadedAssetBundle));
        yield return cr.coroutine;
        victoryGameObject = cr.result as GameObject;


        loadBar.UpdatePercentageText(10);

        // SCENES LOADING
        //**************************************
        for (int i = 0; i < gameData.levelsAmount; i++)
        {
            nal = new FenlevelAssetLoader();
            // Scene assets carry a 1-based suffix, so level 0 loads NewBasketScene1 and level 2
            // loads NewBasketScene3.
            cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("NewBasketScene" + (i + 1), myLoadedAssetBundle));
            yield return cr.coroutine;
            GameObject jengaScene = (GameObject)Instantiate(cr.result as GameObject);
            jengaScene.transform.SetParent(gameObj.transform, false);
            scenes.Add(jengaScene);
            // Each scene starts inactive, so none is visible until it is enabled for its level.
            jengaScene.SetActive(false);

            // 30 / levelsAmount is integer division. With 4 levels, each call passes 7, and 28 is
            // passed across the loop instead of 30.
            loadBar.UpdatePercentageText(30 / gameData.levelsAmount);
        }

        // NEXT LEVEL CLIP LOADIN
        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<AudioClip>("NewBasketnextLevelClip", myLoadedAssetBundle));
        yield return cr.coroutine;
        NewBasketnextLevelclip = cr.result as AudioClip;


        loadBar.UpdatePercentageText(10);

        // LOSE CLIP LOADING
        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<AudioClip>("NewBasketLoseClip", myLoadedAssetBundle));
        yield return cr.coroutine;
        NewBasketLoseClip = cr.result as AudioClip;


        loadBar.UpdatePercentageText(5);

        // READY CLIP LOADING
        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<AudioClip>("ready", myLoadedAssetBundle));
        yield return cr.coroutine;
        readyClip = cr.result as AudioClip;

        loadBar.UpdatePercentageText(10);

        // SHOOT CLIP LOADING
        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<AudioClip>("shoot_1", myLoadedAssetBundle));
        yield return cr.coroutine;
        shootClip = cr.result as AudioClip;

        loadBar.UpdatePercentageText(10);

        // BULLET LOADING
        //**************************************

        bullets = new List<GameObject>();

        // Bullets are stored as prefabs. NewBasketShootController.Init picks bullets[currentLevel]
        // and instantiates it once per shot, so gameLevels must have at least levelsAmount
        // entries.
        for (int i = 0; i < gameData.levelsAmount; i++)
        {
            nal = new FenlevelAssetLoader();
            cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>(gameData.gameLevels[i].bullet, myLoadedAssetBundle));
            yield return cr.coroutine;            
            bullets.Add(cr.result as GameObject);

            loadBar.UpdatePercentageText(10);
        }


        // COUNTER SPRITE LOADING
        //**************************************
        counterSprites = new List<Sprite>();

        for (int i = 0; i < gameData.levelsAmount; i++)
        {
            nal = new FenlevelAssetLoader();
            cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<Sprite>(gameData.gameLevels[i].counterSprite, myLoadedAssetBundle));
            yield return cr.coroutine;
            counterSprites.Add(cr.result as Sprite);
            loadBar.UpdatePercentageText(5);
        }


        // COUNTER ICON LOADING
        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<Sprite>("GAME-UI_icon_counter", myLoadedAssetBundle));
        yield return cr.coroutine;
        loadBar.UpdatePercentageText(5);
        // The counter icon is assigned unconditionally, while the scope sprite below is replaced
        // only when the load returned something.
        gameCanv.transform.Find("ShooterUI/Counter/icon").GetComponent<Image>().sprite = cr.result as Sprite;


        // SCOPE ICON LOADING
        nal = new FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<Sprite>("mirilla-01", myLoadedAssetBundle));
        yield return cr.coroutine;
        loadBar.UpdatePercentageText(5);
        if (cr.result != null)
            gameCanv.transform.Find("ShooterUI/Scope").GetComponent<Image>().sprite = cr.result as Sprite;

        loadBar.UpdatePercentageText(5);
        yield return new WaitForSeconds(0.4f);
    }

    public override IEnumerator nextLevel(string victoryText = null)
    {
        // When more levels remain, a supplied victoryText replaces the text returned by
        // IncreaseNextLevelText. That method is still called in both branches, and its result is
        // discarded when victoryText is given.
        if (gameData.checkMoreLevels())
        {
            string nextLevelText = string.Empty;

            if (victoryText != null)
            {
                nextLevelText = victoryText;
                gameData.IncreaseNextLevelText();
            }
            else
            {
                nextLevelText = gameData.IncreaseNextLevelText();
            }

            // The dialeg coroutine is awaited first, so gameController.NextLevel runs only after
            // it finishes.
            yield return GamesManager.Instance.dialeg(nextLevelText, 1f);
            gameController.NextLevel();
        }
        else
        {
            // StopGame runs before the final victory, so the controller is stopped and
            // gameData.FinishGame is called before the victory dialog appears.
            StopGame();

            yield return FinalVictory(victoryText);

            GamesManager.Instance.ManagerLoader.Fenlevel.SetActive(true);

            GamesManager.Instance.ManagerLoader.Fenlevel.GetComponent<FenlevelBehavTut>().finish(0);
        }
    }

    IEnumerator FinalVictory(string victoryText = null)
    {
        // Skipped entirely when finalVictoryTime is 0 or the victory prefab did not load. If
        // finalVictoryText is empty, the scenery is created and destroyed in the same frame
        // without any wait.
        if (gameData.finalVictoryTime != 0 && victoryGameObject)
        {
            GameObject finalScenery = Instantiate<GameObject>(victoryGameObject, gameObj.transform, false);

            if (gameData.finalVictoryText != string.Empty)
            {
                yield return GamesManager.Instance.dialeg(gameData.finalVictoryText, gameData.finalVictoryTime);
            }

            Destroy(finalScenery);
        }
    }

    public override void StartGame()
    {
        // gameController.Init is an IEnumerator, so it is started as a coroutine on ManagerLoader
        // and runs only while that component's GameObject stays active.
        GamesManager.Instance.ManagerLoader.StartCoroutine(gameController.Init());
    }

    public override void StopGame()
    {
        gameController.Stop();
        gameData.FinishGame();
    }
}
