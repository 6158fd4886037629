/*
 * Music player that starts its clip and turns on looping as soon as the clip is set.
 */
using UnityEngine;
namespace UnityCommon.AudioPlay
{
    public class AudioPlayer : MusicUnitBase
    {
        protected override void MeshSetOver()
        {
            Play();
            m_source.loop = true;
        }
    }
}
