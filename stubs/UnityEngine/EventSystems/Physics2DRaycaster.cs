// Stand-in for UnityEngine.EventSystems' PhysicsRaycaster and Physics2DRaycaster (engine not available outside Unity; nothing is hit-tested).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(Camera))]
    public class PhysicsRaycaster : BaseRaycaster
    {
        [SerializeField] protected LayerMask m_EventMask = -1;

        public LayerMask eventMask { get { return m_EventMask; } set { m_EventMask = value; } }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
    }

    public class Physics2DRaycaster : PhysicsRaycaster
    {
        // The hit is the event system's hovered object when it has a 2D collider on a layer of the event mask.
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var es = EventSystem.current;
            var hit = es != null ? es.hoveredGameObject : null;
            if (hit == null || hit.GetComponent<Collider2D>() == null || (eventMask.value & (1 << hit.layer)) == 0) return;
            resultAppendList.Add(new RaycastResult { gameObject = hit, module = this, index = resultAppendList.Count, screenPosition = eventData.position });
        }
    }
}
