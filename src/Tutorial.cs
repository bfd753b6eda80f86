/*
 * Pages through the tutorial, pairing each page sprite with a localized text. After the last page
 * it calls EventServer.EndTutorial and loads scene 1. The premium edition has one extra first
 * page, so free pages use a sprite index one higher. The texts are rebuilt each time localization
 * ends.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Tutorial : MonoBehaviour
{


	public Image page;
	public Image background;
	public Button Previous;
	public Text Explanation;
	public Image textBackground;
	private int numPage;
	private ArrayList Explanations;
	public GameObject loadingImage;
	public Text input;
	private GameObject auxPersistent;
	private int[] pos;

	public static string _Name;

	void Awake ()
	{

		loadingImage.SetActive (false);
		updateTutorialText ();
		numPage = 0;
		textBackground.gameObject.SetActive (true);
		// Free starts on pantalla1 and premium on pantalla0, matching the first text of each list.
		if (Persistent.Instance.gameData.GetUserEdition().Equals("free")) {
			page.sprite = Resources.Load<Sprite> ("Sprites/Tutorial/pantalla1");
		} else {
			page.sprite = Resources.Load<Sprite> ("Sprites/Tutorial/pantalla0");
		}
	}

	private void Start(){
		EventServer.EndLocalizerEvent += updateTutorialText;
	}

	public void NextPage ()
	{
		// The last page is index 5 for premium, which has six texts, and index 4 for free, which
		// has five.
		if (((numPage == 5 && !Persistent.Instance.gameData.GetUserEdition().Equals("free")) || 
			(numPage == 4 && Persistent.Instance.gameData.GetUserEdition().Equals("free"))) ){
			textBackground.gameObject.SetActive (false);
			numPage++;
			loadingImage.SetActive (true);
			page.sprite = Resources.Load<Sprite> ("Sprites/cargando");
			Explanation.text = " ";
			Destroy (auxPersistent);
			EventServer.EndTutorial ();
			// Loads scene index 1 through the LoadOnClick component on this object.
			transform.GetComponent<LoadOnClick> ().LoadScene (1);
		} else {
			Previous.gameObject.SetActive (true);
			numPage++;
			textBackground.gameObject.SetActive (true);

			if (!Persistent.Instance.gameData.GetUserEdition().Equals("free")) {
				page.sprite = Resources.Load<Sprite> ("Sprites/Tutorial/pantalla" + numPage);
				Explanation.text = Explanations [numPage].ToString ();
			} else {
				// Free page n shows sprite n+1, so free page 2 and premium page 3 both show
				// pantalla3 with key_tutorialApp_text_3.
				page.sprite = Resources.Load<Sprite> ("Sprites/Tutorial/pantalla" + (numPage + 1));
				Explanation.text = Explanations [numPage].ToString ();
			}
		}
	}

	public void PreviousPage ()
	{
		// Going back to page 1 hides the Previous button, and on page 0 the index stays where it
		// is.
		if (numPage == 1) {
			textBackground.gameObject.SetActive (true);
			Previous.gameObject.SetActive (false);
			numPage = 0;
		} else if (numPage != 0) {
			numPage -= 1;
		}

		Explanation.text = Explanations [numPage].ToString ();
		if (!Persistent.Instance.gameData.GetUserEdition().Equals("free")) {
			page.sprite = Resources.Load<Sprite> ("Sprites/Tutorial/pantalla" + numPage);
		} else {
			page.sprite = Resources.Load<Sprite> ("Sprites/Tutorial/pantalla" + (numPage + 1));
		}
	}

	private void saveUserName (InputField input)
	{
		// Empty or single-space input stores the default name under the PlayerPrefs key "name".
		if (input.text == string.Empty || input.text == " ") {
			_Name = "terrícola";
		} else {
			_Name = input.text;
		}
		PlayerPrefs.SetString ("name", _Name);
	}

	public void updateTutorialText ()
	{
		// Texts are built only while the Tutorial scene is loaded, and a null gameData counts as
		// the free edition.
		if (Application.loadedLevelName.Equals ("Tutorial")) {
			Explanations = new ArrayList ();

			if (Persistent.Instance.gameData == null || Persistent.Instance.gameData.GetUserEdition().Equals("free")) {
				Explanations.Add (Persistent.TranslateText ("key_tutorialApp_text_1"));
				Explanations.Add (Persistent.TranslateText ("key_tutorialApp_text_2"));
				Explanations.Add (Persistent.TranslateText ("key_tutorialApp_text_3"));
				Explanations.Add (Persistent.TranslateText ("key_tutorialApp_text_4"));
				Explanations.Add (Persistent.TranslateText ("key_tutorialApp_text_5"));

			} else {
				// The premium list starts with the account details text, which moves the shared
				// texts one index up.
				Explanations.Add (Persistent.TranslateText ("key_user_account_details_premium"));
				Explanations.Add (Persistent.TranslateText ("key_tutorialApp_text_1"));
				Explanations.Add (Persistent.TranslateText ("key_tutorialApp_text_2"));
				Explanations.Add (Persistent.TranslateText ("key_tutorialApp_text_3"));
				Explanations.Add (Persistent.TranslateText ("key_tutorialApp_text_4"));
				Explanations.Add (Persistent.TranslateText ("key_tutorialApp_text_5"));
			}

			if (Explanation.GetComponent<Text> () != null) {
				// Shows the first entry and leaves numPage as it is.
				Explanation.text = Explanations [0].ToString ();
			} else {
				Explanation.gameObject.AddComponent<Text> ();
				Explanation.text = Explanations [0].ToString ();
			}
		}
	}

	private void OnEnabled(){
		EventServer.EndLocalizerEvent += updateTutorialText;
	}
	// Start listens to the localizer; the tutorial stops listening when its scene goes.
	private void OnDestroy(){
		EventServer.EndLocalizerEvent -= updateTutorialText;

	}
}
