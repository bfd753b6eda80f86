/*
 * Pages through a talk in the test scene's single window; Instance finds and caches the scene's
 * panel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The talk window of the test scene: it shows a talk's pages one by one and closes after the last.</summary>
public class ModalPanel : MonoBehaviour
{
    public GameObject modalPanelObject;
    public Text pageText;
    public Button nextButton;

    private static ModalPanel modalPanel;
    private ArrayList pages;
    private int page;

    public static ModalPanel Instance()
    {
        if (!modalPanel)
        {
            modalPanel = FindObjectOfType<ModalPanel>();
            if (!modalPanel)
                Debug.LogError("There needs to be one active ModalPanel script on a GameObject in your scene.");
        }
        return modalPanel;
    }

    /// <summary>
    /// Expects at least one page, since the first is shown at once.
    /// </summary>
    public void Talk(ArrayList pages)
    {
        this.pages = pages;
        page = 0;
        modalPanelObject.SetActive(true);
        pageText.text = pages[0].ToString();
        // Clearing first keeps NextPage from being added again on each new talk.
        nextButton.onClick.RemoveAllListeners();
        nextButton.onClick.AddListener(NextPage);
    }

    void NextPage()
    {
        page++;
        // Stepping past the last page closes the window.
        if (page < pages.Count)
            pageText.text = pages[page].ToString();
        else
            modalPanelObject.SetActive(false);
    }
}
