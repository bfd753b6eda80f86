using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs one basket level: builds the level's scene, starts its timer, bullet counter and shooter,
/// counts the hits on each target, and when the bullets or the time run out judges the counts by
/// the level's conditions and hands a win or a loss to GamesManager.
/// </summary>
public class NewBasketController : MonoBehaviour
{
    private enum FlowStates { Initialize, Play, Scoring, NextLevel, Lose };
    private FlowStates nextState;

    public GameObject currentGameScene { get; private set; }

    private NewBasketGameData.GameLvlData levelData;
    private Dictionary<string, int> targetsAmount = new Dictionary<string, int>();
    private int bullet;
    private bool timeEnded;
    private TimerUI timer;
    private Counter bulletCounter;
    private NewBasketShootController shootController;

    /// <summary>
    /// Also used to start the next level, so the previous scene is destroyed first and a frame is
    /// waited so it is gone before the new one is built.
    /// </summary>
    public IEnumerator Init()
    {
        NewBasketGameData gameData = GamesManager.Instance.GetGameData<NewBasketGameData>();
        NewBasketGame game = GamesManager.Instance.GetCurrentGame<NewBasketGame>();
        if (currentGameScene != null)
        {
            Destroy(currentGameScene);
            yield return new WaitForEndOfFrame();
        }
        // currentLevel indexes the scenes, the level data, the times and the bullet counts.
        int currentLevel = gameData.currentLevel;
        levelData = gameData.gameLevels[currentLevel];
        currentGameScene = Instantiate(game.scenes[currentLevel]);
        currentGameScene.transform.SetParent(game.gameObj.transform, false);
        currentGameScene.SetActive(true);
        game.gameCanv.SetActive(true);

        // Every target of the level starts at 0 hits.
        targetsAmount = new Dictionary<string, int>();
        foreach (string target in levelData.targets)
        {
            targetsAmount[target] = 0;
        }

        Transform gameCanvTrans = game.gameCanv.transform;
        gameCanvTrans.Find("ShooterUI").gameObject.SetActive(true);
        timer = gameCanvTrans.Find("ShooterUI/Timer").GetComponent<TimerUI>();
        timer.Init(gameData.timeToEndLvl[currentLevel], LevelTimeEnded);
        timeEnded = false;

        bullet = gameData.bulletPerLevel[currentLevel];
        bulletCounter = gameCanvTrans.Find("ShooterUI/Counter").GetComponent<Counter>();
        bulletCounter.Reset(bullet);
        // Each level throws its own bullet, so the counter shows that level's sprite when there is one.
        if (game.counterSprites[currentLevel] != null)
        {
            gameCanvTrans.Find("ShooterUI/Counter/icon").GetComponent<Image>().sprite = game.counterSprites[currentLevel];
        }

        // What the level asks the player to do stays on the screen while playing.
        GamesManager.Instance.ShowScreenText(levelData.idealConditionText);

        // The shooter takes the level's bullet, so it is initialized again on every level.
        shootController = GetComponent<NewBasketShootController>();
        shootController.Init();
        timer.StartTimer();
        // Play is set last, so Update ignores the level until it is fully built.
        nextState = FlowStates.Play;
    }

    private void Update()
    {
        if (nextState != FlowStates.Play) { return; }
        // The level ends once when the bullets or the time run out; the state leaves Play first.
        if (bullet <= 0 || timeEnded)
        {
            nextState = FlowStates.Scoring;
            GamesManager.Instance.ManagerLoader.StartCoroutine(ScoreCorroutine());
        }
    }

    /// <summary>
    /// Bullets still in the air may reach a target during the 3 s wait; the counts are judged
    /// after it. Lose conditions (too few hits, then LoseConditions) are checked before the victory
    /// conditions. A hard level is passed only by a victory condition; any other level is passed
    /// too, telling which target got the most or that there was a draw.
    /// </summary>
    private IEnumerator ScoreCorroutine()
    {
        timer.StopTimer();
        shootController.Stop(true);
        yield return new WaitForSeconds(3f);
        // The game may have been stopped during the wait.
        if (nextState != FlowStates.Scoring) { yield break; }
        GamesManager.Instance.HideScreenText();

        int total = 0;
        foreach (int amount in targetsAmount.Values)
        {
            total += amount;
        }
        string loseText = total < levelData.minAmount ? levelData.minAmountText : levelData.loseConditions.CheckConditions(targetsAmount);
        if (loseText != null)
        {
            Lose(loseText);
            yield break;
        }
        string victoryText = levelData.victoryConditions.CheckConditions(targetsAmount);
        if (victoryText != null)
        {
            Win(victoryText);
        }
        else if (levelData.hardCondition)
        {
            Lose(levelData.idealConditionText);
        }
        else
        {
            Win(TheMostText());
        }
    }

    /// <summary>
    /// The OneTheMost text of the target with the most hits, or the DrawText when several share
    /// the most; null (the level's own next-level text) when the leader has no text.
    /// </summary>
    private string TheMostText()
    {
        string leader = null;
        int most = -1;
        bool draw = false;
        foreach (KeyValuePair<string, int> target in targetsAmount)
        {
            if (target.Value > most)
            {
                leader = target.Key;
                most = target.Value;
                draw = false;
            }
            else if (target.Value == most)
            {
                draw = true;
            }
        }
        if (draw)
        {
            return levelData.drawText;
        }
        string text;
        return leader != null && levelData.oneTheMost.TryGetValue(leader, out text) ? text : null;
    }

    private void Win(string text)
    {
        PlayClip(GamesManager.Instance.GetCurrentGame<NewBasketGame>().NewBasketnextLevelclip);
        nextState = FlowStates.NextLevel;
        GamesManager.Instance.NextLevel(text);
    }

    private void Lose(string text)
    {
        PlayClip(GamesManager.Instance.GetCurrentGame<NewBasketGame>().NewBasketLoseClip);
        nextState = FlowStates.Lose;
        GamesManager.Instance.LoseGame(text);
    }

    private void PlayClip(AudioClip clip)
    {
        AudioSource aSource = GetComponent<AudioSource>();
        if (aSource)
        {
            aSource.clip = clip;
            aSource.Play();
        }
    }

    private void LevelTimeEnded()
    {
        timeEnded = true;
    }

    public void NextLevel()
    {
        GamesManager.Instance.ManagerLoader.StartCoroutine(Init());
    }

    public void Stop()
    {
        nextState = FlowStates.Initialize;
        if (timer != null)
        {
            timer.StopTimer();
        }
        if (shootController != null)
        {
            shootController.Stop(true);
        }
    }

    /// <summary>
    /// Called by the shooter after each throw.
    /// </summary>
    public void Shoot()
    {
        bullet -= 1;
        bulletCounter.SetAmount(bullet);
        if (bullet <= 0)
        {
            bulletCounter.AllElementsWasted();
        }
    }

    /// <summary>
    /// Called before Shoot takes the current throw off, so this tells whether a throw remains
    /// after it.
    /// </summary>
    public bool CanShoot()
    {
        return bullet > 1;
    }

    /// <summary>
    /// A hit counts while the level is played and during the wait before it is judged.
    /// </summary>
    public void AddScoreToTarget(string targetName)
    {
        if (nextState == FlowStates.Play || nextState == FlowStates.Scoring)
        {
            targetsAmount[targetName] = GetTargetCurrentAmount(targetName) + 1;
        }
    }

    public int GetTargetCurrentAmount(string targetName)
    {
        int amount;
        return targetsAmount.TryGetValue(targetName, out amount) ? amount : 0;
    }
}
