/*
 * Responds to tracking changes for one target. When the target is detected or tracked, it shows
 * the target's child renderers and colliders and starts content chosen by the target's type in
 * Persistent.Instance.versionConfig: dialogue, game, video, speech or school. When tracking is
 * lost in a game scene, it undoes that content. Persistent.Instance.dialog acts as a lock shared
 * by all targets: a found target does nothing while the lock is set, and each content case sets
 * it. holdsDialog records whether this target took the lock, so this class releases it only when
 * the holder is lost. Start must register the handler before any callbacks arrive.
 */
using UnityEngine;
using DG.Tweening;

namespace Vuforia
{
    /// <summary>
    /// A custom handler that implements the ITrackableEventHandler interface.
    /// </summary>
    public class DefaultTrackableEventHandler : MonoBehaviour,
                                                ITrackableEventHandler
    {
        #region PRIVATE_MEMBER_VARIABLES

        /// <summary>
        /// Receives this target's trackable name on every handled find and loss, after the lock
        /// check in each direction.
        /// </summary>
        public QRInterfaceFindManager qrInterfaceManager;
        private TrackableBehaviour mTrackableBehaviour;
        /// <summary>
        /// Hidden in Start and shown when dialogue, game, speech or school content starts. It is
        /// hidden again when that content is lost.
        /// </summary>
        public GameObject Image;
        public GameObject tresD;
        public GameObject Fenlevel;
        public GameObject FenlevelGame;
        public Controller control;
        public GameObject ReciCanva ;
        /// <summary>
        /// On loss of dialogue, speech or school content, both its sprite and its animator
        /// controller are cleared.
        /// </summary>
        public GameObject ssprite ;
        public GameObject spriteOk ;
        public GameObject scrollerC;
        /// <summary>
        /// Optional. It is hidden on game loss only when assigned.
        /// </summary>
        public GameObject tutCanv;

        /// <summary>
        /// True from the moment game content starts until that content is lost.
        /// </summary>
        private bool game = false;
        private bool firstgame = true;
        // True while this target's content holds Persistent.Instance.dialog.
        private bool holdsDialog = false;

        #endregion // PRIVATE_MEMBER_VARIABLES

        #region UNTIY_MONOBEHAVIOUR_METHODS

        void Start()
        {
            // If the object has no TrackableBehaviour, the handler is never registered and Image
            // keeps its scene state.
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
                Image.SetActive(false);
            }
        }

        #endregion // UNTIY_MONOBEHAVIOUR_METHODS
        #region PUBLIC_METHODS

        /// <summary>
        /// Implementation of the ITrackableEventHandler function called when the
        /// tracking state changes.
        /// </summary>
        public void OnTrackableStateChanged(
                                        TrackableBehaviour.Status previousStatus,
                                        TrackableBehaviour.Status newStatus)
        {
            // DETECTED, TRACKED and EXTENDED_TRACKED count as found. Any other status counts as
            // lost only when Persistent.Instance.gameScene is true; otherwise it is ignored.
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                newStatus == TrackableBehaviour.Status.TRACKED ||
                newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
            {
                OnTrackingFound();
            }
            else if(Persistent.Instance.gameScene)
            {
                OnTrackingLost();
            }
        }

        #endregion // PUBLIC_METHODS

        #region PRIVATE_METHODS


