// Replacement for the A* Pathfinding Project's AIPath (not its code): moves its object straight toward its destination while it can move.
using UnityEngine;

namespace Pathfinding
{
    public class AIPath : MonoBehaviour
    {
        public bool canMove = true;
        public float maxSpeed = 1;
        /// <summary>Where to go; infinite (the start value) means nowhere.</summary>
        public Vector3 destination = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);

        void Update()
        {
            if (canMove && !float.IsInfinity(destination.x))
            {
                transform.position = Vector2.MoveTowards(transform.position, destination, maxSpeed * Time.deltaTime);
            }
        }
    }
}
