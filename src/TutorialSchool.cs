/*
 * Steps through a short tutorial where each page pairs localized text with a video named tutorial_
 * plus the page index and .mp4, so page 0 plays tutorial_0.mp4. Awake finds the scene objects,
 * builds the text list and loads the first video. nextPage and previousPage move the index and
 * reload both the video and the text. Passing the last page shows the loading image, raises
 * EndTutorial and loads scene 1. The localizer event rebuilds the text list.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TutorialSchool : MonoBehaviour
{
    public GameObject videoPanel;
    public GameObject loadingImage;
    public GameObject nextBtn;
    public Text textPanel;
    /// <summary>
    /// Page texts, filled only by updateTutorialText; their count sets totalPages.
    /// </summary>
    private ArrayList text;
    private int pages;
    private int currentPage;
    private int totalPages;
    private MediaPlayerCtrl videoControler;

    private void Awake()
    {
        currentPage = 0;

        videoPanel = GameObject.Find("Canvas/videoPanel").gameObject;
        loadingImage = GameObject.Find("Canvas/LoadingImage").gameObject;
        loadingImage.SetActive(false);
        nextBtn = GameObject.Find("Canvas/Next").gameObject;

        videoControler = GameObject.Find("Canvas/videoPanel/VideoManager_tutorial").GetComponent<MediaPlayerCtrl>();

        textPanel = GameObject.Find("Canvas/TextBackground/ExplanationText").GetComponent<Text>();
        
        // Must run before the next two lines, which read the list and its count.
        updateTutorialText();

        textPanel.text = text[currentPage].ToString();
        totalPages = text.Count;

        Debug.Log("LOOKING FOR VIDEO ON: tutorial_" + currentPage + ".mp4");
        videoControler.Load("tutorial_" + currentPage + ".mp4");
    }

    void Start()
    {
        EventServer.EndLocalizerEvent += updateTutorialText;
    }


    public void videoEnded()
    {
        Debug.Log("END");
        nextBtn.GetComponent<Button>().interactable = true;
    }

    public void nextPage()
    {
        currentPage += 1;

        // With three texts, pages 0 to 2 play videos; the step from 2 to 3 equals totalPages and
        // leaves the tutorial instead of indexing the list.
        if (currentPage == totalPages)
        {
            //Se carga la pantalla de cámara
            loadingImage.SetActive(true);
            EventServer.EndTutorial();
            transform.GetComponent<LoadOnClick>().LoadScene(1);
        }
        else {
            Debug.Log("LOOKING FOR VIDEO ON: /tutorial_" + currentPage + ".mp4");
            videoControler.Load("tutorial_" + currentPage + ".mp4");

            Debug.Log("VIDEO ESTADO1: " + videoControler.GetCurrentState());
            videoControler.Play();
            videoControler.m_bAutoPlay = true;
            videoControler.m_bLoop = true;
            Debug.Log("VIDEO ESTADO2: " + videoControler.GetCurrentState());

            textPanel.text = text[currentPage].ToString();
        }

    }

    public void previousPage()
    {

        currentPage -= 1;
        videoControler.Load("tutorial_" + currentPage + ".mp4");
        
        Debug.Log("VIDEO ESTADO1: " + videoControler.GetCurrentState());

        videoControler.Play();
        videoControler.m_bAutoPlay = true;
        videoControler.m_bLoop = true;
        Debug.Log("VIDEO ESTADO2: " + videoControler.GetCurrentState());
        textPanel.text = text[currentPage].ToString();
        
    }

    public void updateTutorialText()
    {
        // The list is rebuilt only in the Tutorial_schools scene; elsewhere the previous list
        // stays as it was.
        if (Application.loadedLevelName.Equals("Tutorial_schools"))
        {
            text = new ArrayList();
            // Keys 1 and 2 are not used, so the three pages map to keys 0, 3 and 4.
            text.Add(Persistent.TranslateText("key_tutorialApp_school_text_0"));
            text.Add(Persistent.TranslateText("key_tutorialApp_school_text_3"));
            text.Add(Persistent.TranslateText("key_tutorialApp_school_text_4"));
        }
    }

    void OnEnabled()
    {
        EventServer.EndLocalizerEvent += updateTutorialText;
    }

    // Start listens to the localizer; the tutorial stops listening when its scene goes.
    void OnDestroy()
    {
        EventServer.EndLocalizerEvent -= updateTutorialText;
    }

}
