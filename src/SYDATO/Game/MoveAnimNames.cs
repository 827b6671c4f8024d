namespace SYDATO.Game
{
    // Directional anim names per move type: a prefix per MoveType, then the direction index for
    // the four main directions (Up, Right, Down, Left: "mg0".."mg3") and the index plus "x" for
    // the diagonals (UpRight, DownRight, DownLeft, UpLeft: "mg0x".."mg3x").
    public static class MoveAnimNames
    {
        private static readonly string[] Prefixes =
        {
            EntityAnimSet.AnimPrefixIdle,   // Idle
            EntityAnimSet.AnimPrefixSneak,  // Sneak
            EntityAnimSet.AnimPrefixWalk,   // Walk
            EntityAnimSet.AnimPrefixRun,    // Run
            "mt",                           // RunToToilet
            "sk",                           // Skating
            "cb",                           // CarryBowlingBall
            "cp",                           // CarryPie
            "cs",                           // CarrySki
            "cf",                           // CarryFifi
            "st",                           // Start
            "sf",                           // SneakFast
            "mz",                           // Stair
            "sw",                           // Swim
            "su",                           // StandUp
            "np",                           // Nudge_PassiveAggressive
        };

        public static readonly string[,] Move = CreateMoveNames();

        public static string[] GetAnimNames(MoveType moveType)
        {
            var names = new string[(int)MoveDir.MoveDirCount];
            for (int dir = 0; dir < names.Length; dir++)
            {
                names[dir] = Move[(int)moveType, dir];
            }
            return names;
        }

        private static string[,] CreateMoveNames()
        {
            var names = new string[(int)MoveType.MoveTypeCount, (int)MoveDir.MoveDirCount];
            for (int type = 0; type < names.GetLength(0); type++)
            {
                for (int dir = 0; dir < names.GetLength(1); dir++)
                {
                    names[type, dir] = dir < 4 ? Prefixes[type] + dir : Prefixes[type] + (dir - 4) + "x";
                }
            }
            return names;
        }
    }
}
