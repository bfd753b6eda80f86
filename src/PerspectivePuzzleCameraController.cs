using UnityEngine;

/// <summary>
/// Watches the AR camera, which moves with the device: once it stands at the scene's
/// TargetPosition looking at its TargetLook, within the tolerances, the level is won.
/// </summary>
public class PerspectivePuzzleCameraController : MonoBehaviour {

    public float positionTolerance = 0.1f;
    public float angleTolerance = 10f;

    private Transform targetPosition;
    private Transform targetLook;
    private bool found;

    /// <summary>
    /// Called for each level; a scene without its TargetPosition or TargetLook child is only won
    /// some other way.
    /// </summary>
    public void Init(Transform targetPosition, Transform targetLook) {
        this.targetPosition = targetPosition;
        this.targetLook = targetLook;
        found = false;
    }

    private void Update() {
        if (found || targetPosition == null || targetLook == null) return;
        Transform arCamera = GamesManager.Instance.ManagerLoader.ARCamera.transform;
        bool inPlace = Vector3.Distance(arCamera.position, targetPosition.position) <= positionTolerance;
        bool looking = Vector3.Angle(arCamera.forward, targetLook.position - arCamera.position) <= angleTolerance;
        if (inPlace && looking) {
            // Reported once a level.
            found = true;
            GetComponent<PerspectivePuzzleController>().WinAction();
        }
    }
}
