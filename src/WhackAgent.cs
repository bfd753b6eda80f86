/*
 * Runs one whack target as a per-frame state machine. Update finds the handler for the current
 * state in funcState and calls it, but only while the current WhackGame's controller reports that
 * it is playing. A target normally goes Hide → GoingUp → Show → GoingDown → Scape → End, and a tap
 * jumps it to Crashed and then End. Each ChangeState also swaps which aspect GameObject is active.
 * Scores go through the controller's GoodWhack and BadWhack, and reaching End removes the object
 * from the controller's showedTargets list, which is what the generator watches for.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WhackAgent : MonoBehaviour
{

    public enum WhackAgentState
    {
        End,
        Hide,
        Show,
        Crashed,
        GoingDown,
        GoingUp,
        Scape
    }

    public enum WhackAgentType
    {
        Good,
        Bad
    }

	public GameObject HideAspect;
    public GameObject ShowedAspect;
	public GameObject CrashedAspect;
	public GameObject GoingUpAspect;
	public GameObject GointDownAspect;

    GameObject CurrentAspect;

    public WhackAgentType agentType;

    /// <summary>
    /// Both fields start equal, so the first Update does not count as entering Hide.
    /// </summary>
    WhackAgentState currentState = WhackAgentState.Hide;
    WhackAgentState oldState = WhackAgentState.Hide;

    /// <summary>
    /// onEnter is true only on the first Update after a state change; stateTime counts seconds
    /// since that change.
    /// </summary>
    bool onEnter;
    float stateTime;
    float waitTime;

    Runner3DWheelController currentWheelController;

    public Dictionary<WhackAgentState, Action> funcState;

    void Awake()
    {
        funcState = new Dictionary<WhackAgentState, Action>
        {
            {WhackAgentState.End, EndState},
            {WhackAgentState.Hide, HideState},
			{WhackAgentState.Show, ShowState},
            {WhackAgentState.Crashed, CrashedState},
            {WhackAgentState.Scape, ScapeState},
            {WhackAgentState.GoingDown, GoingDownState},
			{WhackAgentState.GoingUp, GoingUpState}
        };
    }

    // Update is called once per frame
    void Update()
    {
        if (!GamesManager.Instance.GetCurrentGame<WhackGame>().gameController.IsPlaying())
            return;
        
        // The change is detected here rather than in ChangeState, so onEnter and the stateTime
        // reset after a handler's ChangeState take effect on the next frame.
        onEnter = currentState != oldState;
        oldState = currentState;

        if(onEnter)
        {
            stateTime = 0;
        }

        stateTime += Time.deltaTime;

        // Every enum value has a handler in funcState; a new state without an entry would throw
        // KeyNotFoundException here.
        funcState[currentState]();
    }

    void ChangeState(WhackAgentState newState)
    {
        currentState = newState;
        ChangeAspect(newState);
    }

	/// <summary>
	/// Scape has no case, so aspect stays null and the previous aspect stays shown; End reuses the
	/// hidden aspect.
	/// </summary>
	void ChangeAspect(WhackAgentState state)
	{
        GameObject aspect = null;

		switch (state)
		{
			case WhackAgentState.End:
			case WhackAgentState.Hide:
				aspect = HideAspect;
				break;
			case WhackAgentState.Crashed:
				aspect = CrashedAspect;
				break;
			case WhackAgentState.Show:
                aspect = ShowedAspect;
				break;
			case WhackAgentState.GoingUp:
				aspect = GoingUpAspect;
				break;
			case WhackAgentState.GoingDown:
				aspect = GointDownAspect;
				break;
		}

		// A null or destroyed aspect field converts to false, so the change is skipped and the
		// current aspect stays active.
		if (aspect)
		{
            if(CurrentAspect)
                CurrentAspect.SetActive(false);
            CurrentAspect = aspect;
            CurrentAspect.SetActive(true);
		}
	}

    void HideState()
    {
        ChangeState(WhackAgentState.GoingUp);
    }

    void ShowState()
    {
        // InitAgentWaitTime is read live from the controller, which lowers it over time, so later
        // targets stay up for less time.
        if(stateTime >= GamesManager.Instance.GetCurrentGame<WhackGame>().gameController.InitAgentWaitTime)
        {
            ChangeState(WhackAgentState.GoingDown);
        }
    }

    void CrashedState()
    {
        if (onEnter)
        {
            waitTime = 0;

            // On entry, waitTime takes the length of the current animator state on layer 0; with
            // no Animator it stays 0.
            Animator animator = CurrentAspect.GetComponentInChildren<Animator>();
            if (animator)
            {
                waitTime = animator.GetCurrentAnimatorStateInfo(0).length;
            }

            // Scoring runs once, on the entry frame: hitting a good target calls GoodWhack, and
            // hitting a bad one calls BadWhack.
            if (agentType == WhackAgentType.Good)
            {
                GamesManager.Instance.GetCurrentGame<WhackGame>().gameController.GoodWhack();
            }
            else
            {
                GamesManager.Instance.GetCurrentGame<WhackGame>().gameController.BadWhack();
            }
        }

        // The extra second keeps the crashed look on screen; for example, a 0.5 s clip ends the
        // state after 1.5 s.
        if (stateTime >= waitTime + 1f)
        {
            ChangeState(WhackAgentState.End);
        }    
    }

    void GoingDownState()
    {
        if (onEnter)
        {
            waitTime = 0;

            Animator animator = CurrentAspect.GetComponentInChildren<Animator>();
            if (animator)
            {
                waitTime = animator.GetCurrentAnimatorStateInfo(0).length;
            }
        }              
        // When this wait ends, the target has gone down without being tapped, so it moves to
        // Scape.
        if (stateTime >= waitTime)
        {
            ChangeState(WhackAgentState.Scape);
        } 
    }

	void GoingUpState()
	{
		if(onEnter)
		{
			waitTime = 0;

			Animator animator = CurrentAspect.GetComponentInChildren<Animator>();
			if (animator)
			{
				waitTime = animator.GetCurrentAnimatorStateInfo(0).length;
			}
		}

		if (stateTime >= waitTime)
		{
			ChangeState(WhackAgentState.Show);
		}
	}

    /// <summary>
    /// A good target that escapes counts as a BadWhack; a bad one that escapes costs nothing.
    /// </summary>
    void ScapeState()
    {
        if (onEnter)
        {
            if (agentType == WhackAgentType.Good)
            {
                GamesManager.Instance.GetCurrentGame<WhackGame>().gameController.BadWhack();
            }
        }
        ChangeState(WhackAgentState.End);
    }

    void EndState()
    {
        // This runs on every frame while in End; later Remove calls find nothing and return false.
        GamesManager.Instance.GetCurrentGame<WhackGame>().gameController.showedTargets.Remove(gameObject);
    }

    void OnMouseDown()
    {
        // Taps count in every state except Hide, Crashed and End, so agents still going up or down
        // can be hit, and one that is done scores no more.
        if(currentState!=WhackAgentState.Crashed && currentState!=WhackAgentState.Hide && currentState!=WhackAgentState.End)
            ChangeState(WhackAgentState.Crashed);
    }

}
