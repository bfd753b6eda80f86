using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Xunit;

/// <summary>The AR scene's content beside games: the guide's talks, the video and the find-a-code hint.</summary>
public class ARContentTests : MenuTest
{
    /// <summary>
    /// Presses the Go button under the guide's image, then lets 4 seconds pass so the next entry
    /// can show before any check.
    /// </summary>
    static void Go() { GameObject.Find("Canvas/Image/Buttons/ButtonGo(Clone)").GetComponent<Button>().onClick.Invoke(); Engine.Run(4f); }
    /// <summary>
    /// Presses the option at that child index of OptionButtons and lets 4 seconds pass.
    /// </summary>
    static void Option(int index) { GameObject.Find("Canvas/OptionButtons").transform.GetChild(index).GetComponent<Button>().onClick.Invoke(); Engine.Run(4f); }

    [Fact]
    public void ADialogueRewindsOnAWrongAnswerAndEndsWithEndDialogue()
    {
        // The guide's question uses this name: it reads "Shall we play, Anna?".
        Persistent.Instance.gameData.UpdateChildName("Anna");
        Enter("GAMEEXAMPLE");
        int ended = 0;
        EventServer.StringEvent onEnd = id => ended++;
        EventServer.EndDialogueEvent += onEnd;
        try
        {
            TrackerStandIn.Report("target_dialogue", true);
            Engine.Run(9f);
            Assert.Equal("Shall we play, Anna?", GuideText);
            Option(0);   // "How?" is not the answer
            Assert.Equal("The left button wins a level, the right one loses.", GuideText);
            Go();
            Assert.Equal("Shall we play, Anna?", GuideText);
            // After the rewind the wrong option is still there but cannot be pressed again.
            Assert.False(GameObject.Find("Canvas/OptionButtons").transform.GetChild(0).GetComponent<Button>().interactable);
            Option(1);
            Assert.Equal("Let's go!", GuideText);
            // Five more entries reach the end: EndDialogueEvent fires once and the guide's image
            // is gone.
            for (int line = 0; line < 5; line++) Go();
            Assert.Equal(1, ended);
            Assert.Null(GameObject.Find("Canvas/Image"));
        }
        finally { EventServer.EndDialogueEvent -= onEnd; }
    }

    [Fact]
    public void SpeechAndSchoolTargetsStartTheirTalks()
    {
        Enter("EMPTYEXAMPLE");
        string started = "";
        EventServer.StringEvent speech = id => started += "speech:" + id + " ";
        EventServer.StringEvent school = id => started += "school:" + id;
        EventServer.StartSpeechEvent += speech;
        EventServer.StartSchoolEvent += school;
        try
        {
            TrackerStandIn.Report("target_speech", true);
            Engine.Run(9f);
            Assert.Equal("Press W to win each level, or L to give up.", GuideText);
            // The speech target is lost first; the school target then still starts its talk, and
            // both events carry the entered code.
            TrackerStandIn.Report("target_speech", false);
            Engine.Run(0.5f);
            TrackerStandIn.Report("target_school", true);
            Engine.Run(9f);
            Assert.Equal("Press W to win each level, or L to give up.", GuideText);
            Assert.Equal("speech:EMPTYEXAMPLE school:EMPTYEXAMPLE", started);
        }
        finally { EventServer.StartSpeechEvent -= speech; EventServer.StartSchoolEvent -= school; }
    }

    [Fact]
    public void AVideoTargetPlaysAndPausesWhenLost()
    {
        Enter("EMPTYEXAMPLE");
        var player = GameObject.Find("ImageTargetVideo").GetComponentInChildren<MediaPlayerCtrl>();
        TrackerStandIn.Report("target_video", true);
        // One frame after the report is enough for the player to change state.
        Engine.Frame();
        Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, player.GetCurrentState());
        TrackerStandIn.Report("target_video", false);
        Engine.Frame();
        Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED, player.GetCurrentState());
        TrackerStandIn.Report("target_dialogue", true);   // the lost video holds the other targets no longer
        Engine.Run(9f);
        Assert.Equal("Press W to win each level, or L to give up.", GuideText);
    }

    [Fact]
    public void AVideoTargetWithoutItsPlayerStillHoldsTheOtherTargets()
    {
        Enter("EMPTYEXAMPLE");
        Object.Destroy(GameObject.Find("ImageTargetVideo").GetComponentInChildren<MediaPlayerCtrl>());
        // A frame passes after the destroy, so the targets are reported to a scene whose video
        // target has no player.
        Engine.Frame();
        TrackerStandIn.Report("target_video", true);
        TrackerStandIn.Report("target_dialogue", true);
        Engine.Run(9f);
        Assert.Null(GameObject.Find("Canvas/Image"));   // no talk started on top of the video target
    }

    [Fact]
    public void ATargetLostWhileAnotherOnesTalkRunsLeavesThatTalk()
    {
        Enter("GAMEEXAMPLE");
        TrackerStandIn.Report("target_dialogue", true);
        Engine.Run(9f);
        TrackerStandIn.Report("target_speech", true);    // ignored: the dialogue holds the targets
        Engine.Frame();
        TrackerStandIn.Report("target_speech", false);
        Engine.Frame();
        Assert.NotNull(GameObject.Find("Canvas/Image"));
        TrackerStandIn.Report("target_school", true);    // still ignored
        Engine.Frame();
        Option(1);
        Assert.Equal("Let's go!", GuideText);
    }

    [Fact]
    public void TheFirstEntrysGoButtonAdvancesOnlyOnce()
    {
        Enter("GAMEEXAMPLE");
        TrackerStandIn.Report("target_dialogue", true);
        Engine.Run(2f);   // the first entry, which types nothing and waits 5 seconds
        Go();
        Engine.Run(3f);   // past those 5 seconds
        Assert.Equal("Shall we play, Earthling?", GuideText);
        // Three option buttons show that the early press moved on by one entry only, to the
        // question.
        Assert.Equal(3, GameObject.Find("Canvas/OptionButtons").transform.childCount);
        TrackerStandIn.Report("target_dialogue", false);
        TrackerStandIn.Report("target_game", true);       // the game's guide has the same first entry
        Engine.Run(2f);
        Go();
        Engine.Run(3f);
        Assert.Equal("Shall we play, Earthling?", GuideText);
        // The same press on the game's guide starts no game.
        Assert.False(GamesManager.Instance.playing);
    }

    [Fact]
    public void TheFindACodeHintShowsUntilATargetIsFound()
    {
        Enter("EMPTYEXAMPLE");
        // The hint shows from the start, before any report.
        Assert.NotNull(GameObject.Find("Canvas/FindCode/Hint"));
        TrackerStandIn.Report("target_game", true);
        Engine.Frame();
        Assert.Null(GameObject.Find("Canvas/FindCode/Hint"));
        Assert.False(GameObject.Find("Canvas/Logo").GetComponent<Image>().enabled);   // a game target hides the logo
    }
}
