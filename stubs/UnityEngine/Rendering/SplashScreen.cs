// Stand-in for UnityEngine.Rendering.SplashScreen (engine not available outside Unity; no splash screen is shown).
namespace UnityEngine.Rendering
{
    public static class SplashScreen
    {
        public static bool isFinished => true;
    }
}
