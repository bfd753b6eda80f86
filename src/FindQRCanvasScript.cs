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

	void Update () {
		if (!readyToTrack) {
			return;
		}

		if (enabledMarkers.Count == 0 && !findQRUI.activeInHierarchy) {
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
    }

	public void SetReadyToTrack(bool readyToTrack) {
		this.readyToTrack = readyToTrack;
	}

	public void StartTracking() {
		readyToTrack = true;
	}

	/// <summary>
	/// Duplicates are ignored, so a single loss removes the marker.
	/// </summary>
	public void TrackingFound(string marker) {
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
