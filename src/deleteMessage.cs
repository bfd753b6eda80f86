/*
 * Holds a confirm-or-cancel choice for a delete prompt: the confirm and cancel handlers set both
 * flags as opposites, the setters change one alone, and show and hide toggle the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class deleteMessage : MonoBehaviour
{
	public bool cancel;
	public bool delete = true;
	
	public void confirmDeleteMission()
	{
		delete = true;
		cancel = false;
	}

	public void cancelDeleteMission(){
		delete = false;
		cancel = true;
	}

	public void setCancel(bool value)
	{
		cancel = value;
	}

	public void setDelete(bool value)
	{
		delete = value;
	}

	public void hideMessage(){
		this.gameObject.SetActive(false);
	}

	public void showMessage(){
		this.gameObject.SetActive(true);
	}
}
