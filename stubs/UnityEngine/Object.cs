// Stand-in for the Unity 4 engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and ScriptableObject. Headless; Host.cs runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Equality and bool treat a destroyed object as null here, as in Unity, but only once
    /// Host.Destroy has set destroyed.
    /// </summary>
    public class Object
    {
        static int lastId;
        readonly int id = ++lastId;
        internal bool destroyed;
        string objectName = string.Empty;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public int GetInstanceID() { return id; }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        /// <summary>A destroyed object compares equal to null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool anull = (object)a == null || a.destroyed;
            bool bnull = (object)b == null || b.destroyed;
            if (anull || bnull) return anull && bnull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !(o == null); }

        public override bool Equals(object o) { return this == (o as Object); }

        public override int GetHashCode() { return id; }

        public static Object Instantiate(Object original) { return Host.Clone(original, null); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Host.Clone(original, position); }

        public static void Destroy(Object o) { Host.Destroy(o, false); }

        public static void DestroyImmediate(Object o) { Host.Destroy(o, true); }

        public static void DestroyObject(Object o) { Host.Destroy(o, false); }

        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            if (go) go.root.persistent = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool asset;
        internal bool persistent;
        bool active = true;

        public Transform transform { get; }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            this.asset = asset;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Host.objects.Add(this);
            if (Host.building > 0) Host.built.Add(this);
        }

        internal GameObject root { get { return transform.parent == null ? this : transform.parent.gameObject.root; } }

        internal bool inScene { get { return !root.asset && !destroyed; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Host.ActiveChanged(this, value);
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Host.Added(c);
            return c;
        }

        public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }

        public T[] GetComponents<T>() where T : class { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

        /// <summary>Inactive objects get no messages.</summary>
        public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!(activeInHierarchy && Host.Send(this, method, value)) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + method + " has no receiver!");
        }

        public void BroadcastMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Broadcast(method, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + method + " has no receiver!");
        }

        bool Broadcast(string method, object value)
        {
            if (!activeInHierarchy) return false;
            bool received = Host.Send(this, method, value);
            foreach (Transform child in transform.children.ToArray())
                received |= child.gameObject.Broadcast(method, value);
            return received;
        }

        /// <summary>
        /// This stub adds only a MeshRenderer, while Unity's primitives also get a MeshFilter and a
        /// collider.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshRenderer>();
            return go;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public Renderer renderer { get { return gameObject.renderer; } }

        public Rigidbody rigidbody { get { return gameObject.rigidbody; } }

        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }

        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }

        public T[] GetComponents<T>() where T : class { return gameObject.GetComponents<T>(); }

        public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessage(method, value, options); }

        public void BroadcastMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.BroadcastMessage(method, value, options); }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            // Only the parent's position is added here, while Unity also applies the parent's
            // rotation and scale.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            // Setting parent keeps localPosition here, so the world position moves with the new
            // parent, while Unity keeps the world position.
            set
            {
                bool was = gameObject.activeInHierarchy;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                if (was != gameObject.activeInHierarchy) Host.ActiveChanged(gameObject, !was);
            }
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                EnabledChanged();
            }
        }

        internal virtual void EnabledChanged() { }

        /// <summary>Called by the host once a frame for engine components (Animator).</summary>
        internal virtual void Tick(float dt) { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableNotified;

        internal override void EnabledChanged() { Host.EnabledChanged(this); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }

        public void StopAllCoroutines() { Host.StopCoroutines(this); }

        public void Invoke(string method, float time) { Host.invokes.Add(new Host.Invocation(this, method, Time.time + time)); }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }

        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min, max;

        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public class UnityException : Exception
    {
        public UnityException() { }

        public UnityException(string message) : base(message) { }
    }
}
