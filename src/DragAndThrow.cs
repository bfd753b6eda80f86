/*
 * Counts a thrown coin into the first basket trigger it enters. A basket is tagged 1, 2 or 3, and
 * the coin adds one to the number in that basket's TextMesh and plays its sound. Any later
 * triggers are ignored, and any collision switches gravity on.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DragAndThrow : MonoBehaviour
{

    bool counted;

    private void OnCollisionEnter(Collision col)
    {
        Rigidbody rbdy = GetComponent<Rigidbody>();
        rbdy.useGravity = true;
    }

    private void OnTriggerEnter(Collider col)
    {
        if (!counted)
        {
            if (col.gameObject.tag == "1" || col.gameObject.tag == "2" || col.gameObject.tag == "3")
            {
                counted = true;
                gameObject.GetComponent<AudioSource>().Play();
                int aux = int.Parse(col.gameObject.GetComponentInChildren<TextMesh>().text) + 1;
                col.gameObject.GetComponentInChildren<TextMesh>().text = aux + "";
            }
        }
    }
}
