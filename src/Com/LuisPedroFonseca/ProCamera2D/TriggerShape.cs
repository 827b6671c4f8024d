/*
 * Shape of a trigger area: circle or rectangle.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
    public enum TriggerShape
    {
        CIRCLE,
        RECTANGLE
    }
}
