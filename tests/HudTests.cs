/*
 * Runs TimerUI and FindQRCanvasScript on bare GameObjects through Engine.Run, as the frame loop
 * drives them. The tests check the fill and the callback against elapsed time, and the hint's
 * delays after tracking starts, a marker is found and a marker is lost.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>In-game widgets run through the frame loop as in a game.</summary>
public class HudTests : EngineTest
{
    /// <summary>
    /// Assigns the fill image and both audio sources before Init, since the timer uses them as it
    /// runs.
    /// </summary>
    static TimerUI NewTimer()
    {
        var go = new GameObject("Timer");
        var timer = go.AddComponent<TimerUI>();
        timer.timerFill = new GameObject("Fill").AddComponent<Image>();
        timer.ticksfx = go.AddComponent<AudioSource>();
        timer.endTimesfx = new GameObject("End").AddComponent<AudioSource>();
        return timer;
    }

    [Fact]
    public void TimerCountsDownAndCallsBackOnce()
    {
        var timer = NewTimer();
        int calls = 0;
        timer.Init(2f, () => calls++);
        timer.StartTimer();
        // After 1 s of a 2 s timer the fill is about 0.5. After 3 s in all the callback has run
        // exactly once.
        Engine.Run(1f);
        Assert.InRange(timer.timerFill.fillAmount, 0.45f, 0.55f);
        Assert.Equal(0, calls);
        Engine.Run(2f);
        Assert.Equal(1, calls);
    }

    [Fact]
    public void StoppedTimerResumesWhereItStopped()
    {
        var timer = NewTimer();
        timer.Init(4f);
        timer.StartTimer();
        // One second of 4 s leaves a fill of 0.75. It holds through the 2 s stop, and one more
        // second after resuming gives 0.5.
        Engine.Run(1f);
        timer.StopTimer();
        Engine.Run(2f);
        Assert.InRange(timer.timerFill.fillAmount, 0.7f, 0.8f);
        timer.StartTimer();
        Engine.Run(1f);
        Assert.InRange(timer.timerFill.fillAmount, 0.45f, 0.55f);
    }

    [Fact]
    public void FindCodeHintShowsOneSecondAfterTrackingStartsHidesOnAMarkerAndWaitsEightSecondsAfterALoss()
    {
        var hint = new GameObject("FindQR");
        hint.SetActive(false);
        var finder = new GameObject("Canvas").AddComponent<FindQRCanvasScript>();
        finder.findQRUI = hint;
        Engine.Run(2f);
        Assert.False(hint.activeSelf);          // not tracking yet
        finder.StartTracking();
        Engine.Run(0.5f);
        Assert.False(hint.activeSelf);
        Engine.Run(1f);
        Assert.True(hint.activeSelf);
        finder.TrackingFound("marker");
        Engine.Run(1.5f);
        Assert.False(hint.activeSelf);
        finder.TrackingLost("marker");
        // The first loss, the marker found again 2 s later, then lost again at 3 s: 6 s after the
        // last loss the hint is still hidden, and 8.5 s after it the hint shows.
        Engine.Run(2f);
        finder.TrackingFound("marker");     // found again before the hint's 8 seconds
        Engine.Run(1f);
        finder.TrackingLost("marker");
        Engine.Run(6f);
        Assert.False(hint.activeSelf);      // 8 seconds from the last loss, not the first
        Engine.Run(2.5f);
        Assert.True(hint.activeSelf);
    }
}
