using UnityEngine;

/// <summary>
/// Static hub for app-wide events. Each method raises one event, and the null check makes raising
/// with no subscribers a no-op. Handlers run synchronously in subscription order. An exception in
/// one skips the rest and reaches the caller. Static events keep their subscribers referenced, so a
/// handler must be removed before its object is destroyed.
/// </summary>
public static class EventServer
{
    // Delegates of Game Events
    public delegate void AudioEvent(AudioSource audio);
    public delegate void ColliderEvent(Collider collider);
    public delegate void VoidEvent();
    public delegate void BoolEvent(bool active);
    public delegate void IntEvent(int number);
    public delegate void Vector3Event(Vector3 vector);
    /// <summary>
    /// Every string event in this class is raised with a mission id, despite the parameter name.
    /// </summary>
    public delegate void StringEvent(string name);
    public delegate void FloatEvent(float number);

    // Start Download Counter Event
    public static event VoidEvent StartDownloadCounterEvent;

    // Close Mission Event
    public static event StringEvent CloseMissionEvent;
    // Open Mission Event
    public static event StringEvent OpenMissionEvent;
    // Start Tutorial Event
    public static event VoidEvent StartTutorialEvent;
    // End Tutorial Event
    public static event VoidEvent EndTutorialEvent;
    // Exit Tutorial Event
    public static event VoidEvent ExitTutorialEvent;
    // Download Mission Event
    public static event StringEvent DownloadMissionEvent;
    // Start Dialogue Event
    public static event StringEvent StartDialogueEvent;
	// End Dialogue Event
	public static event StringEvent EndDialogueEvent;
	// Start Game Event
	public static event StringEvent StartGameEvent;
	// End Game Event
	public static event StringEvent EndGameEvent;
	// Start Load Game Event
	public static event StringEvent StartLoadGameEvent;
    // End Load Game Event
	public static event StringEvent EndLoadGameEvent;
	// Error Load Game Event
	public static event StringEvent ErrorLoadGameEvent;
	// Exit Game Event
	public static event StringEvent ExitGameEvent;
	// Start Video Event
	public static event StringEvent StartVideoEvent;
    // End Video Event
	public static event StringEvent EndVideoEvent;
	// Start Speech Event
	public static event StringEvent StartSpeechEvent;
    // End Speech Event
	public static event StringEvent EndSpeechEvent;
	// Start School Event
	public static event StringEvent StartSchoolEvent;
    // End School Event
	public static event StringEvent EndSchoolEvent;

	// Refresh Menu Event
	public static event BoolEvent RefreshMenuEvent;

    // Downloading Mission Event
    public static event VoidEvent DownloadingMissionEvent;
	// Finish Downloading Mission Event
	public static event VoidEvent FinishDownloadingMissionEvent;

	// Finish Localizer Event
	public static event VoidEvent EndLocalizerEvent;

	// User Data Loaded
	public static event VoidEvent UserDataLoadedEvent;
	// Server Data Updated
	public static event VoidEvent ServerDataUpdatedEvent;
    //User EditionUpgraded
    public static event VoidEvent UserEditionUpgradedEvent;
    //User EditionDowngraded
    public static event VoidEvent UserEditionDowngradedEvent;
    //Missions Updated
    public static event VoidEvent MissionsUpdatedEvent;
    //Mission List Updated
    public static event VoidEvent MissionListUpdatedEvent;

