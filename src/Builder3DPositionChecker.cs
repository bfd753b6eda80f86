using UnityEngine;

/// <summary>
/// A spot of the figure: the piece with its objectCode that enters this trigger is locked there
/// (it can no longer be picked up), and the spot is then correct.
/// </summary>
public class Builder3DPositionChecker : MonoBehaviour {

    public string objectCode = string.Empty;

    private Builder3DCatchable placedObject;

    void OnTriggerEnter(Collider other) {
        Builder3DCatchable catchable = other.GetComponent<Builder3DCatchable>();
        if (catchable != null && catchable.objectCode == objectCode) {
            catchable.SetReady(true);
            placedObject = catchable;
        }
    }

    public bool IsCorrect() {
        return placedObject != null;
    }
}
