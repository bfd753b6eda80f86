using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The loading bar of a game: each step adds its amount to the percentage shown, up to 100. It
/// starts again from 0 each time the bar is shown.
/// </summary>
public class PercentageLoader : MonoBehaviour
{
    public Text percentageText;
    public Image bar;
    private float percentage;

    void OnEnable()
    {
        percentage = 0;
        Show();
    }

    public void UpdatePercentageText(float amount)
    {
        percentage = Mathf.Min(100, percentage + amount);
        Show();
    }

    private void Show()
    {
        percentageText.text = (int)percentage + "%";
        bar.fillAmount = percentage / 100;
    }
}
