/*
 * Drives the runner wheel's spin with a small state machine. Awake maps each WheelState to a
 * handler, and Update runs the current handler every frame and then clamps the speed between the
 * starting target and the level's limit. Init must run after Awake and before StartRunning,
 * because it loads the current level's tuning. Init ramps the speed up toward the target, Running
 * accelerates steadily, and a crash lowers the target. The speed fields are static, so every
 * instance shares them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Runner3DWheelController : MonoBehaviour
{
    public enum WheelState { Init, Stopped, Running, Crashed};

    public static float currentTorqueSpeed = 0;
    public static float torqueSpeedTarget;
    public static float torqueSpeedInitial;

    WheelState currentState = WheelState.Stopped;
    WheelState oldState = WheelState.Stopped;

    private float torqueAcceleration;
    private float torqueSpeedLimit;
    private float crashSpeedReductionFactor;
    private float initLerpVelocityTime; 

    public GameObject Wheel;

    bool onEnter;
    private float stateTime;
    private float lerpTime;

    public Dictionary<WheelState, Action> funcState;


    void Awake()
    {
        funcState = new Dictionary<WheelState, Action> {
                { WheelState.Init, InitState},
                { WheelState.Stopped, StoppedState},
                { WheelState.Crashed, CrashedState},
                { WheelState.Running, RunningState}
            };
    }

    public void Init()
    {
        Runner3DGameData gameData = GamesManager.Instance.GetGameData<Runner3DGameData>();

        currentTorqueSpeed = 0;
        currentState = WheelState.Stopped;

        torqueSpeedTarget      = gameData.torqueSpeedTarget[gameData.currentLevel];
        torqueAcceleration     = gameData.torqueAcceleration[gameData.currentLevel];
        torqueSpeedLimit       = gameData.torqueSpeedLimit[gameData.currentLevel];
        crashSpeedReductionFactor = gameData.crashSpeedReductionFactor[gameData.currentLevel];
        initLerpVelocityTime = gameData.initLerpVelocityTime[gameData.currentLevel];

        // Records the level's first target as the clamp floor; crashes change torqueSpeedTarget
        // but never this value.
        torqueSpeedInitial     = torqueSpeedTarget;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // onEnter is true only on the first frame after a state change, whether a public method
        // made the change or a handler did on the previous frame.
        onEnter = !(currentState == oldState);
        oldState = currentState;

        if (onEnter)
            stateTime = 0.0f;

        stateTime += Time.deltaTime;

        funcState[currentState]();

        // The lower bound is torqueSpeedInitial, so from the first Update on the speed never drops
        // below the level's starting target, even after a crash lowers torqueSpeedTarget.
        currentTorqueSpeed = Mathf.Clamp(currentTorqueSpeed, torqueSpeedInitial, torqueSpeedLimit);
       
    }

    void InitState()
    {
        // Each entry into Init starts the ramp again from zero time.
        if (onEnter)
            lerpTime = 0.0f;
        lerpTime += Time.deltaTime;
        // Mathf.Lerp clamps its factor to 1, so after initLerpVelocityTime seconds the speed
        // equals the target. With a setting of 2 seconds, the factor is 0.5 one second in.
        currentTorqueSpeed = Mathf.Lerp(currentTorqueSpeed, torqueSpeedTarget, lerpTime / initLerpVelocityTime);

        // Transform.Rotate takes degrees, so the speed is in degrees per second about the local z
        // axis.
        Wheel.transform.Rotate(0, 0, currentTorqueSpeed * Time.deltaTime);

        if (currentTorqueSpeed >= torqueSpeedTarget)
            currentState = WheelState.Running;
    }

    void RunningState()
    {
        // Growth is linear: with an acceleration of 10, the speed goes from 100 to 120 in two
        // seconds, until the clamp holds it at torqueSpeedLimit.
        currentTorqueSpeed += torqueAcceleration * Time.deltaTime;
        Wheel.transform.Rotate(0, 0, currentTorqueSpeed * Time.deltaTime);
    }

    void CrashedState()
    {
        // Applied once per crash, on entry, so a factor of 0.9 takes 10% off the target whatever
        // the frame rate or the crash's length.
        if (onEnter)
            torqueSpeedTarget *= crashSpeedReductionFactor;
    }

    /// <summary>
    /// Nothing runs here, so the wheel holds still; Crashed likewise never rotates it.
    /// </summary>
    void StoppedState()
    {

    }



    public void PlayerWin()
    {
        currentState = WheelState.Stopped;
    }

    public void StartRunning()
    {
        currentState = WheelState.Init;
    }

    public void PlayerCrashed()
    {
        currentState = WheelState.Crashed;
    }

    public void PlayerStartRunning()
    {
        currentState = WheelState.Init;
    }
}
