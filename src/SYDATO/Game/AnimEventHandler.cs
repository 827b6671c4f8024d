/*
 * Plays sounds requested by animation audio events on an assigned AudioSource, and can be switched
 * off through IsHandlingEvents; events are ignored until Start has run.
 */
using UnityEngine;

namespace SYDATO.Game
{
    public class AnimEventHandler : MonoBehaviour
    {
        [SerializeField]
        AudioSource _audioSource;

        bool _isHandlingEvents;

        private void Start()
        {
            _isHandlingEvents = true;
        }

        public AudioSource AudioSource
        {
            get
            {
                return _audioSource;
            }
            set
            {
                _audioSource = value;
            }
        }

        public bool IsHandlingEvents
        {
            get
            {
                return _isHandlingEvents;
            }
            set
            {
                _isHandlingEvents = value;
            }
        }

        /// <summary>
        /// These logging handlers' names differ from the callback names in AnimEvents, so events
        /// built there call neither of them.
        /// </summary>
        public void DISABLED_OnAnimBegin(AnimationEvent evt)
        {
            if (evt.animatorClipInfo.weight > 0.5f)
                Debug.LogFormat("Anim Started: {0} ({1})", evt.animatorClipInfo.clip.name, evt.time);
        }

        public void DISABLED_OnAnimComplete(AnimationEvent evt)
        {
            if (evt.animatorClipInfo.weight > 0.5f)
                Debug.LogFormat("Anim Completed: {0} ({1})", evt.animatorClipInfo.clip.name, evt.time);
        }

        public void OnAnimAudioTrigger(AnimationEvent evt)
        {
            // Returns early when handling is off or no GameAudioPlayer exists; a clip at weight
            // 0.5 or below, such as the fading half of a crossfade, plays nothing.
            if (!_isHandlingEvents || !GameAudioPlayer.HasInstance)
                return;

            if (evt.animatorClipInfo.weight > 0.5f)
                GameAudioPlayer.Instance.PlaySound(_audioSource, evt.stringParameter);
        }
    }
}
