using System.Collections;
using UnityEngine;

/// <summary>
/// The runner on the wheel (tagged "Player"). The spawn points report what it touched through
/// CheckCollition: a good pickup scores, a life pickup adds a life, a small or big obstacle costs a
/// life and stops the wheel for crashWaitTime, then it runs again and the runner is unhurt for
/// inmortalDelay. The level is won at amountToWin pickups ("Points") or seconds run ("Time"), and
/// lost when the lives run out.
/// </summary>
public class Runner3DPlayerController : MonoBehaviour
{
    private enum FlowStates { Initialize, Play, NextLevel, Lose }
    private FlowStates nextState = FlowStates.Initialize;

    private Runner3DWheelController wheel;
    private int lives;
    private int points;
    private float runTime;
    private bool inmortal;

    /// <summary>Starts the current level: lives, score and time from the data, and the wheel running.</summary>
    public void Init()
    {
        Runner3DGameData gameData = GamesManager.Instance.GetGameData<Runner3DGameData>();
        Runner3DGame game = GamesManager.Instance.GetCurrentGame<Runner3DGame>();
        wheel = game.gameObj.GetComponent<Runner3DWheelController>();
        lives = gameData.lifesAmount;
        points = 0;
        runTime = 0;
        inmortal = false;
        game.gameCanv.SetActive(true);
        game.gameCanv.transform.Find("Lives").GetComponent<Counter>().Init(lives);
        game.gameCanv.transform.Find("Points").GetComponent<CounterPoints>().Init(gameData.amountToWin[gameData.currentLevel]);
        wheel.Init();
        wheel.StartRunning();
        nextState = FlowStates.Play;
    }

    void Update()
    {
        if (nextState != FlowStates.Play)
            return;
        Runner3DGameData gameData = GamesManager.Instance.GetGameData<Runner3DGameData>();
        if (gameData.typeOfGame == Runner3DGameData.TypeOfGame.Time)
        {
            runTime += Time.deltaTime;
            UpdateScore((int)runTime);
        }
    }

    public void CheckCollition(Runner3DObstacle.ObstacleType obstacleType)
    {
        if (nextState != FlowStates.Play)
            return;
        Runner3DGameData gameData = GamesManager.Instance.GetGameData<Runner3DGameData>();
        switch (obstacleType)
        {
            case Runner3DObstacle.ObstacleType.Good:
                if (gameData.typeOfGame == Runner3DGameData.TypeOfGame.Points)
                    UpdateScore(++points);
                break;
            case Runner3DObstacle.ObstacleType.LifeUp:
                lives++;
                GamesManager.Instance.GetCurrentGame<Runner3DGame>().gameCanv.transform.Find("Lives").GetComponent<Counter>().SetAmount(lives);
                break;
            case Runner3DObstacle.ObstacleType.Big:
            case Runner3DObstacle.ObstacleType.Small:
                if (inmortal)
                    return;
                lives--;
                Counter livesCounter = GamesManager.Instance.GetCurrentGame<Runner3DGame>().gameCanv.transform.Find("Lives").GetComponent<Counter>();
                livesCounter.SetAmount(lives);
                wheel.PlayerCrashed();
                if (lives <= 0)
                {
                    livesCounter.AllElementsWasted();
                    nextState = FlowStates.Lose;
                    GamesManager.Instance.ManagerLoader.StartCoroutine(LoseCorroutine());
                }
                else
                {
                    StartCoroutine(CrashCorroutine(gameData.crashWaitTime[gameData.currentLevel], gameData.inmortalDelay[gameData.currentLevel]));
                }
                break;
        }
    }

    /// <summary>Shows the score (pickups or whole seconds) and wins the level once it reaches amountToWin.</summary>
    private void UpdateScore(int score)
    {
        Runner3DGameData gameData = GamesManager.Instance.GetGameData<Runner3DGameData>();
        GamesManager.Instance.GetCurrentGame<Runner3DGame>().gameCanv.transform.Find("Points").GetComponent<CounterPoints>().UpdateCounterPoints(score);
        if (score >= gameData.amountToWin[gameData.currentLevel])
        {
            nextState = FlowStates.NextLevel;
            wheel.PlayerWin();
            GamesManager.Instance.ManagerLoader.StartCoroutine(WinCorroutine());
        }
    }

    private IEnumerator CrashCorroutine(float crashWaitTime, float inmortalDelay)
    {
        inmortal = true;
        yield return new WaitForSeconds(crashWaitTime);
        if (nextState != FlowStates.Play)
            yield break;
        wheel.PlayerStartRunning();
        yield return new WaitForSeconds(inmortalDelay);
        inmortal = false;
    }

    private IEnumerator WinCorroutine()
    {
        yield return new WaitForSeconds(1f);
        GamesManager.Instance.NextLevel();
    }

    private IEnumerator LoseCorroutine()
    {
        yield return new WaitForSeconds(1f);
        GamesManager.Instance.LoseGame();
    }

    public void Stop()
    {
        nextState = FlowStates.Initialize;
        if (wheel)
            wheel.PlayerWin();
    }
}
