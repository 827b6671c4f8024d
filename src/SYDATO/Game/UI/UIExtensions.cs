/*
 * Extension methods for uGUI components: scrolling a ScrollRect so that an element is centred, and
 * setting a GraphicRaycaster's blocking mask, which has no public setter.
 */
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace SYDATO.Game.UI
{
    public static class UIExtensions
    {
        private const float ScrollToCenterDuration = 0.25f;

        private static readonly FieldInfo blockingMaskField =
            typeof(GraphicRaycaster).GetField("m_BlockingMask", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// Tweens the vertical scroll position so that the target's pivot lies in the middle of
        /// the viewport, as far as the content allows.
        /// </summary>
        public static Tweener ScrollToCenter(this ScrollRect scrollRect, RectTransform target)
        {
            RectTransform content = scrollRect.content;
            RectTransform viewport = scrollRect.viewport != null ? scrollRect.viewport : (RectTransform)scrollRect.transform;
            float targetPos = scrollRect.verticalNormalizedPosition;

            float scrollableHeight = content.rect.height - viewport.rect.height;
            if (target != null && scrollableHeight > 0f)
            {
                // Distance of the target below the top edge of the content, in content space.
                float contentTop = (1f - content.pivot.y) * content.rect.height;
                float fromTop = contentTop - content.InverseTransformPoint(target.position).y;
                targetPos = 1f - Mathf.Clamp01((fromTop - viewport.rect.height * 0.5f) / scrollableHeight);
            }

            return scrollRect.DOVerticalNormalizedPos(targetPos, ScrollToCenterDuration);
        }

        public static void SetBlockingMask(this GraphicRaycaster raycaster, int layerMask)
        {
            if (raycaster != null && blockingMaskField != null)
            {
                blockingMaskField.SetValue(raycaster, (LayerMask)layerMask);
            }
        }
    }
}
