/*
 * String names of input axes and buttons, each spelling held once as a constant. They cover
 * movement and camera sticks, gamepad face buttons, mouse axes, menu navigation with confirm and
 * cancel, triggers, bumpers, and the Menu and View buttons.
 */
namespace SYDATO.Game
{
    public static class InputNames
    {
        // outdated, do not use
        public const string Fire1 = "Fire1";
        public const string Fire2 = "Fire2";
        public const string Fire3 = "Fire3";

        public const string MoveAxisX = "Horizontal";
        public const string MoveAxisY = "Vertical";
        /// <summary>
        /// Camera panning and zoom both use the right stick: its two axes and its button press.
        /// </summary>
        public const string MoveCamAxisX = "RightStickHorizontal";
        public const string MoveCamAxisY = "RightStickVertical";
        public const string ZoomCam = "RightStickButton";

        public const string Action = "GamePadSouth";
        public const string TrickCam = "GamePadEast";
        /// <summary>
        /// SwitchProfile and InspectInventory below both hold GamePadNorth, so either constant
        /// refers to the same button.
        /// </summary>
        public const string SwitchProfile = "GamePadNorth";
        
        public const string MouseAxisX = "MouseAxis1";
        public const string MouseAxisY = "MouseAxis2";
        public const string MouseWheelAxis = "MouseAxis3";

        public const string RewiredNavAxisX = "MenuNavStickX";
        public const string RewiredNavAxisY = "MenuNavStickY";
        public const string Submit = "MenuConfirm";
        public const string Cancel = "MenuCancel";

        /// <summary>
        /// InspectWorld takes GamePadWest, the face button not used by Action, TrickCam or the
        /// north pair.
        /// </summary>
        public const string InspectWorld = "GamePadWest";
        public const string InspectInventory = "GamePadNorth";
        
		public const string TriggerLeft = "TriggerLeft";
		public const string TriggerRight = "TriggerRight";
        public const string BumperLeft = "BumperLeft";
        public const string BumperRight = "BumperRight"; 
        
        public const string Menu = "Menu";
        public const string View = "View";
    }
}
