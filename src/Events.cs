/*
 * Tracks the tug-of-war balance of a match as an integer state that starts at 0 and is shifted by
 * the deltas passed to changeState. Each state from -2 to 2 maps to a slider position and a state
 * sprite. Reaching -3 wins the level: the first win runs nextlvl, which shows the next-level text
 * for five seconds, clears soldiers and switches to the level-2 sprites, and the second win calls
 * finish(0). Reaching 3 loses with finish(1). assign must run before init, because init copies
 * lvl1aux.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Events : MonoBehaviour
{
    /// <summary>
    /// Only -2 to 2 persist, because -3 and 3 reset it to 0. A delta that jumps past ±3 matches no
    /// case and leaves state unchanged.
    /// </summary>
    private int state;    

    private GameObject Fenlevel;
    private GameObject game;
    private GameObject gameCanv;
    private FenlevelBehavTut nutu;
    private Image end;
    
    private Sprite[] lvl1;
    private Sprite[] lvl2;
    /// <summary>
    /// Keeps the level-1 set, so init can restore lvl1 after nextlvl has replaced it with lvl2.
    /// </summary>
    private Sprite[] lvl1aux;

    private GameObject[] bads;
    private GameObject[] goods;
    
    private GameObject image;
    private GameObject butt1;
    private GameObject butt2;
    
    private Spawner badC;
    private Spawner goodC;
    private Text text;
    private Slider slide;
    private Image stateIm;

    private int lvl = 1;
    
    public void init()
    {
        Fenlevel = GamesManager.Instance.ManagerLoader.Fenlevel;

        game = GamesManager.Instance.currentGame.GetGameObj();
        gameCanv = GamesManager.Instance.currentGame.GetGameCanv();
        
        nutu = Fenlevel.GetComponent<FenlevelBehavTut>();
        image = GamesManager.Instance.ManagerLoader.image;
        text = image.GetComponentInChildren<Text>();

        end = (GamesManager.Instance.currentGame as CastlevsCastleGame).endImage;
        
        butt1 = gameCanv.transform.Find("spawn1").gameObject;
        butt2 = gameCanv.transform.Find("spawn2").gameObject;
        
        slide = gameCanv.transform.Find("Slider").GetComponent<Slider>();
        var handle = slide.transform.Find("Handle Slide Area/Handle/State");
        stateIm = handle.GetComponent<Image>();

        // Restores the level-1 sprites in case a previous run reached level 2.
        lvl1 = lvl1aux;
        
        end.gameObject.SetActive(false);
          
        gameCanv.SetActive(true);
        butt1.SetActive(true);
        butt2.SetActive(true);
        slide.gameObject.SetActive(true);
        stateIm.gameObject.SetActive(true);

        lvl = 1;
        state = 0;
        // Index 2 is the neutral sprite, matching state 0 and slider 0.5.
        stateIm.sprite = lvl1aux[2];
            
        goodC = (GamesManager.Instance.currentGame as CastlevsCastleGame).cast1.GetComponent<Spawner>();
        badC = (GamesManager.Instance.currentGame as CastlevsCastleGame).cast2.GetComponent<Spawner>();

        // Only a Spawner tagged "bad" starts the repeating enemy spawn, so this is called on the
        // enemy castle.
        badC.BadSpawn();

        slide.value = 0.5f;
        // Removes soldiers left from an earlier run but keeps the castles, which carry the same
        // tags. goodC.restart refills the player's unit stocks and bars.
        var dolents = GameObject.FindGameObjectsWithTag("good");
        goodC.restart();
        foreach (var objecte in dolents)
            if (objecte != goodC.gameObject)
                Destroy(objecte);
        
        dolents = GameObject.FindGameObjectsWithTag("bad");
        foreach (var objecte in dolents)
            if (objecte != badC.gameObject)
                Destroy(objecte);
    }

    public void assign(Sprite[] lvl01, Sprite[] lvl02)
    {
        lvl1 = lvl01;
        lvl1aux = lvl01;
        lvl2 = lvl02;
    }
    
    /// <summary>
    /// Adds the delta and redraws. The slider moves from 0.84 at -2 to 0.16 at 2. For example,
    /// state 1 with x = -2 becomes -1, which shows lvl1[1] with the slider at 0.66.
    /// </summary>
    public void changeState(int x)
    {
        state += x;

        switch (state)
        {
		// Win: hides the controls and state icon, shows the win sprite, resets state and clears
		// every soldier except the two castles.
		case -3: // WIN 0
			    slide.gameObject.SetActive(false);
                butt1.SetActive(false);
                butt2.SetActive(false);
                
                end.sprite = lvl1[6];
                
                slide.value = 1f;
                
                stateIm.gameObject.SetActive(false);

                end.gameObject.SetActive(true);

                state = 0;

                goods = GameObject.FindGameObjectsWithTag("good");
                for (var id = 0; id < goods.Length; id++)
                    if (goods[id] != goodC.gameObject)
                        Destroy(goods[id]);
                
                bads = GameObject.FindGameObjectsWithTag("bad");
                for (var id = 0; id < bads.Length; id++)
                    if (bads[id] != badC.gameObject)
                        Destroy(bads[id]);

                if (lvl == 1)
                {
                    // The coroutine runs up to its first wait before lvl is incremented, so the
                    // next win takes the else branch.
                    StartCoroutine(nextlvl());
                    lvl++;
                }
                else
                {                                   
                    Fenlevel.SetActive(true);
                    nutu.finish(0);
                    game.SetActive(false);
                    gameCanv.SetActive(false);
                }

                break;
            case -2:
                stateIm.sprite = lvl1[0];
                slide.value = 0.84f;
                break;
            case -1:
                stateIm.sprite = lvl1[1];
                slide.value = 0.66f;
                break;
            case 0:
                stateIm.sprite = lvl1[2];
                slide.value = 0.5f;
                break;
            case 1:
                stateIm.sprite = lvl1[3];
                slide.value = 0.33f;
                break;
            case 2:
                stateIm.sprite = lvl1[4];
                slide.value = 0.16f;
                break;
            // Lose: sets the level's lose sprite, clears the enemy soldiers and hands control back
            // to Fenlevel with result 1. Player soldiers are cleared by the next init.
            case 3: // LOSE 1
                slide.value = 0;

                state = 0;
                bads = GameObject.FindGameObjectsWithTag("bad");
                
                end.sprite = lvl1[5];
                for (var id = 0; id < bads.Length; id++)
                    if (bads[id] != badC.gameObject)
                        Destroy(bads[id]);
                
                Fenlevel.SetActive(true);
                nutu.finish(1);
                game.SetActive(false);
                gameCanv.SetActive(false);

                break;
        }
    }


    /// <summary>
    /// Pause between levels. It shows the translated next-level text, then re-enables the controls
    /// and clears both sides' soldiers.
    /// </summary>
    IEnumerator nextlvl()
    {
        image.SetActive(true);
        text.text = Persistent.TranslateText((GamesManager.Instance.currentGame.GetGameData() as CastlevsCastleGameData).GetNextLevelText(0));

        yield return new WaitForSeconds(5f);

        slide.gameObject.SetActive(true);
        butt1.SetActive(true);
        butt2.SetActive(true);
        
        image.SetActive(false);
        text.text = string.Empty;
        
        goods = GameObject.FindGameObjectsWithTag("good");
        for (var id = 0; id < goods.Length; id++)
            if (goods[id] != goodC.gameObject)
                Destroy(goods[id]);
                
        bads = GameObject.FindGameObjectsWithTag("bad");
        for (var id = 0; id < bads.Length; id++)
            if (bads[id] != badC.gameObject)
                Destroy(bads[id]);
        
        // Switching sprite sets before changeState(0) makes the redraw show the level-2 neutral
        // sprite with the slider at 0.5, since the win already reset state to 0.
        lvl1 = lvl2;
        changeState(0);        
        stateIm.gameObject.SetActive(true);
        end.gameObject.SetActive(false);
    }
}
