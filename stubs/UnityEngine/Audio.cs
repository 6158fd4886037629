// A stand-in of Unity's engine (UnityEngine), not the engine: audio sources and clips that keep
// time on the loop's clock and make no sound.
using System;
using System.Text;

namespace UnityEngine
{
    public enum AudioRolloffMode
    {
        Logarithmic,
        Linear,
        Custom,
    }

    public class AudioClip : Object
    {
        public bool isReadyToPlay
        {
            get { return true; }
        }

        /// <summary>
        /// Seconds: the size of the data chunk over the byte rate of the fmt chunk.
        /// </summary>
        public float length { get; private set; }

        /// <summary>
        /// Reads a RIFF/WAVE file's header; anything else gives null.
        /// </summary>
        internal static AudioClip FromWav(byte[] data)
        {
            if (data.Length < 12 || Encoding.ASCII.GetString(data, 0, 4) != "RIFF" || Encoding.ASCII.GetString(data, 8, 4) != "WAVE")
            {
                return null;
            }
            int byteRate = 0;
            int dataSize = 0;
            int pos = 12;
            while (pos + 8 <= data.Length)
            {
                string id = Encoding.ASCII.GetString(data, pos, 4);
                int size = BitConverter.ToInt32(data, pos + 4);
                if (id == "fmt " && size >= 12)
                {
                    byteRate = BitConverter.ToInt32(data, pos + 16);
                }
                else if (id == "data")
                {
                    dataSize = Math.Min(size, data.Length - pos - 8);
                }
                pos += 8 + size + (size & 1);
            }
            if (byteRate <= 0)
            {
                return null;
            }
            return new AudioClip { length = (float)dataSize / byteRate };
        }
    }

    public class AudioSource : Behaviour
    {
        private float m_startTime;
        private bool m_isPlaying;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public float maxDistance { get; set; } = 500;
        public float minDistance { get; set; } = 1;
        public AudioRolloffMode rolloffMode { get; set; }

        /// <summary>
        /// A source that does not loop stops once its clip's length has passed on the loop's clock.
        /// </summary>
        public bool isPlaying
        {
            get { return m_isPlaying && clip != null && (loop || EngineLoop.time - m_startTime < clip.length); }
        }

        public void Play()
        {
            m_startTime = EngineLoop.time;
            m_isPlaying = true;
        }

        public void Pause()
        {
            m_isPlaying = false;
        }
    }
}
