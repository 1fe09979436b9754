// Stand-in for the Unity engine, written from what the game calls: objects, game objects,
// components and the transform hierarchy. Not Unity's code; see README.md.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object {
        public string name;
        internal bool destroyed;

        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        // A destroyed object compares equal to null and tests false, as in Unity.
        public static implicit operator bool(Object o) { return Alive(o); }
        public static bool operator ==(Object a, Object b) { return Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true; }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        internal Object Copy() { return (Object)MemberwiseClone(); }

        public static Object[] FindObjectsOfType(Type type) {
            return PlayerLoop.live.Where(c => type.IsInstanceOfType(c)).ToArray();
        }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

        // Done at the end of the frame.
        public static void Destroy(Object obj) { PlayerLoop.destroying.Add((GameObject)obj); }

        /// <summary>
        /// Only a GameObject may be passed here, because any other object fails the cast; Unity
        /// also accepts a component and keeps its GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { ((GameObject)target).kept = true; }

        /// <summary>
        /// Only a Material or a GameObject can be copied here, because anything else fails the
        /// cast; Unity's Instantiate also takes a component.
        /// </summary>
        public static Object Instantiate(Object original) {
            if (original is Material material)
                return new Material(material);
            return PlayerLoop.Clone((GameObject)original);
        }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public Transform transform { get; }

        public GameObject(string name) {
            this.name = name;
            PlayerLoop.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType) {
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(required.m_Type0) == null)
                    AddComponent(required.m_Type0);
            var component = (Component)Activator.CreateInstance(componentType);
            component.gameObject = this;
            components.Add(component);
            PlayerLoop.Added(component);
            return component;
        }

        // Also finds subclasses of the type asked for.
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

        public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }

        // This object first, then its children depth first.
        public Component GetComponentInChildren(Type type) {
            Component found = GetComponent(type);
            foreach (Transform child in transform.children)
                if (found == null)
                    found = child.gameObject.GetComponentInChildren(type);
            return found;
        }

        // A receiver is any component method of that name taking one argument.
        bool Deliver(string methodName, object value, bool toChildren) {
            bool sent = false;
            foreach (Component c in components.ToArray())
                sent |= PlayerLoop.Send(c, methodName, value);
            if (toChildren)
                foreach (Transform child in transform.children.ToArray())
                    sent |= child.gameObject.Deliver(methodName, value, true);
            return sent;
        }

        public void SendMessage(string methodName, object value) {
            if (!Deliver(methodName, value, false))
                Debug.Log("SendMessage " + methodName + " has no receiver!");
        }

        // Only DontRequireReceiver is ever asked for.
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) {
            Deliver(methodName, parameter, true);
        }
    }

    public class Component : Object {
        internal bool started;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : class { return gameObject.GetComponentInChildren(typeof(T)) as T; }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) {
            gameObject.BroadcastMessage(methodName, parameter, options);
        }
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
    }

    public class ScriptableObject : Object {
        // The type is looked up by name in every loaded assembly; Awake and OnEnable run at once.
        public static ScriptableObject CreateInstance(string className) {
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null);
            if (type == null)
                return null;
            var instance = (ScriptableObject)Activator.CreateInstance(type);
            PlayerLoop.Send(instance, "Awake");
            PlayerLoop.Send(instance, "OnEnable");
            return instance;
        }
    }

    // World position and rotation follow the parent chain; scale is not passed on to children.
    public class Transform : Component {
        Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        // Keeps the world position and rotation, as Unity's parent setter does.
        public Transform parent {
            get { return m_Parent; }
            set {
                Vector3 p = position;
                Quaternion r = rotation;
                if (m_Parent != null)
                    m_Parent.children.Remove(this);
                m_Parent = value;
                if (value != null)
                    value.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Vector3 position {
            get { return m_Parent == null ? localPosition : m_Parent.position + m_Parent.rotation * localPosition; }
            set { localPosition = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * (value - m_Parent.position); }
        }

        public Quaternion rotation {
            get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
            set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) {
            Quaternion turn = Quaternion.Euler(eulers.x, eulers.y, eulers.z);
            if (relativeTo == Space.Self)
                localRotation = localRotation * turn;
            else
                rotation = turn * rotation;
        }
    }

    /// <summary>
    /// Unity's RequireComponent also has constructors for two and three types; this one takes a
    /// single type, and AddComponent reads only m_Type0.
    /// </summary>
    public class RequireComponent : Attribute {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public class HideInInspector : Attribute {
    }

    public enum SendMessageOptions { DontRequireReceiver }

    public enum Space { World, Self }
}
