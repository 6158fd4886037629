/*
 * State of one data creater bound to one path. CreaterLoader registers Success and Error with
 * LoaderManager and keeps the loader it returns, and AddRequirement queues caller callbacks. Do,
 * called on each fixed update by DataCreaterManager, moves queued requirements into the active
 * list. Once the loader has reported, Do fires each active requirement's success or error and
 * empties the list. Because the done flags stay set, requirements added after completion are
 * served on a later Do.
 */
using System.Collections.Generic;
using UnityEngine;
namespace UnityCommon.ResLoader  
{
    public abstract class DataCreaterBase<T> : IDataCreaterBase where T : LoaderBase,new()
    {
        protected T m_loader = null;

        protected string m_path = "";

        protected bool m_isDone;
        protected bool m_isSuccess;

        /// <summary>
        /// Requirements waiting for the load result; emptied after they fire.
        /// </summary>
        protected List<IRequirement> m_list;

        /// <summary>
        /// New requirements land here first and join m_list at the start of the next Do, so the
        /// list that fires is not changed while it is being read.
        /// </summary>
        protected List<IRequirement> m_willAdd;

        protected DataCreaterBase()
        {
            m_list = new List<IRequirement>();
            m_willAdd = new List<IRequirement>();

            m_isDone = false;
        }

        /// <summary>
        /// Sets the path that CreaterLoader and Release use, so it has to run before both.
        /// </summary>
        public virtual void Init(string path)
        {
            m_path = path;
        }

        public int GetLoaderCount()
        {
            if (m_loader != null)
            {
                return m_loader.GetCount();
            }
            return 0;
        }

        /// <summary>
        /// Counts only requirements still queued, not those already moved to m_list;
        /// DataCreaterManager treats zero here plus a loader count of zero as unused.
        /// </summary>
        public int GetRequirementCount()
        {
            if (m_willAdd == null)
            {
                return 0;
            }
            return m_willAdd.Count;
        }

        /// <summary>
        /// this as U is null unless this object really is a U; DataCreaterManager passes the
        /// creater's own type.
        /// </summary>
        public void AddRequirement<U>(System.Action<U, System.Object> success, System.Action<U, System.Object> error, System.Object o) where U : DataCreaterBase<T>,new()
        {
            IRequirement tRequirement = new CreaterRequirement<U,T>(this as U, success, error, o);
            m_willAdd.Add(tRequirement);
        }

        /// <summary>
        /// Passed to the loader as its callbacks. They only set flags, and the caller callbacks run
        /// later in Do.
        /// </summary>
        protected void Success(System.Object o)
        {
            m_isSuccess = true;
            m_isDone = true;
        }

        protected void Error(System.Object o)
        {
            m_isDone = true;
            m_isSuccess = false;
        }

        /// <summary>
        /// LoaderManager keeps one worker per path, so creaters for the same path get the same
        /// loader.
        /// </summary>
        public void CreaterLoader()
        {
            m_loader = LoaderManager.GetInstance().AddLoader<T>(m_path, Success, Error, null);
        }

        public bool IsDone()
        {
            return m_isDone;
        }
        
        /// <summary>
        /// Removes and releases the worker for this path in LoaderManager, which holds the one
        /// loader used by every creater of that path.
        /// </summary>
        public virtual void Release()
        {
            LoaderManager.GetInstance().RemoveLoader(m_path);
        }

        public T GetLoader()
        {
            return m_loader;
        }

        /// <summary>
        /// Example: two requirements added while loading sit in m_list; after the loader calls
        /// Error, the next Do runs DoError on both and clears the list. A requirement added
        /// afterwards joins on the following Do and fires at once, because m_isDone stays true.
        /// </summary>
        public void Do()
        {            
            if (m_willAdd.Count > 0)
            {
                int tCount = m_willAdd.Count;
                for(int i = 0;i < tCount;i ++)
                {
                    m_list.Add(m_willAdd[i]);
                }
                m_willAdd.Clear();
            }
            if(m_isDone)
            {
                int tCount = m_list.Count;
                if(tCount > 0)
                {
                    if(m_isSuccess)
                    {
                        for(int i = 0;i < tCount; i ++)
                        {
                            m_list[i].DoSuccess();
                        }
                    }
                    else
                    {
                        for(int i = 0;i < tCount; i ++)
                        {
                            m_list[i].DoError();
                        }
                    }
                    m_list.Clear();
                }
            }
        }
    }
}
