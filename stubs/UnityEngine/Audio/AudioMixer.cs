// Stand-in for UnityEngine.Audio's AudioMixer and AudioMixerGroup (engine not available outside Unity; exposed parameters are kept, nothing is mixed).
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _params = new Dictionary<string, float>();
        private readonly Dictionary<string, AudioMixerGroup> _groups = new Dictionary<string, AudioMixerGroup>();

        public bool SetFloat(string name, float value)
        {
            _params[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => _params.TryGetValue(name, out value);

        // Groups come from the mixer asset in the engine; here each path names one group, made on first request.
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            var key = subPath ?? string.Empty;
            if (!_groups.TryGetValue(key, out var g)) _groups[key] = g = new AudioMixerGroup { name = key, audioMixer = this };
            return new[] { g };
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
    }
}
