// Stand-in for Unity's navigation (UnityEngine.AI.NavMeshAgent). There is no NavMesh: the agent moves
// its transform in a straight line toward its destination at speed units per second. Unity itself is
// not on these machines.
namespace UnityEngine.AI
{
    public sealed class NavMeshAgent : Behaviour
    {
        private Vector3 destinationValue;
        private bool hasDestination;

        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public bool isStopped { get; set; }
        public bool updateRotation { get; set; } = true;
        public Vector3 velocity { get; set; }

        /// <summary>Straight-line distance to the destination; 0 before one is set.</summary>
        public float remainingDistance => hasDestination ? Vector3.Distance(transform.position, destinationValue) : 0f;

        public bool SetDestination(Vector3 target)
        {
            destinationValue = target;
            hasDestination = true;
            return true;
        }

        // Each frame: a step toward the destination, ending stoppingDistance short of it.
        private void Update()
        {
            float distance = remainingDistance;
            if (!hasDestination || isStopped || distance <= stoppingDistance || Time.deltaTime <= 0f)
            {
                velocity = Vector3.zero;
                return;
            }
            Vector3 start = transform.position;
            Vector3 direction = (destinationValue - start) / distance;
            float step = Mathf.Min(speed * Time.deltaTime, distance - stoppingDistance);
            transform.position = start + direction * step;
            velocity = direction * (step / Time.deltaTime);
            Vector3 flat = new Vector3(direction.x, 0f, direction.z);
            if (updateRotation && flat.sqrMagnitude > 0f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
