using UnityEngine;


// TO USE THIS SCRIPT:
// PUT THIS SCRIPT ON EVERY OBJECT THAT NEEDS TO HAVE AN ON CLICK FEEDBACK WHEN THE BUTTON IS PRESSED!
// THE OBJECT NEEDS TO HAVE A BUTTON ATTACHED!
public class AndroidBackButtonComponent : MonoBehaviour
{
	// Update is called once per frame
	void Update()
	{
		// Every enabled instance reacts in the same frame, so several on screen all click their
		// buttons at once.
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			AudioSource audio = GetComponent<AudioSource>();
			if (audio != null)
				audio.Play();

			UnityEngine.UI.Button button = GetComponent<UnityEngine.UI.Button>();
			if (button != null)
				button.onClick.Invoke();
		}
	}
}
