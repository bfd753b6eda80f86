using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drops the level's pieces into the scene, one after another, from this object's position.
/// </summary>
public class Builder3DElemetGenerator : MonoBehaviour {

    public List<GameObject> elements = new List<GameObject>();
    public float timeBetweenElements = 1f;

    /// <summary>
    /// The pieces are created under the scene root, so they go when the level's scene is destroyed.
    /// </summary>
    public IEnumerator GenerateObjectsForLevel(Transform sceneRoot) {
        foreach (GameObject element in elements) {
            Instantiate(element, transform.position, Quaternion.identity, sceneRoot);
            yield return new WaitForSeconds(timeBetweenElements);
        }
    }
}
