/*
 * Uses a whole-number Slider as a segmented bar that starts full or empty, with an image that
 * LimitReach shows and can animate. Reset() hides that image and rebuilds the bar from the amount
 * and fill mode kept by the two-argument Init.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DiscreteProgressBar : MonoBehaviour {

    public Slider segments;
    public Image iconImg;

    public GameObject limitReachImg;
    private bool isLimitReachAnim;
	public Image emptyBar;
	public Image fullBar;

    private int amount;
    private bool barIsFull;

    /// <summary>
    /// Copies the given sprites onto the slider: child 0 gets the empty sprite, and the first Image
    /// under child 1 gets the full one. Amount and barIsFull are not kept here, so Reset() still
    /// uses what the two-argument Init stored.
    /// </summary>
    public void Init(int amount, Image emptyBar, Image fullBar, Image iconImg, bool barIsFull) {
        segments.maxValue = amount;
        segments.wholeNumbers = true;
        if (barIsFull){
			segments.value = amount;
		}
		else {
			segments.value = 0;
		}
		segments.transform.GetChild(0).GetComponent<Image>().sprite = emptyBar.sprite;
		segments.transform.GetChild(1).GetComponentInChildren<Image>().sprite = fullBar.sprite;
        this.iconImg.sprite = iconImg.sprite;
    }

	public void Init(int amount, bool barIsFull) {
		this.amount = amount;
		this.barIsFull = barIsFull; 

		segments.maxValue = amount;
		segments.wholeNumbers = true;
		if (barIsFull){
			segments.value = amount;
		}
		else {
			segments.value = 0;
		}
	}

    public void LimitReach(bool anim){
        isLimitReachAnim = anim;
        limitReachImg.SetActive (true);
        if (anim) {
            limitReachImg.GetComponent<Animator>().enabled = true;
            limitReachImg.GetComponent<Animator>().Play("barAnimation");
        }
    }

    public void SetAmount(int amount){
        segments.value = amount;
    }

    public void Reset(){
        limitReachImg.SetActive (false);
        // The Animator is turned off only if the last LimitReach call asked for the animation.
        if (isLimitReachAnim) {
            limitReachImg.GetComponent<Animator> ().enabled = false;
        }

        segments.maxValue = this.amount;
        segments.wholeNumbers = true;

        if (barIsFull) {
            segments.value = this.amount;
        } else {
            segments.value = 0;
        }
            
    }

    /// <summary>
    /// Uses the new amount without storing it, but keeps the stored full or empty mode.
    /// </summary>
    public void Reset(int amount){
        limitReachImg.SetActive (false);
        if (isLimitReachAnim){
            limitReachImg.GetComponent<Animator>().enabled = false;
        }
        segments.maxValue = amount;
        segments.wholeNumbers = true;
        if (barIsFull) {
            segments.value = amount;
        } else {
            segments.value = 0;
        }
    }


}
