/*
 * Spawns obstacles from a spawn point: each time at least birdSpawnTime seconds have passed, it
 * clones the loaded obstacle prefab as a child and gives it LandingObstacleMovement.
 */
using UnityEngine;

public class ObstacleGenerator : MonoBehaviour {

	private float lastGeneratedTime;
	// Use this for initialization
	void Start () {

		lastGeneratedTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {

		if (Time.time - lastGeneratedTime >= GamesManager.Instance.GetGameData<NewLandingGameData>().birdSpawnTime) {
						// The timer is reset to the current time, not advanced by the interval, so
						// with an interval of 2 seen at 2.03 s the next spawn comes at 4.03 s or
						// later.
						lastGeneratedTime = Time.time;

						// false places the clone at the spawn point's own position and rotation.
						GameObject Pjt = (GameObject)Instantiate (GamesManager.Instance.GetCurrentGame <NewLandingGame>().obs,this.gameObject.transform,false);

						Pjt.AddComponent<LandingObstacleMovement>();


				}

	}


}
