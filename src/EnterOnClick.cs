/*
 * Each press of the right arrow key clicks this object's Button.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnterOnClick : MonoBehaviour {

	void Update() {
		if (Input.GetKeyDown(KeyCode.RightArrow)){
			GetComponent<Button>().onClick.Invoke();
		}
	}

}
