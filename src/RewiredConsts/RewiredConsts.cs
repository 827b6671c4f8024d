/*
 * Holds the integer IDs the game passes to Rewired for input actions, action categories,
 * controller map layouts and players. Each constant is plain compile-time data. The attributes on
 * actions and players only attach a category and a display name; callers use the numeric value.
 * The IDs must equal those defined in the Rewired input setup, because input is queried by these
 * numbers, and changing a value on only one side makes a query read a different action. Nothing
 * here holds state or needs a call order.
 */
namespace RewiredConsts {
    /// <summary>
    /// Action IDs are neither sorted nor contiguous: Default actions use 0 to 7, 20, 25 and 33, and
    /// Ingame ones use 8 to 19, 26, 27 and 32, so the IDs cannot serve as array indexes or as a
    /// loop range.
    /// </summary>
    public static class Action {

        // Default

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Navigate UI Horizontally")]
        public const int MenuNavStickX = 5;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Navigate UI Vertically")]
        public const int MenuNavStickY = 0;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Cursor Up")]
        public const int MenuNavUp = 1;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Cursor Down")]
        public const int MenuNavDown = 2;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "A Button")]
        public const int MenuConfirm = 3;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "B Button")]
        public const int MenuCancel = 4;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Options button")]
        public const int MenuOptions = 6;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Back button")]
        public const int MenuView = 7;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Action0")]
        public const int RemoveController = 20;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "XB1 exclusive")]
        public const int SwitchProfile = 25;

        /// <summary>
        /// Pausing has two IDs, 33 here under Default and 32 under Ingame, so a check of one ID
        /// does not see presses bound only to the other.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Pause Key")]
        public const int MenuPause = 33;


        // Ingame

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Ingame", friendlyName = "Move Woody Horizontally")]
        public const int MoveWoodyX = 8;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Ingame", friendlyName = "Move Woody Vertically")]
        public const int MoveWoodyY = 9;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Ingame", friendlyName = "Pan Camera Horizontally")]
        public const int MoveCameraX = 10;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Ingame", friendlyName = "Pan Camera Vertically")]
        public const int MoveCameraY = 11;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Ingame", friendlyName = "Scroll Inventory Left")]
        public const int InventoryLeft = 12;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Ingame", friendlyName = "Scroll Inventory Right")]
        public const int InventoryRight = 13;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Ingame", friendlyName = "Main Action")]
        public const int Action0 = 14;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Ingame", friendlyName = "Show Worldobject Description")]
        public const int InspectWorld = 15;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Ingame", friendlyName = "Show Inventoryitem Description")]
        public const int InspectInventory = 16;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Ingame", friendlyName = "Zoom Camera")]
        public const int ZoomCamera = 17;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Ingame", friendlyName = "Trick Camera")]
        public const int ActionCam = 18;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Ingame", friendlyName = "Woody Sneak")]
        public const int Sneak = 19;

        /// <summary>
        /// Confirm and cancel during play have IDs 26 and 27, distinct from the menu's 3 and 4, so
        /// menu and in-game bindings are read separately.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Ingame", friendlyName = "Ingame Confirm")]
        public const int GameConfirm = 26;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Ingame", friendlyName = "Ingame Cancel")]
        public const int GameCancel = 27;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Ingame", friendlyName = "InGame Pause Key")]
        public const int GamePause = 32;

    }
    public static class Category {

        // Default

        public const int Default = 0;


        // Japan

        public const int Japan = 1;

    }
    /// <summary>
    /// Each controller type has its own layout numbers starting at Default 0, so a layout ID only
    /// has meaning together with its controller type.
    /// </summary>
    public static class Layout {
        public static class CustomController {
            public const int Default = 0;
        }
        public static class Joystick {
            public const int Default = 0;
            // UI
            public const int UI = 1;
            // Game
            public const int Game = 2;
        }
        /// <summary>
        /// Keyboard reverses the order used by Joystick and Mouse: here Game is 1 and UI is 2, so a
        /// layout number taken from another controller type picks the other layout on a keyboard.
        /// </summary>
        public static class Keyboard {
            public const int Default = 0;
            // Game
            public const int Game = 1;
            // UI
            public const int UI = 2;
        }
        public static class Mouse {
            public const int Default = 0;
            // UI
            public const int UI = 1;
            // Game
            public const int Game = 2;
        }
    }
    /// <summary>
    /// Player IDs are not a dense range: Player0 is 0 but System is a separate large value, so
    /// counting players up from 0 never reaches System.
    /// </summary>
    public static class Player {

        [Rewired.Dev.PlayerIdFieldInfo(friendlyName = "System")]
        public const int System = 9999999;

        [Rewired.Dev.PlayerIdFieldInfo(friendlyName = "Player0")]
        public const int Player0 = 0;

    }
}
