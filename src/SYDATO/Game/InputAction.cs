/*
 * High-level input actions for movement, sneaking, inventory, camera, menus and UI; None is 0 and
 * the rest count up to Pause at 23.
 */
namespace SYDATO.Game
{
    public enum InputAction
    {
        None = 0,
        Stand,
        Move,
        DoAction,
        ActivateSneak,
        DeactivateSneak,
        InspectInventory,
        InspectWorld,
        InventoryLeft,
        InventoryRight,
        PanCamera,
        ToggleTrickCam,
        ToggleZoomCam,
        OpenMenu,
        View,
        Submit,
        Cancel,
        NavigateUI,
        AnyButtonUI,
        SwitchUser,
        MouseMoved,
        GameSubmit,
        GameCancel,
        Pause
    }
}
