/*
 * Moves a NavMesh agent to a new random nearby point every wanderTimer seconds and runs a chain
 * reaction. Triggered marks the agent and plays smoke and explosion effects after delays from
 * SpreadGameData. It then triggers each untriggered WanderingAI in the blast radius, scoring one
 * point per agent. SpreadManager.actives counts the sequences in progress: it is raised when
 * Triggered starts and lowered when it ends. Afterwards the component removes itself, and the
 * object leaves the layer the blast test uses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class WanderingAI : MonoBehaviour
{
    public float wanderRadius;
    public float wanderTimer;
    public float speed;
    public int triggered;
    public int exploding;
    private Transform target;
    private NavMeshAgent agent;
    private float timer;
    public GameObject notTriggeredAspect;
    public GameObject triggeredAspect;
    int layerMask;

    // Use this for initialization
    void OnEnable()
    {
        agent = GetComponent<NavMeshAgent>();
        agent.speed = speed;
        // Starting at wanderTimer makes the first Update pick a destination at once.
        timer = wanderTimer;
        layerMask = 256;

        // A sequence that was underway restarts here. The decrement offsets the increment at the
        // start of Triggered, so actives is not counted twice.
        if(exploding == 1)
        {
            transform.parent.gameObject.GetComponentInParent<SpreadManager>().actives--;
            StartCoroutine(Triggered());
        }
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;

        if (timer >= wanderTimer)
        {
            Vector3 newPos = RandomGoto(transform.position, wanderRadius, -1);
            agent.SetDestination(newPos);
            timer = 0;
        }
    }

    public static Vector3 RandomGoto(Vector3 origin, float dist, int layer)
    {
        Vector3 randDirection = Random.insideUnitSphere * dist;

        randDirection += origin;

        NavMeshHit navHit;

        // The random point is snapped to the nearest NavMesh position within dist on area mask 1
        // << 3.
        NavMesh.SamplePosition(randDirection, out navHit, dist, 1 << 3);

        return navHit.position;
    }

    public IEnumerator Triggered()
    {
        triggered = 1;
        exploding = 1;
        transform.parent.gameObject.GetComponentInParent<SpreadManager>().actives++;
        
        yield return new WaitForSeconds(GamesManager.Instance.GetGameData<SpreadGameData>().ajustEffectBombTime);
        Transform smokeTrans = transform.Find("Smoke");

        if (smokeTrans)
        {
            smokeTrans.GetComponent<ParticleSystem>().Play();
            smokeTrans.GetComponent<AudioSource>().Play();
        }

        ChangeAspect();
        yield return new WaitForSeconds(GamesManager.Instance.GetGameData<SpreadGameData>().bombWaitExplosionTime / 2);
        Transform explosionTrans = transform.Find("Explosion");

        if (explosionTrans)
        {
            explosionTrans.GetComponent<ParticleSystem>().Play();
            explosionTrans.GetComponent<AudioSource>().Play();
        }

        // Only colliders on the layers in mask 256 are tested.
        Collider[] col = Physics.OverlapSphere(transform.position, GamesManager.Instance.GetGameData<SpreadGameData>().bombEffectArea, layerMask);

        for (int i = 0; i < col.Length; i++)
        {
            if (col[i].gameObject != this.gameObject)
            {
                WanderingAI m = col[i].gameObject.GetComponent<WanderingAI>();

                // Checking triggered == 0 keeps an agent from being triggered or scored twice.
                if (m && m.triggered == 0)
                {                    
                    col[i].gameObject.SendMessage("Triggered");
                    transform.parent.gameObject.GetComponentInParent<SpreadManager>().SumaPunt();
                }
            }
        }

        exploding = 0;
        // Layer 2 is outside mask 256, so later blasts skip this object.
        gameObject.layer = 2;
        transform.parent.gameObject.GetComponentInParent<SpreadManager>().actives--;
        // Only this component is destroyed; the object and its triggered aspect stay.
        Destroy(this);
    }

    public void ChangeAspect(bool isTriggered = true)
    {
        notTriggeredAspect.SetActive(!isTriggered);
        triggeredAspect.SetActive(isTriggered);
    }
}
