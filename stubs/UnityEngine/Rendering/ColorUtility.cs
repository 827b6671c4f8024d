// Stand-in for UnityEngine's ColorUtility and RectTransformUtility (engine not available outside Unity).
namespace UnityEngine
{
    public static class ColorUtility
    {
        public static string ToHtmlStringRGB(Color color)
        {
            int B(float v) => Mathf.RoundToInt(Mathf.Clamp01(v) * 255f);
            return $"{B(color.r):X2}{B(color.g):X2}{B(color.b):X2}";
        }
    }

    public static class RectTransformUtility
    {
        // Screen-space overlay canvases (cam null) place world units at screen pixels; otherwise the camera maps the point onto the rect's plane.
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            if (cam == null)
            {
                worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect != null ? rect.position.z : 0f);
                return true;
            }
            var z = rect != null ? rect.position.z - cam.transform.position.z : 0f;
            worldPoint = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, z));
            return true;
        }
    }
}
