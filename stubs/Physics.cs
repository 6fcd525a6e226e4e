// Stand-in for Unity's 2D physics (UnityEngine: Rigidbody2D, Collider2D, Collision2D, Physics2D, RaycastHit2D,
// LayerMask), written for the scripts in src/. Not Unity's code: bodies move by their velocity and forces with no
// gravity and no collision response; colliders are boxes used by the queries.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.PlayerLoop;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezeRotation = 4,
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;
        public RigidbodyConstraints2D constraints;
        private Vector2 force;

        public Vector2 position => transform.position;

        public void AddForce(Vector2 added) => force += added;

        // velocity += force / mass × dt, position += velocity × dt; a frozen axis stays.
        internal void Simulate(float dt)
        {
            velocity += force / mass * dt;
            force = Vector2.zero;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) velocity.x = 0;
            transform.position += (Vector3)(velocity * dt);
        }
    }

    /// <summary>A box of size around its object's position.</summary>
    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Collision2D
    {
        public Collision2D(Collider2D other)
        {
            collider = other;
        }

        public Collider2D collider { get; }

        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        /// <summary>The hit nearest start among enabled colliders of active objects whose layer is in layerMask.</summary>
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask) => Hits(start, end, layerMask).FirstOrDefault();

        private static RaycastHit2D[] Hits(Vector2 start, Vector2 end, int layerMask)
        {
            Vector2 d = end - start;
            var hits = new List<(float t, Collider2D collider)>();
            foreach (var collider in Engine.Active().SelectMany(o => o.components.OfType<Collider2D>()))
            {
                if (!collider.enabled || (layerMask & (1 << collider.gameObject.layer)) == 0) continue;
                Vector2 min = (Vector2)collider.transform.position - collider.size / 2, max = min + collider.size;
                float enter = 0, exit = 1;
                if (Slab(start.x, d.x, min.x, max.x, ref enter, ref exit) && Slab(start.y, d.y, min.y, max.y, ref enter, ref exit)) hits.Add((enter, collider));
            }
            return hits.OrderBy(h => h.t).Select(h => new RaycastHit2D { collider = h.collider }).ToArray();
        }

        private static bool Slab(float origin, float d, float min, float max, ref float enter, ref float exit)
        {
            if (Math.Abs(d) < 1e-9f) return origin >= min && origin <= max;
            float t1 = (min - origin) / d, t2 = (max - origin) / d;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return enter <= exit;
        }

        /// <summary>Casts against every layer but "Ignore Raycast", as Unity's default mask does.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) =>
            Linecast(origin, origin + direction.normalized * distance, ~(1 << 2));

        /// <summary>Every hit along the ray, nearest first, with Raycast's mask.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) =>
            Hits(origin, origin + direction.normalized * distance, ~(1 << 2));

        // No collision response is simulated, so there is nothing to ignore.
        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2)
        {
        }
    }

    public static class LayerMask
    {
        private static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public static int NameToLayer(string layerName) => layerName == "" ? -1 : Array.IndexOf(builtIn, layerName);
    }
}
