using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// This class uses a ObjectTargetAbstractBehaviour to define custom ObjectTarget behaviour
    /// </summary>
    public class ObjectTargetBehaviour : ObjectTargetAbstractBehaviour
    {
    }
}
