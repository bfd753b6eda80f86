/*
 * Receives the results of the requests that RegisterManager sends through AuthManager, and turns
 * the JSON in each data field into a typed object. Most callbacks hand that object back to the
 * matching RegisterManager method through the static Persistent.registerManager, so a request
 * started there ends there. The delete-account callback only logs. Exceptions raised inside each
 * try block, whether from parsing or from the handler it calls, are caught and logged.
 */
using System;
using System.Collections;
using UnityEngine;
using fenlevel.aws.registro;
using fenlevel.aws.registro.data;

/// <summary>
/// Callbacks of the server requests.
/// </summary>
public class ServerCallbacks
{
	/// <summary>
	/// Each callback parses callbackData.data with JsonUtility. Null or empty data is only logged,
	/// save by LoginCallback, which has LoginApp show the failure.
	/// </summary>
	public void LoginCallback(CallbackResultData callbackData)
	{
		if (callbackData.data != null && !callbackData.data.Equals(string.Empty))
		{
			Debug.Log("code: " + callbackData.code);
			Debug.Log("errMsg: " + callbackData.errMsg);
			Debug.Log("data: " + callbackData.data);
			try
			{
				// The parsed object is never read. The parse only decides whether LoginApp gets
				// true or false, and LoginApp parses the raw string again with LitJson without
				// reading the flag.
				LoginGETData loginData = JsonUtility.FromJson<LoginGETData>(callbackData.data);

				Persistent.registerManager.LoginApp(callbackData.data, true);
			}
			catch(Exception e)
			{
				Debug.Log(e);
				// A JsonUtility failure still passes the raw string on, so LoginApp's own parse
				// decides the outcome.
				Persistent.registerManager.LoginApp(callbackData.data, false);
			}
		}
		else
		{
			// With no data (the call or the function failed), LoginApp shows the failure.
			Debug.Log(callbackData.code);
			Debug.Log(callbackData.errMsg);
			Debug.Log(callbackData.data);
			Persistent.registerManager.LoginApp(callbackData.data, false);
		}
	}

	public void PutUserDataCallback(CallbackResultData callbackData)
	{
		if (callbackData.data != null && !callbackData.data.Equals (string.Empty)) {
			try {
				UserDataGETData data = JsonUtility.FromJson<UserDataGETData> (callbackData.data);
				// UpdateDataApp treats code "0" as success and raises ServerDataUpdated; any other
				// code is only logged.
				Persistent.registerManager.UpdateDataApp (data);
			} catch (Exception e) {
				Debug.Log (e);
			}
		} else {
			Debug.Log (callbackData.code);
			Debug.Log (callbackData.errMsg);
			Debug.Log (callbackData.data);
		}
	}

	public void LogoutCallback(CallbackResultData callbackData)
	{
		if (callbackData.data != null && !callbackData.data.Equals(string.Empty))
		{
			Debug.Log("code: " + callbackData.code);
			Debug.Log("errMsg: " + callbackData.errMsg);
			Debug.Log("data: " + callbackData.data);
			try
			{
				LogoutGETData data = JsonUtility.FromJson<LogoutGETData>(callbackData.data);
				Debug.Log("errCode: " + data.errCode);
				Debug.Log("errMsg: " + data.msg);
				Debug.Log("loginsDeleted: " + data.loginsDeleted);
			}
			catch(Exception e)
			{
				Debug.Log(e);
			}
		}
		else
		{
			Debug.Log(callbackData.code);
			Debug.Log(callbackData.errMsg);
			Debug.Log(callbackData.data);
		}
		// This sits outside both branches, so the local logout and the game-data reset happen even
		// when the response is empty or fails to parse.
		Persistent.registerManager.LogoutApp(true);
	}

	/// <summary>
	/// Callback that loads the user data
	/// </summary>
	/// <param name="callbackData"> Callback data.</param>
	public void GetSchoolDataCallback(CallbackResultData callbackData)
	{
		// This stays null on empty data or a parse error, which skips both the user-data handler
		// and the language load below.
		GetUserDataGETData data = null;
		if (callbackData.data != null && !callbackData.data.Equals(string.Empty))
		{
			try
			{
				data  = JsonUtility.FromJson<GetUserDataGETData>(callbackData.data);
			}
			catch(Exception e)
			{
				Debug.Log(e);
			}
		}
		else
		{
			Debug.Log(callbackData.code);
			Debug.Log(callbackData.errMsg);
			Debug.Log(callbackData.data);
		}

		if (data != null) {
			// CheckUserDataApp runs first so that userData, including its language, is current
			// before loadLanguage reads it.
			Persistent.registerManager.CheckUserDataApp (data, true);

			// This class is not a MonoBehaviour, so the coroutine runs on loadingFenlevel.
			Persistent.Instance.loadingFenlevel.StartCoroutine (loadLanguage ());
		}
	}

