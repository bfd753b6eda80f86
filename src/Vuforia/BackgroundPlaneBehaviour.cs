/*
 * Concrete, empty subclass of the Vuforia abstract background plane behaviour.
 */
using UnityEngine;

namespace Vuforia
{
    public class BackgroundPlaneBehaviour : BackgroundPlaneAbstractBehaviour
    {

    }
}
