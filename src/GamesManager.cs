using UnityEngine;

/// <summary>
/// Runs a mission's game in the AR scene. In progress: only the tracking gate is here yet (the
/// games-manager issue brings the rest).
/// </summary>
public class GamesManager
{
    public static bool readyToTrack;
}
