/*
 * Builds the ordered list of behaviour steps for a tutorial character with an Animator from the
 * interactions in Persistent.Instance.InteractionsTut, and asks Vuforia for normal camera focus.
 * Start gets the Animator and then rebuilds the steps, resetting the inherited locNumber to zero
 * and replacing the inherited behavior list. Texts and options go through
 * Persistent.TranslateText, while animation, sprite and 3D names are kept as given.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SolsaVo;
using DG.Tweening;

public class BenvingudaTut : FenlevelBehavTut {

	public string ritaString;

	void Start () {
		animator = GetComponent<Animator> ();
		initBenvingudaData ();
		// A false result is only logged, and the tutorial keeps the camera's current focus mode.
		bool Success = Vuforia.CameraDevice.Instance.SetFocusMode (Vuforia.CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
		if (!Success)
			Debug.Log("Failed to set focus mode (unsupported mode).");
	}

	//Load all the animations, sounds, texts and answers from the server database
	void initBenvingudaData()
	{
		locNumber = 0;
		behavior = new List<BehaviorData>();
		BehaviorData bdata;

		Persistent pers = Persistent.Instance;

		for (int j = 0; j < pers.InteractionsTut.Count; j++) {
			// The rita name comes from the first interaction only and is passed to every step
			// built afterwards, including the steps of later interactions.
			if (j == 0) { //Keep the rita name
				ritaString = ((ItemRitaType)pers.InteractionsTut [j].rita).ToString();
			}
			// This compares the enum's name, so only a value named Question takes this branch, and
			// such an interaction always yields exactly two steps.
			if (((InteractionType)pers.InteractionsTut [j].Type).ToString () == "Question") {
				//Question and answers
				bdata = new BehaviorData();
				// The question step reads index 0 of Animation and Text, Options 0 to 2, and
				// sprite and tresD 0 to 2, so a shorter list makes the indexer throw.
				bdata.createBehaviorDataT (new List<string> { pers.InteractionsTut[j].Animation[0].ToString() }, new List<float> { 2f }, 
					new List<string> { Persistent.TranslateText(pers.InteractionsTut[j].Text[0].ToString())},	true, new List<string> 
					{ Persistent.TranslateText(pers.InteractionsTut[j].Options[0].ToString()), Persistent.TranslateText(pers.InteractionsTut[j].Options[1].ToString()), Persistent.TranslateText(pers.InteractionsTut[j].Options[2].ToString()) }, 
					pers.InteractionsTut[j].Correct, new List<string> { pers.InteractionsTut[j].sprite[0].ToString(), pers.InteractionsTut[j].sprite[1].ToString(), pers.InteractionsTut[j].sprite[2].ToString() }, new List<string> { pers.InteractionsTut[j].tresD[0].ToString(), pers.InteractionsTut[j].tresD[1].ToString(), pers.InteractionsTut[j].tresD[2].ToString() }, ritaString);
				behavior.Add(bdata);

				//Response
				bdata = new BehaviorData();
				// The response step shows three lines, Animation and Text 1 to 3 with durations 5,
				// 5 and 4, so a question needs at least four entries in each of these lists.
				bdata.createBehaviorDataT(new List < string > { pers.InteractionsTut[j].Animation[1].ToString(), pers.InteractionsTut[j].Animation[2].ToString(), pers.InteractionsTut[j].Animation[3].ToString()}, new List<float> { 5, 5, 4 },
					new List<string> { Persistent.TranslateText(pers.InteractionsTut[j].Text[1].ToString()), Persistent.TranslateText(pers.InteractionsTut[j].Text[2].ToString()),Persistent.TranslateText(pers.InteractionsTut[j].Text[3].ToString()) }, false,
					new List<string>{"Seguent"}, pers.InteractionsTut[j].Correct, new List<string> { pers.InteractionsTut[j].sprite[1].ToString(), pers.InteractionsTut[j].sprite[2].ToString(), pers.InteractionsTut[j].sprite[3].ToString() }, new List<string> { pers.InteractionsTut[j].tresD[1].ToString(), pers.InteractionsTut[j].tresD[2].ToString(), pers.InteractionsTut[j].tresD[3].ToString() }, ritaString);
				behavior.Add(bdata);
			}
			else
			{
				// Each Text entry becomes one step that takes the same index from Animation,
				// sprite and tresD; for example, a welcome with two texts followed by one question
				// gives four steps.
				for (int ch = 0; ch < pers.InteractionsTut[j].Text.Count; ch++)
				{
					//Welcome or conclusion
					bdata = new BehaviorData();
					bdata.createBehaviorDataT(new List < string > { pers.InteractionsTut[j].Animation[ch].ToString()}, new List<float> { 2 },
						new List<string> { Persistent.TranslateText(pers.InteractionsTut[j].Text[ch].ToString())}, true,
						new List<string>{"Seguent"}, 0, new List<string> { pers.InteractionsTut[j].sprite[ch].ToString() }, new List<string> { pers.InteractionsTut[j].tresD[ch].ToString() }, ritaString);
					behavior.Add(bdata);
				}
			}
		} 
	}
}
