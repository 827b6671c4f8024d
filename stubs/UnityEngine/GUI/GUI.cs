// Stand-in for UnityEngine's immediate-mode GUI and RectOffset (engine not available outside Unity; nothing is drawn).
namespace UnityEngine
{
    [System.Serializable]
    public class RectOffset
    {
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        public int left;
        public int right;
        public int top;
        public int bottom;
    }

    public class GUIStyle { }

    public static class GUI
    {
        public static void Label(Rect position, string text) { }
        public static void DrawTexture(Rect position, Texture image) { }
    }
}
