/*
 * Eight movement directions with Undefined at -1; Up starts at 0, so MoveDirCount is 8.
 */
namespace SYDATO.Game
{
    public enum MoveDir
    {
        Undefined = -1,
        Up,
        Right,
        Down,
        Left,
        UpRight,
        DownRight,
        DownLeft,
        UpLeft,

        MoveDirCount
    }
}
