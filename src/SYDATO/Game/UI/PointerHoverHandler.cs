/*
 * Raises onHoverStart after the pointer has rested on this object for a real-time delay, and
 * onHoverStop when the pointer leaves. Only listeners assigned in the inspector count, since
 * GetPersistentEventCount sees persistent ones only; listeners added in code alone trigger
 * nothing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SYDATO.Game.UI
{
    public class PointerHoverHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [Space]
        [SerializeField]
        private bool destroyWhenNoMouse = true;
        [SerializeField]
        private UnityEngine.Events.UnityEvent onHoverStart;
        [SerializeField]
        private UnityEngine.Events.UnityEvent onHoverStop;
        [SerializeField]
        private float _onPointerHoverDelay = 3.0f;


        private bool isPointerHovering = false;
        private Coroutine hoverDelayCoroutine;

        void Awake()
        {
            // Removes only this component, not the GameObject, when the mouse does not control
            // input at Awake.
            if (destroyWhenNoMouse && (InputController.IsMouseControlled == false))
            {
                Destroy(this);
            }
        }

        public float OnPointerHoverDelay { get => _onPointerHoverDelay; set => _onPointerHoverDelay = value; }

        public void OnPointerEnter(PointerEventData pEvt)
        {
            StartHovering();
        }

        public void OnPointerExit(PointerEventData pEvt)
        {
            StopHovering();
        }

        private void StartHovering()
        {
            isPointerHovering = true;

            if (HasListeners(onHoverStart) == true)
            {
                // Re-entering restarts the delay rather than stacking a second coroutine.
                if (hoverDelayCoroutine != null)
                {
                    StopCoroutine(hoverDelayCoroutine);
                }

                if (_onPointerHoverDelay > 0)
                {
                    hoverDelayCoroutine = StartCoroutine(OnHoverDelayCoroutine());
                }
                else
                {
                    onHoverStart.Invoke();
                }
            }
        }

        private void StopHovering()
        {
            if (hoverDelayCoroutine != null)
            {
                StopCoroutine(hoverDelayCoroutine);
            }

            hoverDelayCoroutine = null;
            isPointerHovering = false;

            // onHoverStop fires on each exit while it has listeners, even when the delayed
            // onHoverStart never ran.
            if (HasListeners(onHoverStop) == true)
            {
                onHoverStop.Invoke();
            }
        }

        private IEnumerator OnHoverDelayCoroutine()
        {
            if (onHoverStart == null)
            {
                yield break;
            }

            // The wait is in real time, so Time.timeScale does not affect it; the default 3 s
            // passes even at a time scale of 0.
            yield return new WaitForSecondsRealtime(_onPointerHoverDelay);
            // Listeners are checked again because they may have changed during the wait.
            if (HasListeners(onHoverStart) == true)
            {
                onHoverStart.Invoke();
            }

            hoverDelayCoroutine = null;
        }

        private bool HasListeners(UnityEngine.Events.UnityEvent evt)
        {
            return (evt != null) && (evt.GetPersistentEventCount() > 0);
        }

    }
}
