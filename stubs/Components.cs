// Stand-in for Unity (not the engine itself): the built-in components the game's scripts touch, as plain
// data holders. Physics moves nothing; ray picking and overlaps work on boxes (position + center ± size/2).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class Texture : Object { }
    /// <summary>
    /// Every clip is one second long in this stub unless the field is set; in Unity the length
    /// comes from the clip's audio data.
    /// </summary>
    public class AudioClip : Object { public float length = 1; }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Material() { }
        public Material(Material source) { color = source.color; mainTexture = source.mainTexture; name = source.name; }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial = new Material();
        [NonSerialized] Material instance;
        /// <summary>This renderer's own copy of the shared material.</summary>
        public Material material { get => instance ??= new Material(sharedMaterial); set => instance = value; }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class AnimationClip : Object
    {
        public float length = 1;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool IsName(string name) => string.Equals(state, name, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>Keeps its parameters and its current state; a state's normalized time grows with time over
    /// the length of the clip of the same name (one second when there is none).</summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public AnimatorUpdateMode updateMode;
        [NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] string state = "";
        [NonSerialized] float stateTime;

        float Length(string name) =>
            runtimeAnimatorController?.animationClips.FirstOrDefault(c => string.Equals(c.name, name, StringComparison.OrdinalIgnoreCase))?.length ?? 1f;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (state == stateName) return;
                normalizedTime = 0;
            }
            state = stateName;
            stateTime = normalizedTime * Length(stateName);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) =>
            new AnimatorStateInfo { state = state, normalizedTime = stateTime / Length(state), length = Length(state) };

        /// <summary>
        /// Always false in this stub, since states switch at once; in Unity this is true while a
        /// transition between states is under way.
        /// </summary>
        public bool IsInTransition(int layer) => false;
        public void StopPlayback() { }
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;

        internal override void OnEngineEnable() => stateTime = 0;
        internal void Advance() => stateTime += updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
    }

    public class ParticleSystem : Component
    {
        public float duration = 1;
        public float startLifetime = 1;
        [NonSerialized] bool playing;
        public bool isPlaying => playing;
        public MainModule main => new MainModule(this);
        /// <summary>
        /// Play only raises a flag: no particles are made, and isPlaying stays true until Stop. In
        /// Unity, a system that does not loop stops playing by itself once its duration and its
        /// particles' lifetimes are over.
        /// </summary>
        public void Play() => playing = true;
        public void Stop() => playing = false;
        public void Simulate(float t, bool withChildren, bool restart) => playing = true;

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public float duration { get => system.duration; set => system.duration = value; }
            public MinMaxCurve startLifetime { get => new MinMaxCurve { constant = system.startLifetime }; set => system.startLifetime = value.constant; }
        }

        public struct MinMaxCurve { public float constant; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop;
        [NonSerialized] bool playing;
        /// <summary>The last clip started on this source, one-shots included.</summary>
        [NonSerialized] public AudioClip lastPlayed;
        public bool isPlaying => playing;
        /// <summary>
        /// Once started, a source counts as playing until Stop, whatever the clip's length or the
        /// loop flag. In Unity, isPlaying turns false when a clip that does not loop reaches its
        /// end.
        /// </summary>
        public void Play() { playing = clip != null; lastPlayed = clip; }
        public void Stop() => playing = false;
        public void PlayOneShot(AudioClip oneShot) => lastPlayed = oneShot;
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera, pivot, rotation and scale are ignored here, and the result is always
            // true; Unity projects through the camera and returns false when the point cannot
            // reach the rectangle's plane.
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }

    /// <summary>Orthographic, one world unit per screen pixel, looking along +z.</summary>
    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
        public Ray ScreenPointToRay(Vector3 position) => new Ray(new Vector3(position.x, position.y, transform.position.z), Vector3.forward);
    }

    public struct Bounds
    {
        public Vector3 min, max;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public virtual Bounds bounds => new Bounds { min = transform.position, max = transform.position };

        internal bool Overlaps(Collider other)
        {
            Bounds a = bounds, b = other.bounds;
            return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        /// <summary>
        /// These bounds ignore the transform's rotation and scale, unlike Unity's world bounds,
        /// which include both.
        /// </summary>
        public override Bounds bounds => new Bounds { min = transform.position + center - size / 2, max = transform.position + center + size / 2 };
    }

    /// <summary>2D colliders are picked by touches (OnMouseDown) but not by Physics' 3D rays.</summary>
    public class Collider2D : Collider { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset;
        public Vector2 size = Vector2.one;
        public override Bounds bounds
        {
            get
            {
                var c = transform.position + (Vector3)offset;
                return new Bounds { min = c - new Vector3(size.x, size.y) / 2, max = c + new Vector3(size.x, size.y) / 2 };
            }
        }
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true, isKinematic;
        public RigidbodyConstraints constraints;
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { }
    }

    public class ConstantForce : Behaviour { }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider.transform;
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        internal static IEnumerable<RaycastHit> Hits(Ray ray, float maxDistance, int layerMask, bool with2D) =>
            Object.FindObjectsOfType<Collider>()
                .Where(c => c.enabled && (with2D || !(c is Collider2D)) && (layerMask & (1 << c.gameObject.layer)) != 0)
                .Select(c => (c, b: c.bounds))
                .Where(x => x.b.min.x <= ray.origin.x && ray.origin.x <= x.b.max.x && x.b.min.y <= ray.origin.y && ray.origin.y <= x.b.max.y && x.b.max.z >= ray.origin.z)
                .Select(x => new RaycastHit { collider = x.c, distance = Math.Max(0, x.b.min.z - ray.origin.z), point = new Vector3(ray.origin.x, ray.origin.y, Math.Max(x.b.min.z, ray.origin.z)) })
                .Where(h => h.distance <= maxDistance)
                .OrderBy(h => h.distance);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = Hits(ray, maxDistance, layerMask, false).FirstOrDefault();
            return hitInfo.collider != null;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Hits(ray, maxDistance, layerMask, false).ToArray();

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Object.FindObjectsOfType<Collider>().Where(c => c.enabled && !(c is Collider2D)).Where(c =>
            {
                var b = c.bounds;
                var closest = new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y), Mathf.Clamp(position.z, b.min.z, b.max.z));
                return Vector3.Distance(closest, position) <= radius;
            }).ToArray();
    }
}