    // Start Download Counter Handler
    public static void StartDownloadCounter()
    {
        // No state is kept here: nothing enforces that End follows Start, or that an event is
        // raised only once.
        if (StartDownloadCounterEvent != null)
            StartDownloadCounterEvent();
    }
    // Close Mission Handler
    public static void CloseMission(string mission_id)
    {
        if (CloseMissionEvent != null)
            CloseMissionEvent(mission_id);
    }
    // Open Mission Handler
    public static void OpenMission(string mission_id)
    {
        if (OpenMissionEvent != null)
            OpenMissionEvent(mission_id);
    }
    // Start Tutorial Handler
    public static void StartTutorial()
    {
        if (StartTutorialEvent != null)
            StartTutorialEvent();
    }
    // End Tutorial Handler
    public static void EndTutorial()
    {
        if (EndTutorialEvent != null)
            EndTutorialEvent();
    }
    // Exit Tutorial Handler
    public static void ExitTutorial()
    {
        if (ExitTutorialEvent != null)
            ExitTutorialEvent();
    }
    // Download Mission Handler
    public static void DownloadMission(string mission_id)
    {
        if (DownloadMissionEvent != null)
			DownloadMissionEvent(mission_id);
    }
    // Start Dialogue Handler
    public static void StartDialogue(string mission_id)
    {
        // Dialogue events are dropped, only logged, until GamesManager.readyToTrack is true. They
        // are not queued, so a call made too early is lost.
        if(!GamesManager.readyToTrack){
            Debug.Log("[Fenlevel]: GamesManager Not ready to track, trying tracking: " + mission_id);
            return;
        }
        
        if (StartDialogueEvent != null)
            StartDialogueEvent(mission_id);
    }
	// End Dialogue Handler
	public static void EndDialogue(string mission_id)
	{
		// The end event is gated as well, so a dialogue ending before tracking is ready is never
		// announced.
		if(!GamesManager.readyToTrack){
            Debug.Log("[Fenlevel]: GamesManager Not ready to track, trying tracking: " + mission_id);
			return;
		}

		if (EndDialogueEvent != null)
			EndDialogueEvent(mission_id);
	}
	// Start Game Handler
	public static void StartGame(string mission_id)	{
		// Game, video, speech and school events have no readiness gate and are raised at any time.
		if (StartGameEvent != null)
			StartGameEvent(mission_id);
	}
	// End Game Handler
	public static void EndGame(string mission_id) {
		if (EndGameEvent != null)
			EndGameEvent(mission_id);
	}
	// Start Load Game Handler
	public static void StartLoadGame(string mission_id) {
		if (StartLoadGameEvent != null)
			StartLoadGameEvent(mission_id);
	}
	// End Load Game Handler
	public static void EndLoadGame(string mission_id) {
		if (EndLoadGameEvent != null)
			EndLoadGameEvent(mission_id);
	}    
	// Error Load Game Handler
	public static void ErrorLoadGame(string mission_id) {
		if (ErrorLoadGameEvent != null)
			ErrorLoadGameEvent(mission_id);
	}
	// Exit Game  Handler
	public static void ExitGame(string mission_id) {
		if (ExitGameEvent != null)
			ExitGameEvent(mission_id);
	}
	// Start Video Handler
	public static void StartVideo(string mission_id)
	{
		if (StartVideoEvent != null)
			StartVideoEvent(mission_id);
	}
	// End Video Handler
	public static void EndVideo(string mission_id) {
		if (EndVideoEvent != null)
			EndVideoEvent(mission_id);
	}
	// Start Speech Handler
	public static void StartSpeech(string mission_id) {
		if (StartSpeechEvent != null)
			StartSpeechEvent(mission_id);
	}
	// End Speech Handler
	public static void EndSpeech(string mission_id) {
		if (EndSpeechEvent != null)
			EndSpeechEvent(mission_id);
	}
	// Start School Handler
	public static void StartSchool(string mission_id) {
		if (StartSchoolEvent != null)
			StartSchoolEvent(mission_id);
	}
	// End School Handler
	public static void EndSchool(string mission_id) {
		if (EndSchoolEvent != null)
			EndSchoolEvent(mission_id);
	}

	// Refresh Menu Handler
	public static void RefreshMenu(bool download) {
		// The flag is passed to subscribers unchanged.
		if (RefreshMenuEvent != null)
			RefreshMenuEvent(download);
	}

	// Downloading Mission Handler
    public static void DownloadingMission() {
        // Unlike DownloadMission, this and FinishDownloadingMission carry no mission id, so
        // subscribers cannot tell which download they refer to.
        if (DownloadingMissionEvent != null)
            DownloadingMissionEvent();
    }
	// Finish Downloading Mission Handler
	public static void FinishDownloadingMission() {
		if (FinishDownloadingMissionEvent != null)
			FinishDownloadingMissionEvent();
	}

	// End Localizer
	public static void EndLocalizer() {
		if (EndLocalizerEvent != null)
			EndLocalizerEvent();
	}

	// UserDataLoaded
	public static void UserDataLoaded() {
		if (UserDataLoadedEvent != null)
			UserDataLoadedEvent();
	}
	// ServerDataUpdated
	public static void ServerDataUpdated() {
		if (ServerDataUpdatedEvent != null)
			ServerDataUpdatedEvent();
	}

	// Upgraded
    public static void UserEditionUpgraded()
    {
        // Upgrade and downgrade carry no argument; the event says only which direction changed.
        if (UserEditionUpgradedEvent != null)
            UserEditionUpgradedEvent();
    }

	// Downgraded
    public static void UserEditionDowngraded()
    {
        if (UserEditionDowngradedEvent != null)
            UserEditionDowngradedEvent();
    }

    // Missions Updated
    public static void MissionsUpdated()
    {
        if (MissionsUpdatedEvent != null)
            MissionsUpdatedEvent();
    }

    // Mission List Updated
    public static void MissionListUpdated()
    {
        if (MissionListUpdatedEvent != null)
            MissionListUpdatedEvent();
    }
}
