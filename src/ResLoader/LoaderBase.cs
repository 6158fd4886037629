/*
 * Base for the loaders that LoaderWorker drives. It holds the URL or path, a finished flag that
 * subclasses set in Update, a no-longer-used flag and a usage count. LoaderWorker calls Update
 * until IsFinish is true, then reads IsError and IsDone to choose which callbacks to run. It
 * deletes the worker once NoUse has been called.
 */
using UnityEngine;

namespace UnityCommon.ResLoader
{
	public abstract class LoaderBase 
    {
        public LoaderBase(string urlOrPath)
        {
            SetUrlOrPath(urlOrPath);
            m_count = 0;
        }

        /// <summary>
        /// Used by new() in LoaderWorker, which then sets the path with SetUrlOrPath before calling
        /// Init.
        /// </summary>
        public LoaderBase()
        {
        }

        public void SetUrlOrPath(string urlOrPath)
        {
            m_urlOrPath = urlOrPath;
        }

        public abstract void Init();
        public abstract void Update();
        public abstract void Release();

		/// <summary>
		/// Means only that loading has stopped; IsDone and IsError tell success from failure.
		/// </summary>
		public bool IsFinish()
		{
			return m_isDone;
		}
        public abstract bool IsDone();
        public abstract bool IsError();

        public string GetUrlOrPath()
        {
            return m_urlOrPath;
        }

        /// <summary>
        /// Once set, the worker is flagged for deletion on its first Work after loading finishes.
        /// </summary>
        public void NoUse()
        {
            m_isNoUse = true;
        }

        public bool IsNoUse()
        {
            return m_isNoUse;
        }

        /// <summary>
        /// The count is read by GetLoaderCount and LoaderManager.RemoveNoUseLoader, which mark a
        /// loader as unused when it is zero.
        /// </summary>
        public void AddCount()
        {
            m_count ++;
        }

        public void SubCount()
        {
            m_count--;
        }

        public int GetCount()
        {
            return m_count;
        }

        protected string m_urlOrPath = "";

        protected bool m_isDone = false;
        protected bool m_isNoUse = false;

        private int m_count;
    }
}
