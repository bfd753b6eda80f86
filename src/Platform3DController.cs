using System.Collections;
using UnityEngine;

/// <summary>
/// Runs one level of the platformer: builds the level's scene, hands the player and the terrain
/// the input (arrows to run and go in and out, a touch on the right half of the screen to jump),
/// and counts the lives. Each time the clock runs out costs a life and starts it again; the goal
/// wins the level and the last life lost loses it.
/// </summary>
public class Platform3DController : MonoBehaviour {

    private enum FlowStates { Initialize, Play, NextLevel, Lose };
    private FlowStates nextState;
    private GameObject currentGameScene;
    private Platform3DTerrainController currentTerrainController;
    private TimerUI timer;
    private Counter lifesCounter;
    private int lifes;
    private float slowFactor;

    public Platform3DPlayerController currentPlayerController { get; private set; }
    public bool rightPressed { get; private set; }
    public float horizontalMovement { get; private set; }
    public float verticalMovement { get; private set; }

    public IEnumerator Init() {
        Platform3DGameData gameData = GamesManager.Instance.GetGameData<Platform3DGameData>();
        Platform3DGame game = GamesManager.Instance.GetCurrentGame<Platform3DGame>();
        if (currentGameScene != null) {
            Destroy(currentGameScene);
            yield return new WaitForEndOfFrame();
        }
        currentGameScene = Instantiate(game.scenes[gameData.currentLevel]);
        currentGameScene.transform.SetParent(game.gameObj.transform, false);
        currentGameScene.SetActive(true);
        game.gameCanv.SetActive(true);

        currentPlayerController = currentGameScene.GetComponentInChildren<Platform3DPlayerController>();
        currentTerrainController = currentGameScene.GetComponentInChildren<Platform3DTerrainController>();
        currentPlayerController.Init(this);
        currentTerrainController.Init(this);

        slowFactor = gameData.SlowFactorLvl[gameData.currentLevel];
        lifes = gameData.NumLivesLvl[gameData.currentLevel];
        lifesCounter = game.gameCanv.GetComponentInChildren<Counter>();
        lifesCounter.Init(lifes);
        timer = game.gameCanv.GetComponentInChildren<TimerUI>();
        timer.Init(gameData.TotalTimeLvl[gameData.currentLevel], EndTime);
        timer.StartTimer();

        // The level music; the goal stops it.
        AudioSource aSource = GetComponent<AudioSource>();
        if (aSource) {
            aSource.clip = game.backGroundClip;
            aSource.loop = true;
            aSource.Play();
        }
        nextState = FlowStates.Play;
    }

    private void Update() {
        horizontalMovement = 0;
        verticalMovement = 0;
        if (nextState != FlowStates.Play) { return; }
        if (Input.GetKey(KeyCode.RightArrow)) horizontalMovement += 1;
        if (Input.GetKey(KeyCode.LeftArrow)) horizontalMovement -= 1;
        if (Input.GetKey(KeyCode.UpArrow)) verticalMovement += 1;
        if (Input.GetKey(KeyCode.DownArrow)) verticalMovement -= 1;

        if (lifes <= 0) {
            nextState = FlowStates.Lose;
            currentTerrainController.StopTerrain();
            PlayClip(GamesManager.Instance.GetCurrentGame<Platform3DGame>().loseClip);
            GamesManager.Instance.ManagerLoader.StartCoroutine(LoseCorroutine());
        }
    }

    /// <summary>
    /// The clock ran out: a life goes, and with lives left the clock starts again.
    /// </summary>
    private void EndTime() {
        lifes--;
        lifesCounter.SetAmount(lifes);
        if (lifes > 0) {
            timer.Init(GamesManager.Instance.GetGameData<Platform3DGameData>().TotalTimeLvl[GamesManager.Instance.GetGameData<Platform3DGameData>().currentLevel], EndTime);
            timer.StartTimer();
        }
    }

    public void AddLife() {
        lifes++;
        lifesCounter.SetAmount(lifes);
    }

    /// <summary>
    /// The goal was reached: the player shows its win aspect, the terrain and the clock stop.
    /// </summary>
    public void Win() {
        if (nextState != FlowStates.Play) { return; }
        nextState = FlowStates.NextLevel;
        currentPlayerController.Stop();
        currentTerrainController.StopTerrain();
        timer.StopTimer();
        PlayClip(GamesManager.Instance.GetCurrentGame<Platform3DGame>().nextLevelClip);
        GamesManager.Instance.ManagerLoader.StartCoroutine(WinCorroutine());
    }

    private void PlayClip(AudioClip clip) {
        AudioSource aSource = GetComponent<AudioSource>();
        if (aSource) {
            aSource.clip = clip;
            aSource.loop = false;
            aSource.Play();
        }
    }

    private IEnumerator WinCorroutine() {
        yield return new WaitForSeconds(1f);
        GamesManager.Instance.NextLevel(null);
    }

    private IEnumerator LoseCorroutine() {
        yield return new WaitForSeconds(1f);
        GamesManager.Instance.LoseGame(null);
    }

    public void NextLevel() {
        GamesManager.Instance.ManagerLoader.StartCoroutine(Init());
    }

    public void Stop() {
        nextState = FlowStates.Initialize;
    }

    // Sent by the HalfScreenTouchController beside this component: the right half jumps.
    void RightScreenTouched() {
        rightPressed = true;
    }

    void RightScreenReleased() {
        rightPressed = false;
    }

    /// <summary>
    /// The thresholds are signed: right and up above a positive one, left and down below a
    /// negative one. A wall on that side stops running into it.
    /// </summary>
    public bool CheckMovingRight(float threshold) {
        return horizontalMovement > threshold && currentPlayerController.IsTouchingWall() != Platform3DPlayerController.PlayerCollitionStates.CollitionRight;
    }

    public bool CheckMovingLeft(float threshold) {
        return horizontalMovement < threshold && currentPlayerController.IsTouchingWall() != Platform3DPlayerController.PlayerCollitionStates.CollitionLeft;
    }

    public bool CheckMovingUp(float threshold) {
        return verticalMovement > threshold;
    }

    public bool CheckMovingDown(float threshold) {
        return verticalMovement < threshold;
    }

    /// <summary>
    /// 1 while the player is free; in or just out of a puddle, the level's slow factor.
    /// </summary>
    public float GetSlowFactor() {
        return currentPlayerController.externalState == Platform3DPlayerController.PlayerExternalState.Free ? 1f : slowFactor;
    }
}
