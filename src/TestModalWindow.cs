/*
 * Loads a JSON file of talks on start and turns each talk into a list of page texts in
 * Interactions. Public test methods then open a two-button choice panel, play a talk in the modal
 * panel or show messages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class TestModalWindow : MonoBehaviour
{
	ModalPanelQ modalPanelQ;
	ModalPanel modalPanel;
	DisplayManager displayManager;
	public Sprite icon;
	public Transform spawnPoint;
	public GameObject thingToSpawn;

	parseJSONActivities parsejsonT;
	public List<parseJSONActivities> Interactions;

	// Use this for initialization
	void Awake ()
	{
		modalPanelQ = ModalPanelQ.Instance ();
		modalPanel = ModalPanel.Instance();
		displayManager = DisplayManager.Instance ();
	}

	/// <summary>
	/// Start runs as a coroutine and resumes once the file request finishes; on an error nothing is
	/// parsed.
	/// </summary>
	IEnumerator Start ()
	{
		Debug.Log("arggg");
		string url = "file:///Users/sampleuser/Documents/NewsKid/JSON/talks.json";
		WWW www = new WWW (url);
		yield return www;
		if (www.error == null) {
			Processjson (www.text);
		} else {
			Debug.Log ("ERROR: " + www.error);
		}
	}

	void Processjson (string jsonString)
	{
		// E.g. {"Talks":[{"Pages":[{"Text":"a"},{"Text":"b"}]}]} adds one entry whose Text holds
		// "a" and "b". Each entry is added before its pages are filled, and this works because the
		// list holds the same object.
		JsonData jsonvale = JsonMapper.ToObject(jsonString);
		for (int i = 0; i < jsonvale["Talks"].Count; i++) {

			parsejsonT = new parseJSONActivities ();
			parsejsonT.Text = new ArrayList ();
			Interactions.Add(parsejsonT);
			
			//for each dialog
			for (int j = 0; j< jsonvale["Talks"][i]["Pages"].Count; j++)
			{
				parsejsonT.Text.Add(jsonvale["Talks"][i]["Pages"][j]["Text"].ToString());
			}
		}

	}

	public void TestC ()
	{
		ModalPanelQDetails details = new ModalPanelQDetails ();
		details.question = "This is an announcement!\nIf you don't like it, shove off!";
		details.button1Details = new EventButtonDetails ();
		details.button1Details.buttonTitle = "Gotcha!";
		details.button1Details.action = TestCancelFunction;
		details.button2Details = new EventButtonDetails ();
		details.button2Details.buttonTitle = "Hi Ho!";
		details.button2Details.action = TestYesFunction;

		modalPanelQ.NewChoice (details);

	}

	public void TestNext ()
	{

		// Plays the second talk, so at least two talks must have loaded.
		modalPanel.Talk(Interactions[1].Text);	
	}

	public void TestLambda(){
		
	}

	void TestYesFunction ()
	{
		displayManager.DisplayMessage ("Heck Yeah!!");
	}

	void TestNoFunction ()
	{
		displayManager.DisplayMessage ("No way José!");
	}

	void TestCancelFunction ()
	{
		displayManager.DisplayMessage ("I give up!");
	}

	public void TestNextFunction ()
	{
		displayManager.DisplayMessage ("Keep going babe!");
}

	void InstantiateObject (GameObject thingToInstantiate)
	{
		displayManager.DisplayMessage ("Here you go!");
		// The scale is set on the object passed in before it is copied, so the spawned copy starts
		// at scale 10.
		thingToInstantiate.transform.localScale = new Vector3 (10, 10, 10);
		Instantiate (thingToInstantiate, spawnPoint.position, spawnPoint.rotation);
	}


}
