/*
 * When Vuforia is enabled at Start, every material slot on the object's Renderer is replaced with
 * maskMaterial.
 */
using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// This is an example of a MaskOutBehaviour component
    /// </summary>
    public class MaskOutBehaviour : MaskOutAbstractBehaviour
    {
        #region UNITY_MONOBEHAVIOUR_METHODS

        void Start()
        {
            if (VuforiaRuntimeUtilities.IsVuforiaEnabled())
            {
                var renderer = GetComponent<Renderer>();
                int numMaterials = renderer.materials.Length;
                // A single slot is assigned directly.
                if (numMaterials == 1)
                {
                    renderer.sharedMaterial = maskMaterial;
                }
                else
                {
                    // N slots get an array of N references to the one maskMaterial; for example, 3
                    // slots become [mask, mask, mask]. This keeps the slot count, so each submesh
                    // still has a material.
                    var materials = new Material[numMaterials];
                    for (int i = 0; i < numMaterials; ++i)
                        materials[i] = maskMaterial;

                    renderer.sharedMaterials = materials;
                }
            }
        }

        #endregion //UNITY_MONOBEHAVIOUR_METHODS
    }
}
