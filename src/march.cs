/*
 * Moves a unit along the x axis and makes it fight whatever differently tagged collider it
 * touches. On contact it freezes and strikes: a castle changes the event controller's state and
 * removes the unit, while another unit takes damage, with a 1.5-second wait between blows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class march : MonoBehaviour
{
	private bool atacking = false;
	private bool hit = false;
	Collider enemy;
	GameObject Controller;
	private float vel = 1.0f;
	int hp = 4;
	int damage = 2;

	public march()
	{
		
	}

	void Start()
	{
		vel = GamesManager.Instance.GetGameData<CastlevsCastleGameData>().SoldierVel;
		// Bad units march toward negative x.
		if (tag == "bad")
			vel = -vel;

		Controller = GameObject.Find("EventController");
	}

	void Update()
	{
		if (atacking == false) 
		{
			gameObject.GetComponent<Rigidbody> ().isKinematic = false;
			GetComponent<Rigidbody>().velocity = new Vector3(vel,0,0);
		} 
		else 
		{
			gameObject.GetComponent<Rigidbody> ().isKinematic = true;

			if (hit == false) 
			{
				// Blocks further strikes until reload clears the flag.
				hit = true;

				// If the target is already destroyed, the unit goes back to marching.
				if (enemy) 
				{
					if (enemy.name == "cast1(Clone)" || enemy.name == "cast2(Clone)") 
					{
						if (tag == "good")
							Controller.GetComponent<Events> ().changeState (-1);
						else
							Controller.GetComponent<Events> ().changeState (1);

						Destroy (this.gameObject);
					} 
					else 
					{
						if (enemy.name == "soldier1(Clone)" || enemy.name == "BadSoldier1(Clone)")
							enemy.GetComponent<march> ().hitted (damage);
						else
							enemy.GetComponent<shooter> ().hitted (damage);
						StartCoroutine (reload ());
					}
				} 
				else 
					atacking = false;
			}
		}
	}

	void OnTriggerStay(Collider col)
	{
		if (col.tag != tag && atacking == false) 
		{
			atacking = true;
			enemy = col;
		}
	}

	void OnTriggerExit(Collider col)
	{
		// Any exiting collider, even a same-tag one, ends the attack.
		atacking = false;
	}

	public void hitted(int damage)
	{
		hp-= damage;

		// Strictly below zero: with 4 hp and 2 damage, the third hit (hp -2) kills.
		if (hp < 0) 
		{
			// Lets an opposing soldier resume marching before this one disappears.
			if (enemy) 
			{
				if (enemy.name == "soldier1(Clone)" || enemy.name == "BadSoldier1(Clone)")
					enemy.GetComponent<march> ().destroyed ();
			}
			Destroy (gameObject);
		}
	}

	IEnumerator reload()
	{
		yield return new WaitForSeconds(1.5f);
		hit = false;
	}

	public void destroyed()
	{
		atacking = false;
	}
}
