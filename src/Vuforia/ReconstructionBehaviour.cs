using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// This component creates a ReconstructionAbstractBehaviour
    /// </summary>
    public class ReconstructionBehaviour : ReconstructionAbstractBehaviour
    {
    }
}
