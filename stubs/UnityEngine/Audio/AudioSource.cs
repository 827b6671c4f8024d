// Stand-in for UnityEngine's AudioSource and AudioClip (engine not available outside Unity; nothing is heard, play state follows the clip's length in real time).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    public sealed class AudioListener : Behaviour { }

    public sealed class AudioSource : Behaviour
    {
        private bool _playing;
        private bool _paused;
        private float _startTime;
        private float _pausedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public bool bypassEffects { get; set; }
        public bool bypassReverbZones { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

        // Stand-in only: the last clip given to PlayOneShot.
        public AudioClip lastOneShotClip { get; private set; }

        /// <summary>
        /// Real time since Play, which keeps growing past the end on a loop, where Unity gives the
        /// position in the clip: a looping 3 s clip gives 7 here after 7 s, and 1 in Unity.
        /// </summary>
        public float time => !_playing ? 0f : _paused ? _pausedAt : Time.realtimeSinceStartup - _startTime;

        public bool isPlaying
        {
            get
            {
                if (!_playing || _paused || clip == null) return false;
                if (!loop && time >= clip.length) _playing = false;
                return _playing;
            }
        }

        public void Play()
        {
            _playing = clip != null;
            _paused = false;
            _startTime = Time.realtimeSinceStartup;
        }

        public void Stop() { _playing = false; _paused = false; }

        public void Pause()
        {
            if (!_playing || _paused) return;
            _pausedAt = time;
            _paused = true;
        }

        public void UnPause()
        {
            if (!_paused) return;
            _paused = false;
            _startTime = Time.realtimeSinceStartup - _pausedAt;
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        /// <summary>
        /// Nothing is heard, and volumeScale is ignored.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShotClip = clip; }
    }
}
