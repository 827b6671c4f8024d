/*
 * Plays a sound named by an animation event's string parameter on this object's AudioSource,
 * optionally handing the event to a subscriber first; with relayOnly set and a subscriber present,
 * the subscriber replaces the sound.
 */
using System;
using UnityEngine;

namespace SYDATO.Game
{
    public class AnimAudioEventHandler : MonoBehaviour
    {

        [SerializeField]
        AudioSource audioSource;

        [SerializeField]
        bool relayOnly;

        void Awake()
        {
            // If no source is assigned, a child AudioSource is used, and failing that a new
            // component is added; playOnAwake is cleared so it waits for events.
            if (audioSource == null)
                audioSource = gameObject.GetComponentInChildren<AudioSource>();

            if (audioSource == null)
                audioSource = gameObject.AddComponent<AudioSource>();

            audioSource.playOnAwake = false;
        }

        public Action<AnimationEvent> OnAnimationEvent;

        public void OnAnimAudioTrigger(AnimationEvent evt)
        {
            if (evt.animatorClipInfo.weight > 0.5f)
            {
                if(OnAnimationEvent != null)
                {
                    OnAnimationEvent(evt);

                    if (relayOnly)
                        return;
                }

                if (GameAudioPlayer.HasInstance)
                    GameAudioPlayer.Instance.PlaySound(audioSource, evt.stringParameter);
            }
        }
    }
}
