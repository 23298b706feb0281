// Part of the Unity engine stand-in: rigidbodies that hold their values, box colliders, and OnCollisionEnter when two boxes begin to overlap.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public RigidbodyInterpolation interpolation;
        public float maxAngularVelocity = 7;
        bool sleeping;

        public void Sleep() { sleeping = true; }

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            sleeping = false;
            // Only VelocityChange adds to angularVelocity in this stub. The other three modes
            // change nothing here, while Unity applies torque in every mode.
            if (mode == ForceMode.VelocityChange) angularVelocity += torque;
        }

        /// <summary>
        /// Both reset calls do nothing here. In Unity they recompute the center of mass and the
        /// inertia tensor from the attached colliders.
        /// </summary>
        public void ResetCenterOfMass() { }

        public void ResetInertiaTensor() { }
    }

    public class Collider : Component
    {
        [SerializeField] bool enabledFlag = true;

        public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var body = t.gameObject.GetComponent<Rigidbody>();
                    if (body) return body;
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class SphereCollider : Collider { }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }

    public class Collision
    {
        public Vector3 relativeVelocity { get; internal set; }
        public Collider collider { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    static class Physics
    {
        static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        internal static void Step()
        {
            var boxes = new List<(BoxCollider box, Rigidbody body, Vector3 min, Vector3 max)>();
            // Only enabled, active BoxColliders take part, so a SphereCollider never collides in
            // this stub. isKinematic is not checked either, while Unity sends collision messages
            // only when at least one of the two bodies is non-kinematic.
            foreach (Component c in Engine.live)
                if (c is BoxCollider box && !box.destroyed && box.enabled && box.gameObject.activeInHierarchy)
                {
                    Bounds(box, out Vector3 min, out Vector3 max);
                    boxes.Add((box, box.attachedRigidbody, min, max));
                }

            var now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    var a = boxes[i];
                    var b = boxes[j];
                    if ((!a.body && !b.body) || a.body == b.body) continue;
                    // The test compares world-space boxes aligned to the axes and built around
                    // each box's corners. A rotated box can therefore report contact before
                    // Unity's exact box test would.
                    if (a.max.x <= b.min.x || b.max.x <= a.min.x || a.max.y <= b.min.y || b.max.y <= a.min.y || a.max.z <= b.min.z || b.max.z <= a.min.z) continue;
                    now.Add((a.box, b.box));
                    if (touching.Contains((a.box, b.box))) continue;
                    Vector3 point = (Vector3.Max(a.min, b.min) + Vector3.Min(a.max, b.max)) * 0.5f;
                    Vector3 va = a.body ? a.body.velocity : Vector3.zero;
                    Vector3 vb = b.body ? b.body.velocity : Vector3.zero;
                    Notify(a.box, a.body, b.box, vb - va, point);
                    Notify(b.box, b.body, a.box, va - vb, point);
                }
            touching = now;
        }

        static void Notify(Collider self, Rigidbody body, Collider other, Vector3 relativeVelocity, Vector3 point)
        {
            if (self.destroyed || !self.gameObject.activeInHierarchy) return;
            var collision = new Collision
            {
                relativeVelocity = relativeVelocity,
                collider = other,
                contacts = new[] { new ContactPoint { point = point, otherCollider = other } }
            };
            foreach (Component c in self.gameObject.components.ToArray())
                Engine.Send(c, "OnCollisionEnter", collision);
            if (body && body.gameObject != self.gameObject)
                foreach (Component c in body.gameObject.components.ToArray())
                    Engine.Send(c, "OnCollisionEnter", collision);
        }

        static void Bounds(BoxCollider box, out Vector3 min, out Vector3 max)
        {
            min = Vector3.one * float.MaxValue;
            max = Vector3.one * float.MinValue;
            Transform t = box.transform;
            for (int corner = 0; corner < 8; corner++)
            {
                Vector3 local = box.center + Vector3.Scale(box.size * 0.5f,
                    new Vector3((corner & 1) == 0 ? -1 : 1, (corner & 2) == 0 ? -1 : 1, (corner & 4) == 0 ? -1 : 1));
                Vector3 p = t.TransformPoint(local);
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
        }
    }
}
