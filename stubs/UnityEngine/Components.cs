// Unity stand-in (plain stand-in, no rendering): the engine components the scripts use. Renderers,
// TextMesh, ParticleSystem, Animator and the art assets keep what they are given; 2D colliders and
// Physics2D answer OverlapCircleAll and RaycastAll over enabled colliders of active objects,
// filtered by a fixed layer table.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        /// <summary>
        /// Width and height stay at 1 unless set, unlike Unity, where a texture reports the size of
        /// its pixel data.
        /// </summary>
        public int width = 1;
        public int height = 1;
    }

    public class Texture2D : Texture
    {
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string propertyName, Color value) => _colors[propertyName] = value;

        public Color GetColor(string propertyName) => _colors.TryGetValue(propertyName, out Color c) ? c : Color.white;
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The rect and pivot are ignored and the sprite keeps only the texture and its name,
            // unlike Unity, where they pick the part of the texture shown and the sprite's pivot
            // point.
            return new Sprite { texture = texture, name = texture ? texture.name : "" };
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        private Material _material;

        public Material material
        {
            // The first read makes a blank material named after the renderer, unlike Unity, which
            // makes a copy of the renderer's shared material.
            get { return _material ? _material : (_material = new Material { name = name }); }
            set { _material = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        private bool _playing;

        public bool isPlaying => _playing;

        public void Play() => _playing = true;
        public void Stop() => _playing = false;

        /// <summary>
        /// Clear does nothing in this stub, unlike Unity, where it removes the particles already
        /// emitted.
        /// </summary>
        public void Clear()
        {
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>The state last played, for a reader.</summary>
        public string playing;

        public void Play(string stateName) => playing = stateName;
        public void Stop() => playing = null;
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class CanvasGroup : Behaviour
    {
        public bool blocksRaycasts = true;
        public bool interactable = true;
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        internal Vector2 center => (Vector2)transform.TransformPoint(offset);

        internal virtual bool Contains(Vector2 point) => false;

        internal virtual bool OverlapsCircle(Vector2 point, float radius) => false;

        /// <summary>The distance along a ray where it enters this collider, or -1.</summary>
        internal virtual float RayEnter(Vector2 origin, Vector2 direction, float distance) => -1;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float worldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }

        internal override bool Contains(Vector2 point) => Vector2.Distance(point, center) <= worldRadius;

        internal override bool OverlapsCircle(Vector2 point, float r) => Vector2.Distance(point, center) <= worldRadius + r;

        internal override float RayEnter(Vector2 origin, Vector2 direction, float distance)
        {
            Vector2 d = direction.normalized;
            Vector2 f = origin - center;
            float b = Vector2.Dot(f, d);
            float c = f.sqrMagnitude - worldRadius * worldRadius;
            if (c <= 0) return 0;
            float disc = b * b - c;
            if (disc < 0) return -1;
            float t = -b - Mathf.Sqrt(disc);
            return t >= 0 && t <= distance ? t : -1;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        private (Vector2 min, Vector2 max) Bounds()
        {
            Vector3 s = transform.lossyScale;
            var half = new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2);
            return (center - half, center + half);
        }

        internal override bool Contains(Vector2 p)
        {
            var (min, max) = Bounds();
            return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y;
        }

        internal override bool OverlapsCircle(Vector2 p, float r)
        {
            var (min, max) = Bounds();
            var nearest = new Vector2(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y));
            return Vector2.Distance(nearest, p) <= r;
        }

        internal override float RayEnter(Vector2 origin, Vector2 direction, float distance)
        {
            var (min, max) = Bounds();
            Vector2 d = direction.normalized;
            float tMin = 0, tMax = distance;
            for (int axis = 0; axis < 2; axis++)
            {
                float o = axis == 0 ? origin.x : origin.y, dir = axis == 0 ? d.x : d.y;
                float lo = axis == 0 ? min.x : min.y, hi = axis == 0 ? max.x : max.y;
                if (Math.Abs(dir) < 1e-6f)
                {
                    if (o < lo || o > hi) return -1;
                    continue;
                }
                float t1 = (lo - o) / dir, t2 = (hi - o) / dir;
                if (t1 > t2) (t1, t2) = (t2, t1);
                tMin = Math.Max(tMin, t1);
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax) return -1;
            }
            return tMin;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f;

        public void AddForce(Vector2 force) => velocity += force / Math.Max(mass, 0.0001f) * Time.deltaTime;

        /// <summary>Moves the body by its velocity, as the physics step would.</summary>
        internal void Step()
        {
            // Only velocity moves the body, unlike Unity, where gravity, drag and collisions also
            // act on it.
            transform.position += (Vector3)(velocity * Time.deltaTime);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
    }

    public static class LayerMask
    {
        private static readonly string[] Names = new string[32];

        /// <summary>
        /// Layers come from this fixed table, unlike Unity, where they come from the project
        /// settings.
        /// </summary>
        static LayerMask()
        {
            Names[0] = "Default";
            Names[1] = "TransparentFX";
            Names[2] = "Ignore Raycast";
            Names[4] = "Water";
            Names[5] = "UI";
            Names[8] = "Points";
            Names[9] = "Lines";
        }

        public static int NameToLayer(string layerName) => Array.IndexOf(Names, layerName);

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }

    }

    public static class Physics2D
    {
        public const int AllLayers = -1;

        internal static IEnumerable<Collider2D> Colliders(int layerMask)
        {
            return EngineLoop.FindLive(typeof(Collider2D)).Cast<Collider2D>()
                .Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);
        }

        /// <summary>
        /// The object a finger at this screen point hits: the enabled 2D collider under it nearest
        /// the camera (layer "Ignore Raycast" left out), so an overlay blocks what lies under it.
        /// </summary>
        public static GameObject PickAt(Vector2 screenPosition)
        {
            Camera cam = Camera.main;
            if (!cam) return null;
            Vector2 world = cam.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0));
            Collider2D best = null;
            foreach (Collider2D c in Colliders(~(1 << 2)))
                if (c.Contains(world) && (best == null || c.transform.position.z < best.transform.position.z)) best = c;
            return best ? best.gameObject : null;
        }

        /// <summary>
        /// With no mask given, every layer is searched, unlike Unity, whose default mask leaves out
        /// Ignore Raycast; RaycastAll below has the same default.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = AllLayers)
        {
            return Colliders(layerMask).Where(c => c.OverlapsCircle(point, radius)).ToArray();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = AllLayers)
        {
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Colliders(layerMask))
            {
                float t = c.RayEnter(origin, direction, distance);
                if (t < 0) continue;
                hits.Add(new RaycastHit2D { collider = c, distance = t, point = origin + direction.normalized * t });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

    }
}
