/*
 * Checks the scenes besides the AR one: the tutorial paging for free and premium editions, the
 * school tutorial's delayed Next button, the web scene with the back key, and two test scenes.
 * Scenes are reached through menu buttons or loaded directly with Open, which then runs half a
 * second of engine time. Press invokes a button's onClick and steps one frame so its effect is
 * visible. Text and Sprite read a label's string and an Image's sprite name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The app's screens beside the AR scene: tutorials, the web scene, the back key and the test scenes.</summary>
public class ScreenTests : MenuTest
{
    static void Press(string path) { GameObject.Find(path).GetComponent<Button>().onClick.Invoke(); Engine.Frame(); }
    static string Text(string path) { return GameObject.Find(path).GetComponent<Text>().text; }
    static string Sprite(string path) { return GameObject.Find(path).GetComponent<Image>().sprite.name; }

    void Open(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Run(0.5f);
    }

    [Fact]
    public void TutorialPagesForwardAndBackAndEndsIntoTheCamera()
    {
        SignUp("ana@example.org", "pw");   // a free edition
        Press("MasterCanvas/UIE - MainMenu/UIB - tutorial");
        Engine.Run(0.5f);
        Assert.Equal("pantalla1", Sprite("Canvas/Page"));
        Assert.Equal("Welcome to Fenlevel!", Text("Canvas/TextBackground/ExplanationText"));
        Press("Canvas/Next");
        Assert.Equal("pantalla2", Sprite("Canvas/Page"));
        Press("Canvas/Previous");
        Assert.Equal("pantalla1", Sprite("Canvas/Page"));
        // GameObject.Find returns null for inactive objects, so Previous is hidden on the first
        // page.
        Assert.Null(GameObject.Find("Canvas/Previous"));
        // The free tutorial has five pages. From page one, four presses reach the last page and
        // the fifth leaves for build index 1.
        for (int page = 0; page < 5; page++) Press("Canvas/Next");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void OnlyEditionsOtherThanFreeGetThePremiumPage()
    {
        Persistent.Instance.gameData.UpdateEdition("premium");
        Open("Tutorial");
        Assert.Equal("pantalla0", Sprite("Canvas/Page"));
        Assert.Equal("Your account is premium.", Text("Canvas/TextBackground/ExplanationText"));
        // Starting at page 0, five presses only reach the sixth page, so the scene stays Tutorial.
        for (int page = 0; page < 5; page++) Press("Canvas/Next");
        Assert.Equal("Tutorial", SceneManager.GetActiveScene().name);   // six pages, one more than free
    }

    [Fact]
    public void SchoolTutorialOpensNextWhenTheVideoEnds()
    {
        Open("Tutorial_schools");
        // Next stays disabled until 3.5 seconds of engine time have passed.
        Assert.False(GameObject.Find("Canvas/Next").GetComponent<Button>().interactable);
        Engine.Run(3.5f);
        Assert.True(GameObject.Find("Canvas/Next").GetComponent<Button>().interactable);
        Press("Canvas/Next");
        Assert.Equal("Point the camera at a mark to start a mission.", Text("Canvas/TextBackground/ExplanationText"));
    }

    [Fact]
    public void WebButtonOpensTheWebSceneAndTheBackKeyReturnsThenQuits()
    {
        SignUp("ana@example.org", "pw");
        Press("MasterCanvas/UIE - MainMenu/UIB - web");
        Assert.Equal("WebScene", SceneManager.GetActiveScene().name);
        Input.Press(KeyCode.Escape);
        Engine.Run(0.5f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        // Cleared first so the assertion reflects only the second Escape, and cleared again
        // afterwards so later tests don't start with it set.
        Application.quitRequested = false;
        Input.Press(KeyCode.Escape);
        Engine.Frame();
        Assert.True(Application.quitRequested);
        Application.quitRequested = false;
    }

    [Fact]
    public void TestScenesDoWhatTheyDo()
    {
        Open("TestModalWindow");
        Input.Press(KeyCode.RightArrow);   // EnterOnClick clicks TestC's button
        Engine.Frame();
        Assert.Equal("Gotcha!", Text("Canvas/ModalPanelQ/Panel/Button1/Text"));
        Press("Canvas/ModalPanelQ/Panel/Button2");
        Assert.Equal("Heck Yeah!!", Text("Canvas/DisplayManager/Message"));
        Assert.Null(GameObject.Find("Canvas/ModalPanelQ/Panel"));
        Open("TestWeb");
        Input.Press(KeyCode.A);
        Engine.Run(0.5f);
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
    }
}