	private IEnumerator loadLanguage()
	{
		// Yielding the localizer's enumerator makes this coroutine wait until that load finishes.
		yield return Persistent.fenlevelLocalizer.LoadLenguage (Persistent.Instance.gameData.userData.CurrentUserLanguageForLocalizations(false));
	}

	/// <summary>
	/// Callback that handles the mission data
	/// </summary>
	/// <param name="callbackData"> Callback data.</param>
	public void GetMissionDataCallback(CallbackResultData callbackData)
	{
		MissionDataGETData data = null;
		if (callbackData.data != null && !callbackData.data.Equals (string.Empty))
		{
			try{
				data  = JsonUtility.FromJson<MissionDataGETData>(callbackData.data);
				// ParseFromDataBase is inside the try, so exceptions it throws are logged like
				// parse errors.
				Persistent.Instance.mission.ParseFromDataBase(data);

			}
			catch(Exception e)
			{
				Debug.Log(e);
			}
		}
		else
		{
			Debug.Log(callbackData.code);
			Debug.Log(callbackData.errMsg);
			Debug.Log(callbackData.data);
		}
	}

	/// <summary>
	/// Clear all user missions callback
	/// </summary>
	/// <param name="callbackData">Callback data.</param>
	public void ClearMissionsCallback(CallbackResultData callbackData)
	{
		if (callbackData.data != null && !callbackData.data.Equals(string.Empty))
		{
			try
			{
				DeleteMissionGETData data = JsonUtility.FromJson<DeleteMissionGETData>(callbackData.data);
				Debug.Log("errCode: " + data.errCode);
				Debug.Log("msg: " + data.msg);
				Debug.Log("userMissionsDeleted: " + data.missionsDeleted);
				// This runs whatever errCode holds and removes the ID that ClearMissionsServer
				// stored in missionDeleted, so that request must come before this callback; with
				// overlapping requests only the last stored ID is removed.
				Persistent.registerManager.ClearMissionsApp();
			}
			catch(Exception e)
			{
				Debug.Log(e);
			}
		}
		else
		{
			Debug.Log(callbackData.code);
			Debug.Log(callbackData.errMsg);
			Debug.Log(callbackData.data);
		}
	}

	/// <summary>
	/// This only logs the parsed fields; it calls no RegisterManager handler.
	/// </summary>
	public void DeleteAccountCallback(CallbackResultData callbackData)
	{
		if (callbackData.data != null && !callbackData.data.Equals(string.Empty))
		{
			Debug.Log("code: " + callbackData.code);
			Debug.Log("errMsg: " + callbackData.errMsg);
			Debug.Log("data: " + callbackData.data);
			try
			{
				UnsuscribeCallbackData data = JsonUtility.FromJson<UnsuscribeCallbackData>(callbackData.data);

				Debug.Log("errCode: " + data.errCode);
				Debug.Log("errMsg: " + data.errMsg);
				Debug.Log("deleted: " + data.deleted);
			}
			catch(Exception e)
			{
				Debug.Log(e);
			}
		}
		else
		{
			Debug.Log(callbackData.code);
			Debug.Log(callbackData.errMsg);
			Debug.Log(callbackData.data);
		}
	}

	public void ResetUserPasswordCallback(CallbackResultData callbackData)
	{
		if (callbackData.data != null && !callbackData.data.Equals(string.Empty))
		{
			Debug.Log("code: " + callbackData.code);
			Debug.Log("errMsg: " + callbackData.errMsg);
			Debug.Log("data: " + callbackData.data);
			try
			{
				LostPasswordGETData data = JsonUtility.FromJson<LostPasswordGETData>(callbackData.data);
				// ResetPasswordApp shows the sent pop-up for errCode "0", an email-not-found
				// message for "2" and a generic error otherwise.
				Persistent.registerManager.ResetPasswordApp(data);
			}
			catch(Exception e)
			{
				Debug.Log(e);
			}
		}
		else
		{
			Debug.Log(callbackData.code);
			Debug.Log(callbackData.errMsg);
			Debug.Log(callbackData.data);
		}
	}
}
