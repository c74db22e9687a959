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
        private bool playing;
        private float startedAt;

        public AudioClip clip { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public int priority { get; set; } = 128;
        public float panStereo { get; set; }
        public float spatialBlend { get; set; }
        public float reverbZoneMix { get; set; } = 1f;
        public bool bypassEffects { get; set; }
        public bool bypassListenerEffects { get; set; }
        public bool bypassReverbZones { get; set; }

        /// <summary>Seconds into the clip.</summary>
        public float time => playing ? (Time.unscaledTime - startedAt) * System.Math.Abs(pitch) : 0f;

        /// <summary>True from Play until Stop, or until a non-looping clip's length has passed (at least one frame).</summary>
        public bool isPlaying
        {
            get
            {
                if (!playing) return false;
                if (loop || clip == null) return true;
                float elapsed = time;
                return elapsed <= 0f || elapsed < clip.length;
            }
        }

        public void Play()
        {
            playing = true;
            startedAt = Time.unscaledTime;
        }

        private void Awake()
        {
            if (playOnAwake && clip != null) Play();
        }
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
    }

    /// <summary>A group of a mixer that sources send their output to.</summary>
    public class AudioMixerGroup : Object
    {
    }
}
