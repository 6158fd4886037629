/*
 * Gives each test a fresh scene and its own folders, plus helpers to write fixture files and drive
 * frames. The constructor destroys the GameObject of every live component, points Application's
 * paths at a new temp folder and sets ResourceSystem.s_InitSteam to false; Dispose deletes that
 * folder. WritePathList and WriteWav write the path-list XML and WAV files, and Run steps
 * EngineLoop until a condition holds.
 */
using System;
using System.IO;
using UnityCommon.ResLoader;
using UnityEngine;
using Xunit;

// The library keeps static singletons, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UnityCommon.Tests
{
    /// <summary>
    /// Each test starts on an empty scene, with Application's folders in a new temp folder.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string m_root;

        protected EngineTest()
        {
            foreach (Component component in UnityEngine.Object.FindObjectsOfType<Component>())
            {
                // Destroying one GameObject destroys all its components, so later entries in this
                // snapshot may already equal null; reading gameObject on them would throw.
                if (component != null)
                {
                    UnityEngine.Object.DestroyImmediate(component.gameObject);
                }
            }
            // A new folder for each test keeps one test's files from reaching the next.
            m_root = Path.Combine(Path.GetTempPath(), "UnityCommon.Tests", Guid.NewGuid().ToString("N"));
            Application.dataPath = m_root;
            Application.persistentDataPath = Path.Combine(m_root, "persistent");
            Directory.CreateDirectory(Path.Combine(m_root, "Resources"));
            Directory.CreateDirectory(Application.persistentDataPath);
            ResourceSystem.s_InitSteam = false;
        }

        public void Dispose()
        {
            Directory.Delete(m_root, true);
        }

        protected string BuiltIn(string file)
        {
            return Path.Combine(m_root, "Resources", file);
        }

        protected static string Persistent(string file)
        {
            return Path.Combine(Application.persistentDataPath, file);
        }

        /// <summary>
        /// Each entry is "head|value|type".
        /// </summary>
        protected static void WritePathList(string file, params string[] entries)
        {
            string xml = "<root>";
            foreach (string entry in entries)
            {
                string[] parts = entry.Split('|');
                xml += "<x head=\"" + parts[0] + "\" value=\"" + parts[1] + "\" type=\"" + parts[2] + "\"/>";
            }
            File.WriteAllText(file, xml + "</root>");
        }

        /// <summary>
        /// A silent mono 8-bit WAV at 100 bytes a second.
        /// </summary>
        protected static void WriteWav(string file, float seconds)
        {
            // The byte rate is 100, so 1.5 seconds gives 150 data bytes, which AudioClip.FromWav
            // reads back as 150 / 100 = 1.5 seconds.
            int size = (int)(seconds * 100);
            using (BinaryWriter writer = new BinaryWriter(File.Create(file)))
            {
                writer.Write("RIFF".ToCharArray());
                // The RIFF size counts the 4 bytes of "WAVE", the 24-byte fmt chunk and the 8-byte
                // data header, plus the data.
                writer.Write(36 + size);
                writer.Write("WAVEfmt ".ToCharArray());
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(100);
                // The byte rate, read by FromWav 16 bytes into the fmt chunk.
                writer.Write(100);
                writer.Write((short)1);
                writer.Write((short)8);
                writer.Write("data".ToCharArray());
                writer.Write(size);
                writer.Write(new byte[size]);
            }
        }

        /// <summary>
        /// Runs frames until done says so, at most the given number.
        /// </summary>
        protected static void Run(Func<bool> done, int frames = 50)
        {
            // done is checked before each frame, so a condition already true runs no frame.
            for (int i = 0; i < frames && !done(); i++)
            {
                EngineLoop.Step();
            }
        }
    }
}
