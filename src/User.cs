/*
 * Holds a user's profile, edition, language, mission lists and device list, with helpers that keep
 * those arrays in step and push limit flags into Persistent.Instance.gameData. Each instance
 * registers itself in a static weak-reference list, which GetInstances reads back while dropping
 * collected entries. The string arrays are edited by copying them to a list, changing it and
 * copying it back, and the Add and Delete helpers do nothing while their array is null. Mission
 * checks combine the server list with the presence of a mission's files under
 * Persistent.Instance.dataPath.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

[Serializable]
public class User
{
    /// <summary>
    /// Weak references let User objects be collected even though every constructor adds one here.
    /// </summary>
    private static List<WeakReference> instances = new List<WeakReference>();
    public static IList<User> GetInstances()
    {
        List<User> results = new List<User>();
        List<WeakReference> toRemove = new List<WeakReference>();

        foreach (WeakReference r in User.instances)
        {
            if (r.IsAlive)
                results.Add((User)r.Target);
            else
                toRemove.Add(r);

        }
        // Dead references are removed after the scan because the list cannot change while foreach
        // walks it.
        foreach (WeakReference r in toRemove)
            User.instances.Remove(r);

        return results;
    }

    [NonSerialized] public const string kEditionFree = "free";
    [NonSerialized] public const string kEditionNotLogged = "notLogged";


    public string name, surname;
    public int securityCode;
    public string email;
    public SystemLanguage userLang;
    public bool verified; //IF USER NEED TO VERIFY EMAIL
    public string edition;
    public string childrennum;
    public string childrenages;
    public string stripeId;
    public string stripeSubId;

    public string visibilityGroups;
    public string[] missionsDownloadedServer;
    public string[] missionsDownloadedOnDevice;
    public List<Mission> missionsAccess;

    string[] devicesList;

    //VERIFY IF USER REACHED THE LIMIT FOR DEVCIES
    public bool limitDevicesReached;

    //VERIFY IF USER HAS ACCEPTED PRIVACY POLICY
    public string privacyPolicyAccepted;
    public string privacyPolicyDate;

    public User()
    {
        edition = kEditionNotLogged;
        missionsDownloadedServer = new string[0];
        missionsDownloadedOnDevice = new string[0];
        visibilityGroups = string.Empty;
        privacyPolicyAccepted = string.Empty;
        privacyPolicyDate = string.Empty;
        devicesList = null;
        userLang = Application.systemLanguage;
        // Registers the object so GetInstances can return it for as long as it stays alive.
        instances.Add(new WeakReference(this));
        missionsAccess = new List<Mission>();
        stripeId = " ";
    }

    /// <summary>
    /// Unknown or null codes fall back to Catalan, so "fr" gives Catalan. This is the inverse of
    /// the mapping used for localization codes.
    /// </summary>
    public static SystemLanguage FindSystemLanguage(string lang)
    {
        switch (lang)
        {
            case "cat":
                return SystemLanguage.Catalan;
            case "es":
                return SystemLanguage.Spanish;
            case "en":
                return SystemLanguage.English;
            default:
                return SystemLanguage.Catalan;
        }
    }

    /// <summary>
    /// With usingSystemData, the device language is tried first; if it is not one of the three, the
    /// call repeats with the stored userLang, and an unmatched userLang gives "en". For example,
    /// device German with userLang Spanish gives "es", and device German with userLang French gives
    /// "en".
    /// </summary>
    public string CurrentUserLanguageForLocalizations(bool usingSystemData = true)
    {
        switch (usingSystemData ? Application.systemLanguage.ToString() : userLang.ToString())
        {
            case "Catalan":
                return "cat";
            case "Spanish":
                return "es";
            case "English":
                return "en";
            default:
                return usingSystemData ? CurrentUserLanguageForLocalizations(false) : "en";
        }
    }

    public void SetDeviceList(string[] list)
    {
        devicesList = list;
    }

    public string[] GetDeviceList()
    {
        return devicesList;
    }

    /// <summary>
    /// Age is the current year minus the given year, and the result is also left in securityCode. A
    /// year 30 before now gives 30, which lies within 18..99, so the method returns true; 17 or 100
    /// give false.
    /// </summary>
    public bool IsParent(int year)
    {
        var day = DateTime.Now;
        securityCode = day.Year - year;
        if (securityCode >= 18 && securityCode < 100)
        {
            return true; // bigger than 18 years old
        }
        else
        {
            return false;
        }
    }

    public void AddMissionsDownloaded(string missionID)
    {

        if (missionsDownloadedServer == null) return;
        List<string> convertArray = SolsaVo.Generic.ArrayToList(missionsDownloadedServer);
        convertArray.Add(missionID);
        missionsDownloadedServer = SolsaVo.Generic.ListToArray(convertArray);

        // The list has just gained an entry, so this condition holds on every call that passes the
        // null check, and the limit flag is set each time.
        if (missionsDownloadedServer.Length >= 1)
            Persistent.Instance.gameData.UpdateLimitMissionsReached(true);
    }

    public void DeleteMissionsDownloaded(string missionID)
    {
        if (missionsDownloadedServer == null) return;
        List<string> convertArray = SolsaVo.Generic.ArrayToList(missionsDownloadedServer);
        convertArray.Remove(missionID);
        missionsDownloadedServer = SolsaVo.Generic.ListToArray(convertArray);
    }

    public void UpdateEdition(string edition)
    {
        this.edition = edition;
    }

    public string GetEdition()
    {
        return edition;
    }

    public void AddDevices(string deviceName)
    {
        if (devicesList == null) return;
        List<string> convertArray = SolsaVo.Generic.ArrayToList(devicesList);
        convertArray.Add(deviceName);
        devicesList = SolsaVo.Generic.ListToArray(convertArray);
    }

    public void DeleteDevices(string deviceName)
    {
        if (devicesList == null) return;
        List<string> convertArray = SolsaVo.Generic.ArrayToList(devicesList);
        convertArray.Remove(deviceName);
        devicesList = SolsaVo.Generic.ListToArray(convertArray);
    }


    public void AddVisibilityGroup(string visibilityGroup)
    {
        this.visibilityGroups = visibilityGroup;
    }

    public void UpdateVisibilityGroups(string visibilityGroups)
    {
        this.visibilityGroups = visibilityGroups;
    }

    public void UpdateMissionsAccessUser(List<Mission> m)
    {
        missionsAccess = m;
    }

    public void UpdateUserLang(string lang)
    {
        userLang = FindSystemLanguage(lang);
    }

    /// <summary>
    /// A device missing from devicesList counts toward the limit only while gameData.session is
    /// set; otherwise the flag is cleared. The Menu scene's loading panel is then hidden whichever
    /// way the check went.
    /// </summary>
    public void CheckLimitDevices()
    {
        List<string> devices = SolsaVo.Generic.ArrayToList(devicesList);
        string currentDeviceID = SystemInfo.deviceUniqueIdentifier;
        if (!devices.Contains(currentDeviceID) && Persistent.Instance.gameData.session)
        {
            Debug.Log("Device limit reached!");
            Persistent.Instance.gameData.UpdateUserLimitDevices(true);
        }
        else
        {
            Persistent.Instance.gameData.UpdateUserLimitDevices(false);
        }
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("Menu")
            && Persistent.Instance.UIMenuManager != null && Persistent.Instance.UIMenuManager.loading_menu != null)
            Persistent.Instance.UIMenuManager.loading_menu.SetActive(false);
    }

    /// <summary>
    /// All three files must exist. For ID "M1" they are M1.json, M1tutorial.json and m1.game, the
    /// last using the lower-cased ID.
    /// </summary>
    bool CheckFiles(string missionID)
    {
        bool filesExist = false;
        bool missionFile = File.Exists(Persistent.Instance.dataPath + "/" + missionID + ".json");
        bool tutorialFile = File.Exists(Persistent.Instance.dataPath + "/" + missionID + "tutorial.json");
        bool gameFile = File.Exists(Persistent.Instance.dataPath + "/" + missionID.ToLower() + ".game");
        if (missionFile && tutorialFile && gameFile)
            filesExist = true;
        return filesExist;
    }

    /// <summary>
    /// A mission counts as on the device only if its files exist. The ID is then recorded once in
    /// missionsDownloadedOnDevice, which is rebuilt from an empty list if it was null.
    /// </summary>
    public bool CheckMissionDownloadedOnDevice(string missionID)
    {
        bool isValidation = CheckFiles(missionID);

        if (isValidation)
        {
            List<string> convertArray = new List<string>();

            if (missionsDownloadedOnDevice != null)
            {
                convertArray = SolsaVo.Generic.ArrayToList(missionsDownloadedOnDevice);
            }

            if (!convertArray.Contains(missionID))
                convertArray.Add(missionID);
            missionsDownloadedOnDevice = SolsaVo.Generic.ListToArray(convertArray);
        }

        return isValidation;
    }

    /// <summary>
    /// A null server list returns false, so an unset list reads as no missions added.
    /// </summary>
    public bool CheckMissionAddedOnServerList(string missionID)
    {
        if (missionsDownloadedServer == null) return false;
        List<string> convertArray = SolsaVo.Generic.ArrayToList(missionsDownloadedServer);
        if (convertArray.Contains(missionID))
            return true;

        return false;
    }
}
