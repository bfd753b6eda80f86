/*
 * Switches its GameObject off in Awake, as soon as it loads.
 */
using UnityEngine;

public class DeactivateMe : MonoBehaviour 
{
	private void Awake ()
	{
		gameObject.SetActive (false);
	}
}
