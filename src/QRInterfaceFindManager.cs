/*
 * Keeps the names of markers in view, and readyToTrack stays false from Awake until StartTracking
 * is called.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class QRInterfaceFindManager : MonoBehaviour
{
	public List<string> foundMarkers = new List<string>();

	public bool readyToTrack {
		get;
		private set;
	}

	public void Awake(){
		readyToTrack = false;
	}

	public void StartTracking(){
		readyToTrack = true;
	}

	public void TrakingFound (string markerName)
	{
		// Duplicates are skipped, so one TrakingLost call removes a marker that was found several
		// times.
		if (foundMarkers != null && !foundMarkers.Contains (markerName)) {
			foundMarkers.Add (markerName);
		}
	}

	public void TrakingLost (string markerName)
	{
		if (foundMarkers != null && foundMarkers.Contains (markerName)) {
			foundMarkers.Remove (markerName);
		}
	}
}
