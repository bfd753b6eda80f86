/*
 * Drives an agent dispenser through a timed state machine: it spawns an agent, holds it until the
 * player taps a side of the screen, then launches it toward the catch point or the discard point
 * and starts again. Update tracks entry into a state and the time spent in it. Each state handler
 * first waits for the length of the animation shown by the current aspect. The agent is reported
 * to the current game's controller for scoring before each launch, and it is kept in nextAgent
 * from spawn to launch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CatcherAgentGenerator : MonoBehaviour
{

	public GameObject GeneratingAspect;
	public GameObject ReadyAspect;
	public GameObject ExpulsingAspect;
	public GameObject CurrentAspect;

	public GameObject Aspect;

	public GameObject DiscartTargetPos;
	public GameObject CatcherTargetPos;
	public GameObject GeneratorTargetPos;


	public GameObject nextAgent;

	/// <summary>
	/// Both fields default to Generating, so on the first frame onEnter is false and waitTime is
	/// still 0. An agent is therefore generated at once.
	/// </summary>
	private CatcherAgentGeneratorState currentState;
	private CatcherAgentGeneratorState oldState;


	private bool onEnter;
	private float stateTime;

	private float waitTime;

	public int CardIndex;


	/// <summary>
	/// Update looks the current state up here every frame, so every enum value needs an entry.
	/// </summary>
	public Dictionary<CatcherAgentGeneratorState, Action> funcState;

	public enum CatcherAgentGeneratorState
	{
		Generating, Ready, Catching, Discarting, Stopped
	}

	// Use this for initialization
	void Awake()
	{

		funcState = new Dictionary<CatcherAgentGeneratorState, Action>()
		{
			{ CatcherAgentGeneratorState.Generating, GeneratingState },
			{ CatcherAgentGeneratorState.Ready, ReadyState },
			{ CatcherAgentGeneratorState.Catching, CatchingState },
			{ CatcherAgentGeneratorState.Discarting, DiscartingState },
			{ CatcherAgentGeneratorState.Stopped, StoppedState },
		};
	}

	// Update is called once per frame
	void Update()
	{
		// A state change made by ChangeState is seen here on the next frame, and stateTime is
		// reset so the new handler times from zero.
		onEnter = (currentState != oldState);
		oldState = currentState;

		if (onEnter)
		{
			stateTime = 0;
		}

		stateTime += Time.deltaTime;

		funcState[currentState].Invoke();
	}

	void ChangeState(CatcherAgentGeneratorState newState)
	{
		currentState = newState;
		ChangeAspect(newState);
	}

	/// <summary>
	/// Stopped has no aspect, so entering it leaves the previous aspect showing. Catching and
	/// Discarting share ExpulsingAspect.
	/// </summary>
	void ChangeAspect(CatcherAgentGeneratorState state)
	{
		GameObject newAspect = null;
		switch (state)
		{
			case CatcherAgentGeneratorState.Generating:
				newAspect = GeneratingAspect;
				break;
			case CatcherAgentGeneratorState.Catching:
			case CatcherAgentGeneratorState.Discarting:
				newAspect = ExpulsingAspect;
				break;
			case CatcherAgentGeneratorState.Ready:
				newAspect = ReadyAspect;
				break;
			default:
				break;
		}

		if (newAspect)
		{
			if (CurrentAspect)
				CurrentAspect.SetActive(false);

			CurrentAspect = newAspect;

			CurrentAspect.SetActive(true);
		}
	}

	// Use this for initialization
	void Start()
	{

	}

	/// <summary>
	/// The wait is the current aspect's animation length, read once on entry, or 0 when no Animator
	/// is found. After it, the handler spawns the next agent and moves to Ready.
	/// </summary>
	void GeneratingState()
	{
		if (onEnter)
		{
			waitTime = 0;
			var animator = CurrentAspect.GetComponentInChildren<Animator>();
			if (animator)
			{
				waitTime = animator.GetCurrentAnimatorStateInfo(0).length;
			}
		}

		if (stateTime >= waitTime)
		{
			GenerateNewCatcherAgent();
			ChangeState(CatcherAgentGeneratorState.Ready);
		}
	}

	/// <summary>
	/// After its wait, Ready does nothing; only LeftScreenTouched or RightScreenTouched move it on.
	/// </summary>
	void ReadyState()
	{
		if (onEnter)
		{
			waitTime = 0;
			var animator = CurrentAspect.GetComponentInChildren<Animator>();
			if (animator)
			{
				waitTime = animator.GetCurrentAnimatorStateInfo(0).length;
			}
		}

		if (stateTime >= waitTime)
		{

			return;
		}
	}

	void CatchingState()
	{
		if (onEnter)
		{
			waitTime = 0;
			var animator = CurrentAspect.GetComponentInChildren<Animator>();
			if (animator)
			{
				waitTime = animator.GetCurrentAnimatorStateInfo(0).length;
			}
		}

		if (stateTime >= waitTime)
		{
			CaptureCatchedAgent();
			ChangeState(CatcherAgentGeneratorState.Generating);
		}
	}

	void DiscartingState()
	{
		if (onEnter)
		{
			waitTime = 0;
			var animator = CurrentAspect.GetComponentInChildren<Animator>();
			if (animator)
			{
				waitTime = animator.GetCurrentAnimatorStateInfo(0).length;
			}
		}

		if (stateTime >= waitTime)
		{
			DiscardCatchedAgent();
			ChangeState(CatcherAgentGeneratorState.Generating);
		}
	}

	void StoppedState()
	{
		if (onEnter)
		{
			waitTime = 0;
			var animator = CurrentAspect.GetComponentInChildren<Animator>();
			if (animator)
			{
				waitTime = animator.GetCurrentAnimatorStateInfo(0).length;
			}
		}

		if (stateTime >= waitTime)
		{

			return;
		}
	}

	/// <summary>
	/// Chooses good or bad by the current level's probability, then takes a random prefab from that
	/// list and spawns it under GeneratorTargetPos at the prefab's local pose.
	/// </summary>
	void GenerateNewCatcherAgent()
	{

		var catcherdata = GamesManager.Instance.GetGameData<CatcherGameData>();
		var catchergame = GamesManager.Instance.GetCurrentGame<CatcherGame>();

		GameObject newAgent;

		//Will generate good or bad?
		var generateGood = SolsaVo.Generic.CheckProb(catcherdata.GoodProbabilityLvl[catcherdata.currentLevel]);
		if (generateGood)
		{
			newAgent = Instantiate(catchergame.goodAgents[SolsaVo.Generic.GetRandomCasted(0, catchergame.goodAgents.Count)], GeneratorTargetPos.transform, false);
		}
		else
		{
			newAgent = Instantiate(catchergame.badAgents[SolsaVo.Generic.GetRandomCasted(0, catchergame.badAgents.Count)], GeneratorTargetPos.transform, false);
		}

		// The body is made kinematic so the agent stays at the dispenser until
		// PrepareAgentoToExpuls hands it to physics.
		newAgent.GetComponent<Rigidbody>().isKinematic = true;

		nextAgent = newAgent;
	}

	/// <summary>
	/// The controller scores the agent before it is launched. The impulse is the raw vector to the
	/// target, so its size grows with distance: a target 4 units away gives an impulse of magnitude
	/// 4.
	/// </summary>
	void DiscardCatchedAgent()
	{
		GamesManager.Instance.GetCurrentGame<CatcherGame>().gameController.DiscartAgent(nextAgent);

		PrepareAgentoToExpuls();

		var discardForce = DiscartTargetPos.transform.position - nextAgent.transform.position;
		nextAgent.GetComponent<Rigidbody>().AddForce(discardForce, ForceMode.Impulse);
	}

	void CaptureCatchedAgent()
	{
		GamesManager.Instance.GetCurrentGame<CatcherGame>().gameController.CatchAgent(nextAgent);

		PrepareAgentoToExpuls();

		var discardForce = CatcherTargetPos.transform.position - nextAgent.transform.position;
		nextAgent.GetComponent<Rigidbody>().AddForce(discardForce, ForceMode.Impulse);
	}

	/// <summary>
	/// The Animator is disabled so it stops driving the agent's transform. The body must be
	/// non-kinematic before AddForce, because forces do not move a kinematic body.
	/// </summary>
	void PrepareAgentoToExpuls()
	{
		var catchedAnimator = nextAgent.GetComponent<Animator>();
		if (catchedAnimator)
			catchedAnimator.enabled = false;

		var agentRigidBody = nextAgent.GetComponent<Rigidbody>();
		agentRigidBody.isKinematic = false;

		var audioSource = GetComponent<AudioSource>();
		if (audioSource)
			audioSource.Play();
	}

	/// <summary>
	/// Touches are ignored outside Ready, so each generated agent is launched at most once.
	/// </summary>
	void LeftScreenTouched()
	{
		if (currentState != CatcherAgentGeneratorState.Ready)
			return;

		ChangeState(CatcherAgentGeneratorState.Catching);
	}

	void RightScreenTouched()
	{
		if (currentState != CatcherAgentGeneratorState.Ready)
			return;

		ChangeState(CatcherAgentGeneratorState.Discarting);
	}


}
