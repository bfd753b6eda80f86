/*
 * Runs one level of a minimal game. Init swaps in a fresh copy of the current level's scene and
 * enters Play, and Update then polls keys each frame: W counts as a win, L as a loss. Either
 * result hides the game canvas and plays a clip if an AudioSource is attached. After one second it
 * asks GamesManager for the next level or the loss. NextLevel runs Init again on the loader, and
 * Stop parks the state so Update does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EmptyExampleController : MonoBehaviour {
    /// <summary>
    /// Only Play makes Update act; the other states record why play stopped.
    /// </summary>
    private enum FlowStates { Initialize, Play, NextLevel, Lose };
    private FlowStates nextState;
    private GameObject currentGameScene;
    private bool alreadyWon = false;
    private Transform currentFinishedAspect;

    public IEnumerator Init() {
        alreadyWon = false;
        EmptyExampleGameData gameData = GamesManager.Instance.GetGameData<EmptyExampleGameData>();
        EmptyExampleGame game = GamesManager.Instance.GetCurrentGame<EmptyExampleGame>();
        // The previous level's scene is destroyed and a frame is waited out, because Destroy takes
        // effect at the end of the frame, before the next level's copy is made.
        if (currentGameScene != null) {
            Destroy(currentGameScene);
            yield return new WaitForEndOfFrame();
        }
        //Sets and instantiates the first scenery
        Transform parentTrans = game.gameObj.transform;
        // A copy of the stored, inactive scene is instantiated, so the entry in scenes is left as
        // it was and can be copied again.
        currentGameScene = Instantiate(game.scenes[gameData.currentLevel]);
        currentGameScene.transform.SetParent(parentTrans, false);
        currentGameScene.SetActive(true);
        game.gameCanv.SetActive(true);

        currentFinishedAspect = currentGameScene.transform.Find("finishedAspect");
        if(currentFinishedAspect != null) {
            currentFinishedAspect.gameObject.SetActive(false);
        }
        nextState = FlowStates.Play;
    }

    private void Update() {
        if (nextState != FlowStates.Play) { return; }
        //Victory condition
        if (CheckVictoryCondition()) {
            StopControllers();
            AudioSource aSource = GetComponent<AudioSource>();
            if (aSource) {
                aSource.clip = GamesManager.Instance.GetCurrentGame<EmptyExampleGame>().EmptyExamplenextLevelclip;
                aSource.Play();
            }
            // Leaving Play before the coroutine starts makes Update ignore further key presses, so
            // pressing W again during the one-second wait cannot request the next level twice.
            nextState = FlowStates.NextLevel;
            if(currentFinishedAspect != null) {
                currentFinishedAspect.gameObject.SetActive(true);
            }
            GamesManager.Instance.ManagerLoader.StartCoroutine(WinCorroutine());
        } else if (CheckLoseCondition()) { //Lose condition
            StopControllers();
            AudioSource aSource = GetComponent<AudioSource>();
            if (aSource) {
                aSource.clip = GamesManager.Instance.GetCurrentGame<EmptyExampleGame>().EmptyExampleLoseClip;
                aSource.Play();
            }
            nextState = FlowStates.Lose;
            GamesManager.Instance.ManagerLoader.StartCoroutine(LoseCorroutine());
        }
    }

    private IEnumerator WinCorroutine() {
        yield return new WaitForSeconds(1f);
        GamesManager.Instance.NextLevel();
    }

    private IEnumerator LoseCorroutine() {
        yield return new WaitForSeconds(1f);
        GamesManager.Instance.LoseGame();
    }

    private bool CheckVictoryCondition() {
        if (Input.GetKeyDown(KeyCode.W)) {
            return true;
        }
        return false;
    }

    private bool CheckLoseCondition() {
        if (Input.GetKeyDown(KeyCode.L)) {
            return true;
        }
        return false;
    }

    public void NextLevel() {
        GamesManager.Instance.ManagerLoader.StartCoroutine(Init());
    }

    public void Stop() {
        nextState = FlowStates.Initialize;
    }

    public void StopControllers() {
        GamesManager.Instance.GetCurrentGame<EmptyExampleGame>().gameCanv.SetActive(false);
    }

    public void Win() {
        alreadyWon = true;
    }
}
