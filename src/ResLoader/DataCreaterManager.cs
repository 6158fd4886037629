/*
 * Registry of data creaters keyed by path, so every request for the same path shares one creater
 * and one load. CreateDataCreater builds and starts a creater the first time a path appears and
 * queues the caller's callbacks on it. FixedUpdate then runs each creater's Do, which delivers the
 * results. The Del methods and Clear release creaters and remove them from the table.
 */
using System;
using System.Collections.Generic;

using UnityCommon.SingleInstance;
using UnityCommon.DebugTools;

namespace UnityCommon.ResLoader  
{
    public class DataCreaterManager : MonoSingleInstanceDontDestroy<DataCreaterManager>
    {
        private Dictionary<string, IDataCreaterBase> m_table;

        public DataCreaterManager()
        {
            m_table = new Dictionary<string, IDataCreaterBase>();
        }

        /// <summary>
        /// Example: two calls for the same path create one creater and one loader; both callers'
        /// actions then run from the same Do.
        /// </summary>
        public T CreateDataCreater<T,U>(string path, Action<T, System.Object> success, Action<T, System.Object> error, System.Object o) where T : DataCreaterBase<U>,new() where U : LoaderBase,new()
        {
            T t = null;
            if (m_table.ContainsKey(path))
            {
                t = m_table[path] as T;
            }
            else
            {
                t = new T();
                t.Init(path);
                t.CreaterLoader();
                m_table.Add(path, t);
            }
            t.AddRequirement<T>(success, error, o);
            return t;
        }

        public void DelDataCreater(string path)
        {
            if(m_table.ContainsKey(path))
            {
				m_table[path].Release();
                m_table.Remove(path);
				DebugHelper.Log(DebugTypeEnum.ResourseLog,"remove resource name is = ; " + path);
            }
        }

        /// <summary>
        /// A creater counts as unused when its loader count is zero or below and nothing is queued.
        /// Keys are gathered first and removed after the loop because changing the dictionary
        /// inside its foreach would throw. Unused assets are unloaded afterwards so released
        /// resources can be freed.
        /// </summary>
        public void DelNoUseCreater()
        {
            List<string> tDel = new List<string>();
            foreach (KeyValuePair<string,IDataCreaterBase> tPair in m_table)
            {
                if(tPair.Value.GetLoaderCount() <= 0 && tPair.Value.GetRequirementCount() == 0)
                {                   
                    tPair.Value.Release();
                    tDel.Add(tPair.Key);
					DebugHelper.Log(DebugTypeEnum.ResourseLog,"remove resource name is = ; " + tPair.Key);
                }
            }

            foreach(string url in tDel)
            {
                m_table.Remove(url);
            }

            UnityEngine.Resources.UnloadUnusedAssets();
        }

        public void Clear()
        {
            foreach (KeyValuePair<string, IDataCreaterBase> tPair in m_table)
            {
                tPair.Value.Release();
            }
            m_table.Clear();
        }

        public void FixedUpdate()
        {
            // Iterates over a copy of the values so that callbacks fired by Do can add or remove
            // creaters without breaking the enumeration.
            List<IDataCreaterBase> tValues = new List<IDataCreaterBase>(m_table.Values);
            foreach (IDataCreaterBase item in tValues)
            {
                if (item != null)
                {
                    item.Do();
                }
            }
        }
    }
}
