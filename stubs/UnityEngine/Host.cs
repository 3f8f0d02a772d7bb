// Stand-in for the Unity 4 player loop (not Unity API): scenes by name and index, frames, messages,
// coroutines, invokes, destruction and the host's input. The player program and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> built = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static int building;
        internal static int loadedLevel = -1;
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static Touch[] touches = new Touch[0];
        internal static Application.LogCallback logCallback;

        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly List<Action> later = new List<Action>();
        static Touch[] nextTouches = new Touch[0];
        static int pendingLevel = -1;

        /// <summary>Set by Application.Quit: the host loop ends.</summary>
        public static bool quit;

        /// <summary>When set, a coroutine waiting on a WWW blocks the frame until the request ends, so runs repeat exactly.</summary>
        public static bool awaitRequests;

        /// <summary>Whether Debug.Log also prints to standard output.</summary>
        public static bool echo = true;

        /// <summary>What Application.internetReachability answers; UNITY_REACHABILITY sets it (reachable by LAN by default).</summary>
        public static NetworkReachability reachability = Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_REACHABILITY"), out NetworkReachability r) ? r : NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>What a device's static Java calls answer, by "class.method"; AndroidJavaObject answers the default otherwise.</summary>
        public static readonly Dictionary<string, object> javaStatics = new Dictionary<string, object>();

        /// <summary>Every line Debug.Log writes.</summary>
        public static event Action<string> Logged;

        internal class Invocation
        {
            public readonly MonoBehaviour owner;
            public readonly string method;
            public readonly float time;

            public Invocation(MonoBehaviour owner, string method, float time) { this.owner = owner; this.method = method; this.time = time; }
        }

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object wait;
            public float until;
            public int frame;
            public Coroutine handle;
        }

        public static void AddScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }

        public static string levelName { get { return loadedLevel < 0 ? string.Empty : scenes[loadedLevel].Key; } }

        internal static void RequestLoad(string name)
        {
            int index = scenes.FindIndex(s => s.Key == name);
            if (index < 0) Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            else pendingLevel = index;
        }

        internal static void RequestLoad(int index) { pendingLevel = index; }

        /// <summary>Makes objects as a scene file would: the fields are all set before any Awake.</summary>
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            if (building > 0) return;
            GameObject[] made = built.ToArray();
            built.Clear();
            foreach (GameObject go in made)
                if (go.inScene && go.activeInHierarchy) Wake(go, false);
        }

        /// <summary>An object outside the scene, as a prefab is, until it is instantiated.</summary>
        public static GameObject Prefab(string name) { return new GameObject(name, true); }

        public static GameObject Find(string name)
        {
            return objects.FirstOrDefault(go => go.name == name && go.inScene && go.activeInHierarchy);
        }

        public static IEnumerable<GameObject> Scene() { return objects.Where(go => go.inScene).ToArray(); }

        /// <summary>Runs an action at the start of the next frame, as a service's answer arrives later.</summary>
        public static void Later(Action action) { later.Add(action); }

        public static void PressKey(KeyCode key) { pressed.Add(key); }

        public static void Touch(params Touch[] next) { nextTouches = next; }

        public static void Click(GameObject go) { Mouse(go, "OnMouseDown", "OnMouseUp"); }

        /// <summary>Press, slide off, release.</summary>
        public static void Slide(GameObject go) { Mouse(go, "OnMouseDown", "OnMouseExit", "OnMouseUp"); }

        static void Mouse(GameObject go, params string[] events)
        {
            foreach (string e in events) go.SendMessage(e, null, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>Types into the open keyboard; it reports done after the next frame.</summary>
        public static bool Type(string text)
        {
            TouchScreenKeyboard keyboard = TouchScreenKeyboard.open;
            if (keyboard == null) return false;
            keyboard.text = text;
            keyboard.typedFrame = Time.frameCount;
            return true;
        }

        public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused); }

        /// <summary>One frame of dt seconds.</summary>
        public static void Step(float dt)
        {
            Time.Advance(dt);
            // A pressed key counts as down for this one frame only, so no key can be held across
            // several frames as it can in Unity.
            keys.Clear();
            keys.UnionWith(pressed);
            pressed.Clear();
            touches = nextTouches;
            // Touches likewise last a single frame, so a gesture spread over several frames needs
            // a Host.Touch call before each Step.
            nextTouches = new Touch[0];
            Action[] answers = later.ToArray();
            later.Clear();
            foreach (Action answer in answers)
                try { answer(); }
                catch (Exception e) { Debug.LogException(e); }

            foreach (MonoBehaviour mb in Running())
                if (!mb.started && mb.awoken && mb.enabled && !mb.destroyed) { mb.started = true; Call(mb, "Start", null); }
            // Only Update is called each frame. This loop never sends LateUpdate or FixedUpdate as
            // Unity's does.
            foreach (MonoBehaviour mb in Running())
                if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "Update", null);

            foreach (Invocation i in invokes.Where(i => i.time <= Time.time).OrderBy(i => i.time).ToArray())
            {
                invokes.Remove(i);
                if (!i.owner.destroyed) Call(i.owner, i.method, null);
            }
            foreach (Routine r in routines.ToArray())
                if (r.owner.destroyed) routines.Remove(r);
                else if (Ready(r) && !Advance(r)) routines.Remove(r);

            foreach (GameObject go in objects.Where(go => go.inScene && go.activeInHierarchy).ToArray())
                foreach (Behaviour b in go.components.OfType<Behaviour>().ToArray()) b.Tick(Time.deltaTime);
            TouchScreenKeyboard.EndFrame();
            Flush();
            if (pendingLevel >= 0) LoadNow();
        }

        /// <summary>Ends everything, kept objects too, as a fresh start of the player would.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.Where(go => go.transform.parent == null).ToArray()) Kill(go);
            objects.Clear();
            routines.Clear();
            invokes.Clear();
            doomed.Clear();
            later.Clear();
            pendingLevel = -1;
            loadedLevel = -1;
            quit = false;
            pressed.Clear();
            keys.Clear();
            Time.Reset();
            TouchScreenKeyboard.open = null;
            logCallback = null;
        }

        static void LoadNow()
        {
            int index = pendingLevel;
            pendingLevel = -1;
            foreach (GameObject go in objects.Where(go => go.transform.parent == null && !go.persistent).ToArray()) Kill(go);
            loadedLevel = index;
            Build(scenes[index].Value);
            Flush();
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            return objects.Where(go => go.inScene && go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray();
        }

        static void Broadcast(string method, object value)
        {
            foreach (MonoBehaviour mb in Running())
            {
                MethodInfo m = Method(mb.GetType(), method);
                if (m != null) Run(mb, m, value);
            }
        }

        internal static void Added(Component c)
        {
            if (building == 0 && c is MonoBehaviour && c.gameObject.inScene && c.gameObject.activeInHierarchy) Wake(c.gameObject, false);
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (building > 0 || !go.inScene) return;
            if (active) Wake(go, true);
            else Sleep(go);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.awoken || !mb.gameObject.inScene || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled && !mb.enableNotified) { mb.enableNotified = true; Call(mb, "OnEnable", null); }
            else if (!mb.enabled && mb.enableNotified) { mb.enableNotified = false; Call(mb, "OnDisable", null); }
        }

        static void Wake(GameObject go, bool children)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.destroyed || !go.activeInHierarchy) continue;
                if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake", null); }
                if (mb.enabled && !mb.enableNotified && !mb.destroyed && go.activeInHierarchy) { mb.enableNotified = true; Call(mb, "OnEnable", null); }
            }
            if (children)
                foreach (Transform child in go.transform.children.ToArray())
                    if (child.gameObject.activeSelf) Wake(child.gameObject, true);
        }

        static void Sleep(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                StopCoroutines(mb);
                if (mb.enableNotified) { mb.enableNotified = false; Call(mb, "OnDisable", null); }
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Sleep(child.gameObject);
        }

        internal static void Destroy(Object o, bool now)
        {
            if (o == null) return;
            if (!now) { if (!doomed.Contains(o)) doomed.Add(o); return; }
            if (o is GameObject go) { go.transform.parent?.children.Remove(go.transform); Kill(go); }
            else if (o is Component c) { Quit(c); c.gameObject.components.Remove(c); }
            else o.destroyed = true;
        }

        static void Flush()
        {
            while (doomed.Count > 0)
            {
                Object o = doomed[0];
                doomed.RemoveAt(0);
                Destroy(o, true);
            }
        }

        static void Kill(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) Kill(child.gameObject);
            foreach (Component c in go.components.ToArray()) Quit(c);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void Quit(Component c)
        {
            if (c is MonoBehaviour mb && !mb.destroyed)
            {
                if (mb.enableNotified) { mb.enableNotified = false; Call(mb, "OnDisable", null); }
                if (mb.awoken) Call(mb, "OnDestroy", null);
                StopCoroutines(mb);
            }
            c.destroyed = true;
        }

        internal static Object Clone(Object original, Vector3? position)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return null;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = null;
            Build(() =>
            {
                copy = Copy(source, map);
                copy.name = source.name + "(Clone)";
                if (position.HasValue) copy.transform.position = position.Value;
                // Only public fields that are not readonly are copied, with references into the
                // copied hierarchy remapped. Unlike Unity's Instantiate, private serialized fields
                // and the property values of built-in components (a sprite, a text, a material)
                // are not copied. A list field stays shared with the original.
                foreach (KeyValuePair<object, object> pair in map.ToArray())
                    if (pair.Key is Component from && !(from is Transform))
                        foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                            if (!f.IsInitOnly) f.SetValue(pair.Value, Remap(f.GetValue(from), map));
            });
            return original is Component ? (Object)map[original] : copy;
        }

        static GameObject Copy(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name);
            go.SetActive(source.activeSelf);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components.ToArray())
                if (!(c is Transform) && !c.destroyed) map[c] = go.AddComponent(c.GetType());
            foreach (Transform child in source.transform.children.ToArray())
                Copy(child.gameObject, map).transform.parent = go.transform;
            return go;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value != null && map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Object[] array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array[i], map), i);
                return copy;
            }
            return value;
        }

        /// <summary>Calls a message on every script of the object; true when one had it.</summary>
        internal static bool Send(GameObject go, string method, object value)
        {
            bool received = false;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                MethodInfo m = mb.destroyed ? null : Method(mb.GetType(), method);
                if (m == null) continue;
                received = true;
                Run(mb, m, value);
            }
            return received;
        }

        static void Call(MonoBehaviour mb, string method, object value)
        {
            MethodInfo m = Method(mb.GetType(), method);
            if (m != null) Run(mb, m, value);
        }

        static void Run(MonoBehaviour mb, MethodInfo m, object value)
        {
            try { m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        /// <summary>The most derived method of that name with at most one parameter, public or private.</summary>
        static MethodInfo Method(Type type, string name)
        {
            string key = type.FullName + "." + name;
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return methods[key] = found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body, handle = new Coroutine() };
            if (Advance(r)) routines.Add(r);
            return r.handle;
        }

        internal static void StopCoroutines(MonoBehaviour owner) { routines.RemoveAll(r => r.owner == (object)owner); }

        static bool Advance(Routine r)
        {
            try
            {
                if (!r.body.MoveNext()) { r.handle.done = true; return false; }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                r.handle.done = true;
                return false;
            }
            r.wait = r.body.Current;
            r.frame = Time.frameCount;
            if (r.wait is WaitForSeconds w) r.until = Time.time + w.seconds;
            return true;
        }

        static bool Ready(Routine r)
        {
            if (r.wait is WaitForSeconds) return Time.time >= r.until;
            if (r.wait is Coroutine c) return c.done;
            if (r.wait is WWW www)
            {
                if (awaitRequests) www.Wait();
                return www.isDone;
            }
            // Any other yielded value, null included, resumes in a later frame, while Unity
            // resumes WaitForEndOfFrame within the same frame.
            return Time.frameCount > r.frame;
        }

        internal static void Emit(string message, string stack, LogType type)
        {
            if (echo) Console.WriteLine(message);
            Logged?.Invoke(message);
            logCallback?.Invoke(message, stack, type);
        }
    }
}
