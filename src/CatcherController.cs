/*
 * Runs one level of the catcher game: Init swaps in the level's scene, sets the starting points
 * and time, and wires up the points bar and timer. Play begins with the first catch or discard the
 * generator reports. Only in Play does Update test for victory (points reach the level total) or
 * for loss. Either outcome first moves out of Play, so it fires once, then runs a short sound
 * routine on ManagerLoader before handing control to GamesManager.
 */
using SolsaVo;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CatcherController : MonoBehaviour
{
    GameObject currentGameScene;
    GameObject nextCatcherAgent;

    float TotalPoints;
    float TotalTime;

    ContinousProgressBar pointsBar;
    TimerUI timer;
    public void NextLevel()
    {
        // The coroutine is started on ManagerLoader, so it belongs to that component rather than
        // to this one.
        GamesManager.Instance.ManagerLoader.StartCoroutine(Init());
    }

    public IEnumerator Init()
    {
        var gameData = GamesManager.Instance.GetGameData<CatcherGameData>();
        var game = GamesManager.Instance.GetCurrentGame<CatcherGame>();

        //Delete current scene if is available
        if (currentGameScene != null)
        {
            Destroy(currentGameScene);
            // Destroy takes effect at the end of the frame, so waiting lets the old scene go
            // before the next one is created.
            yield return new WaitForEndOfFrame();
        }

        //Instance next
        Transform parentTrans = game.gameObj.transform;
        // Clones the level's stored scene, which CatcherGame keeps inactive, so the clone is
        // activated below.
        currentGameScene = Instantiate(game.scenes[gameData.currentLevel]);
        currentGameScene.transform.SetParent(parentTrans, false);
        currentGameScene.SetActive(true);

        //Set gameplay restriccions
        TotalPoints = gameData.MinPointsLvl[gameData.currentLevel];
        TotalTime = gameData.TotalTimeLvl[gameData.currentLevel];

        nextState = FlowStates.Initialize;

        //Init progressbar
        pointsBar = game.gameCanv.transform.Find("PointsBar").GetComponent<ContinousProgressBar>();
        // The bar runs up to the level total and starts at the level minimum. Starting at 5 with a
        // total of 10, five more net correct actions win.
        pointsBar.InitBarAmount(gameData.TotalPointsLvl[gameData.currentLevel], TotalPoints);

        timer = game.gameCanv.transform.Find("TimerUI").GetComponent<TimerUI>();
        // LoseLevel is handed to the timer as its callback.
        timer.Init(TotalTime, LoseLevel);
        timer.StartTimer();
    }

    IEnumerable StartGameLogicCorroutine()
    {
        yield return Generic.WaitUntilClic();
        nextState = FlowStates.Play;
    }


    FlowStates nextState;

    enum FlowStates
    {
        Initialize, Play, NextLevel, Lose
    }

    void Update()
    {

        if (nextState != FlowStates.Play)
            return;

        if (CheckVictoryCondition())
        {
            // Play is left before the routine starts, so Update cannot start it again on later
            // frames.
            nextState = FlowStates.NextLevel;
            GamesManager.Instance.ManagerLoader.StartCoroutine(NextLevelRoutine());
        }
        else if (CheckLoseCondition())
        {
            timer.StopTimer();
            LoseLevel();
        }
    }

    IEnumerator NextLevelRoutine()
    {
        var aSource = GetComponent<AudioSource>();
        if (aSource)
        {
            aSource.clip = GamesManager.Instance.GetCurrentGame<CatcherGame>().nextLevelClip;
            aSource.Play();
        }

        timer.StopTimer();
        yield return new WaitForSeconds(3);
        GamesManager.Instance.NextLevel();
    }

    void LoseLevel()
    {
        nextState = FlowStates.Lose;
        GamesManager.Instance.ManagerLoader.StartCoroutine(LoseRoutine());
    }

    IEnumerator LoseRoutine()
    {
        var aSource = GetComponent<AudioSource>();
        if (aSource)
        {
            aSource.clip = GamesManager.Instance.GetCurrentGame<CatcherGame>().loseLevelClip;
            aSource.Play();
        }

        yield return new WaitForSeconds(3);
        GamesManager.Instance.LoseGame();
    }

    bool CheckVictoryCondition()
    {
        var gameData = GamesManager.Instance.GetGameData<CatcherGameData>();
        if (TotalPoints >= gameData.TotalPointsLvl[gameData.currentLevel])
            return true;

        return false;
    }

    bool CheckLoseCondition()
    {
        if (TotalTime <= 0 || TotalPoints <= 0)
            return true;

        return false;
    }

    public bool IsPlaying()
    {
        return nextState == FlowStates.Play;
    }

    public void Stop()
    {
        nextState = FlowStates.Initialize;
        timer.StopTimer();
    }

    /// <summary>
    /// Discarding a bad agent scores. Anything else costs a point, including an agent tagged
    /// neither good nor bad.
    /// </summary>
    public void DiscartAgent(GameObject agent)
    {
        if (nextState == FlowStates.Initialize)
            nextState = FlowStates.Play;

        if (agent.tag == "bad")
            AddPoints();
        else
            SubPoints();
    }

    public void CatchAgent(GameObject agent)
    {
        if (nextState == FlowStates.Initialize)
            nextState = FlowStates.Play;

        if (agent.tag == "good")
            AddPoints();
        else
            SubPoints();
    }

    void AddPoints()
    {
        TotalPoints++;
        pointsBar.UpdateBar(TotalPoints);
    }

    void SubPoints()
    {

        var aSource = GetComponent<AudioSource>();
        if (aSource)
        {
            aSource.clip = GamesManager.Instance.GetCurrentGame<CatcherGame>().badActionClip;
            aSource.Play();
        }

        var gameData = GamesManager.Instance.GetGameData<CatcherGameData>();
        // The decrement happens inside the call and the result is then clamped. 1 becomes 0, which
        // the next Update reads as a loss.
        TotalPoints = Mathf.Clamp(TotalPoints -= 1, 0, gameData.TotalPointsLvl[gameData.currentLevel]);
        pointsBar.UpdateBar(TotalPoints);
    }
}
