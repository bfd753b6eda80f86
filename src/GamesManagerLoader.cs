using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The AR scene's GamesManager object: it holds what the games and the guide reach through
/// GamesManager.Instance.ManagerLoader, runs their coroutines, and loads the current mission
/// (Persistent.Instance.Mission) when the scene starts. The loading starts in Awake, so the guide's
/// interactions are read before any Start (BenvingudaTut's) reads them.
/// </summary>
public class GamesManagerLoader : MonoBehaviour
{
    public GameObject Fenlevel;
    public GameObject image;
    public GameObject ARCamera;
    public GameObject loadingBar;
    public GameObject GameMark;
    public GameObject Canv;
    public Text screenText;

    void Awake()
    {
        new GamesManager(this);
        Persistent.Instance.gameScene = true;
        StartCoroutine(GamesManager.Instance.LoadMission(Persistent.Instance.Mission));
    }

    void OnDestroy()
    {
        Persistent.Instance.gameScene = false;
        // The targets' content lock goes with the scene, so the next AR scene's targets are heard.
        Persistent.Instance.dialog = false;
        if (GamesManager.Instance.assetBundle)
            GamesManager.Instance.assetBundle.Unload(true);
    }
}
