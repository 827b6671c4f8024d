/*
 * Side a transition effect works from: left, right, up or down.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
    public enum TransitionFXSide
    {
        Left,
        Right,
        Up,
        Down
    }
}
