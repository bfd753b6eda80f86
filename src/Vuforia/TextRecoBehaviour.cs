using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// This class is used to create a TextRecoBehaviour
    /// with Text Reco Behaviour functionality
    /// </summary>
    public class TextRecoBehaviour : TextRecoAbstractBehaviour
    {
    }
}
