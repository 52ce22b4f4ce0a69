// Stand-in for Unity's 2D physics (UnityEngine): colliders with their bounds, layers and layer
// masks, and Physics2D.Raycast against enabled box colliders. There is no trigger detection: the
// host calls OnTriggerEnter2D/Stay2D/Exit2D.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>Unity's own layers and the project's layers that the scripts name.</summary>
        static readonly Dictionary<int, string> layers = new Dictionary<int, string>
        {
            { 0, "Default" }, { 1, "TransparentFX" }, { 2, "Ignore Raycast" }, { 4, "Water" }, { 5, "UI" },
            { 8, "Player" }, { 9, "PlayerProjectiles" }
        };

        int m_Mask;

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static int NameToLayer(string layerName) =>
            layers.Where(l => l.Value == layerName).Select(l => l.Key).DefaultIfEmpty(-1).First();

        public static int GetMask(params string[] layerNames) =>
            layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (mask, l) => mask | 1 << l);
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;

        /// <summary>World bounds; rotation is not taken into account.</summary>
        public virtual Bounds bounds => new Bounds(Center, Vector3.zero);

        protected Vector3 Center
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return transform.position + new Vector3(offset.x * scale.x, offset.y * scale.y, 0);
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Bounds(Center, new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), 0));
            }
        }
    }

    /// <summary>
    /// This class does not override bounds, so it gives a zero-size box at the offset centre,
    /// unlike Unity, where the bounds enclose the polygon's points.
    /// </summary>
    public class PolygonCollider2D : Collider2D
    {
        [SerializeField] Vector2[][] m_Paths = new Vector2[0][];

        public int pathCount
        {
            get => m_Paths.Length;
            set => System.Array.Resize(ref m_Paths, value);
        }

        public void SetPath(int index, Vector2[] points) => m_Paths[index] = points;
        public Vector2[] GetPath(int index) => m_Paths[index];
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>The nearest enabled box collider of an active object on the mask's layers that the
        /// ray reaches within distance; a ray starting inside a box hits it at its origin.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers)
        {
            Vector2 dir = direction.normalized;
            var nearest = new RaycastHit2D { distance = float.PositiveInfinity };
            if (dir == Vector2.zero) return default;
            // Only box colliders are tested, so a polygon or any other collider is never hit,
            // unlike Unity's Physics2D.Raycast, which hits every 2D collider type.
            foreach (BoxCollider2D box in Object.FindObjectsOfType<BoxCollider2D>())
            {
                if (!box.enabled || (layerMask & 1 << box.gameObject.layer) == 0) continue;
                Bounds b = box.bounds;
                if (!Enter(origin.x, dir.x, b.min.x, b.max.x, out float nearX, out float farX)) continue;
                if (!Enter(origin.y, dir.y, b.min.y, b.max.y, out float nearY, out float farY)) continue;
                float enter = Mathf.Max(Mathf.Max(nearX, nearY), 0f), exit = Mathf.Min(farX, farY);
                if (enter > exit || enter > distance || enter >= nearest.distance) continue;
                nearest = new RaycastHit2D { collider = box, point = origin + dir * enter, distance = enter };
            }
            return nearest.collider != null ? nearest : default;
        }

        static bool Enter(float origin, float dir, float min, float max, out float near, out float far)
        {
            if (Mathf.Abs(dir) < 1E-8f)
            {
                near = float.NegativeInfinity;
                far = float.PositiveInfinity;
                return origin >= min && origin <= max;
            }
            float t1 = (min - origin) / dir, t2 = (max - origin) / dir;
            near = Mathf.Min(t1, t2);
            far = Mathf.Max(t1, t2);
            return true;
        }
    }
}
