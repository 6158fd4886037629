/*
 * Keeps one persistent audio object that owns the audio listener and creates player objects under
 * itself. It holds at most one looping music player, keyed by clip name in m_data, and any number
 * of one-shot effect players in m_sfx. Each play call makes a player through CreatePlayer, may
 * reparent it to a given object, loads the named clip and applies a volume. Playback starts only
 * once the clip arrives. Effect players remove themselves through StopSFX when their clip stops,
 * and the on/off flags and volume setters act on whatever the two collections hold at that moment.
 */
using UnityEngine;
using UnityCommon.SingleInstance;
using System.Collections.Generic;
namespace UnityCommon.AudioPlay
{
    public class AudioManager : MonoSingleInstanceDontDestroy<AudioManager>
    {

        /// <summary>
        /// Applied to each new music player, and stored even while music is off so a later
        /// PlayMusic picks it up.
        /// </summary>
        private float m_musicVolume = 1;
        /// <summary>
        /// Applied to new effect players whenever a play call gets a negative volume.
        /// </summary>
        private float m_sfxVolume = 1;

        /// <summary>
        /// When false, PlayMusic only records the name and SetMusicVolume only stores the value;
        /// SetIsPlayerMusic sets this flag and then starts or stops the named music.
        /// </summary>
        public bool m_isPlayMusic = true;
        /// <summary>
        /// When false, both effect play methods create nothing and SetSFXVolume only stores the
        /// value; effects already playing go on.
        /// </summary>
        public bool m_isPlaySFX = true;

        /// <summary>
        /// Name of the last requested music, kept even while music is off so SetIsPlayerMusic(true)
        /// can restart it and Pause and SetMusicVolume can find its player.
        /// </summary>
        private string m_playMusicName = "";

        private AudioListener m_listener = null;

        /// <summary>
        /// Holds at most one entry, because PlayMusic destroys and clears every other player before
        /// it adds a new name.
        /// </summary>
        private Dictionary<string,AudioPlayer> m_data;
        /// <summary>
        /// Effect players still tracked; entries leave through StopSFX, PlaySFXOnce or ClearSFX.
        /// </summary>
        private List<SFXPlayer> m_sfx;

        private void Awake()
        {
            // The main camera's listener is removed before one is added here, since Unity expects
            // a single active AudioListener; hearing then follows this object, which
            // SetListenerPos moves.
            if(Camera.main != null)
	        {
                var tlis = Camera.main.gameObject.GetComponent<AudioListener>();
		        if(tlis != null)
		        {
			        AudioListener.Destroy(tlis);
		        }
	        }
            m_listener = gameObject.AddComponent<AudioListener>();

            m_data = new Dictionary<string, AudioPlayer>();
            m_sfx = new List<SFXPlayer>();
        }

        public void SetListenerPos(Vector3 v)
        {
            gameObject.transform.position = v;
        }

        /// <summary>
        /// Asking again for the name already held does nothing, so that track keeps playing instead
        /// of restarting. Example: PlayMusic("a") then PlayMusic("b") destroys a's player, clears
        /// m_data and adds b; a second PlayMusic("b") stops at the ContainsKey check.
        /// </summary>
        public void PlayMusic(string name,GameObject go = null)
        {
            m_playMusicName = name;
            if(m_isPlayMusic)
            {
                if(m_data.ContainsKey(name) == false)
                {
                    foreach(KeyValuePair<string,AudioPlayer> tPair in m_data)
                    {
                        // A player destroyed with its parent object is only dropped from the list.
                        if(tPair.Value != null)
                        {
                            GameObject.DestroyImmediate(tPair.Value.gameObject);
                        }
                    }
                    m_data.Clear();

                    // The clip loads asynchronously; looping playback starts in the player's
                    // MeshSetOver once SetClip receives the clip.
                    var t = CreatePlayer<AudioPlayer>();

                    if(go != null)
                    {
                        // After reparenting, the player follows go and is destroyed along with it
                        // instead of staying under this object.
                        t.transform.parent = go.transform;
                    }
                    t.LoadAudio(name);
                    t.SetVolume(m_musicVolume);
                    m_data.Add(name,t);
                }
            }
        }

