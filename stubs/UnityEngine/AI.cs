// Stand-in for Unity's navigation (UnityEngine.AI) written for Fenlevel's scripts: no navmesh, the agent keeps its state.
namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public int mask { get; set; }
        public bool hit { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        /// Every point is on the navmesh: the hit is the point itself.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, distance = 0f, mask = areaMask, hit = true };
            return true;
        }
    }

    public sealed class NavMeshAgent : Behaviour
    {
        NavMeshAgent() { }
        Vector3 target;
        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public bool isStopped { get; set; }
        public bool hasPath { get; private set; }
        public bool pathPending { get { return false; } }
        public bool isOnNavMesh { get { return enabled && gameObject.activeInHierarchy; } }
        public Vector3 velocity { get; set; }
        public Vector3 destination { get { return hasPath ? target : transform.position; } set { SetDestination(value); } }
        public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, target) : 0f; } }

        public bool SetDestination(Vector3 point) { target = point; hasPath = true; return true; }
        public void ResetPath() { hasPath = false; }
        public bool Warp(Vector3 position) { transform.position = position; hasPath = false; return true; }
        public void Stop() { isStopped = true; }
        public void Resume() { isStopped = false; }
    }

    public sealed class NavMeshObstacle : Behaviour
    {
        NavMeshObstacle() { }
        public bool carving { get; set; }
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 1f;
    }
}
