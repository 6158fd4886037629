/*
 * Data creater over a WWW loader that reports a download's size, progress and error text and
 * writes the downloaded bytes to disk. Each query reads the WWW held by the shared loader and
 * falls back to 0 or a fixed message when there is none or it failed. After writing, SaveFile
 * marks the loader as unused, so LoaderManager drops its worker once the load counts as finished.
 */
using UnityCommon.DebugTools;
using UnityCommon;
namespace UnityCommon.ResLoader
{
    public class DownloadFileSaver : DataCreaterBase<WWWLoader>
    {       
	    public DownloadFileSaver()
        {
	    }

	    public void SaveFile(string path)
        {
            DebugHelper.Log(DebugTypeEnum.ResourseLog,"save file path is ==== " + path);
            try
            {
                // OpenOrCreate keeps an existing file, so SetLength after writing cuts off any
                // leftover tail. Example: an old 10-byte file rewritten with 4 bytes ends up 4
                // bytes long.
                using (System.IO.FileStream t = new System.IO.FileStream(path,System.IO.FileMode.OpenOrCreate))
                {
                    UnityEngine.WWW tData = m_loader.GetData();
                    t.Seek(0,System.IO.SeekOrigin.Begin);
                    t.Write(tData.bytes,0,tData.bytes.Length);
                    t.SetLength(tData.bytes.Length);
                    t.Close();
                }
            }
            catch(System.Exception ex)
            {
                // A write failure is only logged; the finish message and NoUse still follow.
                DebugHelper.Log(DebugTypeEnum.ResourseLog,"save file have exception , is  " + ex);
            }
            DebugHelper.Log(DebugTypeEnum.ResourseLog,"save file is finish ");
            m_loader.NoUse();
	    }

        /// <summary>
        /// Total size reported by the WWW; 0 while there is no WWW or it has an error.
        /// </summary>
        public int GetSize()
        {
            UnityEngine.WWW tData = m_loader.GetData();
            if(tData != null && tData.error == null)
            {
                return tData.size;
            }
            return 0;
        }

        /// <summary>
        /// Bytes received so far, under the same fallback to 0.
        /// </summary>
        public int GetDownloadSize()
        {
            UnityEngine.WWW tData = m_loader.GetData();
            if(tData != null && tData.error == null)
            {
                return tData.bytesDownloaded;
            }
            return 0;
        }

        /// <summary>
        /// Fraction from 0 to 1, for example 512 of 2048 bytes gives 0.25; 0 while the size is
        /// still 0.
        /// </summary>
        public float GetDownloadPer()
        {
            UnityEngine.WWW tData = m_loader.GetData();
            if(tData != null && tData.error == null && tData.size > 0)
            {
                return (tData.bytesDownloaded * 1.0f / tData.size);
            }
            return 0;
        }

        /// <summary>
        /// When there is no error it returns fixed text instead of null.
        /// </summary>
        public string GetError()
        {
            UnityEngine.WWW tData = m_loader.GetData();
            if(tData != null && tData.error != null)
            {
                return tData.error;
            }
            return " no error ";
        }

        /// <summary>
        /// Unload(true) also destroys the objects already loaded from the bundle.
        /// </summary>
        public void UnLoad()
        {
            UnityEngine.WWW tData = m_loader.GetData();
            if(tData != null && tData.assetBundle != null)
            {
                tData.assetBundle.Unload(true);
            }
        }
    }
}
