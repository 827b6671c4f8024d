/*
 * Entry modes for placing a character in a room; Default (zero) is what an unset AnchorType holds,
 * Undefined names no type at all, while In, Out and Direct each carry the placement rule noted on them.
 */
namespace SYDATO.Game
{
    /// <summary>
    /// Used to specify from where we enter the room.
    /// </summary>
    public enum AnchorType
    {
        Undefined = -1,

        Default,

        /// <summary>
        /// we come through the hide out, so set us right behind the entrance (also disables input for a while)
        /// </summary>
        In,

        /// <summary>
        /// Used when the neighbor leaves the game over the stairs at the front porch.
        /// </summary>
        Out,

        /// <summary>
        /// sets up character in the center of camera view
        /// <para>Used for debug purposes, but also to spawn Woody at the end of the introduction anim.</para>
        /// </summary>
        Direct,
    }
}
