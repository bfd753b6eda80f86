/*
 * Runs a tutorial dialogue before and after a minigame. A character plane fades in, entries from
 * behavior are typed out one by one with a jittering voice clip, and buttons built from each
 * entry's options decide the next step. initFenlevelBehavior starts the run after a short delay,
 * and SeguentLocucio shows one entry per call and advances the shared locNumber. An option index
 * of 1 hands control to the game through initjoc. The last offset entries are held back until
 * finish points locNumber into them and sets offset to 0. Timers and buttons all share locNumber,
 * and each click or timer starts a fresh SeguentLocucio.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SolsaVo;
using UnityEngine.UI;

public class FenlevelBehavTut : MonoBehaviour 
{
	public Animator animator;

	public GameObject SideSprite;
	private GameObject GamePassed;

	public List<BehaviorData> behavior;
	public GameObject FenlevelCanvas;
	public GameObject rita2;

	public Text FenlevelText;
	public GameObject Button;
	public GameObject buttonPrefab;
	public GameObject buttonOkPrefab;
	public GameObject buttonGoPrefab;
	public GameObject optionButtons;
	public GameObject backbutton;
	public GameObject gamestopbutton;
	/// <summary>
	/// Stays true until the intro hands over to the game. The end-of-entries branch starts the game
	/// only while it is true, so the game starts once per run.
	/// </summary>
	private bool firstInt = true;
	/// <summary>
	/// Number of trailing behavior entries kept out of the normal run. initFenlevelBehavior reads
	/// it from the game data and finish resets it to 0.
	/// </summary>
	private int offset = 4;

	public RuntimeAnimatorController controller;

	public AudioClip veuGlobal;
	public GameObject SpriteCanvas;
	public GameObject SpritePanel;
	public List<AudioClip> veus;
	public AudioClip interference;
	public AudioSource aSource;
	public int locNumber;
	public string aux;

	public float lerpMoving;
	public Image TextPanel;
	public GameObject Next;
	/// <summary>
	/// Set by finish on a non-zero result so that the entry after the typed one supplies the
	/// buttons. It is cleared after one use.
	/// </summary>
	private bool good;
	private bool moved;
	/// <summary>
	/// Set once the game has ended through option index 2, so the end branch also fades the
	/// character out.
	/// </summary>
	private bool forcequit;

	public int canvasEditorWidth=619;
	public int canvasEditorHeight=387;
	private string code;
	// True while the first entry waits for its timed advance; a button that advances first
	// clears it.
	private bool firstWaiting;


	/// <summary>
	/// Starts with the character plane fully transparent and all dialogue UI hidden, and stores a
	/// default player name for the &amp; placeholder when none is saved.
	/// </summary>
	private void Awake()
	{
		Color alpha = new Color (1, 1, 1, 0);
		SideSprite.SetActive (false);
		this.transform.Find("Plane006").transform.GetComponent<Renderer> ().material.color = alpha;
		optionButtons.SetActive(false);
		GamesManager.FenlevelIsTalking(false);
		TextPanel.enabled=false;
		Next.SetActive(false);
		if (string.IsNullOrEmpty (PlayerPrefs.GetString ("name"))) 
		{
			PlayerPrefs.SetString ("name", "terrícola");
		}
	}


	public void initFenlevelBehavior()
	{
		// The tilt is applied only the first time because Rotate adds to the current rotation, so
		// each later run would tilt the character further.
		if (Persistent.Instance.InteractionsTut [0].rita == "si") {
			rita2.SetActive (true);
			if (!moved) {
				this.transform.Rotate (new Vector3 (-35, 0, 0));
				moved = true;
			}
		}
		firstInt = true;
		GamesManager.Instance.ManagerLoader.Fenlevel.SetActive (true);
		StartCoroutine (FadeTo (1, 1));
		optionButtons.SetActive(false);
		GamesManager.FenlevelIsTalking(true);
		TextPanel.enabled=false;
		Next.SetActive(false);
		StartCoroutine(InitLocucio(1.5f));
		code = Persistent.Instance.Mission;
		// Reading offset after InitLocucio has started still works, because that coroutine waits
		// 1.5 seconds before any entry is read.
		this.offset = GamesManager.Instance.currentGame.GetGameData ().ReturnGuanyar ();
	}

	public void stopFenlevelBehavior()
	{
		StopAllCoroutines ();
		RemoveButtons();
		FenlevelText.text = string.Empty;
		this.DesactivaAnimacio ();
		Color alpha = new Color (1, 1, 1, 0);
		this.transform.Find("Plane006").transform.GetComponent<Renderer>().material.color = alpha;
	}

	private IEnumerator InitLocucio(float waitTime)
	{
		yield return new WaitForSeconds (waitTime);
		// Starting from -1 makes the first increment in SeguentLocucio land on entry 0.
		locNumber=-1;
		StartCoroutine (SeguentLocucio (0));
		forcequit = false;
	}

	private IEnumerator SeguentLocucio(int loc)
	{
		yield return SeguentLocucio (loc, null);
	}

	/// <summary>
	/// Shows the next entry, or starts or ends the game. loc is the option index the player picked
	/// and selects the sprite, text, animation and duration inside the entry. Index 1 goes straight
	/// to the game, and index 2 ends it after the entry is shown. Each entry's arrays therefore
	/// need at least as many items as the entry has options.
	/// </summary>
	private IEnumerator SeguentLocucio(int loc, string nextText)
	{
		firstWaiting = false;
		RemoveButtons();
		this.DesactivaAnimacio ();
		locNumber++;
		if (loc == 1) {
			this.initjoc ();
			firstInt = false;
		} else if (locNumber < behavior.Count - offset) {

			// A sprite name that is empty or a single space means no picture for this step. The
			// panels are hidden first so that a picture from the previous entry does not stay up.
			aux = behavior[locNumber].getSpriteT()[loc];
			SpritePanel.SetActive (false);
			SpriteCanvas.SetActive (false);
			if (aux != " " && aux != string.Empty) {
				
				FenlevelAssetLoader nal = new FenlevelAssetLoader ();
				// The load runs on the manager's loader object, and this coroutine waits for it
				// before showing the sprite.
				CoroutineWithData cr = new CoroutineWithData (GamesManager.Instance.ManagerLoader, 
					nal.LoadAssetFromResourcesOrAssetBundle<Sprite> (aux, GamesManager.Instance.assetBundle));
				yield return cr.coroutine;
				Sprite auxiliar = cr.result as Sprite;

				SpriteCanvas.SetActive (true);
				SpritePanel.SetActive (true);
				SpriteCanvas.GetComponent<Image> ().overrideSprite = auxiliar;
			}
			// Text passed in by finish replaces the entry's own text.
			string Aux = ((nextText != null) ? nextText : behavior[locNumber].getTextT()[loc]);
			string Aux2 = string.Empty;

			aSource.clip = veuGlobal;

			int VoiceOk = 0;

			if (behavior[locNumber].getAnimationT()[loc] != "idle")
			{
				string Anim = behavior[locNumber].getAnimationT()[loc];
				animator.SetBool(Anim, true);
			}
			// The first entry types nothing. Wait shows Next and advances after 5 seconds, unless
			// its button advances first.
			if (locNumber == 0) {
				TextPanel.enabled = false;
				optionButtons.SetActive (false);
				GamesManager.FenlevelIsTalking (false);
				firstWaiting = true;
				StartCoroutine(Wait(5f));
			} 
			else {
					// Every & becomes the stored player name. Aux2 stays empty when the text has
					// no &, so the original text is kept.
					for (var c = 0; c < Aux.Length; c++)
					{
						if (Aux [c] == '&') {
							Aux2 = Aux.Replace ("&", PlayerPrefs.GetString ("name"));
						}
					}
					if (Aux2 != string.Empty ) {
						Aux = Aux2;
					}
					aSource.Play ();
				GamesManager.FenlevelIsTalking (true);
					TextPanel.enabled = true;

					int i = 0;
					// Typewriter loop that shows one more character every 0.03 seconds. x runs up
					// to Aux.Length inclusive so the last pass shows the whole string. Every
					// second space mutes the voice for 0.2 seconds, and every second character
					// nudges the pitch by up to 0.1, kept between 0.5 and 0.8. Holding the left
					// mouse button jumps x to the end and shows the full text at once.
					for (int x = 0; x <= Aux.Length; x++)
					{
						if (x != Aux.Length && Aux [x] == ' ') {
							i++;
							if (i == 2) {
								aSource.mute = true;
								StartCoroutine (WaitVoice());
								i = 0;
							}
						}
						if (VoiceOk == 2)
						{
							aSource.pitch += Random.Range(0.1f, -0.1f);
							if (aSource.pitch > 0.8f)
							{
								aSource.pitch = 0.8f;
							}
							if (aSource.pitch < 0.5f)
							{
								aSource.pitch = 0.5f;
							}
							VoiceOk = 0;
						}
						VoiceOk++;
						if (Input.GetMouseButton(0))
						{
							x = Aux.Length;
						}
						FenlevelText.text = Aux.Substring(0, x);
						yield return new WaitForSeconds(0.03f);
					}
				// Moves to the entry after the typed one so that its options build the buttons, as
				// set up by finish.
				if (good) 
				{
					locNumber++;
					good = false;
				}
					aSource.Stop ();
			}
			ManageOptionButtons ();
			StartCoroutine(MostraOpcions(behavior[locNumber].getDurationT()[loc]));
			// More than one option gives choice buttons. A single option gives one Go or Ok
			// button, and Next is also shown once finish has set offset to 0.
			if (behavior [locNumber].getOptionsT ().Count > 1) {
				CreateOptionButtons ();
			}  else  {
				if (offset == 0) {
					Next.SetActive (true);
				}
				CreateButtonGoOk ();
			}

			// Option index 2 ends the game only after its entry has been shown and its buttons
			// built.
			if (loc == 2) {
				EventServer.EndGame (Persistent.Instance.Mission);
				forcequit = true;
				firstInt = false;
				stopjoc ();
				GamesManager.Instance.ManagerLoader.image.SetActive (false);
				SideSprite.SetActive (false);
				StartCoroutine (FadeTo (0, 1));
				FenlevelText.text = string.Empty;

			}
		}
		else {
			// Past the last allowed entry. After a forced end the character fades out, and if the
			// intro has not yet started the game it starts it now.
			if (forcequit) {
				GamesManager.Instance.ManagerLoader.image.SetActive (false);
				SideSprite.SetActive (false);
				StartCoroutine (FadeTo (0, 1));
				FenlevelText.text = string.Empty;
				rita2.SetActive (false);
			}
			if (firstInt) {
				this.initjoc ();
				firstInt = false;
			}
			SpriteCanvas.SetActive(false);
			SpritePanel.SetActive(false);
		}
	}

	private void ManageOptionButtons()
	{
		if (behavior [locNumber].getOptionsT ().Count > 1) {
			optionButtons.SetActive (true);
		} else {
			optionButtons.SetActive (false);
		}
	}

	private IEnumerator MostraLocucio(float waitTime)
	{
		yield return new WaitForSeconds (waitTime);
		this.DesactivaAnimacio ();
		StartCoroutine (SeguentLocucio (0));
	}

	private IEnumerator MostraOpcions(float waitTime)
	{
		yield return new WaitForSeconds (waitTime);
	}


	/// <summary>
	/// Resets the character by setting every animator parameter to false as a bool, before the next
	/// entry sets its own.
	/// </summary>
	public void DesactivaAnimacio()
	{ 
		AnimatorControllerParameter[] parameters = animator.parameters;
		foreach (AnimatorControllerParameter param in parameters)
		{
			animator.SetBool(param.name, false);
		}
	}

	public void CreateButtonGoOk()
	{
		GameObject auxiliar;
				// The first option picks the button: Seguent gives a Go button and Fi gives an Ok
				// button. Both advance with option index 0, and any other value adds no button.
				if (behavior [locNumber].getOptionsT () [0] == "Seguent") {
					auxiliar = Instantiate (buttonGoPrefab) as GameObject;
					auxiliar.GetComponent<Button> ().onClick.AddListener (() => {
					StartCoroutine (SeguentLocucio (0));
					});
					auxiliar.transform.SetParent (FenlevelCanvas.transform.Find ("Image").transform.Find ("Buttons").transform, false);
				} else if (behavior [locNumber].getOptionsT () [0] == "Fi") {
					auxiliar = Instantiate (buttonOkPrefab) as GameObject;
					auxiliar.GetComponent<Button> ().onClick.AddListener (() => {
					StartCoroutine (SeguentLocucio (0));
					});
					auxiliar.transform.SetParent (FenlevelCanvas.transform.Find ("Image").transform.Find ("Buttons").transform, false);
				}
	}

	public void CreateOptionButtons()
	{
		for (int j = 0; j < behavior[locNumber].getOptionsT().Count; ++j) {
			// An empty option text makes no button but keeps its index, so later buttons still
			// pass their own position.
			if (behavior [locNumber].getOptionsT () [j].ToString () != string.Empty) {
				// Each button captures its own copy of j. Capturing j directly would give every
				// button the loop's final value.
				int iForDelegate = j;
				CreateOptionButton (GameObject.Find ("OptionButtons").GetComponent<RectTransform> (), behavior [locNumber].getOptionsT () [j], () => {
					StartCoroutine (SeguentLocucio (iForDelegate));
				});
			}
		}
	}

	public void CreateOptionButton(RectTransform panel, string text, UnityEngine.Events.UnityAction method)
	{
		GameObject button = (GameObject)Instantiate (buttonPrefab);
		button.transform.SetParent(panel, false);		
		button.transform.Find ("Text").GetComponent<Text> ().text = text;
		button.GetComponent<Button> ().onClick.AddListener (method);
	}

	/// <summary>
	/// Clears buttons from both the options panel and the Canvas/Image/Buttons container. The local
	/// variable hides the optionButtons field, so the field is reached through this. The children
	/// are listed now, so buttons created later in the same frame are not removed.
	/// </summary>
	public void RemoveButtons()
	{
		GameObject optionButtons = GameObject.Find ("Canvas/Image/Buttons");
		if (GetComponent<AudioSource> ().isPlaying) {
			GetComponent<AudioSource> ().Stop ();
		}
		if (this.optionButtons != null) {
			foreach (Transform child in this.optionButtons.transform) {
				Destroy (child.gameObject);
			}
		}

		if (optionButtons != null) {
			foreach (Transform child in optionButtons.transform) {
				Destroy (child.gameObject);
			}
		}

	}

	private IEnumerator PlayInterference(float waitTime)
	{
		yield return new WaitForSeconds (waitTime);
		if (GetComponent<AudioSource> ().isPlaying) {
			GetComponent<AudioSource> ().Stop ();
		}
		GetComponent<AudioSource> ().clip = interference;
		GetComponent<AudioSource> ().Play ();
	}

	/// <summary>
	/// Fades the character plane from its current alpha to aValue over aTime seconds while the
	/// interference clip plays. Random noise of up to 0.4 added to t makes the fade flicker; Lerp
	/// clamps t, and the final assignment sets the exact target. Fading to 0 also hides rita2.
	/// </summary>
	IEnumerator FadeTo(float aValue, float aTime)
	{
		StartCoroutine (PlayInterference (0));
		float alpha = this.transform.Find("Plane006").transform.GetComponent<Renderer>().material.color.a;
		for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / aTime)
		{
			float noise = Random.Range(-0.4f, 0.4f);
			Color newColor = new Color(1, 1, 1, Mathf.Lerp(alpha, aValue, t + noise));
			this.transform.Find("Plane006").transform.GetComponent<Renderer>().material.color = newColor;
			yield return null;
		}
		Color newColor2 = new Color(1, 1, 1, aValue);
		if (aValue == 0) {
			rita2.SetActive (false);
		}
		this.transform.Find("Plane006").transform.GetComponent<Renderer>().material.color = newColor2;
	}

	IEnumerator WaitVoice()
	{
		yield return new WaitForSeconds (0.2f);
		aSource.mute = false;
	}

	/// <summary>
	/// Shows Next after the delay, but advances only if no button has already advanced the first
	/// entry.
	/// </summary>
	IEnumerator Wait(float time)
	{
		yield return new WaitForSeconds (time);
		Next.SetActive (true);
		if (firstWaiting) {
			StartCoroutine (SeguentLocucio (0));
		}
	}


	public void finish(int opt)
	{
		finish (opt, null);
	}
	/// <summary>
	/// Called with the game's result, and FinishGame receives true only for opt 0. It brings back
	/// the back button and the character, then continues the dialogue in the held-back entries.
	/// </summary>
	public void finish(int opt, string finishText)
	{
		backbutton.SetActive(true);
		gamestopbutton.SetActive(false);

		if (Persistent.Instance.InteractionsTut [0].rita == "si") {
			rita2.SetActive (true);
		}
		if (opt == 0) {
			// Finish jumps into the tail entries that offset kept out of the normal run.
			// SeguentLocucio adds one first, so with 10 entries and 4 held back a 0 result shows
			// entry 7, and any other result shows entry 6 with its buttons taken from entry 7.
			locNumber = behavior.Count - offset;
		} else {
			locNumber = behavior.Count - offset - 1;
			good=true;
		}
		GamesManager.Instance.FinishGame (opt == 0);
		StartCoroutine (FadeTo (1, 1));
		// offset is cleared after locNumber has been computed from it and before SeguentLocucio
		// runs. This lets the held-back entries pass the range check.
		this.offset = 0;
		StartCoroutine (SeguentLocucio (0, finishText));
		GamesManager.Instance.ManagerLoader.image.SetActive (true);


	}

	/// <summary>
	/// Restarts this object's audio source from the beginning of its current clip.
	/// </summary>
	private void PlayFenlevelAudio(int loc)
	{
		if (GetComponent<AudioSource>().isPlaying)
		{
			GetComponent<AudioSource>().Stop();
		}
		GetComponent<AudioSource>().Play();
	}
		
    /// <summary>
    /// Hands control to the game. It hides every dialogue part and deactivates this object, which
    /// also stops the object's running coroutines.
    /// </summary>
    public void initjoc()
    {
		GamesManager.FenlevelIsTalking(false);
		rita2.SetActive(false);
		SpriteCanvas.SetActive(false);
		SpritePanel.SetActive(false);
        backbutton.SetActive(false);
        gamestopbutton.SetActive(true);
		GamesManager.Instance.StartGame ();
		GamesManager.Instance.ManagerLoader.image.SetActive (false);
		SideSprite.SetActive (false);
		this.gameObject.SetActive(false);
		FenlevelText.text = string.Empty;

    }

    /// <summary>
    /// Reports the exit, marks the game finished and stopped, and brings back the back button.
    /// </summary>
    public void stopjoc()
    {
		EventServer.ExitGame(Persistent.Instance.Mission);

		rita2.SetActive(false);
		GamesManager.Instance.FinishGame (true);
        backbutton.SetActive(true);
        gamestopbutton.SetActive(false);
		GamesManager.Instance.StopGame ();
    }
}
