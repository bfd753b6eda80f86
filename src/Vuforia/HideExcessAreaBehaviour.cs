using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// This class creates a HideExcessAreaAbstractBehaviour component
    /// </summary>
    public class HideExcessAreaBehaviour : HideExcessAreaAbstractBehaviour
    {
    }
}
