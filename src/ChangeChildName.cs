using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using DoozyUI;

/// <summary>
/// Child-name field on the name panel; edits childName in gameData.
/// </summary>
public class ChangeChildName : MonoBehaviour
{


	InputField childNameField;
	Text rita_nameChild;

	// Use this for initialization
	void Start ()
	{
		if (childNameField == null) {
			Init ();
		}

		EventServer.EndLocalizerEvent += updateField;
	}

	// The Menu is loaded again after other scenes: a panel of an old Menu stops listening.
	void OnDestroy ()
	{
		EventServer.EndLocalizerEvent -= updateField;
	}

	/// <summary>
	/// The field with the saved name; run by Start, or first by updateField while the panel, which
	/// starts hidden, has not started.
	/// </summary>
	public void Init ()
	{
		childNameField = transform.Find ("Panel/chieldNameField").GetComponent<InputField> ();
		childNameField.text = Persistent.Instance.gameData.childName;
		// The name is saved when editing ends, not on every keystroke.
		childNameField.onEndEdit.AddListener (a => saveChildName ());
	}

	public void updateField ()
	{
		// Only acts in the Menu scene and runs after localization. Empty, a single space or either
		// built-in default gets the translated default, so the default follows the language.
		if (SceneManager.GetActiveScene ().name.ToString ().Equals ("Menu")) {
			if (childNameField == null) {
				Init ();
			}
			if (childNameField.text != string.Empty
			    && childNameField.text != " "
			    && childNameField.text != "terrícola"
			    && childNameField.text != "Earthling") {
				Persistent.Instance.gameData.UpdateChildName (childNameField.text);
			} else {
				Persistent.Instance.gameData.UpdateChildName (Persistent.TranslateText ("key_defaultChildName"));
				childNameField.text = Persistent.Instance.gameData.childName;
				Persistent.Instance.UIMenuManager.UpdateDefaultChildNameBtn(Persistent.Instance.gameData.childName);
			}
		}
	}

	public void saveChildName ()
	{
		if (childNameField.text != string.Empty
		    && childNameField.text != " ") {
			string name = childNameField.text;
			// Names of ten or more characters are cut to the first ten, so "abcdefghijkl" becomes
			// "abcdefghij".
			if (childNameField.text.ToString().Length >= 10) {
				name = childNameField.text.Substring (0, 10);

			}
			Persistent.Instance.gameData.UpdateChildName (name);
			childNameField.text = Persistent.Instance.gameData.childName;
		} else {

			Persistent.Instance.gameData.UpdateChildName (Persistent.TranslateText ("key_defaultChildName"));
		}
		childNameField.text = Persistent.Instance.gameData.childName;

		// After saving, the panel closes and the main menu opens. Login is shown only when there
		// is no session.
		UIManager.HideUiElement ("UserNamePanel", "Fenlevel UI", false);
		UIManager.ShowUiElement("MainMenu", "Fenlevel UI", false);
		if (!Persistent.Instance.gameData.session) {
			UIManager.ShowUiElement ("Login", "Fenlevel UI", false);
		}
	}





}
