/*
 * Sends pointer clicks and UI submits to one event assigned in the inspector, and UI cancels to
 * another, so one component answers both pointer and navigation input. When skipInInitialStart is
 * set, all three handlers ignore events that arrive between Awake and Start. BaseEvent and
 * MenuButtonEvent are serializable UnityEvent subclasses, so Unity can show and store them in the
 * inspector.
 */
using SYDATO.Game.UI;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    [System.Serializable]
    public class BaseEvent : UnityEvent<BaseEventData>
    {

    }

    public class CombinedEventTrigger : MonoBehaviour, IPointerClickHandler, ISubmitHandler, ICancelHandler
    {
        [SerializeField]
        protected BaseEvent OnClickOrSubmit;
        [SerializeField]
        protected BaseEvent OnBackOrCancel;

        [SerializeField]
        protected bool skipInInitialStart; //for example when the object is disabled until a cutscene ends and we dont want to skip menu music

        /// <summary>
        /// This is true from Awake until Start, which Unity calls before the script's first frame
        /// update. Events in that window are the ones skipped.
        /// </summary>
        private bool isInitialStart;

        private void Awake()
        {
            isInitialStart = true;
        }

        void Start()
        {
            isInitialStart = false;
        }


        public virtual void OnPointerClick(PointerEventData evt)
        {
            if (isInitialStart && skipInInitialStart)
                return;
            
            if (OnClickOrSubmit != null)
            {
                OnClickOrSubmit.Invoke(evt);
            }

        }

        public virtual void OnSubmit(BaseEventData evt)
        {
            if (isInitialStart && skipInInitialStart)
                return;

            if (OnClickOrSubmit != null)
            {
                OnClickOrSubmit.Invoke(evt);
            }
        }

        public virtual void OnCancel(BaseEventData evt)
        {
            if (isInitialStart && skipInInitialStart)
                return;

            if (OnBackOrCancel != null)
            {
                OnBackOrCancel.Invoke(evt);
            }
        }
    }


    [System.Serializable]
    public class MenuButtonEvent : UnityEvent<MenuScreen.ButtonID, BaseEventData>
    {

    }

}
