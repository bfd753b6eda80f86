/*
 * Builds the menu's mission entries from the server's list and filters them by the user's plan. It
 * opens a mission as the current one, downloads the mission's three files, and deletes them after
 * confirmation. EventServer connects the steps: a refresh asks the server, MissionListUpdatedEvent
 * rebuilds the list, and DownloadMissionEvent starts a download. Persistent.Instance.Mission, set
 * when a mission is opened, is what the download pop-up and the AR scene then use.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using fenlevel.aws.registro;
using fenlevel.aws.registro.data;

/// <summary>
/// The menu's missions: it asks the server for the list on RefreshMenu, shows the missions that the
/// user's plan lets see, opens one (the premium pop-up when the plan can't open it), downloads a
/// mission's three files on DownloadMission and deletes a mission after the user confirms.
/// </summary>
public class MenuMissionController : MonoBehaviour
{
    /// <summary>
    /// Counts downloaded files; the progress bar shows this count over the three files.
    /// </summary>
    public static int amountDownloaded;

    public Transform missionList;
    public GameObject premiumPopUp;
    public deleteMessage deleteMissionMessage;

    private readonly List<GameObject> entries = new List<GameObject>();

    /// <summary>
    /// Each subscription has a matching removal in OnDisable, so a disabled menu gets no events and
    /// re-enabling adds no duplicate handlers.
    /// </summary>
    void OnEnable()
    {
        EventServer.RefreshMenuEvent += RefreshMissions;
        EventServer.MissionListUpdatedEvent += ShowList;
        EventServer.DownloadMissionEvent += DownloadMission;
    }

    void OnDisable()
    {
        EventServer.RefreshMenuEvent -= RefreshMissions;
        EventServer.MissionListUpdatedEvent -= ShowList;
        EventServer.DownloadMissionEvent -= DownloadMission;
    }

    void RefreshMissions(bool download)
    {
        // The download flag is not used; the entries are rebuilt later, when
        // MissionListUpdatedEvent reaches ShowList.
        Persistent.registerManager.CheckUserMissionsByID();
    }

    UserPlan CurrentPlan()
    {
        return Persistent.Instance.versionConfig.versionConfigData.GetUserPlanPlan(Persistent.Instance.gameData.GetUserEdition());
    }

    /// <summary>One entry a mission the plan lets see: its name, an open button and a delete button.</summary>
    public void ShowList()
    {
        // Old entries are removed first, so repeated updates don't stack duplicates.
        foreach (GameObject entry in entries)
            Destroy(entry);
        entries.Clear();
        UserPlan plan = CurrentPlan();
        foreach (Mission mission in Persistent.Instance.mission.missions)
        {
            // Hidden missions get no entry at all. Visible ones that the plan can't open still get
            // one, and OpenMission answers them with the premium pop-up.
            if (!UserPlan.IsVisibleMissionInPlan(mission, plan))
                continue;
            GameObject entry = Instantiate(Resources.Load<GameObject>("Menu/MissionEntry"), missionList, false);
            entry.name = mission.code;
            entry.transform.Find("Name").GetComponent<Text>().text = mission.name;
            // Each listener captures the code of its own entry.
            string code = mission.code;
            entry.transform.Find("UIB - open").GetComponent<Button>().onClick.AddListener(() => OpenMission(code));
            entry.transform.Find("UIB - delete").GetComponent<Button>().onClick.AddListener(() => AskDeleteMission(code));
            entries.Add(entry);
        }
        Persistent.Instance.UIMenuManager.loading_menu.SetActive(false);
    }

    /// <summary>The mission becomes the current one: ready when its files are here, else offered for download, unless the plan can't open it.</summary>
    public void OpenMission(string code)
    {
        Mission mission = Persistent.Instance.mission.missions.Find(m => m.code == code);
        if (!UserPlan.IsAccessibleMissionInPlan(mission, CurrentPlan()))
        {
            // The pop-up is handed to the UI manager so that ShowPopUpMessage shows this premium
            // pop-up.
            Persistent.Instance.UIMenuManager.popUpPremiumMission = premiumPopUp;
            Persistent.Instance.UIMenuManager.ShowPopUpMessage();
            return;
        }
        // Set before either pop-up, because the download and the AR scene both read the current
        // mission.
        Persistent.Instance.Mission = code;
        if (Persistent.Instance.gameData.userData.CheckMissionDownloadedOnDevice(code))
            Persistent.Instance.UIMenuManager.ShowQRFlowPopup(UIManagerFenlevel.QRFlowPopups.KnownMissionReady);
        else
            Persistent.Instance.UIMenuManager.ShowQRFlowPopup(UIManagerFenlevel.QRFlowPopups.DownLoadUnknownMission);
    }

    /// <summary>The download buttons of the pop-up: the current mission.</summary>
    public void DownloadCurrentMission()
    {
        EventServer.DownloadMission(Persistent.Instance.Mission);
    }

    void DownloadMission(string code)
    {
        StartCoroutine(DownloadMissionFiles(code));
    }

    IEnumerator DownloadMissionFiles(string code)
    {
        UIManagerFenlevel ui = Persistent.Instance.UIMenuManager;
        // GameObject.Find only finds active objects, so the QR-flow canvas must be shown when a
        // download starts.
        Image progressBar = GameObject.Find("MasterCanvas/UIE - MissionQRFlow").transform.Find("UIE - MissionToDownload/Panel/DownloadBar/progressBar").GetComponent<Image>();
        ui.BlockPopUpDownloadingMission();
        ui.startDownloading();
        EventServer.DownloadingMission();
        // These are the names that GamesManager.LoadMission reads and that DeleteWhenConfirmed
        // removes; the bundle name is in lower case.
        string[] files = { code + ".json", code + "tutorial.json", code.ToLower() + ".game" };
        foreach (string file in files)
        {
            yield return SolsaVo.Generic.DownloadElementFromServer(file, Persistent.Instance.serverURL, Persistent.Instance.dataPath, this, true);
            amountDownloaded++;
            progressBar.fillAmount = (float)amountDownloaded / files.Length;
        }
        ui.finishDownloading();
        EventServer.FinishDownloadingMission();
        User user = Persistent.Instance.gameData.userData;
        // The mission is recorded, saved and reported to the server only when the device check
        // passes; otherwise the download pop-up is offered again.
        if (user.CheckMissionDownloadedOnDevice(code))
        {
            user.AddMissionsDownloaded(code);
            Persistent.Instance.gameData.SaveGameSaveData();
            PutMissionsPUSHData data = new PutMissionsPUSHData();
            data.email = user.email;
            data.missionID = code;
            AuthManager.PutMussions(data, result => Debug.Log("PutMissions: " + result.data));
            ui.ShowQRFlowPopup(UIManagerFenlevel.QRFlowPopups.KnownMissionReady);
        }
        else
            ui.ActivatePopUpDownloadMission();
    }

    public void AskDeleteMission(string code)
    {
        deleteMissionMessage.showMessage();
        StartCoroutine(DeleteWhenConfirmed(code));
    }

    IEnumerator DeleteWhenConfirmed(string code)
    {
        // Waits until the confirmation window closes, then reads the choice.
        yield return new WaitWhile(() => deleteMissionMessage.gameObject.activeSelf);
        if (!deleteMissionMessage.delete || deleteMissionMessage.cancel)
            yield break;
        // Deletion goes on only when delete is set and cancel is not.
        Persistent.registerManager.ClearMissionsServer(code);
        string dataPath = Persistent.Instance.dataPath;
        foreach (string file in new[] { code + ".json", code + "tutorial.json", code.ToLower() + ".game" })
            File.Delete(Path.Combine(dataPath, file));
        User user = Persistent.Instance.gameData.userData;
        // Drops the code from the device list, so a later OpenMission offers the download again.
        user.missionsDownloadedOnDevice = System.Array.FindAll(user.missionsDownloadedOnDevice, m => m != code);
        Persistent.Instance.gameData.SaveGameSaveData();
    }
}
