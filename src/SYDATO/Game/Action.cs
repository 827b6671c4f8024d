/*
 * The Rewired action ids that InputController reads, nested in it so that the name Action means
 * these ids only there and System.Action everywhere else in the namespace. Each id is the one
 * RewiredConsts.Action gives the same action; Right, Forward, Speed, UIAdvance, UIBackstep and
 * DevBack have no action there and take ids above the last one it uses. InputController turns
 * CamZoom into the trick camera and CamFocus into the zoom camera, so they take ActionCam ("Trick
 * Camera") and ZoomCamera.
 */
namespace SYDATO.Game
{
    public partial class InputController
    {
        public enum Action
        {
            UINavigateY = RewiredConsts.Action.MenuNavStickY,
            UIConfirm = RewiredConsts.Action.MenuConfirm,
            UIBack = RewiredConsts.Action.MenuCancel,
            UINavigateX = RewiredConsts.Action.MenuNavStickX,
            UIMenu = RewiredConsts.Action.MenuOptions,
            UIEvidences = RewiredConsts.Action.MenuView,
            MoveX = RewiredConsts.Action.MoveWoodyX,
            MoveY = RewiredConsts.Action.MoveWoodyY,
            CameraX = RewiredConsts.Action.MoveCameraX,
            CameraY = RewiredConsts.Action.MoveCameraY,
            InventoryLeft = RewiredConsts.Action.InventoryLeft,
            InventoryRight = RewiredConsts.Action.InventoryRight,
            InventoryUse = RewiredConsts.Action.Action0,
            InspectWorld = RewiredConsts.Action.InspectWorld,
            InspectInventory = RewiredConsts.Action.InspectInventory,
            CamFocus = RewiredConsts.Action.ZoomCamera,
            CamZoom = RewiredConsts.Action.ActionCam,
            Sneak = RewiredConsts.Action.Sneak,
            GameSubmit = RewiredConsts.Action.GameConfirm,
            GameCancel = RewiredConsts.Action.GameCancel,
            Pause = RewiredConsts.Action.GamePause,
            UIPause = RewiredConsts.Action.MenuPause,
            Right = 34,
            Forward,
            Speed,
            UIAdvance,
            UIBackstep,
            DevBack
        }
    }
}
