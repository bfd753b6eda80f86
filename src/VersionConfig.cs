/*
 * Holds the parsed version configuration and loads it through FenlevelJsonLoader in coroutines,
 * which must be iterated, for example by StartCoroutine, before versionConfigData has content.
 */
using SolsaVo;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class VersionConfig
{
	private const string kversionConfigt = "versionConfig.json";

	public VersionConfig(){
		versionConfigData = new VersionConfigData ();
	}

	public VersionConfigData versionConfigData{get; private set;}

	public IEnumerator UpdateByReadingJson(){
		FenlevelJsonLoader jsonLoader = new FenlevelJsonLoader (Persistent.Instance.dataPath, Persistent.Instance.serverURL);
		yield return jsonLoader.LoadJSON (kversionConfigt, false);

		// Parses only when the loader produced text; otherwise versionConfigData keeps what it
		// already holds.
		if (jsonLoader.jsonDataString != string.Empty) {
			JsonData jsonData = JsonMapper.ToObject(jsonLoader.jsonDataString);
			versionConfigData.Parse (jsonData);
		}
	}

	public IEnumerator DownloadVersionConfig(){
		Persistent.documentUpdated = true;
		FenlevelJsonLoader jsonLoader = new FenlevelJsonLoader (Persistent.Instance.dataPath, Persistent.Instance.serverURL);
		yield return jsonLoader.LoadJSON (kversionConfigt, true);
	}

	/// <summary>
	/// Scans each trackable list and returns the type of the first list holding markValue exactly;
	/// Web and None have no list, so an unlisted mark yields None.
	/// </summary>
	public VersionConfigData.TrackableType GetTrackedType(string markValue){
		foreach (KeyValuePair<VersionConfigData.TrackableType,List<string>> keyVal in versionConfigData.trackableTypeDict) {
			foreach (string mark in keyVal.Value) {
				if (mark == markValue) {
					return keyVal.Key;
				}
			}
		}

		return VersionConfigData.TrackableType.None;
	}
}
