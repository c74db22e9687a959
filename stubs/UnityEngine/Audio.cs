// Stand-in for Unity's audio (Unity engine): AudioSource plays nothing but keeps its state
// (playing until stopped, or until a non-looping clip's length has passed), AudioClip, AudioListener,
// and UnityEngine.Audio's AudioMixer, which keeps the floats set on it.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    /// <summary>A sound; <see cref="length"/> in seconds (0 for a placeholder unless created with samples).</summary>
    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; } = 44100;
        public int channels { get; private set; } = 1;
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    /// <summary>A sound player: Play/Stop/Pause change its state; nothing is heard.</summary>
    public sealed class AudioSource : Behaviour
    {
        private bool playing, paused;
        private float startedAt, pausedAt;

        public AudioClip clip { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public int priority { get; set; } = 128;
        public float panStereo { get; set; }
        public float spatialBlend { get; set; }
        public float reverbZoneMix { get; set; } = 1f;
        public bool bypassEffects { get; set; }
        public bool bypassListenerEffects { get; set; }
        public bool bypassReverbZones { get; set; }
        /// <summary>Clips started with PlayOneShot, most recent last (for inspection).</summary>
        public List<AudioClip> OneShots { get; } = new List<AudioClip>();

        /// <summary>Seconds into the clip.</summary>
        public float time => playing ? ((paused ? pausedAt : Time.unscaledTime) - startedAt) * System.Math.Abs(pitch) : 0f;

        /// <summary>True from Play until Stop, or until a non-looping clip's length has passed (at least one frame).</summary>
        public bool isPlaying
        {
            get
            {
                if (!playing || paused) return false;
                if (loop || clip == null) return true;
                float elapsed = time;
                return elapsed <= 0f || elapsed < clip.length;
            }
        }

        public void Play()
        {
            playing = true;
            paused = false;
            startedAt = Time.unscaledTime;
        }

        public void PlayDelayed(float delay)
        {
            Play();
            startedAt += delay;
        }

        public void Stop() => playing = paused = false;

        public void Pause()
        {
            if (!playing || paused) return;
            paused = true;
            pausedAt = Time.unscaledTime;
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            startedAt += Time.unscaledTime - pausedAt;
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f) => OneShots.Add(oneShot);

        private void Awake()
        {
            if (playOnAwake && clip != null) Play();
        }
    }

    /// <summary>The ears of the scene; the global volume and pause are kept.</summary>
    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>A mixer: exposed parameters keep the values set on them.</summary>
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
        public bool ClearFloat(string name) => values.Remove(name);
    }

    /// <summary>A group of a mixer that sources send their output to.</summary>
    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; set; }
    }
}
