/*
 * Stores configuration read from JSON: a version string, mark lists per trackable type and user
 * plans by name. The constructor creates empty lists and registers those same list objects in
 * trackableTypeDict, so Parse filling the dictionary also fills the typed properties that
 * GetTrackedType scans.
 */
using System.Collections.Generic;
using LitJson;

public class VersionConfigData
{
	public const string kVersion = "Version";
	public const string kTrackables = "Trackable";
	public const string kPlanes = "Planes";

	public enum TrackableType{Dialogue, School, Speech, Video, Game, Web, None}
	public enum Version{School, Regular}

	public VersionConfigData(){
		dialogueTrackables = new List<string>();
		schoolTrackables = new List<string>();
		speechTrackables = new List<string>();
		videoTrackables = new List<string>();
		gameTrackables = new List<string>();

		planesDict = new Dictionary<string, UserPlan>();

		// Only five types are registered; Web and None get no list and are never read from JSON.
		Dictionary<TrackableType,List<string>> typeDict = new Dictionary<TrackableType, List<string>>();
		typeDict.Add (TrackableType.Dialogue, dialogueTrackables);
		typeDict.Add (TrackableType.Game, gameTrackables);
		typeDict.Add (TrackableType.School, schoolTrackables);
		typeDict.Add (TrackableType.Video, videoTrackables);
		typeDict.Add (TrackableType.Speech, speechTrackables);
		trackableTypeDict = typeDict;
	}
		
	public string version {get; private set;}
	public List<string> dialogueTrackables {get; private set;}
	public List<string> schoolTrackables {get; private set;}
	public List<string> speechTrackables {get; private set;}
	public List<string> videoTrackables {get; private set;}
	public List<string> gameTrackables {get; private set;}
	public Dictionary<string, UserPlan> planesDict {get; private set;}
	public Dictionary<TrackableType,List<string>> trackableTypeDict {get; private set;}

	public void Parse(JsonData jsonData){
		// Read outside any try, so a missing Version key makes Parse fail before anything else is
		// read.
		version = jsonData [kVersion].ToString ();

		foreach (KeyValuePair<TrackableType,List<string>> keyVal in trackableTypeDict) {
			try {
				// Each list is found by its enum name, so TrackableType.Speech reads
				// Trackable.Speech; lists are appended to and not cleared, so a second Parse
				// duplicates entries.
				JsonData trackablesDialogue = jsonData [kTrackables] [keyVal.Key.ToString () ];
				int dialogueCount = trackablesDialogue.Count;
				for (int i = 0; i < dialogueCount; i++) {
					keyVal.Value.Add (trackablesDialogue [i].ToString ());
				}
			} catch {
				UnityEngine.Debug.Log ("[Fenlevel]: Version Config with no: " + keyVal.Key.ToString () + " trackable.");
			}
		}

		planesDict = new Dictionary<string, UserPlan> ();

		try{
			JsonData plansJsonData = jsonData [kPlanes];
			int plansCount = plansJsonData.Count;
			for (int i = 0; i < plansCount; i++) {
				UserPlan plan = new UserPlan (jsonData [kPlanes] [i]);
				// Add throws on a null or repeated name; the catch then ends the loop and later
				// plans are left out.
				planesDict.Add (plan.name, plan);
			}

		}catch {
			UnityEngine.Debug.LogError ("[Fenlevel]: Trying to parse a mission from Document. Parameter: plan");
		}
	}

	/// <summary>
	/// An unknown name falls back to the plan named free.
	/// </summary>
	public UserPlan GetUserPlanPlan(string userPlanName){
		try{
			return planesDict[userPlanName];
		}catch{
			return planesDict["free"];
		}

	}
}
