using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh engine on the app's assets, with a data folder of its own for each test.</summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string dataFolder = Path.Combine(Path.GetTempPath(), "fenlevel-test-" + Guid.NewGuid().ToString("N"));

    protected EngineTest()
    {
        Engine.Reset();
        Engine.AssetsPath = Path.Combine(Root, "src", "Assets");
        Application.persistentDataPath = Path.Combine(dataFolder, "app");
        Application.streamingAssetsPath = Path.Combine(Engine.AssetsPath, "StreamingAssets");
    }

    protected static string Root
    {
        get
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                if (Directory.Exists(Path.Combine(dir.FullName, "src", "Assets"))) return dir.FullName;
            throw new DirectoryNotFoundException("src/Assets");
        }
    }

    /// <summary>The app's settings with the server on a free loopback port, so that test runs don't share one.</summary>
    protected string Settings()
    {
        string folder = Path.Combine(dataFolder, "StreamingAssets");
        Directory.CreateDirectory(folder);
        var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string links = File.ReadAllText(Path.Combine(Root, "src", "Assets", "StreamingAssets", "links.json"));
        File.WriteAllText(Path.Combine(folder, "links.json"), links.Replace("127.0.0.1:8780", "127.0.0.1:" + port));
        return folder;
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(dataFolder)) Directory.Delete(dataFolder, true);
    }
}

/// <summary>The app booted by the start, on the Menu, with the back end's stand-in running.</summary>
public abstract class MenuTest : EngineTest
{
    protected Fenlevel.Server.BackEnd backEnd;

    protected MenuTest()
    {
        backEnd = Program.Start(Root, dataFolder, true, "Loading", Settings());
        Engine.Run(3f);
    }


    public override void Dispose()
    {
        backEnd?.Stop();
        base.Dispose();
    }

    protected static GameObject Find(string path) { return GameObject.Find("MasterCanvas/" + path); }
    protected static void Click(string path) { Find(path).GetComponent<Button>().onClick.Invoke(); Engine.Run(1f); }

    /// <summary>The parental gate passed with an adult's birth year, as a user passes it to reach the log-in screen.</summary>
    protected static void PassGate()
    {
        Find("UIE - SecurityCode/content/securitycode").GetComponent<InputField>().text = "1980";
        Click("UIE - SecurityCode/content/UIB - ok");
    }

    static LoginUI Fill(string email, string password)
    {
        if (Find("UIE - LoginFlow") == null) PassGate();
        var panel = Find("UIE - LoginFlow");
        panel.transform.Find("content/emailField").GetComponent<InputField>().text = email;
        panel.transform.Find("content/passwordField").GetComponent<InputField>().text = password;
        return panel.GetComponent<LoginUI>();
    }

    protected static void SignUp(string email, string password)
    {
        Fill(email, password).SignUp();
        Engine.Run(2f);
    }

    protected void Reboot()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
        Engine.Run(4f);
    }

    protected static void LogIn(string email, string password)
    {
        Fill(email, password).Login();
        Engine.Run(1f);
    }

    /// <summary>The mission's files placed as the download leaves them (edit: changes its tutorial JSON), then the AR scene.</summary>
    protected static void Enter(string id, bool placeFiles = true, System.Func<string, string> edit = null)
    {
        string content = Path.Combine(Root, "stubs", "Server", "content");
        if (placeFiles)
            foreach (var file in new[] { id + ".json", id + "tutorial.json", id.ToLower() + ".game" })
            {
                string text = File.ReadAllText(Path.Combine(content, file));
                File.WriteAllText(Path.Combine(Persistent.Instance.dataPath, file), file.EndsWith("tutorial.json") && edit != null ? edit(text) : text);
            }
        Persistent.Instance.Mission = id;
        SceneManager.LoadScene(1);
        Engine.Run(2f);
    }

    /// <summary>A game mission as the start plays it: entered, its target found, the guide heard, then its Go.</summary>
    protected static void Play(string id, System.Func<string, string> edit = null)
    {
        Enter(id, true, edit);
        Assert.True(Vuforia.TrackerStandIn.Report("target_game", true));
        Engine.Run(12f);
        GameObject.Find("Canvas/Image/Buttons/ButtonGo(Clone)").GetComponent<Button>().onClick.Invoke();
        Engine.Run(1f);
        Assert.True(GamesManager.Instance.playing);
    }

    protected static string ScreenText { get { return GamesManager.Instance.ManagerLoader.screenText.text; } }
    protected static string GuideText { get { return GameObject.Find("Canvas/Image/Text").GetComponent<Text>().text; } }
}
