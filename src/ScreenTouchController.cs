/*
 * Both Unity callbacks are empty, so adding this component has no effect.
 */
using UnityEngine;

public class ScreenTouchController : MonoBehaviour {

	void Start () {



	} 
	
	void Update () {
	}
}
