// Unity stand-in (plain stand-in, no sound): AudioSource keeps its clip, volume, loop and playing
// state; an AudioMixer keeps its exposed parameters (e.g. "Volume" in dB). Clips are blank assets.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        private float _volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        private bool _playing;
        private float _startAt;

        /// <summary>Kept between 0 and 1, as Unity keeps it.</summary>
        public float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp01(value); }
        }

        /// <summary>Playing (from PlayDelayed on, as Unity has it), unless a clip that does not loop has run out.</summary>
        public bool isPlaying
        {
            get
            {
                if (_playing && !loop && clip && Time.time >= _startAt + clip.length) _playing = false;
                return _playing;
            }
        }

        public void Play()
        {
            _playing = true;
            _startAt = Time.time;
        }

        public void PlayDelayed(float delay)
        {
            _playing = true;
            _startAt = Time.time + delay;
        }

        public void Stop() => _playing = false;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            _parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => _parameters.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object
    {
        private AudioMixer _mixer;

        public AudioMixer audioMixer
        {
            get { return _mixer ? _mixer : (_mixer = new AudioMixer { name = name }); }
        }
    }
}
