// A stand-in of Unity's engine (UnityEngine), not the engine: the application's folders, the
// built-in assets as files under Application.dataPath + "/Resources", and the console log.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// The host sets both; the defaults are the working folder and a folder under temp.
        /// </summary>
        public static string dataPath { get; set; } = Directory.GetCurrentDirectory();
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "UnityCommon");
    }

    public class TextAsset : Object
    {
        internal TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }

        public override string ToString()
        {
            return text;
        }
    }

    public static class Resources
    {
        private static readonly string[] s_extensions = { ".xml", ".txt", ".wav", ".prefab" };

        /// <summary>
        /// The path is named without its extension; null when no such file is there.
        /// </summary>
        public static Object Load(string path)
        {
            foreach (string extension in s_extensions)
            {
                string file = Path.Combine(Application.dataPath, "Resources", path + extension);
                if (File.Exists(file))
                {
                    return ToAsset(Path.GetFileName(path), extension, File.ReadAllBytes(file));
                }
            }
            return null;
        }

        public static ResourceRequest LoadAsync(string path)
        {
            return new ResourceRequest(Load(path));
        }

        /// <summary>
        /// Assets here are plain objects that the garbage collector frees.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }

        /// <summary>
        /// .xml and .txt give a TextAsset, .wav an AudioClip, .prefab an empty GameObject; any other
        /// file gives null.
        /// </summary>
        internal static Object ToAsset(string name, string extension, byte[] data)
        {
            Object asset = null;
            switch (extension.ToLowerInvariant())
            {
                case ".xml":
                case ".txt":
                    asset = new TextAsset(ReadText(data));
                    break;
                case ".wav":
                    asset = AudioClip.FromWav(data);
                    break;
                case ".prefab":
                    asset = new GameObject();
                    break;
            }
            if (asset != null)
            {
                asset.name = name;
            }
            return asset;
        }

        internal static string ReadText(byte[] data)
        {
            using (StreamReader reader = new StreamReader(new MemoryStream(data)))
            {
                return reader.ReadToEnd();
            }
        }
    }

    /// <summary>
    /// Done from the frame after it was asked for.
    /// </summary>
    public class ResourceRequest
    {
        private readonly Object m_asset;
        private readonly int m_frame;

        internal ResourceRequest(Object asset)
        {
            m_asset = asset;
            m_frame = EngineLoop.frameCount;
        }

        public bool isDone
        {
            get { return EngineLoop.frameCount > m_frame; }
        }

        public Object asset
        {
            get { return isDone ? m_asset : null; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }
}
