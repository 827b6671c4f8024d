// Stand-in for UnityEngine.EventSystems.BaseInputModule (engine not available outside Unity).
namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(EventSystem))]
    public abstract class BaseInputModule : UIBehaviour
    {
        private EventSystem m_EventSystem;

        protected EventSystem eventSystem => m_EventSystem != null ? m_EventSystem : (m_EventSystem = GetComponent<EventSystem>());

        protected override void OnEnable()
        {
            base.OnEnable();
            if (eventSystem != null) eventSystem.UpdateModules();
        }

        protected override void OnDisable()
        {
            if (eventSystem != null) eventSystem.UpdateModules();
            base.OnDisable();
        }

        public abstract void Process();

        /// <summary>
        /// Builds a new object on every call, and GetAxisEventData below does the same. Unity's
        /// module caches one of each, resets it and reuses it, so data an earlier call returned is
        /// overwritten there but not here.
        /// </summary>
        protected virtual BaseEventData GetBaseEventData() => new BaseEventData(eventSystem);

        protected virtual AxisEventData GetAxisEventData(float x, float y, float moveDeadZone)
        {
            return new AxisEventData(eventSystem) { moveVector = new Vector2(x, y), moveDir = DetermineMoveDirection(x, y, moveDeadZone) };
        }

        protected static MoveDirection DetermineMoveDirection(float x, float y, float deadZone)
        {
            if (new Vector2(x, y).sqrMagnitude < deadZone * deadZone) return MoveDirection.None;
            if (Mathf.Abs(x) > Mathf.Abs(y)) return x > 0 ? MoveDirection.Right : MoveDirection.Left;
            return y > 0 ? MoveDirection.Up : MoveDirection.Down;
        }

        public virtual bool ShouldActivateModule() => enabled && gameObject.activeInHierarchy;
        public virtual void DeactivateModule() { }
        public virtual void ActivateModule() { }
        public virtual void UpdateModule() { }
        public virtual bool IsModuleSupported() => true;
    }
}
