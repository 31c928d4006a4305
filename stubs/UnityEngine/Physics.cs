// Stand-in for Unity's physics, plain: bodies move by their velocity and fall under gravity, and
// colliders are spheres of a radius that meet when they overlap (Engine sends OnCollisionEnter).
using System;

namespace UnityEngine
{
    public enum ForceMode
    {
        Impulse
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public bool useGravity = true;
        Vector3 velocity;
        Vector3 spin;

        public void AddForce(Vector3 force, ForceMode mode) => velocity += force / mass;

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) => AddForce(force, mode);

        public void AddTorque(Vector3 torque, ForceMode mode) => spin += torque / mass;

        internal void Move(float deltaTime)
        {
            if (useGravity)
            {
                velocity.y -= 9.81f * deltaTime;
            }
            transform.position += velocity * deltaTime;
            Vector3 turn = spin * Mathf.Rad2Deg * deltaTime;
            transform.Rotate(turn.x, turn.y, turn.z);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        /// <summary>The stand-in's own size: every collider is a sphere of this radius.</summary>
        public float radius = 0.5f;

        internal Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }

    public class CharacterController : Collider
    {
        public void Move(Vector3 motion) => transform.position += motion;
    }

    public class MeshCollider : Collider
    {
    }

    public class Collision
    {
        public GameObject gameObject { get; }

        internal Collision(GameObject other)
        {
            gameObject = other;
        }
    }
}
