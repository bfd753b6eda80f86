/*
 * Drives each level of the shooter game. Init replaces the scene with a copy of the current
 * level's scene, sets the level time, and starts the on-screen timer with EndTime as its callback.
 * It then waits one second, starts the shooting controller, and collects the Target-tagged objects
 * before entering Play. Each frame, W or an empty target list wins and moves on; L or an expired
 * timer loses. Targets leave the list through TargetDestroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FilledShooterController : MonoBehaviour {
    private enum FlowStates { Initialize, Play, NextLevel, Lose };
    private FlowStates nextState;
    private List<GameObject> targets;
    private GameObject currentGameScene;
    private float levelTime = 0f;
    private float timeLeft = 0f;
    private TimerUI timer;
    private bool runoutTime = false;

    public IEnumerator Init() {
        if (currentGameScene != null) {
            Destroy(currentGameScene);
        }
        FilledShooterGameData gameData = GamesManager.Instance.GetGameData<FilledShooterGameData>();
        FilledShooterGame game = GamesManager.Instance.GetCurrentGame<FilledShooterGame>();
        int currentlevel = gameData.currentLevel;
        //Sets and instantiates the first scenery
        Transform parentTrans = game.gameObj.transform;
        currentGameScene = Instantiate(game.scenes[currentlevel]);
        currentGameScene.transform.SetParent(parentTrans, false);
        currentGameScene.SetActive(true);
        // levelsTime is indexed by level, so it needs an entry for every level; with levelsTime
        // [30, 45], the second level starts with 45 seconds.
        levelTime = gameData.levelsTime[currentlevel];
        timeLeft = levelTime;
        GamesManager.Instance.GetCurrentGame<FilledShooterGame>().timer.fillAmount = 1f;
        //Timer setting
        timer = GamesManager.Instance.currentGame.GetGameCanv().GetComponentInChildren<TimerUI>();
        timer.Init(levelTime, EndTime);
        runoutTime = false;
        timer.StartTimer();
        //Scene and Controller loading
        yield return new WaitForSeconds(1f);
        //Shooter Controller
        game.fenlevelShooterController.Init();
        game.fenlevelShooterController.Go();
        //Targets count
        targets = new List<GameObject>();
        // FindGameObjectsWithTag returns only active objects, so the search runs after the new
        // scene is activated. Any other active Target in the hierarchy is counted too.
        foreach (GameObject item in GameObject.FindGameObjectsWithTag("Target")) {
            targets.Add(item);
        }
        nextState = FlowStates.Play;
    }

    private void Update() {
        if (nextState != FlowStates.Play) { return; }
        if (CheckVictoryCondition()) { //If victory, ask for the next level
            GamesManager.Instance.GetCurrentGame<FilledShooterGame>().fenlevelShooterController.Stop();
            // Changing the state first stops Update from checking again on the next frame, so
            // NextLevel is requested only once.
            nextState = FlowStates.NextLevel;
            GamesManager.Instance.NextLevel();
        } else if (CheckLoseCondition()) {
            nextState = FlowStates.Lose;
            GamesManager.Instance.LoseGame();
        }

    }

    private bool CheckVictoryCondition() {
        if (Input.GetKeyDown(KeyCode.W)) { //Check for the key 'W' press
            return true;
        }
        if (targets.Count <= 0) {
            timer.StopTimer();
            return true;
        }
        return false;
    }

    private bool CheckLoseCondition() {
        if (Input.GetKeyDown(KeyCode.L)) { //Check for the 'L' press
            return true;
        }
        return runoutTime;
    }

    public void NextLevel() {
        StartCoroutine(Init());
    }

    public void Stop() {
        nextState = FlowStates.Initialize;
    }

    public void TargetDestroyed(GameObject target) {
        targets.Remove(target);
    }

    private void EndTime() {
        runoutTime = true;
        this.timer.StopTimer();
    }
}
