/*
 * Counts down from Init's total on a fill Image while running, with a tick sound. On reaching zero
 * it plays an end sound and calls the optional callback once.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

public class TimerUI : MonoBehaviour
{
	public Image timerFill;
	public AudioSource endTimesfx;
	public AudioSource ticksfx;


	float totalTime;
	Action callback;

	bool running;

	float currentTime;

	public void Init (float totalTime, Action callback = null)
	{
		this.totalTime = totalTime;
		this.currentTime = totalTime;
		this.callback = callback;

		float newTimerValue = currentTime / totalTime;
		timerFill.fillAmount = newTimerValue;
	}

	public void StartTimer ()
	{
		running = true;
		ticksfx.Play ();
	}

	void Update ()
	{
		if (!running) {
			return;
		}
		currentTime -= Time.deltaTime;
		// E.g. a total of 10 with 2.5 s gone gives 7.5 / 10 = 0.75.
		float newTimerValue = currentTime / totalTime;
		timerFill.fillAmount = newTimerValue;

		if (currentTime <= 0) {	
			RunOutOfTime ();
		}
	}

	void RunOutOfTime ()
	{
		// Clearing running first stops Update from calling this again.
		running = false;
		ticksfx.Stop ();
		endTimesfx.Play ();
		if (callback != null) {
			callback ();
		}
	}

	public void StopTimer ()
	{
		running = false;
		ticksfx.Stop ();
		endTimesfx.Stop ();
	}
}
