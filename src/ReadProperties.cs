/*
 * Runs as a coroutine that downloads a JSON file, parses it with LitJson and sets
 * Persistent.Instance.serverURL from links[0]: the dev entry in debug builds, the prod entry
 * otherwise.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using LitJson;
using SolsaVo;
using System.Collections.Generic;

/// <summary>
/// Reads the json with the links to use in Fenlevel App
/// </summary>
public class ReadProperties
{
	public IEnumerator ReadJsonURLs(string jsonPath)
	{
		JsonData jsonvalues = null;
		WWW data = new WWW(jsonPath);
		yield return data;
		if (String.IsNullOrEmpty (data.error)) {
			jsonvalues = JsonMapper.ToObject (data.text);
		}

		// A download error or a null Persistent instance leaves serverURL unchanged.
		if (jsonvalues != null && Persistent.Instance != null) {
			if (Debug.isDebugBuild) {
				Persistent.Instance.serverURL = jsonvalues ["links"] [0] ["dev"].ToString ();
				Debug.Log (Persistent.Instance.serverURL);
			} else {
				Persistent.Instance.serverURL = jsonvalues ["links"] [0] ["prod"].ToString ();
			}
		}
	}
}
