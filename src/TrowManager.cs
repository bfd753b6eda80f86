/*
 * Runs the rounds of the basket game. Each round has a time limit and a bullet count from the game
 * data, picked by lvl. Baskets c1 to c3 show their catch counts in a TextMesh. When the bullets
 * run out or the timer ends, Update starts scoring once, guarded by recounted. Scoring waits three
 * seconds, hides the shooter UI and the baskets, lights up to ten markers per basket and shows a
 * result message with the next button. Pressing it calls next, which resets the baskets and starts
 * the following round, or after the last one opens the finish screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TrowManager : MonoBehaviour
{
    public List<float> timeToEnd; //temps per a cada torn
    public List<int> bulletPerLevel; //balles per a cada torn
    private float time0; //control de temps
    private float passed; //Control de temps amb la variable time0
    /// <summary>
    /// This start value is replaced by the round's count each time next runs.
    /// </summary>
    private int bullet = 60; //balles que et queden
    private int lvl; //ronda actual -1
    public bool recounted; //comptat punts?

    //cistelles
    private GameObject c1, c2, c3;

    private GameObject[] r1, r2, r3; //Objectes pels balles recollides

    //buto de seguent ronda
    private Button nextLevel;

    //Cosoes UI
    private TimerUI timer;
    private Counter bulletCounter;

    private bool timeEnded;

    //Money
    private GameObject [] money;

    /// <summary>
    /// Indexes outside 0 to 2 are ignored.
    /// </summary>
    public void Assign(int x, GameObject aux)
    {
        if(x == 0) { c1 = aux; }
        if(x == 1) { c2 = aux; }
        if(x == 2) { c3 = aux; }
    }

    public void Init()
    {
        BasketGameData data = GamesManager.Instance.GetGameData<BasketGameData>();

        timeToEnd = data.timeToEnd;
        bulletPerLevel = data.bulletPerLevel;
        
        Transform gameCanvTrans = GamesManager.Instance.currentGame.GetGameCanv().transform;

        //Inicialitzacions UI
        timer = gameCanvTrans.Find ("ShooterUI/Timer").transform.GetComponent<TimerUI>();
        bulletCounter = gameCanvTrans.Find ("ShooterUI/Counter").GetComponent<Counter>();
        // The counter starts with the first round's count, but bullet itself is set from
        // bulletPerLevel only in next.
        bulletCounter.Init (bulletPerLevel[0]);

        //Boto de siguiente nivel
        nextLevel = gameCanvTrans.Find ("Button").GetComponent<Button>();
        // The button always passes first as false, so lvl goes up by one with each press.
        nextLevel.onClick.AddListener(() => next(false));

        Transform gameObjTrans = GamesManager.Instance.currentGame.GetGameObj().transform;

        //Cistelles
        c1 = gameObjTrans.Find ("1(Clone)").gameObject;
        c2 = gameObjTrans.Find ("2(Clone)").gameObject;
        c3 = gameObjTrans.Find ("3(Clone)").gameObject;
        this.gameObject.SetActive(true);

        r1 = new GameObject[10];
        r2 = new GameObject[10];
        r3 = new GameObject[10];


        // Each marker holder has children named 1 to 10, and all of them stay hidden until
        // scoring.
        for (int i = 0; i < 10; i++)
        {
            r1[i] = gameObjTrans.Find ("1-R(Clone)/" + (i + 1)).gameObject;
            r1[i].SetActive(false);

            r2[i] = gameObjTrans.Find ("2-R(Clone)/" + (i + 1)).gameObject;
            r2[i].SetActive(false);

            r3[i] = gameObjTrans.Find ("3-R(Clone)/" + (i + 1)).gameObject;
            r3[i].SetActive(false);
        }
    }

    private void Update()
    {
        //si s'acaba el temps o la municio, fes punts
        if (!recounted)
        {
            // recounted is set in the same frame the coroutine starts, so scoring runs once per
            // round until next clears the flag.
            if (bullet <= 0 || timeEnded)
            {
                StartCoroutine(nextScores());
                recounted = true;
            }
        }
    }

    public void LevelTimeEnded()
    {
        timeEnded = true;
    }

    public IEnumerator nextScores()
    {
        timer.StopTimer();

        yield return new WaitForSeconds(3);
        scores();
    }

    public void shot()
    {
        bullet -= 1;

        bulletCounter.SetAmount(bullet);

        // Once the count reaches zero, the counter shows that every element is used up.
        if (bullet <= 0)
        {
            bulletCounter.AllElementsWasted();
        }
    }
    
    private void scores()
    {
        GamesManager.Instance.GetCurrentGame<BasketGame>().shootController.Stop(true); //per a el tret i asi
        GamesManager.Instance.currentGame.GetGameCanv().transform.Find ("ShooterUI").gameObject.SetActive(false); //desactivar la intefase

        // Every object tagged groc is destroyed except the coin template held by the game, so
        // coins in flight and coins that have landed vanish before the results.
        money = GameObject.FindGameObjectsWithTag("groc");
        for(int i = 0; i < money.Length; i++) //canvio, la municio que esta apareixen en el scorm la destrueixo per a donarli un millor aspecte
        {
            if(money[i] != GamesManager.Instance.GetCurrentGame<BasketGame>().coin)
            Destroy (money[i]);
        }

        bool afita = false;

        //comptem els punts obtinguts sense el . 
        int aux1 = int.Parse(c1.GetComponentInChildren<TextMesh>().text);
        int aux2 = int.Parse(c2.GetComponentInChildren<TextMesh>().text);
        int aux3 = int.Parse(c3.GetComponentInChildren<TextMesh>().text);

        c1.SetActive(false);
        c2.SetActive(false);
        c3.SetActive(false);


        //agafem els punts i ajustem als limits
        for (int i = Mathf.Clamp(aux1, 0, 10); i > 0; i--)
        {
            if (r1[i-1] != null) r1[i-1].SetActive(true);
        }
        for (int i = Mathf.Clamp(aux2, 0, 10); i > 0; i--)
        {
            if (r2[i-1] != null) r2[i-1].SetActive(true);
        }
        for (int i = Mathf.Clamp(aux3, 0, 10); i > 0; i--)
        {
            if (r3[i-1] != null) r3[i-1].SetActive(true);
        }

        
        //creem els mostrats
        
        BasketGameData data = GamesManager.Instance.GetGameData<BasketGameData>();

        //si es points no es fa nugatius
        if (data.punts)
        {
            // These checks do not exclude each other. With counts 5, 3, 3 both elements[3] and
            // elements[0] are shown, in that order.
            if (aux1 > aux2 && aux1 > aux3)
            {
                dialeg(data.elements[3]);
            }
            if (aux2 > aux3 && aux2 > aux1)
            {
                dialeg(data.elements[4]);
            }
            if (aux3 > aux1 && aux3 > aux2)
            {
                dialeg(data.elements[5]);
            }
            // A tie between any two baskets shows the tie message, even a tie for last place. With
            // 4, 4, 1 it is the only message shown.
            if (aux1 == aux2 || aux1 == aux3 || aux2 == aux3)
            {
                dialeg(data.elements[0]);
            }
        }
        else if (aux1 < 2 && aux2 < 2 && aux3 < 2)
        {
            // Under the other rules, if every basket has fewer than 2, the no-winner message is
            // shown and the gap checks are skipped.
            afita = true;

            dialeg(data.elements[1]);
        }
        else
        {
            // The first of these six checks that matches sets afita and shows its message. A
            // basket at least 2 ahead of both others wins; otherwise a basket at least 2 behind
            // both others loses. With 5, 3, 1 this check gives elements[3]. With 4, 3, 1 there is
            // no leader by 2, but 1 + 2 <= 3 and 4, so elements[8] is shown.
            if (aux1 - 2 >= aux2 && aux1 - 2 >= aux3 && !afita)
            {
                dialeg(data.elements[3]);
                afita = true;
            }

            if (aux2 - 2 >= aux1 && aux2 - 2 >= aux3 && !afita)
            {
                dialeg(data.elements[4]);
                afita = true;
            }

            if (aux3 - 2 >= aux2 && aux3 - 2 >= aux1 && !afita)
            {
                dialeg(data.elements[5]);
                afita = true;
            }

            if (aux1 + 2 <= aux2 && aux1 + 2 <= aux3 && !afita)
            {
                dialeg(data.elements[6]);
                afita = true;
            }

            if (aux2 + 2 <= aux1 && aux2 + 2 <= aux3 && !afita)
            {
                dialeg(data.elements[7]);
                afita = true;
            }

            if (aux3 + 2 <= aux2 && aux3 + 2 <= aux1 && !afita)
            {
                dialeg(data.elements[8]);
                afita = true;
            }

            // Example: with 3, 2, 2 there is no gap of 2 either way, so the tie message is shown.
            if (!afita)
            {
                dialeg(data.elements[0]);
            }
            
        }
    }

    void dialeg(string aux)
    {
        // Every result message also brings up the next button.
        GamesManager.Instance.currentGame.GetGameCanv().transform.Find ("Button").gameObject.SetActive(true);
        GamesManager.Instance.ShowScreenText(aux);
    }

    //busca el GameManager per a xutar al seguent nivel
    public void next(bool first)
    {
        GamesManager.Instance.currentGame.GetGameCanv().transform.Find ("Button").gameObject.SetActive(false);

        // With lvl at 2, the round just scored used the last of the indexes 0, 1 and 2, so the
        // button ends the game instead of starting another round, and lvl is reset for a later
        // play.
        if (lvl == 2)
        {
            GamesManager.Instance.HideScreenText ();
                        
            lvl = 0;
            GamesManager.Instance.ManagerLoader.Fenlevel.SetActive(true);
            GamesManager.Instance.GameMark.transform.Find ("Fenlevel").gameObject.GetComponent<FenlevelBehavTut>().finish(1);
            return;
        }
        GamesManager.Instance.GetCurrentGame<BasketGame>().shootController.NextLevel();

        //desapareixen elements acumulats
        c1.SetActive(true);
        c2.SetActive(true);
        c3.SetActive(true);

        c1.GetComponentInChildren<TextMesh>().text = "0";
        c2.GetComponentInChildren<TextMesh>().text = "0";
        c3.GetComponentInChildren<TextMesh>().text = "0";

        if (first)
        {
            lvl = 0;
        }
        else
        {
            // timeToEnd and bulletPerLevel need an entry for each lvl reached, so three entries
            // each for lvl 0 to 2.
            lvl = lvl + 1;
        }

        GamesManager.Instance.currentGame.GetGameCanv().transform.Find ("ShooterUI").gameObject.SetActive(true);

        timeEnded = false;

        //Liminitzar el temps per la ronda que pertoqui
        timer.Init(timeToEnd[lvl], LevelTimeEnded); //inicialitzarlo
        timer.StartTimer();

        bullet = bulletPerLevel[lvl];
        bulletCounter.Reset(bullet);
        nextLevel.gameObject.SetActive(false);
        GamesManager.Instance.HideScreenText ();
        recounted = false;

        // The markers from the last scoring are hidden again for the new round.
        for (int i =0; i < 10; i++)
        {
            r1[i].SetActive(false);
            r2[i].SetActive(false);
            r3[i].SetActive(false);
        }
       if (lvl == 4) { lvl = 0; }
    }

    public void createNewCoin(GameObject oldCoin)
    {
        // The copy is created at the world origin, then parented with worldPositionStays false, so
        // its local position stays zero and it sits on the throw point. Its DragAndThrow and
        // AudioSource are enabled, and the old coin is destroyed.
        GameObject newCoin = Instantiate(oldCoin, Vector3.zero, Quaternion.Euler(new Vector3(0,0,0)));
        newCoin.GetComponent<DragAndThrow>().enabled = true;
        newCoin.GetComponent<AudioSource>().enabled = true;

        newCoin.transform.SetParent((GamesManager.Instance.currentGame as BasketGame).throwPoint, false);

        Destroy(oldCoin);
    }

    /// <summary>
    /// Returns true if there are any bullets left
    /// </summary>
    /// <returns></returns>
    public bool CanShoot()
    {
        // Shoot calls this before shot() lowers the count, so it asks whether a bullet is left
        // after the current shot: a count of 2 gives true, and 1 gives false.
        return bullet > 1;
    }
}
