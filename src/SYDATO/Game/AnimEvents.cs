/*
 * Builds Unity AnimationEvent objects whose function names match the handler methods on animated
 * objects, with a helper for audio triggers that carry a sound path.
 */
using UnityEngine;

namespace SYDATO.Game
{
    public enum AnimEventType
    {
        /// <summary>
        /// Undefined, like any value without a case, leaves functionName unset, so the caller must
        /// assign it.
        /// </summary>
        Undefined = 0,
        AudioTrigger,
        Begin,
        Complete
    }

    public class AnimEvents
    {
        public const string SoundTriggeredCallback = "OnAnimAudioTrigger";
        public const string AnimBeginCallback = "OnAnimBegin";
        public const string AnimCompleteCallback = "OnAnimComplete";

        public static AnimationEvent CreateAnimationEvent(float time, AnimEventType type = AnimEventType.Undefined)
        {
            var evt = new AnimationEvent();
            evt.time = time;
            // DontRequireReceiver lets the event fire without error on objects that have no
            // matching method.
            evt.messageOptions = SendMessageOptions.DontRequireReceiver;

            switch (type)
            {
                default:
                    break;

                case AnimEventType.AudioTrigger:
                    evt.functionName = SoundTriggeredCallback;
                    break;

                case AnimEventType.Begin:
                    evt.functionName = AnimBeginCallback;
                    break;

                case AnimEventType.Complete:
                    evt.functionName = AnimCompleteCallback;
                    break;
            }

            return evt;
        }

        public static AnimationEvent CreateAudioTriggerEvent(float time, string sfxAssetPath)
        {
            var evt = CreateAnimationEvent(time, AnimEventType.AudioTrigger);
            // The path travels as stringParameter, which the audio handlers pass to
            // GameAudioPlayer.PlaySound.
            evt.stringParameter = sfxAssetPath;
            return evt;
        }
    }
}
