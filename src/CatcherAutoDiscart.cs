/*
 * Once Init is called, pulls an agent toward a target with a force of fixed size. One second after
 * the agent hits a Finish-tagged object, that object's sound plays and the agent is removed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CatcherAutoDiscart : MonoBehaviour
{

    GameObject target;
    bool ready = false;

    float atractionForce;

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Finish")
        {
            StartCoroutine(SelfDestructionCoroutine(collision.gameObject));
        }
    }

    IEnumerator SelfDestructionCoroutine(GameObject go)
    {
        yield return new WaitForSeconds(1f);

        var aSource = go.GetComponent<AudioSource>();
        if (aSource)
            aSource.Play();


        Destroy(gameObject);
    }

    void FixedUpdate()
    {
        if (!ready)
            return;

        var targetDir = target.transform.position - this.transform.position;
        // Normalizing makes the pull equal to atractionForce whatever the distance.
        targetDir.Normalize();
        
        GetComponent<Rigidbody>().AddForce(targetDir * atractionForce);

    }

    public void Init(GameObject target, float atractionForce)
    {
        this.target = target;
        ready = true;
        this.atractionForce = atractionForce;
    }
}
