/*
 * Sets up the Spread game. LoadGame, run as a coroutine on owner, instantiates the scene and
 * canvas prefabs and then loads each asset in turn, reading each result only after its loader
 * coroutine finishes. The bomb prefab gets a Bomb component with the loaded material. Every level
 * prefab from Lvl1 to LvlN is instantiated, given WanderingAI and shoot components, deactivated
 * and handed to the SpreadManager as a template. StartGame and StopGame forward to that manager,
 * so LoadGame must have finished before they are called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpreadGame : IGame
{
    private SpreadGameData gameData;

    // GameObjects
    private GameObject spread;
    private GameObject spreadCanv;

    // Script
    private SpreadManager spreadManager;

    public GameObject victoryGameObject { get; private set; }

    public SpreadGame()
    {
        gameData = new SpreadGameData();
    }

    public override IGameData GetGameData()
    {
        return gameData;
    }

    public override GameObject GetGameObj()
    {
        return spread;
    }

    public override GameObject GetGameCanv()
    {
        return spreadCanv;
    }

    public override IEnumerator LoadGame(AssetBundle myLoadedAssetBundle, MonoBehaviour owner)
    {

        loadBar = GamesManager.Instance.ManagerLoader.loadingBar.GetComponent<PercentageLoader>();

        spread = GameObject.Instantiate(Resources.Load("GamesPrefab/Spread/Spread")) as GameObject;
        // Setting parent keeps the world position, while the canvas uses SetParent with false so
        // its layout stays relative to the canvas.
        spread.transform.parent = GamesManager.Instance.GameMark.transform;
        spreadCanv = GameObject.Instantiate(Resources.Load("GamesPrefab/Spread/SpreadCanv")) as GameObject;
        spreadCanv.transform.SetParent(GamesManager.Instance.Canv.transform, false);
        loadBar.UpdatePercentageText(20);


        // The manager is added before the assets load, and its lvls array is filled at the end of
        // this method.
        spreadManager = spread.AddComponent<SpreadManager>();

        SolsaVo.FenlevelAssetLoader nal = new SolsaVo.FenlevelAssetLoader();
        CoroutineWithData cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<Material>("Done", myLoadedAssetBundle));
        yield return cr.coroutine;
        loadBar.UpdatePercentageText(20);

        Material mat = cr.result as Material;


        nal = new SolsaVo.FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("Bomb", myLoadedAssetBundle));
        yield return cr.coroutine;
        loadBar.UpdatePercentageText(20);

        GameObject bomb = cr.result as GameObject;
        // Bomb is added only when it is missing, so a prefab that already has one keeps a single
        // instance before its Done material is set.
        if (bomb.GetComponent<Bomb>() == null)
        {
            bomb.AddComponent<Bomb>();
        }
        bomb.GetComponent<Bomb>().done = mat;

        nal = new SolsaVo.FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<Sprite>("GAME-UI_icon_bombs", myLoadedAssetBundle));
        yield return cr.coroutine;
        loadBar.UpdatePercentageText(20);

        spreadCanv.transform.Find("Bombs/icon").GetComponent<Image>().sprite = cr.result as Sprite;

        nal = new SolsaVo.FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<Sprite>("life_counter_background", myLoadedAssetBundle));
        yield return cr.coroutine;
        loadBar.UpdatePercentageText(2);

        GameObject aux;
        // This sprite and the counter sprite below are applied only when they load; otherwise the
        // canvas keeps its existing image.
        if (cr.result != null) {
            aux = spreadCanv.transform.Find("Bombs").gameObject;
            aux.GetComponent<Image>().sprite = cr.result as Sprite;
        }

        nal = new SolsaVo.FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<Sprite>("counter", myLoadedAssetBundle));
        yield return cr.coroutine;
        loadBar.UpdatePercentageText(2);

        if (cr.result != null)
        {
            aux = spreadCanv.transform.Find("Score/counterImg").gameObject;
            aux.GetComponent<Image>().sprite = cr.result as Sprite;
        }

        nal = new SolsaVo.FenlevelAssetLoader();
        cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("victoryGameObject", myLoadedAssetBundle));
        yield return cr.coroutine;
        loadBar.UpdatePercentageText(20);

        victoryGameObject = cr.result as GameObject;

        // Level names start at Lvl1, so level i goes to index i - 1. With levelsAmount 3, the
        // names Lvl1, Lvl2 and Lvl3 fill indices 0 to 2.
        GameObject[] puzzles = new GameObject[gameData.levelsAmount];
        for (int i = 1; i <= gameData.levelsAmount; i++)
        {
            nal = new SolsaVo.FenlevelAssetLoader();
            cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("Lvl" + i, myLoadedAssetBundle));
            yield return cr.coroutine;

            aux = GameObject.Instantiate(cr.result as GameObject, spread.transform) as GameObject;
            // Every child except one named Plane must have a NavMeshAgent and children named
            // notTriggeredAspect and triggeredAspect, or the lookups below throw.
            foreach (Transform E in aux.transform)
            {
                if (E.name != "Plane")
                {
                    E.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
                    E.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
                    E.gameObject.AddComponent<WanderingAI>();
                    // The radius, timer and speed come from the single game data object, so
                    // targets on every level share the same values.
                    E.GetComponent<WanderingAI>().wanderRadius = gameData.wanderRadius;
                    E.GetComponent<WanderingAI>().wanderTimer = gameData.wanderTimer;
                    E.GetComponent<WanderingAI>().speed = gameData.speed;
                    E.GetComponent<WanderingAI>().notTriggeredAspect = E.transform.Find("notTriggeredAspect").gameObject;
                    E.GetComponent<WanderingAI>().triggeredAspect = E.transform.Find("triggeredAspect").gameObject;
                }
            }
            aux.AddComponent<shoot>();
            aux.GetComponent<shoot>().bomb = bomb;
            // The deactivated copies act as templates: SpreadManager instantiates a fresh copy
            // when each level starts.
            aux.SetActive(false);
            puzzles[i - 1] = aux;
        }
        loadBar.UpdatePercentageText(20);

        spread.GetComponent<SpreadManager>().lvls = puzzles;


        yield return new WaitForSeconds(0.3f);

    }

    public override void SetActive(bool activate)
    {
        // The null checks let SetActive be called before LoadGame has created the objects.
        if (spread != null)
        {
            spread.SetActive(activate);
        }
        if (spreadCanv != null)
        {
            spreadCanv.SetActive(activate);
        }
    }

    public override void StartGame()
    {
        spreadManager.init();
    }

    public override void StopGame()
    {
        spreadManager.stop();
    }

    /// <summary>
    /// SpreadManager moves to the next level itself when a level ends.
    /// </summary>
    public override IEnumerator nextLevel(string victoryText = null)
    {
        yield break;
    }
}
