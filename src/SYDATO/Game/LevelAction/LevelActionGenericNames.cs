/*
 * Text keys for the Action level: five animation names and five room keys, three of which,
 * topright, bottomleft and bottomright, match Aboard's room keys.
 */
namespace SYDATO.Game.LevelAction
{
    public static class Anims
    {
        public const string Sit = "sit";
        public const string Miss = "miss";
        public const string Hit = "hit";
        public const string Return = "return";
        public const string WakeupNormal = "wakeup_normal";
    }

    public static class Rooms
    {
        public const string TopRight = "topright";
        public const string MidLeft = "midleft";
        public const string MidRight = "midright";
        public const string BottomLeft = "bottomleft";
        public const string BottomRight = "bottomright";
    }
}
