/*
 * Loads one asset asynchronously from Resources by path. Init starts the request. Update, called
 * by LoaderWorker each frame, sets the finished flag once the request completes and records a
 * message when no asset came back. IsDone needs a completed request with an asset, while IsError
 * holds whenever there is a message, no request or no asset, so IsError is also true before
 * completion.
 */
using System;
using UnityEngine;
using UnityCommon.DebugTools;

namespace UnityCommon.ResLoader  
{
    public class ResourceLoader : LoaderBase
    {
        /// <summary>
        /// This constructor starts the request directly; LoaderWorker instead uses the
        /// parameterless constructor and then Init.
        /// </summary>
        public ResourceLoader(string path)
        {
            DebugHelper.Log(DebugTypeEnum.ResourseLog, path);
            m_request = Resources.LoadAsync(path);
        }

        public ResourceLoader()
        {
        }

        public override void Init()
        {
            DebugHelper.Log(DebugTypeEnum.ResourseLog, m_urlOrPath);
            m_request = Resources.LoadAsync(m_urlOrPath);
        }

        public override void Update()
        {
            // The m_isDone guard makes this run only once, on the first update after the request
            // completes.
            if (!m_isDone && m_request != null && m_request.isDone)
            {
                m_isDone = true;
                if (m_request.asset == null)
                {
                    m_error = "create error ,no resource";
                }
            }
        }

        /// <summary>
        /// GetData reads m_request, so after this it needs a new Init first.
        /// </summary>
        public override void Release()
        {
            if (m_request != null)
            {
                m_request = null;
            }
        }

        public UnityEngine.Object GetData()
        {
            return m_request.asset;
        }

        public override bool IsDone()
        {
            if (m_request != null && m_request.isDone && m_request.asset != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Example: a path with no asset finishes with asset null, so Update stores the message,
        /// IsError is true and IsDone is false.
        /// </summary>
        public override bool IsError()
        {
            if (m_error != "" || m_request == null || m_request.asset == null)
            {
                return true;
            }
            return false;
        }

        private ResourceRequest m_request;

        private string m_error = "";
    }
}
