// Stand-in for the Unity engine (not Unity's code): 2D body moved by Physics2D.Simulate (Dynamic: gravity and push-out; Kinematic: velocity only; Static: still).
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        RigidbodyType2D type = RigidbodyType2D.Dynamic;

        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;

        public RigidbodyType2D bodyType
        {
            get { return type; }
            set
            {
                type = value;
                if (value == RigidbodyType2D.Static) { velocity = Vector2.zero; angularVelocity = 0f; }
            }
        }
    }
}
