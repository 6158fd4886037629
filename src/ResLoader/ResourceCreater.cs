/*
 * Data creater over a ResourceLoader that reads the loaded asset once, caches it, and hands it out
 * either as a new GameObject instance or cast to a requested type. Its Release overrides the base
 * version and only drops the cached reference, so the worker for the path stays in LoaderManager.
 */
using UnityEngine;

namespace UnityCommon.ResLoader
{
    public class ResourceCreater : DataCreaterBase<ResourceLoader>
    {
        public ResourceCreater()
        {
        }

        private UnityEngine.Object m_o;

        public GameObject GetGameObject()
        {
            if (m_o == null)
            {
                m_o = m_loader.GetData();
            }

            if (m_o == null)
            {
                return null;
            }

            // Each call instantiates a new copy; the result is null when the asset is not a
            // GameObject.
            return UnityEngine.Object.Instantiate(m_o) as GameObject;
        }

        public T GetObject<T>() where T : class
        {
            if (m_o == null)
            {
                m_o = m_loader.GetData();
            }
            if (m_o == null)
            {
                return null;
            }
            // as T gives null when the asset has another type, for example a texture requested as
            // an AudioClip.
            return m_o as T;
        }

        public override void Release()
        {
            m_o = null;
        }
    }
}
