/*
 * Runs the Spread levels. init starts the current level from a template copy and resets the bomb
 * and score counters, and Bomb calls SumaPunt for each target it sets off. Update watches for the
 * moment when no bombs are left and none are still exploding. A level passes when the score
 * reaches its minimum, which leads to the next level or the win screen; otherwise the game ends
 * through finish. The dialog flag keeps that end check from firing again while one of those
 * coroutines waits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpreadManager : MonoBehaviour
{
    GameObject Score;
    GameObject Bombs;

    public GameObject aux { get; private set; }

    float finishWaitTime = 2f;
    float finishWaitingTime;

    int Min = 10;
    int Actual = 0;
    public int bombs = 1;
    public int totalBombs = 3;
    /// <summary>
    /// Counts fuses in progress: Bomb adds one when its fuse starts and removes one after its
    /// blast, so chain reactions must settle before a level ends.
    /// </summary>
    public int actives;
    int lvl = 0;

    bool dialog = false;

    public GameObject[] lvls;

    public GameObject[] oldBombs;

    void Start()
    {
        Score = GamesManager.Instance.currentGame.GetGameCanv().transform.Find("Score").gameObject;
        Score.GetComponent<CounterPoints>().Init(Min);
        Bombs = GamesManager.Instance.currentGame.GetGameCanv().transform.Find("Bombs").gameObject;
        Bombs.GetComponent<Counter>().Init(bombs);
    }

    public void init()
    {
        //Reset() in CounterPoints already exist
        //but if we want to enter and exit the game 
        //we need to restart the counters here
        bombs = GamesManager.Instance.GetGameData<SpreadGameData>().bombsAmounts;
        totalBombs = GamesManager.Instance.GetGameData<SpreadGameData>().bombsAmounts;
        Min = GamesManager.Instance.GetGameData<SpreadGameData>().minBombsLvl[lvl];
        Actual = 0;
        Score = GamesManager.Instance.currentGame.GetGameCanv().transform.Find("Score").gameObject;
        Score.GetComponent<CounterPoints>().Init(Min);
        Bombs = GamesManager.Instance.currentGame.GetGameCanv().transform.Find("Bombs").gameObject;
        Bombs.GetComponent<Counter>().Init(bombs);

        // load the first level and activate it
        aux = Instantiate(lvls[lvl], transform);
        aux.SetActive(true);

        CleandBombs();


    }

    void CleandBombs()
    {
        // old-level bombs remaining
        if (oldBombs != null)
        {
            
            foreach (GameObject item in oldBombs)
            {
                Destroy(item);
            }
        }
    }

    public void stop()
    {
        lvl = 0;
        actives = 0;
        Actual = 0;
        Bombs.GetComponent<Counter>().Reset();
        Score.GetComponent<CounterPoints>().Reset();
        Destroy(aux);
        // Collects every object tagged "1" so CleandBombs can destroy them.
        oldBombs = GameObject.FindGameObjectsWithTag("1");
        CleandBombs();
    }

    public void SumaPunt()
    {
        Actual++;
        Score.GetComponent<CounterPoints>().UpdateCounterPoints(Actual);
    }

    void Update()
    {
        if (bombs == 0 && actives == 0 && !dialog)
        {
            dialog = true;
            oldBombs = GameObject.FindGameObjectsWithTag("1");
            CleandBombs();
            // Equal counts pass: with a minimum of 5, a score of exactly 5 advances.
            if (Actual >= Min)
            {
                lvls[lvl].SetActive(false);
                // lvl is raised before the check, so with 3 levels, finishing the third makes lvl
                // 3 and takes the win path.
                lvl++;

                if(lvl < GamesManager.Instance.GetGameData<SpreadGameData>().levelsAmount)
                {
                    StartCoroutine(next());
                } 
                else
                {
                    StartCoroutine(winCorroutine());
                }
                
            }
            else
            {
                StartCoroutine(finish());
            }
        }
    }

    IEnumerator winCorroutine()
    {

        GameObject victoryGameObject = GamesManager.Instance.GetCurrentGame<SpreadGame>().victoryGameObject;
        if (victoryGameObject)
        {
            // The victory object is parented to aux, so destroying the level after the wait
            // removes it too.
            Instantiate(victoryGameObject, aux.transform);
        }


        yield return new WaitForSeconds(finishWaitTime);

        lvl = 0;
        Actual = 0;
        bombs = totalBombs;
        Bombs.GetComponent<Counter>().Reset();
        Score.GetComponent<CounterPoints>().Reset();
        finishWaitingTime = 0;

        Destroy(aux);

        GamesManager.Instance.ManagerLoader.Fenlevel.SetActive(true);
        // The win path passes 1 here, and the failure path in finish passes 0.
        GamesManager.Instance.ManagerLoader.Fenlevel.GetComponent<FenlevelBehavTut>().finish(1);

        dialog = false;
    }

    IEnumerator next()
    {

        GamesManager.Instance.GetCurrentGame<SpreadGame>().GetGameCanv().SetActive(false);
        // lvl has already been incremented, so lvl - 1 refers to the level just completed.
        GamesManager.Instance.ShowScreenText(GamesManager.Instance.GetGameData<SpreadGameData>().GetNextLevelText(lvl - 1));

        yield return new WaitForSeconds(3);

        Destroy(aux);

        GamesManager.Instance.HideScreenText();
        aux.SetActive(true);

        aux = Instantiate(lvls[lvl], transform);
        aux.SetActive(true);

        Actual = 0;

        totalBombs = GamesManager.Instance.GetGameData<SpreadGameData>().bombsAmounts;
        Min = GamesManager.Instance.GetGameData<SpreadGameData>().minBombsLvl[lvl];
        bombs = totalBombs;
        dialog = false;
        Bombs.GetComponent<Counter>().Reset();
        // Unlike the win and failure paths, this Reset call passes the new level's minimum to the
        // score counter.
        Score.GetComponent<CounterPoints>().Reset(Min);

        GamesManager.Instance.GetCurrentGame<SpreadGame>().GetGameCanv().SetActive(true);
    }

    IEnumerator finish()
    {
        yield return new WaitForSeconds(3);

        Actual = 0;
        bombs = totalBombs;
        Bombs.GetComponent<Counter>().Reset();
        Score.GetComponent<CounterPoints>().Reset();

        Destroy(aux);

        GamesManager.Instance.ManagerLoader.Fenlevel.SetActive(true);
        GamesManager.Instance.ManagerLoader.Fenlevel.GetComponent<FenlevelBehavTut>().finish(0);
        dialog = false;
    }



}
