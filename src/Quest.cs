/*
 * Builds the tutorial talk from Persistent.Instance.InteractionsTut and gives the same step list
 * to all three modes. Step assembles one BehaviorData from a run of consecutive indices, and Lines
 * copies that run as strings, translating only texts and options.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SolsaVo;
using DG.Tweening;

public class Quest : FenlevelBehavior {

	void Start () {
		animator = GetComponent<Animator> ();
		initQuestData ();
	}

	/// <summary>
	/// The talk of the three modes (dialogue, speech, school) from the mission's interactions: a
	/// question gives its question step and its answer step, any other interaction a step a line.
	/// </summary>
	void initQuestData()
	{
		List<BehaviorData> talk = new List<BehaviorData> ();
		foreach (parseJSONActivities item in Persistent.Instance.InteractionsTut) {
			if ((InteractionType)item.Type == InteractionType.Question) {
				talk.Add (Step (item, 0, 1, true, item.Options));
				talk.Add (Step (item, 1, 3, false, new ArrayList { "Seguent" }));
			} else {
				for (int line = 0; line < item.Text.Count; line++)
					talk.Add (Step (item, line, 1, true, new ArrayList { "Seguent" }));
			}
		}
		// All three entries refer to one list object, so changing one mode's steps changes the
		// others too.
		behavior = new List<BehaviorData>[] { talk, talk, talk };
	}

	static BehaviorData Step (parseJSONActivities item, int first, int count, bool hasAnswer, ArrayList options)
	{
		BehaviorData step = new BehaviorData ();
		// new float[count] holds count zeros, which ConvertAll turns into 2f each; for count 3
		// this gives {2, 2, 2}.
		step.createBehaviorDataT (Lines (item.Animation, first, count, false), new List<float> (new float[count]).ConvertAll (d => 2f),
			Lines (item.Text, first, count, true), hasAnswer, Lines (options, 0, options.Count, true), item.Correct,
			Lines (item.sprite, first, count, false), Lines (item.tresD, first, count, false), item.rita);
		return step;
	}

	static List<string> Lines (ArrayList list, int first, int count, bool translate)
	{
		List<string> lines = new List<string> ();
		// This reads indices first to first + count - 1; Step(item, 1, 3, ...) reads 1, 2 and 3,
		// so the list needs at least four items.
		for (int i = first; i < first + count; i++)
			lines.Add (translate ? Persistent.TranslateText (list [i].ToString ()) : list [i].ToString ());
		return lines;
	}
}
