/*
 * Builds a plan from a JSON object holding a name and two string arrays, then answers whether a
 * mission's plan string appears in either array. Visibility and access checks are exact,
 * case-sensitive list lookups against those arrays.
 */
using System.Collections.Generic;
using LitJson;

public class UserPlan
{
	private const string kName = "name";
	private const string kVisibility = "visibility";
	private const string kAccess = "access";

	public UserPlan(JsonData jsonData)
	{
		string assertParam = string.Empty;
		// Each key is read in its own try, so a missing or malformed key is logged and the others
		// still parse; a missing name leaves name null.
		try {
			assertParam = kName;
			name = jsonData [kName].ToString ();
		} catch (System.Exception) {
			UnityEngine.Debug.LogError ("[Fenlevel]: Trying to parse a mission from Document. Parameter: " + assertParam);
		}

		// Created before the try so the list is never null; a failure partway through the loop
		// keeps the entries already added.
		visibility = new List<string>();
		try {
			assertParam = kVisibility;
			JsonData visibilityTags = jsonData [kVisibility];
			int visibilityCount = visibilityTags.Count;
			for (int i = 0; i < visibilityCount; i++) {
				visibility.Add (visibilityTags [i].ToString ());
			}
		} catch (System.Exception) {
			UnityEngine.Debug.LogError ("[Fenlevel]: Trying to parse a mission from Document. Parameter: " + assertParam);
		}
		access = new List<string>();
		try {
			assertParam = kAccess;
			JsonData accessTags = jsonData [kAccess];
			int accessCount = accessTags.Count; 
			for (int i = 0; i < accessCount; i++) {
				access.Add (accessTags [i].ToString ());
			}
		} catch (System.Exception) {
			UnityEngine.Debug.LogError ("[Fenlevel]: Trying to parse a mission from Document. Parameter: " + assertParam);
		}
	}

	public string name {get; private set;}
	public List<string> visibility {get; private set;}
	public List<string> access {get; private set;}

	public static bool IsVisibleMissionInPlan(Mission mission, UserPlan userPlan){
		return userPlan.visibility.Contains (mission.plan);
	}

	public static bool IsVisibleMissionInPlan(string missionPlan, UserPlan userPlan){
		return userPlan.visibility.Contains (missionPlan);
	}

	/// <summary>
	/// Access is checked apart from visibility, so a plan may list a mission plan in one array but
	/// not the other.
	/// </summary>
	public static bool IsAccessibleMissionInPlan(Mission mission, UserPlan userPlan){
		return userPlan.access.Contains (mission.plan);
	}

	public static bool IsAccessibleMissionInPlan(string missionPlan, UserPlan userPlan){
		return userPlan.access.Contains (missionPlan);
	}
}
