/*
 * Drives the main menu as a signed-in account and checks the mission list per plan, downloading,
 * premium gating, the QR scanner flow and deletion. The constructor signs up and refreshes, so
 * every test starts from a loaded list. Files names the three paths a downloaded mission should
 * occupy, and Download opens a list entry and presses download in the QR flow. Assertions check
 * both local state (files and userData) and the account record in the back end's store.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Missions from the menu: the list by plan, download, the QR flow and delete.</summary>
public class MissionTests : MenuTest
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own sign-up and refresh
    /// before it runs.
    /// </summary>
    public MissionTests()
    {
        SignUp("ana@example.org", "pw");
        Click("UIE - MainMenu/UIB - refresh");
    }

    static string[] Files(string code)
    {
        string path = Persistent.Instance.dataPath;
        // Only the .game name is lowercased: "M001" gives M001.json, M001tutorial.json and
        // m001.game. Tests index [0] when they only need the JSON file.
        return new[] { Path.Combine(path, code + ".json"), Path.Combine(path, code + "tutorial.json"), Path.Combine(path, code.ToLower() + ".game") };
    }

    void Download(string code)
    {
        // The code is the entry's object name in the list, so it must match exactly.
        Click("UIE - MainMenu/MissionList/" + code + "/UIB - open");
        Click("UIE - MissionQRFlow/UIE - MissionToDownload/Panel/UIB - download");
    }

    [Fact]
    public void TheListShowsTheMissionsThePlanLetsSee()
    {
        Assert.Equal("Forest", Find("UIE - MainMenu/MissionList/M001/Name").GetComponent<Text>().text);
        Assert.NotNull(Find("UIE - MainMenu/MissionList/M002"));
        Assert.Null(Find("UIE - MainMenu/MissionList/M003"));   // inactive in the catalogue
        Assert.Null(Find("UIE - MainMenu/MissionList/M004"));   // a plan that no edition sees
    }

    [Fact]
    public void AMissionNameWithAccentsKeepsThem()
    {
        // Keeps the current handler so the replacement can call it and only rewrite its response
        // text.
        var list = backEnd.functions["AuthGetMissionsList"];
        backEnd.functions["AuthGetMissionsList"] = request => list(request).Replace("Forest", "Bosc d'Àneu");
        // A second refresh is needed because the constructor's refresh ran with the unaltered
        // handler.
        Click("UIE - MainMenu/UIB - refresh");
        Assert.Equal("Bosc d'Àneu", Find("UIE - MainMenu/MissionList/M001/Name").GetComponent<Text>().text);
    }

    [Fact]
    public void DownloadFillsTheBarKeepsTheFilesAndTellsTheServer()
    {
        Download("M001");
        foreach (var file in Files("M001")) Assert.True(File.Exists(file), file);
        // transform.Find searches from the flow's root and, unlike GameObject.Find, also reaches
        // inactive children. A fill of 1 means the bar reached full.
        Assert.Equal(1f, GameObject.Find("MasterCanvas/UIE - MissionQRFlow").transform.Find("UIE - MissionToDownload/Panel/DownloadBar/progressBar").GetComponent<Image>().fillAmount);
        // The download has to be recorded in two places: in the local user data here and in the
        // server's account record on the next line.
        Assert.Contains("M001", Persistent.Instance.gameData.userData.missionsDownloadedServer);
        Assert.Contains("M001", backEnd.Store.Root["accounts"]["ana@example.org"]["missionsDownloaded"].ToJsonString());
        Assert.Equal("Forest", Find("UIE - MissionQRFlow/UIE - MissionDownloadedPopUp/Panel/Name").GetComponent<Text>().text);
    }

    [Fact]
    public void APremiumMissionShowsThePremiumPopUpInstead()
    {
        Click("UIE - MainMenu/MissionList/M002/UIB - open");
        Assert.NotNull(Find("UIE - PremiumMission"));
        // Index 0 is the JSON file, so a missing file shows that no download started.
        Assert.False(File.Exists(Files("M002")[0]));
    }

    [Fact]
    public void APremiumAccountDownloadsM002AndPlaysItsGame()
    {
        // The test's own call makes the account premium: nothing in the app or its stand-ins does.
        Persistent.Instance.gameData.UpdateEdition("premium");
        Download("M002");
        Click("UIE - MissionQRFlow/UIE - MissionDownloadedPopUp/Panel/UIB - play");
        // The assertion needs Report to return true, otherwise the game never starts.
        Assert.True(Vuforia.TrackerStandIn.Report("target_game", true));
        // Each Engine.Run gives the game time to show its next buttons before the test presses
        // them.
        Engine.Run(10f);
        GameObject.Find("Canvas/OptionButtons/ButtonOption(Clone)").GetComponent<Button>().onClick.Invoke();
        Engine.Run(10f);
        GameObject.Find("Canvas/Image/Buttons/ButtonGo(Clone)").GetComponent<Button>().onClick.Invoke();
        Engine.Run(1f);
        Assert.Equal("M002", Persistent.Instance.Mission);
        Assert.True(GamesManager.Instance.playing);
    }

    [Fact]
    public void TheQRFlowOpensADownloadedMissionAndRefusesAnUnknownCode()
    {
        Download("M001");
        var scanner = GameObject.Find("Game Controller/QRScanner").GetComponent<InputField>();
        // An unknown code must show the not-available text and must not open the downloaded
        // pop-up.
        scanner.onEndEdit.Invoke("Z999");
        Assert.Equal("This mission is not available.", Find("UIE - MissionQRFlow/UIE - UnknownMissionNotAvailable/Panel/Description").GetComponent<Text>().text);
        Assert.Null(Find("UIE - MissionQRFlow/UIE - MissionDownloadedPopUp"));
        // A code that was downloaded opens the pop-up and becomes the current mission.
        scanner.onEndEdit.Invoke("M001");
        Assert.NotNull(Find("UIE - MissionQRFlow/UIE - MissionDownloadedPopUp"));
        Assert.Equal("M001", Persistent.Instance.Mission);
    }

    [Fact]
    public void BackFromATutorialTheMenuIsSetUpAgainAndDownloads()
    {
        Click("UIE - MainMenu/UIB - tutorial");
        // Escape leaves the tutorial. The checks below need the menu back with no login flow or
        // loading screen left over.
        Input.Press(KeyCode.Escape);
        Engine.Run(1f);
        Assert.Null(Find("UIE - LoginFlow"));
        Assert.Null(Find("loading_menu"));
        // The refresh and download that follow show the menu still works after coming back.
        Click("UIE - MainMenu/UIB - refresh");
        Download("M001");
        Assert.Equal("Forest", Find("UIE - MissionQRFlow/UIE - MissionDownloadedPopUp/Panel/Name").GetComponent<Text>().text);
    }

    [Fact]
    public void DeleteAfterConfirmingRemovesTheFilesAndTheRecords()
    {
        Download("M001");
        Click("UIE - MainMenu/MissionList/M001/UIB - delete");
        // Cancelling must leave the files in place.
        Click("deleteMissionMessage/UIB - cancel");
        Assert.True(File.Exists(Files("M001")[0]));
        Click("UIE - MainMenu/MissionList/M001/UIB - delete");
        Click("deleteMissionMessage/UIB - confirm");
        // Confirming removes all three files as well as both the local and the server records.
        foreach (var file in Files("M001")) Assert.False(File.Exists(file), file);
        Assert.DoesNotContain("M001", Persistent.Instance.gameData.userData.missionsDownloadedServer);
        Assert.DoesNotContain("M001", backEnd.Store.Root["accounts"]["ana@example.org"]["missionsDownloaded"].ToJsonString());
    }
}
