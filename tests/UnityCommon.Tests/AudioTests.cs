/*
 * Checks AudioManager's music and sound-effect players and SoundClipCreater on the frame loop. The
 * constructor writes WAV, text and path-list files, then calls ResourceSystem.Init and takes the
 * shared manager, so every test sees the same five names. Sources<T> collects the AudioSource of
 * each live player of a type, and Playing<T> waits for the named clip before demanding exactly one
 * player. Timing follows clip length on the 0.02 s clock: a 0.1 s clip ends after five frames, and
 * a 10 s clip needs 500.
 */
using System.Linq;
using UnityCommon.AudioPlay;
using UnityCommon.ResLoader;
using UnityEngine;
using Xunit;

namespace UnityCommon.Tests
{
    public class AudioTests : EngineTest
    {
        private readonly AudioManager m_audio;

        /// <summary>
        /// "short" and "long" are built in, "stream" lies under persistentDataPath, "text" is no clip.
        /// </summary>
        public AudioTests()
        {
            WriteWav(BuiltIn("short.wav"), 0.1f);
            WriteWav(BuiltIn("long.wav"), 10);
            WriteWav(Persistent("stream.wav"), 0.1f);
            System.IO.File.WriteAllText(BuiltIn("text.txt"), "no clip");
            // "missing" names a WAV that is never written and "text" a file that holds no clip, so
            // loading either must fail.
            WritePathList(BuiltIn("ResourcePathList.xml"), "short|short|1", "long|long|1", "stream|stream.wav|2", "text|text|1", "missing|missing.wav|3");
            ResourceSystem.Init(null);
            m_audio = AudioManager.instance;
        }

        private static AudioSource[] Sources<T>() where T : MusicUnitBase
        {
            // Players come in the order their components were added, which the volume check in
            // SoundEffectPlaysOnceAndRemovesItself relies on.
            return Object.FindObjectsOfType<T>().Select(player => player.GetComponent<AudioSource>()).ToArray();
        }

        private static AudioSource Playing<T>(string clip) where T : MusicUnitBase
        {
            Run(() => Sources<T>().Any(source => source.clip != null && source.clip.name == clip && source.isPlaying));
            // Fails if more than one player of that type is still live.
            return Assert.Single(Sources<T>());
        }

        [Fact]
        public void MusicLoopsItsClipBuiltInOrStreamed()
        {
            m_audio.SetMusicVolume(0.5f);
            m_audio.PlayMusic("short");
            AudioSource builtIn = Playing<AudioPlayer>("short");
            // A 0.1 s clip played once would stop after 5 frames, so still playing after 20 proves
            // it loops.
            Run(() => false, 20);
            Assert.True(builtIn.isPlaying && builtIn.loop);
            Assert.Equal(0.5f, builtIn.volume);

            m_audio.PlayMusic("stream");
            // Playing other music destroys the old player. Under the engine's == a destroyed
            // object equals null, which Assert.Null would not see.
            Assert.True(builtIn == null);
            AudioSource streamed = Sources<AudioPlayer>().Single();
            // The streamed clip arrives through WWW, so it stays null for a while after the player
            // exists.
            Run(() => streamed.clip != null);
            Assert.True(streamed.isPlaying && streamed.loop);
        }

        [Fact]
        public void MusicControls()
        {
            m_audio.PlayMusic("short");
            AudioSource source = Playing<AudioPlayer>("short");
            m_audio.PlayMusic("short");
            // Asking again for the music already playing keeps the same player.
            Assert.Same(source, Sources<AudioPlayer>().Single());

            m_audio.Pause();
            Assert.False(source.isPlaying);

            m_audio.SetMusicVolume(0.3f);
            Assert.Equal(0.3f, source.volume);

            m_audio.SetIsPlayerMusic(false);
            Assert.Empty(Sources<AudioPlayer>());
            m_audio.PlayMusic("long");
            Assert.Empty(Sources<AudioPlayer>());
            // Turning music back on plays the last piece asked for while it was off, at the volume
            // set earlier.
            m_audio.SetIsPlayerMusic(true);
            Assert.Equal(0.3f, Playing<AudioPlayer>("long").volume);

            m_audio.StopMusic("long");
            Assert.Empty(Sources<AudioPlayer>());

            m_audio.PlayMusic("short");
            m_audio.ClearMusic();
            Assert.Empty(Sources<AudioPlayer>());

            m_audio.PlayMusic("unknown");
            Run(() => false, 5);
            // An unknown name still makes a player, but its clip stays null because CreaterBase
            // reports false.
            Assert.Null(Sources<AudioPlayer>().Single().clip);
        }

