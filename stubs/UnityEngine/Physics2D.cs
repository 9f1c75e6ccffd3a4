// Stand-in for Unity's 2D physics: LayerMask, Collider2D (circle, box), Rigidbody2D (moves by its velocity each frame) and Physics2D.Raycast as a point pick.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        // Scale of the transform in the world (rotation is ignored).
        protected Vector2 WorldScale()
        {
            Vector2 s = Vector2.one;
            for (Transform t = transform; t != null; t = t.parent)
            {
                s = new Vector2(s.x * Mathf.Abs(t.localScale.x), s.y * Mathf.Abs(t.localScale.y));
            }
            return s;
        }

        internal Vector2 WorldCenter()
        {
            Vector2 s = WorldScale();
            return (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y);
        }

        public virtual bool OverlapPoint(Vector2 point) => false;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        public override bool OverlapPoint(Vector2 point)
        {
            Vector2 s = WorldScale();
            return (point - WorldCenter()).magnitude <= radius * Mathf.Max(s.x, s.y);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        public override bool OverlapPoint(Vector2 point)
        {
            Vector2 s = WorldScale();
            Vector2 d = point - WorldCenter();
            return Mathf.Abs(d.x) <= size.x * s.x / 2f && Mathf.Abs(d.y) <= size.y * s.y / 2f;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        protected internal override void EngineFrame()
        {
            transform.position += (Vector3)(velocity * Time.deltaTime);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; private set; }
        public Vector2 point { get; private set; }
        public Transform transform => collider != null ? collider.transform : null;

        internal RaycastHit2D(Collider2D collider, Vector2 point)
        {
            this.collider = collider;
            this.point = point;
        }

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        // The game casts along the camera's view (a zero 2D direction), so the pick is at the origin:
        // the top-most (last in hierarchy order) enabled collider of an active object in the mask that contains it.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D hit = default;
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
                {
                    continue;
                }
                foreach (Collider2D c in go.GetComponents<Collider2D>())
                {
                    if (c.enabled && c.OverlapPoint(origin))
                    {
                        hit = new RaycastHit2D(c, origin);
                    }
                }
            }
            return hit;
        }
    }
}
