using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shows the find-code prompt while no marker is tracked and hides it once one is.
/// </summary>
public class FindQRCanvasScript : MonoBehaviour
{
    private bool firstMarkFound = false;
    public List<string> enabledMarkers = new List<string>();

    [SerializeField]
    public GameObject findQRUI;

	private bool readyToTrack = false;
	// True while EnableQRUICorroutine waits to show the prompt.
	private bool enablingQRUI = false;

	void Update () {
		if (!readyToTrack) {
			return;
		}

		if (enabledMarkers.Count == 0 && !findQRUI.activeInHierarchy && !enablingQRUI) {
			enablingQRUI = true;
			StartCoroutine (EnableQRUICorroutine ());

		} else if (enabledMarkers.Count != 0 && findQRUI.activeInHierarchy) {
			findQRUI.SetActive (false);
		}
	}

    IEnumerator EnableQRUICorroutine()
    {
        //Se le concede 8 segundos a los niños si venian de haber estado escaneando antes para que les puedan encontrar 
        yield return new WaitForSeconds((float)(firstMarkFound ? 8 : 1));
        firstMarkFound = true;
        findQRUI.SetActive(true);
        enablingQRUI = false;
    }

    // Disabling stops the coroutine, so the prompt is waited for again once enabled.
    void OnDisable()
    {
        enablingQRUI = false;
    }

	public void SetReadyToTrack(bool readyToTrack) {
		this.readyToTrack = readyToTrack;
	}

	public void StartTracking() {
		readyToTrack = true;
	}

	/// <summary>
	/// Duplicates are ignored, so a single loss removes the marker. A prompt still waiting to show
	/// is cancelled.
	/// </summary>
	public void TrackingFound(string marker) {
		StopAllCoroutines ();
		enablingQRUI = false;
		if (!enabledMarkers.Contains (marker)) {
			enabledMarkers.Add (marker);
		}
	}

	public void TrackingLost(string marker) {
		if (enabledMarkers.Contains (marker)) {
			enabledMarkers.Remove (marker);
		}
	}
}
