// Stand-in for Easy Movie Texture's MediaPlayerCtrl, the video player component that
// TutorialSchool and Vuforia/DefaultTrackableEventHandler drive. No video is decoded: it only keeps
// the file name and the player state. Written from the callers for Fenlevel, not the maker's code.
// A playing video ends after videoSeconds of game time (stand-in only: there is no real video
// length); onEnd, set by the scene, is what the end of a video tells (TutorialSchool.videoEnded).
using UnityEngine;
using UnityEngine.Events;

public class MediaPlayerCtrl : MonoBehaviour
{
    public enum MEDIAPLAYER_STATE { NOT_READY, READY, END, PLAYING, PAUSED }

    public bool m_bAutoPlay;
    public bool m_bLoop;

    public float videoSeconds = 3f;
    public UnityEvent onEnd = new UnityEvent();

    MEDIAPLAYER_STATE state = MEDIAPLAYER_STATE.NOT_READY;
    string fileName;
    float played;

    public void Load(string strFileName)
    {
        fileName = strFileName;
        played = 0f;
        state = MEDIAPLAYER_STATE.READY;
        if (m_bAutoPlay) Play();
    }

    public void Play() { state = MEDIAPLAYER_STATE.PLAYING; }
    public void Pause() { state = MEDIAPLAYER_STATE.PAUSED; }
    public MEDIAPLAYER_STATE GetCurrentState() { return state; }

    void Update()
    {
        if (state != MEDIAPLAYER_STATE.PLAYING) return;
        played += Time.deltaTime;
        if (played < videoSeconds) return;
        played = 0f;
        if (!m_bLoop) state = MEDIAPLAYER_STATE.END;
        onEnd.Invoke();
    }
}
