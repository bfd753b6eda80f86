/*
 * Finish trigger: when the current player enters, it calls Win on the game controller and swaps
 * the blocked aspect for the finish aspect.
 */
using UnityEngine;

public class Platform3DVictory : MonoBehaviour {
    public GameObject blockedAspect;
    public GameObject finishAspect;

    void OnTriggerEnter(Collider other) {
        Platform3DController gameController = GamesManager.Instance.GetCurrentGame<Platform3DGame>().gameController;
        Platform3DPlayerController colliderPlayerController = other.GetComponent<Platform3DPlayerController>();
        var currentPlayerController = GamesManager.Instance.GetCurrentGame<Platform3DGame>().gameController.currentPlayerController;
        // The controller's audio stops for any collider that enters, before the check for the
        // current player.
        var aSource = gameController.GetComponent<AudioSource>();
        if (aSource != null) {
            aSource.Stop();
        }
        if (colliderPlayerController != null && colliderPlayerController == currentPlayerController) {
            GamesManager.Instance.GetCurrentGame<Platform3DGame>().gameController.Win();
            blockedAspect.SetActive(false);
            finishAspect.SetActive(true);
           
        }
    }
}
