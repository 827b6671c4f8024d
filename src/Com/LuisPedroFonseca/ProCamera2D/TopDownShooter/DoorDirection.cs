/*
 * Door directions for the top-down shooter: left, right, up or down.
 */
namespace Com.LuisPedroFonseca.ProCamera2D.TopDownShooter
{
	public enum DoorDirection 
	{
        Left,
		Right,
		Up,
		Down
    }
}
