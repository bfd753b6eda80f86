using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// This class is used to create User Defined Targets during runtime.
    /// For more details see the AbstractUserDefinedTargetBuildingBehaviour
    /// component and the UserDefinedTargetBuilder.
    /// </summary>
    public class UserDefinedTargetBuildingBehaviour : UserDefinedTargetBuildingAbstractBehaviour
    {
    }
}
