// A stand-in of Unity's engine (UnityEngine), not the engine: web loads of file:// and
// http(s):// URLs, and asset bundles, which here are zip archives.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        private static readonly HttpClient s_client = new HttpClient();

        private readonly Task<byte[]> m_task;
        private AssetBundle m_assetBundle;

        /// <summary>
        /// A file is read at once; a web request runs in the background until isDone.
        /// </summary>
        public WWW(string url)
        {
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                m_task = s_client.GetByteArrayAsync(url);
            }
            else
            {
                m_task = new Task<byte[]>(() => File.ReadAllBytes(LocalPath(url)));
                m_task.RunSynchronously();
            }
        }

        /// <summary>
        /// "file:///" followed by an absolute path, as the library forms it, also gives that path.
        /// </summary>
        private static string LocalPath(string url)
        {
            if (!url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                throw new NotSupportedException("unsupported URL " + url);
            }
            return "/" + Uri.UnescapeDataString(url.Substring("file://".Length)).TrimStart('/');
        }

        public bool isDone
        {
            get { return m_task.IsCompleted; }
        }

        /// <summary>
        /// Null unless the load failed.
        /// </summary>
        public string error
        {
            get
            {
                if (m_task.IsFaulted)
                {
                    return m_task.Exception.GetBaseException().Message;
                }
                return m_task.IsCanceled ? "request timed out" : null;
            }
        }

        public byte[] bytes
        {
            get { return m_task.Status == TaskStatus.RanToCompletion ? m_task.Result : new byte[0]; }
        }

        public string text
        {
            get { return Resources.ReadText(bytes); }
        }

        public int size
        {
            get { return bytes.Length; }
        }

        public int bytesDownloaded
        {
            get { return bytes.Length; }
        }

        /// <summary>
        /// Null unless the data is a WAV file.
        /// </summary>
        public AudioClip audioClip
        {
            get { return AudioClip.FromWav(bytes); }
        }

        /// <summary>
        /// Null unless the data is a zip archive; the same bundle every time until it is unloaded.
        /// </summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (ReferenceEquals(m_assetBundle, null))
                {
                    try
                    {
                        m_assetBundle = new AssetBundle(bytes);
                    }
                    catch (InvalidDataException)
                    {
                    }
                }
                return m_assetBundle;
            }
        }
    }

    /// <summary>
    /// The entries of a zip archive, each mapped to an asset as Resources maps files; the first is
    /// the main asset.
    /// </summary>
    public class AssetBundle : Object
    {
        private readonly List<Object> m_assets = new List<Object>();

        internal AssetBundle(byte[] data)
        {
            using (ZipArchive zip = new ZipArchive(new MemoryStream(data)))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    using (Stream input = entry.Open())
                    using (MemoryStream content = new MemoryStream())
                    {
                        input.CopyTo(content);
                        Object asset = Resources.ToAsset(Path.GetFileNameWithoutExtension(entry.Name), Path.GetExtension(entry.Name), content.ToArray());
                        if (asset != null)
                        {
                            m_assets.Add(asset);
                        }
                    }
                }
            }
        }

        public Object mainAsset
        {
            get { return m_assets.Count > 0 ? m_assets[0] : null; }
        }

        public Object Load(string name)
        {
            return m_assets.Find(asset => asset.name == name);
        }

        public Object[] LoadAll()
        {
            return m_assets.ToArray();
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in m_assets)
                {
                    DestroyImmediate(asset);
                }
            }
            DestroyImmediate(this);
        }
    }
}
