/*
 * Turns the terrain about its y axis in response to horizontal input, through a state machine run
 * each frame like the player's. Idle watches for left or right input, the moving states rotate
 * while that input holds, and StopTerrain freezes it. Init must run first, since the handlers use
 * gameController.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Platform3DTerrainController : MonoBehaviour {

    private enum TerrainStates
    {
        MovingLeft, MovingRight, Idle, Stoped
    }


    private TerrainStates currentState = TerrainStates.Stoped;

    private TerrainStates oldState = TerrainStates.Stoped;

    private bool onEnter;

    public float rotateSpeed = 20;

    /// <summary>
    /// Stoped is static because a field initializer cannot refer to instance methods; the other
    /// states are added in Init.
    /// </summary>
    private Dictionary<TerrainStates, Action> fsm = new Dictionary<TerrainStates, Action> {
        { TerrainStates.Stoped, Stoped }
    };

    private Platform3DController gameController;

    public void Init(Platform3DController gameController) {
        if (!fsm.ContainsKey(TerrainStates.MovingLeft)) {
            fsm.Add(TerrainStates.MovingLeft, MovingLeft);
            fsm.Add(TerrainStates.MovingRight, MovingRight);
            fsm.Add(TerrainStates.Idle, Idle);
        }
        ChangeState(TerrainStates.Idle);
        this.gameController = gameController;
    }

	// Update is called once per frame
	void Update () {
        onEnter = currentState != oldState;
        oldState = currentState;
        if (currentState == TerrainStates.Stoped) {
            return;
        }
        // state machine execution
        fsm[currentState].Invoke();
	}

    private void ChangeState(TerrainStates newState) {
        currentState = newState;
    }

    private static void Stoped() { }

    private void MovingRight() {

        if (!gameController.CheckMovingRight(0.6f)) {
            ChangeState(TerrainStates.Idle);
        }

        // Degrees per frame are deltaTime × rotateSpeed × slow factor × horizontalMovement, so the
        // input's sign sets the direction; e.g. 0.02 × 20 × 1 × 0.8 = 0.32. The rotation still
        // applies in the frame that switches to Idle.
        transform.Rotate(new Vector3(0, 1, 0), Time.deltaTime * rotateSpeed * gameController.GetSlowFactor() * gameController.horizontalMovement);
    }

    private void MovingLeft() {

        if (!gameController.CheckMovingLeft(-0.6f)) {
            ChangeState(TerrainStates.Idle);
        }

        transform.Rotate(new Vector3(0, 1, 0), Time.deltaTime * rotateSpeed * gameController.GetSlowFactor() * gameController.horizontalMovement );
    }

    /// <summary>
    /// When both checks pass, MovingRight is kept because it is set last.
    /// </summary>
    private void Idle() {
        if (gameController.CheckMovingLeft(-0.6f)) {
            ChangeState(TerrainStates.MovingLeft);
        }
        if (gameController.CheckMovingRight(0.6f)) {
            ChangeState(TerrainStates.MovingRight);
        }
    }

    /// <summary>
    /// Only the state changes; rotation stops because Update returns early on Stoped.
    /// </summary>
    public void StopTerrain() {
        ChangeState(TerrainStates.Stoped);
    }
}
