// Stand-in for the Unity engine: 2D bodies and colliders; the host delivers the contacts.
namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic
    }

    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public float mass = 1;
        public float gravityScale = 1;
        public Vector2 linearVelocity;
        public RigidbodyType2D bodyType;

        public float linearVelocityX
        {
            get => linearVelocity.x;
            set => linearVelocity.x = value;
        }

        public float linearVelocityY
        {
            get => linearVelocity.y;
            set => linearVelocity.y = value;
        }

        // A Force acts for one physics step; a Kinematic body ignores forces
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                linearVelocity += force * ((mode == ForceMode2D.Impulse ? 1 : 0.02f) / mass);
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public struct ContactPoint2D
    {
        public Vector2 normal;
    }

    public class Collision2D
    {
        readonly ContactPoint2D contact;

        public GameObject gameObject { get; }

        // The normal points from the other object to this one
        internal Collision2D(GameObject other, GameObject self)
        {
            gameObject = other;
            Vector2 d = self.transform.position - other.transform.position;
            contact.normal = d * (1 / d.magnitude);
        }

        public ContactPoint2D GetContact(int index) => contact;
    }
}
