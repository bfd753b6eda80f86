using UnityEngine;
using LitJson;
using System.Collections;
using UnityEngine.SceneManagement;
using fenlevel.aws.registro;
using fenlevel.aws.registro.data;
using DoozyUI;
using SolsaVo;


/// <summary>
/// Class handling all the register process.
/// </summary>
public class RegisterManager
{
	public static Notification notification;

	CallbackResultData callbackData;
	static RegisterManager instance;
	string missionDeleted;
	LoginPUSHData newLoginData;
	ServerCallbacks serverCallbacks = new ServerCallbacks();

	//flag to control if the email of this user has been verified
	public bool emailVerified {get; private set;}

	public bool serverGetUserDataFailed {get; private set;}

	/// <summary>
	/// Each instance adds one more handler. The handler checks the userData object of the moment,
	/// whose device list has just been set, not the one that exists at construction.
	/// </summary>
	public RegisterManager ()
	{
		// Stays true until a school-data response has parsed, because only CheckUserDataApp clears
		// it.
		serverGetUserDataFailed = true;
		EventServer.UserDataLoadedEvent += () => Persistent.Instance.gameData.userData.CheckLimitDevices ();
	}

	/// <summary>
	/// Ask for security code.
	/// </summary>
	public bool CheckSecurityCode(int year)
	{
		return Persistent.Instance.gameData.userData.IsParent(year);
	}

	IEnumerator CheckServerResponse(float time)
	{
		yield return new WaitForSeconds (time);
	}

	/// <summary>
	/// Function that handles the login
	/// </summary>
	/// <param name="data">Data.</param>
	public void LoginServer (LoginPUSHData data)
	{
		if (!Persistent.connected) {
			Persistent.Instance.UIMenuManager.ShowNoWiFiPopup ();
		}
		else {
			AuthManager.Login (data, serverCallbacks.LoginCallback);
		}
		// Runs even when offline. LoginApp reads deviceID from newLoginData, so it must be set
		// before the response is handled.
		Persistent.Instance.gameData.UpdateEmail(data.email);
		newLoginData = data;
	}

	/// <summary>
	/// Handles the login from aws response
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="serverOK">Whether the response was parsed successfully.</param>
	public void LoginApp (string data, bool serverOK)
	{
		// Runs on every login response, whether it succeeds or fails.
		Persistent.Instance.gameData.UpdateFirstTimeOpened(false);

		// No data (the call failed) is a failed login with no code, so it shows the timeout text.
		JsonData response = string.IsNullOrEmpty (data) ? null : JsonMapper.ToObject (data);
		string login = response == null ? "False" : response ["login"].ToString ();
		// The response must hold "login" and a numeric "errCode". If errCode is missing or not a
		// number, int.Parse or the lookup throws.
		int errCode = response == null ? -1 : int.Parse (response ["errCode"].ToString ());

		// Only the exact string "True" counts as a successful login.
		if (login.Equals ("True") && login != null) {
			Persistent.Instance.UIMenuManager.clearAllInputFields ();
			Persistent.Instance.gameData.UpdateSession (true);
			Persistent.Instance.gameData.UpdateUserLimitDevices (false);
			Persistent.Instance.gameData.AddDeviceToList (newLoginData.deviceID);
			Persistent.Instance.UIMenuManager.loggedUserMenu ();
			Persistent.Instance.UIMenuManager.ControlSettingsPanel ().AdaptSettingsPanel ();
			// With no argument, this fetches user data for the email stored by LoginServer.
			CheckUserDataServer ();
		}
		else {
			// Code 1 switches to the not-registered screen. Codes 3 and 7 show their messages, and
			// any other code shows the timeout text.
			if (errCode == 1) {
				UIManager.ShowUiElement ("NotRegisteredUser", "Fenlevel UI", false);
				UIManager.HideUiElement ("LoginFlow", "Fenlevel UI", false);
			} else if (errCode == 3) {
				Persistent.Instance.UIMenuManager.ControlLoginPanel ().DisplayErrorMessage (Persistent.TranslateText("key_error_notVerifiedSchool_server_error"));
			} else if (errCode == 7) {
				Persistent.Instance.UIMenuManager.ControlLoginPanel ().DisplayErrorMessage (Persistent.TranslateText("key_error_incorrect_password"));
			} else {
				Persistent.Instance.UIMenuManager.ControlLoginPanel ().DisplayErrorMessage (Persistent.TranslateText("key_error_serverTimeout"));
			}
			Persistent.Instance.gameData.UpdateSession (false);
		}
	}

