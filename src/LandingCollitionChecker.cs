/*
 * Reacts to the ship's collisions by tag: "good" plays the landing clip and sets the controller's
 * nauState to Landing, "bad" plays the crash clip and sets Crashing, and "Bullet" costs fuel
 * through GetHitted. NewLandingController.Update reads the two states as a win or a loss.
 */
using UnityEngine;


public class LandingCollitionChecker : MonoBehaviour {


	void OnCollisionEnter(Collision collision){
		
		
		AudioSource source = GetComponent<AudioSource> ();
		if (collision.collider.tag == ("good")){
			if (source)
			{

				source.clip = GamesManager.Instance.GetCurrentGame<NewLandingGame>().landingClip;
				source.Play ();


			}
			GamesManager.Instance.GetCurrentGame<NewLandingGame>().gameController.nauState = NewLandingController.NauStates.Landing;
		}


		if( collision.collider.tag == ("bad")){
			if (source)
			{

				source.clip = GamesManager.Instance.GetCurrentGame<NewLandingGame>().crashedClip;
				source.Play ();

			}
			GamesManager.Instance.GetCurrentGame<NewLandingGame>().gameController.nauState = NewLandingController.NauStates.Crashing;
		}
			
		if (collision.collider.tag == ("Bullet")){
			GamesManager.Instance.GetCurrentGame<NewLandingGame>().gameController.GetHitted();
		}

	}

}
