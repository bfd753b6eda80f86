using UnityEngine;

/// <summary>
/// The ship's hook. The load hangs from it, held still below the hook, until ReleaseJoint lets it
/// fall; CLYPort releases it when the ship reaches the port.
/// </summary>
public class CLYCatcher : MonoBehaviour
{
    /// <summary>The load; set by the level's scene.</summary>
    public Rigidbody load;

    public void ReleaseJoint()
    {
        // The load leaves the hook for the level's scene and is handed to physics.
        load.transform.SetParent(transform.parent.parent, true);
        load.isKinematic = false;
    }
}
