using System.Collections;
using UnityEngine;

/// <summary>
/// Runs one level of the cargo ship game. The ship ("nau" in the level's scene) flies with its
/// FlightController and burns fuel, faster while a motor is on. Reaching the port with the catcher
/// drops the load there and refuels the ship (CLYPort calls FillingFuel); the level is won when the
/// tank is full again in the port, and lost when the fuel runs out.
/// </summary>
public class CLYController : MonoBehaviour
{
    private enum FlowStates { Initialize, Play, NextLevel, Lose };
    private FlowStates nextState;

    /// <summary>True while the ship is in the port, refuelling; read by CLYPort for its sound.</summary>
    public bool fillingfuel;

    private float fuelAmount;
    private ContinousProgressBar fuelBar;
    private GameObject currentGameScene;
    private FlightController nau;

    /// <summary>Also starts the next level: the previous scene is destroyed first.</summary>
    public IEnumerator Init()
    {
        CLYGameData gameData = GamesManager.Instance.GetGameData<CLYGameData>();
        CLYGame game = GamesManager.Instance.GetCurrentGame<CLYGame>();
        if (currentGameScene != null)
        {
            Destroy(currentGameScene);
            yield return new WaitForEndOfFrame();
        }
        currentGameScene = Instantiate(game.scenes[gameData.currentLevel]);
        currentGameScene.transform.SetParent(game.gameObj.transform, false);
        currentGameScene.SetActive(true);

        nau = currentGameScene.transform.Find("nau").GetComponent<FlightController>();
        nau.InitFlightController(gameData.downVelocity, gameData.leftVelocity, gameData.rightVelocity, gameData.upVelocity, gameData.turnVelocity, gameData.turnAngle);
        nau.Ready();

        fillingfuel = false;
        fuelAmount = gameData.fuelAmount[gameData.currentLevel];
        fuelBar = game.gameCanv.transform.Find("FuelBar").GetComponent<ContinousProgressBar>();
        fuelBar.Init(fuelAmount, true);
        nextState = FlowStates.Play;
    }

    void Update()
    {
        if (nextState != FlowStates.Play)
            return;

        UpdateFuel();
        CLYGameData gameData = GamesManager.Instance.GetGameData<CLYGameData>();
        if (fillingfuel && fuelAmount >= gameData.fuelAmount[gameData.currentLevel])
        {
            nextState = FlowStates.NextLevel;
            nau.Stop();
            nau.Freeze();
            GamesManager.Instance.ManagerLoader.StartCoroutine(NextLevelRoutine());
        }
        else if (fuelAmount <= 0)
        {
            nextState = FlowStates.Lose;
            nau.Stop();
            GamesManager.Instance.ManagerLoader.StartCoroutine(LoseRoutine());
        }
    }

    /// <summary>
    /// In the port the tank fills at nauFillSpeed per second up to the level's amount; elsewhere it
    /// burns nauConsumptionOn per second while a motor is on, nauConsumptionDefault otherwise.
    /// </summary>
    void UpdateFuel()
    {
        CLYGameData gameData = GamesManager.Instance.GetGameData<CLYGameData>();
        if (fillingfuel)
            fuelAmount = Mathf.Min(fuelAmount + gameData.nauFillSpeed * Time.deltaTime, gameData.fuelAmount[gameData.currentLevel]);
        else if (nau.leftMotorTurnedOn || nau.rightMotorTurnedOn)
            fuelAmount -= gameData.nauConsumptionOn * Time.deltaTime;
        else
            fuelAmount -= gameData.nauConsumptionDefault * Time.deltaTime;
        fuelBar.UpdateBar(fuelAmount);
    }

    IEnumerator NextLevelRoutine()
    {
        yield return new WaitForSeconds(3);
        GamesManager.Instance.NextLevel();
    }

    IEnumerator LoseRoutine()
    {
        yield return new WaitForSeconds(3);
        GamesManager.Instance.LoseGame();
    }

    public void FillingFuel(bool filling)
    {
        fillingfuel = filling;
    }

    public void NextLevel()
    {
        GamesManager.Instance.ManagerLoader.StartCoroutine(Init());
    }

    public void Stop()
    {
        nextState = FlowStates.Initialize;
        fillingfuel = false;
        if (nau)
            nau.Stop();
    }
}
