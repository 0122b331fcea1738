// Stand-in for the Unity engine: audio sources that play silently for their clip's length in simulated time.
using System;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly System.Collections.Generic.Dictionary<string, float> m_Params = new System.Collections.Generic.Dictionary<string, float>();
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        /// <summary>
        /// Accepts any name and always returns true, unlike Unity, which returns false for a
        /// parameter the mixer does not expose.
        /// </summary>
        public bool SetFloat(string name, float value) { m_Params[name] = value; return true; }
        public bool GetFloat(string name, out float value) => m_Params.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object
    {
    }
}

namespace UnityEngine
{
    using UnityEngine.Audio;

    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

    public sealed class AudioClip : Object
    {
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; }

        internal static AudioClip Placeholder(string name) => new AudioClip { name = name };

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public sealed class AudioSource : Behaviour
    {
        bool m_Playing, m_Paused;
        float m_Start, m_Elapsed;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool bypassReverbZones { get; set; }
        public float reverbZoneMix { get; set; } = 1f;
        public int priority { get; set; } = 128;

        float Elapsed => m_Paused ? m_Elapsed : m_Elapsed + (Time.time - m_Start) * Math.Abs(pitch);

        // Plays for the clip's length, or until stopped when looping.
        public bool isPlaying => m_Playing && !m_Paused && clip != null && (loop || Elapsed < clip.length);

        public float time
        {
            get
            {
                if (!m_Playing || clip == null) return 0f;
                float e = Elapsed, len = clip.length;
                return loop && len > 0 ? e % len : Math.Min(e, len);
            }
            set { m_Elapsed = value; m_Start = Time.time; }
        }

        public void Play() { m_Playing = clip != null; m_Paused = false; m_Elapsed = 0; m_Start = Time.time; }
        /// <summary>
        /// The delay is ignored here, whereas Unity starts playback after that many samples.
        /// </summary>
        public void Play(ulong delay) => Play();
        /// <summary>
        /// Plays nothing and leaves isPlaying unchanged, unlike Unity.
        /// </summary>
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
        public void Stop() { m_Playing = false; m_Paused = false; m_Elapsed = 0; }
        public void Pause() { if (m_Playing && !m_Paused) { m_Elapsed = Elapsed; m_Paused = true; } }
        /// <summary>
        /// Creates no source here, unlike Unity, which spawns a temporary one to play the clip.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip c, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume) { }
    }
}
