/*
 * Drives account flows through the Menu's UI and checks the result in two places:
 * Persistent.Instance.gameData and the accounts held in backEnd.Store. Tests that need an account
 * beforehand create it with AuthManager.SingUp and then run the engine half a second before the UI
 * is touched. The other tests go through the base class's SignUp and LogIn helpers. Server
 * failures come from two sources: throwing handlers put into backEnd.functions, or a stopped
 * backEnd set to null. Each test then reads the error text or panel that the UI shows.
 */
using UnityEngine;
using UnityEngine.UI;
using fenlevel.aws.registro;
using fenlevel.aws.registro.data;
using Xunit;

/// <summary>Account jobs from the Menu, through LoginUI, RegisterManager and AuthManager to the back end's stand-in.</summary>
public class AccountTests : MenuTest
{
    [Fact]
    public void LogInRefusesAWrongPasswordThenOpensTheMainMenuAndRecordsTheDevice()
    {
        // The reply's callback is empty, so nothing waits for the result; the following Engine.Run
        // is what lets the request complete.
        AuthManager.SingUp(new SignUpPUSHData { email = "ana@example.org", password = "secret", language = "en" }, r => { });
        Engine.Run(0.5f);
        LogIn("ana@example.org", "wrong");
        // A wrong password keeps the LoginFlow panel open with the server's refusal, and no
        // session starts.
        Assert.Equal("The password is incorrect.", GameObject.Find("MasterCanvas/UIE - LoginFlow/content/errorText").GetComponent<Text>().text);
        Assert.False(Persistent.Instance.gameData.session);

        LogIn("ana@example.org", "secret");
        Assert.True(Persistent.Instance.gameData.session);
        Assert.NotNull(GameObject.Find("MasterCanvas/UIE - MainMenu"));
        Assert.Null(GameObject.Find("MasterCanvas/UIE - LoginFlow"));
        Assert.False(Persistent.Instance.gameData.userData.limitDevicesReached);
        // The device identifier is searched in the JSON text of the account's loginList, so this
        // only proves it appears somewhere in that list.
        Assert.Contains(SystemInfo.deviceUniqueIdentifier, backEnd.Store.Root["accounts"]["ana@example.org"]["loginList"].ToJsonString());
    }

    [Fact]
    public void ALoginThatFailsAtTheServerOrOnTheWayShowsTheFailure()
    {
        // Every AuthLoginSchool call now throws. The UI shows the same connection message as when
        // the server is gone altogether.
        backEnd.functions["AuthLoginSchool"] = request => throw new System.InvalidOperationException("database down");
        LogIn("ana@example.org", "pw");
        var error = Find("UIE - LoginFlow/content/errorText").GetComponent<Text>();
        Assert.Equal("Cannot reach the server. Please try again.", error.text);
        backEnd.Stop();   // the server gone after the connection check: the call itself fails
        backEnd = null;
        // Second path: the server is unreachable. The message is unchanged, and neither path
        // starts a session.
        LogIn("ana@example.org", "pw");
        Assert.Equal("Cannot reach the server. Please try again.", error.text);
        Assert.False(Persistent.Instance.gameData.session);
    }

    [Fact]
    public void AnUnknownEmailShowsNotRegistered()
    {
        LogIn("nobody@example.org", "x");
        // An email without an account opens the NotRegisteredUser panel instead of setting the
        // error text.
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
        // Four seconds let the log-out reach the server and the Menu scene become active again.
        // Signed out, the Menu opens at the SecurityCode gate.
        Engine.Run(4f);
        Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.False(Persistent.Instance.gameData.session);
        Assert.NotNull(GameObject.Find("MasterCanvas/UIE - SecurityCode"));
        // Logging out removes this device's identifier from the account's loginList.
        Assert.DoesNotContain(SystemInfo.deviceUniqueIdentifier, backEnd.Store.Root["accounts"]["ben@example.org"]["loginList"].ToJsonString());
    }

