/*
 * Runs one level of the perspective puzzle at a time. Init builds the level's scene, camera and
 * timer, then sets the Play state, and Update polls for a win or loss each frame. A win or loss
 * leaves Play, stops the timer and starts a coroutine that plays the level's animation and sound,
 * waits, then asks GamesManager to advance or end the game. Per-level data comes from arrays
 * indexed by gameData.currentLevel.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class PerspectivePuzzleController: MonoBehaviour {

    enum FlowStates {
        Initialize, Play, NextLevel, Lose
    } FlowStates nextState = FlowStates.Initialize;

    GameObject currentGameScene;
    GameObject mPerspectivePuzzle;
    FenlevelGameController currentFenlevelInScene;
    TimerUI currentTimerUI;
    PerspectivePuzzleGameData gameData;

    public IEnumerator Init() {
         gameData = GamesManager.Instance.GetGameData<PerspectivePuzzleGameData>();
         var game = GamesManager.Instance.GetCurrentGame<PerspectivePuzzleGame>();
        // Instantiate new scene and config camera
        if( currentGameScene != null ) {
            // Destroy takes effect at the end of the frame, so waiting lets the previous level's
            // scene go before the next is created.
            Destroy(currentGameScene);
            yield return new WaitForEndOfFrame();
        }
        var parentTrans = game.gameObj.transform;
        // scenes, idleAnimationsLvl and totalTimeLvl each need an entry at currentLevel, or this
        // indexing throws.
        currentGameScene = GameObject.Instantiate(game.scenes[gameData.currentLevel]);
        currentGameScene.transform.SetParent(parentTrans, false);
        currentGameScene.SetActive(true);
        // Try to get fenlevel to display animations and process scene
        currentFenlevelInScene = null;
        currentFenlevelInScene = currentGameScene.GetComponentInChildren<FenlevelGameController>();
        if( currentFenlevelInScene != null ) {
            // The idle animation is awaited before the camera and timer are set up, so the
            // countdown starts only after it ends.
            yield return currentFenlevelInScene.StartAnimation(gameData.idleAnimationsLvl[gameData.currentLevel], true);
        }
        // auto setup camera
        GetComponent<PerspectivePuzzleCameraController>().Init(currentGameScene.transform.Find("TargetPosition"), currentGameScene.transform.Find("TargetLook"));
        // Try to setup timer
        currentTimerUI = null;
        currentTimerUI = game.gameCanv.GetComponentInChildren<TimerUI>();
        // LoseAction is handed to the timer as its callback, so running out of time ends the level
        // as a loss.
        currentTimerUI.Init( gameData.totalTimeLvl[gameData.currentLevel] , LoseAction );
        currentTimerUI.StartTimer();


        // Set state to play
        nextState = FlowStates.Play;        
    }

    /// <summary>
    /// Each branch leaves Play before starting its coroutine, so later frames cannot trigger a
    /// second win or loss.
    /// </summary>
    private void Update() {
        // If this is false no need to check conditions
        if( nextState != FlowStates.Play ) return;

        // Check win condition
        if( CheckVictoryCondition() ) {
            nextState = FlowStates.NextLevel;
            // The timer stops too, so its end can't start a loss after the win.
            currentTimerUI.StopTimer();
            GamesManager.Instance.ManagerLoader.StartCoroutine(WinCorroutine());
        }
        // Check lose condition  
        else if ( CheckLoseCondition() ) {
            nextState = FlowStates.Lose;
            currentTimerUI.StopTimer();
            GamesManager.Instance.ManagerLoader.StartCoroutine(LoseCorroutine());
        }
    }

    //                              Win and Lose Behaviour
    public void LoseAction() {
        currentTimerUI.StopTimer();
        nextState = FlowStates.Lose;
        // No state check is made here; every call sets Lose and starts the loss sequence.
        GamesManager.Instance.ManagerLoader.StartCoroutine(LoseCorroutine());  
    }

    public IEnumerator LoseCorroutine() {
        // Two seconds is used only without an AudioSource; otherwise the clip length replaces it,
        // and one second is added either way, e.g. a 3.5 s clip waits 4.5 s.
        float waitTime = 2;
        // Check for fenlevel and play animation
        if( currentFenlevelInScene != null ) {
            yield return currentFenlevelInScene.StartAnimation(gameData.loseAnimationsLvl[gameData.currentLevel], true);
        }

        // Play sound
        var aSource = GetComponent<AudioSource>();
        if( (bool)aSource ) {
            aSource.clip = GamesManager.Instance.GetCurrentGame<PerspectivePuzzleGame>().PerspectivePuzzleLoseClip;
            waitTime = GamesManager.Instance.GetCurrentGame<PerspectivePuzzleGame>().PerspectivePuzzleLoseClip.length;
            aSource.Play();
        }
        // Wait until animations ends
        yield return new WaitForSeconds(waitTime + 1f);
       // GetKeyDown is true only on the frame W goes down, so the loss turns into a win only if W
       // is pressed on the frame the wait ends.
       if( CheckVictoryCondition() ) {
            yield return WinCorroutine();
        }
        else {
            GamesManager.Instance.LoseGame(null);
        }
    }

    public void WinAction() {
        // Repeat calls, or calls once a win or loss has begun, do nothing.
        if( nextState != FlowStates.Play ) return;
        nextState = FlowStates.NextLevel;
        currentTimerUI.StopTimer();
        GetComponentInChildren<PerspectivePuzzleComposition>().ShowFixed();
        GamesManager.Instance.ManagerLoader.StartCoroutine(WinCorroutine());          
    }
    public IEnumerator WinCorroutine() {
        float waitTime = 2;
        // Check for fenlevel and play animation
        if( currentFenlevelInScene != null ) {
            yield return currentFenlevelInScene.StartAnimation(gameData.winAnimationsLvl[gameData.currentLevel], true);
        }

        // Play sound
        var aSource = GetComponent<AudioSource>();
        if( (bool)aSource ) {
            aSource.clip = GamesManager.Instance.GetCurrentGame<PerspectivePuzzleGame>().PerspectivePuzzlenextLevelclip;
            waitTime = GamesManager.Instance.GetCurrentGame<PerspectivePuzzleGame>().PerspectivePuzzlenextLevelclip.length;
            aSource.Play();
        } 
        // Wait until animations ends
        yield return new WaitForSeconds(waitTime + 1f);
        GamesManager.Instance.NextLevel(null);  
    }

    //                  Conditions checks    
    bool CheckVictoryCondition() {
        // Win and loss are decided only by W and L key presses.
        if( Input.GetKeyDown( KeyCode.W ) ) {
            return true;
        }
        return false;
    }

    bool CheckLoseCondition() {
        if( Input.GetKeyDown( KeyCode.L ) ) {
            return true;
        }
        return false;
    }

    public void NextLevel() {
        // Reruns Init, which builds the scene for whatever gameData.currentLevel now holds.
        GamesManager.Instance.ManagerLoader.StartCoroutine(Init());
    }

    public void Stop() {
        // Leaving Play stops Update's polling until Init sets it again.
        nextState = FlowStates.Initialize;
    }

}
