using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// This class creates a SurfaceAbstractBehaviour component
    /// </summary>
    public class SurfaceBehaviour : SurfaceAbstractBehaviour
    {
        // Class splitted to be able to extend from specific abstract classes without code changes
    }
}
