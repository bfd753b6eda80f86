using UnityEngine;
using SolsaVo;

/// <summary>
/// Handles the controller for download and remove missions
/// </summary>
public class RefreshMenu : MonoBehaviour {

	//Ask the menu to refresh the missions
	public void downloadMissions()
	{
		// This only raises the event with true. The download is left to its listeners.
		EventServer.RefreshMenu (true);
	}
}
