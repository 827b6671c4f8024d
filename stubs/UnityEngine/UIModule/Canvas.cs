// Stand-in for UnityEngine's Canvas, CanvasGroup and CanvasRenderer (engine not available outside Unity; nothing is drawn).
namespace UnityEngine
{
    /// <summary>
    /// Plain properties plus a parent walk; ForceUpdateCanvases does nothing here, while Unity's
    /// makes all canvases update their content.
    /// </summary>
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }

        public bool isRootCanvas => rootCanvas == this;

        public Canvas rootCanvas
        {
            get
            {
                var root = this;
                for (var t = transform.parent; t != null; t = t.parent)
                {
                    var c = t.GetComponent<Canvas>();
                    if (c != null) root = c;
                }
                return root;
            }
        }

        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public sealed class CanvasRenderer : Component
    {
        private Color _color = Color.white;
        public bool cull { get; set; }
        public void SetColor(Color color) { _color = color; }
        public Color GetColor() => _color;
        public void SetAlpha(float alpha) { _color.a = alpha; }
    }
}
