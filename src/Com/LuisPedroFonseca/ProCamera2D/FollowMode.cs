/*
 * Which axes the camera follows: both, horizontal only or vertical only.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
	public enum FollowMode 
	{
        BothAxis,
        HorizontalAxis,
        VerticalAxis
    }
}