    [Fact]
    public void SignUpRefusesABadEmailThenCreatesTheAccountAndLogsIn()
    {
        SignUp("ana-at-example", "pw");
        Assert.Equal("The email is not valid.", Find("UIE - LoginFlow/content/errorText").GetComponent<Text>().text);
        // The malformed address is refused before any request, so the store still has no accounts
        // node at all.
        Assert.Null(backEnd.Store.Root["accounts"]);
        SignUp("ana@example.org", "pw");
        Assert.True(Persistent.Instance.gameData.session);
        // accountText in the settings bar shows the signed-in email.
        Assert.Equal("ana@example.org", Find("UIE - MainMenu/UIE - Settings bar/accountText").GetComponent<Text>().text);
    }

    [Fact]
    public void SigningUpAnExistingEmailLogsInWithTheCredentialsGiven()
    {
        SignUp("ana@example.org", "pw");
        Click("UIE - MainMenu/UIE - Settings bar/UIB - log out");
        Engine.Run(3f);
        // Signing up again with an email already in use ends in a session rather than an error.
        SignUp("ana@example.org", "pw");
        Assert.True(Persistent.Instance.gameData.session);
    }

    [Fact]
    public void ParentalGateOpensLoginOnlyForAnAdultsBirthYear()
    {
        // Without a session the Menu starts at the parental gate, and the login flow is absent.
        Assert.Null(Find("UIE - LoginFlow"));
        var gate = Find("UIE - SecurityCode/content/securitycode").GetComponent<InputField>();
        // The gate takes a birth year. 2015 is refused; 1980 opens LoginFlow and closes the gate.
        gate.text = "2015";
        Click("UIE - SecurityCode/content/UIB - ok");
        Assert.Equal("The security code is incorrect.", Find("UIE - SecurityCode/content/ErrorText").GetComponent<Text>().text);
        gate.text = "1980";
        Click("UIE - SecurityCode/content/UIB - ok");
        Assert.NotNull(Find("UIE - LoginFlow"));
        Assert.Null(Find("UIE - SecurityCode"));
    }

    [Fact]
    public void ResetPasswordRefusesABadEmailHereAndAnUnknownOneAtTheServerAndTellsOfNoAnswer()
    {
        PassGate();
        Click("UIE - LoginFlow/content/UIB - forgot password");
        var field = Find("UIE - ResetPassword/content/EmailFieldResetPassword").GetComponent<InputField>();
        // The error text is reached with transform.Find, which also finds inactive children,
        // unlike GameObject.Find.
        var error = Find("UIE - ResetPassword").transform.Find("content/ErrorResetPassword");
        field.text = "ben";
        Click("UIE - ResetPassword/content/UIB - ok");
        Assert.Equal("The email is not valid.", error.GetComponent<Text>().text);
        field.text = "ben@example.org";
        Click("UIE - ResetPassword/content/UIB - ok");
        Engine.Run(3f);
        Assert.Equal("There is no account with this email.", error.GetComponent<Text>().text);
        // A later request that gets no answer shows the timeout, though an error was shown before.
        var lostPassword = backEnd.functions["AuthLostPasswordSchool"];
        backEnd.functions["AuthLostPasswordSchool"] = request => throw new System.InvalidOperationException("mail service down");
        Click("UIE - ResetPassword/content/UIB - ok");
        Engine.Run(3f);
        Assert.Equal("Cannot reach the server. Please try again.", error.GetComponent<Text>().text);
        // After a failed request the email field accepts input again.
        Assert.True(field.interactable);
        backEnd.functions["AuthLostPasswordSchool"] = lostPassword;
        // With the handler restored and the account now created, the same request opens
        // ResetPasswordInfo.
        AuthManager.SingUp(new SignUpPUSHData { email = "ben@example.org", password = "pw" }, r => { });
        Engine.Run(0.5f);
        Click("UIE - ResetPassword/content/UIB - ok");
        Engine.Run(3f);
        Assert.NotNull(Find("UIE - ResetPasswordInfo"));
    }

