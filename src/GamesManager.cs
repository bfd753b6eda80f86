using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// Runs a mission's game in the AR scene. It loads the current mission (its tutorial JSON gives the
/// guide's interactions, the name of the IGame class to create and the game's data; its .game bundle
/// gives the assets), then starts, stops and moves the game through its levels, a loss and the end.
/// Its coroutines run on ManagerLoader, the scene's GamesManagerLoader.
/// </summary>
public class GamesManager
{
    public static bool readyToTrack;
    private static bool fenlevelTalking;

    public static GamesManager Instance { get; private set; }

    public GamesManagerLoader ManagerLoader { get; private set; }
    public IGame currentGame { get; private set; }
    public AssetBundle assetBundle { get; private set; }
    public bool playing { get; private set; }
    public GameObject GameMark { get { return ManagerLoader.GameMark; } }
    public GameObject Canv { get { return ManagerLoader.Canv; } }

    public GamesManager(GamesManagerLoader loader)
    {
        ManagerLoader = loader;
        Instance = this;
    }

    /// <summary>Whether the guide is talking now (set by the guide).</summary>
    public static void FenlevelIsTalking(bool talking)
    {
        fenlevelTalking = talking;
    }

    public T GetCurrentGame<T>() where T : IGame
    {
        return (T)currentGame;
    }

    public T GetGameData<T>() where T : IGameData
    {
        return (T)currentGame.GetGameData();
    }

    /// <summary>
    /// Reads the mission's files from the data folder: "&lt;id&gt;tutorial.json" ("Interactions" for the
    /// guide, "Game" the IGame class, "Mech" the game's data) and "&lt;id lower&gt;.game"; then loads
    /// the game with the loading bar shown. Tracking is ready once the game is loaded.
    /// </summary>
    public IEnumerator LoadMission(string id)
    {
        readyToTrack = false;
        EventServer.StartLoadGame(id);
        string path = Persistent.Instance.dataPath + "/" + id;
        try
        {
            JsonData tutorial = JsonMapper.ToObject(File.ReadAllText(path + "tutorial.json"));
            Persistent.Instance.InteractionsTut = ParseInteractions(tutorial["Interactions"]);
            currentGame = (IGame)Activator.CreateInstance(Type.GetType(tutorial["Game"].ToString(), true));
            currentGame.GetGameData().ParseBasicGameData(tutorial);
            currentGame.GetGameData().ParseGameData(tutorial);
        }
        catch (Exception e)
        {
            Debug.LogError("[Fenlevel]: mission " + id + " could not be read: " + e.Message);
            currentGame = null;
        }
        if (currentGame == null)
        {
            EventServer.ErrorLoadGame(id);
            yield break;
        }
        assetBundle = AssetBundle.LoadFromFile(Persistent.Instance.dataPath + "/" + id.ToLower() + ".game");
        ManagerLoader.loadingBar.SetActive(true);
        yield return currentGame.LoadGame(assetBundle, ManagerLoader);
        ManagerLoader.loadingBar.SetActive(false);
        currentGame.SetActive(false);
        readyToTrack = true;
        ManagerLoader.GetComponent<QRInterfaceFindManager>().StartTracking();
        EventServer.EndLoadGame(id);
    }

    private static List<parseJSONActivities> ParseInteractions(JsonData json)
    {
        List<parseJSONActivities> interactions = new List<parseJSONActivities>();
        for (int i = 0; i < json.Count; i++)
        {
            parseJSONActivities interaction = new parseJSONActivities();
            interaction.Text = ParseList(json[i], "Text");
            interaction.Animation = ParseList(json[i], "Animation");
            interaction.Options = ParseList(json[i], "Options");
            interaction.sprite = ParseList(json[i], "sprite");
            interaction.tresD = ParseList(json[i], "tresD");
            interaction.Correct = int.Parse(json[i]["Correct"].ToString());
            interaction.Type = int.Parse(json[i]["Type"].ToString());
            interaction.rita = json[i]["rita"].ToString();
            interactions.Add(interaction);
        }
        return interactions;
    }

    private static ArrayList ParseList(JsonData interaction, string key)
    {
        ArrayList list = new ArrayList();
        if (interaction.Keys.Contains(key))
            for (int i = 0; i < interaction[key].Count; i++)
                list.Add(interaction[key][i].ToString());
        return list;
    }

    public void StartGame()
    {
        currentGame.SetActive(true);
        currentGame.StartGame();
        playing = true;
        EventServer.StartGame(Persistent.Instance.Mission);
    }

    public void StopGame()
    {
        currentGame.StopGame();
        currentGame.SetActive(false);
        playing = false;
    }

    public void SetGameActive(bool active)
    {
        if (currentGame != null)
            currentGame.SetActive(active);
    }

    /// <summary>A level is won: the game shows its next level or, after the last, hands back to the guide.</summary>
    public void NextLevel(string victoryText = null)
    {
        ManagerLoader.StartCoroutine(currentGame.nextLevel(victoryText));
    }

    /// <summary>The game is lost: it stops and the guide finishes with its loss entries (finish(1)).</summary>
    public void LoseGame(string text = null)
    {
        currentGame.StopGame();
        ManagerLoader.Fenlevel.SetActive(true);
        ManagerLoader.Fenlevel.GetComponent<FenlevelBehavTut>().finish(1, text);
    }

    /// <summary>Called by the guide when the game ends: it is no longer played or shown.</summary>
    public void FinishGame(bool won)
    {
        playing = false;
        currentGame.SetActive(false);
        Debug.Log("[Fenlevel]: game " + (won ? "won" : "lost") + " in mission " + Persistent.Instance.Mission);
    }

    /// <summary>Shows the text on the screen for time seconds.</summary>
    public IEnumerator dialeg(string text, float time = 3f)
    {
        ShowScreenText(text);
        yield return new WaitForSeconds(time);
        HideScreenText();
    }

    public void ShowScreenText(string text)
    {
        ManagerLoader.screenText.text = text;
        ManagerLoader.screenText.gameObject.SetActive(true);
    }

    public void HideScreenText()
    {
        ManagerLoader.screenText.text = string.Empty;
        ManagerLoader.screenText.gameObject.SetActive(false);
    }
}
