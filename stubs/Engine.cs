// Stand-in for Unity (not the engine itself): the host's side of the engine. Engine steps one frame at a
// time (input, Start, Update, Invoke, coroutines, animators, LateUpdate, triggers, destruction, scene
// loads) and calls the scripts' messages by name through reflection, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        static readonly List<Component> registry = new List<Component>();
        static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Behaviour> deferred = new List<Behaviour>();
        static bool inFrame, loading;
        static int pendingScene = -1;
        static string pendingSceneName;

        /// <summary>The scenes of the build, in build order (the host sets it).</summary>
        public static List<string> BuildScenes = new List<string>();
        internal static Scene activeScene = new Scene { name = "", buildIndex = -1 };

        class Invocation { public MonoBehaviour target; public string method; public float at, repeat; }

        /// <summary>Destroys every object, asset or not, and clears time, input, saved prefs and scene hooks.</summary>
        public static void Reset()
        {
            foreach (var t in roots.ToList())
            {
                // Unity only logs what a script throws while it is torn down.
                try { DestroyNow(t.gameObject); }
                catch (Exception e) { Debug.LogError(e.Message); }
            }
            roots.Clear(); registry.Clear(); pendingDestroy.Clear(); invokes.Clear(); coroutines.Clear(); deferred.Clear();
            inFrame = loading = false;
            pendingScene = -1;
            pendingSceneName = null;
            activeScene = new Scene { name = "", buildIndex = -1 };
            SceneManager.handlers = null;
            Time.Reset();
            Input.touches = new Touch[0];
            PlayerPrefs.DeleteAll();
            Application.platform = RuntimePlatform.Android;
            Application.hasQuit = false;
            Monetization.Monetization.adsShown = 0;
            Random.InitState(0);
        }

        /// <summary>Makes a prefab: an object outside every scene that only Instantiate copies. Parent its
        /// children to it before adding their components.</summary>
        public static GameObject NewPrefab(string name)
        {
            var go = new GameObject(name) { isAsset = true };
            return go;
        }

        public static Touch TouchAt(Vector2 screenPosition, TouchPhase phase) => new Touch { position = screenPosition, rawPosition = screenPosition, phase = phase };

        /// <summary>Runs one frame of the given real seconds, with the given touches down.</summary>
        public static void Step(float seconds = 1f / 60f, params Touch[] touches)
        {
            inFrame = true;
            Time.Advance(seconds);
            Input.touches = touches ?? new Touch[0];
            SendMouseDown();
            SendTriggerStay();
            var snapshot = registry.ToArray();
            foreach (var b in snapshot.OfType<MonoBehaviour>())
            {
                if (!b.destroyed && b.isActiveAndEnabled && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (var b in snapshot.OfType<MonoBehaviour>())
            {
                if (!b.destroyed && b.started && b.isActiveAndEnabled) Call(b, "Update");
            }
            RunInvokes();
            RunCoroutines();
            foreach (var a in snapshot.OfType<Animator>())
            {
                if (!a.destroyed && a.isActiveAndEnabled) a.Advance();
            }
            foreach (var b in snapshot.OfType<MonoBehaviour>())
            {
                if (!b.destroyed && b.started && b.isActiveAndEnabled) Call(b, "LateUpdate");
            }
            foreach (var (obj, at) in pendingDestroy.ToList())
            {
                if (at <= Time.time)
                {
                    pendingDestroy.Remove((obj, at));
                    DestroyNow(obj);
                }
            }
            inFrame = false;
            if (pendingSceneName != null || pendingScene >= 0)
            {
                var name = pendingSceneName ?? BuildScenes[pendingScene];
                pendingSceneName = null;
                pendingScene = -1;
                LoadScene(name);
            }
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            var stack = new Stack<Transform>(Enumerable.Reverse(roots));
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                yield return t.gameObject;
                for (var i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
        }

        // ---- messages -------------------------------------------------------------------------

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        static MethodInfo Find(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
                if (m != null) break;
                if (t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Any(x => x.Name == name)) break;
            }
            methods[(type, name, args)] = m;
            return m;
        }

        static bool Call(MonoBehaviour b, string name, params object[] args)
        {
            var m = Find(b.GetType(), name, args.Length);
            if (m == null) return false;
            // With DoNotWrapExceptions, an exception thrown by a script leaves Step and cuts the
            // rest of the frame short. Unity logs it and goes on with the other scripts.
            var result = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
            if (result is IEnumerator routine) StartCoroutine(b, routine);
            return true;
        }

        internal static void SendMessage(GameObject go, string name, object value, bool require)
        {
            var found = false;
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
            {
                found |= value == null ? Call(b, name) || Call(b, name, new object[] { null }) : Call(b, name, value);
            }
            // This stub throws when a required receiver is missing; Unity's SendMessage with
            // RequireReceiver only logs an error.
            if (!found && require) throw new MissingMethodException($"SendMessage {name} has no receiver on {go.name}");
        }

        // ---- life cycle -----------------------------------------------------------------------

        internal static void Added(Component c)
        {
            registry.Add(c);
            if (c is Behaviour b && c.go.activeInHierarchy) Wake(b);
        }

        static void Wake(Behaviour b)
        {
            if (loading)
            {
                // While sceneLoaded handlers run, Awake and OnEnable wait until every handler has
                // returned. In Unity, an object instantiated inside a handler wakes at once,
                // during Instantiate.
                deferred.Add(b);
                return;
            }
            if (b.destroyed || !b.go.activeInHierarchy) return;
            if (b is MonoBehaviour mb && !mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (b.enabled && !b.enableCalled && !b.destroyed && b.go.activeInHierarchy)
            {
                b.enableCalled = true;
                b.OnEngineEnable();
                if (b is MonoBehaviour m) Call(m, "OnEnable");
            }
        }

        static void Sleep(Behaviour b)
        {
            if (!b.enableCalled) return;
            b.enableCalled = false;
            if (b is MonoBehaviour m)
            {
                Call(m, "OnDisable");
                // Sleep runs for a disabled component as well as for a deactivated object, so both
                // stop the component's coroutines here. In Unity, only deactivating the GameObject
                // stops coroutines; setting enabled to false leaves them running.
                StopCoroutines(m);
            }
        }

        static IEnumerable<Behaviour> BehavioursIn(GameObject go)
        {
            foreach (var b in go.components.OfType<Behaviour>().ToList()) yield return b;
            foreach (var child in go.transform.children.ToList())
                foreach (var b in BehavioursIn(child.gameObject)) yield return b;
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            var now = go.activeInHierarchy;
            if (now == wasActive) return;
            foreach (var b in BehavioursIn(go))
            {
                if (now) Wake(b);
                else Sleep(b);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.enabled) Wake(b);
            else Sleep(b);
        }

        // ---- destruction ----------------------------------------------------------------------

        internal static void Destroy(Object obj, float delay)
        {
            if (!obj) return;
            pendingDestroy.Add((obj, Time.time + delay));
        }

        static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var b in BehavioursIn(go)) Sleep(b);
                foreach (var b in BehavioursIn(go))
                {
                    if (b is MonoBehaviour m && m.awoken) Call(m, "OnDestroy");
                }
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
                else roots.Remove(go.transform);
                MarkDestroyed(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b)
                {
                    Sleep(b);
                    if (b is MonoBehaviour m && m.awoken) Call(m, "OnDestroy");
                }
                c.go.components.Remove(c);
                registry.Remove(c);
                c.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components)
            {
                c.destroyed = true;
                registry.Remove(c);
            }
            foreach (var child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        // ---- Instantiate ----------------------------------------------------------------------

        internal static Object Clone(Object original)
        {
            var source = original as GameObject ?? (original as Component)?.gameObject;
            // Only GameObjects and Components can be cloned in this stub; Unity's Instantiate also
            // copies other objects, such as materials or ScriptableObjects.
            if (source is null) throw new ArgumentException("Instantiate takes a GameObject or a Component");
            var map = new Dictionary<Object, Object>();
            var copy = CloneObject(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component from) CopyFields(from, pair.Value, map);
            }
            copy.transform.position = source.transform.position;
            if (copy.activeInHierarchy)
            {
                foreach (var b in BehavioursIn(copy)) Wake(b);
            }
            return map[original];
        }

        static GameObject CloneObject(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelfFlag = source.activeSelfFlag };
            map[source] = copy;
            if (source.transform is RectTransform)
            {
                var rect = new RectTransform { go = copy };
                rect.TakePlaceOf(copy.transform);
                copy.components[0] = rect;
            }
            if (parent != null)
            {
                roots.Remove(copy.transform);
                copy.transform.parentT = parent;
                parent.children.Add(copy.transform);
            }
            map[source.transform] = copy.transform;
            foreach (var c in source.components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.go = copy;
                copy.components.Add(cc);
                registry.Add(cc);
                map[c] = cc;
            }
            foreach (var child in source.transform.children) CloneObject(child.gameObject, copy.transform, map);
            return copy;
        }

        static bool Serialized(FieldInfo f, bool engineType)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return engineType || f.IsPublic || f.IsDefined(typeof(SerializeField));
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                var engineType = t.Assembly == typeof(Engine).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (Serialized(f, engineType)) f.SetValue(to, CloneValue(f.GetValue(from), map));
                }
            }
        }

        static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case Array array:
                    var newArray = (Array)array.Clone();
                    for (var i = 0; i < array.Length; i++) newArray.SetValue(CloneValue(array.GetValue(i), map), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(CloneValue(item, map));
                    return newList;
            }
            var type = value.GetType();
            // Instances of classes without [Serializable] are shared with the original by
            // reference. Unity does not serialize such fields, so the clone keeps its own initial
            // value instead.
            if (type.IsValueType || !type.IsDefined(typeof(SerializableAttribute))) return value;
            var copy = Activator.CreateInstance(type, true);
            CopyFields(value, copy, map);
            return copy;
        }

        // ---- Invoke and coroutines ------------------------------------------------------------

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat) =>
            invokes.Add(new Invocation { target = target, method = method, at = Time.time + time, repeat = repeat });

        internal static void CancelInvoke(MonoBehaviour target, string method) =>
            invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToList())
            {
                if (inv.target.destroyed)
                {
                    invokes.Remove(inv);
                    continue;
                }
                if (inv.at > Time.time || !invokes.Contains(inv)) continue;
                if (inv.repeat < 0) invokes.Remove(inv);
                else inv.at += Math.Max(inv.repeat, 1e-4f);
                // A missing method throws here; Unity's Invoke only logs an error that the method
                // could not be called.
                if (!Call(inv.target, inv.method)) throw new MissingMethodException($"Invoke {inv.method} not found on {inv.target.GetType().Name}");
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines.Where(c => c.owner == (object)owner)) co.done = true;
            coroutines.RemoveAll(c => c.owner == (object)owner);
        }

        static void Resume(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                var top = co.stack.Peek();
                if (!top.MoveNext())
                {
                    co.stack.Pop();
                    continue;
                }
                var yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waiting = yielded;
                co.yieldedFrame = Time.frameCount;
                if (yielded is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
                if (yielded is WaitForSecondsRealtime r) co.waitUntil = Time.unscaledTime + r.seconds;
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done || co.owner.destroyed)
                {
                    coroutines.Remove(co);
                    continue;
                }
                if (co.yieldedFrame >= Time.frameCount) continue;
                var ready = co.waiting switch
                {
                    WaitForSeconds _ => Time.time >= co.waitUntil - 1e-5f,
                    WaitForSecondsRealtime _ => Time.unscaledTime >= co.waitUntil - 1e-5f,
                    Coroutine other => other.done,
                    _ => true,
                };
                if (ready) Resume(co);
            }
        }

        // ---- input and physics messages -------------------------------------------------------

        static void SendMouseDown()
        {
            if (!Input.GetMouseButtonDown(0) || Camera.main == null) return;
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            var hit = Physics.Hits(ray, float.PositiveInfinity, Physics.DefaultRaycastLayers, true).FirstOrDefault();
            if (hit.collider != null) SendMessage(hit.collider.gameObject, "OnMouseDown", null, false);
        }

        static void SendTriggerStay()
        {
            var all = registry.OfType<Collider>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToList();
            foreach (var trigger in all.Where(c => c.isTrigger))
            {
                foreach (var other in all)
                {
                    // OnTriggerStay reaches only the trigger's own object, once per frame, and no
                    // Rigidbody is needed. Unity sends it to both objects during physics steps,
                    // which can run zero or several times a frame, and needs a Rigidbody on one of
                    // the pair.
                    if (other != trigger && !trigger.destroyed && !other.destroyed && trigger.Overlaps(other))
                        SendMessage(trigger.gameObject, "OnTriggerStay", other, false);
                }
            }
        }

        // ---- scenes ---------------------------------------------------------------------------

        internal static void LoadScene(string name)
        {
            // Called outside Step, the load happens at once; Unity's LoadScene never finishes
            // before the next frame.
            if (inFrame)
            {
                pendingSceneName = name;
                return;
            }
            foreach (var t in roots.ToList())
            {
                if (!t.gameObject.keepOnLoad && !t.gameObject.isAsset) DestroyNow(t.gameObject);
            }
            pendingDestroy.RemoveAll(p => p.obj.destroyed);
            activeScene = new Scene { name = name, buildIndex = BuildScenes.IndexOf(name) };
            loading = true;
            try
            {
                SceneManager.handlers?.Invoke(activeScene, LoadSceneMode.Single);
            }
            finally
            {
                loading = false;
            }
            foreach (var b in deferred.ToList()) Wake(b);
            deferred.Clear();
        }

        internal static void LoadScene(int index)
        {
            if (inFrame)
            {
                pendingScene = index;
                return;
            }
            LoadScene(BuildScenes[index]);
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float seconds)
        {
            frameCount++;
            unscaledDeltaTime = seconds;
            // deltaTime is not capped in this stub; Unity clamps it to Time.maximumDeltaTime.
            deltaTime = seconds * timeScale;
            time += deltaTime;
            unscaledTime += seconds;
        }

        internal static void Reset()
        {
            timeScale = 1;
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0;
        }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Follows the touches the host gives each frame; the mouse follows the first touch, as on a phone.</summary>
    public static class Input
    {
        public static Touch[] touches { get; internal set; } = new Touch[0];
        public static Vector3 mousePosition => touches.Length > 0 ? (Vector3)touches[0].position : Vector3.zero;
        public static bool GetMouseButtonDown(int button) => button == 0 && touches.Length > 0 && touches[0].phase == TouchPhase.Began;
        public static bool GetMouseButtonUp(int button) => button == 0 && touches.Length > 0 && (touches[0].phase == TouchPhase.Ended || touches[0].phase == TouchPhase.Canceled);
        public static bool GetMouseButton(int button) => button == 0 && touches.Length > 0 && !GetMouseButtonUp(0);
        /// <summary>
        /// No key ever counts as pressed in this stub, unlike Unity, which reports real key
        /// presses, such as the Android back button as KeyCode.Escape.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => false;
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        /// <summary>Set once the game asks to quit (the host stops then).</summary>
        public static bool hasQuit { get; internal set; }
        public static void Quit() { hasQuit = true; }
    }

    public static class Handheld
    {
        /// <summary>How many times the device was asked to vibrate in this run.</summary>
        public static int vibrations;
        public static void Vibrate() => vibrations++;
    }

    public static class Debug
    {
        /// <summary>
        /// Log and LogWarning discard their messages here; in Unity they reach the console and the
        /// player log.
        /// </summary>
        public static void Log(object message) { }
        public static void LogWarning(object message) { }
        public static void LogError(object message) => Console.Error.WriteLine(message);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    /// <summary>Saved preferences, kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() => values.Clear();
    }
}
