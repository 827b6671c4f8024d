/*
 * Bit flags describing world entities; each member is one bit, so values combine, e.g. Container |
 * SingleUse is 5, and EndGame, bit 16, is 65536.
 */
using System;

namespace SYDATO.Game
{
    // This should mirror the enums in DescriptionEditor!
    // These are loaded from file
    // in Assets/Resources/Semantic/descriptions.bin

    [Flags]
    public enum EntityFlag
    {
        /// <summary>
        /// No member is zero, so an entity with no flags is 0, which matches no named member.
        /// </summary>
        Container = 1 << 0,
        MiniGame = 1 << 1,
        SingleUse = 1 << 2,
        HideOut = 1 << 3,
        HideOutNeighbor = 1 << 4,
        Bad = 1 << 5,
        AutoTake = 1 << 6,
        Remove = 1 << 7,
        Stairs = 1 << 8,
        ToBack = 1 << 9,
        ToFront = 1 << 10,
        ToLeft = 1 << 11,
        ToRight = 1 << 12,
        NoInv = 1 << 13,
        RoomAlarm = 1 << 14,
        NoiseBlockingHideOut = 1 << 15,
        EndGame = 1 << 16
    }
}
