/*
 * Runs one bomb's fuse and blast: after the configured wait it plays the explosion effects, finds
 * every collider on layer 8 within the configured radius and sets off each untriggered WanderingAI
 * there. Each target hit adds a point through the parent SpreadManager. The manager's actives
 * count goes up when the fuse starts and down when the blast ends, so the manager can tell when
 * chain reactions have settled.
 */
using UnityEngine;
using System.Collections;

public class Bomb : MonoBehaviour
{
    public int triggered;

    public Material done;

    int layerMask;

    void OnEnable ()
    {
        layerMask = 1 << 8;
        // A bomb that is enabled while already triggered decrements actives here because Triggered
        // increments it again, which keeps the count at one per live fuse.
        if (triggered == 1)
        {
            gameObject.transform.parent.gameObject.GetComponentInParent<SpreadManager>().actives--;
            StartCoroutine(Triggered());
        }
    }

    public IEnumerator Triggered()
    {
        gameObject.transform.parent.gameObject.GetComponentInParent<SpreadManager>().actives++;
        triggered = 1;
        Transform smokeTrans = transform.Find("Smoke");
        if (smokeTrans)
        {
            smokeTrans.GetComponent<ParticleSystem>().Play();
            smokeTrans.GetComponent<AudioSource>().Play();
        }

        // bombWaitExplosionTime is parsed as an int, so the fuse always lasts a whole number of
        // seconds.
        yield return new WaitForSeconds(GamesManager.Instance.GetGameData<SpreadGameData>().bombWaitExplosionTime);

        Transform explosionTrans = transform.Find("Explosion");
        if (explosionTrans)
        {
            explosionTrans.GetComponent<ParticleSystem>().Play();
            explosionTrans.GetComponent<AudioSource>().Play();
        }
        if (GetComponent<Rigidbody>())
        {
            GetComponent<Rigidbody>().isKinematic = true;
        }

        Collider[] col = Physics.OverlapSphere(transform.position, GamesManager.Instance.GetGameData<SpreadGameData>().bombEffectArea, layerMask);
        for (int i = 0; i < col.Length; i++)
        {
            if (col[i].gameObject != gameObject)
            {
                WanderingAI aux = col[i].gameObject.GetComponent<WanderingAI>();
                // Only targets with triggered at 0 are sent the message and scored, so a target
                // caught by two overlapping blasts adds only one point.
                if (aux && aux.triggered == 0)
                {
                    col[i].gameObject.SendMessage("Triggered");
                    transform.parent.gameObject.GetComponentInParent<SpreadManager>().SumaPunt();
                }
            }
        }
        // Layer 2 is Unity's built-in Ignore Raycast layer, and moving off layer 8 keeps later
        // blasts' OverlapSphere from finding this object.
        gameObject.layer = 2;
        triggered = 0;
        transform.parent.gameObject.GetComponentInParent<SpreadManager>().actives--;

        // This destroys only the Bomb component and not the GameObject, so the bomb stays in the
        // scene while its fuse logic ends.
        Destroy(this);
    }


}