    [Fact]
    public void ChildNameIsCutToTenAndAnEmptyOneGivesTheDefault()
    {
        SignUp("ana@example.org", "pw");
        Click("UIE - MainMenu/UIB - child name");
        var field = Find("UIE - UserNamePanel/Panel/chieldNameField").GetComponent<InputField>();
        field.text = "Anna-Maria-Josefina";
        // Setting text does not raise onEndEdit, so the event is invoked by hand, as leaving the
        // field would do.
        field.onEndEdit.Invoke(field.text);
        // "Anna-Maria-Josefina" has 19 characters and keeps its first ten, "Anna-Maria". The cut
        // name is also in the save read back by GameSaveData.Load.
        Assert.Equal("Anna-Maria", Persistent.Instance.gameData.childName);
        Assert.Equal("Anna-Maria", GameSaveData.Load().childName);
        field.text = "";
        field.onEndEdit.Invoke(field.text);
        // An empty name is replaced by the default for the current language.
        Assert.Equal("Earthling", Persistent.Instance.gameData.childName);
    }

    [Fact]
    public void LanguageAndPrivacyReachTheAccount()
    {
        SignUp("ana@example.org", "pw");
        Click("UIE - MainMenu/UIE - Settings bar/UIB - catalan");
        Click("UIE - MainMenu/UIE - Settings bar/UIB - privacy");
        var account = backEnd.Store.Root["accounts"]["ana@example.org"];
        Assert.Equal("cat", account["language"].ToString());
        Assert.Equal("true", account["privacy"].ToString());
        // After choosing Catalan, the same key translates to the Catalan default, so the choice is
        // applied locally as well as on the account.
        Assert.Equal("terrícola", Persistent.TranslateText("key_defaultChildName"));
    }

    [Fact]
    public void ANewDeviceBeyondTheLimitIsStoppedAtTheNextStart()
    {
        AuthManager.SingUp(new SignUpPUSHData { email = "ana@example.org", password = "pw" }, r => { });
        Engine.Run(0.5f);
        // Two other device IDs log in first, so this device's login goes past the limit: the
        // session still starts, but limitDevicesReached is set.
        foreach (var device in new[] { "tablet", "phone" })
            AuthManager.Login(new LoginPUSHData { email = "ana@example.org", password = "pw", deviceID = device }, r => { });
        Engine.Run(0.5f);
        LogIn("ana@example.org", "pw");
        Assert.True(Persistent.Instance.gameData.session);
        Assert.True(Persistent.Instance.gameData.userData.limitDevicesReached);
        // The block appears only after a reboot: LimitDevicesReached opens and the main menu does
        // not.
        Reboot();
        Assert.NotNull(Find("UIE - LimitDevicesReached"));
        Assert.Null(Find("UIE - MainMenu"));
    }

    [Fact]
    public void WithoutInternetTheServerJobsShowTheNoInternetMessage()
    {
        backEnd.Stop();
        backEnd = null;
        // Rebooting with no server leaves Persistent.connected false.
        Reboot();
        Assert.False(Persistent.connected);
        PassGate();   // its check asks for the connection
        Assert.NotNull(Find("UIE - NoInternetMessage"));
        Assert.Null(Find("UIE - LoginFlow"));
        Assert.False(Persistent.Instance.gameData.session);
    }

    [Fact]
    public void TheLoginPopUpShowsOnlyWithoutASession()
    {
        // The main menu is shown directly through DoozyUI while still signed out, so its login
        // popup button can be pressed without a session.
        DoozyUI.UIManager.ShowUiElement("MainMenu", "Fenlevel UI");
        Click("UIE - MainMenu/UIB - login popup");
        Assert.NotNull(Find("UIE - Login"));
        SignUp("ana@example.org", "pw");
        Click("UIE - MainMenu/UIB - login popup");
        // Once a session exists, the same button opens nothing.
        Assert.Null(Find("UIE - Login"));
    }
}
