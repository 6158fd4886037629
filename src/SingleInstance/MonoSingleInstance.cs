/*
 * Three MonoBehaviour singleton bases, each keeping one static instance per T. MonoSingleInstance
 * records the component in Awake and, if none exists when asked, creates a GameObject named after
 * T. MonoSingleInstanceNoCreate only records the component in Awake and returns null before then.
 * The DontDestroy variant marks the instance's object to survive scene loads each time it is
 * fetched.
 */
using UnityEngine;

namespace UnityCommon.SingleInstance
{
    public class MonoSingleInstance<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T s_instance = null;
        void Awake()
        {
            // A later Awake overwrites the stored instance, so the most recently awakened copy
            // wins and no duplicate is destroyed.
            s_instance = this.GetComponent<T>();
        }

        public static T GetInstance()
        {
            // A destroyed component compares equal to null under Unity's overloaded ==, so a new
            // object is created in its place.
            if (s_instance == null)
            {
                GameObject newObj = new GameObject();
                s_instance = newObj.AddComponent<T>();
                newObj.name = typeof(T).Name;
            }
            return s_instance;
        }

        public static T instance
        {
            get
            {
                return GetInstance();
            }
        }
    }

    public class MonoSingleInstanceNoCreate<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T s_instance = null;
        protected virtual void Awake()
        {
            s_instance = this.GetComponent<T>();
            // If this GameObject has no T component, one is added so that the static reference is
            // filled.
            if (s_instance == null)
            {
                s_instance = this.gameObject.AddComponent<T>();
            }
        }

        public static T GetInstance()
        {
            return s_instance;
        }
    
        public static T instance
        {
            get
            {
                return GetInstance();
            }
        }
    }

    /// <summary>
    /// Like MonoSingleInstance, and the object is kept across scene loads.
    /// </summary>
    public class MonoSingleInstanceDontDestroy<T> : MonoSingleInstance<T> where T : MonoBehaviour
    {
        public static new T GetInstance()
        {
            T t = MonoSingleInstance<T>.GetInstance();
            // This runs on every fetch, not only when the object is first created.
            DontDestroyOnLoad(t.gameObject);
            return t;
        }

        public static new T instance
        {
            get
            {
                return GetInstance();
            }
        }
    }
}
