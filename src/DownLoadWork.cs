/*
 * Downloads one URL and writes it to a file. The constructor asks ResourceSystem for a
 * DownloadFileSaver backed by a WWWLoader, passing Success and Error as its callbacks. On success
 * the bytes are saved to the path before the success delegate gets the URL. On failure the error
 * delegate gets the URL and the loader's error text is logged.
 */
using System;
using UnityEngine;
using UnityCommon.ResLoader;
using UnityCommon.DebugTools;

namespace UnityCommon  
{
    public delegate void DownLoadCallBack(string url);
	public class DownloadWork
	{
		private string m_url;
		private string m_path;
		
		/// <summary>
		/// Set on both outcomes; m_isError tells them apart.
		/// </summary>
		private bool m_isDownloadFinish;
		private bool m_isError;

        private DownLoadCallBack m_success;
        private DownLoadCallBack m_error;

		private DownloadFileSaver m_loader;


		public DownloadWork(string url,string path,DownLoadCallBack success = null,DownLoadCallBack error = null)
		{
			m_url = url;
			m_path = path;
            m_success = success;
            m_error = error;
			
			// The URL serves as both the resource key and the user object handed back to the
			// callbacks.
			m_loader = ResourceSystem.CreateResource<DownloadFileSaver,WWWLoader>(m_url, Success,Error, m_url);
		}

        public void Success(DownloadFileSaver loader, System.Object o)
        {
            m_isDownloadFinish = true;
            // The file is written before the success delegate runs, so the callback can already
            // read it.
            loader.SaveFile(m_path);
            if (m_success != null)
            {
                m_success(m_url);
            }
            DebugHelper.Log(DebugTypeEnum.ResourseLog, "下载完成:url = " + m_url + "   path = " + m_path);
        }

        public void Error(DownloadFileSaver loader, System.Object o)
        {
            m_isDownloadFinish = true;
            m_isError = true;
            if (m_error != null)
            {
                m_error(m_url);
            }
            DebugHelper.Log(DebugTypeEnum.ResourseLog, loader.GetError());
        }

		public DownloadFileSaver GetLoader()
		{
			return m_loader;
		}
	}
}