	/// <summary>
	/// Clear all user missions downloaded from server
	/// </summary>
	public void ClearMissionsServer (string missionID)
	{
		if (!Persistent.connected) {
			Persistent.Instance.UIMenuManager.ShowNoWiFiPopup ();	
		}
		else {
			DeleteMissionsPUSHData data = new DeleteMissionsPUSHData ();
			data.missionID = missionID;
			// Kept so ClearMissionsApp knows what to remove. A second request made before the
			// first response overwrites it.
			missionDeleted = missionID;
			data.email = Persistent.Instance.gameData.userData.email;

			AuthManager.ClearMissions (data, serverCallbacks.ClearMissionsCallback);
		}
	}

	/// <summary>
	/// Handles the clear missions from aws response
	/// </summary>
	public void ClearMissionsApp ()
	{
		// List.Remove drops only the first match. An unknown ID leaves the list as it was, but it
		// is still stored.
		var list = SolsaVo.Generic.ArrayToList<string> (Persistent.Instance.gameData.userData.missionsDownloadedServer);
		list.Remove (missionDeleted);
		Persistent.Instance.gameData.UpdateUserMissionsDownloaded (SolsaVo.Generic.ListToArray<string> (list));
	}

	public void UpdateLanguageUserDataServer ()
	{
		if (!Persistent.connected) {
			Persistent.Instance.UIMenuManager.ShowNoWiFiPopup ();
		} else {
			// The explicit cast throws if userData is not a UserDataPUSHData.
			UserDataPUSHData data = (UserDataPUSHData)Persistent.Instance.gameData.userData;
			AuthManager.UpdateSchoolData (data, serverCallbacks.PutUserDataCallback);
		}
	}

	public void UpdatePrivacyPolicyAcceptedServer()
	{
		if (!Persistent.connected) {
			Persistent.Instance.UIMenuManager.ShowNoWiFiPopup ();
		} else {
			UserDataPUSHData data = (UserDataPUSHData)Persistent.Instance.gameData.userData;
			data.privacy = "true";
			// Local time, formatted with the current culture.
			data.privacyDate = System.DateTime.Now.ToString();
			AuthManager.UpdateSchoolData (data, serverCallbacks.PutUserDataCallback);
		}
	}

	/// <summary>
	/// Update school data from response from aws gateway
	/// </summary>
	/// <param name="data">Data.</param>
	public void UpdateDataApp (UserDataGETData data)
	{
		// Only "0" raises ServerDataUpdated. Other codes are only logged, and no UI message
		// appears.
		if (data.code.Equals ("0")) {
			Debug.Log ("Data updated with no errors!");
			EventServer.ServerDataUpdated ();
		} else {
			Debug.Log("Error code: " + data.code);
			Debug.LogError ("[FENLEVEL ERROR] Error updating school data on data base.");
		}
	}

	/// <summary>
	/// Checks for school data from device ID
	/// </summary>
	public void CheckUserDataServer (string email = null)
	{
		if (!Persistent.connected) {
			Persistent.Instance.UIMenuManager.ShowNoWiFiPopup ();
		}
		else {
			GetUserDataPUSHData data = new GetUserDataPUSHData ();
			if (email == null) {
				data.email = Persistent.Instance.gameData.userData.email;
			}
			else {
				data.email = email;
			}

			// It is hidden again only by CheckUserDataApp, which runs only after a response has
			// parsed.
			if (Persistent.Instance.UIMenuManager != null && Persistent.Instance.UIMenuManager.loading_menu != null)
				Persistent.Instance.UIMenuManager.loading_menu.SetActive (true);
			AuthManager.GetSchoolData (data, serverCallbacks.GetSchoolDataCallback);
		}
	}

