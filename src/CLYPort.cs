/*
 * Trigger zone: a collider with a CLYCatcher in its hierarchy turns the CLYGame controller's fuel
 * filling on when entering, releasing the catcher's joint, and off when leaving; Update plays this
 * object's AudioSource only while filling.
 */
using UnityEngine;

public class CLYPort : MonoBehaviour {

	void OnTriggerEnter (Collider other) {
		CLYCatcher catcher = other.gameObject.GetComponentInChildren<CLYCatcher>();
		if(catcher){
			GamesManager.Instance.GetCurrentGame<CLYGame>().gameController.FillingFuel(true);
			catcher.ReleaseJoint();
		}
	}

	void OnTriggerExit (Collider other) {
		CLYCatcher catcher = other.gameObject.GetComponentInChildren<CLYCatcher>();
		if(catcher){
			GamesManager.Instance.GetCurrentGame<CLYGame>().gameController.FillingFuel(false);
	
		}
	}

	void Update(){

		AudioSource aud = GetComponent<AudioSource>();
		// Checked every frame, so the sound follows fillingfuel whatever sets it.
		if(GamesManager.Instance.GetCurrentGame<CLYGame>().gameController.fillingfuel){
			if(aud && !aud.isPlaying){
				aud.Play();
				}
		}else{
			if(aud && aud.isPlaying){
				aud.Stop();
			}
		}

	}



}
