using UnityEngine;

/// <summary>
/// The menu's code reader: a scanned code is a mission's code. A mission of the list opens as the
/// list opens it; any other code shows that the mission is not available. currentBackButton is the
/// back button of the pop-up being shown.
/// </summary>
public class QRMenuDecoder : MonoBehaviour
{
    public GameObject currentBackButton;
    public MenuMissionController missionController;

    public void Decode(string code)
    {
        code = code.Trim();
        currentBackButton = GameObject.Find("MasterCanvas/UIE - MissionQRFlow/UIB - BackFenlevelQR");
        if (Persistent.Instance.mission.missions.Exists(m => m.code == code))
            missionController.OpenMission(code);
        else
            Persistent.Instance.UIMenuManager.ShowQRFlowPopup(UIManagerFenlevel.QRFlowPopups.UnknownMissionNotAvailable,
                Persistent.TranslateText("key_info_mission_not_available"));
    }
}
