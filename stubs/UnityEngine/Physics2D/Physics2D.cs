// Stand-in for UnityEngine's 2D physics components (engine not available outside Unity; a simulated dynamic body moves by its velocity, nothing else is simulated, values set are kept).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public sealed class PhysicsMaterial2D : Object
    {
        public PhysicsMaterial2D(string name) { this.name = name; }
    }

    public sealed class Rigidbody2D : Component
    {
        public Rigidbody2D() { Host.FrameUpdate += Simulate; }

        // The frame's physics steps: a simulated, non-kinematic body moves by velocity over the frame's time.
        void Simulate()
        {
            if (m_Destroyed) { Host.FrameUpdate -= Simulate; return; }
            // Unlike Unity, which steps bodies on the fixed timestep with gravity, drag and
            // collisions, this moves the body once per frame by velocity alone.
            if (simulated && !isKinematic && gameObject.activeInHierarchy)
                transform.position += (Vector3)(velocity * Time.deltaTime);
        }

        public Vector2 velocity { get; set; }
        public bool simulated { get; set; } = true;
        public bool isKinematic { get; set; }
        /// <summary>
        /// Kept but never applied here, unlike Unity.
        /// </summary>
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;

        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { SetRotation(value); }
        }

        public void SetRotation(float angle) { transform.rotation = Quaternion.Euler(0f, 0f, angle); }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            // Unlike Unity, which applies forces at the next physics step and not to kinematic
            // bodies, velocity changes at once here, kinematic or not.
            if (mass > 0f) velocity += mode == ForceMode2D.Impulse ? force / mass : force * (Time.fixedDeltaTime / mass);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }

        protected virtual Vector2 localSize => Vector2.zero;

        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                var size = new Vector3(Mathf.Abs(localSize.x * s.x), Mathf.Abs(localSize.y * s.y), 0f);
                return new Bounds(transform.TransformPoint(offset), size);
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            var b = bounds;
            return isActiveAndEnabled && point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }

        public bool IsTouching(Collider2D collider)
        {
            if (collider == null || !isActiveAndEnabled || !collider.isActiveAndEnabled) return false;
            var a = bounds;
            var b = collider.bounds;
            return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        protected override Vector2 localSize => size;
    }

    public sealed class HingeJoint2D : Behaviour { }

    public sealed class SpringJoint2D : Behaviour
    {
        public float frequency { get; set; }
        public float dampingRatio { get; set; }
    }

    public static class Physics2D
    {
        private static readonly HashSet<(int, int)> s_Ignored = new HashSet<(int, int)>();

        private static (int, int) Pair(int a, int b) => a < b ? (a, b) : (b, a);

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) s_Ignored.Add(Pair(layer1, layer2));
            else s_Ignored.Remove(Pair(layer1, layer2));
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => s_Ignored.Contains(Pair(layer1, layer2));
    }
}
