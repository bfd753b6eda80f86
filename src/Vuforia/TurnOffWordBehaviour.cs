using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// This class is used to turn off (remove) all renderer and text components
    /// in the GameObject on which it is attached.
    /// </summary>
    public class TurnOffWordBehaviour : MonoBehaviour
    {
        #region UNITY_MONOBEHAVIOUR_METHODS

        void Awake()
        {
            // Without Vuforia running, the renderer and text are kept.
            if (VuforiaRuntimeUtilities.IsVuforiaEnabled())
            {
                var meshRenderer = GetComponent<MeshRenderer>();
                Destroy(meshRenderer);

                // Get the Word Behaviour 'Text' child object
                var wordObjTextTransform = transform.Find("Text");
                // The "Text" child is optional. Find checks direct children only, and the object
                // is destroyed only if found.
                if (wordObjTextTransform != null)
                {
                    Destroy(wordObjTextTransform.gameObject);
                }
            }
        }

        #endregion //UNITY_MONOBEHAVIOUR_METHODS

    }
}
