/*
 * Shows a message in one UI Text for a fixed time, through a single instance found in the scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The test scene's message line: a message shows for displayTime seconds.</summary>
public class DisplayManager : MonoBehaviour
{
    public Text displayText;
    public float displayTime = 2f;

    private static DisplayManager displayManager;

    public static DisplayManager Instance()
    {
        // Looked up once and then cached. When the scene has none, an error is logged and null is
        // returned.
        if (!displayManager)
        {
            displayManager = FindObjectOfType<DisplayManager>();
            if (!displayManager)
                Debug.LogError("There needs to be one active DisplayManager script on a GameObject in your scene.");
        }
        return displayManager;
    }

    public void DisplayMessage(string message)
    {
        // Cancels the previous message's timer, so it cannot hide this new message early.
        StopAllCoroutines();
        StartCoroutine(ShowMessage(message));
    }

    IEnumerator ShowMessage(string message)
    {
        displayText.text = message;
        displayText.gameObject.SetActive(true);
        yield return new WaitForSeconds(displayTime);
        displayText.gameObject.SetActive(false);
    }
}
