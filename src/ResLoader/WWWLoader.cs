using UnityEngine;
using UnityCommon.DebugTools;

namespace UnityCommon.ResLoader
{
    /// <summary>
    /// Loads from a URL with WWW; IsError expects the data to be an asset bundle.
    /// </summary>
    public class WWWLoader : LoaderBase
    {
		private string m_error;

		private WWW m_www;

        public WWWLoader()
        {
        }

        public override void Init()
        {
            DebugHelper.Log(DebugTypeEnum.ResourseLog, m_urlOrPath);
            m_www = new WWW(m_urlOrPath);
        }

        public override void Update()
        {
			if(!m_isDone && m_www != null)
			{
				// On an error the WWW is disposed and the load is marked finished, so the error
				// text can no longer be read from it.
				if(!string.IsNullOrEmpty(m_www.error))
				{
					Release();
					m_isDone = true;
					return;
				}
				if(m_www.isDone)
				{
					m_isDone = true;
					DebugHelper.Log(DebugTypeEnum.ResourseLog, m_www.url);
				}
			}
        }

        public override void Release()
        {
            if(m_www != null)
			{
				m_www.Dispose();
				m_www = null;
			}
        }

        public override bool IsDone()
		{
		    if(m_www != null && m_www.isDone)
			{
				return true;
			}

			return false;
		}

        public override bool IsError()
		{
			// Any download without an asset bundle, such as a plain file or audio, counts as an
			// error here.
			if(m_error != null || m_www == null || m_www.assetBundle == null)
			{
                if (m_www != null)
				{
					m_error = m_www.error;				
				} 
				else
				{
					m_error = "no load www";
				}
				return true;
			}
			return false;
		}

        public UnityEngine.WWW GetData()
        {
            return m_www;
        }
    }
}
