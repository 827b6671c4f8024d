/*
 * Whether a rails trigger disables or enables the rails.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
    public enum TriggerRailsMode
    {
        Disable,
        Enable
    }
}
