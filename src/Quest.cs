using UnityEngine;
using SolsaVo;
using DG.Tweening;

public class Quest : FenlevelBehavior {

	/// <summary>
	/// Animator is cached before initQuestData runs, as in the tutorial.
	/// </summary>
	void Start () {
		animator = GetComponent<Animator> ();
		initQuestData ();
	}

	void initQuestData()
	{
	}
}
