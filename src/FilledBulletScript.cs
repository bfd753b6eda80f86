using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pooled bullet; the timer, renderer and collider reset on disable so a reused bullet starts
/// with a full lifetime, seen and able to hit.
/// </summary>
public class FilledBulletScript : MonoBehaviour {
    private float timelife = 0f;

    private void OnDisable() {
        timelife = 0;
        GetComponent<Renderer>().enabled = true;
        GetComponent<Collider>().enabled = true;
    }

    private void FixedUpdate() {
        timelife += Time.deltaTime;
        float force = GamesManager.Instance.GetGameData<FilledShooterGameData>().extraGravityForce;
        // Extra downward acceleration on top of normal gravity, applied each physics step.
        this.gameObject.GetComponent<Rigidbody>().AddForce(Vector3.down * force, ForceMode.Acceleration);
        if (timelife > GamesManager.Instance.GetGameData<FilledShooterGameData>().bulletLifeTime) {
            DestroyByPool();
        }
    }

    private void OnCollisionEnter(Collision collision) {
        if(collision.collider.tag == "Target") {
            // The renderer and collider are off at once, but the object stays alive until the hit
            // clip finishes, so the sound is not cut off.
            GetComponent<Renderer>().enabled = false;
            GetComponent<Collider>().enabled = false;
            AudioSource aSource = GetComponent<AudioSource>();
            if (aSource) {
                aSource.Play();
                StartCoroutine(DestroyByPoolCoroutine(aSource.clip.length));
            } else {
                DestroyByPool();
            }
           
        }
    }

    private void DestroyByPool() {
        GamesManager.Instance.GetCurrentGame<FilledShooterGame>().fenlevelShooterController.pool.DestroyObjectPool(this.gameObject);
    }

    private IEnumerator DestroyByPoolCoroutine(float time) {
        yield return new WaitForSeconds(time);
        GamesManager.Instance.GetCurrentGame<FilledShooterGame>().fenlevelShooterController.pool.DestroyObjectPool(this.gameObject);
    }
}
