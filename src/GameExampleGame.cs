/*
 * Implements the IGame contract for the example game. LoadGame instantiates the world and canvas
 * prefabs from Resources, parents them under the game mark and the main canvas, and takes the
 * controller from the world prefab. StartGame and StopGame forward to that controller. nextLevel
 * either shows the next-level dialog and resumes the controller, or stops the game and opens the
 * finish screen. The constructor creates the game's data object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameExampleGame : IGame
{
    public GameObject gameCanv;
    public GameObject gameObj;

    public GameExampleGameData gameData;
    public GameExampleController gameController;

    public GameExampleGame()
    {
        gameData = new GameExampleGameData();
    }

    public override GameObject GetGameCanv(){ return gameCanv; }
	public override IGameData GetGameData(){ return gameData; }
	public override GameObject GetGameObj(){ return gameObj; }

	/// <summary>
	/// The null checks let this run before LoadGame has created the objects.
	/// </summary>
	public override void SetActive (bool activate) 
    {
        if (gameObj)
            gameObj.SetActive(activate);
        if (gameCanv)
            gameCanv.SetActive(activate);
	}

    public override IEnumerator LoadGame(AssetBundle myLoadedAssetBundle, MonoBehaviour owner)
    {
        loadBar = GamesManager.Instance.ManagerLoader.loadingBar.GetComponent<PercentageLoader>();
        // The loading bar shows 10 at the start and 90 once both prefabs exist.
        loadBar.UpdatePercentageText(10);

        Transform parent = GamesManager.Instance.GameMark.transform;

		gameObj = Object.Instantiate (Resources.Load ("GamesPrefab/GameExample/GameExampleObj")) as GameObject;
        // The false argument keeps the prefab's local transform relative to the new parent instead
        // of preserving its world position.
        gameObj.transform.SetParent(GamesManager.Instance.GameMark.transform, false);

        gameCanv = Object.Instantiate (Resources.Load ("GamesPrefab/GameExample/GameExampleCanv")) as GameObject;
		gameCanv.transform.SetParent (GamesManager.Instance.Canv.transform, false);

        // The controller must be a component on the root of the world prefab.
        gameController = gameObj.GetComponent<GameExampleController>();

        loadBar.UpdatePercentageText(90);
        Debug.Log("Loading example");
        // The coroutine ends one second after loading finishes.
        yield return new WaitForSeconds(1);
    }

    public override IEnumerator nextLevel(string victoryText = null)
    {
        if (this.gameData.checkMoreLevels())
        {
            // IncreaseNextLevelText also advances currentLevel, so showing the dialog moves the
            // data to the next level.
            yield return GamesManager.Instance.dialeg(gameData.IncreaseNextLevelText());
            gameController.NextLevel();
        }
        else
        {
            // StopGame resets currentLevel to 0 through FinishGame before the finish screen opens.
            StopGame();
            GamesManager.Instance.ManagerLoader.Fenlevel.SetActive(true);
            GamesManager.Instance.ManagerLoader.Fenlevel.GetComponent<FenlevelBehavTut>().finish(0);
        }
    }

	public override void StartGame () {
        gameController.Init();
	}

	public override void StopGame () {
        gameController.Stop();
        gameData.FinishGame();
	}
}
