/*
 * Runs one level: Init builds a fresh copy of the level scene, scatters randomly picked object
 * prefabs over its spawn plane, and wires the timer, tick feedback and point counter from the
 * current level's data. While the state is Play, Update checks each frame for a win (no pending
 * objects) or a result forced from the keyboard, and the timer is handed LoseAction as its
 * callback. CheckObjectToTarget shows right or wrong feedback for an object dropped on a target,
 * and ReleaseObj removes objects while keeping pendingObjectsList and the counter in step. The win
 * and lose coroutines play a clip, wait, then pass control back to GamesManager, and NextLevel
 * reruns Init.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SolsaVo;
using UnityEngine;

public class NewThirdPersonController : MonoBehaviour
{
    private enum FlowStates { Initialize, Play, NextLevel, Lose }

    /// <summary>
    /// Update runs the win and lose checks only in Play. The state is switched away before a result
    /// coroutine starts, so that coroutine is never started twice.
    /// </summary>
    private FlowStates nextState = FlowStates.Initialize;
    private GameObject currentGameScene;

    private GameObject mNewThirdPerson;
    private GameObject UITick;
    private TimerUI currentTimer;

    /// <summary>
    /// Number of objects spawned for the level; the counter shows this minus the pending count.
    /// </summary>
    private int lvlObjAmount;
    /// <summary>
    /// Objects still in the scene; the level counts as won once this list is empty.
    /// </summary>
    private List<GameObject> pendingObjectsList = new List<GameObject>();
    

    public IEnumerator Init()
    {

        NewThirdPersonGameData gameData = GamesManager.Instance.GetGameData<NewThirdPersonGameData>();
        NewThirdPersonGame game = GamesManager.Instance.GetCurrentGame<NewThirdPersonGame>();

        // Destroy takes effect at the end of the frame, so the wait lets the old scene go before
        // the new one is built.
        if (currentGameScene != null)
        {
            Destroy(currentGameScene);            
            yield return new WaitForEndOfFrame();
        }

        Transform parentTrans = game.gameObj.transform;
        // game.scenes holds inactive scene instances, one per level. A fresh clone is made and
        // shown, so the stored one stays untouched for later replays.
        currentGameScene = Instantiate(game.scenes[gameData.currentLevel]);
        currentGameScene.transform.SetParent(parentTrans, false);
        currentGameScene.SetActive(true);
        
        // Spawned objects are placed on the mesh of the scene's GeneratedArea child.
        GameObject generatedArea = currentGameScene.transform.Find("GeneratedArea").gameObject;

        lvlObjAmount = gameData.ObjectsAmountLvl[gameData.currentLevel];
        pendingObjectsList = GenerateObjectsForLevel(lvlObjAmount, generatedArea);

        GameObject auxTimer = game.gameCanv.transform.Find("TimerUI").gameObject;
        currentTimer = auxTimer.GetComponent<TimerUI>();
        // The level's total time comes from the same currentLevel index as the scene and object
        // count.
        currentTimer.Init(gameData.TotalTimeLvl[gameData.currentLevel], LoseAction);
        currentTimer.StartTimer();

        UITick = game.gameCanv.transform.Find("TickUI").gameObject;

        // Both clips must be loaded for the overload that takes clips; otherwise the sprite-only
        // overload is used.
        if (game.RightClip && game.WrongClip)
        {
            UITick.GetComponent<NewThirdPersonTick>().Init(game.RightSprite, game.WrongSprite, 3f, game.RightClip, game.WrongClip);
        }
        else
        {
            UITick.GetComponent<NewThirdPersonTick>().Init(game.RightSprite, game.WrongSprite, 3f);
        }

        CounterPoints counter = game.gameCanv.transform.Find("CounterPoints").gameObject.GetComponent<CounterPoints>();
        // Starts the counter from the number just spawned, which equals lvlObjAmount.
        counter.Init(GetPendingObjects());
        counter.Reset();

        nextState = FlowStates.Play;
    }

    public bool CheckObjectToTarget(GameObject obj, GameObject target)
    {
        // Unity names clones like Apple(Clone); keeping the text before the first '(' gives Apple,
        // the name matched against the target's list.
        string aux = obj.name.Split('(')[0];
        NewThirdPersonTargetChecker iOnTargetComp = target.GetComponent<NewThirdPersonTargetChecker>();

        bool rightObj = target.GetComponent<NewThirdPersonTargetChecker>().targetObjs.Contains(obj.name.Split('(')[0]);
        // The tick is shown for both right and wrong drops, and the result is returned to the
        // caller.
        UITick.GetComponent<NewThirdPersonTick>().ShowTick(rightObj);
        return rightObj;
    }

    List<GameObject> GenerateObjectsForLevel(int amount, GameObject planeArea)
    {
        NewThirdPersonGameData thirdPersonData = GamesManager.Instance.GetGameData<NewThirdPersonGameData>();
        List<GameObject> pendingObjsList = new List<GameObject>();
        
        var lvlObjects = GamesManager.Instance.GetCurrentGame<NewThirdPersonGame>().Targets[thirdPersonData.currentLevel];
        // The groups are copied so removing picks below leaves the loaded Targets intact for the
        // next Init of this level.
        List<List<GameObject>> aux = new List<List<GameObject>>();
        foreach (List<GameObject> obj in lvlObjects)
        {
            aux.Add(new List<GameObject>(obj));
        }

        for (int i = 0; i < amount; i++)
        {
            //Generamos un index aleatorio de entre todos los GameObject asociados a un target
            int rIndex = Generic.GetRandomCasted(0, aux.Count);
            //Con el index generado sacamos un GameObject random de esa lista
            int rIndexChild = Generic.GetRandomCasted(0, aux[rIndex].Count);

            //Instanciamos el GameObject generado y lo eliminamos de la lista
            GameObject obj = Instantiate(aux[rIndex][rIndexChild], currentGameScene.transform);            
            // Removing each pick keeps a prefab from spawning twice in one level. An emptied group
            // is dropped so the next random group always has a prefab to pick. For groups
            // [[A,B],[C]], picking C drops the second group, and later picks come only from A or
            // B.
            aux[rIndex].Remove(aux[rIndex][rIndexChild]);

            if (aux[rIndex].Count <= 0)
            {
                aux.Remove(aux[rIndex]);
            }

            //Posicionamos el objeto generado aleatoriamente en nuestro area            
            obj.transform.position = Generic.GetRandomPlanePos(planeArea.GetComponent<MeshFilter>());                       
            pendingObjsList.Add(obj);
        }

        return pendingObjsList;
    }

    public void ReleaseObj(GameObject objectToRelease)
    {
        pendingObjectsList.Remove(objectToRelease);
        Destroy(objectToRelease);

        CounterPoints counter = GamesManager.Instance.GetCurrentGame<NewThirdPersonGame>().gameCanv.transform.Find("CounterPoints").gameObject.GetComponent<CounterPoints>();
        // Passes the number released so far: with 5 spawned and 2 pending it passes 3.
        counter.UpdateCounterPoints(lvlObjAmount - GetPendingObjects());
    }

    public int GetPendingObjects()
    {
        return pendingObjectsList.Count;
    }

    void Update()
    {        
        if(nextState != FlowStates.Play)
        {
            return;
        }

        // Win is checked first, so if both conditions hold in the same frame the level is won.
        if (CheckVictoryCondition())
        {
            nextState = FlowStates.NextLevel;
            // The result coroutines run on the loader's MonoBehaviour rather than on this
            // component.
            GamesManager.Instance.ManagerLoader.StartCoroutine(WinCorroutine());
        }
        else if (CheckLoseCondition())
        {
            nextState = FlowStates.Lose;
            GamesManager.Instance.ManagerLoader.StartCoroutine(LoseCorroutine());
        }
    }

    public void LoseAction()
    {
        // Setting Lose before starting the coroutine stops Update from starting a second result.
        nextState = FlowStates.Lose;
        StartCoroutine(LoseCorroutine());
    }

    public IEnumerator LoseCorroutine()
    {
        currentTimer.StopTimer();
        float waitTime = 2f;

        GameObject aux = currentGameScene.transform.Find("Player").gameObject;
        NewThirdPersonPlayerMovement playerMovment = aux.GetComponent<NewThirdPersonPlayerMovement>();
        playerMovment.Lose();

        AudioSource aSource = GetComponent<AudioSource>();

        if (aSource)
        {
            aSource.clip = GamesManager.Instance.GetCurrentGame<NewThirdPersonGame>().NewThirdPersonLoseClip;
            waitTime = GamesManager.Instance.GetCurrentGame<NewThirdPersonGame>().NewThirdPersonLoseClip.length;
            aSource.Play();
        }

        // Waits for the clip length plus one second, or for 3 seconds when there is no
        // AudioSource.
        yield return new WaitForSeconds(waitTime + 1);
        
        // If every object was released during the wait, or W is pressed on this frame, the win
        // path runs instead of the loss.
        if (CheckVictoryCondition())
        {
            yield return WinCorroutine();
        }
        else
        {
            GamesManager.Instance.LoseGame();
        }
    }

    public IEnumerator WinCorroutine()
    {
        currentTimer.StopTimer();
        float waitTime = 2f;

        GameObject aux = currentGameScene.transform.Find("Player").gameObject;
        NewThirdPersonPlayerMovement playerMovment = aux.GetComponent<NewThirdPersonPlayerMovement>();
        playerMovment.Win();

        AudioSource aSource = GetComponent<AudioSource>();

        if (aSource)
        {
            aSource.clip = GamesManager.Instance.GetCurrentGame<NewThirdPersonGame>().NewThirdPersonnextLevelclip;
            waitTime = GamesManager.Instance.GetCurrentGame<NewThirdPersonGame>().NewThirdPersonnextLevelclip.length;
            aSource.Play();
        }

        yield return new WaitForSeconds(waitTime + 1);
        GamesManager.Instance.NextLevel();
    }

    private bool CheckVictoryCondition()
    {
        // Pressing W forces a win on the frame the key goes down.
        if (Input.GetKeyDown(KeyCode.W) || GetPendingObjects() <= 0)
        {
            return true;
        }
        return false;
    }

    private bool CheckLoseCondition()
    {
        if (Input.GetKeyDown(KeyCode.L))
        {
            return true;
        }
        return false;
    }

    public void NextLevel()
    {        
        // Init reads gameData.currentLevel again and replaces the current scene with that level's
        // scene.
        GamesManager.Instance.ManagerLoader.StartCoroutine(Init());       
    }

    public void Stop()
    {                
        // Leaving Play stops the checks in Update until Init sets Play again.
        nextState = FlowStates.Initialize;
    }
}
