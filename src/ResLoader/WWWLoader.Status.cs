/*
 * Status part of WWWLoader, which wraps a WWW request. Update is polled to latch m_isDone once the
 * request finishes or fails, and IsFinish reports that latch. IsDone counts only completion
 * without an error, while IsError reports any error. Release unloads the request's asset bundle
 * but keeps assets already loaded from it.
 */
using UnityEngine;
using UnityCommon.ResLoader;
using UnityCommon.DebugTools;

namespace UnityCommon.ResLoader
{
    public class ResourceLoaderTypeDefine
    {
        public static string s_resourceLoaderTypeName = "ResourceLoader";
        public static string s_WWWLoaderTypeName = "WWWLoader";
    }

    public partial class WWWLoader : LoaderBase
    {
        public override void Update()
        {
            if (!m_isDone)
            {
                // A missing request or an error is logged and latches done at once, so callers
                // polling IsFinish stop waiting on failure too; IsFinish alone cannot tell success
                // from failure.
                if(IsEmpty() || IsError())
                {
                    DebugHelper.LogError(DebugTypeEnum.ResourseLog,"wwwloader Update error " + m_urlOrPath,true);
                    m_isDone = true;
                    return;
                }

                if (IsDone())
                {
                    m_isDone = true;
                }
            }
        }

        public bool IsFinish()
        {
            return m_isDone;
        }

        public override bool IsDone()
        {
            if (m_www != null && m_www.isDone && m_www.error == null)
            {
                return true;
            }

            return false;
        }

        public override bool IsError()
        {
            if (m_www != null && m_www.error != null)
            {
                return true;
            }

            return false;
        }

        public override void Release()
        {
            if (m_www != null && m_www.assetBundle != null)
            {
                // Unload(false) frees the bundle but leaves objects already loaded from it alive.
                m_www.assetBundle.Unload(false);
            }
        }

        bool IsEmpty()
        {
            if (m_www != null)
            {
                return false;
            }

            return true;
        }
    }
}
