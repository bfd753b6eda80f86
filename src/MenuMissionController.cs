using UnityEngine;

/// <summary>
/// The menu's missions: the list and the downloads. In progress: only the download counter is here
/// yet (the missions issue brings the list and the downloads).
/// </summary>
public class MenuMissionController : MonoBehaviour
{
    public static int amountDownloaded;
}
