/*
 * Base for audio units. Each unit wraps one AudioSource and gets its clip through a
 * SoundClipCreater that LoadAudio starts. On a successful load the creater calls SetClip, which
 * runs the MeshSetOver hook that subclasses use to start playback. Play and Pause act only once
 * the clip reports ready.
 */
using UnityEngine;
using System;
namespace UnityCommon.AudioPlay
{
    public class MusicUnitBase : UnitBase
    {
        private SoundClipCreater m_creater;
        protected AudioSource m_source;

        protected bool m_isPlay = true;

        // Use this for initialization
        protected virtual void Awake()
	    {
		    // Added in Awake so that the methods below can use the source directly; only SetVolume
		    // checks it for null.
		    m_source = gameObject.AddComponent<AudioSource>();
	    }

	    /// <summary>
	    /// A null clip only clears the source; MeshSetOver runs only for a real clip.
	    /// </summary>
	    public void SetClip(AudioClip source)
	    {
            m_source.clip = source;
		    //播放
		    if (source != null) 
		    {
			    MeshSetOver();
		    }
	    }

        /// <summary>
        /// Each call makes a new creater; the optional action receives true or false from the
        /// creater's load handlers.
        /// </summary>
        protected override void InitResource(string resourceName, Action<bool> action = null)
        {
            m_resourceName = resourceName;
            m_creater = new SoundClipCreater(resourceName, this, action);
        }

        protected virtual void MeshSetOver()
        {
        }

        //设置音量
        public void SetVolume(float volume)
        {
            if(m_source != null )
                m_source.volume = volume;

	    }

        /// <summary>
        /// Unlike SetClip, this does not call MeshSetOver, so nothing starts playing.
        /// </summary>
        public void setClip(AudioClip clip)
        {
            m_source.clip = clip;
        }

        //播放
        public void Play()
        {
            if(m_source.clip != null && m_source.clip.isReadyToPlay == true)
            {
                m_source.Play();
            }
        }

        //暂停
        public void Pause()
        {
            if(m_source.clip != null && m_source.clip.isReadyToPlay == true)
            {
                m_source.Pause();
            }
        }

        public void LoadAudio(string name)
        {
            InitResource(name);
        }

        /// <summary>
        /// Sets the distance range over which the source's volume falls off.
        /// </summary>
        public void SetDis(float maxDis,float minDis)
        {
            m_source.maxDistance = maxDis;
            m_source.minDistance = minDis;
        }

        public void RollMode()
        {
            m_source.rolloffMode = AudioRolloffMode.Linear;
        }
    }
}
