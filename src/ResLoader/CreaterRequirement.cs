/*
 * Stores one caller's success and error callbacks together with the creater they belong to and a
 * user object, so DataCreaterBase can invoke them once its load has ended.
 */
using System;

namespace UnityCommon.ResLoader
{
    public class CreaterRequirement<T, U> : IRequirement where T : IDataCreaterBase,new() where U : LoaderBase,new()
    {

        public Action<T, System.Object> m_success;
        public Action<T, System.Object> m_error;

        private T m_t;

        private System.Object m_o;

        public CreaterRequirement(T t,Action<T, System.Object> suc, Action<T, System.Object> error, System.Object o)
        {
            m_t = t;
            m_o = o;

            m_success = suc;
            m_error = error;
        }

        /// <summary>
        /// Null callbacks are skipped; each call passes the creater and user object that were given
        /// at construction.
        /// </summary>
        public void DoSuccess()
        {
            if (m_success != null)
            {
                m_success(m_t, m_o);
            }
        }

        public void DoError()
        {
            if (m_error != null)
            {
                m_error(m_t, m_o);
            }
        }
    }
}
