/*
 * Two Unity helpers: one makes a named GameObject under a parent with a new component on it, and
 * one grows a Rect so that it covers two Rects.
 */
namespace SYDATO.Core
{
    using UnityEngine;

    public static class CoreUtils
    {
        public static T QuickInstantiate<T>(string name, Transform parent) where T : Component
        {
            var go = new GameObject(name);
            // Passing false keeps the new object's local position, rotation and scale, so it sits
            // at the parent's origin instead of keeping its world placement.
            go.transform.SetParent(parent, false);
            return go.AddComponent<T>();
        }

        public static Rect UnionRect(this Rect a, Rect b)
        {
            // Example: Rects spanning 0..2 and 1..3 on both axes give one that spans 0..3.
            return Rect.MinMaxRect(Mathf.Min(a.xMin, b.xMin), Mathf.Min(a.yMin, b.yMin),
                Mathf.Max(a.xMax, b.xMax), Mathf.Max(a.yMax, b.yMax));
        }
    }
}
