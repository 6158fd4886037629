// A stand-in of Unity's engine (UnityEngine), not the engine: objects, components and scene
// parts with only the members that UnityCommon calls, so that it builds and runs outside Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_destroyed;

        public string name { get; set; }

        public static void Destroy(Object obj)
        {
            DestroyImmediate(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj != null)
            {
                obj.OnDestroyed();
            }
        }

        internal virtual void OnDestroyed()
        {
            m_destroyed = true;
        }

        /// <summary>
        /// A GameObject is copied without components (assets here have none); any other object is
        /// copied member by member.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            Object copy = original is GameObject ? new GameObject() : (Object)original.MemberwiseClone();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        /// <summary>
        /// Every live component of type T, for the host to look at.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Component.s_live.OfType<T>().ToArray();
        }

        /// <summary>
        /// There is one scene here and it is never unloaded, so every object already stays.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        /// <summary>
        /// As in Unity, a destroyed object equals null.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aIsNull = ReferenceEquals(a, null) || a.m_destroyed;
            bool bIsNull = ReferenceEquals(b, null) || b.m_destroyed;
            if (aIsNull || bIsNull)
            {
                return aIsNull && bIsNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class GameObject : Object
    {
        private readonly List<Component> m_components = new List<Component>();

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.m_gameObject = this;
        }

        public Transform transform { get; private set; }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// A MonoBehaviour's Awake runs before this returns.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T), true);
            component.m_gameObject = this;
            m_components.Add(component);
            Component.s_live.Add(component);
            if (component is MonoBehaviour)
            {
                EngineLoop.Send(component, "Awake");
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in m_components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Takes its children and its components with it.
        /// </summary>
        internal override void OnDestroyed()
        {
            foreach (Transform child in transform.m_children.ToArray())
            {
                DestroyImmediate(child.gameObject);
            }
            foreach (Component component in m_components.ToArray())
            {
                DestroyImmediate(component);
            }
            transform.parent = null;
            base.OnDestroyed();
        }

        internal void RemoveComponent(Component component)
        {
            m_components.Remove(component);
        }
    }

    public class Component : Object
    {
        /// <summary>
        /// Every component not yet destroyed, in the order they were added.
        /// </summary>
        internal static readonly List<Component> s_live = new List<Component>();

        internal GameObject m_gameObject;

        /// <summary>
        /// As in Unity, a destroyed component can't be asked for its object.
        /// </summary>
        public GameObject gameObject
        {
            get
            {
                if (m_destroyed)
                {
                    throw new InvalidOperationException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
                }
                return m_gameObject;
            }
        }

        public Transform transform
        {
            get { return m_gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        internal override void OnDestroyed()
        {
            if (this is MonoBehaviour)
            {
                EngineLoop.Send(this, "OnDestroy");
            }
            m_gameObject.RemoveComponent(this);
            s_live.Remove(this);
            base.OnDestroyed();
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        private Transform m_parent;

        internal readonly List<Transform> m_children = new List<Transform>();

        public Vector3 position { get; set; }

        public Transform parent
        {
            get { return m_parent; }
            set
            {
                if (!ReferenceEquals(m_parent, null))
                {
                    m_parent.m_children.Remove(this);
                }
                m_parent = value;
                if (!ReferenceEquals(value, null))
                {
                    value.m_children.Add(this);
                }
            }
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The first camera not yet destroyed.
        /// </summary>
        public static Camera main
        {
            get { return s_live.Find(component => component is Camera) as Camera; }
        }
    }

    public class AudioListener : Behaviour
    {
    }
}