        private void OnTrackingFound()
        {

            // While any target holds the lock, a newly found target returns here without enabling
            // its renderers. It stays hidden until the lock is released and Vuforia reports it
            // found again.
            if(Persistent.Instance.dialog)
                return;

            // The true argument also collects components on inactive children, so their components
            // are enabled too.
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
            qrInterfaceManager.TrakingFound(mTrackableBehaviour.TrackableName);
            Debug.Log("[Fenlevel] OnTraking Find: "+mTrackableBehaviour.TrackableName); // log qrcode

            // Enable rendering:
            foreach (Renderer component in rendererComponents)
                component.enabled = true;

            // Enable colliders:
            foreach (Collider component in colliderComponents)
                component.enabled = true;
            // Nu stays null when there is no direct child named "Fenlevel". The Dialogue, Game,
            // Speech and School cases need that child.
            GameObject Nu = null;
            Transform newTF = transform.Find("Fenlevel");
            if (newTF)
            {
                Nu = newTF.gameObject;
            }
            // The trackable name picks the case, and the loss handler looks the type up again the
            // same way.
            switch (Persistent.Instance.versionConfig.GetTrackedType(mTrackableBehaviour.TrackableName))
            {
                
                case VersionConfigData.TrackableType.Dialogue:
                    {
                        FenlevelBehavior NU= (FenlevelBehavior)Nu.GetComponent(typeof(FenlevelBehavior));
                        // Dialogue passes 0, Speech passes 1 and School passes 2 to the same
                        // initFenlevelBehavior call.
                        NU.initFenlevelBehavior(0);
                        Image.SetActive(true);
                        Persistent.Instance.dialog = true;
                        EventServer.StartDialogue(Persistent.Instance.Mission);	
                        break;
                    }

                case VersionConfigData.TrackableType.Game:
                    {
                        // The logo is hidden before anything else. This requires the "Canvas"
                        // lookup in HideFenlevelLogo to succeed.
                        HideFenlevelLogo();
                        Persistent.Instance.dialog = true;
                        game = true;
                        FenlevelBehavTut NU = (FenlevelBehavTut)Nu.GetComponent(typeof(FenlevelBehavTut));
                        // When GamesManager is not already playing, the tutorial behaviour is
                        // started and Image is shown. Otherwise initjoc is called and Image is
                        // left as it is.
                        if (!GamesManager.Instance.playing)
                        {
                            NU.initFenlevelBehavior();
                            Image.SetActive(true);
                            Persistent.Instance.dialog = true;
                        }
                        else
                        {
                            NU.initjoc();
                        }
                        break;
                    }

                case VersionConfigData.TrackableType.Video:
                    {
                        Debug.Log("[Fenlevel] video Found");
                        // GameObject.Find returns only an active object named "ImageTargetVideo",
                        // and that object is required. Playback starts only when a MediaPlayerCtrl
                        // is among its children, but the lock is taken either way.
                        GameObject player = GameObject.Find("ImageTargetVideo");
                        MediaPlayerCtrl scMedia = player.GetComponentInChildren<MediaPlayerCtrl>();
                        if (scMedia != null)
                        {
                            EventServer.StartVideo(Persistent.Instance.Mission);
                            scMedia.Play();
                            scMedia.m_bAutoPlay = true;
                        }
                        Persistent.Instance.dialog = true;
                        break;
                    }

                case VersionConfigData.TrackableType.Speech:
                    {
                        EventServer.StartSpeech(Persistent.Instance.Mission);
                        FenlevelBehavior NU = (FenlevelBehavior)Nu.GetComponent(typeof(FenlevelBehavior));
                        NU.initFenlevelBehavior(1);
                        Image.SetActive(true);
                        Persistent.Instance.dialog = true;
                        break;
                    }

                case VersionConfigData.TrackableType.School:
                    {
                        FenlevelBehavior NU = (FenlevelBehavior)Nu.GetComponent(typeof(FenlevelBehavior));
                        NU.initFenlevelBehavior(2);
                        Image.SetActive(true);
                        Persistent.Instance.dialog = true;
                        EventServer.StartSchool(Persistent.Instance.Mission);
                        break;
                    }

                case VersionConfigData.TrackableType.Web:
                case VersionConfigData.TrackableType.None:
                default:
                    break;
            }
            // The lock was clear on entry, so this is true only when this call took it. For
            // example, a Web target leaves dialog false, so holdsDialog is false and its later
            // loss returns early without hiding anything.
            holdsDialog = Persistent.Instance.dialog;
        }

