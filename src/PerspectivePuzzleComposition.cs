using UnityEngine;

/// <summary>
/// The level's figure: scattered pieces that only line up from the viewpoint, and the whole
/// figure shown once it is found.
/// </summary>
public class PerspectivePuzzleComposition : MonoBehaviour {

    public GameObject piecesAspect;
    public GameObject fixedAspect;

    public void ShowFixed() {
        piecesAspect.SetActive(false);
        fixedAspect.SetActive(true);
    }
}
