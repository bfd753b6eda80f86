/*
 * Boots the whole app with Program.Start, with or without a server, and checks the state reached
 * three seconds later. The checks cover the scene, connection flag, server URL, Cognito region,
 * version config, translations and save file. Dispose stops any started server before the base
 * class cleans up. One test stops the server and calls Engine.Reset, then boots again over the
 * same data folder.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The app boots as the start runs it: Loading, then the Menu.</summary>
public class BootTests : EngineTest
{
    Fenlevel.Server.BackEnd backEnd;

    void Boot(bool server)
    {
        // Three seconds let Loading hand over to Menu. Without a server, backEnd may be null,
        // which Dispose allows for.
        backEnd = Program.Start(Root, dataFolder, server, "Loading", Settings());
        Engine.Run(3f);
    }

    public override void Dispose()
    {
        backEnd?.Stop();
        base.Dispose();
    }

    [Fact]
    public void FirstLaunchBootsToTheSecurityCodeWithSettingsVersionConfigAndLanguage()
    {
        Boot(true);
        Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.True(Persistent.connected);
        Assert.StartsWith("http://127.0.0.1:", Persistent.Instance.serverURL);
        Assert.Equal("eu-west-1", fenlevel.aws.registro.AuthManager.CognitoIdentityRegion);
        Assert.True(GameObject.Find("MasterCanvas/UIE - SecurityCode").activeSelf);
        Assert.Equal(VersionConfigData.TrackableType.Game, Persistent.Instance.versionConfig.GetTrackedType("target_game"));
        Assert.Equal("Earthling", Persistent.TranslateText("key_defaultChildName"));
        // Translating "12" returns "12" unchanged.
        Assert.Equal("12", Persistent.TranslateText("12"));
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "gameSaveData.json")));
    }

    [Fact]
    public void SavedDataIsFoundOnTheNextRun()
    {
        Boot(true);
        Persistent.Instance.gameData.UpdateEmail("parent@example.org");
        Persistent.Instance.gameData.UpdateFirstTimeOpened(false);
        Persistent.Instance.gameData.UpdateChildName("Anna");
        backEnd.Stop();
        // The second boot reads the save the first one wrote, so the updated email, flag and child
        // name are found again.
        Engine.Reset();
        Boot(true);
        var data = Persistent.Instance.gameData;
        Assert.Equal("parent@example.org", data.userData.email);
        Assert.True(data.userMailSaved);
        Assert.False(data.firstTimeOpened);
        Assert.Equal("Anna", data.childName);
        // no session, e-mail saved and not the first launch: the security code is not asked again
        Assert.False(GameObject.Find("MasterCanvas/UIE - SecurityCode") != null);
    }

    [Fact]
    public void WithoutTheServerTheMenuStartsOfflineWithoutVersionConfig()
    {
        Boot(false);
        Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.False(Persistent.connected);
        Assert.Equal(VersionConfigData.TrackableType.None, Persistent.Instance.versionConfig.GetTrackedType("target_game"));
    }
}
