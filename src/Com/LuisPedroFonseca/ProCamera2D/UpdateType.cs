/*
 * When the camera updates: in LateUpdate, in FixedUpdate or only when called manually.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
    public enum UpdateType
    {
        LateUpdate,
        FixedUpdate,
        ManualUpdate
    }
}
