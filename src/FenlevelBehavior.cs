/*
 * Runs a branching dialogue picked by index from several behavior lists. The character fades in,
 * each entry is typed out with a jittering voice, an animated side sprite is loaded for each step,
 * and buttons built from the entry's options lead on. SeguentLocucio shows one entry per call and
 * advances locNumber. A wrong choice rewinds locNumber so that the question returns with its retry
 * text and the chosen button disabled, and answersdone keeps track of those rejections. After the
 * last entry the dialogue fades out and reports its end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SolsaVo;
using UnityEngine.UI;

public class FenlevelBehavior : MonoBehaviour 
{
	public Animator animator;
	public GameObject SideSprite;

	public List<BehaviorData>[] behavior;
	public GameObject FenlevelCanvas;
	public GameObject rita;
	public Text FenlevelText;
	public GameObject buttonPrefab;
	public GameObject buttonOkPrefab;
	public GameObject buttonGoPrefab;
	public GameObject optionButtons;
	public RuntimeAnimatorController controller;

	public AudioClip veuGlobal;
	public List<AudioClip> veus;
	public AudioClip interference;
	public AudioSource aSource;
	public int locNumber;
	public string aux;
	public string aux2 = "nope";
	public string tresD;
	/// <summary>
	/// The value nope means there is no 3D clone to remove, and stopFenlevelBehavior skips the
	/// removal then.
	/// </summary>
	public string tresD2 = "nope";

	public float lerpMoving;
	public Image TextPanel;
	public GameObject Next;
	private bool paused;
	private bool moved;
	private bool muted;


	public int canvasEditorWidth=619;
	public int canvasEditorHeight=387;
	/// <summary>
	/// Index into behavior of the dialogue being played, set by initFenlevelBehavior.
	/// </summary>
	private int which;

	private string code;
	/// <summary>
	/// answersdone[option][entry] becomes true once that option was chosen at that entry and
	/// rejected. Its three rows cover option indices 0 to 2.
	/// </summary>
	private bool[][] answersdone;
	// True while the first entry waits for its timed advance; a button that advances first
	// clears it.
	private bool firstWaiting;


	/// <summary>
	/// Hides the character plane and dialogue UI, and stores a default player name for the &amp;
	/// placeholder.
	/// </summary>
	private void Awake()
	{
		Color alpha = new Color (1, 1, 1, 0);
		SideSprite.SetActive (false);
		this.transform.Find("Plane006").transform.GetComponent<Renderer> ().material.color = alpha;
		optionButtons.SetActive(false);
		TextPanel.enabled=false;
		Next.SetActive(false);

		if (string.IsNullOrEmpty (PlayerPrefs.GetString ("name"))) 
		{
			PlayerPrefs.SetString ("name", "terrícola");
		}
	}


	/// <summary>
	/// answersdone is rebuilt at the chosen list's length on each run, so wrong answers from an
	/// earlier run do not carry over.
	/// </summary>
	public void initFenlevelBehavior(int wh)
	{
		if (behavior [wh] [0].getrita () == "si") {
			rita.SetActive (true);
			if (!moved) {
				this.transform.Rotate (new Vector3 (-35, 0, 0));
				moved = true;
			}
		}
		answersdone = new bool[3][];
		for (int i = 0; i < 3; i++) {
			answersdone[i] = new bool[behavior[wh].Count];
		}
		StartCoroutine (FadeTo (1, 1));
		which = wh;
		optionButtons.SetActive(false);
		TextPanel.enabled=false;
		Next.SetActive(false);
		StartCoroutine(InitLocucio(1.5f));
		code = Persistent.Instance.Mission;
	}

	public void stopFenlevelBehavior()
	{
		// Removes a leftover 3D clone when one is named, then stops every coroutine and clears the
		// buttons, text and animation.
		if (tresD2 != "nope" && tresD2 != string.Empty) {
			Destroy (GameObject.Find (tresD2 + "(Clone)"));
			tresD2 = "nope";
		}

		StopAllCoroutines ();
		RemoveButtons();
		FenlevelText.text = string.Empty;
		this.DesactivaAnimacio ();
		Color alpha = new Color (1, 1, 1, 0);
		this.transform.Find("Plane006").transform.GetComponent<Renderer>().material.color = alpha;
	}

	/// <summary>
	/// Starting at -1 lets the first increment land on entry 0.
	/// </summary>
	private IEnumerator InitLocucio(float waitTime)
	{
		yield return new WaitForSeconds (waitTime);
		locNumber=-1;
		StartCoroutine (SeguentLocucio (0));	
	}

	/// <summary>
	/// Shows the next entry for option index loc, which picks the 3D name, sprite, text, animation
	/// and duration within the entry. Once the list is exhausted the dialogue closes.
	/// </summary>
	private IEnumerator SeguentLocucio(int loc)
	{
		firstWaiting = false;
		this.DesactivaAnimacio ();
		RemoveButtons();
		locNumber++;
		if (locNumber < behavior [this.which].Count) {

			tresD = behavior [this.which] [locNumber].gettresD () [loc];
			bool destroy = true;
			// An empty 3D name for this step removes the clone named by tresD2.
			if (destroy && tresD == string.Empty) {
				Destroy (GameObject.Find (tresD2 + "(Clone)"));
			}
			aux = behavior[this.which][locNumber].getSprite()[loc];

			SideSprite.SetActive (false);

			if (aux != " " && aux != string.Empty) {
				FenlevelAssetLoader nal = new FenlevelAssetLoader ();
				// The side sprite's look comes from an animator controller named after the sprite
				// name plus Controller, loaded on the manager's loader object. The sprite is shown
				// only after loading finishes.
				CoroutineWithData cr = new CoroutineWithData (GamesManager.Instance.ManagerLoader, 
					nal.LoadAssetFromResourcesOrAssetBundle<RuntimeAnimatorController> (aux + "Controller", GamesManager.Instance.assetBundle));
				yield return cr.coroutine;
				controller = cr.result as RuntimeAnimatorController;
				SideSprite.GetComponent<Animator> ().runtimeAnimatorController = controller;

				SideSprite.SetActive (true);
			}
			string Aux = behavior[this.which][locNumber].getText()[loc];
			string Aux2 = string.Empty;

			// Once any option has been rejected at this entry, the entry's retry text replaces its
			// normal text.
			if (answersdone [0] [locNumber] || answersdone [1] [locNumber] || answersdone [2] [locNumber]) {
				Aux = behavior [this.which] [locNumber].getRetry ();
			}

			aSource.clip = veuGlobal;

			int VoiceOk = 0;

			if (behavior[this.which][locNumber].getAnimation()[loc] != "idle")
			{
				string Anim = behavior[this.which][locNumber].getAnimation()[loc];
				animator.SetBool(Anim, true);
			}
			// The first entry types nothing and advances after 5 seconds, or earlier by its button.
			if (locNumber == 0) {
				TextPanel.enabled = false;
				optionButtons.SetActive (false);
				firstWaiting = true;
				StartCoroutine(Wait(5f));
			} 
			else {
				// Every & is replaced by the stored player name; text without one is kept as is.
				for (var c = 0; c < Aux.Length; c++) {
					if (Aux [c] == '&') {
						Aux2 = Aux.Replace ("&", PlayerPrefs.GetString ("name"));
					}
				}
				if (Aux2 != string.Empty) {
					Aux = Aux2;
				}
				aSource.Play ();
				TextPanel.enabled = true;
				int i = 0;
				// Reveals one character every 0.03 seconds up to the full length. The voice is
				// muted for 0.2 seconds at every second space, and its pitch is kept between 0.5
				// and 0.8. Holding the left mouse button shows the rest at once.
				for (int x = 0; x <= Aux.Length; x++) {
					if (x != Aux.Length && Aux [x] == ' ') {
						i++;
						if (i == 2) {
							aSource.mute = true;
							StartCoroutine (WaitVoice());
							i = 0;
						}
					}
					if (VoiceOk == 2) {
						aSource.pitch += Random.Range (0.1f, -0.1f);
						if (aSource.pitch > 0.8f) {
							aSource.pitch = 0.8f;
						}
						if (aSource.pitch < 0.5f) {
							aSource.pitch = 0.5f;
						}
						VoiceOk = 0;
					}
					VoiceOk++;
					if (Input.GetMouseButton (0)) {
						x = Aux.Length;
					}
					FenlevelText.text = Aux.Substring (0, x);
					yield return new WaitForSeconds (0.03f);
				}
				aSource.Stop ();
			}
			ManageOptionButtons ();
			StartCoroutine(MostraOpcions(behavior[this.which][locNumber].getDuration()[loc]));
			// Animations stop while the choice buttons wait for input.
			if (behavior [this.which][locNumber].getOptions ().Count > 1) {
				CreateOptionButtons ();
				DesactivaAnimacio ();
			}  else  {
				CreateButtonGoOk ();
			}

			// This entry is the reply to the option chosen one step earlier. If it has no answer
			// flag, the chosen option differs from its good option, and the good option is not 3,
			// locNumber goes back two. Example: for a question at entry 4, choosing 1 when the
			// reply's good option is 0 shows entry 5, sets locNumber to 3 and marks
			// answersdone[1][4]. The next button then shows entry 4 again with retry text and
			// option 1 disabled.
			if (!(behavior [this.which] [locNumber].getHasAnswer ()) 
				&& loc != (behavior [this.which] [locNumber].getGoodOption ()) && (behavior [this.which] [locNumber].getGoodOption () != 3)) {
				DesactivaAnimacio ();
				locNumber = locNumber - 2;
				answersdone [loc] [locNumber+1] = true;
			}
		}
		else {
			// Past the last entry it removes any 3D clone, hides the dialogue image and side
			// sprite, fades out and reports the end of the dialogue.
			Destroy (GameObject.Find(tresD2 + "(Clone)"));
			GameObject.Find ("Image").SetActive (false);
			SideSprite.SetActive (false);
			StartCoroutine (FadeTo (0, 1));
			FenlevelText.text = string.Empty;
			tresD2 = "nope";
			EventServer.EndDialogue (Persistent.Instance.Mission);

		}
	}

	private void ManageOptionButtons()
	{
		if (behavior [this.which] [locNumber].getOptions ().Count > 1) {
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
	/// Resets every animator parameter to false as a bool before the next entry sets its own.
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
		// Seguent gives a Go button and Fi gives an Ok button. Both advance with option index 0,
		// and other values add no button.
		if (behavior [this.which] [locNumber].getOptions () [0] == "Seguent") {
			auxiliar = Instantiate (buttonGoPrefab) as GameObject;
			auxiliar.GetComponent<Button> ().onClick.AddListener (() => {
				StartCoroutine (SeguentLocucio (0));
			});
			auxiliar.transform.SetParent (FenlevelCanvas.transform.Find ("Image").transform.Find ("Buttons").transform, false);

		} else if (behavior [this.which] [locNumber].getOptions () [0] == "Fi") {
			auxiliar = Instantiate (buttonOkPrefab) as GameObject;
			auxiliar.GetComponent<Button> ().onClick.AddListener (() => {
				StartCoroutine (SeguentLocucio (0));
			});
			auxiliar.transform.SetParent (FenlevelCanvas.transform.Find ("Image").transform.Find ("Buttons").transform, false);
		}
	}

	public void CreateOptionButtons()
	{
		for (int j = 0; j < behavior[this.which][locNumber].getOptions().Count; ++j) {
			// Each iteration keeps its own copy of the index, so each button passes its own
			// option.
			int iForDelegate = j;
			if (behavior [this.which] [locNumber].getOptions () [j].ToString () != string.Empty) {
				CreateOptionButton (j, GameObject.Find ("OptionButtons").GetComponent<RectTransform> (), behavior [this.which] [locNumber].getOptions () [j], () => {
					StartCoroutine (SeguentLocucio (iForDelegate));
				});
			}
		}
	}

	/// <summary>
	/// loc is the option's index, and the button is greyed out when answersdone marks that option
	/// rejected for the current entry.
	/// </summary>
	public void CreateOptionButton(int loc, RectTransform panel, string text, UnityEngine.Events.UnityAction method)
	{
		GameObject button = (GameObject)Instantiate (buttonPrefab);
		button.transform.SetParent(panel, false);		
		button.transform.Find ("Text").GetComponent<Text> ().text = text;
		button.GetComponent<Button> ().onClick.AddListener (method);
		if (answersdone [loc] [locNumber] == true) {
			button.GetComponent<Button> ().interactable = false;
		}
	}

	/// <summary>
	/// Stops this object's audio and clears the buttons from both the options panel and the
	/// Canvas/Image/Buttons container.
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
	/// Fades the character plane to aValue over aTime seconds with random flicker while the
	/// interference clip plays. Fading to 0 also hides rita.
	/// </summary>
	IEnumerator FadeTo(float aValue, float aTime)
	{
		StartCoroutine (PlayInterference (0));
		float alpha = this.transform.Find("Plane006").transform.GetComponent<Renderer>().material.color.a;
		for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / aTime)
		{
			float noise = Random.Range(-0.4f, 0.4f);
			Color newColor = new Color(1, 1, 1, Mathf.Lerp(alpha, aValue, t+noise));
			this.transform.Find("Plane006").transform.GetComponent<Renderer>().material.color = newColor;
			yield return null;
		}
		Color newColor2 = new Color(1, 1, 1, aValue);
		if (aValue == 0) {
			rita.SetActive (false);
		}
		this.transform.Find("Plane006").transform.GetComponent<Renderer>().material.color = newColor2;
	}

	IEnumerator WaitVoice()
	{
		yield return new WaitForSeconds (0.2f);
		aSource.mute = false;
	}

	/// <summary>
	/// Shows Next after the delay, and advances only while the first entry is still waiting.
	/// </summary>
	IEnumerator Wait(float time)
	{
		yield return new WaitForSeconds (time);
		Next.SetActive (true);
		if (firstWaiting) {
			StartCoroutine (SeguentLocucio (0));
		}
	}
}
