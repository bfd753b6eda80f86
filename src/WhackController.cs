/*
 * Runs one level of the whack game. Init is a coroutine that destroys the previous level's scene,
 * builds the current one, copies that level's tuning from WhackGameData, sets up the UI and enters
 * Play. While in Play, Update checks the win and lose rules for the game type, reports them to
 * GamesManager, then ramps difficulty and refreshes the UI. Agents and generators call
 * CanGenerateAgent, GoodWhack, BadWhack and IsPlaying, and share showedTargets. In Points mode the
 * score is both the goal and the life; in Time mode a timer and a lives count decide.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class WhackController : MonoBehaviour
{

    enum FlowStates
    {
        Initialize,
        Play,
        NextLevel,
        Lose
    }

    #region Private Attributes

    /// <summary>
    /// This holds the current flow state. Only Play lets Update and the agents run; Stop, NextLevel
    /// and Lose halt them until Init runs again.
    /// </summary>
    FlowStates nextState;
    GameObject currentGameScene;

    float Frecuency;
    float FrecuencyInc;
    float GoodProbability;
    float TotalTime;
    int TotalLifes;
    int PointsToReach;
    int TotalPoints;
    WhackGameData.GameType gameType;

    Counter lifesCounter;
    TimerUI timer;
    CounterPoints pointsCounter;

    GameObject timeCanvas;
    GameObject pointsCanvas;

    bool timeEnded = false;

    #endregion

    #region Public Attributes

    public float InitSimultElements { get; private set; }
    public float IncSimultElements { get; private set; }
    public float InitAgentWaitTime { get; private set; }
    public float InitAgentMinWaitTime { get; private set; }
    public float DecAgentWaitTime { get; private set; }

    public List<GameObject> showedTargets = new List<GameObject>();

    #endregion

    #region Coroutines

    public IEnumerator Init()
    {

        WhackGameData gameData = GamesManager.Instance.GetGameData<WhackGameData>();
        WhackGame game = GamesManager.Instance.GetCurrentGame<WhackGame>();

        showedTargets = new List<GameObject>();

        if (currentGameScene != null)
        {
            GameObject.Destroy(currentGameScene);
            // Destroy takes effect at the end of the frame, so waiting here makes sure the old
            // scene is gone before the new one is built.
            yield return new WaitForEndOfFrame();
        }

        Transform parentTrans = game.gameObj.transform;
        currentGameScene = GameObject.Instantiate(game.scenes[gameData.currentLevel]);
        currentGameScene.transform.SetParent(parentTrans, false);
        currentGameScene.SetActive(true);

        // Every value is indexed by currentLevel, so each per-level array needs an entry for that
        // level.
        Frecuency = gameData.FrecuencyInitLvl[gameData.currentLevel];
        FrecuencyInc = gameData.FrecuencyIncLvl[gameData.currentLevel];
        GoodProbability = gameData.GoodProbabilityLvl[gameData.currentLevel];
        InitSimultElements = gameData.InitSimultElementsLvl[gameData.currentLevel];
        IncSimultElements = gameData.IncSimultElementsLvl[gameData.currentLevel];
        InitAgentWaitTime = gameData.InitAgentWaitTimeLvl[gameData.currentLevel];
        InitAgentMinWaitTime = gameData.InitAgentMinWaitTimeLvl[gameData.currentLevel];
        DecAgentWaitTime = gameData.DecAgentWaitTimeLvl[gameData.currentLevel];
        TotalTime = gameData.TotalTimeLvl[gameData.currentLevel];
        TotalLifes = gameData.NumLivesLvl[gameData.currentLevel];
        PointsToReach = gameData.PointsToReachLvl[gameData.currentLevel];
        TotalPoints = gameData.InitPointsValueLvl[gameData.currentLevel];

        gameType = gameData.gameType;

        InitUI();

        nextState = FlowStates.Play;
    }

    #endregion

    #region Mono

    void Update()
    {
        if (nextState != FlowStates.Play)
            return;

        // Victory is checked first, so if both hold in the same frame the level is won;
        // UpdateLogic still runs on that frame.
        if(CheckVictoryCondition())
        {
            nextState = FlowStates.NextLevel;
            GamesManager.Instance.NextLevel(null);
            // timeEnded is cleared so the next level's timer does not count as already finished.
            timeEnded = false;
        }
        else if(CheckLoseCondition())
        {
            nextState = FlowStates.Lose;
            GamesManager.Instance.LoseGame(null);
            // Only Time mode has a timer to stop.
            if (gameType != WhackGameData.GameType.Points)
            {
                timer.StopTimer();
            }
        }

        UpdateLogic();
    }

    #endregion 

    #region Logic 
    /// <summary>
    /// In Time mode the player wins when the timer calls EndTime; in Points mode, by reaching
    /// PointsToReach.
    /// </summary>
    bool CheckVictoryCondition()
    {
        if(gameType == WhackGameData.GameType.Time)
        {
            return timeEnded;
        }
        else
        {
            return TotalPoints >= PointsToReach;
        }
    }

    public void EndTime()
    {
        timeEnded = true;
    }

    /// <summary>
    /// In Points mode the game is lost when the score drops to 0, so a level whose starting points
    /// are 0 is lost on its first frame.
    /// </summary>
    bool CheckLoseCondition()
    {
        if( gameType == WhackGameData.GameType.Time)
        {
            return TotalLifes <= 0;
        }
        else
        {
            return TotalPoints <= 0;
        }
    }

    public void NextLevel()
    {
        // Init is a coroutine, so it is started on GamesManager's ManagerLoader.
        GamesManager.Instance.ManagerLoader.StartCoroutine(Init());
    }

    public void Stop()
    {
        nextState = FlowStates.Initialize;
    }

    void UpdateLogic()
    {
        Frecuency += FrecuencyInc * Time.deltaTime;
        // For example, InitSimultElements 2 with an increment of 0.1 reaches 3 after 10 s, so
        // CanGenerateAgent then allows a third target.
        InitSimultElements += IncSimultElements * Time.deltaTime;
        InitAgentWaitTime -= DecAgentWaitTime * Time.deltaTime;
        // Using the current value as the maximum makes this only a floor: 1.2 with a minimum of
        // 1.5 becomes 1.5.
        InitAgentWaitTime = Mathf.Clamp(InitAgentWaitTime, InitAgentMinWaitTime, InitAgentWaitTime);

        UpdateUI();
    }

    #region WhackControllerFuncs

    public bool CanGenerateAgent()
    {
        // This compares against a float, so a count of 2 passes while the limit is 2.5.
        return showedTargets.Count < InitSimultElements;
    }

    public void GoodWhack()
    {
        if(gameType == WhackGameData.GameType.Points)
        {
            TotalPoints++;
        }
    }

    /// <summary>
    /// One bad whack costs a point in Points mode and a life in Time mode.
    /// </summary>
    public void BadWhack()
    {
        if(gameType == WhackGameData.GameType.Points)
        {
            TotalPoints--;
        }
        else
        {
            TotalLifes--;
        }
    }

    public bool IsPlaying()
    {
        return nextState == FlowStates.Play;
    }

    #endregion 

    #endregion

    #region UI Management

    public void UpdateUI()
    {
        if(gameType == WhackGameData.GameType.Points)
        {
            pointsCounter.UpdateCounterPoints(TotalPoints);
        }
        else
        {
            lifesCounter.SetAmount(TotalLifes);
        }

    }

    public void InitUI()
    {
        WhackGame game = GamesManager.Instance.GetCurrentGame<WhackGame>();

        // Find returns null if no child has that name, so a canvas missing UITime or UIPoints
        // throws NullReferenceException here.
        timeCanvas = game.GetGameCanv().transform.Find("UITime").gameObject;
        pointsCanvas = game.GetGameCanv().transform.Find("UIPoints").gameObject;

        if (gameType == WhackGameData.GameType.Points)
        {
            timeCanvas.SetActive(false);
            pointsCounter = pointsCanvas.transform.Find("CounterPoints").GetComponent<CounterPoints>();
            pointsCounter.Init(PointsToReach);
        }
        else
        {
            pointsCanvas.SetActive(false);
            timer = timeCanvas.transform.Find("TimerUI").GetComponent<TimerUI>();
            // EndTime is passed as the timer's callback; it sets timeEnded, which
            // CheckVictoryCondition reads.
            timer.Init(TotalTime, EndTime);
            timer.StartTimer();
            lifesCounter = timeCanvas.transform.Find("LifesCounter").GetComponent<Counter>();
            lifesCounter.Init(TotalLifes);
            
        }
        UpdateUI();
    }

    #endregion
}
