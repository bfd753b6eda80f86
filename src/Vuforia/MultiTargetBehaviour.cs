using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// This class uses a MultiTargetAbstractBehaviour to define custom Multi Target behaviour
    /// </summary>
    public class MultiTargetBehaviour : MultiTargetAbstractBehaviour
    {
    }
}
