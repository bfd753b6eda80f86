using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DoozyUI;

public class SecurityCode : MonoBehaviour
{
   
    GameObject errorText;

    InputField securityCode;

    Text securityCodeText;

    void Start()
    {
        errorText = transform.Find("content/ErrorText").gameObject;
        errorText.SetActive(false);

        //La caja de texto de el codigo de profesor
        securityCodeText = transform.Find ("content/securitycode/Text").GetComponent<Text>();

        //Input field para el codigo del profesor
        securityCode = transform.Find("content/securitycode").GetComponent<InputField>();

        // With no session, the app starts on the security code screen and the no-WiFi and main
        // menus are hidden.
        if (!Persistent.Instance.gameData.session)
        {
            UIManager.HideUiElement("NoWiFiMenu", "Fenlevel UI", true);
            UIManager.HideUiElement("MainMenu", "Fenlevel UI", true);
            UIManager.ShowUiElement("SecurityCode", "Fenlevel UI", false);
        }
    }

    public void CheckSecurityCode(GameObject panelToShow)
    {
        StartCoroutine (CheckSecurityCodeAndConnection (panelToShow));
    }

    IEnumerator CheckSecurityCodeAndConnection (GameObject panelToShow)
    {
        yield return Persistent.Instance.checkConnection ();
        // When a session already exists, the check does nothing.
        if (!Persistent.Instance.gameData.session)
        {
            if (Persistent.connected)
            {            
                //Comprobamos que no este vacio el campo para el codigo del profesor
                if (securityCodeText.text != string.Empty)
                {
                    // Non-digit input or a value outside the int range is an incorrect code.
                    int year;
                    bool responseFromServerSecuritycode = int.TryParse (securityCodeText.text, out year) && Persistent.registerManager.CheckSecurityCode (year);
                    //Si es correcto navegamos hacia la nueva pagina
                    if (responseFromServerSecuritycode)
                    {
                        // Split() breaks the panel name on whitespace, and the third word is the
                        // UI element to show. For example, "Panel To TeacherMenu" shows
                        // "TeacherMenu". A name with fewer than three words throws.
                        string[] textForUI = panelToShow.name.Split();

                        UIManager.ShowUiElement (textForUI[2].Trim(), "Fenlevel UI", false);
                        UIManager.HideUiElement ("SecurityCode", "Fenlevel UI", false);

                        // Clears the code and hides the error after a correct code.
                        DeletInputFieldText();
                    } else
                    //Si es incorrecto, se muestra el texto de error en la interfaz.
                    {
                        DisplayErrorMessage (Persistent.TranslateText("key_error_securityCode"));
                    }
                }
                //Si el campo está vacio, lo mostramos mediante un texto de error
                else
                {
                    DisplayErrorMessage (Persistent.TranslateText ("key_error_emptyField"));
                }
            } else
            {
                Persistent.Instance.UIMenuManager.ShowNoWiFiPopup ();
            }
        }
    }

    //Mostramos el mensaje de error
    void DisplayErrorMessage(string message)
    {
        errorText.GetComponent<Text>().text = message;
        errorText.SetActive(true);
    }
    
    //Cuando se cierre el panel para la contraseña del profesor, se borrará la información introducida
    public void DeletInputFieldText()
    {
        securityCode.text = string.Empty;
        errorText.SetActive(false);
    }

    public void CheckConnectionWhenAppisOpen()
    {
        Persistent.Instance.checkConnection();
    }
}
