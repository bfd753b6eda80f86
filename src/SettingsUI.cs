using UnityEngine;
using UnityEngine.UI;
using fenlevel.aws.registro.data;

/// <summary>
/// The menu's settings bar: the account it shows, and the log-out, language and privacy updates it
/// starts. serverOK is the last server answer's state, which the panel shows when the server failed.
/// </summary>
public class SettingsUI : MonoBehaviour
{
    public bool serverOK = true;
    private Text accountText;

    public void init()
    {
        accountText = transform.Find("accountText").GetComponent<Text>();
    }

    /// <summary>The account's e-mail while a session is open, nothing otherwise; a failed server answer is said.</summary>
    public void AdaptSettingsPanel()
    {
        if (!serverOK)
            accountText.text = Persistent.TranslateText("key_error_serverTimeout");
        else if (Persistent.Instance.gameData.session)
            accountText.text = Persistent.Instance.gameData.userData.email;
        else
            accountText.text = string.Empty;
    }

    public void LogOut()
    {
        LogoutPUSHData data = new LogoutPUSHData();
        data.email = Persistent.Instance.gameData.userData.email;
        data.deviceID = SystemInfo.deviceUniqueIdentifier;
        data.deleteAll = false;
        Persistent.registerManager.LogoutServer(data);
    }

    /// <summary>The profile's language ("cat", "es", "en"): kept, sent to the server and loaded.</summary>
    public void ChangeLanguage(string language)
    {
        Persistent.Instance.gameData.userData.UpdateUserLang(language);
        Persistent.Instance.gameData.SaveGameSaveData();
        Persistent.registerManager.UpdateLanguageUserDataServer();
        StartCoroutine(Persistent.fenlevelLocalizer.LoadLenguage(language));
    }

    public void AcceptPrivacy()
    {
        Persistent.registerManager.UpdatePrivacyPolicyAcceptedServer();
    }
}
