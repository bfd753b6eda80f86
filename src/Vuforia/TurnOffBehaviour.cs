using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// This class is used to turn off (dissable rendering) to all renderer components
    /// in the GameObject on which it is attached.
    /// </summary>
    public class TurnOffBehaviour : TurnOffAbstractBehaviour
    {
        #region UNITY_MONOBEHAVIOUR_METHODS

        void Awake()
        {
            // Only when Vuforia is running are the MeshRenderer and MeshFilter removed, so the
            // placeholder mesh is never drawn at runtime.
            if (VuforiaRuntimeUtilities.IsVuforiaEnabled())
            {
                var meshRenderer = GetComponent<MeshRenderer>();
                Destroy(meshRenderer);

                var meshRenderer2 = GetComponent<MeshFilter>();
                Destroy(meshRenderer2);
            }
        }

        #endregion //UNITY_MONOBEHAVIOUR_METHODS
    }
}
