// Part of the engine stand-in: UnityEngine.AI.NavMeshAgent. There is no navigation mesh: while enabled
// and not stopped, the agent walks its transform in a straight line toward the destination.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public bool isStopped;
        public float speed = 3.5f;
        public float stoppingDistance;
        public float angularSpeed = 120;
        public float acceleration = 8;
        public Vector3 velocity;

        Vector3 target;
        bool hasTarget;

        public Vector3 destination { get { return hasTarget ? target : transform.position; } set { SetDestination(value); } }
        public bool hasPath => hasTarget && remainingDistance > stoppingDistance;
        public float remainingDistance => hasTarget ? Vector3.Distance(transform.position, target) : 0;

        // The velocity the agent wants this moment: toward the destination at speed, zero when stopped or there.
        public Vector3 desiredVelocity =>
            isActiveAndEnabled && !isStopped && hasPath ? (target - transform.position).normalized * speed : Vector3.zero;

        public bool SetDestination(Vector3 position)
        {
            target = position;
            hasTarget = true;
            return true;
        }

        public void ResetPath() { hasTarget = false; velocity = Vector3.zero; }

        protected internal override void EngineUpdate()
        {
            if (isStopped || !hasPath || speed <= 0) { velocity = Vector3.zero; return; }
            Vector3 pos = transform.position, dir = (target - pos).normalized;
            float step = Mathf.Min(speed * Time.deltaTime, remainingDistance - stoppingDistance);
            transform.position = pos + dir * step;
            velocity = dir * speed;
        }
    }
}
