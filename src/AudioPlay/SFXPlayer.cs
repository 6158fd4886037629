/*
 * One-shot effect player: it starts its clip without looping and, once the clip has stopped, asks
 * AudioManager to destroy it and drop it from its list.
 */
using UnityEngine;
using UnityCommon.SingleInstance;
namespace UnityCommon.AudioPlay
{
    public class SFXPlayer : MusicUnitBase
    {
        protected override void MeshSetOver()
        {
            Play();
            m_source.loop = false;
        }

        /// <summary>
        /// The clip check keeps the player alive while its clip is still loading, when isPlaying is
        /// also false.
        /// </summary>
        private void Update()
        {
            if(m_source.clip != null && m_source.isPlaying == false)
            {
                AudioManager.instance.StopSFX(this);
            }
        }
    }
}
