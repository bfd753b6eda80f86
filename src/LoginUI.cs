using System;
using UnityEngine;
using UnityEngine.UI;
using fenlevel.aws.registro;
using fenlevel.aws.registro.data;

/// <summary>
/// The log-in panel ("UIE - LoginFlow"): it logs in or signs up with the e-mail and password of its
/// fields and shows the errors that the register manager reports.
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

    /// <summary>
    /// A new account for a valid e-mail and a password, in the user's language; once created it logs
    /// in, and an e-mail that already has an account goes on as a log-in with these credentials.
    /// </summary>
    public void SignUp()
    {
        errorText.text = string.Empty;
        string email = emailField.text.Trim();
        if (email == string.Empty || passwordField.text == string.Empty)
        {
            DisplayErrorMessage(Persistent.TranslateText("key_error_emptyField"));
            return;
        }
        if (!Persistent.Instance.UIMenuManager.CheckIsEmail(email))
        {
            DisplayErrorMessage(Persistent.TranslateText("key_error_invalidEmail"));
            return;
        }
        if (!Persistent.connected)
        {
            Persistent.Instance.UIMenuManager.ShowNoWiFiPopup();
            return;
        }
        SignUpPUSHData data = new SignUpPUSHData();
        data.email = email;
        data.password = passwordField.text;
        data.language = Persistent.Instance.gameData.userData.CurrentUserLanguageForLocalizations(false);
        AuthManager.SingUp(data, SignUpCallback);
    }

    void SignUpCallback(CallbackResultData callbackData)
    {
        SingUpGETData reply = null;
        try { reply = JsonUtility.FromJson<SingUpGETData>(callbackData.data); }
        catch (Exception e) { Debug.Log(e); }
        if (reply == null)
            DisplayErrorMessage(Persistent.TranslateText("key_error_serverTimeout"));
        else if (reply.created)
            Login();
        else if (reply.emailExists)
        {
            Persistent.Instance.gameData.UpdateEmail(emailField.text.Trim());
            Persistent.registerManager.ChangeAccountEmailApp();
        }
        else
            DisplayErrorMessage(reply.errMsg);
    }

    public void DisplayErrorMessage(string message)
    {
        errorText.text = message;
    }

    /// <summary>The e-mail already has an account: it logs in with the credentials given.</summary>
    public void FinishChangingMailAccount()
    {
        Login();
    }
}
