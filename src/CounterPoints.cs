/*
 * Shows points earned against a total, and each of Init, Reset() and Reset(int) starts the points
 * at "0". Init and Reset(int) replace the remembered total, while Reset() restores it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CounterPoints : MonoBehaviour {
	public Image imgCounter;
    public Text totalAmount;
	public Text currentPoints;

    private int startTotalAmount;

    public void Init(int quantity)
    {
        startTotalAmount = quantity;
        totalAmount.text = quantity.ToString();
        currentPoints.text = "0";
    }

    public void UpdateCounterPoints(int points)
    {
        // Only the points text changes, and the total stays as last set.
        currentPoints.text = points.ToString();
    }

	public void Reset()
	{
		totalAmount.text = startTotalAmount.ToString();
		currentPoints.text = "0";
	}

	public void Reset(int quantity)
	{
		startTotalAmount = quantity;
		totalAmount.text = quantity.ToString();
		currentPoints.text = "0";
	}

}
