using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using LitJson;
using fenlevel.aws.registro;

/// <summary>
/// The boot object of the "Loading" scene, kept across scenes: it holds the saved data, the
/// settings, the connection state, the version config, the current mission and the menu's UI
/// manager. Reloading "Loading" (after a log-out) boots again on the kept instance.
/// </summary>
public class Persistent : MonoBehaviour
{
    private const string kLinksFile = "links.json";

    public static Persistent Instance { get; private set; }
    public static bool connected;
    public static RegisterManager registerManager;
    public static FenlevelLocalizer fenlevelLocalizer = new FenlevelLocalizer();
    public static bool documentUpdated;

    public GameSaveData gameData;
    public UIManagerFenlevel UIMenuManager;
    public bool dialog;
    public bool gameScene;
    public string Mission;
    public MissionList mission = new MissionList();
    public string serverURL;
    public string dataPath;
    public VersionConfig versionConfig;
    public List<parseJSONActivities> InteractionsTut = new List<parseJSONActivities>();
    public MonoBehaviour loadingFenlevel;

    public static string TranslateText(string key)
    {
        return fenlevelLocalizer.Localize(key);
    }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Instance.StartCoroutine(Instance.Boot());
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        loadingFenlevel = this;
        dataPath = Application.persistentDataPath;
        // The back key leads from the other scenes (camera, web, tutorials) back to the menu.
        Action toMenu = () => SceneManager.LoadScene("Menu");
        AndroidBackButton.Instance.Init(new Dictionary<int, Action> { { 1, toMenu }, { 3, toMenu }, { 4, toMenu }, { 5, toMenu } });
        SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "Menu") StartCoroutine(InitMenu()); };
        StartCoroutine(Boot());
    }

    /// <summary>
    /// Saved data, register manager, links, AWS settings, connection, version config and language,
    /// then the menu (set up by InitMenu); a saved session then fetches the account data.
    /// </summary>
    IEnumerator Boot()
    {
        gameData = GameSaveData.Load();
        registerManager = new RegisterManager();

        string linksPath = Application.streamingAssetsPath + "/" + kLinksFile;
        yield return new ReadProperties().ReadJsonURLs(linksPath);
        WWW settings = new WWW(linksPath);
        yield return settings;
        if (string.IsNullOrEmpty(settings.error))
        {
            JsonData aws = JsonMapper.ToObject(settings.text)["aws"];
            AuthManager.IdentityPoolId = aws["identityPoolId"].ToString();
            AuthManager.CognitoIdentityRegion = aws["cognitoIdentityRegion"].ToString();
        }

        yield return checkConnection();

        versionConfig = new VersionConfig();
        if (connected)
            yield return versionConfig.DownloadVersionConfig();
        yield return versionConfig.UpdateByReadingJson();

        yield return fenlevelLocalizer.LoadLenguage(gameData.userData.CurrentUserLanguageForLocalizations(false));

        UIMenuManager = null;
        SceneManager.LoadScene("Menu");
        yield return new WaitUntil(() => UIMenuManager != null);

        if (gameData.session && connected)
            registerManager.CheckUserDataServer();
    }

    /// <summary>
    /// Every load of the Menu (the boot's, the back key's, the tutorials' end, the register
    /// manager's) gets its UI manager set up on the new scene, once the scene's objects have started.
    /// </summary>
    IEnumerator InitMenu()
    {
        yield return null;
        UIMenuManager = new UIManagerFenlevel();
        UIMenuManager.Init();
    }

    /// <summary>Sets connected by asking the server for its root.</summary>
    public IEnumerator checkConnection()
    {
        WWW ping = new WWW(serverURL);
        yield return ping;
        connected = string.IsNullOrEmpty(ping.error);
    }

    /// <summary>A fresh saved data, as on a first launch, kept at once.</summary>
    public void ResetGameData()
    {
        gameData = new GameSaveData();
        gameData.SaveGameSaveData();
    }
}
