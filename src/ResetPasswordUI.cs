/*
 * Drives the reset-password panel: ResetPassword starts a coroutine that checks connectivity,
 * validates the typed email, sends the reset request, then locks the panel's controls and waits
 * three seconds. The timeOutResetPassword field is shared state. The coroutine sets it before
 * sending, and either public result method (error message or success popup) clears it. The check
 * after the wait therefore shows a timeout message only when neither of them ran. Start must run
 * first, since it caches the child objects every other method uses.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DoozyUI;

public class ResetPasswordUI : MonoBehaviour
{
    /// <summary>
    /// Reset password
    /// </summary>
    GameObject resetPasswordPanel;

    GameObject mainContentResetPassword;

    GameObject popupInfoResetPassword;

    GameObject inputFieldResetPassword;

    Text errorText;

    Button okBtn;
    /// <summary>
    /// Set true as each request is sent; any error display or the success popup clears it, and if
    /// it is still true after the 3-second wait the timeout message is shown.
    /// </summary>
    bool timeOutResetPassword = true;

    GameObject loadingImage;

    public GameObject homeBtn;

    void Start ()
    {
        resetPasswordPanel = transform.Find ("content").gameObject;
        inputFieldResetPassword = resetPasswordPanel.gameObject.transform.Find ("EmailFieldResetPassword").gameObject;
        // The field starts with the stored user email; AtClosePanel later empties it, and Start
        // does not run again to refill it.
        inputFieldResetPassword.GetComponent<InputField> ().text = Persistent.Instance.gameData.userData.email;
        okBtn = resetPasswordPanel.transform.Find ("UIB - ok").GetComponent<Button> ();
        errorText = resetPasswordPanel.transform.Find ("ErrorResetPassword").GetComponent<Text> ();
        errorText.gameObject.SetActive (false);

        loadingImage = transform.Find ("content/LoadingFenlevel").gameObject;
        loadingImage.SetActive (false);
    }


    public void ResetPassword ()
    {
        StartCoroutine (ResetPasswordFlow ());
    }

    public IEnumerator ResetPasswordFlow ()
    {
        // Waiting on the connection check first means Persistent.connected reflects this attempt
        // before the branch reads it.
        yield return Persistent.Instance.checkConnection ();

        if (Persistent.connected)
        {
            // Check email field empty
            string email = inputFieldResetPassword.GetComponent<InputField>().text;
            
            // Only an empty string or exactly one space counts as empty here; two spaces or any
            // other text goes on to the email format check.
            if (!email.Equals (string.Empty) && !email.Equals (" "))
            {
                // Check if email has format  
                if (Persistent.Instance.UIMenuManager.CheckIsEmail (email))
                {
                    // Reset before sending so a flag cleared by an earlier attempt cannot hide a
                    // timeout for this request.
                    timeOutResetPassword = true;
                    Persistent.registerManager.ResetPasswordServer (email);
                    loadingImage.SetActive (true);
                    homeBtn.GetComponent<Button>().interactable = false;
                    inputFieldResetPassword.GetComponent<InputField>().interactable = false;
                    okBtn.interactable = false;
                    // A result arriving during the wait only clears the flag or, on success,
                    // resets the panel; the timeout check still runs after the full three seconds.
                    yield return new WaitForSeconds (3f);
                    CheckTimeOutResetPassword ();
                }
                else
                {
                    DisplayErrorMessageResetPasswordPanel (Persistent.TranslateText ("key_error_invalidEmail"));
                }
            }
            else
            {
                DisplayErrorMessageResetPasswordPanel (Persistent.TranslateText ("key_error_emptyField"));
            }
        }
        else
        {
            Persistent.Instance.UIMenuManager.ShowNoWiFiPopup();
        }
    }

    public void DisplayErrorMessageResetPasswordPanel (string message)
    {
        // Clearing the flag here means an error shown during the wait also suppresses the later
        // timeout message.
        timeOutResetPassword = false;
        errorText.text = message;
        errorText.gameObject.SetActive (true);
    }

    public void ShowPopUpPasswordResetPanel ()
    {
        timeOutResetPassword = false;
        // Hides the loading image, unlocks the controls, clears the error text and empties the
        // field before the info panel replaces this one.
        AtClosePanel ();
        UIManager.ShowUiElement ("ResetPasswordInfo", "Fenlevel UI", false);
        UIManager.HideUiElement ("ResetPassword", "Fenlevel UI", false);
    }

    // Timeout -- Server doesn't respond after x seconds
    void CheckTimeOutResetPassword ()
    {
        // Controls are unlocked on every path, whether a result arrived or not, before the flag
        // decides on the timeout message.
        loadingImage.SetActive (false);
        homeBtn.GetComponent<Button> ().interactable = true;
        inputFieldResetPassword.GetComponent<InputField> ().interactable = true;
        okBtn.interactable = true;

        if (timeOutResetPassword)
        {
            DisplayErrorMessageResetPasswordPanel (Persistent.TranslateText ("key_error_serverTimeout"));
        }
    }

    public void AtClosePanel ()
    {
        //Desactivamos la carga
        loadingImage.SetActive (false);
        //Activamos el input
        inputFieldResetPassword.GetComponent<InputField> ().interactable = true;
        inputFieldResetPassword.GetComponent<InputField> ().text = string.Empty;
        //Activamos la posibilidad de pulsar ok
        okBtn.interactable = true;
        //Desactivamos el texto de error
        errorText.gameObject.SetActive (false);
        //Activamos el boton de home para que se pueda presionar
        homeBtn.GetComponent<Button> ().interactable = true;

    }
}
