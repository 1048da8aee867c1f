// A stand-in for the Unity engine: no physics engine, only sphere contacts (run by the Host each frame)
// and raycasts against spheres. Bodies are not moved.
namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class Collision
    {
        internal Collision(Collider other) => gameObject = other.gameObject;

        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        /// <summary>
        /// Only collider is set here; Unity's RaycastHit also carries point, normal and distance,
        /// which this stub leaves out.
        /// </summary>
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        // The nearest sphere on a layer in the mask, triggers too; spheres holding the origin are skipped.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            foreach (SphereCollider sphere in Host.Live<SphereCollider>())
            {
                Vector3 toCentre = sphere.transform.position - origin;
                float along = Vector3.Dot(toCentre, d);
                float aside = toCentre.magnitude * toCentre.magnitude - along * along;
                if (!sphere.enabled || (layerMask & 1 << sphere.gameObject.layer) == 0 || toCentre.magnitude < sphere.radius || aside > sphere.radius * sphere.radius)
                {
                    continue;
                }
                float distance = along - System.MathF.Sqrt(sphere.radius * sphere.radius - aside);
                if (distance >= 0 && distance <= maxDistance)
                {
                    maxDistance = distance;
                    hitInfo.collider = sphere;
                }
            }
            return hitInfo.collider is not null;
        }
    }

    public enum ForceMode
    {
        Impulse
    }

    // Mass 1: an impulse changes the velocity by the force itself.
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool freezeRotation;

        public void AddForce(Vector3 force, ForceMode mode) => velocity += force;

        /// <summary>
        /// The torque is added to angularVelocity as it is, while Unity scales an impulse torque by
        /// the body's inertia tensor.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode) => angularVelocity += torque;
    }
}
