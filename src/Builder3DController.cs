/*
 * Runs one level of the building game. Init loads the level's scene prefab under the game object,
 * starts the timer with the level's total time, starts generating the level's objects and prepares
 * the catcher. While in Play, Update checks each frame for a win first: every position checker is
 * correct and the catcher is free, or the W key is pressed. It then checks for a loss: the timer
 * ran out, or the L key is pressed. Either result stops the UI, plays a clip if there is an
 * AudioSource, leaves Play, and after one second tells the games manager to go on or to end the
 * game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Builder3DController : MonoBehaviour {

    enum FlowStates
    {
        Initialize, Play, NextLevel, Lose
    }

    private FlowStates nextState = FlowStates.Initialize;

    private GameObject currentGameScene;
    private TimerUI timerUI;

    private bool alreadyWon = false;
    bool runOutOfTime = false;

    public Builder3DCatcherController catcherController { get; private set; }

    private List<Builder3DPositionChecker> currentSceneCheckers;
    private Transform currentFinishedAspect;

    public IEnumerator Init()
    {
        alreadyWon = false;
        runOutOfTime = false;
        Builder3DGameData gameData = GamesManager.Instance.GetGameData<Builder3DGameData>();
        Builder3DGame game = GamesManager.Instance.GetCurrentGame<Builder3DGame>();

        if (currentGameScene != null)
        {
            Destroy(currentGameScene);
            // Destroy takes effect at the end of the frame. The yield lets the old scene go before
            // the new one is built.
            yield return new WaitForEndOfFrame();
        }

        Transform parentTrans = game.gameObj.transform;

        currentGameScene = Instantiate(game.scenes[gameData.currentLevel]);
        currentGameScene.transform.SetParent(parentTrans, false);
        currentGameScene.SetActive(true);

        // The canvas is shown first: StopControllers hid it, and an inactive canvas hides its timer.
        game.gameCanv.SetActive(true);
        timerUI = game.gameCanv.GetComponentInChildren<TimerUI>();
        // The callback only sets a flag. Update reads it through CheckLoseCondition while in Play.
        timerUI.Init(gameData.totalTimeLvl[gameData.currentLevel], () => { runOutOfTime = true; });
        timerUI.StartTimer();

        game.gameObj.GetComponent<Builder3DCatcherController>().Init();

        // This is started on the manager loader's coroutine runner, so Init goes on without
        // waiting for generation to finish.
        GamesManager.Instance.ManagerLoader.StartCoroutine(currentGameScene.GetComponentInChildren<Builder3DElemetGenerator>().GenerateObjectsForLevel(currentGameScene.transform));

        catcherController = game.gameObj.GetComponent<Builder3DCatcherController>();

        currentSceneCheckers = new List<Builder3DPositionChecker>(currentGameScene.GetComponentsInChildren<Builder3DPositionChecker>());
        // The finished look is optional. It stays hidden until the level is won.
        currentFinishedAspect = currentGameScene.transform.Find("finishedAspect");
        if (currentFinishedAspect != null)
        {
            currentFinishedAspect.gameObject.SetActive(false);
        }
        // The catcher is initialised again here, after the scene is set up. Because of its key
        // guard, a repeat call only clears the pointed object and returns to Free.
        game.gameObj.GetComponent<Builder3DCatcherController>().Init();
        nextState = FlowStates.Play;
    }

    private void Update()
    {
        // Every state except Play skips the checks. This covers Initialize before Init finishes
        // and after Stop.
        if (nextState != FlowStates.Play) { return; }

        // Victory is checked first, so if both conditions hold in the same frame the level counts
        // as won.
        if (CheckVictoryCondition())
        {   
            StopControllers();

            AudioSource audioS = GetComponent<AudioSource>();
            if (audioS) //Algun prefab no tiene Audio
            {
                audioS.clip = GamesManager.Instance.GetCurrentGame<Builder3DGame>().Builder3DnextLevelclip;
                audioS.Play ();
            }

            // Leaving Play at once makes Update skip further checks, so the sound and the
            // coroutine start only once.
            nextState = FlowStates.NextLevel;
            if (currentFinishedAspect != null)
            {
                currentFinishedAspect.gameObject.SetActive(true);
            }
            GamesManager.Instance.ManagerLoader.StartCoroutine(WinCorroutine());
        }
        else if (CheckLoseCondition())
        {
            StopControllers();

            AudioSource audioS = GetComponent<AudioSource>();
            if (audioS) //Algun prefab no tiene Audio
            {
                audioS.clip = GamesManager.Instance.GetCurrentGame<Builder3DGame>().Builder3DLoseClip;
                audioS.Play ();
            }
            nextState = FlowStates.Lose;
            GamesManager.Instance.ManagerLoader.StartCoroutine(LoseCorroutine());
        }
    }

    private IEnumerator WinCorroutine()
    {
        GamesManager.Instance.GetCurrentGame<Builder3DGame>().gameObj.GetComponent<Builder3DCatcherController>().Stop();

        // The one-second wait lets the clip and the finished look show before the manager moves
        // on.
        yield return new WaitForSeconds(1);
        GamesManager.Instance.NextLevel(null);
    }
    private IEnumerator LoseCorroutine()
    {
        GamesManager.Instance.GetCurrentGame<Builder3DGame>().gameObj.GetComponent<Builder3DCatcherController>().Stop();
        yield return new WaitForSeconds(1);
        GamesManager.Instance.LoseGame(null);
    }

    private bool CheckVictoryCondition()
    {
        bool victory = true;

        // An empty checker list leaves victory true, so a scene with no checkers is won as soon as
        // the catcher is free.
        foreach (var checker in currentSceneCheckers)
        {
            if(!checker.IsCorrect())
            {
                victory = false;
                break;
            }
        }

        bool catcherIsFree = GamesManager.Instance.GetCurrentGame<Builder3DGame>().gameObj.GetComponent<Builder3DCatcherController>().CatcherIsFree();
        // Because the catcher must be free, a correct layout does not win while an object is still
        // being held.
        if (Input.GetKeyDown(KeyCode.W) || (victory && catcherIsFree))
        {
            return true;
        }
        else
        {
            return false;
        }

        
    }

    private bool CheckLoseCondition()
    {
        if (Input.GetKeyDown(KeyCode.L) || runOutOfTime)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void NextLevel()
    {
        GamesManager.Instance.ManagerLoader.StartCoroutine(Init());
    }

    /// <summary>
    /// Stop only pauses the checks; the next Init sets Play again.
    /// </summary>
    public void Stop()
    {
        nextState = FlowStates.Initialize;
    }

    public void StopControllers()
    {
        
        GamesManager.Instance.GetCurrentGame<Builder3DGame>().gameCanv.SetActive(false);
        timerUI.StopTimer();
    }

    public void Win()
    {
        alreadyWon = true;
    }
}
