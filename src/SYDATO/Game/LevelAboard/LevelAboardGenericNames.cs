/*
 * Text keys for the Aboard level: neighbor anchor points, animation names, two icons, four room
 * keys, one trigger and world object keys. World objects put a room key and a slash first, as in
 * topleft/buffet, while keys without a prefix are the ones marked Inventory.
 */
namespace SYDATO.Game.LevelAboard
{
    public static class Anchors
    {
        public const string NeighborEntry = "neighbor_entry";
        public const string NeighborShout = "neighbor_shout";
        public const string NeighborLeft = "neighborleft";
    }

    /// <summary>
    /// BuffetCrash and OlgaCrash both hold crash, which is also the generic Triggers.Crash text, so
    /// the key alone does not say whose animation is meant.
    /// </summary>
    public static class Anims
    {
        public const string BuffetCrash = "crash";
        public const string OlgaEat = "eat";
        public const string OlgaCrash = "crash";
        public const string Slip = "slip";
        public const string SlipLeft = "slipleft";
        public const string BuffetFlirt = "flirt";
        public const string CrashShort = "crash_short";
        public const string CrashLong = "crash_long";
    }

    public static class Icons
    {
        public const string SeaView = "seaview";
        public const string OlgaEating = "olgaeating";
    }

    /// <summary>
    /// These four keys are the prefixes of the WorldObjects keys below, e.g. topright in
    /// topright/waterpuddle.
    /// </summary>
    public static class Rooms
    {
        public const string TopLeft = "topleft";
        public const string TopRight = "topright";
        public const string BottomLeft = "bottomleft";
        public const string BottomRight = "bottomright";
    }

    public static class Triggers
    {
        /// <summary>
        /// buffet_crash is a separate key from the plain crash animation keys above.
        /// </summary>
        public const string BuffetCrash = "buffet_crash";
    }

    public static class WorldObjects
    {
        /// <summary>
        /// Most objects have a second key for a changed state, made with a suffix: _damaged,
        /// _closed, _open or _manip; the soaped puddle instead has its own name, soappuddle.
        /// </summary>
        public const string BuffetNormal = "topleft/buffet";
        public const string BuffetDamaged = "topleft/buffet_damaged";
        public const string Puddle = "topright/waterpuddle";
        public const string PuddleClosed = "topright/waterpuddle_closed";
        public const string PuddleSoaped = "topright/soappuddle";
        public const string RelingClosed = "topright/reling";
        public const string RelingOpened = "topright/reling_open";
        public const string Soapbox = "bottomleft/soapchest";
        public const string SoapboxClosed = "bottomleft/soapchest_closed";
        /// <summary>
        /// HairpinFloor and Hairpin share the name hairpin; only the floor key carries the
        /// bottomleft prefix.
        /// </summary>
        public const string HairpinFloor = "bottomleft/hairpin";
        public const string Hairpin = "hairpin"; // Inventory
        public const string ToolboxClosed = "bottomright/toolbox";
        public const string ToolboxOpened = "bottomright/toolbox_open";
        public const string Wrench = "wrench"; // Inventory
        public const string Knife = "knife"; // Inventory
        public const string Entry = "entry"; // Inventory
        public const string Soap = "soap"; // Inventory
        public const string Hat = "topleft/captncap";
        public const string HatClosed = "topleft/captncap_closed";
        public const string HatManip = "topleft/captncap_manip";
        public const string Beautycase = "bottomleft/beautycase";
        public const string BeautycaseClosed = "bottomleft/beautycase_closed";
        public const string SpaghettiCar = "topleft/spaghetticar";
        public const string SpaghettiCarClosed = "topleft/spaghetticar_closed";
        public const string SpaghettiLadle = "topleft/ladle";
    }
}
