/*
 * Axis of a transition effect: horizontal or vertical.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
	public enum TransitionFXDirection 
	{
        Horizontal,
        Vertical
    }
}
