using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>The question window of the test scene: a question and two buttons, each running its action and closing the window.</summary>
public class ModalPanelQ : MonoBehaviour
{
    public GameObject modalPanelObject;
    public Text question;
    public Button button1;
    public Button button2;

    private static ModalPanelQ modalPanelQ;

    public static ModalPanelQ Instance()
    {
        if (!modalPanelQ)
        {
            modalPanelQ = FindObjectOfType<ModalPanelQ>();
            if (!modalPanelQ)
                Debug.LogError("There needs to be one active ModalPanelQ script on a GameObject in your scene.");
        }
        return modalPanelQ;
    }

    public void NewChoice(ModalPanelQDetails details)
    {
        modalPanelObject.SetActive(true);
        question.text = details.question;
        SetButton(button1, details.button1Details);
        SetButton(button2, details.button2Details);
    }

    void SetButton(Button button, EventButtonDetails details)
    {
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(details.action);
        button.onClick.AddListener(ClosePanel);
        button.GetComponentInChildren<Text>().text = details.buttonTitle;
    }

    void ClosePanel()
    {
        modalPanelObject.SetActive(false);
    }
}

/// <summary>What a question window shows: the question and its two buttons.</summary>
public class ModalPanelQDetails
{
    public string question;
    public EventButtonDetails button1Details;
    public EventButtonDetails button2Details;
}

/// <summary>A button of a question window: its title and what it does.</summary>
public class EventButtonDetails
{
    public string buttonTitle;
    public UnityAction action;
}
