using System;
using UnityEngine;
using UnityEngine.UI;
using fenlevel.aws.registro.data;

/// <summary>
/// The log-in panel ("UIE - LoginFlow"): it logs in with the e-mail and password of its fields and
/// shows the errors that the register manager reports.
/// </summary>
public class LoginUI : MonoBehaviour
{
    private InputField emailField;
    private InputField passwordField;
    private Text errorText;

    void Awake()
    {
        emailField = transform.Find("content/emailField").GetComponent<InputField>();
        passwordField = transform.Find("content/passwordField").GetComponent<InputField>();
        errorText = transform.Find("content/errorText").GetComponent<Text>();
    }

    /// <summary>Empty fields are refused here; the rest goes to the server.</summary>
    public void Login()
    {
        errorText.text = string.Empty;
        if (emailField.text.Trim() == string.Empty || passwordField.text == string.Empty)
        {
            DisplayErrorMessage(Persistent.TranslateText("key_error_emptyField"));
            return;
        }
        LoginPUSHData data = new LoginPUSHData();
        data.email = emailField.text.Trim();
        data.password = passwordField.text;
        data.loginDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        data.deviceID = SystemInfo.deviceUniqueIdentifier;
        Persistent.registerManager.LoginServer(data);
    }

    public void DisplayErrorMessage(string message)
    {
        errorText.text = message;
    }

    /// <summary>The account's e-mail already exists: the panel asks to log in with it instead.</summary>
    public void FinishChangingMailAccount()
    {
        emailField.text = Persistent.Instance.gameData.userData.email;
        passwordField.text = string.Empty;
        DoozyUI.UIManager.ShowUiElement("LoginFlow", "Fenlevel UI", false);
    }
}
