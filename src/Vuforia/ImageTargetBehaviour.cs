using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// This class is used to create an image target behaviour
    /// </summary>
    public class ImageTargetBehaviour : ImageTargetAbstractBehaviour
    {
    }
}
