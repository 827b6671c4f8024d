/*
 * Keeps a UI element over a point of the world: every frame the anchor's position (or, without an
 * anchor, the position set with SetAnchoredPosition) is projected through WorldCamera (Camera.main
 * when none is set) onto the root canvas, and the element is moved there. Disabling the component
 * leaves the element where it was last placed.
 */
using UnityEngine;

namespace SYDATO.Game.UI
{
    public class AttachToWorldPosition : MonoBehaviour
    {
        [SerializeField]
        private Camera worldCamera;
        [SerializeField]
        private Anchor anchor;
        /// <summary>
        /// The world position followed while no anchor is set.
        /// </summary>
        [SerializeField]
        private Vector3 anchoredPosition;

        public Camera WorldCamera
        {
            get => worldCamera;
            set => worldCamera = value;
        }

        public void SetAnchor(Anchor newAnchor)
        {
            anchor = newAnchor;
        }

        public void SetAnchoredPosition(Vector3 position)
        {
            anchoredPosition = position;
        }

        private void LateUpdate()
        {
            Camera cam = worldCamera != null ? worldCamera : Camera.main;
            Canvas canvas = GetComponentInParent<Canvas>();
            if (cam == null || canvas == null)
            {
                return;
            }

            // Viewport (0,0) is the lower left corner of the canvas and (1,1) the upper right, so
            // the point in canvas space is measured from the canvas pivot.
            RectTransform canvasTransform = canvas.rootCanvas.transform as RectTransform;
            Vector2 viewportPos = cam.WorldToViewportPoint(anchor != null ? anchor.transform.position : anchoredPosition);
            Vector3 canvasPos = new Vector3(
                (viewportPos.x - canvasTransform.pivot.x) * canvasTransform.sizeDelta.x,
                (viewportPos.y - canvasTransform.pivot.y) * canvasTransform.sizeDelta.y,
                0f);
            transform.position = canvasTransform.TransformPoint(canvasPos);
        }
    }
}
