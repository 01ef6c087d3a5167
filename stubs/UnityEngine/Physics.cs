// Stand-in for the engine (UnityEngine): 2D physics without dynamics. Colliders are axis-aligned
// boxes; overlaps send trigger and collision messages, and ray and box queries answer from them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        /// <summary>
        /// Every collider except BoxCollider2D keeps this 1×1 box in the stub, so EdgeCollider2D
        /// and PolygonCollider2D overlap and are hit as scaled unit squares. Unity uses their
        /// actual edges and points.
        /// </summary>
        internal virtual Vector2 LocalSize => Vector2.one;

        internal Rigidbody2D Body
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal bool Live => !destroyed && enabled && gameObject != null && !gameObject.isAsset && gameObject.activeInHierarchy;

        internal void Box(out Vector2 min, out Vector2 max)
        {
            Vector3 s = transform.lossyScale;
            Vector2 half = new Vector2(Math.Abs(LocalSize.x * s.x), Math.Abs(LocalSize.y * s.y)) / 2;
            Vector2 c = (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y);
            min = c - half;
            max = c + half;
        }

        public Bounds bounds { get { Box(out Vector2 min, out Vector2 max); return new Bounds((min + max) / 2, max - min); } }

        /// <summary>
        /// The stub tests the two boxes at the moment of the call; Unity's IsTouching answers from
        /// the contacts of the last physics step.
        /// </summary>
        public bool IsTouching(Collider2D other) => Live && other != null && other.Live && Physics2D.Overlap(this, other);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 LocalSize => size;
    }

    public class EdgeCollider2D : Collider2D { }
    public class PolygonCollider2D : Collider2D { }
    /// <summary>
    /// HingeJoint2D is empty in the stub and links no bodies, unlike Unity's joint.
    /// </summary>
    public class HingeJoint2D : Behaviour { }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        public float mass = 1;
        public float angularVelocity;
        public bool sleeping { get; private set; }

        public void AddForce(Vector2 force) => AddForce(force, ForceMode2D.Force);

        /// <summary>Changes the velocity as the force would; the body is not moved.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity += force / mass * (mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime);
        }

        /// <summary>
        /// The position is ignored, so an off-centre push adds no torque here, where Unity would
        /// add some.
        /// </summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position) => AddForce(force);
        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode) => AddForce(force, mode);
        public void AddTorque(float torque) => angularVelocity += torque / mass * Time.fixedDeltaTime;
        public void AddTorque(float torque, ForceMode2D mode) => angularVelocity += torque / mass * (mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime);
        public void Sleep() => sleeping = true;
        public void WakeUp() => sleeping = false;
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public float distance { get; internal set; }
        public Vector2 point { get; internal set; }
        public Transform transform => collider?.transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Rayer" };
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int NameToLayer(string name) => Array.IndexOf(names, name);
        public static int GetMask(params string[] layerNames) =>
            layerNames.Select(NameToLayer).Where(i => i >= 0).Aggregate(0, (m, i) => m | (1 << i));
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
        static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() { ignored.Clear(); touching.Clear(); gravity = new Vector2(0, -9.81f); }

        public static void IgnoreCollision(Collider2D a, Collider2D b) => IgnoreCollision(a, b, true);

        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore)
        {
            if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); }
            else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
        }

        internal static bool Overlap(Collider2D a, Collider2D b)
        {
            a.Box(out Vector2 amin, out Vector2 amax);
            b.Box(out Vector2 bmin, out Vector2 bmax);
            return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y;
        }

        static List<Collider2D> Colliders() =>
            EngineHost.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.Live).ToList();

        /// <summary>Sends Enter, Stay and Exit for pairs that begin, keep or stop overlapping.</summary>
        internal static void Simulate()
        {
            List<Collider2D> all = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if (a.gameObject == b.gameObject || ignored.Contains((a, b))) continue;
                    if (a.Body == b.Body || !Overlap(a, b)) continue;
                    now.Add((a, b));
                }
            }
            foreach (var pair in now) Send(pair, touching.Contains(pair) ? "Stay" : "Enter");
            foreach (var pair in touching.Where(p => !now.Contains(p) && !p.Item1.destroyed && !p.Item2.destroyed).ToList()) Send(pair, "Exit");
            touching = now;
        }

        static void Send((Collider2D a, Collider2D b) pair, string phase)
        {
            bool trigger = pair.a.isTrigger || pair.b.isTrigger;
            Deliver(pair.a, pair.b, phase, trigger);
            Deliver(pair.b, pair.a, phase, trigger);
        }

        static void Deliver(Collider2D self, Collider2D other, string phase, bool trigger)
        {
            if (self.gameObject == null) return;
            object arg = other;
            if (!trigger)
            {
                self.Box(out Vector2 amin, out Vector2 amax);
                other.Box(out Vector2 bmin, out Vector2 bmax);
                // The stub reports a single contact point at the centre of the two boxes' overlap;
                // Unity reports points on the actual contact.
                Vector2 point = new Vector2((Math.Max(amin.x, bmin.x) + Math.Min(amax.x, bmax.x)) / 2, (Math.Max(amin.y, bmin.y) + Math.Min(amax.y, bmax.y)) / 2);
                arg = new Collision2D { collider = other, otherCollider = self, contacts = new[] { new ContactPoint2D { point = point } } };
            }
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            var targets = new List<GameObject> { self.gameObject };
            Rigidbody2D body = self.Body;
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (GameObject g in targets)
            {
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) EngineHost.Call(b, message, arg, true);
            }
        }

        // A ray (or a box swept along it) against every collider on the mask, nearest first.
        static List<RaycastHit2D> Cast(Vector2 origin, Vector2 half, Vector2 direction, float distance, int layerMask)
        {
            var hits = new List<RaycastHit2D>();
            Vector2 dir = direction.normalized;
            foreach (Collider2D c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                c.Box(out Vector2 min, out Vector2 max);
                min -= half;
                max += half;
                float enter = 0, exit = distance;
                if (!Slab(origin.x, dir.x, min.x, max.x, ref enter, ref exit) || !Slab(origin.y, dir.y, min.y, max.y, ref enter, ref exit)) continue;
                // For box and circle casts the stub's point is the centre of the swept shape at
                // first contact, not the point on the collider's surface that Unity returns.
                hits.Add(new RaycastHit2D { collider = c, distance = enter, point = origin + dir * enter });
            }
            return hits.OrderBy(h => h.distance).ToList();
        }

        static bool Slab(float o, float d, float min, float max, ref float enter, ref float exit)
        {
            if (Math.Abs(d) < 1e-8f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return enter <= exit;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, Mathf.Infinity);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => Raycast(origin, direction, distance, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            Cast(origin, Vector2.zero, direction, distance, layerMask).FirstOrDefault();

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) => RaycastAll(origin, direction, Mathf.Infinity);
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) => RaycastAll(origin, direction, distance, DefaultRaycastLayers);
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            Cast(origin, Vector2.zero, direction, distance, layerMask).ToArray();

        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction) => BoxCastAll(origin, size, angle, direction, Mathf.Infinity);
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance) => BoxCastAll(origin, size, angle, direction, distance, DefaultRaycastLayers);
        /// <summary>
        /// The angle is ignored and the box sweeps unrotated; Unity rotates it by angle.
        /// </summary>
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask) =>
            Cast(origin, size / 2, direction, distance, layerMask).ToArray();

        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction) => CircleCast(origin, radius, direction, Mathf.Infinity);
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance) => CircleCast(origin, radius, direction, distance, DefaultRaycastLayers);
        /// <summary>
        /// The stub sweeps the circle as a square with half-side radius, so hits near corners come
        /// sooner than Unity's circle would give.
        /// </summary>
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask) =>
            Cast(origin, Vector2.one * radius, direction, distance, layerMask).FirstOrDefault();

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction) => CircleCastAll(origin, radius, direction, Mathf.Infinity);
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance) => CircleCastAll(origin, radius, direction, distance, DefaultRaycastLayers);
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask) =>
            Cast(origin, Vector2.one * radius, direction, distance, layerMask).ToArray();

        /// <summary>The topmost (nearest the camera) collider under a world point, for mouse messages.</summary>
        internal static Collider2D TopAt(Vector2 point) =>
            Colliders().Where(c => c.gameObject.layer != 2)
                .Where(c => { c.Box(out Vector2 min, out Vector2 max); return point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y; })
                .OrderBy(c => c.transform.position.z).FirstOrDefault();
    }
}
