/*
 * Drives a spawned obstacle straight along its forward axis at birdVelocity, destroys it
 * birdTimeLine seconds after Start, and removes it on any collision, waiting out its sound when
 * the hit is on the Player.
 */
using UnityEngine;

public class LandingObstacleMovement : MonoBehaviour {

	private float spawnTime;

	// Use this for initialization
	void Start () {
		spawnTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {

			
			
		if (Time.time - spawnTime > GamesManager.Instance.GetGameData<NewLandingGameData>().birdTimeLine){
			Destroy (gameObject);
		}
		

		// The velocity is overwritten every frame, so contacts or gravity never change the
		// obstacle's speed or heading for longer than one frame.
		transform.GetComponent<Rigidbody>().velocity = transform.forward*GamesManager.Instance.GetGameData<NewLandingGameData>().birdVelocity;
			
			


	}



	void OnCollisionEnter(Collision collision){
		AudioSource source = GetComponent<AudioSource> ();
		if (collision.gameObject.tag == ("Player") && source) {
			if (!source.isPlaying)
			{
				source.Play();
			}
			// Disabling the collider keeps the obstacle from hitting again while its clip plays
			// out before the delayed Destroy.
			GetComponent<Collider> ().enabled = false;
			Destroy ( gameObject, source.clip.length);
		}else{
			Destroy ( gameObject);
		}

	}

}
