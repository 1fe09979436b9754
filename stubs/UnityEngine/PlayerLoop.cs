// Stand-in for the Unity engine, written from what the game calls: the player loop a host runs
// (the build list, scene loading, frames and messages), simulated time, input, logging and
// resources. Not Unity's code; see README.md.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// <summary>
    /// Unity runs FixedUpdate as often as the accumulated scaled time calls for, which can be zero
    /// or several times a frame. This stub runs it and the physics step exactly once in every frame
    /// whose time scale is above zero, whatever that scale is.
    /// </summary>
    public static class PlayerLoop {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> live = new List<Component>();
        internal static readonly List<GameObject> destroying = new List<GameObject>();
        static readonly List<Component> unawoken = new List<Component>();
        static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
        static List<(string name, Action build)> scenes = new List<(string name, Action build)>();
        static int pending_load = -1;
        static bool building;

        // The text the last OnGUI pass left on the screen, a line per item or horizontal group.
        public static readonly List<string> screen = new List<string>();
        internal static string click;

        // Forgets every object and clock, then loads the first scene of the build list.
        public static void Boot(params (string name, Action build)[] buildList) {
            foreach (Component c in live)
                c.destroyed = true;
            foreach (GameObject go in objects)
                go.destroyed = true;
            objects.Clear();
            live.Clear();
            destroying.Clear();
            unawoken.Clear();
            screen.Clear();
            click = null;
            pending_load = -1;
            Time.Reset();
            Input.Reset();
            Random.Reset();
            AudioListener.volume = 1;
            GUI.skin = null;
            scenes = buildList.ToList();
            Load(0);
        }

        // The next Button drawn with this caption while GUI.enabled returns true, once.
        public static void Click(string caption) { click = caption; }

        public static void Frame() {
            Time.Advance();
            Input.Advance();
            for (int i = 0; i < live.Count; i++)
                if (live[i] is MonoBehaviour b && b.enabled && !b.started) {
                    b.started = true;
                    Send(b, "Start");
                }
            if (Time.timeScale > 0) {
                Call("FixedUpdate");
                Rigidbody2D.Simulate();
            }
            Call("Update");
            screen.Clear();
            Call("OnGUI");
            if (pending_load >= 0) {
                int index = pending_load;
                pending_load = -1;
                Load(index);
            }
            foreach (GameObject go in destroying.ToArray())
                DestroyNow(go);
            destroying.Clear();
        }

        static void Call(string message) {
            foreach (Component c in live.ToArray())
                if (c is MonoBehaviour b && b.started && b.enabled) {
                    // Each OnGUI call starts with the GUI enabled and no group open.
                    if (message == "OnGUI") {
                        GUI.enabled = true;
                        GUILayout.Reset();
                    }
                    Send(b, message);
                }
        }

        internal static void RequestLoad(string name) {
            int index = scenes.FindIndex(s => s.name == name);
            if (index < 0)
                Debug.Log("Level '" + name + "' couldn't be loaded because it is not in the build list");
            else
                pending_load = index;
        }

        // Builds the scene with Awake held back, so the builder can set inspector fields first.
        static void Load(int index) {
            foreach (GameObject go in objects.ToArray())
                if (!go.kept && go.transform.parent == null)
                    DestroyNow(go);
            Time.LevelLoaded();
            building = true;
            scenes[index].build();
            building = false;
            foreach (Component c in unawoken.ToArray())
                Wake(c);
            unawoken.Clear();
            foreach (Component c in live.ToArray())
                if (c is MonoBehaviour)
                    Send(c, "OnLevelWasLoaded", index);
        }

        internal static void Added(Component c) {
            live.Add(c);
            if (building)
                unawoken.Add(c);
            else
                Wake(c);
        }

        static void Wake(Component c) {
            Send(c, "Awake");
            // OnEnable is sent here whether or not the component is enabled, unlike Unity, which
            // calls it only for an enabled script on an active object.
            Send(c, "OnEnable");
        }

        /// <summary>
        /// Unity also sends OnDestroy to a destroyed object's scripts. This stub sends only
        /// OnDisable, and only to enabled MonoBehaviours.
        /// </summary>
        static void DestroyNow(GameObject go) {
            if (go.destroyed)
                return;
            foreach (Transform child in go.transform.children.ToArray())
                DestroyNow(child.gameObject);
            foreach (Component c in go.components) {
                if (c is MonoBehaviour b && b.enabled)
                    Send(c, "OnDisable");
                c.destroyed = true;
                live.Remove(c);
            }
            if (go.transform.parent != null)
                go.transform.parent.children.Remove(go.transform);
            go.destroyed = true;
            objects.Remove(go);
        }

        // Copies the object with its components and children; references between them are not
        // remapped to the copies.
        internal static GameObject Clone(GameObject original) {
            var fresh = new List<Component>();
            GameObject copy = CloneTree(original, null, fresh);
            foreach (Component c in fresh)
                Added(c);
            return copy;
        }

        static GameObject CloneTree(GameObject original, Transform parent, List<Component> fresh) {
            var copy = new GameObject(original.name + "(Clone)");
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components.Where(c => !(c is Transform))) {
                var clone = (Component)c.Copy();
                clone.gameObject = copy;
                clone.started = false;
                copy.components.Add(clone);
                fresh.Add(clone);
            }
            foreach (Transform child in original.transform.children)
                CloneTree(child.gameObject, copy.transform, fresh);
            return copy;
        }

        // Calls the method of that name and argument count, public or not; false if there is none.
        internal static bool Send(object target, string message, params object[] args) {
            var key = (target.GetType(), message, args.Length);
            if (!messages.TryGetValue(key, out MethodInfo method)) {
                for (Type t = key.Item1; method == null && t != null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                messages[key] = method;
            }
            if (method == null)
                return false;
            try {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e) {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            return true;
        }
    }

    // Simulated, not the wall clock: every frame is 0.02 s of real time.
    public static class Time {
        static long frames;
        static double sim_time, level_time;

        public static float timeScale = 1;
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Fixed at 0.02 in this stub, where Unity lets fixedDeltaTime be set.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float realtimeSinceStartup { get { return (float)(frames * 0.02); } }
        public static float time { get { return (float)sim_time; } }
        public static float fixedTime { get { return (float)sim_time; } }
        public static float timeSinceLevelLoad { get { return (float)level_time; } }

        internal static void Advance() {
            frames++;
            deltaTime = 0.02f * timeScale;
            sim_time += deltaTime;
            level_time += deltaTime;
        }

        internal static void LevelLoaded() { level_time = 0; }

        internal static void Reset() {
            frames = 0;
            sim_time = level_time = 0;
            deltaTime = 0;
            timeScale = 1;
        }
    }

    public static class Input {
        static HashSet<string> pressed = new HashSet<string>();
        static HashSet<string> released = new HashSet<string>();

        // True in the one frame after the host pressed the button.
        public static bool GetButtonUp(string buttonName) { return released.Contains(buttonName); }

        public static void Press(string buttonName) { pressed.Add(buttonName); }

        internal static void Advance() {
            released = pressed;
            pressed = new HashSet<string>();
        }

        internal static void Reset() {
            pressed.Clear();
            released.Clear();
        }
    }

    public static class Application {
        public static void LoadLevel(string name) { PlayerLoop.RequestLoad(name); }
    }

    public static class Screen {
        /// <summary>
        /// Fixed at 1280 by 720 here, where Unity reports the real screen or window size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public static class Debug {
        public static void Log(object message) { Console.WriteLine(message); }

        // Nothing is drawn.
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    // Only what the host registered can be loaded.
    public static class Resources {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path) { return assets.TryGetValue(path, out Object asset) ? asset : null; }

        public static void Register(string path, Object asset) { assets[path] = asset; }
    }
}
