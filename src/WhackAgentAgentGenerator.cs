/*
 * Spawns targets into one slot with a four-state machine that works like the agent's. It asks the
 * controller whether another target may appear, instantiates a good or bad agent prefab as its own
 * child, and registers that agent in showedTargets. It then waits until the agent removes itself,
 * destroys it, and waits a random delay before trying again. Random values come from re-seeding
 * UnityEngine.Random with a shared seed table plus the whole seconds of game time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class WhackAgentAgentGenerator : MonoBehaviour
{

    public enum WhackAgentGeneratorState
    {
        Stop,
        WaitingForGenerate,
        TryingGenerate,
        WaitingForDestroy
    }

    WhackGame game;
    /// <summary>
    /// Starting in TryingGenerate makes the first frame try to spawn right away.
    /// </summary>
    WhackAgentGeneratorState currentState = WhackAgentGeneratorState.TryingGenerate;
    WhackAgentGeneratorState oldState = WhackAgentGeneratorState.TryingGenerate;

    bool onEnter;
    float stateTime;
    float extraRandomAmount;

    public Dictionary<WhackAgentGeneratorState, Action>
        funcState;

    GameObject CurrentAgent;

    void Awake()
    {
        funcState = new Dictionary<WhackAgentGeneratorState, Action>
        {
            {WhackAgentGeneratorState.Stop, StopState},
            {WhackAgentGeneratorState.TryingGenerate, TryingGenerateState},
            {WhackAgentGeneratorState.WaitingForGenerate, WaitingForGenerateState},
            {WhackAgentGeneratorState.WaitingForDestroy, WaitingForDestroyState}
        };
        game = GamesManager.Instance.GetCurrentGame<WhackGame>();
    }

    /// <summary>
    /// Unlike the agents, this runs whether or not the controller is playing.
    /// </summary>
    void Update()
    {
        onEnter = currentState != oldState;
        oldState = currentState;

        if(onEnter)
        {
            stateTime = 0;
        }

        stateTime += Time.deltaTime;

        funcState[currentState]();
    }

    void StopState()
    {

    }

    void WaitingForGenerateState()
    {
        // The finished agent is destroyed once here; setting it to null keeps later frames from
        // repeating this.
        if(CurrentAgent)
        {
            Destroy(CurrentAgent);
            CurrentAgent = null;
        }

        if (onEnter)
        {
            // The delay is drawn once per entry. For example, with InitAgentWaitTime 2 the extra
            // is between 0 and 6, so the wait is 2 to 8 s; the base is re-read each frame and may
            // shrink meanwhile.
            extraRandomAmount = getRandomCasted(0, game.gameController.InitAgentWaitTime * 3.0f);
        }

        if (stateTime>=(game.gameController.InitAgentWaitTime+ extraRandomAmount))
        {
            currentState = WhackAgentGeneratorState.TryingGenerate;
        }
    }

    void TryingGenerateState()
    {
        // showedTargets is shared by every generator, so this caps the number of targets shown
        // across all slots.
        if(game.gameController.CanGenerateAgent())
        {
            CurrentAgent = TryGenerateObstacle();
            game.gameController.showedTargets.Add(CurrentAgent);
            currentState = WhackAgentGeneratorState.WaitingForDestroy;
        }
        else
        {
            currentState = WhackAgentGeneratorState.WaitingForGenerate;
        }
    }

    void WaitingForDestroyState()
    {
        // The agent's EndState removes itself from the list, which ends this wait.
        if(!game.gameController.showedTargets.Contains(CurrentAgent))
        {
            currentState = WhackAgentGeneratorState.WaitingForGenerate;
        }
    }

    GameObject TryGenerateObstacle()
    {
        WhackGameData data = GamesManager.Instance.GetGameData<WhackGameData>();
        WhackGame game = GamesManager.Instance.GetCurrentGame<WhackGame>();

        GameObject agent = null;
        // The level's good probability acts as a percentage: Range(0, 100) with ints returns 0 to
        // 99, so a value of 30 picks a good agent for draws 0 to 29.
        if (checkProb(data.GoodProbabilityLvl[data.currentLevel]))
        {
            agent = (GameObject)Instantiate(game.GoodAgent, transform,false);
        }
        else
        {
            agent = (GameObject)Instantiate(game.BadAgent, transform, false);
        }
        return agent;
    }

    bool checkProb(float prob)
    {
        // The seed is a table entry plus (int)Time.time. The index is static, so all generators
        // step through the same ten seeds, and it wraps to 0 after the increment.
        UnityEngine.Random.InitState(randomSeeds[randomIndex++] + (int)UnityEngine.Time.time);
        float prob2 = UnityEngine.Random.Range(0, 100);
        randomIndex %= randomSeeds.Length;
        return prob2 < prob;
    }

    float getRandomCasted(float min, float max)
    {
        UnityEngine.Random.InitState(randomSeeds[randomIndex++] + (int)UnityEngine.Time.time);
        float prob2 = (float)UnityEngine.Random.Range(min, max);
        randomIndex %= randomSeeds.Length;
        return prob2;
    }

    static int[] randomSeeds = { 54, 1, 85, 90, 33, 23, 123, 78, 43, 34 };
    static int randomIndex = 0;

}
