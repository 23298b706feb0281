// Part of the Unity engine stand-in: the player loop (messages, coroutines, destruction, scene loading) and the host's handle on it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Component> live = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static int holding;
        internal static Action sceneBuilder;
        internal static bool loadRequested;

        internal static Transform Root(Transform t)
        {
            while (t.parentTransform != null) t = t.parentTransform;
            return t;
        }

        static bool Running(GameObject go) { return holding == 0 && !Root(go.transform).gameObject.isAsset; }

        internal static bool IsEnabled(Component c) { return !(c is Behaviour b) || b.enabledFlag; }

        static MethodInfo Message(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo found)) return found;
            // The most derived declaration wins, private or public, as Unity calls it.
            for (Type t = type; found == null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1)
                    {
                        found = m;
                        break;
                    }
            messages[(type, name)] = found;
            return found;
        }

        internal static void Send(Component c, string name, object argument = null)
        {
            MethodInfo m = Message(c.GetType(), name);
            if (m == null) return;
            try
            {
                m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                // A message that throws ends the whole Step here and skips the rest of the frame,
                // while Unity logs an exception from a message and goes on with the other scripts.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.owner = go;
            go.components.Add(c);
            if (!Root(go.transform).gameObject.isAsset) live.Add(c);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Serialization.InitFields(c, 0);
            Attach(go, c);
            // While EngineHost.Build or a clone holds messages, Awake and OnEnable wait until the
            // whole tree is in place, while Unity calls them inside AddComponent.
            if (Running(go) && go.activeInHierarchy)
                Wake(c);
            return c;
        }

        static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (!c.destroyed && c.gameObject.activeInHierarchy && IsEnabled(c) && !c.enableCalled)
            {
                c.enableCalled = true;
                Send(c, "OnEnable");
            }
        }

        static void Disable(Component c)
        {
            if (!c.enableCalled) return;
            c.enableCalled = false;
            Send(c, "OnDisable");
        }

        // Awake and OnEnable for an object that became active, then its children.
        internal static void WakeTree(Transform t)
        {
            GameObject go = t.gameObject;
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (!c.destroyed) Wake(c);
            }
            for (int i = 0; i < t.children.Count; i++)
                if (go.activeInHierarchy) WakeTree(t.children[i]);
        }

        static void SleepTree(Transform t)
        {
            GameObject go = t.gameObject;
            foreach (Component c in go.components.ToArray())
            {
                Disable(c);
                StopCoroutines(c);
            }
            foreach (Transform child in t.children.ToArray())
                if (child.gameObject.activeFlag) SleepTree(child);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeFlag == value) return;
            bool wasActive = go.activeInHierarchy;
            go.activeFlag = value;
            ActiveChanged(go, wasActive);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (!Running(go)) return;
            bool isActive = go.activeInHierarchy;
            if (isActive && !wasActive) WakeTree(go.transform);
            else if (wasActive && !isActive) SleepTree(go.transform);
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.enabledFlag == value) return;
            b.enabledFlag = value;
            if (!Running(b.gameObject) || !b.gameObject.activeInHierarchy) return;
            if (value) Wake(b);
            else Disable(b);
        }

        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            // Only game objects and components can be copied here: a ScriptableObject original
            // fails with InvalidCastException and a null one with NullReferenceException, while
            // Unity copies the former and throws ArgumentException for the latter.
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            holding++;
            GameObject copy;
            try
            {
                copy = CopyTree(source, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                    if (pair.Key is Component c)
                        Serialization.CopyFields(c, pair.Value, map);
                copy.name = source.name + "(Clone)";
                Transform t = copy.transform;
                if (position.HasValue)
                {
                    if (parent != null) t.SetParent(parent, false);
                    t.position = position.Value;
                    t.rotation = rotation.Value;
                }
                else if (parent != null)
                {
                    t.SetParent(parent, false);
                }
                else
                {
                    t.localPosition = source.transform.position;
                    t.localRotation = source.transform.rotation;
                }
            }
            finally
            {
                holding--;
            }
            if (Running(copy) && copy.activeInHierarchy) WakeTree(copy.transform);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.activeFlag = source.activeFlag;
            copy.layer = source.layer;
            copy.isStatic = source.isStatic;
            copy.tag = source.tag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(copy, cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        internal static void Destroy(Object obj)
        {
            if (obj && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                DestroyTree(go.transform, true);
                go.transform.Detach();
            }
            else if (obj is Component c && !(c is Transform))
            {
                Remove(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                // A Transform also lands here and is only marked destroyed, so it equals null
                // while its object lives on; Unity refuses to destroy a Transform and logs an
                // error. Other objects, such as ScriptableObject instances, get no OnDisable or
                // OnDestroy here, which Unity sends them.
                obj.destroyed = true;
            }
        }

        static void Remove(Component c)
        {
            Disable(c);
            if (c.awoken) Send(c, "OnDestroy");
            StopCoroutines(c);
            c.destroyed = true;
        }

        static void DestroyTree(Transform t, bool messages)
        {
            foreach (Transform child in t.children.ToArray())
                DestroyTree(child, messages);
            foreach (Component c in t.gameObject.components.ToArray())
                if (messages) Remove(c);
                else c.destroyed = true;
            t.gameObject.destroyed = true;
        }

        static void StopCoroutines(Component c)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == (object)c) co.done = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.frame = Time.frameCount;
            if (!co.routine.MoveNext())
            {
                co.done = true;
                return;
            }
            object wait = co.routine.Current;
            co.realtime = wait is WaitForSecondsRealtime;
            // Only the two wait types delay a coroutine; any other yielded value, including a
            // Coroutine or an IEnumerator, resumes it on the next frame, while Unity waits for
            // such a nested routine to finish.
            co.resumeAt = wait is WaitForSeconds scaled ? Time.time + scaled.seconds
                : wait is WaitForSecondsRealtime real ? Time.unscaledTime + real.time
                : float.NegativeInfinity;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.frame == Time.frameCount) continue;
                if ((co.realtime ? Time.unscaledTime : Time.time) >= co.resumeAt) Advance(co);
            }
            coroutines.RemoveAll(co => co.done);
        }

        static void Dispatch(string message)
        {
            foreach (Component c in live.ToArray())
            {
                if (c.destroyed || !c.started || Message(c.GetType(), message) == null) continue;
                if (IsEnabled(c) && c.gameObject.activeInHierarchy) Send(c, message);
            }
        }

        static void RunStarts()
        {
            foreach (Component c in live.ToArray())
            {
                if (c.destroyed || c.started || !c.awoken || !IsEnabled(c) || !c.gameObject.activeInHierarchy) continue;
                c.started = true;
                Send(c, "Start");
            }
        }

        static void LoadScene()
        {
            loadRequested = false;
            foreach (GameObject root in roots.ToArray())
                if (!root.keepOnLoad) DestroyNow(root);
            live.RemoveAll(c => c.destroyed);
            Build(sceneBuilder);
        }

        internal static void Build(Action build)
        {
            holding++;
            try { build(); }
            finally { holding--; }
            foreach (GameObject root in roots.ToArray())
                if (root.activeFlag) WakeTree(root.transform);
        }

        internal static void Step(float seconds)
        {
            if (loadRequested) LoadScene();
            Time.Advance(seconds);
            Input.BeginFrame();
            RunStarts();
            Physics.Step();
            Dispatch("Update");
            RunCoroutines();
            Dispatch("LateUpdate");
            AudioSource.Advance(seconds);
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
            live.RemoveAll(c => c.destroyed);
        }

        internal static void Reset()
        {
            foreach (GameObject root in roots)
                DestroyTree(root.transform, false);
            roots.Clear();
            live.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            loadRequested = false;
            Time.Reset();
            Input.Reset();
            Random.Reseed();
        }
    }

    /// <summary>What the host program does in Unity's place: registers the scene, builds prefabs, runs frames and passes input.</summary>
    public static class EngineHost
    {
        /// <summary>Builds the scene's objects; SceneManager.LoadScene calls it after clearing the old scene.</summary>
        public static void RegisterScene(Action build) { Engine.sceneBuilder = build; }

        /// <summary>Runs the build with messages held, then wakes the scene's new active objects.</summary>
        public static void Build(Action build) { Engine.Build(build); }

        /// <summary>Takes the object out of the scene as a prefab asset: it gets no messages and survives scene loads.</summary>
        public static T Prefab<T>(T obj) where T : Object
        {
            GameObject go = obj as GameObject ?? (obj as Component).gameObject;
            go.transform.Detach();
            go.isAsset = true;
            var parts = new HashSet<Component>(go.GetComponentsInChildren<Component>(true));
            Engine.live.RemoveAll(parts.Contains);
            return obj;
        }

        /// <summary>One frame of the given length in seconds.</summary>
        public static void Step(float seconds) { Engine.Step(seconds); }

        /// <summary>The pointer (mouse button 0) as the next frame will read it.</summary>
        public static void SetPointer(bool pressed, Vector2 position) { Input.Set(pressed, position); }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        /// <summary>Ends the session: every object goes, time and input start again.</summary>
        public static void Reset() { Engine.Reset(); }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal bool realtime, done;
        internal int frame;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime
    {
        internal readonly float time;
        public WaitForSecondsRealtime(float time) { this.time = time; }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1;

        internal static void Advance(float seconds)
        {
            frameCount++;
            unscaledDeltaTime = seconds;
            // deltaTime has no upper limit here; Unity caps it at Time.maximumDeltaTime, a third
            // of a second by default.
            deltaTime = seconds * timeScale;
            unscaledTime += seconds;
            time += deltaTime;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0;
            frameCount = 0;
            timeScale = 1;
        }
    }

    public static class Input
    {
        static bool held, wasHeld, nextHeld;
        static Vector3 nextPosition;

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// Only button 0 exists here, so any other button always gives false, while Unity also
        /// reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !held && wasHeld; }

        internal static void Set(bool pressed, Vector2 position)
        {
            nextHeld = pressed;
            nextPosition = position;
        }

        internal static void BeginFrame()
        {
            wasHeld = held;
            held = nextHeld;
            mousePosition = nextPosition;
        }

        internal static void Reset()
        {
            held = wasHeld = nextHeld = false;
            mousePosition = nextPosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Both stay zero until the host calls EngineHost.SetScreen, while Unity reports the real
        /// screen size.
        /// </summary>
        public static int width { get; internal set; }
        public static int height { get; internal set; }
    }

    public static class Application
    {
        /// <summary>The folder named by the UNITY_PERSISTENT_DATA_PATH environment variable, else one under the user's data folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = System.Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "ParkingGame");
                System.IO.Directory.CreateDirectory(path);
                return path;
            }
        }

        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The load happens at the start of the next frame, as in Unity.</summary>
        public static void LoadScene(int sceneBuildIndex) { Engine.loadRequested = true; }
    }
}
