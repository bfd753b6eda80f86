/*
 * Drives an Image fill bar in two ways: fillProgressBar steps child 1 up in percent, while
 * UpdateBar, Init and InitBarAmount set the progressBar fill as a share of a maximum.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinousProgressBar : MonoBehaviour
{


	public GameObject progressBar;

	private float currentAmount;
	private float maxAmount;
	private float increment;



	void Start ()
	{
		currentAmount = 0;
		progressBar.GetComponent<Image> ().fillAmount = 0;



	}


	/// <summary>
	/// The last loop pass sets the fill to (largest whole i not above maxCurrent, plus
	/// currentAmount) / 100, which Unity clamps to 0–1; e.g. currentAmount 20 and maxCurrent 30
	/// give 0.5, and 50 is stored and returned.
	/// </summary>
	public float fillProgressBar(float maxCurrent)
	{
		for (float i = 0; i <= maxCurrent; i += 1) {
			transform.GetChild(1).GetComponent<Image> ().fillAmount = (i + currentAmount) / 100;

		}
		currentAmount = transform.GetChild(1).GetComponent<Image> ().fillAmount * 100;
		return currentAmount;
	}

	public void UpdateBar (float filledAmount)
	{
		// maxAmount comes from Init or InitBarAmount; e.g. 10 of 40 fills a quarter.
		progressBar.GetComponent<Image> ().fillAmount = filledAmount / maxAmount;
	}

	public void Init (float maxAmount, bool filled)
	{
		this.maxAmount = maxAmount;
		increment = (maxAmount / 100);
		if (filled) {
			progressBar.GetComponent<Image> ().fillAmount = 1;
			currentAmount = maxAmount;

		} else {
			progressBar.GetComponent<Image> ().fillAmount = 0;
			currentAmount = 0;
		}

	}



	public void InitBarAmount (float maxAmount, float initAmount)
	{
		this.maxAmount = maxAmount;
		progressBar.GetComponent<Image> ().fillAmount = initAmount / maxAmount;
		currentAmount = initAmount;

	}



}
