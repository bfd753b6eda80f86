using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// This component creates a ReconstructionFromTargetAbstractBehaviour
    /// </summary>
    public class ReconstructionFromTargetBehaviour : ReconstructionFromTargetAbstractBehaviour
    {
    }
}