	public void CheckUserMissionsByID()
	{
		if (!Persistent.connected) {
			Persistent.Instance.UIMenuManager.ShowNoWiFiPopup ();
		}
		else {
			MissionDataPUSHData data = new MissionDataPUSHData ();
			// A space replaces both IDs, and it is stored in userData too. Later reads see " "
			// rather than empty.
			if (Persistent.Instance.gameData.userData.stripeId == string.Empty || Persistent.Instance.gameData.userData.stripeId == null) {
				Persistent.Instance.gameData.UpdateUserStripeID (" ", " ");
			}
			data.stripeID = Persistent.Instance.gameData.userData.stripeId; //we need to send something as parameter even an empty string
			data.language = Persistent.Instance.gameData.userData.CurrentUserLanguageForLocalizations(true);
			data.email = Persistent.Instance.gameData.userData.email;
			// The "default" group is sent as an empty string.
			if (Persistent.Instance.gameData.userData.visibilityGroups == "default") {
				data.visibilityGroup = string.Empty;
			}
			else {
				data.visibilityGroup = Persistent.Instance.gameData.userData.visibilityGroups;
			}
			Debug.Log ("User Language: " + data.language);

			if (Persistent.Instance.UIMenuManager != null && Persistent.Instance.UIMenuManager.loading_menu != null)
				Persistent.Instance.UIMenuManager.loading_menu.SetActive (true);
			AuthManager.GetMissionsByUser (data, serverCallbacks.GetMissionDataCallback);
		}
	}

	/// <summary>
	/// Handles the Check user data server response
	/// </summary>
	/// <param name="data">Data.</param>
	public void CheckUserDataApp (GetUserDataGETData data, bool serverOK)
	{
		// Cleared for every parsed response, including error codes.
		serverGetUserDataFailed = false;
		
		Debug.Log ("CheckUserDataApp - ERROR: " + data.error);
		switch (data.error){ 
		case "OK":
			Persistent.Instance.gameData.NewUserRegistered (true);
			Persistent.Instance.gameData.UpdateUserMissionsDownloaded (data.missionsDownloaded);
			// A single downloaded mission is enough to mark the limit as reached.
			if (data.missionsDownloaded.Length >= 1) {
				Persistent.Instance.gameData.UpdateLimitMissionsReached (true);
			}
			Persistent.Instance.gameData.UpdateUserDevicesList (data.loginList);
			Persistent.Instance.gameData.UpdateVerifiedAccount(data.verified);
			Persistent.Instance.gameData.UpdatePrivacyDate(data.privacyDate);
			Persistent.Instance.gameData.UpdatePrivacyPolicyAccepted(data.privacy);
			Persistent.Instance.gameData.UpdateUserStripeID (data.stripeId, data.stripeSubId);
			// visibilityGroups needs at least one entry.
			Persistent.Instance.gameData.UpdateVisibilityGroup (data.visibilityGroups [0]);
			Persistent.Instance.gameData.UpdateEdition (data.edition);
			Persistent.Instance.gameData.UpdateUserDeleted (false);
			// Saved before UserDataLoaded fires, so listeners such as CheckLimitDevices see the
			// updated data.
			Persistent.Instance.gameData.SaveGameSaveData ();
			UIManager.HideUiElement ("NoWiFiMenu", "Fenlevel UI", true);
			EventServer.UserDataLoaded ();
			break;
		case "1":
			Debug.Log ("CHECK USER DATA ERROR 1");
			Debug.Log (data.errorMsg);
			Debug.Log ("User email: " + Persistent.Instance.gameData.userData.email);
			// The scene reloads only when no email is stored.
			if (Persistent.Instance.gameData.userData.email == null ) {
				Persistent.Instance.gameData.UpdateFirstTimeOpened (false);
				SceneManager.LoadScene ("Menu");
			}
			break;
		case "2":
			//user not found
			if (SceneManager.GetActiveScene ().name.Equals ("Menu")) {
				UIManager.ShowUiElement ("NotRegisteredUser", "Fenlevel UI", false);
				UIManager.HideUiElement ("MainMenu", "Fenlevel UI", false);
			} else {
				Debug.Log ("[TODO]>>>>>>>>> CHECK THIS FLOW! <<<<<<<<<<<<<<<<<<<<<<");
				Persistent.Instance.gameData.UpdateUserDeleted (true);
				SceneManager.LoadScene ("Menu");
			}
			Debug.Log (data.errorMsg);
			break;
		}

		// Runs for every error value, including ones with no case; outside the Menu there may be no
		// loading menu.
		if (Persistent.Instance.UIMenuManager != null && Persistent.Instance.UIMenuManager.loading_menu != null)
			Persistent.Instance.UIMenuManager.loading_menu.SetActive (false);
	}

