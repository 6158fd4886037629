/*
 * Owns one loader of type U for a URL and the callbacks waiting on it. LoaderManager calls Work
 * every frame: the loader is updated until it finishes, then each queued requirement gets DoError
 * or DoSuccess once and the queue is cleared. A finished loader that was marked unused sets
 * IsNeedDelete, which makes LoaderManager release and drop the worker.
 */
using System.Collections;
using System.Collections.Generic;

namespace UnityCommon.ResLoader  
{
	public class LoaderWorker<U> : IWorkBase where U : LoaderBase,new()
    {
        private U m_loader = null;

        private ArrayList m_requirementList;

        private Dictionary<string, DataCreaterBase<U>> m_creater;
 
        private bool m_isDone;
        private bool m_isNeedDelete;

        public LoaderWorker(string url)
        {
            // Init starts loading as soon as the worker is created, before the worker enters
            // LoaderManager's table.
            m_loader = new U();
            m_loader.SetUrlOrPath(url);
            m_loader.Init();

            m_requirementList = new ArrayList();
            m_creater = new Dictionary<string, DataCreaterBase<U>>();
        }

        public void AddCreater(LoaderRequirement<U>.LoaderSuccess success, LoaderRequirement<U>.LoaderError error,object obj = null)
        {
            if (m_requirementList != null)
            {
                m_requirementList.Add(new LoaderRequirement<U>(success, error, obj));
            }
        }

        public void Work()
        {
            // Update is called only until the loader finishes; after that, the branch below
            // decides the outcome.
            if(m_loader.IsFinish() == false)
            {
                m_loader.Update();
            }
            else
            {
                // This check comes before the callbacks, so a loader marked unused drops any
                // requirement still queued.
                if(m_loader.IsNoUse() == true)
                {
                    m_isNeedDelete = true;
                    return;
                }

                // Requirements added after the result fire on the next Work. Error is checked
                // first, and if neither IsError nor IsDone holds, the queue is kept.
                if (m_requirementList.Count > 0)
                {
                    if(m_loader.IsError())
                    {
                        int tCount = m_requirementList.Count;
                        for(int i = 0;i < tCount;i++)
			            {
                            IRequirement tRequirement = m_requirementList[i] as IRequirement;
                            tRequirement.DoError();
                        }
                        m_requirementList.Clear();
                        m_isDone = true;
                    }
				    else if(m_loader.IsDone())
				    {
                        int tCount = m_requirementList.Count;
                        for (int i = 0; i < tCount; i++)
                        {
                            IRequirement tRequirement = m_requirementList[i] as IRequirement;
                            tRequirement.DoSuccess();
                        }
                        m_requirementList.Clear();
                        m_isDone = true;
				    }
                }
            }
        }

        public bool IsNeedDelete()
        {
            return m_isNeedDelete;
        }

        public void NoUse()
        {
            m_loader.NoUse();
        }

        public void Release()
        {
            m_loader.Release();
        }

        public U GetData()
        {
            return m_loader;
        }

        /// <summary>
        /// Returns the loader's usage count, or 0 when there is no loader.
        /// </summary>
        public int GetCount()
        {
            if(m_loader != null)
            {
                return m_loader.GetCount();
            }
            return 0;
        }
    }
}
