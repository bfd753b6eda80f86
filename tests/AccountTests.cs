using UnityEngine;
using UnityEngine.UI;
using fenlevel.aws.registro;
using fenlevel.aws.registro.data;
using Xunit;

/// <summary>Account jobs from the Menu, through LoginUI, RegisterManager and AuthManager to the back end's stand-in.</summary>
public class AccountTests : EngineTest
{
    Fenlevel.Server.BackEnd backEnd;

    public AccountTests()
    {
        backEnd = Program.Start(Root, dataFolder, true);
        Engine.Run(3f);
    }

    public override void Dispose()
    {
        backEnd.Stop();
        base.Dispose();
    }

    static void LogIn(string email, string password)
    {
        var panel = GameObject.Find("MasterCanvas/UIE - LoginFlow");
        panel.transform.Find("content/emailField").GetComponent<InputField>().text = email;
        panel.transform.Find("content/passwordField").GetComponent<InputField>().text = password;
        panel.GetComponent<LoginUI>().Login();
        Engine.Run(1f);
    }

    [Fact]
    public void LogInRefusesAWrongPasswordThenOpensTheMainMenuAndRecordsTheDevice()
    {
        AuthManager.SingUp(new SignUpPUSHData { email = "ana@example.org", password = "secret", language = "en" }, r => { });
        Engine.Run(0.5f);
        LogIn("ana@example.org", "wrong");
        Assert.Equal("The password is incorrect.", GameObject.Find("MasterCanvas/UIE - LoginFlow/content/errorText").GetComponent<Text>().text);
        Assert.False(Persistent.Instance.gameData.session);

        LogIn("ana@example.org", "secret");
        Assert.True(Persistent.Instance.gameData.session);
        Assert.NotNull(GameObject.Find("MasterCanvas/UIE - MainMenu"));
        Assert.Null(GameObject.Find("MasterCanvas/UIE - LoginFlow"));
        Assert.False(Persistent.Instance.gameData.userData.limitDevicesReached);
        Assert.Contains(SystemInfo.deviceUniqueIdentifier, backEnd.Store.Root["accounts"]["ana@example.org"]["loginList"].ToJsonString());
    }

    [Fact]
    public void AnUnknownEmailShowsNotRegistered()
    {
        LogIn("nobody@example.org", "x");
        Assert.NotNull(GameObject.Find("MasterCanvas/UIE - NotRegisteredUser"));
        Assert.False(Persistent.Instance.gameData.session);
    }

    [Fact]
    public void LogOutTellsTheServerAndBootsAgainSignedOut()
    {
        AuthManager.SingUp(new SignUpPUSHData { email = "ben@example.org", password = "pw", language = "en" }, r => { });
        Engine.Run(0.5f);
        LogIn("ben@example.org", "pw");
        GameObject.Find("MasterCanvas/UIE - MainMenu/UIE - Settings bar/UIB - log out").GetComponent<Button>().onClick.Invoke();
        Engine.Run(4f);
        Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.False(Persistent.Instance.gameData.session);
        Assert.NotNull(GameObject.Find("MasterCanvas/UIE - SecurityCode"));
        Assert.DoesNotContain(SystemInfo.deviceUniqueIdentifier, backEnd.Store.Root["accounts"]["ben@example.org"]["loginList"].ToJsonString());
    }
}
