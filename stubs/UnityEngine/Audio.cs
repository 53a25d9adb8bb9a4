// Stand-in for the Unity engine: audio sources, clips, listener and mixers as plain holders (no sound output).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public float length => frequency > 0 ? samples / (float)frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    // isPlaying holds from Play (or PlayDelayed) until Stop or until the clip has run out, in unscaled time.
    public class AudioSource : Behaviour
    {
        bool _playing;
        float _startTime;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float panStereo { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool ignoreListenerVolume { get; set; }
        float Elapsed => (Time.unscaledTime - _startTime) * Math.Abs(pitch);
        public bool isPlaying => _playing && clip != null && (loop || Elapsed < clip.length);
        public float time => isPlaying && Elapsed > 0f ? (loop && clip.length > 0f ? Elapsed % clip.length : Elapsed) : 0f;
        public void Play() { PlayDelayed(0f); }
        public void PlayDelayed(float delay) { _playing = true; _startTime = Time.unscaledTime + delay; }
        /// <summary>
        /// This plays nothing and leaves isPlaying unchanged; Unity plays the clip once over
        /// whatever is already playing.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { _playing = false; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> _params = new Dictionary<string, float>();
        readonly Dictionary<string, AudioMixerSnapshot> _snapshots = new Dictionary<string, AudioMixerSnapshot>();
        /// <summary>
        /// This accepts any name; Unity returns false for a parameter the mixer does not expose.
        /// </summary>
        public bool SetFloat(string name, float value) { _params[name] = value; return true; }
        public bool GetFloat(string name, out float value) => _params.TryGetValue(name, out value);
        public AudioMixerSnapshot FindSnapshot(string name)
        {
            // This makes a snapshot for any name; Unity returns null when the mixer has no
            // snapshot by that name.
            if (!_snapshots.TryGetValue(name, out var s)) _snapshots[name] = s = new AudioMixerSnapshot { name = name, audioMixer = this };
            return s;
        }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; internal set; }
        public void TransitionTo(float timeToReach) { }
    }
}
