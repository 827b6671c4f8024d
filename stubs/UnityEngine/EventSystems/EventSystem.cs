// Stand-in for UnityEngine.EventSystems.EventSystem (engine not available outside Unity).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

        [SerializeField] private GameObject m_FirstSelected;
        [SerializeField] private bool m_sendNavigationEvents = true;

        private readonly List<BaseInputModule> m_SystemInputModules = new List<BaseInputModule>();
        private BaseInputModule m_CurrentInputModule;
        private GameObject m_CurrentSelected;
        private GameObject m_Hovered;
        private bool m_SelectionGuard;
        private int m_SelectedFrame = -1;

        public static EventSystem current
        {
            get
            {
                s_EventSystems.RemoveAll(e => e == null);
                return s_EventSystems.Count > 0 ? s_EventSystems[0] : null;
            }
            set
            {
                // A system that is not in the list is ignored here without a message. Unity logs
                // an error for it.
                if (s_EventSystems.Remove(value)) s_EventSystems.Insert(0, value);
            }
        }

        public bool sendNavigationEvents { get { return m_sendNavigationEvents; } set { m_sendNavigationEvents = value; } }
        public BaseInputModule currentInputModule => m_CurrentInputModule;
        public GameObject firstSelectedGameObject { get { return m_FirstSelected; } set { m_FirstSelected = value; } }
        public GameObject currentSelectedGameObject => m_CurrentSelected;
        public bool alreadySelecting => m_SelectionGuard;

        // Stand-in only: whether the selection changed during this frame.
        internal bool selectionChangedThisFrame => m_SelectedFrame == Time.frameCount;

        public void UpdateModules()
        {
            GetComponents(m_SystemInputModules);
            m_SystemInputModules.RemoveAll(m => m == null || !m.IsActive());
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            if (selected == m_CurrentSelected)
            {
                m_SelectionGuard = false;
                return;
            }
            ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
            m_CurrentSelected = selected;
            m_SelectedFrame = Time.frameCount;
            ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            m_SelectionGuard = false;
        }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            // The results are left in the order the raycasters append them. Unity sorts the
            // combined list with its raycast comparer before returning, so here the first result
            // need not be the frontmost hit.
            foreach (var r in FindObjectsOfType<BaseRaycaster>())
                if (r.IsActive()) r.Raycast(eventData, raycastResults);
        }

        // Stand-in only: the object under the pointer (nothing is drawn, so nothing is hit-tested).
        public GameObject hoveredGameObject => m_Hovered != null && m_Hovered.activeInHierarchy ? m_Hovered : null;

        // Stand-in only: moves the pointer onto go (null: off everything), sending exit and enter events up the hierarchies.
        public void SendPointerEnter(GameObject go)
        {
            if (go == m_Hovered) return;
            var data = NewPointerData(go);
            for (var t = m_Hovered != null ? m_Hovered.transform : null; t != null; t = t.parent)
                ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
            m_Hovered = go;
            for (var t = go != null ? go.transform : null; t != null; t = t.parent)
                ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
        }

        // Stand-in only: a left click on go (enter, down, up, click), as a mouse would send it.
        public void SendPointerClick(GameObject go)
        {
            SendPointerEnter(go);
            var data = NewPointerData(go);
            var press = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
            if (press == null) press = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            data.pointerPress = press;
            data.eligibleForClick = true;
            data.clickCount = 1;
            ExecuteEvents.Execute(press, data, ExecuteEvents.pointerUpHandler);
            if (press != null && press == ExecuteEvents.GetEventHandler<IPointerClickHandler>(go))
                ExecuteEvents.Execute(press, data, ExecuteEvents.pointerClickHandler);
        }

        // Stand-in only: submit, cancel and move on the selected object, as an input module sends them.
        // Like an input module, they send nothing while sendNavigationEvents is off.
        public bool SendSubmit() => m_sendNavigationEvents && ExecuteEvents.Execute(m_CurrentSelected, new BaseEventData(this), ExecuteEvents.submitHandler);
        public bool SendCancel() => m_sendNavigationEvents && ExecuteEvents.Execute(m_CurrentSelected, new BaseEventData(this), ExecuteEvents.cancelHandler);
        public bool SendMove(MoveDirection dir)
        {
            if (!m_sendNavigationEvents) return false;
            var data = new AxisEventData(this) { moveDir = dir };
            data.moveVector = dir == MoveDirection.Left ? Vector2.left : dir == MoveDirection.Right ? Vector2.right
                : dir == MoveDirection.Up ? Vector2.up : dir == MoveDirection.Down ? Vector2.down : Vector2.zero;
            return ExecuteEvents.Execute(m_CurrentSelected, data, ExecuteEvents.moveHandler);
        }

        private PointerEventData NewPointerData(GameObject go)
        {
            var data = new PointerEventData(this) { pointerEnter = go, button = PointerEventData.InputButton.Left };
            if (go != null)
                data.pointerCurrentRaycast = new RaycastResult { gameObject = go, module = go.GetComponentInParent<BaseRaycaster>() };
            return data;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            if (m_CurrentInputModule != null)
            {
                m_CurrentInputModule.DeactivateModule();
                m_CurrentInputModule = null;
            }
            s_EventSystems.Remove(this);
            base.OnDisable();
        }

        private void ChangeEventModule(BaseInputModule module)
        {
            if (m_CurrentInputModule == module) return;
            if (m_CurrentInputModule != null) m_CurrentInputModule.DeactivateModule();
            if (module != null) module.ActivateModule();
            m_CurrentInputModule = module;
        }

        protected virtual void Update()
        {
            if (current != this) return;
            // Unity's Update does not re-gather the modules here; it only ticks the ones already
            // listed. In this stub, a module enabled or disabled since the last frame is picked up
            // before the activation checks below.
            UpdateModules();
            foreach (var m in m_SystemInputModules) m.UpdateModule();
            var changed = false;
            foreach (var m in m_SystemInputModules)
            {
                if (m.IsModuleSupported() && m.ShouldActivateModule())
                {
                    if (m_CurrentInputModule != m)
                    {
                        ChangeEventModule(m);
                        changed = true;
                    }
                    break;
                }
            }
            if (m_CurrentInputModule == null)
            {
                foreach (var m in m_SystemInputModules)
                {
                    if (m.IsModuleSupported())
                    {
                        ChangeEventModule(m);
                        changed = true;
                        break;
                    }
                }
            }
            if (!changed && m_CurrentInputModule != null) m_CurrentInputModule.Process();
        }
    }
}
