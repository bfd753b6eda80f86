/*
 * Counts bullet hits on a target: Start reads the life value, each "Bullet" collision while life
 * is positive plays the hit sound and removes one point, and the next bullet hit after life
 * reaches zero reports the target destroyed, shows the sibling "AspectReady" object and hides this
 * one. With targetLife 3, hits one to three bring life to 0 and hit four switches the target.
 */
using UnityEngine;

public class FillerShooterTarget : MonoBehaviour {

    private int life;
    private float autoRegenerateSpeed;
	// Update is called once per frame
    void Update()
    {
        
    }

    void Start()
    {
        // The cast truncates, so 2.9 becomes 2.
        life = (int)GamesManager.Instance.GetGameData<FilledShooterGameData>().targetLife;
    }

    void OnCollisionEnter(Collision collision)
    {
        Debug.Log("collision enter");
        if (collision.collider.gameObject.tag == "Bullet")
        {
            Debug.Log(" with a bullet, current life: " + life);
            if (life > 0)
            {
                AudioSource hittedAudioSource = GetComponent<AudioSource>();
                if (hittedAudioSource)
                {
                    if (!hittedAudioSource.isPlaying)
                        hittedAudioSource.Play();
                }
                GetHitted();
            }
            else
                ChangeToReady();
        }
    }

    void GetHitted()
    {
        life--;
    }

    void ChangeToReady()
    {
        GamesManager.Instance.GetCurrentGame<FilledShooterGame>().gameController.TargetDestroyed(this.gameObject);
        // Requires the parent to have a child named "AspectReady".
        transform.parent.Find("AspectReady").transform.gameObject.SetActive(true);
        this.gameObject.SetActive(false);
    }
}
