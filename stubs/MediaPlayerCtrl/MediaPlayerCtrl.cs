// Stand-in for Easy Movie Texture's MediaPlayerCtrl, the video player component that
// TutorialSchool and Vuforia/DefaultTrackableEventHandler drive. No video is decoded: it only keeps
// the file name and the player state. Written from the callers for Fenlevel, not the maker's code.
// No Fenlevel script assigns an end-of-video callback (TutorialSchool.videoEnded is called by
// nothing in src/), so there is none here.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public enum MEDIAPLAYER_STATE { NOT_READY, READY, END, PLAYING, PAUSED, STOPPED, ERROR }

    public bool m_bAutoPlay;
    public bool m_bLoop;

    MEDIAPLAYER_STATE state = MEDIAPLAYER_STATE.NOT_READY;
    string fileName;

    public void Load(string strFileName)
    {
        fileName = strFileName;
        state = MEDIAPLAYER_STATE.READY;
        if (m_bAutoPlay) Play();
    }

    public void Play() { state = MEDIAPLAYER_STATE.PLAYING; }
    public void Pause() { state = MEDIAPLAYER_STATE.PAUSED; }
    public void Stop() { state = MEDIAPLAYER_STATE.STOPPED; }
    public MEDIAPLAYER_STATE GetCurrentState() { return state; }
}
