using UnityEngine;
using UnityCommon.DebugTools;

namespace UnityCommon.ResLoader
{
    /// <summary>
    /// Loads from a URL with WWW; IsError is the WWW's error text alone, so a plain file loads too.
    /// </summary>
    public partial class WWWLoader : LoaderBase
    {
		private WWW m_www;

        public WWWLoader()
        {
        }

        public override void Init()
        {
            DebugHelper.Log(DebugTypeEnum.ResourseLog, m_urlOrPath);
            m_www = new WWW(m_urlOrPath);
        }

        public UnityEngine.WWW GetData()
        {
            return m_www;
        }
    }
}
