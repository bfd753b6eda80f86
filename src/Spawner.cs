/*
 * Spawns soldiers for one castle. The player castle's spawn1 and spawn2 draw from limited stocks
 * of 10 and 5, update the matching counter bar, disable the button for 0.1 seconds, and create a
 * marching or shooting soldier under cast1. The enemy castle, tagged "bad", spawns its first
 * prefab with march every six seconds through a self-restarting coroutine. restart refills both
 * stocks and resets the bars.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Spawner : MonoBehaviour
{
    public GameObject soldier1;
    public GameObject soldier2;
    private Button sol1;
    private Button sol2;
    
    
    private DiscreteProgressBar count1;
    private DiscreteProgressBar count2;
    private int hp = 30;
    
    public int unit1 = 10;
    public int unit2 = 5;

    /// <summary>
    /// objs[0] is required. soldier2 is set only when exactly two prefabs are given. The bars are
    /// initialised to 10 and 5 to match unit1 and unit2.
    /// </summary>
    public void assign(GameObject[] objs)
    {
        soldier1 = objs[0];
        if (objs.Length == 2)
        {
            soldier2 = objs[1];
        }
        
        sol1 = GamesManager.Instance.currentGame.GetGameCanv().transform.Find("spawn1/spawn1Btn").GetComponent<Button>();
        count1 = GamesManager.Instance.currentGame.GetGameCanv().transform.Find("spawn1/circularBar").GetComponent<DiscreteProgressBar>();
        count1.Init(10, true);
        
        sol2 = GamesManager.Instance.currentGame.GetGameCanv().transform.Find("spawn2/spawn2Btn").GetComponent<Button>();
        count2 = GamesManager.Instance.currentGame.GetGameCanv().transform.Find("spawn2/circularBar").GetComponent<DiscreteProgressBar>();
        count2.Init(5, true);
    }
    
    public void spawn1()
    {
        if (unit1 > 0)
        {
            unit1 -= 1;
            // The counter slider shows the remaining stock, so the first click sets it to 9.
            count1.transform.GetChild(0).GetComponent<Slider>().value = unit1;
        
            sol1.interactable = false;
        
            var sol = Instantiate(soldier1);
            // Parenting with worldPositionStays false places the soldier at this castle's local
            // origin. The second SetParent then keeps that world pose under cast1.
            sol.transform.SetParent(transform, false);
            sol.AddComponent<march>();
            sol.transform.SetParent((GamesManager.Instance.currentGame as CastlevsCastleGame).cast1.transform);
            StartCoroutine(wait1());
        }
    }
    
    public void spawn2()
    {
        if (unit2 > 0)
        {
            unit2 -= 1;
            count2.transform.GetChild(0).GetComponent<Slider>().value = unit2;
        
            sol2.interactable = false;
        
            var sol = Instantiate(soldier2);
            sol.transform.SetParent(transform, false);
            sol.AddComponent<shooter>();
            sol.transform.SetParent((GamesManager.Instance.currentGame as CastlevsCastleGame).cast1.transform);
            StartCoroutine(wait2());
        }
    }
    
    public void BadSpawn()
    {
        // Player castles are not tagged "bad", so this call does nothing on them.
        if (tag == "bad")
            StartCoroutine(Spawn1B());
    }
    
    IEnumerator Spawn1B()
    {
        yield return new WaitForSeconds(6f);
        var sol = Instantiate(soldier1);
        sol.transform.SetParent(transform, false);
        sol.AddComponent<march>();
        sol.transform.SetParent((GamesManager.Instance.currentGame as CastlevsCastleGame).cast2.transform);
        // Restarts the six-second cycle. The loop continues until the coroutine stops, for example
        // when this object is deactivated.
        BadSpawn();
    }
    
    IEnumerator wait1()
    {
        yield return new WaitForSeconds(0.1f);
        // Re-enables the button after a short delay, so one tap cannot spawn several soldiers.
        sol1.interactable = true;
    }
    
    IEnumerator wait2()
    {
        yield return new WaitForSeconds(0.1f);
        sol2.interactable = true;
    }

    public void restart()
    {
        // These values must match the Init counts in assign, so stocks and bars agree after a
        // restart.
        unit1 = 10;
        unit2 = 5;
        count1.Reset();
        count2.Reset();
    }
}
