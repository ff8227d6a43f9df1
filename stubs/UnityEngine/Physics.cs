// Stand-in for the Unity engine's physics, plain but real: every collider is a sphere at its
// center (local to its object, as a SphereCollider's); triggers enter when two spheres meet;
// casts sweep a sphere or capsule and report the colliders they touch.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        /// <summary>
        /// Colliders start as triggers here, while Unity's start with isTrigger off.
        /// </summary>
        public bool isTrigger = true;
        public float radius = 0.5f;
        public Vector3 center;
        internal Vector3 World { get { return transform.TransformPoint(center); } }
        internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider.transform; } }
        public float distance { get; internal set; }
    }

    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Character", "Block", "Player1", "Player2", "Player3", "Player4" };
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
    }

    public static class Physics
    {
        public const int AllLayers = ~0;
        static readonly HashSet<Tuple<int, int>> ignored = new HashSet<Tuple<int, int>>();
        static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var key = Tuple.Create(Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore) ignored.Add(key); else ignored.Remove(key);
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return ignored.Contains(Tuple.Create(Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
        }

        static List<Collider> Colliders()
        {
            return Engine.SceneObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.Live).ToList();
        }

        // Sends OnTriggerEnter to both sides of each pair of spheres that have just met.
        internal static void Step()
        {
            // Unity raises trigger events only when one side has a Rigidbody, and it also sends
            // stay and exit. Here any live pair in reach gets OnTriggerEnter alone.
            List<Collider> all = Colliders();
            var now = new HashSet<Tuple<Collider, Collider>>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject) continue;
                    if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
                    if (Vector3.Distance(a.World, b.World) > a.radius + b.radius) continue;
                    var pair = Tuple.Create(a, b);
                    now.Add(pair);
                    if (touching.Contains(pair)) continue;
                    foreach (MonoBehaviour mb in a.gameObject.components.OfType<MonoBehaviour>().ToList()) if (a.Live && mb.isActiveAndEnabled) Engine.Send(mb, "OnTriggerEnter", b);
                    foreach (MonoBehaviour mb in b.gameObject.components.OfType<MonoBehaviour>().ToList()) if (b.Live && mb.isActiveAndEnabled) Engine.Send(mb, "OnTriggerEnter", a);
                }
            touching = now;
        }

        /// <summary>
        /// The mask defaults to every layer here, Ignore Raycast included. Unity's casts default to
        /// DefaultRaycastLayers.
        /// </summary>
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask = AllLayers)
        {
            return CapsuleCastAll(origin, origin, radius, direction, maxDistance, layerMask);
        }

        // The capsule from point1 to point2 moved maxDistance along direction: a collider is hit
        // when its sphere comes within radius of the swept quad.
        public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance, int layerMask = AllLayers)
        {
            Vector3 sweep = direction.normalized * maxDistance;
            var hits = new List<RaycastHit>();
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector3 p = c.World;
                float best = float.MaxValue, at = 0f;
                const int steps = 16;
                for (int k = 0; k <= steps; k++)
                {
                    float s = (float)k / steps;
                    float d = DistanceToSegment(p, point1 + sweep * s, point2 + sweep * s);
                    if (d < best) { best = d; at = s * maxDistance; }
                }
                // The distance is that of the nearest of 17 sampled positions, a multiple of
                // maxDistance/16, not Unity's exact distance to first contact.
                if (best <= radius + c.radius) hits.Add(new RaycastHit { collider = c, distance = at });
            }
            return hits.ToArray();
        }

        static float DistanceToSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float len2 = ab.sqrMagnitude;
            float t = len2 < 1e-8f ? 0f : Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
            return Vector3.Distance(p, a + ab * t);
        }
    }
}
