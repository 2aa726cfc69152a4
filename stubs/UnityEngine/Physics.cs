// Stand-in for Unity: plain physics. Colliders are boxes around their position (no rotation),
// rigidbodies move by velocity, triggers send enter and exit, rays find the nearest box.
// Not Unity's code; only what the game, the host and the tests call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public abstract class Collider : Component {
        public bool isTrigger;
        public Vector3 center;
        internal abstract Vector3 HalfSize { get; }
        internal Vector3 Middle => transform.position + center;
    }

    public class SphereCollider : Collider {
        public float radius = 0.5f;
        internal override Vector3 HalfSize => new Vector3(radius, radius, radius);
    }

    public class CapsuleCollider : Collider {
        public float radius = 0.5f, height = 2f;
        internal override Vector3 HalfSize => new Vector3(radius, height / 2, radius);
    }

    public class BoxCollider : Collider {
        public Vector3 size = new Vector3(1, 1, 1);
        internal override Vector3 HalfSize => size * 0.5f;
    }

    public enum RigidbodyConstraints { None, FreezeAll }

    public class Rigidbody : Component {
        public Vector3 velocity;
        public float drag;
        public RigidbodyConstraints constraints;
        internal Vector3? target;

        public void MovePosition(Vector3 position) => target = position;

        // The default force mode: a force over one fixed step, on a mass of 1.
        public void AddForce(Vector3 force) => velocity += force * Engine.FixedStep;
    }

    public struct RaycastHit {
        public Collider collider;
        public float distance;
        public Vector3 point;
    }

    public struct LayerMask {
        // The project's layers.
        static readonly string[] layers = {"Default", "Floor", "Player"};
        int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask {value = value};

        public static int NameToLayer(string layerName) => Array.IndexOf(layers, layerName);
        public static int GetMask(params string[] layerNames) => layerNames.Sum(n => 1 << NameToLayer(n));
    }

    public static class Physics {
        internal static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static List<T> Live<T>() where T : Component => Object.FindObjectsOfType<T>().ToList();

        // Nearest hit within the distance and the mask; colliders that hold the origin are skipped.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo,
                                   float maxDistance = Mathf.Infinity, int layerMask = -1) {
            hitInfo = default;
            var d = direction.normalized;
            foreach (var c in Live<Collider>()) {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                Vector3 min = c.Middle - c.HalfSize, max = c.Middle + c.HalfSize;
                float near = 0, far = maxDistance;
                bool inside = true;
                for (int i = 0; i < 3; i++) {
                    inside &= origin[i] >= min[i] && origin[i] <= max[i];
                    if (MathF.Abs(d[i]) < 1e-9f) {
                        if (origin[i] < min[i] || origin[i] > max[i])
                            far = -1;
                        continue;
                    }
                    float t1 = (min[i] - origin[i]) / d[i], t2 = (max[i] - origin[i]) / d[i];
                    near = MathF.Max(near, MathF.Min(t1, t2));
                    far = MathF.Min(far, MathF.Max(t1, t2));
                }
                if (!inside && near <= far && (hitInfo.collider is null || near < hitInfo.distance))
                    hitInfo = new RaycastHit {collider = c, distance = near, point = origin + d * near};
            }
            return hitInfo.collider != null;
        }

        // After FixedUpdate: rigidbodies move, then triggers where one collider is a trigger and
        // one of the two objects has a Rigidbody.
        internal static void Step() {
            foreach (var body in Live<Rigidbody>()) {
                if (body.constraints == RigidbodyConstraints.FreezeAll) {
                    body.velocity = Vector3.zero;
                    body.target = null;
                    continue;
                }
                body.transform.position = (body.target ?? body.transform.position) + body.velocity * Engine.FixedStep;
                body.target = null;
                body.velocity *= MathF.Max(0, 1 - body.drag * Engine.FixedStep);
            }
            var colliders = Live<Collider>();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++) {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger)
                        && (a.GetComponent<Rigidbody>() || b.GetComponent<Rigidbody>()) && Overlap(a, b))
                        now.Add((a, b));
                }
            var entered = now.Except(contacts).ToList();
            var left = contacts.Except(now).Where(p => p.Item1 && p.Item2 && p.Item1.gameObject.activeInHierarchy && p.Item2.gameObject.activeInHierarchy).ToList();
            contacts = now;
            foreach (var (a, b) in entered) {
                a.gameObject.SendMessage("OnTriggerEnter", b);
                b.gameObject.SendMessage("OnTriggerEnter", a);
            }
            foreach (var (a, b) in left) {
                a.gameObject.SendMessage("OnTriggerExit", b);
                b.gameObject.SendMessage("OnTriggerExit", a);
            }
        }

        static bool Overlap(Collider a, Collider b) {
            Vector3 d = a.Middle - b.Middle, h = a.HalfSize + b.HalfSize;
            return MathF.Abs(d.x) < h.x && MathF.Abs(d.y) < h.y && MathF.Abs(d.z) < h.z;
        }
    }
}
