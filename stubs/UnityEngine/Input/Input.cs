// Stand-in for UnityEngine's Input, KeyCode, Cursor, CursorLockMode and CursorMode (engine not available outside Unity; no device is read, values set are kept).
namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27 }
    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }
    public enum CursorMode { Auto = 0, ForceSoftware = 1 }

    public static class Input
    {
        // Stand-in only: settable, as no mouse is read.
        public static Vector3 mousePosition { get; set; }
        public static bool mousePresent { get; set; } = true;

        public static float GetAxis(string axisName) => 0f;
        public static bool GetKeyDown(KeyCode key) => false;
        public static bool GetMouseButtonDown(int button) => false;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }

        // Stand-in only: the last cursor image set.
        public static Texture2D texture { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { Cursor.texture = texture; }
    }
}
