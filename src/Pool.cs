/*
 * Generic object pool over a stack: Spawn pops a free object or calls Create when none is left,
 * and Free pushes the object back. Subclasses decide what showing and hiding an object means.
 */
using System.Collections.Generic;


namespace UnityCommon
{
    public abstract class Pool<T> : IPool where T : class
    {
        protected Stack<T> m_data;

        public Pool()
        {
            m_data = new Stack<T>();
        }

        /// <summary>
        /// 创建对象，如果没有可用对象
        /// </summary>
        /// <returns></returns>
        protected abstract T Create();
        /// <summary>
        /// 回收对象
        /// </summary>
        /// <param name="t"></param>
        protected abstract void Hide(T t);
        /// <summary>
        /// 得到对象
        /// </summary>
        /// <param name="t"></param>
        protected abstract void Show(T t);

        /// <summary>
        /// Show runs on new and reused objects alike. Example: after Free(a) then Free(b), three
        /// Spawns return b, then a, then a newly created object.
        /// </summary>
        public T Spawn()
        {
            T t = default(T);
            if (m_data.Count == 0)
            {
                t = Create();
            }
            else
            {
                t = m_data.Pop();
            }
            Show(t);
            return t;
        }

        /// <summary>
        /// Null is ignored. The object is pushed before Hide runs, and freeing the same object
        /// twice pushes it twice.
        /// </summary>
        public void Free(T t)
        {

            if (t != null)
            {
                m_data.Push(t);
                Hide(t);
            }
        }

        public virtual void Clear()
        {

        }
    }



    public class PoolObjectBase
    {
        public void Free()
        {
        }
    }
}
