/*
 * Shows the Login UI element when no session is stored in game data, otherwise hides it.
 */
using UnityEngine;
using DoozyUI;

public class SessionChecker : MonoBehaviour 
{

    public void ShowPopupLogin()
    {
        if (!Persistent.Instance.gameData.session)
        {
            UIManager.ShowUiElement("Login", "Fenlevel UI");
        } else
        {
            UIManager.HideUiElement("Login", "Fenlevel UI");
        }
    }
}
