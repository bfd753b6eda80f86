/*
 * Keeps this object rayLenght above the first surface a long downward ray hits, rechecked every
 * frame.
 */
using UnityEngine;

public class Platform3DShadow : MonoBehaviour {

    public float rayLenght=.01f; 

	// Update is called once per frame
	void Update () {
        RaycastHit hit;
        Ray ray = new Ray(transform.position, transform.TransformDirection(Vector3.down));

        if (Physics.Raycast(ray, out hit, 100000)) {
            transform.position = new Vector3(transform.position.x, hit.point.y+rayLenght , transform.position.z);
        }
    }
}
