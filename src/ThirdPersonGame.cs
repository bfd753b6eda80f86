/*
 * Builds a third-person level as a coroutine. It instantiates the player prefab and a hidden UI
 * canvas from Resources. It then loads the timer sprites, the area, numbered points of interest,
 * paired bonus objects and sprites, and optional limits through FenlevelAssetLoader, updating the
 * loading bar along the way. Counts and element names come from ThirdPersonGameData, so
 * ParseGameData must have filled it first. Both roots end inactive; SetActive shows them, and
 * StartGame and StopGame drive the player's Controller, so LoadGame has to finish first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using SolsaVo;
using System;

public class ThirdPersonGame : IGame
{    
    /// <summary>
    /// Created empty here and exposed through GetGameData; its counts stay zero until ParseGameData
    /// fills them.
    /// </summary>
    private ThirdPersonGameData gameData;
    public GameObject thirdpersoncanv { get; private set; }
    public GameObject thirdperson { get; private set; }
    public GameObject GeneratedArea { get; private set; }
    /// <summary>
    /// Controller on the prefab's Player child, assigned only in LoadGame.
    /// </summary>
    private Controller thirdC ;
    public EventController thirdSc { get; private set; }

    public ThirdPersonGame()
    {
        gameData = new ThirdPersonGameData();
    }

    public override IEnumerator LoadGame(AssetBundle myLoadedAssetBundle, MonoBehaviour owner)
    {
        loadBar = GamesManager.Instance.ManagerLoader.loadingBar.GetComponent<PercentageLoader>();
        Transform parent = GamesManager.Instance.GameMark.transform;
        thirdperson = UnityEngine.Object.Instantiate(Resources.Load("GamesPrefab/ThirdPerson/third_person")) as GameObject;
        // True keeps the prefab's world position when attaching it under the game mark.
        thirdperson.transform.SetParent(parent, true);
        thirdSc=thirdperson.GetComponent<EventController>();
       
        GameObject auxGame = thirdperson.transform.Find("Player").gameObject;
        thirdC = auxGame.GetComponent<Controller>();

        //creem el canvas i el posem com inactiu
        thirdpersoncanv = UnityEngine.Object.Instantiate(Resources.Load("GamesPrefab/ThirdPerson/third")) as GameObject;
        // False keeps the prefab's local position and scale relative to the canvas.
        thirdpersoncanv.transform.SetParent(GamesManager.Instance.Canv.transform, false);
        thirdpersoncanv.SetActive(false);
       

        // The values passed to UpdatePercentageText over the whole load add up to 94.
        loadBar.UpdatePercentageText(10f);
        FenlevelAssetLoader nal = new FenlevelAssetLoader();
        var cd = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<Sprite>("GAME UI_clock_png", myLoadedAssetBundle));
        yield return cd.coroutine;
        loadBar.UpdatePercentageText(2f);

        // A missing sprite leaves the prefab's own Timer image unchanged.
        if (cd.result != null)
        {
            GameObject aux = thirdpersoncanv.transform.Find("Timer").gameObject;
            aux.GetComponent<Image>().sprite = cd.result as Sprite;
        }

        nal = new FenlevelAssetLoader();
        cd = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<Sprite>("GAME UI_clock full_png", myLoadedAssetBundle));
        yield return cd.coroutine;
        loadBar.UpdatePercentageText(2f);

        if (cd.result != null)
        {
            GameObject aux = thirdpersoncanv.transform.Find("Timer/Timer").gameObject;
            aux.GetComponent<Image>().sprite = cd.result as Sprite;
        }


        //Instanciar area
        nal = new FenlevelAssetLoader();
        cd = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("GeneratedArea", myLoadedAssetBundle));
        yield return cd.coroutine;
        loadBar.UpdatePercentageText(10f);
        // The GeneratedArea result is instantiated without a null check, so that asset has to be
        // available.
        GeneratedArea = UnityEngine.Object.Instantiate<GameObject>(cd.result as GameObject, thirdperson.transform, true);
       

        //instanciar punts interes
        for (int x = 1; x <= gameData.Pi; x++)
        {
            nal = new FenlevelAssetLoader();
            // Points of interest are assets named by their number, from 1 to Pi; with Pi of 3 it
            // loads "1", "2" and "3", and with 0 it loads none.
            cd = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>(x.ToString(), myLoadedAssetBundle));
            yield return cd.coroutine;
            GameObject Go = UnityEngine.Object.Instantiate<GameObject>(cd.result as GameObject);
            // False keeps each point's local offsets, so they sit relative to the game root.
            Go.transform.SetParent(thirdperson.transform, false);

        }
        loadBar.UpdatePercentageText(30f);

        //Cargar elementos y cambiar en el script segun cada caso
        GameObject[] objs = new GameObject[gameData.numBons];
        // Both arrays share the index of gameData.elements, so objs[x] and Sobjs[x] belong to the
        // same element; a failed load leaves null in that slot.
        Sprite[] Sobjs= new Sprite[gameData.numBons];
        for(int x=0; x < gameData.numBons; x++)
        {
            nal = new FenlevelAssetLoader();
            cd = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>(gameData.elements[x], myLoadedAssetBundle));
            yield return cd.coroutine;
            objs[x] = cd.result as GameObject;

            nal = new FenlevelAssetLoader();
            // The paired sprite is looked up under the element name prefixed with "S": element "A"
            // pairs with sprite "SA".
            cd = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<Sprite>("S"+ gameData.elements[x], myLoadedAssetBundle));
            yield return cd.coroutine;
            Sobjs[x] = cd.result as Sprite;
        }
        loadBar.UpdatePercentageText(30f);
        // Objects go to the EventController and sprites to the player Controller, both in element
        // order.
        thirdSc.assign(objs);
        thirdC.assign(Sobjs);

        //LIMITS------------------------------------------------------
        nal = new FenlevelAssetLoader();
        cd = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("Limits", myLoadedAssetBundle));
        yield return cd.coroutine;

        loadBar.UpdatePercentageText(10f);
        // Limits are optional, and the level loads without them when the asset is absent.
        if (cd.result != null)
        {
            GameObject limits = UnityEngine.Object.Instantiate<GameObject>(cd.result as GameObject);
            limits.transform.SetParent(thirdperson.transform, false);
        }
        // The world root stays hidden until SetActive(true), like the canvas hidden earlier.
        thirdperson.SetActive(false);
        yield return new WaitForSeconds(0.3f);
        
    }
    public override IGameData GetGameData()
    {
        return gameData;
    }

    public override GameObject GetGameObj()
    {
        return thirdperson;
    }

    public override GameObject GetGameCanv()
    {
        return thirdpersoncanv;
    }

    public override void StartGame()
    {
        
        thirdC.Go();
    }

    public override void StopGame()
    {
        
        thirdC.Stop();
    }

    public override void SetActive(bool activate)
    {
        // Unity's object truth test is false for roots never created or already destroyed, so
        // calling this before LoadGame changes nothing.
        if (thirdpersoncanv)
        {
            thirdpersoncanv.SetActive(activate);
        }

        if (thirdperson)
        {
            thirdperson.SetActive(activate);
        }
    }

    /// <summary>
    /// Finishes at once without yielding anything.
    /// </summary>
    public override IEnumerator nextLevel(string victoryText = null)
    {
        yield break;
    }
}
