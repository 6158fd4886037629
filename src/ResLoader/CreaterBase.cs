using System;
using UnityEngine;

namespace UnityCommon.ResLoader
{
    /// <summary>
    /// Loads what a path-list head names for the object m_root: a built-in resource, or a stream or
    /// download through WWW. An unknown head or a failed load gives false to m_action.
    /// </summary>
    public abstract class CreaterBase
    {
        protected bool m_isUsing = true;
        protected GameObject m_root;
        protected Action<bool> m_action;

        protected CreaterBase(string resourceName, GameObject root, Action<bool> action)
        {
            m_root = root;
            m_action = action;

            ResourceFileInfo fileInfo = ResourcePathHelper.GetPath(resourceName);
            if (fileInfo == null)
            {
                LoadError(null, null);
            }
            else if (fileInfo.Type == ResourceType.Type_Resource)
            {
                ResourceSystem.CreateResource<ResourceCreater, ResourceLoader>(fileInfo.Path, ResourceLoadSuccess, LoadError, null);
            }
            else
            {
                ResourceSystem.CreateResource<WWWCreater, WWWLoader>(fileInfo.Path, WWWLoadSuccess, LoadError, null);
            }
        }

        /// <summary>
        /// Results that arrive after this are no longer wanted.
        /// </summary>
        public void NoUsed()
        {
            m_isUsing = false;
        }

        protected abstract void ResourceLoadSuccess(ResourceCreater creater, System.Object o);

        protected abstract void WWWLoadSuccess(WWWCreater creater, System.Object o);

        private void LoadError(System.Object creater, System.Object o)
        {
            if (m_action != null)
            {
                m_action(false);
            }
        }
    }
}
