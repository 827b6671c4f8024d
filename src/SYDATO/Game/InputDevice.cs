/*
 * Active input device: none, gamepad, or mouse and keyboard.
 */
namespace SYDATO.Game
{
    public enum InputDevice
    {
        None,
        GamePad,
        MouseKeyboard
    }
}
