/*
 * Holds one success callback and one error callback with a user object for a LoaderWorker, which
 * calls DoSuccess or DoError once its loader has finished.
 */
namespace UnityCommon.ResLoader
{
	public class LoaderRequirement<U> : IRequirement where U : LoaderBase
    {

        /// <summary>
        /// Both delegates receive only the user object, not the loader.
        /// </summary>
        public delegate void LoaderSuccess(object userInfo);
        public delegate void LoaderError(object userInfo);

        public LoaderSuccess m_successFun;
        public LoaderError   m_errorFun;

        public object m_userInfo;

        public LoaderRequirement(LoaderSuccess success, LoaderError error,object o = null)
        {
            m_successFun = success;
            m_errorFun = error;

            m_userInfo = o;
        }

        /// <summary>
        /// A null callback is skipped.
        /// </summary>
        public void DoSuccess()
        {
            if(m_successFun != null)
            {
                m_successFun(m_userInfo);
            }
        }

        public void DoError()
        {
            if (m_errorFun != null)
            {
                m_errorFun(m_userInfo);
            }
        }
    }
}
