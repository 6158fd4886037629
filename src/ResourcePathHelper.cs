/*
 * Resolves logical resource names to load paths. ResourceSystem.Init clears earlier state, stores
 * the caller's callback and parses the built-in ResourcePathList XML into a map from head to
 * ResourceFileInfo. When s_InitSteam is set, it then loads a second list from persistentDataPath
 * and merges in the entries whose files exist there. The callback gets false when the built-in
 * list is missing or empty and true otherwise, and the downloaded step reports true even when its
 * load fails. GetPath looks names up in the map, and ResourceSystem passes creation and deletion
 * on to DataCreaterManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml;
using System.IO;
using UnityCommon.DebugTools;

namespace UnityCommon
{
    public class ResourceFileInfo
    {
        ResLoader.ResourceType m_loaderType;
        string m_path;

        public ResourceFileInfo(string path,ResLoader.ResourceType loaderType)
        {
            m_path = path;
            m_loaderType = loaderType;
        }

        public ResLoader.ResourceType Type
        {
            get { return m_loaderType; }
            set { m_loaderType = value; }

        }
        public string Path
        {
            get 
            {
                switch (m_loaderType)
                {
                    case ResLoader.ResourceType.Type_Resource:
                        return m_path;
                    case ResLoader.ResourceType.Type_Stream:
                    case ResLoader.ResourceType.Type_Download:
                        return "file:///" + Application.persistentDataPath + "/" + m_path;
                    default:
                        return m_path;
                }
              
            }
            // The setter stores the raw relative path, and the URL prefix is added only when the
            // path is read.
            set { this.m_path = value; }
        }
    }
}

namespace UnityCommon.ResLoader
{
	public static class ResourcePathHelper
	{
        /// <summary>
        /// Set by ResourceSystem.Init; it receives false if the built-in list fails and true once
        /// loading has ended.
        /// </summary>
        public static Action<bool> m_callback = null;

        /// <summary>
        /// Stays null until InitResource gets past its first two checks; GetPath and WWWSuccess
        /// dereference it, so they depend on that having happened.
        /// </summary>
        static Dictionary<string, ResourceFileInfo> m_data;

        public static bool InitResource(object o)
        {
            object res = Resources.Load("ResourcePathList");
            if (res == null)
            {
                if (m_callback != null)
                {
                    m_callback(false);
                }
  
                return false;
            }

            string buf = res.ToString();
           
            if (string.IsNullOrEmpty(buf))
            {
                if (m_callback != null)
                {
                    m_callback(false);
                }

                return false;
            }

            StringReader sr = new StringReader(buf);

            // A fresh dictionary replaces any earlier map before parsing starts.
            m_data = new Dictionary<string, ResourceFileInfo>();

            XmlDocument doc = new XmlDocument();
            // With no resolver set, external entities are not fetched while the XML loads.
            doc.XmlResolver = null;
            doc.Load(sr);

            XmlNode root = doc.SelectSingleNode("root");
            int count = root.ChildNodes.Count;
            if (count == 0)
            {
                if (m_callback != null)
                {
                    m_callback(false);
                }
                return false;
            }

            // Each child of root needs head, value and type attributes; a missing one throws on
            // .Value, and a repeated head makes Add throw.
            for (int i = 0; i < count; i++)
            {
                string head = root.ChildNodes.Item(i).Attributes["head"].Value;
                string value = root.ChildNodes.Item(i).Attributes["value"].Value;
                // The type attribute holds the numeric ResourceType, e.g. "2" becomes Type_Stream.
                ResourceType type = (ResourceType)(int.Parse(root.ChildNodes.Item(i).Attributes["type"].Value));
                m_data.Add(head, new ResourceFileInfo(value, type));
            }

            // When the downloaded list is enabled, success is reported later by WWWSuccess or
            // WWWError, after the merge.
            if (!ResourceSystem.s_InitSteam && m_callback != null)
            {
                m_callback(true);
            }

            return true;
        }
		
        /// <summary>
        /// The outcome arrives through WWWSuccess or WWWError, so this always returns true.
        /// </summary>
        public static bool InitSteam()
        {
            // Init calls this only after InitResource has succeeded, so m_data exists when
            // WWWSuccess merges into it.
            ResourceSystem.CreateResource<WWWCreater, WWWLoader>("file:///" + Application.persistentDataPath + "/ResourcePathList.xml", WWWSuccess, WWWError, "ResourcePathList");
            return true;
        }

        static void WWWSuccess(WWWCreater creater,object o)
        {
            StringReader sr = new StringReader(creater.GetLoader().GetData().text);
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(sr);

            XmlNode root = doc.SelectSingleNode("root");
            int count = root.ChildNodes.Count;

            // An empty downloaded list leaves the built-in map as it is and still reports success.
            if (count == 0)
            {
                if (m_callback != null)
                {
                    m_callback(true);
                }
                return;
            }

            for (int i = 0; i < count; i++)
            {
                string head = root.ChildNodes.Item(i).Attributes["head"].Value;
                string value = root.ChildNodes.Item(i).Attributes["value"].Value;
                ResourceType type = (ResourceType)(int.Parse(root.ChildNodes.Item(i).Attributes["type"].Value));
                // An entry is merged only if its file exists under persistentDataPath; otherwise
                // the built-in entry for that head stays in effect.
                string DownloadPath = Application.persistentDataPath + "/" + value;

                if (File.Exists(DownloadPath))
                {
                    // An existing entry is updated in place, so a ResourceFileInfo that GetPath
                    // has already returned sees the new path and type.
                    if (m_data.ContainsKey(head))
                    {
                        m_data[head].Path = value;
                        m_data[head].Type = type;
                    }
                    else
                    {
                        m_data.Add(head, new ResourceFileInfo(value, type));
                    }
                }
            }

            if (m_callback != null)
            {
                m_callback(true);
            }
        }

        public static void Clear()
        {
            if (m_data != null)
            {
                m_data.Clear();
            }
        }
        /// <summary>
        /// A failed load of the optional list still reports true, and the built-in map stays in
        /// use.
        /// </summary>
        static void WWWError(WWWCreater creater, object o)
        {
            if (m_callback != null)
            {
                m_callback(true);
            }
        }

        public static ResourceFileInfo GetPath(string head)
        {
            // A missing name is logged and returns null instead of throwing.
            if (m_data.ContainsKey(head))
            {
                return m_data[head];
            }

            DebugHelper.LogError(DebugTypeEnum.PathLog, "Can't found Path :" + head,true);
            return null;
        }
	}

    public class ResourcePathIsNoFound : ExceptionBase
    {

        public ResourcePathIsNoFound(string message) :base(message)
        {

        }
    }

    public static class ResourceSystem
    {
        /// <summary>
        /// Read by Init and InitResource, so it has to be set before Init to merge in the
        /// downloaded list.
        /// </summary>
        public static bool s_InitSteam = false;

        public static bool Init(Action<bool> action)
        {
            // Path data, creaters and loaders are cleared before reloading, so a repeat call
            // starts from an empty state.
            ResourcePathHelper.Clear();

            DataCreaterManager.GetInstance().Clear();
            LoaderManager.instance.Clear();
            ResourcePathHelper.m_callback = action;

            // On this failure the callback has already received false.
            if (!ResourcePathHelper.InitResource(null))
            {
                return false;
            }

            if (s_InitSteam)
            {
                ResourcePathHelper.InitSteam();
            }

            return true;
        }
        
        public static T CreateResource<T, U>(string name, Action<T, object> success, Action<T, object> error,object o) where T : DataCreaterBase<U> ,new() where U : LoaderBase,new()
        {
            // An empty name returns null without creating anything; a null name is not equal to
            // string.Empty and is passed on.
            if (name != string.Empty)
            {
                return DataCreaterManager.GetInstance().CreateDataCreater<T, U>(name, success, error, o);
            }

            return null;
        }

        public static void DelResource(string name)
        {
            ResourceFileInfo fileInfo = ResourcePathHelper.GetPath(name);
            if(fileInfo != null)
            {
                // Deletion uses the resolved Path, e.g. a file URL for Stream entries, rather than
                // the logical name.
                DataCreaterManager.GetInstance().DelDataCreater(fileInfo.Path);
            }
        }

        public static void DelResource()
        {
            DataCreaterManager.GetInstance().DelNoUseCreater();
        }
    }
}
