// The start: does the engine's part for Fenlevel's scripts. It sets the app's paths, starts the back
// end's stand-in on the loopback address that the links settings name, loads the boot scene
// "Loading" and runs frames, reading commands one a line from a script or standard input.
//   dotnet run --project host [-- [--data DIR] [--device ID] [--no-server] [--scene NAME] [script.txt]]
// --scene plays that scene instead of the boot scene, as the editor plays an open test scene.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        string data = Path.Combine(Path.GetTempPath(), "fenlevel-data"), script = null;
        bool server = true;
        string scene = "Loading";
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data") data = args[++i];
            else if (args[i] == "--device") SystemInfo.deviceUniqueIdentifier = args[++i];
            else if (args[i] == "--no-server") server = false;
            else if (args[i] == "--scene") scene = args[++i];
            else script = args[i];
        }
        string root = FindRoot();
        var backEnd = Start(root, Path.GetFullPath(data), server, scene);
        var input = script == null ? Console.In : new StreamReader(script);
        string line;
        while ((line = input.ReadLine()) != null && !Application.quitRequested)
        {
            line = line.Trim();
            if (line == "" || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            if (line == "quit") break;
            try { Run(Split(line)); }
            catch (Exception e) { Console.WriteLine("command failed: " + e.Message); }
        }
        backEnd?.Stop();
        return 0;
    }

    /// <summary>
    /// Sets the paths (settings: another StreamingAssets folder), starts the back end's stand-in and loads "Loading" (or the
    /// scene given); returns the back end (null without one).
    /// </summary>
    public static Fenlevel.Server.BackEnd Start(string root, string data, bool server, string scene = "Loading", string settings = null)
    {
        Engine.AssetsPath = Path.Combine(root, "src", "Assets");
        Application.persistentDataPath = Path.Combine(data, "app");
        Application.streamingAssetsPath = settings ?? Path.Combine(Engine.AssetsPath, "StreamingAssets");
        Directory.CreateDirectory(Application.persistentDataPath);
        Fenlevel.Server.BackEnd backEnd = null;
        if (server)
        {
            var links = JsonNode.Parse(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "links.json")));
            var url = new Uri(links["links"][0]["dev"].ToString());
            backEnd = Fenlevel.Server.MissionFunctions.Register(Fenlevel.Server.AccountFunctions.Register(new Fenlevel.Server.BackEnd()));
            Amazon.Lambda.AmazonLambdaClient.ServiceURL = backEnd.Start(Path.Combine(root, "stubs", "Server", "content"), Path.Combine(data, "server", "store.json"), url.Port);
        }
        SceneManager.Loaded += s => Console.WriteLine("scene " + s.name);
        SceneManager.LoadScene(scene);
        Engine.Frame();
        return backEnd;
    }

    static string FindRoot()
    {
        foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                if (Directory.Exists(Path.Combine(dir.FullName, "src", "Assets"))) return dir.FullName;
        throw new DirectoryNotFoundException("src/Assets not found above the working folder");
    }

    /// <summary>Words split on spaces; "double quotes" keep a path with spaces together.</summary>
    static string[] Split(string line)
    {
        var words = new System.Collections.Generic.List<string>();
        for (int i = 0; i < line.Length;)
        {
            if (line[i] == ' ') { i++; continue; }
            int end = line[i] == '"' ? line.IndexOf('"', i + 1) : line.IndexOf(' ', i);
            if (end < 0) end = line.Length;
            words.Add(line[i] == '"' ? line.Substring(i + 1, end - i - 1) : line.Substring(i, end - i));
            i = end + 1;
        }
        return words.ToArray();
    }

    static void Run(string[] w)
    {
        switch (w[0])
        {
            case "click":
                var pressed = Require(w[1]);
                // An object with a Collider and no Button is pressed on with the mouse: it gets OnMouseDown.
                if (pressed.GetComponent<Button>() == null && pressed.GetComponent<Collider>() != null) { pressed.SendMessage("OnMouseDown"); break; }
                Require(w[1], true).GetComponent<Button>().onClick.Invoke();
                break;
            case "type":
                var field = Require(w[1]).GetComponent<InputField>() ?? throw new Exception("no InputField at " + w[1]);
                string text = string.Join(" ", w.Skip(2));
                field.text = text;
                field.onEndEdit.Invoke(text);
                break;
            case "target":
                if (!Vuforia.TrackerStandIn.Report(w[1], w[2] == "found")) throw new Exception("no target " + w[1]);
                break;
            case "tap":
                Input.Tap(float.Parse(w[1]), float.Parse(w[2]));
                break;
            case "key":
                Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
                break;
            case "touch":
                var touched = Require(w[1]);
                var other = Require(w[2]).GetComponent<Collider>() ?? throw new Exception("no Collider at " + w[2]);
                var own = touched.GetComponent<Collider>();
                if (!other.enabled) throw new Exception("the Collider at " + w[2] + " is disabled");
                if (own != null && !own.enabled) throw new Exception("the Collider at " + w[1] + " is disabled");
                // As in Unity, both objects get the contact, each with the other's Collider, and a collider inside a trigger also gets OnTriggerStay.
                touched.SendMessage("OnTriggerEnter", other);
                if (own != null) other.SendMessage("OnTriggerEnter", own);
                touched.SendMessage("OnTriggerStay", other);
                if (own != null) other.SendMessage("OnTriggerStay", own);
                // Two solid colliders also collide: OnCollisionEnter gets a Collision built from the other's collider.
                if (!other.isTrigger && (own == null || !own.isTrigger))
                {
                    touched.SendMessage("OnCollisionEnter", new Collision(other));
                    if (own != null) other.SendMessage("OnCollisionEnter", new Collision(own));
                }
                break;
            case "leave":
                // The end of a contact, to both objects.
                var leaving = Require(w[1]);
                var left = Require(w[2]);
                if (left.GetComponent<Collider>() == null) throw new Exception("no Collider at " + w[2]);
                Leave(leaving, left);
                Leave(left, leaving);
                break;
            case "camera":
                // The device moving: the AR camera (the main camera) stands at X Y Z and looks at the point LX LY LZ.
                var eye = (Camera.main ?? throw new Exception("no camera")).transform;
                eye.position = new Vector3(float.Parse(w[1]), float.Parse(w[2]), float.Parse(w[3]));
                eye.LookAt(new Vector3(float.Parse(w[4]), float.Parse(w[5]), float.Parse(w[6])));
                break;
            case "press":
                Input.Hold(float.Parse(w[1]), float.Parse(w[2]));
                break;
            case "move":
                Input.Move(float.Parse(w[1]), float.Parse(w[2]));
                break;
            case "release":
                Input.Release();
                break;
            case "wait":
                Engine.Run(float.Parse(w[1]));
                return;
            case "show":
                Show(w[1]);
                return;
            default:
                throw new Exception("unknown command " + w[0]);
        }
        Engine.Frame();
    }

    /// <summary>One side of a contact's end: OnTriggerExit(the other's Collider), and OnCollisionExit when neither collider is a trigger.</summary>
    static void Leave(GameObject go, GameObject other)
    {
        var theirs = other.GetComponent<Collider>();
        if (theirs == null) return;
        go.SendMessage("OnTriggerExit", theirs);
        var own = go.GetComponent<Collider>();
        if (!theirs.isTrigger && (own == null || !own.isTrigger)) go.SendMessage("OnCollisionExit", new Collision(theirs));
    }

    /// <summary>The objects at a path from a root, active or not; same-named objects all match, and "Name#N" takes the Nth of them (from 1).</summary>
    static System.Collections.Generic.IEnumerable<GameObject> FindAll(string path)
    {
        var level = Resources.FindObjectsOfTypeAll<GameObject>().Where(g => g.transform.parent == null).Select(g => g.transform);
        var parts = path.Split('/');
        for (int i = 0; i < parts.Length; i++)
        {
            string name = parts[i];
            int hash = name.LastIndexOf('#'), nth = 0;
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth)) name = name.Substring(0, hash);
            level = level.Where(t => t.name == name).ToList();
            if (nth > 0) level = level.Skip(nth - 1).Take(1).ToList();
            if (i < parts.Length - 1) level = level.SelectMany(t => t.Cast<Transform>()).ToList();
        }
        return level.Select(t => t.gameObject);
    }

    static GameObject Find(string path) { return FindAll(path).FirstOrDefault(); }

    /// <summary>The first active object at the path (for a click, the first active one whose Button is interactable).</summary>
    static GameObject Require(string path, bool clickable = false)
    {
        var found = FindAll(path).ToList();
        if (found.Count == 0) throw new Exception("no object " + path);
        var go = found.FirstOrDefault(g => g.activeInHierarchy && (!clickable || (g.GetComponent<Button>() != null && g.GetComponent<Button>().interactable)));
        if (go == null) throw new Exception(path + (clickable ? " is not active and interactable" : " is not active"));
        return go;
    }

    static void Show(string path)
    {
        var go = Find(path);
        if (go == null) { Console.WriteLine(path + ": missing"); return; }
        string s = path + ": " + (go.activeInHierarchy ? "active" : "inactive");
        var text = go.GetComponent<Text>();
        if (text != null) s += " text=\"" + text.text + "\"";
        var field = go.GetComponent<InputField>();
        if (field != null) s += " input=\"" + field.text + "\"";
        var image = go.GetComponent<Image>();
        if (image != null) s += " sprite=" + (image.sprite ? image.sprite.name : "none") + " fill=" + image.fillAmount + " enabled=" + image.enabled;
        var button = go.GetComponent<Button>();
        if (button != null) s += " interactable=" + button.interactable;
        var slider = go.GetComponent<Slider>();
        if (slider != null) s += " slider=" + slider.value;
        var player = go.GetComponent<MediaPlayerCtrl>();
        if (player != null) s += " video=" + player.GetCurrentState();
        if (go.GetComponent<Collider>() != null) s += " position=" + go.transform.position;
        Console.WriteLine(s);
    }
}
