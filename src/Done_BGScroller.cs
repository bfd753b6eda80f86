/*
 * Scrolls the background during a launch and ends the run. launch sets a start speed from the
 * force. Update then moves the tile, adds distance, slows by 2 each frame and spawns bonus and
 * penalty items at the right edge. Once the speed falls below half its start value, it shows the
 * menu and hides the ship. assign must run before launch or showmenu, because it supplies the item
 * prefabs and the menu panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;



public class Done_BGScroller : MonoBehaviour
{
    public float scrollSpeed;
    float speed0;
    int metre;
    public float tileSizeZ;

    private float time;
    private float time0;
    private Vector3 startPosition;
    bool launched = false;
    GameObject menu;
    GameObject Nau;
    Text metres;

    public GameObject[] goods;
    public GameObject[] bads;

    GameObject item;

    void Start()
    {
        // Cached once from the current game's canvas; showmenu and the end-of-run branch use Nau.
        metres = GamesManager.Instance.currentGame.GetGameCanv().transform.Find("Metres").GetComponent<Text>();
        Nau = GamesManager.Instance.currentGame.GetGameCanv().transform.Find("SpaceShip").gameObject;

        startPosition = transform.position;
    }

    public void assign(GameObject[] objB, GameObject[] objM) {
        goods = objB;
        bads = objM;
        menu = GamesManager.Instance.currentGame.GetGameCanv().transform.Find("Panel(Clone)").gameObject;
    }

    void Update()
    {

        if (launched)
        {
            // Mathf.Repeat wraps the offset into 0..tileSizeZ so the background loops. time is
            // updated only after this use, so the first frame uses 0.
            float newPosition = Mathf.Repeat(time * scrollSpeed, tileSizeZ);
            transform.position = startPosition + Vector3.left * newPosition;

            // Distance grows each frame by elapsed time times speed and is shown in whole km as
            // metre/10000.
            metre += (int)(time * scrollSpeed);
            metres.text = (metre/10000) + " Km";


            // The slowdown is per frame, not per second. With force 35 the speed starts at 3500,
            // and the stop test below passes after 876 frames.
            scrollSpeed -= 2;
            time = Time.time - time0;


            // Range(0,100) returns 0-99, so > 95 is a 4% chance per frame. Within it, goods[0]
            // gets 4%, goods[1] about 18% and goods[2] the rest. Items spawn at x equal to the
            // canvas width and at a random y below Screen.height.
            if (UnityEngine.Random.Range(0, 100) > 95)
            {
                if (UnityEngine.Random.Range(0, 100) > 95)
                {
                    item = (GameObject)Instantiate(goods[0],
                    new Vector3(GamesManager.Instance.Canv.GetComponent<RectTransform>().rect.width, UnityEngine.Random.Range(0, Screen.height), 0),
                    Quaternion.identity);
                }
                else if (UnityEngine.Random.Range(0, 100) > 80)
                {
                    item = (GameObject)Instantiate(goods[1],
                    new Vector3(GamesManager.Instance.Canv.GetComponent<RectTransform>().rect.width, UnityEngine.Random.Range(0, Screen.height), 0),
                    Quaternion.identity);
                }
                else
                {
                    item = (GameObject)Instantiate(goods[2],
                    new Vector3(GamesManager.Instance.Canv.GetComponent<RectTransform>().rect.width, UnityEngine.Random.Range(0, Screen.height), 0),
                    Quaternion.identity);
                }
                item.AddComponent<items>();
            }

            // Bads spawn on 1% of frames, since only 99 passes; bads[0] takes 29% of them and
            // bads[1] 71%.
            if (UnityEngine.Random.Range(0, 100) > 98)
            {
                if (UnityEngine.Random.Range(0, 100) > 70)
                {
                    item = (GameObject)Instantiate(bads[0],
                    new Vector3(GamesManager.Instance.Canv.GetComponent<RectTransform>().rect.width, UnityEngine.Random.Range(0, Screen.height), 0),
                    Quaternion.identity);
                }
                else
                {
                    item = (GameObject)Instantiate(bads[1],
                    new Vector3(GamesManager.Instance.Canv.GetComponent<RectTransform>().rect.width, UnityEngine.Random.Range(0, Screen.height), 0),
                    Quaternion.identity);
                }
                item.AddComponent<items>();
                item.transform.SetParent(GamesManager.Instance.currentGame.GetGameCanv().transform);
            }

            if (item != null)
            {
                item.transform.SetParent(GamesManager.Instance.currentGame.GetGameCanv().transform);
            }

            if (scrollSpeed < speed0/2)
            {
                scrollSpeed = 0;
                launched = false;
                menu.SetActive(true);
                Nau.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Ignored while a run is going. Otherwise it resets the distance and clock and sets both
    /// speeds to force times 100, so 35 gives 3500.
    /// </summary>
    public void launch(int force)
    {
        if (!launched)
        {
            metre = 0;
            menu.SetActive(false);
            time = 0;
            time0 = Time.time;
            scrollSpeed = force* 100;
            speed0 = force*100;
            launched = true;
        }
    }

    public float getSpeed()
    {
        return scrollSpeed;
    }

    /// <summary>
    /// Halts at once without waiting for the slowdown; restart uses it to return to the menu.
    /// </summary>
    public void showmenu()
    {
        scrollSpeed = 0;
        launched = false;
        menu.SetActive(true);
        Nau.SetActive(false);
    }
}
