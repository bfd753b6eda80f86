/*
 * Button handlers: OpenWebScene shows the loading overlay, then loads WebScene; BackToMenu does
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class WebButton : MonoBehaviour
{

    public void OpenWebScene()
    {
        Persistent.Instance.UIMenuManager.ShowLoadingGameImage();
        SceneManager.LoadScene("WebScene");
    }

    public void BackToMenu()
    {
    }

}
