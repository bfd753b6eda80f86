/*
 * Runs one level of a brick-pulling tower game. Init builds the tower from level data, starts the
 * level timer and enters Play; Update then checks each frame for victory or loss. Pull events
 * arrive through BrickPulled, which updates the pending list or the bad-pull flag and triggers
 * speech and animations on the character under FenlevelControllerPhysics. A polling coroutine
 * watches the character's height and marks it fallen once it drops a brick's height. Victory and
 * loss each hand off to a coroutine on the manager's loader, which advances or ends the game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SolsaVo;
using DG.Tweening;

public class JengaController : MonoBehaviour {

	private enum FlowStates {
		Initialize,
		Play,
		NextLevel,
		Lose
	}

	/// <summary>
	/// Holds only the GOOD bricks still in the tower; emptying it is the win condition.
	/// </summary>
	List<JengaBrickData> pendingBricks;

	private FlowStates nextState;
	private JengaBrickData lastBrickPulled;

	/// <summary>
	/// The level instance built by Init; it is destroyed and rebuilt on each Init, so a new level
	/// replaces the previous one.
	/// </summary>
	GameObject currentGameScene;

	GameObject FenlevelController;

	float levelTime;

	bool finishTime;

	bool badBrickPulled;
	bool fenlevelFalled;

	/// <summary>
	/// Cleared on victory, loss or a bad pull, and set back to true on each Init.
	/// </summary>
	public bool canPullBricks { get; private set; }

	public IEnumerator Init() {
		if (currentGameScene != null) {
			Destroy (currentGameScene);
		}

		JengaGameData gameData = GamesManager.Instance.GetGameData<JengaGameData> ();
		JengaGame game = GamesManager.Instance.GetCurrentGame<JengaGame> ();

		int currentlevel = gameData.currentLevel;

		canPullBricks = true;
		badBrickPulled = false;
		fenlevelFalled = false;
		Transform parentTrans = game.gameObj.transform;
		
		// game.scenes holds one inactive loaded scene per level; it is cloned here rather than
		// used directly, so the stored copy is left as it is for a later rebuild.
		currentGameScene = (GameObject)Instantiate(game.scenes[currentlevel]);
		currentGameScene.transform.SetParent(parentTrans, false);
		currentGameScene.SetActive (true);

		//game over timer stuff
		levelTime = gameData.levelsTime [currentlevel];
		finishTime = false;
		// FinishTime is the timer's callback and only raises a flag; the loss itself is handled in
		// the next Update.
		GamesManager.Instance.GetCurrentGame<JengaGame> ().timer.Init (levelTime, FinishTime);
		GamesManager.Instance.GetCurrentGame<JengaGame> ().timer.StartTimer ();

		GameObject fenlevelGameObject = currentGameScene.transform.Find ("FenlevelControllerPhysics").gameObject;

		pendingBricks = new List<JengaBrickData>();

		// Play is entered only after the tower is built, so Update's checks never run against a
		// half-filled pending list.
		yield return BuildJenga(gameData.jengaScenesData[gameData.currentLevel], currentGameScene.transform.Find("JengaBottom"), fenlevelGameObject);

		nextState = FlowStates.Play;
	}

	// Update is called once per frame
	void Update() {
		// Both outcome branches leave Play at once, so each one runs a single time.
		if (nextState != FlowStates.Play) {
			return;
		}

		// Victory is checked first, so on a frame where the last GOOD brick is pulled and time
		// also runs out, the level is won; a level with no GOOD bricks is won on the first Play
		// frame.
		if (CheckVictoryCondition ()) {
			nextState = FlowStates.NextLevel;
			canPullBricks = false;
			GamesManager.Instance.GetCurrentGame<JengaGame> ().timer.StopTimer ();

			//start fenlevel anim
			FenlevelGameController nCont = currentGameScene.transform.Find ("FenlevelControllerPhysics").gameObject.GetComponent<FenlevelGameController> ();
			JengaGameData gameD = GamesManager.Instance.GetGameData<JengaGameData> ();
			StartCoroutine(nCont.StartAnimation(gameD.jengaScenesData[gameD.currentLevel].winAnimation, false));

			AudioSource aSource = currentGameScene.GetComponent <AudioSource>();
			if (aSource) {
				aSource.Play ();
			}
			GamesManager.Instance.ManagerLoader.StartCoroutine (NextLevelRoutine()); // esperar alguns segons
		} else if (CheckLoseCondition ()) {
			nextState = FlowStates.Lose;
			canPullBricks = false;
			GamesManager.Instance.ManagerLoader.StartCoroutine (LoseRoutine());
		}
	}

	IEnumerator NextLevelRoutine() {
		yield return new WaitForSeconds (3);
		GamesManager.Instance.NextLevel();
	}

	/// <summary>
	/// Runs on the manager's loader. When time ran out, it also shows the sad animation, the
	/// out-of-time dialog and the lose speech; in every case it waits loseTime seconds before
	/// ending the game.
	/// </summary>
	IEnumerator LoseRoutine() {
		//Play SFX routine
		AudioSource aSource = GamesManager.Instance.GetCurrentGame<JengaGame>().gameObj.GetComponent<AudioSource> ();
		if (aSource) {
			aSource.clip = GamesManager.Instance.GetCurrentGame<JengaGame> ().jengaFail;
			aSource.Play ();
		}

		if (finishTime) {

			BadBrickPulled ();

			//say "tiempo"
			yield return GamesManager.Instance.dialeg (GamesManager.Instance.GetGameData<JengaGameData>().runOutTime, GamesManager.Instance.GetGameData<JengaGameData>().loseTime);

			//say lose text
			FenlevelGameController nCont = currentGameScene.transform.Find ("FenlevelControllerPhysics").gameObject.GetComponent<FenlevelGameController> ();
			StartCoroutine(nCont.StartAudioSpeach (GamesManager.Instance.GetGameData<JengaGameData>().loseTime));

		}

		yield return new WaitForSeconds (GamesManager.Instance.GetGameData<JengaGameData>().loseTime);
		GamesManager.Instance.LoseGame();
	}

	bool CheckVictoryCondition() {
		if (pendingBricks.Count == 0) {
			return true;
		}
		return false;
	}

	bool CheckLoseCondition(){
		// A bad pull alone does not lose: the character must also have dropped, set by
		// ReleaseFenlevel. Running out of time loses immediately.
		if (badBrickPulled && fenlevelFalled || finishTime) {
			return true;
		}
		return false;
	}

	public void NextLevel() {
		GamesManager.Instance.ManagerLoader.StartCoroutine(Init());
	}

	public void Stop() {
		nextState = FlowStates.Initialize;
	}

	/// <summary>
	/// Lays the tower out in rows of three from the bottom anchor. heigh and width are the brick
	/// collider's height and depth in world units: with collider height 0.5, parent scale 1 and
	/// brick scale 2, heigh is 1, so row 2 is centred at anchor y plus 2.5.
	/// </summary>
	IEnumerator BuildJenga(JengaSceneData sceneGameData, Transform parent, GameObject fenlevelGameObject) {
		BoxCollider auxCollider = GamesManager.Instance.GetCurrentGame<JengaGame>().brick.GetComponent<BoxCollider>();
		Transform auxBrickTrans = GamesManager.Instance.GetCurrentGame<JengaGame>().brick.transform;

		float heigh = auxCollider.size.y * parent.lossyScale.y * auxBrickTrans.lossyScale.y;
		float width = auxCollider.size.z * parent.lossyScale.z * auxBrickTrans.lossyScale.z;

		for (int row = 0; row < sceneGameData.height; row += 1)
		{
			Vector3 newHeight = parent.transform.position;
			newHeight.y += (heigh * row) + (heigh * 0.5f); 

			// Even rows keep their rotation and odd rows turn 90 degrees, so neighbouring rows
			// cross.
			float rot = ((row % 2) == 0) ? 0 : 90;


			GameObject rowAux = new GameObject();
			rowAux.transform.SetParent(parent, false);
			rowAux.transform.position = newHeight;
			rowAux.transform.Rotate(0, rot, 0);

			for (int col = 0; col < 3; col += 1)
			{
				JengaBrickData jengaBrickData = null;
				GameObject brick = GetBrick(sceneGameData, col, row, out jengaBrickData);

				if (!brick)
				{
					continue;
				}

				GameObject newBrick = Instantiate(brick, rowAux.transform, false);
				// Offsets along the row's rotated forward axis: column 0 shifts by minus width,
				// column 1 stays centred and column 2 shifts by plus width.
				newBrick.transform.position = newBrick.transform.position + (newBrick.transform.forward * width * (col - 1));

				//asignar textura al script del lladrillo, donde se comprueba si pot caure el fenlevel
				JengaGame auxJengaGame = GamesManager.Instance.GetCurrentGame<JengaGame>();
				// Plain bricks from GetBrick's fallback have no data, so they get no sprite and
				// never count toward victory.
				if (jengaBrickData != null) {
					newBrick.GetComponent<JengaBrick>().SetJengaBrickData(jengaBrickData);

					newBrick.GetComponent<JengaBrick>().ChangeSprite(auxJengaGame.brickSprites[jengaBrickData.containName]);

					if (jengaBrickData.brickType == JengaBrickData.BrickType.GOOD) {
						pendingBricks.Add (jengaBrickData);
					}


				}
			}
		}

		Vector3 newFenlevelPos = parent.transform.position;
		// Places the character one full brick height above the top row's centre; the constraints
		// let it move only vertically until it is released.
		newFenlevelPos.y += (heigh * sceneGameData.height) + (heigh * 0.5f);
		fenlevelGameObject.transform.position = newFenlevelPos;
		fenlevelGameObject.GetComponent <Rigidbody> ().constraints = RigidbodyConstraints.FreezePositionX|RigidbodyConstraints.FreezePositionZ|RigidbodyConstraints.FreezeRotation;

		GamesManager.Instance.ManagerLoader.StartCoroutine (ReleaseFenlevel(fenlevelGameObject, newFenlevelPos.y, heigh));

		yield return null;
	}

	/// <summary>
	/// Polls every 0.1 seconds by starting a fresh copy of itself until the character has dropped
	/// at least triggerHeight below its start; with start 5.5 and trigger 1, it fires once y
	/// reaches 4.5. It then flags the fall for CheckLoseCondition, spins the character, removes the
	/// constraints so it can tumble, and plays the falling sound.
	/// </summary>
	IEnumerator ReleaseFenlevel(GameObject fenlevelGameObject, float initialHeight, float triggerHeight) {
		if (initialHeight - triggerHeight < fenlevelGameObject.transform.position.y) {
			yield return new WaitForSeconds (0.1f);
			GamesManager.Instance.ManagerLoader.StartCoroutine (ReleaseFenlevel (fenlevelGameObject, initialHeight, triggerHeight));
		} else {
			fenlevelFalled = true;

			FenlevelGameController nCont = currentGameScene.transform.Find ("FenlevelControllerPhysics").gameObject.GetComponent<FenlevelGameController> ();
			yield return nCont.StartAnimation (FenlevelGameController.FenlevelGameControllerAnimations.spin, true);

			fenlevelGameObject.GetComponent <Rigidbody> ().constraints = RigidbodyConstraints.None; //unlock components

			AudioSource aSource = GamesManager.Instance.GetCurrentGame<JengaGame>().gameObj.GetComponent<AudioSource>();
			if (aSource) {
				aSource.clip = GamesManager.Instance.GetCurrentGame<JengaGame> ().jengaFalling;
				aSource.Play ();
			}
		}
	}


	/// <summary>
	/// The first entry at this position decides the slot, and scene data lists good, then bad, then
	/// empty bricks, so a good entry wins over others at the same place. EMPTY returns null and
	/// leaves the slot blank, while an unlisted slot gets the plain brick with null data.
	/// </summary>
	GameObject GetBrick(JengaSceneData sceneGameData, int col, int row, out JengaBrickData brickData) {
		brickData = null;

		foreach (JengaBrickData brick in sceneGameData.bricks) {
			if (brick.IsInPosition(col, row)) {
				switch (brick.brickType) {
					case JengaBrickData.BrickType.BAD:
						brickData = brick;
						return GamesManager.Instance.GetCurrentGame<JengaGame>().BadBrick;
					case JengaBrickData.BrickType.GOOD:
						brickData = brick;
						return GamesManager.Instance.GetCurrentGame<JengaGame>().GoodBrick;
					case JengaBrickData.BrickType.EMPTY:
						return null;
				}
			}
		}

		return GamesManager.Instance.GetCurrentGame<JengaGame>().brick;
	}

	public void BrickPulled(JengaBrickData jengaBrickData)
	{
		lastBrickPulled = jengaBrickData;
		if (jengaBrickData.brickType == JengaBrickData.BrickType.GOOD)
		{
			GoodBrickPulled(jengaBrickData);
		}
		else if(jengaBrickData.brickType == JengaBrickData.BrickType.BAD){
			BadBrickPulled();
		}

		//Say speach
		string speach = (jengaBrickData.brickType == JengaBrickData.BrickType.GOOD)?GamesManager.Instance.GetGameData<JengaGameData>().wellDoneText:GamesManager.Instance.GetGameData<JengaGameData>().badText;
		// Any non-GOOD brick gets badText. The %$ marker is replaced by the brick's localized
		// text, so a line "Found %$" with text localizing to "apple" becomes "Found apple".
		speach = Persistent.fenlevelLocalizer.Localize (speach);
		speach = speach.Replace("%$",Persistent.fenlevelLocalizer.Localize (jengaBrickData.containText));

		GamesManager.Instance.GetCurrentGame<JengaGame> ().gameController.StartCoroutine (GamesManager.Instance.dialeg (speach, GamesManager.Instance.GetGameData<JengaGameData>().speachTime));

		//Play speach audio
		FenlevelGameController nCont = currentGameScene.transform.Find ("FenlevelControllerPhysics").gameObject.GetComponent<FenlevelGameController> ();
		// The speech audio runs for half the dialog time.
		StartCoroutine(nCont.StartAudioSpeach (GamesManager.Instance.GetGameData<JengaGameData>().speachTime*0.5f));
	}

	void GoodBrickPulled(JengaBrickData jengaBrickData){
		// The membership check makes a repeat pull of the same brick count only once and skips the
		// dance.
		if (pendingBricks.Contains (jengaBrickData)) {
			pendingBricks.Remove (jengaBrickData);

			//Play dance
			FenlevelGameController nCont = currentGameScene.transform.Find ("FenlevelControllerPhysics").gameObject.GetComponent<FenlevelGameController> ();
			StartCoroutine(nCont.StartAnimation (FenlevelGameController.FenlevelGameControllerAnimations.silly_dancing,false));
		}
    }

    void BadBrickPulled()
	{
		canPullBricks = false;
		// This alone does not lose the level, but it blocks further pulls at once.
		badBrickPulled = true;

		//Play jump
		FenlevelGameController nCont = currentGameScene.transform.Find ("FenlevelControllerPhysics").gameObject.GetComponent<FenlevelGameController> ();
		StartCoroutine(nCont.StartAnimation (FenlevelGameController.FenlevelGameControllerAnimations.sit_sad, true));
	}

	void FinishTime(){
		finishTime = true;
	}
}
