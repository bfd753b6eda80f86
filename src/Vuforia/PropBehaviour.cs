using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// This class creates a PropAbstractBehaviour component
    /// </summary>
    public class PropBehaviour : PropAbstractBehaviour
    {
    }
}