        [Fact]
        public void ClipLoadsThatFailReportFalseAndAGonePlayerGetsNothing()
        {
            AudioPlayer player = new GameObject().AddComponent<AudioPlayer>();
            bool? unknown = null;
            bool? text = null;
            bool? missing = null;
            new SoundClipCreater("unknown", player, ok => unknown = ok);
            new SoundClipCreater("text", player, ok => text = ok);
            new SoundClipCreater("missing", player, ok => missing = ok);
            // An unknown name fails inside the constructor, so its false is already there. The
            // other two report only after frames run.
            Assert.False(unknown);

            AudioPlayer gone = new GameObject().AddComponent<AudioPlayer>();
            bool? goneResult = null;
            new SoundClipCreater("short", gone, ok => goneResult = ok);
            // The player's object is destroyed before its load finishes. goneResult staying null
            // shows the late result reached no callback.
            Object.DestroyImmediate(gone.gameObject);
            Run(() => text != null && missing != null);

            Assert.False(text);
            Assert.False(missing);
            Assert.Null(goneResult);
            Assert.Null(player.GetComponent<AudioSource>().clip);
        }

        [Fact]
        public void SoundEffectPlaysOnceAndRemovesItself()
        {
            m_audio.SetSFXVolume(0.5f);
            m_audio.PlaySFX("short");
            // The third argument sets this effect's volume in place of the SFX volume, giving 0.25
            // against 0.5.
            m_audio.PlaySFX("short", null, 0.25f);
            Run(() => Sources<SFXPlayer>().All(source => source.isPlaying));

            AudioSource[] sources = Sources<SFXPlayer>();
            Assert.Equal(new[] { 0.5f, 0.25f }, sources.Select(source => source.volume));
            Assert.DoesNotContain(sources, source => source.loop);

            // The 0.1 s clips end after five frames, and their players then remove themselves.
            Run(() => Sources<SFXPlayer>().Length == 0, 10);
            Assert.Empty(Sources<SFXPlayer>());
        }

        [Fact]
        public void SoundEffectControls()
        {
            m_audio.PlaySFX("long");
            AudioSource first = Playing<SFXPlayer>("long");
            // PlaySFXOnce destroys the earlier player of the same clip, so first now equals null.
            m_audio.PlaySFXOnce("long");
            Assert.True(first == null);
            AudioSource second = Playing<SFXPlayer>("long");

            m_audio.SetSFXVolume(0.2f);
            Assert.Equal(0.2f, second.volume);
            m_audio.StopSFX(second.GetComponent<SFXPlayer>());
            Assert.Empty(Sources<SFXPlayer>());

            m_audio.SetIsPlayerSFX(false);
            m_audio.PlaySFX("long");
            Assert.Empty(Sources<SFXPlayer>());
            m_audio.SetIsPlayerSFX(true);

            m_audio.PlaySFX("long");
            m_audio.PlaySFX("long");
            m_audio.ClearSFX();
            Assert.Empty(Sources<SFXPlayer>());

            GameObject parent = new GameObject();
            m_audio.PlaySFX("long", parent);
            m_audio.PlayMusic("short", parent);
            // Destroying the parent also destroys the players placed under it, so the calls below
            // must cope with players that are already gone.
            Object.DestroyImmediate(parent);
            m_audio.PlaySFX("long");
            m_audio.PlayMusic("long");
            m_audio.Clear();
            Assert.Empty(Object.FindObjectsOfType<AudioSource>());
        }

        [Fact]
        public void AudioManagerTakesTheListenerOver()
        {
            // Destroying the shared manager makes the next instance build a new one, which has to
            // take over the camera's listener.
            Object.DestroyImmediate(m_audio.gameObject);
            GameObject camera = new GameObject("Main Camera");
            camera.AddComponent<Camera>();
            camera.AddComponent<AudioListener>();

            AudioManager audio = AudioManager.instance;
            audio.SetListenerPos(new Vector3(1, 2, 3));

            Assert.Null(camera.GetComponent<AudioListener>());
            AudioListener listener = Assert.Single(Object.FindObjectsOfType<AudioListener>());
            Assert.Same(audio.gameObject, listener.gameObject);
            Assert.Equal(new Vector3(1, 2, 3), listener.transform.position);
        }
    }
}
