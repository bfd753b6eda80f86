// Stand-in for Unity's navigation (UnityEngine.AI) written for Fenlevel's scripts: no navmesh, nothing moves.
namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    public static class NavMesh
    {
        /// Every point is on the navmesh: the hit is the point itself.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    public sealed class NavMeshAgent : Behaviour
    {
        NavMeshAgent() { }
        public float speed { get; set; } = 3.5f;
        public bool SetDestination(Vector3 point) { return true; }
    }

    public sealed class NavMeshObstacle : Behaviour
    {
        NavMeshObstacle() { }
    }
}