        /// <summary>
        /// A negative volume, the default, means the stored SFX volume is used; zero or more is
        /// used as given. Each call adds a new player, even for a name that is already playing.
        /// </summary>
        public void PlaySFX(string name, GameObject go = null, float volume = -1)
        {
            if(m_isPlaySFX)
            {                
                var t = CreatePlayer<SFXPlayer>();

                if(go != null)
                {
                    t.transform.parent = go.transform;
                }
                t.LoadAudio(name);
                if(volume < 0)
                {
                    t.SetVolume(m_sfxVolume);
                }
                else
                {
                    t.SetVolume(volume);
                }

                m_sfx.Add(t);
            }
        }
        /// <summary>
        /// Works like PlaySFX, but the first tracked player with the same resource name is
        /// destroyed before the new one is added, so repeated calls replace the sound instead of
        /// stacking it.
        /// </summary>
        public void PlaySFXOnce(string name,GameObject go = null,float volume = -1)
        {
            if(m_isPlaySFX)
            {                
                var t = CreatePlayer<SFXPlayer>();
                
                if(go != null)
                {
                    t.transform.parent = go.transform;
                }
                t.LoadAudio(name);
                if(volume < 0)
                {
                    t.SetVolume(m_sfxVolume);
                }
                else
                {
                    t.SetVolume(volume);
                }


                // The new player joins m_sfx only after this search, so it cannot match itself.
                // The break after Remove is required, because changing m_sfx inside its own
                // foreach would throw on the next step.
                foreach(SFXPlayer player in m_sfx)
                {
                    if(string.Equals(player.m_resourceName,name))
                    {
                        if(player != null)
                        {
                            SFXPlayer.DestroyImmediate(player.gameObject);
                        }
                        m_sfx.Remove(player);
                        break;
                    }
                }

                m_sfx.Add(t);
            }
        }

        /// <summary>
        /// Pauses the player of the last requested name if it is held and still exists; the player
        /// stays in m_data.
        /// </summary>
        public void Pause()
        {
            if(m_data.ContainsKey(m_playMusicName) && m_data[m_playMusicName] != null)
            {
                m_data[m_playMusicName].Pause();
            }
        }

        /// <summary>
        /// Called by each SFXPlayer from Update once its clip has stopped; players not in the list
        /// are ignored.
        /// </summary>
        public void StopSFX(SFXPlayer player)
        {
            if(m_sfx.Contains(player))
            {
                SFXPlayer.DestroyImmediate(player.gameObject);
                m_sfx.Remove(player);
            }
        }
        /// <summary>
        /// The entry is removed even when its player object is already gone.
        /// </summary>
        public void StopMusic(string name)
        {
            AudioPlayer t = null;
            if(m_data.TryGetValue(name,out t))
            {
                if(t != null)
                {
                    t.Pause();
                    GameObject.DestroyImmediate(t.gameObject);
                }
                m_data.Remove(name);
            }
        }

        /// <summary>
        /// Leaves m_playMusicName as it is, so a later SetIsPlayerMusic(true) reloads the last
        /// requested track.
        /// </summary>
        public void ClearMusic()
        {
            foreach(KeyValuePair<string,AudioPlayer> tPair in m_data)
            {
                if(tPair.Value != null)
                {
                    GameObject.DestroyImmediate(tPair.Value.gameObject);
                }
            }
            m_data.Clear();
        }

        public void ClearSFX()
        {
            foreach(var tValue in m_sfx)
            {
                if(tValue != null)
                {
                    GameObject.DestroyImmediate(tValue.gameObject);
                }
            }
            m_sfx.Clear();
        }

        public void Clear()
        {
            ClearMusic();
            ClearSFX();
        }

        /// <summary>
        /// The stored value is updated in every case, but the live player changes only while music
        /// is on.
        /// </summary>
        public void SetMusicVolume(float volume)
        {
            m_musicVolume = volume;
            AudioPlayer player = null;
            if(m_isPlayMusic)
            {
                if(m_data.TryGetValue(m_playMusicName,out player))
                {
                    player.SetVolume(volume);
                }
            }
        }

        /// <summary>
        /// Every tracked effect player gets the new volume, overriding any volume given to PlaySFX.
        /// </summary>
        public void SetSFXVolume(float volume)
        {
            m_sfxVolume = volume;
            if(m_isPlaySFX)
            {
                foreach(SFXPlayer play in m_sfx)
                {
                    play.SetVolume(volume);
                }
            }
        }
        
        /// <summary>
        /// Turning music off destroys the player rather than pausing it, so turning it back on
        /// loads the last requested clip again and starts it from the beginning.
        /// </summary>
        public void SetIsPlayerMusic(bool isPlay)
        {
            m_isPlayMusic = isPlay;
            if(m_isPlayMusic)
            {
                PlayMusic(m_playMusicName);
            }
            else
            {
                StopMusic(m_playMusicName);
            }
        }

        /// <summary>
        /// Only the flag changes: running effects are not stopped.
        /// </summary>
        public void SetIsPlayerSFX(bool isPlay)
        {
            m_isPlaySFX = isPlay;
        }

        /// <summary>
        /// Removes the main camera's listener, the same step that Awake takes.
        /// </summary>
        private void ClearListener()
	    {
		    if(Camera.main != null)
		    {
                var tlis = Camera.main.gameObject.GetComponent<AudioListener>();
		        if(tlis != null)
		        {
			        AudioListener.Destroy(tlis);
		        }
		    }
	    }

        /// <summary>
        /// Each new unit starts as a child of this object until the caller reparents it.
        /// </summary>
        private T CreatePlayer<T>() where T : UnitBase
        {
            var t = GameUnitCreater.CreateGameUnit<T>();
            t.transform.parent = gameObject.transform;
            return t;
        }
    }
}
