/*
 * Where input goes: nowhere, to gameplay, or to the UI.
 */
namespace SYDATO.Game
{
    public enum InputState
    {
        Disabled,
        Game,
        UI
    }
}
