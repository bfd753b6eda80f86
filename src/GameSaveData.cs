/*
 * Keeps the app's saved flags and the user account in one JSON file. Load reads that file, or
 * creates and writes a fresh instance on a first launch. Each Update method changes one field or
 * the account and then rewrites the whole file, so after it returns the file matches the object.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The app's saved data: the session, the first-launch and e-mail flags, the child's name and the
/// user's account. Every update is written at once to Application.persistentDataPath.
/// </summary>
[Serializable]
public class GameSaveData
{
    private const string kFileName = "gameSaveData.json";

    public bool session;
    public bool firstTimeOpened = true;
    public bool userMailSaved;
    public string childName = string.Empty;
    public bool newUserRegistered;
    public bool limitMissionsReached;
    public bool userDeleted;
    public User userData = new User();

    /// <summary>
    /// Built on each call, so it follows whatever persistentDataPath holds at that moment.
    /// </summary>
    static string FilePath()
    {
        return Path.Combine(Application.persistentDataPath, kFileName);
    }

    /// <summary>The saved data of an earlier run, or a new one on a first launch.</summary>
    public static GameSaveData Load()
    {
        if (File.Exists(FilePath()))
            return JsonUtility.FromJson<GameSaveData>(File.ReadAllText(FilePath()));
        GameSaveData data = new GameSaveData();
        // Writing at once means the next launch takes the file branch above, with firstTimeOpened
        // still true.
        data.SaveGameSaveData();
        return data;
    }

    public void SaveGameSaveData()
    {
        // Makes sure the folder exists before writing; this does nothing when the folder is
        // already there.
        Directory.CreateDirectory(Application.persistentDataPath);
        // JsonUtility writes the public fields, and the constant file name is not among them.
        File.WriteAllText(FilePath(), JsonUtility.ToJson(this));
    }

    public string GetUserEdition() { return userData.GetEdition(); }

    public void UpdateSession(bool session) { this.session = session; SaveGameSaveData(); }
    public void UpdateFirstTimeOpened(bool firstTime) { firstTimeOpened = firstTime; SaveGameSaveData(); }
    /// <summary>The guide reads the child's name from PlayerPrefs "name", so it is kept there too.</summary>
    public void UpdateChildName(string name)
    {
        childName = name;
        PlayerPrefs.SetString("name", name);
        SaveGameSaveData();
    }
    public void NewUserRegistered(bool registered) { newUserRegistered = registered; SaveGameSaveData(); }
    public void UpdateLimitMissionsReached(bool reached) { limitMissionsReached = reached; SaveGameSaveData(); }
    public void UpdateUserDeleted(bool deleted) { userDeleted = deleted; SaveGameSaveData(); }

    public void UpdateEmail(string email)
    {
        userData.email = email;
        // Any non-empty address marks the mail as saved, while null or an empty string clears the
        // flag.
        userMailSaved = !string.IsNullOrEmpty(email);
        SaveGameSaveData();
    }

    public void UpdateUserLimitDevices(bool reached) { userData.limitDevicesReached = reached; SaveGameSaveData(); }
    public void AddDeviceToList(string deviceID) { userData.AddDevices(deviceID); SaveGameSaveData(); }
    public void UpdateUserDevicesList(string[] devices) { userData.SetDeviceList(devices); SaveGameSaveData(); }
    public void UpdateUserMissionsDownloaded(string[] missions) { userData.missionsDownloadedServer = missions; SaveGameSaveData(); }
    public void UpdateVerifiedAccount(bool verified) { userData.verified = verified; SaveGameSaveData(); }
    public void UpdatePrivacyDate(string date) { userData.privacyPolicyDate = date; SaveGameSaveData(); }
    public void UpdatePrivacyPolicyAccepted(string accepted) { userData.privacyPolicyAccepted = accepted; SaveGameSaveData(); }
    public void UpdateVisibilityGroup(string group) { userData.UpdateVisibilityGroups(group); SaveGameSaveData(); }
    public void UpdateEdition(string edition) { userData.UpdateEdition(edition); SaveGameSaveData(); }

    public void UpdateUserStripeID(string stripeId, string stripeSubId)
    {
        // Both ids are set before the write, so a single write stores them together.
        userData.stripeId = stripeId;
        userData.stripeSubId = stripeSubId;
        SaveGameSaveData();
    }
}
