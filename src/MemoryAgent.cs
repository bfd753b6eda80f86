/*
 * Runs one memory card as a small state machine. funcState maps each state to a handler that
 * Update calls every frame; ChangeState switches the state and the visible aspect object at once,
 * while Update detects the switch on the next frame and flags it as an entry. A click on a hidden
 * card asks the controller through CardClicked, Fliping waits for the aspect's animation, Released
 * reports to the controller with CardFlipped and plays a pair sound, and Hiding animates back to
 * Hide. The public methods let outside code trigger Deleting, Hiding or Fliping.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MemoryAgent : MonoBehaviour
{
	public enum MemoryAgentState {
		Hide = 0,
		Fliping = 1,
		Released = 2,
		Hiding = 3,
		Deleting = 4
	}

	public GameObject LocketAspect;
	public GameObject FlipingAspect;
	public GameObject ReleaseAspect;
	public GameObject HidingAspect;
	public GameObject DeletingAspect;
	public GameObject CurrentAspect;

	public GameObject Aspect;

	MemoryAgentState currentState;
	MemoryAgentState oldState;
	bool onEnter;
	float stateTime;
	float waitTime;
	
	public int CardIndex;

	/// <summary>
	/// Must hold a handler for every MemoryAgentState value, since Update indexes it with the
	/// current state and a missing key would throw.
	/// </summary>
	public Dictionary<MemoryAgentState, Action> funcState;

	void Awake () {
		funcState = new Dictionary<MemoryAgentState, Action>{
			{MemoryAgentState.Hide, HideState},
			{MemoryAgentState.Fliping, FlipingState},
			{MemoryAgentState.Released, ReleasedState},
			{MemoryAgentState.Hiding, HidingState},
			{MemoryAgentState.Deleting, DeletingState}
		};
	}

	void Update()
	{				
		// Both fields start at Hide, so the first frame is not an entry and ChangeAspect has not
		// yet run, leaving CurrentAspect as set in the Inspector. A ChangeState made inside a
		// handler or from a click is seen here as an entry on the following frame.
		onEnter = (currentState != oldState);
		oldState = currentState;
		
		if (onEnter){
			stateTime = 0.0f;
		}
		
		// The frame's delta is added before the handler runs, so a waitTime of 0 is already met on
		// the entry frame.
		stateTime += Time.deltaTime;

		funcState [currentState] ();
	}

	// Change the current AI state.
	void ChangeState (MemoryAgentState newState)
	{
		currentState = newState;
		ChangeAspect (newState);
	}

	void ChangeAspect(MemoryAgentState state){

		GameObject aspect = null;
		switch(state){
		case MemoryAgentState.Hide:
			aspect = LocketAspect;
			break;
		case MemoryAgentState.Fliping:
			aspect = FlipingAspect;
			break;
		case MemoryAgentState.Released:
			aspect = ReleaseAspect;
			break;
		case MemoryAgentState.Hiding:
			aspect = HidingAspect;
			break;
		case MemoryAgentState.Deleting:
			aspect = DeletingAspect;
			break;
		}

		// A state with no aspect assigned keeps the previous aspect visible instead of hiding
		// everything.
		if(aspect) {
			if(CurrentAspect) {
				CurrentAspect.SetActive (false);
			}
			
			CurrentAspect = aspect;
			CurrentAspect.SetActive (true);
		}
	}

	void HideState(){
	}
	
	void FlipingState(){
		if (onEnter) {
			waitTime = 0.0f;
			Animator animator = CurrentAspect.GetComponentInChildren <Animator>();
			if (animator)
			{
				// Read on entry, after ChangeState has activated the new aspect; a 0.5 s animation
				// at 60 fps keeps the card in Fliping for about 30 frames before it moves to
				// Released.
				waitTime = animator.GetCurrentAnimatorStateInfo(0).length;
			}
		}

		if (stateTime >= waitTime)
		{
			ChangeState(MemoryAgentState.Released);
		}
	}

	void ReleasedState(){
		if (onEnter) {
			AudioSource source = GetComponent<AudioSource> ();
			MemoryGame game = GamesManager.Instance.GetCurrentGame<MemoryGame>();

			// The controller judges the flip; a None response plays nothing, GoodPair picks the
			// good-pair clip and any other response the wrong-pair clip.
			MemoryController.MemoryAgentFlipResponse response = game.gameController.CardFlipped();
			if (response == MemoryController.MemoryAgentFlipResponse.None){
				return;
			}

			AudioClip audioClip = response == MemoryController.MemoryAgentFlipResponse.GoodPair ? game.goodPairClip
						                                                                        : game.wrongPairClip;
			if (source){
				source.clip = audioClip;
				source.Play ();
			}
		}
	}

	void HidingState(){
		if (onEnter) {
			waitTime = 0.0f;
			Animator animator = CurrentAspect.GetComponentInChildren <Animator>();
			if (animator)
			{
				waitTime = animator.GetCurrentAnimatorStateInfo(0).length;
			}
		}
		
		if (stateTime >= waitTime)
		{
			ChangeState(MemoryAgentState.Hide);
		}

	}


	void DeletingState(){

	}

	void OnMouseDown()
	{
		// Clicks count only on a hidden card and only when the controller's CardClicked accepts
		// this card.
		if (currentState == MemoryAgentState.Hide) {
			if (GamesManager.Instance.GetCurrentGame<MemoryGame>().gameController.CardClicked(this)){
				ChangeState(MemoryAgentState.Fliping);
			}
		}
	}

	public void DeleteCardCorrect()
	{
		ChangeState(MemoryAgentState.Deleting);
	}

	public void HideCardAgain()
	{
		ChangeState(MemoryAgentState.Hiding);
	}

	public void ShowCard()
	{
		ChangeState(MemoryAgentState.Fliping);
	}

	public void ActivateReleaseAspectAutoPlay()
	{
		// With playOnAwake set, that AudioSource starts by itself the next time its object is
		// activated, such as when ChangeAspect shows the release aspect.
		AudioSource source = ReleaseAspect.transform.Find("card/Aspect").gameObject.GetComponentInChildren<AudioSource>();
		if (source)
		{
			source.playOnAwake = true;
		}
	}
}
