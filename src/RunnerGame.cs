/*
 * Plugs the runner into the game framework. LoadGame builds the game canvas from a Resources
 * prefab and loads upgrade controllers, item prefabs, sprites and the upgrade panel one asset at a
 * time. It then wires the panel's buttons to ControllerScr, hands the assets to ControllerScr and
 * Done_BGScroller, and hides the canvas. StartGame later calls restart on the controller.
 * RunnerGameData supplies the asset names and counts from the Mech entry of the level JSON, so
 * LoadGame depends on ParseGameData having filled it.
 */
using SolsaVo;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RunnerGame : IGame
{
    private RunnerGameData gameData;
    public ControllerScr controller { get; private set; }

    private GameObject runVerticalCanv;

    public RunnerGame()
    {
        gameData = new RunnerGameData();
    }

    public override GameObject GetGameCanv()
    {
        return runVerticalCanv;
    }

    public override IGameData GetGameData()
    {
        return gameData;
    }

    public override GameObject GetGameObj()
    {
        return null;
    }

    public override IEnumerator LoadGame(AssetBundle myLoadedAssetBundle, MonoBehaviour owner)
    {
        loadBar = GamesManager.Instance.ManagerLoader.loadingBar.GetComponent<PercentageLoader>();

        // Parenting with worldPositionStays false keeps the prefab's own layout relative to the
        // shared canvas.
        runVerticalCanv = Instantiate(Resources.Load("GamesPrefab/RunnerVertical/ScrollerGameVertical")) as GameObject;
        runVerticalCanv.transform.SetParent(GamesManager.Instance.Canv.transform, false);
        // Ten progress updates of 10 each are spread through the load.
        loadBar.UpdatePercentageText(10);
        // Each upgrade name gets ".controller" appended. Loads run one after another because each
        // yield waits for its CoroutineWithData, so results keep the JSON order.
        RuntimeAnimatorController[] upg = new RuntimeAnimatorController[gameData.numUpgrades];

        int x = 0;
        while (x < gameData.numUpgrades)
        {
            FenlevelAssetLoader nal = new FenlevelAssetLoader();
            CoroutineWithData cd = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<RuntimeAnimatorController>(gameData.upgrades[x] + ".controller", myLoadedAssetBundle));
            yield return cd.coroutine;
            upg[x] = cd.result as RuntimeAnimatorController;
            x++;
        }

        loadBar.UpdatePercentageText(10);

        // Bonus prefabs become Done_BGScroller's goods and penalty prefabs its bads. Its Update
        // indexes goods 0-2 and bads 0-1, so Num_Bons needs at least 3 and Num_Dolents at least 2.
        GameObject[] obsB = new GameObject[gameData.numBons];

        for (int a = 0; a < gameData.numBons; a++)
        {
            FenlevelAssetLoader nal = new FenlevelAssetLoader();
            CoroutineWithData cd = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>(gameData.bons[a], myLoadedAssetBundle));
            yield return cd.coroutine;
            obsB[a] = cd.result as GameObject;
        }

        loadBar.UpdatePercentageText(10);

        GameObject[] obsM = new GameObject[gameData.numDolents];

        for (int b = 0; b < gameData.numDolents; b++)
        {
            FenlevelAssetLoader nal = new FenlevelAssetLoader();
            CoroutineWithData cd = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>(gameData.dolents[b], myLoadedAssetBundle));
            yield return cd.coroutine;
            obsM[b] = cd.result as GameObject;
        }

        loadBar.UpdatePercentageText(10);

        {
            FenlevelAssetLoader nal = new FenlevelAssetLoader();
            // One background sprite fills all three BckGnd images.
            CoroutineWithData cd = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<Sprite>("004N16CAT_fonsjoc1", myLoadedAssetBundle));
            yield return cd.coroutine;
            loadBar.UpdatePercentageText(10f);
            runVerticalCanv.transform.Find("BckGnd").GetComponent<Image>().sprite = cd.result as Sprite;
            runVerticalCanv.transform.Find("BckGnd/BckGnd (1)").GetComponent<Image>().sprite = cd.result as Sprite;
            runVerticalCanv.transform.Find("BckGnd/BckGnd (2)").GetComponent<Image>().sprite = cd.result as Sprite;

            nal = new FenlevelAssetLoader();
            cd = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<Sprite>("estrella1", myLoadedAssetBundle));
            yield return cd.coroutine;
            loadBar.UpdatePercentageText(10f);
            runVerticalCanv.transform.Find("Image (1)").GetComponent<Image>().sprite = cd.result as Sprite;

            nal = new FenlevelAssetLoader();
            cd = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>("Panel", myLoadedAssetBundle));
            yield return cd.coroutine;

            // Unity names this instance "Panel(Clone)", and every Find below and
            // Done_BGScroller.assign depend on that name, so it must be created first. Sibling
            // index 2 sets its draw order among the canvas children.
            GameObject pan = Instantiate(cd.result as GameObject, Vector3.zero, Quaternion.identity);
            pan.transform.SetParent(runVerticalCanv.transform, false);
            pan.transform.localScale = Vector3.one;
            pan.transform.localPosition = Vector3.zero;
            pan.transform.SetSiblingIndex(2);

            // Looked up while the canvas is still active, since this overload skips inactive
            // children.
            ControllerScr ctrl = runVerticalCanv.GetComponentInChildren<ControllerScr>();
            // Each lambda captures ctrl, so the buttons reach this canvas's controller.
            runVerticalCanv.transform.Find("Panel(Clone)/Motor1/motor1").GetComponent<Button>().onClick.AddListener(() => ctrl.changemotor1());
            runVerticalCanv.transform.Find("Panel(Clone)/Motor2/motor2").GetComponent<Button>().onClick.AddListener(() => ctrl.changemotor2());

            runVerticalCanv.transform.Find("Panel(Clone)/Antena1/antena1").GetComponent<Button>().onClick.AddListener(() => ctrl.changeantena1());
            runVerticalCanv.transform.Find("Panel(Clone)/Antena2/antena2").GetComponent<Button>().onClick.AddListener(() => ctrl.changeantena2());

            runVerticalCanv.transform.Find("Panel(Clone)/Cos1/cos1").GetComponent<Button>().onClick.AddListener(() => ctrl.changecos1());
            runVerticalCanv.transform.Find("Panel(Clone)/Cos2/cos2").GetComponent<Button>().onClick.AddListener(() => ctrl.changecos2());

            runVerticalCanv.transform.Find("Panel(Clone)/Ignició").GetComponent<Button>().onClick.AddListener(() => ctrl.ignition());

            loadBar.UpdatePercentageText(10);

            // Panels and their bought children go in the order the buy methods and checkPuntuacio
            // expect.
            ctrl.b1 = runVerticalCanv.transform.Find("Panel(Clone)/Motor1/Panel").gameObject;
            ctrl.b2 = runVerticalCanv.transform.Find("Panel(Clone)/Motor2/Panel").gameObject;
            ctrl.b3 = runVerticalCanv.transform.Find("Panel(Clone)/Antena1/Panel").gameObject;
            ctrl.b4 = runVerticalCanv.transform.Find("Panel(Clone)/Antena2/Panel").gameObject;
            ctrl.b5 = runVerticalCanv.transform.Find("Panel(Clone)/Cos1/Panel").gameObject;
            ctrl.b6 = runVerticalCanv.transform.Find("Panel(Clone)/Cos2/Panel").gameObject;

            ctrl.b01 = runVerticalCanv.transform.Find("Panel(Clone)/Motor1/Panel/bought").gameObject;
            ctrl.b02 = runVerticalCanv.transform.Find("Panel(Clone)/Motor2/Panel/bought").gameObject;
            ctrl.b03 = runVerticalCanv.transform.Find("Panel(Clone)/Antena1/Panel/bought").gameObject;
            ctrl.b04 = runVerticalCanv.transform.Find("Panel(Clone)/Antena2/Panel/bought").gameObject;
            ctrl.b05 = runVerticalCanv.transform.Find("Panel(Clone)/Cos1/Panel/bought").gameObject;
            ctrl.b06 = runVerticalCanv.transform.Find("Panel(Clone)/Cos2/Panel/bought").gameObject;


            loadBar.UpdatePercentageText(10);

            // Marks start off, so no upgrade counts as bought.
            ctrl.b01.SetActive(false);
            ctrl.b02.SetActive(false);
            ctrl.b03.SetActive(false);
            ctrl.b04.SetActive(false);
            ctrl.b05.SetActive(false);
            ctrl.b06.SetActive(false);

            loadBar.UpdatePercentageText(10);
            // Fills the nine controller slots by name and shows tier 1 on each part, so the loaded
            // names must follow the pattern "2_1".
            ctrl.assign(upg);

            Done_BGScroller bck = runVerticalCanv.GetComponentInChildren<Done_BGScroller>();
            bck.assign(obsB, obsM);
            loadBar.UpdatePercentageText(10);


            // The canvas stays hidden until SetActive(true); StartGame searches with
            // includeInactive true for this reason.
            runVerticalCanv.SetActive(false);
        }

        
    }

    public override void SetActive(bool activate)
    {
        if (runVerticalCanv)
        {
            runVerticalCanv.SetActive(activate);
        }
    }

    public override void StartGame()
    {
        // includeInactive true finds the controller even when the canvas or its object is
        // inactive. restart resets the parts, marks and panels and shows the menu.
        runVerticalCanv.GetComponentInChildren<ControllerScr>(true).restart();
    }

    /// <summary>
    /// Does nothing; a run ends when Done_BGScroller's speed falls below half its start.
    /// </summary>
    public override void StopGame()
    {
         
    }

    /// <summary>
    /// Has no levels to advance and finishes at once.
    /// </summary>
    public override IEnumerator nextLevel(string victoryText = null)
    {
        yield break;
    }
}