	/// <summary>
	/// Function that handles the logout
	/// </summary>
	/// <param name="data">Data.</param>
	public void LogoutServer (LogoutPUSHData data)
	{
		if (!Persistent.connected) {
			Persistent.Instance.UIMenuManager.ShowNoWiFiPopup ();
		}
		else {
			AuthManager.Logout (data, serverCallbacks.LogoutCallback);
		}
	}

	/// <summary>
	/// Handles the logout from aws response
	/// </summary>
	public void LogoutApp (bool serverOK)
	{
		// The UI is told first, and then game data is reset.
		Persistent.Instance.UIMenuManager.logOutUser (serverOK);
		Persistent.Instance.ResetGameData ();
	}

	// signup mail already exists, update of all data is sent after login with given credentials.
	public void ChangeAccountEmailApp ()
	{
		Persistent.Instance.UIMenuManager.ControlLoginPanel ().FinishChangingMailAccount ();
		Debug.Log ("SIGN UP APP > " + Persistent.Instance.gameData.userData.email);
		Debug.Log ("SIGN UP APP > " + Persistent.Instance.gameData.userData.missionsDownloadedServer.Length);
	}

	/// <summary>
	/// Requests a password reset for the given email.
	/// </summary>
	/// <param name="email">Email.</param>
	public void ResetPasswordServer(string email)
	{
		if (!Persistent.connected)
		{
			Persistent.Instance.UIMenuManager.ShowNoWiFiPopup();
		}
		else
		{
			LostPasswordPUSHData data = new LostPasswordPUSHData ();
			data.email = email;

			AuthManager.RecoverPassword (data, serverCallbacks.ResetUserPasswordCallback);
		}
	}

	/// <summary>
	/// Shows pop up or shows message in password reset panel depending on response state
	/// </summary>
	/// <param name="data">Data.</param>
	public void ResetPasswordApp(LostPasswordGETData data)
	{
		// errCode is a string. "0" means the mail was sent and "2" means the email is unknown.
		switch(data.errCode)
		{
		//mail with temporary password sent
		case "0":
			Debug.Log("Mail sent > Show pop up!");
			Persistent.Instance.UIMenuManager.resetPasswordUI.ShowPopUpPasswordResetPanel ();
			break;
			//mail was not sent because error is that user email is not in db
		case "2":
			Debug.Log("error sending reset password mail - USER NOT FOUND");
			Persistent.Instance.UIMenuManager.resetPasswordUI.DisplayErrorMessageResetPasswordPanel (Persistent.TranslateText("key_info_resetPassword_emailNotFound"));
			Debug.Log (data.errMsg);
			break;
		//mail not sent for any other reason
		default:
			Debug.Log("[ERROR] Reset password mail not sent");
			Persistent.Instance.UIMenuManager.resetPasswordUI.DisplayErrorMessageResetPasswordPanel (Persistent.TranslateText ("key_server_error_reset_password"));
			Debug.Log (data.errMsg);
			break;
		}
	}

	/// <summary>
	/// Determines if login allowed on current device.
	/// </summary>
	/// <returns><c>true</c> if login allowed on current device; otherwise, <c>false</c>.</returns>
	/// <param name="deviceLoggedInID">Device logged in I.</param>
	public bool LoginAllowedOnDevice(string deviceLoggedInID)
	{
		// Allowed only when the ID exactly matches this device's unique identifier. A null
		// argument throws.
		string currentDeviceID = SystemInfo.deviceUniqueIdentifier;
		bool loginAllowed = false;
		if (deviceLoggedInID.Equals (currentDeviceID)) {
			return true;
		}
		return loginAllowed;
	}
}
