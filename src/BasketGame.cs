/*
 * Builds the older basket mini-game. LoadGame runs as a coroutine on the owner MonoBehaviour. It
 * instantiates the basket object under GameMark and its canvas under Canv, then loads every other
 * asset through FenlevelAssetLoader, from Resources or the given bundle, yielding on each load and
 * reporting to the loading bar between steps. Loaded prefabs are placed under the basket, sprites
 * go into canvas images, and clips are kept in properties. TrowManager and ShootController are
 * initialised only after everything has loaded, and both roots stay inactive until
 * SetActive(true); StartGame then hands control to TrowManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SolsaVo;
using UnityEngine.UI;

    public class BasketGame : IGame
    {
        /// <summary>
        /// Created in the constructor, so GetGameData returns a non-null object before LoadGame
        /// runs. LoadGame indexes its bons, upgrades and dolents lists, which must hold at least
        /// three, three and one names.
        /// </summary>
        private BasketGameData gameData;

        public BasketGame() { gameData = new BasketGameData(); }

        public GameObject basket { get; private set; }

        public GameObject basketCanvas { get; private set; }

        public GameObject coin { get; private set; }

        /// <summary>
        /// Found by the child name "throwPoint" on the instantiated basket; Transform.Find with a
        /// plain name searches only direct children and returns null when none matches.
        /// </summary>
        public Transform throwPoint { get; private set; }

        public TrowManager throwManager { get; private set; }

        public ShootController shootController { get; private set; }

        public AudioClip readyClip { get; private set; }

        public AudioClip shootClip { get; private set; }

        public override IGameData GetGameData()
        {
            return gameData;
        }

        public override GameObject GetGameCanv()
        {
            return basketCanvas;
        }

        public override GameObject GetGameObj()
        {
            return basket;
        }

        public override IEnumerator LoadGame(AssetBundle myLoadedAssetBundle, MonoBehaviour owner)
        {
            loadBar = GamesManager.Instance.ManagerLoader.loadingBar.GetComponent<PercentageLoader>();

            Transform parent = GamesManager.Instance.GameMark.transform;

            // Resources.Load returns an untyped Object, and the as-cast turns it into a
            // GameObject. The path must resolve to a GameObject prefab because the result is used
            // below without a null check.
            basket = Instantiate(Resources.Load("GamesPrefab/Basket/Old/Basket")) as GameObject;


            // Passing false for worldPositionStays keeps the prefab's local position, rotation and
            // scale relative to GameMark instead of preserving its world placement.
            basket.transform.SetParent(GamesManager.Instance.GameMark.transform, false);

            basketCanvas = Instantiate(Resources.Load("GamesPrefab/Basket/Old/BaketCanv")) as GameObject;

            basketCanvas.transform.SetParent(GamesManager.Instance.Canv.transform, false);

            throwPoint = basket.transform.Find("throwPoint");

            //*************************************************
            //               BONS

            loadBar.UpdatePercentageText(10);

            // Loads the three prefabs named in gameData.bons. Each one is instantiated as a child
            // of basket and registered with TrowManager under its loop index, so slot i receives
            // bons[i].
            for (int i = 0; i < 3; i++)
            {
                FenlevelAssetLoader nal = new FenlevelAssetLoader();
                CoroutineWithData cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>(gameData.bons[i], myLoadedAssetBundle));
                // Yielding the inner coroutine waits for the load to finish before cr.result is
                // read.
                yield return cr.coroutine;
                GameObject aux = GameObject.Instantiate(cr.result as GameObject, basket.gameObject.transform);
                basket.GetComponent<TrowManager>().Assign(i, aux);

                loadBar.UpdatePercentageText(6);
            }

            // Follows the same pattern for the three upgrades prefabs, which are instantiated
            // under basket but not passed to TrowManager.
            for (int i = 0; i < 3; i++)
            {
                FenlevelAssetLoader nal = new FenlevelAssetLoader();
                CoroutineWithData cr = new CoroutineWithData(owner, nal.LoadAssetFromResourcesOrAssetBundle<GameObject>(gameData.upgrades[i], myLoadedAssetBundle));
                yield return cr.coroutine;
                GameObject aux = GameObject.Instantiate(cr.result as GameObject, basket.gameObject.transform);

                loadBar.UpdatePercentageText(6);
            }

            //*******************************************

            FenlevelAssetLoader nal2 = new FenlevelAssetLoader();
            CoroutineWithData cr2 = new CoroutineWithData(owner, nal2.LoadAssetFromResourcesOrAssetBundle<GameObject>(gameData.dolents[0], myLoadedAssetBundle));
            yield return cr2.coroutine;

            loadBar.UpdatePercentageText(10);

            GameObject prefTemp = cr2.result as GameObject;

            // The components are added and enabled on the loaded asset itself, not on an instance.
            // coin therefore refers to that asset, and any copy instantiated from it starts with
            // DragAndThrow and its AudioSource enabled.
            if (prefTemp.GetComponent<DragAndThrow>() == null)
                prefTemp.AddComponent<DragAndThrow>();
            prefTemp.GetComponent<DragAndThrow>().enabled = true;
            prefTemp.GetComponent<AudioSource>().enabled = true;

            coin = prefTemp;
            //*********************************************

            nal2 = new FenlevelAssetLoader();

            cr2 = new CoroutineWithData(owner, nal2.LoadAssetFromResourcesOrAssetBundle<Sprite>("GAME-UI_icon_counter", myLoadedAssetBundle));
            yield return cr2.coroutine;
            loadBar.UpdatePercentageText(5);
            // The counter icon is assigned even when the load returned null. The scope sprite
            // below is replaced only when a result came back; otherwise the canvas keeps its own
            // scope image.
            basketCanvas.transform.Find("ShooterUI/Counter/icon").GetComponent<Image>().sprite = cr2.result as Sprite;

            nal2 = new FenlevelAssetLoader();

            cr2 = new CoroutineWithData(owner, nal2.LoadAssetFromResourcesOrAssetBundle<Sprite>("mirilla-01", myLoadedAssetBundle));
            yield return cr2.coroutine;
            loadBar.UpdatePercentageText(5);
            if (cr2.result != null)
                basketCanvas.transform.Find("ShooterUI/Scope").GetComponent<Image>().sprite = cr2.result as Sprite;

            nal2 = new FenlevelAssetLoader();
            cr2 = new CoroutineWithData(owner, nal2.LoadAssetFromResourcesOrAssetBundle<AudioClip>("ready", myLoadedAssetBundle));
            yield return cr2.coroutine;

            readyClip = cr2.result as AudioClip;

            loadBar.UpdatePercentageText(10);

            nal2 = new FenlevelAssetLoader();
            cr2 = new CoroutineWithData(owner, nal2.LoadAssetFromResourcesOrAssetBundle<AudioClip>("shoot_1", myLoadedAssetBundle));
            yield return cr2.coroutine;

            shootClip = cr2.result as AudioClip;

            loadBar.UpdatePercentageText(10);

            // Both components come from the basket prefab. They are initialised only after the
            // bons have been assigned to TrowManager and every asset has loaded.
            throwManager = basket.GetComponent<TrowManager>();

            throwManager.Init();

            shootController = basket.GetComponent<ShootController>();

            shootController.Init();

            // Both roots stay hidden after loading until SetActive(true) shows them.
            basket.SetActive(false);
            basketCanvas.SetActive(false);

            yield return new WaitForSeconds(0.3f);

            
        }

        public override void SetActive(bool activate)
        {
            // Unity's bool conversion on objects is false for ones never created or already
            // destroyed, so SetActive can be called before LoadGame without an error.
            if (basket)
            basket.SetActive(activate);
            if (basketCanvas)
                basketCanvas.SetActive(activate);
        }

        public override void StartGame()
        {
            // throwManager is set only at the end of LoadGame, so StartGame needs LoadGame to have
            // completed.
            throwManager.next(true);
        }

        public override void StopGame()
        {

        }

        public override IEnumerator nextLevel(string victoryText = null)
        {
            yield break;
        }
    }