/// <summary>
/// Mech settings from the level JSON: two flags, asset name lists with their counts, and the
/// Guanyar value.
/// </summary>
public class RunnerGameData : IGameData
{

    public bool punts { get; private set; }
    public bool distancia { get; private set; }
    public int numUpgrades { get; private set; }
    public int numDolents { get; private set; }
    public int numBons { get; private set; }
    public int guanyar { get; private set; }
    public string[] upgrades { get; private set; }
    public string[] bons { get; private set; }
    public string[] dolents { get; private set; }



    public RunnerGameData()
    {

    }

    /// <summary>
    /// Reads only jsonvale["Mech"][0]. A flag is set only when its text is "si" and is never reset
    /// to false, so a reused instance keeps an earlier true.
    /// </summary>
    public override void ParseGameData(LitJson.JsonData jsonvale)
    {
        if (jsonvale["Mech"][0]["Punts"].ToString() == "si")
        {
            punts = true;
        }
        if (jsonvale["Mech"][0]["Distancia"].ToString() == "si")
        {
            distancia = true;
        }

        // Keys are 1-based: Num_Upgrades 9 reads Upgrade1..Upgrade9 into indexes 0..8. Counts go
        // through int.Parse, which throws on non-numeric text.
        numUpgrades = int.Parse(jsonvale["Mech"][0]["Num_Upgrades"].ToString());
        upgrades = new string[numUpgrades];
        for (int i = 1; i <= numUpgrades; i++)
        {
            upgrades[i - 1] = jsonvale["Mech"][0]["Upgrade" + i].ToString();
        }


        // Penalty prefab names, read from Dolent1..DolentN in the same way.
        numDolents = int.Parse(jsonvale["Mech"][0]["Num_Dolents"].ToString());
        dolents = new string[numDolents];
        for (int i = 1; i <= numDolents; i++)
        {
            dolents[i - 1] = jsonvale["Mech"][0]["Dolent" + i].ToString();
        }


        // Bonus prefab names, read from Bo1..BoN in the same way.
        numBons = int.Parse(jsonvale["Mech"][0]["Num_Bons"].ToString());
        bons = new string[numBons];
        for (int i = 1; i <= numBons; i++)
        {
            bons[i - 1] = jsonvale["Mech"][0]["Bo" + i].ToString();
        }

        guanyar = int.Parse(jsonvale["Mech"][0]["Guanyar"].ToString());
    }

    public override int ReturnGuanyar()
    {
        return this.guanyar;
    }
}
