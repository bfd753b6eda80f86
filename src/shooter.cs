/*
 * Moves a soldier along the x axis toward the enemy castle. It stops to hit the first bad-tagged
 * unit in range, then waits 1.5 seconds to reload. Range is set once in Start as a fifth of the
 * distance between the two castles. Reaching the enemy castle reports to the EventController and
 * removes the soldier.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class shooter : MonoBehaviour
{
    float shootDistance;
    int which;
    bool atacking = false;
    bool hit = false;
    Collider enemy = null;
    private float vel = 50f;
    private int hp = 3;
    private int damage = 1;
    GameObject Controller;
    GameObject[] bads;
    private bool ready = true;

    void Start()
    {

        Controller = GameObject.Find("EventController");
        Vector3 A = GamesManager.Instance.GetCurrentGame<CastlevsCastleGame>().cast1.transform.position;
        Vector3 B = GamesManager.Instance.GetCurrentGame<CastlevsCastleGame>().cast2.transform.position;
        // With castles 50 units apart, range is 10.
        shootDistance = Vector3.Distance(A, B) * 0.2f;
    }

    void OnTriggerStay(Collider col)
    {
        if (col.tag != this.tag && col.name == "cast2(Clone)")
        {
            Controller.GetComponent<Events>().changeState(-1);
            Destroy(gameObject);
        }
    }
    void Update()
    {
        if (ready)
        {
            bads = GameObject.FindGameObjectsWithTag("bad");
            bool nothing = false;
            for (int i = 0; i < bads.Length; i++)
            {
                if (bads[i] != null)
                {
                    // The test is signed, so a bad unit at a smaller x also counts. The enemy
                    // castle is skipped here and handled by OnTriggerStay.
                    if (bads[i].transform.position.x - transform.position.x < shootDistance && bads[i].name != "cast2(Clone)")
                    {
                        bads[i].GetComponent<march>().hitted(this.damage);
                        which = i;
                        nothing = true;
                        ready = false;
                        StartCoroutine(reload());
                        break;
                    }
                }
            }
            // While reloading, this block does not run, so the soldier stays kinematic and still
            // until the next scan.
            if (nothing)
            {
                this.gameObject.GetComponent<Rigidbody>().isKinematic = true;
                GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
            }
            else
            {
                this.gameObject.GetComponent<Rigidbody>().isKinematic = false;
                GetComponent<Rigidbody>().velocity = new Vector3(vel, 0, 0);
            }
        }
    }

    IEnumerator reload()
    {
        yield return new WaitForSeconds(1.5f);
        ready = true;
    }

    public void hitted(int damage)
    {
        // Death needs hp below zero, so at 3 hp and 1 damage per hit the fourth hit kills.
        hp -= damage;
        // The last scanned target, if it is still there, is told that this soldier is gone.
        if (hp < 0)
        {
            if (bads != null && which < bads.Length && bads[which] != null && bads[which].name == "BadSoldier1(Clone)")
            {
                 bads[which].GetComponent<march>().destroyed();
            }
            Destroy(this.gameObject);
        }
    }
}