        private void OnTrackingLost()
        {
            // Losing a target does nothing unless its own content holds the lock. Renderers and
            // colliders are hidden only in that case.
            if (!holdsDialog)
                return;
            // Cleared before any other work, so a second loss callback for the same target does
            // nothing.
            holdsDialog = false;

            // Hides the same set of renderers and colliders that OnTrackingFound enabled, inactive
            // children included.
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
            qrInterfaceManager.TrakingLost(mTrackableBehaviour.TrackableName);
            Debug.Log("[Fenlevel] OnTraking Lost: " + mTrackableBehaviour.TrackableName); // log qrcode

            // Disable rendering:
            foreach (Renderer component in rendererComponents)
                component.enabled = false;

            // Disable colliders:
            foreach (Collider component in colliderComponents)
                component.enabled = false;

            // This assumes the trackable's type is unchanged since it was found; otherwise a
            // different case would run.
            switch (Persistent.Instance.versionConfig.GetTrackedType(mTrackableBehaviour.TrackableName))
            {
                
                case VersionConfigData.TrackableType.Dialogue:
                    {
                        // Find is used without a check here, so a direct child named "Fenlevel" is
                        // required.
                        GameObject Nu = transform.Find("Fenlevel").gameObject;
                        FenlevelBehavior NU = (FenlevelBehavior)Nu.GetComponent(typeof(FenlevelBehavior));
                        NU.stopFenlevelBehavior();
                        Image.SetActive(false);
                        // Releasing the lock lets the next found target start its own content.
                        Persistent.Instance.dialog = false;
                        ssprite.GetComponent<SpriteRenderer>().sprite = null;
                        ssprite.GetComponent<Animator>().runtimeAnimatorController = null;
                        break;                        
                    }
                case VersionConfigData.TrackableType.Game:
                    {
                        // Restores the logo that HideFenlevelLogo hid when the game started.
                        ShowFenlevelLogo();
                        game = false;
                        if(tutCanv)
                        {
                            tutCanv.SetActive(false);
                        }
                        GameObject Nu = transform.Find("Fenlevel").gameObject;
                        FenlevelBehavTut NU = (FenlevelBehavTut)Nu.GetComponent(typeof(FenlevelBehavTut));
                        NU.stopFenlevelBehavior();
                        Image.SetActive(false);
                        Persistent.Instance.dialog = false;
                        // Game state is switched off before the loader's buttons are reset.
                        GamesManager.Instance.SetGameActive(false);
                        // These buttons belong to the GamesManager loader's Fenlevel, not to this
                        // target's child.
                        GamesManager.Instance.ManagerLoader.Fenlevel.GetComponent<FenlevelBehavTut>().backbutton.SetActive(true);
                        // The stop button is hidden and the back button shown again.
                        GamesManager.Instance.ManagerLoader.Fenlevel.GetComponent<FenlevelBehavTut>().gamestopbutton.SetActive(false);
                        break;                        
                    }

                case VersionConfigData.TrackableType.Video:
                    {
                        GameObject player = GameObject.Find("ImageTargetVideo");
                        MediaPlayerCtrl scMedia = player.GetComponentInChildren<MediaPlayerCtrl>();
                        if (scMedia != null)
                        {
                            // The player is paused and EndVideo is reported only when a player
                            // exists. The lock is released regardless.
                            scMedia.Pause();
                            EventServer.EndVideo(Persistent.Instance.Mission);
                        }
                        Persistent.Instance.dialog = false;

                        break;
                    }

                case VersionConfigData.TrackableType.Speech:
                    {
                        GameObject Nu = transform.Find("Fenlevel").gameObject;
                        FenlevelBehavior NU = (FenlevelBehavior)Nu.GetComponent(typeof(FenlevelBehavior));
                        NU.stopFenlevelBehavior();
                        Image.SetActive(false);
                        Persistent.Instance.dialog = false;
                        ssprite.GetComponent<SpriteRenderer>().sprite = null;
                        ssprite.GetComponent<Animator>().runtimeAnimatorController = null;
                        break;
                    }

                case VersionConfigData.TrackableType.School:
                    {
                        GameObject Nu = transform.Find("Fenlevel").gameObject;
                        FenlevelBehavior NU = (FenlevelBehavior)Nu.GetComponent(typeof(FenlevelBehavior));
                        NU.stopFenlevelBehavior();
                        Image.SetActive(false);
                        Persistent.Instance.dialog = false;
                        ssprite.GetComponent<SpriteRenderer>().sprite = null;
                        ssprite.GetComponent<Animator>().runtimeAnimatorController = null;
                        // EndSchool is reported only after the behaviour has stopped and the
                        // sprite has been cleared.
                        EventServer.EndSchool(Persistent.Instance.Mission);
                        break;
                    }

                case VersionConfigData.TrackableType.Web:
                case VersionConfigData.TrackableType.None:
                default:
                    break;
            }
        }

        private void HideFenlevelLogo()
        {
            // Requires an active object named "Canvas" that has a FenlevelLogoBehavior among its
            // children.
            FenlevelLogoBehavior NL = GameObject.Find("Canvas").GetComponentInChildren<FenlevelLogoBehavior>();
            NL.HideLogo();
        }

        /// <summary>
        /// Uses the same "Canvas" lookup and requirements as HideFenlevelLogo.
        /// </summary>
        private void ShowFenlevelLogo()
        {
            FenlevelLogoBehavior NL = GameObject.Find("Canvas").GetComponentInChildren<FenlevelLogoBehavior>();
            NL.ShowLogo();
        }
        #endregion // PRIVATE_METHODS
    }
}
