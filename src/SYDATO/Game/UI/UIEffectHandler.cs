/*
 * Plays a sound and a short punch of the scale on a UI element when it is selected or the pointer
 * enters it, as chosen by EffectMask; DoEffect plays it directly. UIControllerBase gives handlers
 * without their own clip the select sound. A disabled handler reacts to no event.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SYDATO.Game.UI
{
    public class UIEffectHandler : MonoBehaviour, ISelectHandler, IPointerEnterHandler
    {
        [Flags]
        public enum UIEventMask
        {
            None = 0,
            OnSelect = 1,
            OnPointerEnter = 2
        }

        [SerializeField]
        private AudioClip audioClip = null;
        [SerializeField]
        private UIEventMask effectMask = UIEventMask.OnSelect;
        [SerializeField]
        private float punchScale = 0.1f;
        [SerializeField]
        private float punchDuration = 0.2f;

        public AudioClip AudioClip
        {
            get => audioClip;
            set => audioClip = value;
        }

        public UIEventMask EffectMask
        {
            get => effectMask;
            set => effectMask = value;
        }

        private void OnDisable()
        {
            DOTween.Kill(GetInstanceID(), true);
        }

        public void OnSelect(BaseEventData eventData)
        {
            if (isActiveAndEnabled && (effectMask & UIEventMask.OnSelect) != 0)
            {
                DoEffect();
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (isActiveAndEnabled && (effectMask & UIEventMask.OnPointerEnter) != 0)
            {
                DoEffect();
            }
        }

        public void DoEffect()
        {
            if (audioClip != null)
            {
                UIControllerBase.PlaySound(audioClip);
            }

            // A running punch is completed first, so the scale always returns to where it was.
            DOTween.Kill(GetInstanceID(), true);
            transform.DOPunchScale(Vector3.one * punchScale, punchDuration, 5, 0f).SetId(GetInstanceID());
        }
    }
}
