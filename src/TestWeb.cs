using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TestWeb : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		// Pressing A loads the scene at build index 3.
		if (Input.GetKeyDown(KeyCode.A)){
			SceneManager.LoadScene(3);
		}
	}
}
