/*
 * Input back ends: Unity's legacy input, Unity's Input System package, or Rewired.
 */
namespace SYDATO.Game
{
    public enum InputSystem
    {
        UnityLegacy,
        UnityInputSystem,
        Rewired
    }
}
