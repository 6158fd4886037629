/*
 * Turns a finished load into an AudioClip for one MusicUnitBase. ResourceLoadSuccess handles a
 * Resources load and WWWLoadSuccess handles a web load. Each handler ignores the result when the
 * creater is not in use or its root object is gone, and reports false when no clip came out.
 * Otherwise it hands the clip to the unit's SetClip, which starts playback, and then reports true.
 */
using UnityEngine;
using System;
using UnityCommon.ResLoader;
namespace UnityCommon.AudioPlay
{
    public class SoundClipCreater : CreaterBase
    {
        private MusicUnitBase m_music;
        private AudioClip m_clip;

        public SoundClipCreater(string resourceName,MusicUnitBase root,Action<bool> action = null) : base (resourceName,root.gameObject,action)
        {
            m_music = root;
        }

        protected override void ResourceLoadSuccess(ResourceCreater creater,System.Object o)
        {
            // A result that arrives while m_isUsing is false is dropped without calling the
            // action.
            if(m_isUsing == false)
            {
                return;
            }

            // The root object can be destroyed while loading; NoUsed is called and the action is
            // skipped.
            if(m_root == null || m_root.gameObject == null)
            {
                NoUsed();
                return;
            }
            // GetObject gives null when the loaded asset is not an AudioClip, which leads to the
            // false report below.
            m_clip = creater.GetObject<AudioClip>();
            if(m_clip == null)
            {
                if(m_action != null)
                {
                    m_action(false);
                }
                return;
            }
            // SetClip runs before the success action, so the callback sees the clip already set on
            // the unit.
            m_music.SetClip(m_clip);
            if(m_action != null)
            {
                m_action(true);
            }
        }
        
        protected override void WWWLoadSuccess(WWWCreater creater,System.Object o)
        {
            
            if(m_isUsing == false)
            {
                return;
            }
            if(m_root == null || m_root.gameObject == null)
            {
                NoUsed();
                return;
            }
            WWW www = creater.GetLoader().GetData();
            m_clip = www.audioClip;
            // Web data that is no clip reports failure through the callback.
            if(m_clip == null)
            {
                if(m_action != null)
                {
                    m_action(false);
                }
                return;
            }
            m_music.SetClip(m_clip);
            if(m_action != null)
            {
                m_action(true);
            }
        }
    }
}
