/*
 * Slows the current player inside a trigger zone: entering calls SetSlow and shows the splash,
 * leaving calls ReleaseSlow and hides it. The player is taken from the current game, not from the
 * collider.
 */
using UnityEngine;

public class Platform3DSlower : MonoBehaviour {

    public GameObject splashAspect;

    void OnTriggerEnter(Collider other) {
        Platform3DController gameController = GamesManager.Instance.GetCurrentGame<Platform3DGame>().gameController;
        Platform3DPlayerController playerController = gameController.currentPlayerController;
        playerController.SetSlow();
        splashAspect.SetActive(true);
    }
    void OnTriggerExit(Collider other) {
        Platform3DController gameController = GamesManager.Instance.GetCurrentGame<Platform3DGame>().gameController;
        Platform3DPlayerController playerController = gameController.currentPlayerController;
        playerController.ReleaseSlow();
        splashAspect.SetActive(false);
    }
}
