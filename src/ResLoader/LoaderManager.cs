/*
 * Keeps one LoaderWorker per URL in a persistent component and advances all of them every frame.
 * AddLoader either attaches a new callback pair to the worker already held for a URL or creates a
 * worker in m_willAdd. Update moves waiting workers into m_table, calls Work on each, and releases
 * and removes those that ask to be deleted. RemoveLoader releases at once, while RemoveNoUseLoader
 * and Clear only mark workers for a later Update.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

using UnityCommon.SingleInstance;
using UnityCommon.DebugTools;

namespace UnityCommon.ResLoader
{
	public class LoaderManager : MonoSingleInstanceDontDestroy<LoaderManager> 
	{
        /// <summary>
        /// New workers wait in m_willAdd until the next Update, so an AddLoader made from a
        /// callback inside Work does not change m_table while Update loops over it.
        /// </summary>
        private Hashtable m_table;
        private Hashtable m_willAdd;

        /// <summary>
        /// Keys of workers to delete, collected during the loop and removed after it, since a
        /// Hashtable cannot be changed inside its foreach.
        /// </summary>
        private List<object> m_noUseList;

        /// <summary>
        /// The callbacks run from the worker's Work after the loader finishes. The returned loader
        /// is the shared one, so two calls for one URL get the same object.
        /// </summary>
        public U AddLoader<U>(string url,LoaderRequirement<U>.LoaderSuccess success,LoaderRequirement<U>.LoaderError error,object obj) where U : LoaderBase,new()
        {
            LoaderWorker<U> worker = null;
            // A worker asked for earlier this frame still waits in m_willAdd and is shared too.
            if (m_table.ContainsKey(url) || m_willAdd.ContainsKey(url))
            {
                worker = (m_table[url] ?? m_willAdd[url]) as LoaderWorker<U>;
                worker.AddCreater(success,error,obj);
            }
            else
            {
                worker = new LoaderWorker<U>(url);
                worker.AddCreater(success,error,obj);
                m_willAdd.Add (url,worker);
            }
            return worker.GetData();
        }

        /// <summary>
        /// Releases and drops the worker at once, with any callbacks still queued on it; a worker
        /// still waiting in m_willAdd is not found.
        /// </summary>
        public void RemoveLoader(string url)
        {
            if(m_table.ContainsKey(url))
            {
                IWorkBase worker = m_table[url] as IWorkBase;
                worker.Release();
                m_table.Remove(url);
            }
        }

        /// <summary>
        /// Removes nothing itself: workers whose count is zero are marked, and a later Update
        /// deletes those whose loader has finished.
        /// </summary>
        public void RemoveNoUseLoader()
        {
            foreach (DictionaryEntry tPair in m_table)
            {
                IWorkBase tWorkBase = tPair.Value as IWorkBase;
                if(tWorkBase.GetCount() == 0)
                {
                    tWorkBase.NoUse();
                    DebugHelper.Log(DebugTypeEnum.ResourseLog,"remove loader");
                }
            }
        }

        /// <summary>
        /// Marks every worker as unused; each one is removed by a later Update once its loader has
        /// finished.
        /// </summary>
        public void Clear()
        {
            foreach (DictionaryEntry tPair in m_table)
            {
                IWorkBase tWorkBase = tPair.Value as IWorkBase;
                tWorkBase.NoUse();
            }
        }

        void Awake()
        {
            m_table = new Hashtable();
            m_willAdd = new Hashtable();

            m_noUseList = new List<object>();
        }

        void Update()
        {
            // A worker requested since the last Update joins the table here and gets its first
            // Work in the same pass.
            if (m_willAdd.Count > 0)
            {
                foreach (DictionaryEntry pair in m_willAdd)
                {
                    m_table.Add(pair.Key, pair.Value);
                }
                m_willAdd.Clear();
            }

            foreach (DictionaryEntry pair in m_table)
            {
                IWorkBase work = pair.Value as IWorkBase;
                work.Work();
                
                if (work.IsNeedDelete())
                {
                    work.Release();
                    m_noUseList.Add(pair.Key);
                }
            }

            foreach (var url in m_noUseList)
            {
                m_table.Remove(url);
            }
            m_noUseList.Clear();
        }

        /// <summary>
        /// Releases every loader still in the table when the component is destroyed.
        /// </summary>
        void OnDestroy()
        {
            foreach (DictionaryEntry pair in m_table)
            {
                IWorkBase work = pair.Value as IWorkBase;
                work.Release();
            }
            m_table.Clear();
        }
	}
}
