/*
 * Shows the UI elements while the manager tracks no markers, and hides them once any marker is
 * found.
 */
using UnityEngine;
using System.Collections.Generic;

public class QRInterfaceFindController : MonoBehaviour {

	public GameObject UIelements;
	private List<string> foundMarkers;
	public QRInterfaceFindManager manager;

	void Awake () {
		// Shares the manager's list, so its adds and removes are seen here.
		foundMarkers = manager.foundMarkers;
	}

	void Update () {
		if (!manager.readyToTrack) {
			return;
		}

		if (foundMarkers.Count == 0 && !UIelements.activeInHierarchy) {
			UIelements.SetActive (true);
		} else if (foundMarkers.Count != 0 && UIelements.activeInHierarchy) {
			UIelements.SetActive (false);
		}
	}
}
