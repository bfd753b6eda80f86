/*
 * Life pickup: when the current player enters its trigger, it calls AddLife on the game
 * controller, plays its sound if it has an AudioSource, and destroys itself once the clip has
 * played.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Platform3DTakeLife : MonoBehaviour {

    bool taked;

    void OnTriggerEnter(Collider other) {
        // The coroutine runs on ManagerLoader rather than on this object.
        GamesManager.Instance.ManagerLoader.StartCoroutine(TakeLifeCorroutine(other));
    }

    IEnumerator TakeLifeCorroutine(Collider other) {
        Platform3DController gameController = GamesManager.Instance.GetCurrentGame<Platform3DGame>().gameController;
        Platform3DPlayerController colliderPlayerController = other.GetComponent<Platform3DPlayerController>();
        var currentPlayerController = GamesManager.Instance.GetCurrentGame<Platform3DGame>().gameController.currentPlayerController;
        if (!taked && colliderPlayerController != null && colliderPlayerController == currentPlayerController) {
            gameController.AddLife();
            // Set before waiting for the sound, so entering again during the clip adds no second
            // life.
            taked = true;
            var aSource = GetComponent<AudioSource>();
            if (aSource != null) {
                aSource.Play();
                yield return new WaitForSeconds(aSource.clip.length);
            }
            Destroy(gameObject);
        }
    }

}
