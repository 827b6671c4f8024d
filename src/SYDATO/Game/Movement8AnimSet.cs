/*
 * Extends the four-direction set with diagonal anims. A direction comes from a vector's angle cut
 * into 45 degree sectors. A diagonal facing uses its own anim when one is set; any other facing,
 * or an unset diagonal, goes to the four-direction base. Snap keeps a vector's length but turns it
 * onto the nearest of the eight directions.
 */
using UnityEngine;

namespace SYDATO.Game
{
    // The anims of one move type for all eight directions.
    public class Movement8AnimSet : MovementAnimSet
    {
        [SerializeField] protected EntityAnimation _upRight;
        [SerializeField] protected EntityAnimation _downRight;
        [SerializeField] protected EntityAnimation _downLeft;
        [SerializeField] protected EntityAnimation _upLeft;

        public void SetUpRight(EntityAnimation anim) { _upRight = anim; }
        public void SetDownRight(EntityAnimation anim) { _downRight = anim; }
        public void SetDownLeft(EntityAnimation anim) { _downLeft = anim; }
        public void SetUpLeft(EntityAnimation anim) { _upLeft = anim; }

        // Maps a vector to the nearest of the eight directions (45 degree sectors); zero is Undefined.
        public static MoveDir VectorToDirection(Vector2 v)
        {
            if (v == Vector2.zero)
            {
                return MoveDir.Undefined;
            }

            // The angle in degrees, divided by 45 and rounded, turns -180..180 into -4..4; adding
            // 8 and taking mod 8 gives 0..7. For example, (1, 1) is 45 degrees, sector 1, UpRight,
            // and (0, -1) is -90, sector -2, which becomes 6, Down.
            int sector = Mathf.RoundToInt(Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg / 45f);
            switch ((sector + 8) % 8)
            {
                case 0: return MoveDir.Right;
                case 1: return MoveDir.UpRight;
                case 2: return MoveDir.Up;
                case 3: return MoveDir.UpLeft;
                case 4: return MoveDir.Left;
                case 5: return MoveDir.DownLeft;
                case 6: return MoveDir.Down;
                default: return MoveDir.DownRight;
            }
        }

        public static Vector2 DirectionToVector(MoveDir dir)
        {
            // d is the cosine of 45 degrees, so each diagonal vector has length 1 like the main
            // ones.
            const float d = 0.70710678f;
            switch (dir)
            {
                case MoveDir.Up: return Vector2.up;
                case MoveDir.Right: return Vector2.right;
                case MoveDir.Down: return Vector2.down;
                case MoveDir.Left: return Vector2.left;
                case MoveDir.UpRight: return new Vector2(d, d);
                case MoveDir.DownRight: return new Vector2(d, -d);
                case MoveDir.DownLeft: return new Vector2(-d, -d);
                case MoveDir.UpLeft: return new Vector2(-d, d);
                default: return Vector2.zero;
            }
        }

        public override EntityAnimation GetAnim(Vector2 facing)
        {
            EntityAnimation anim = null;
            switch (VectorToDirection(facing))
            {
                case MoveDir.UpRight: anim = _upRight; break;
                case MoveDir.DownRight: anim = _downRight; break;
                case MoveDir.DownLeft: anim = _downLeft; break;
                case MoveDir.UpLeft: anim = _upLeft; break;
            }
            return anim != null ? anim : base.GetAnim(facing);
        }

        public override Vector2 Snap(Vector2 v)
        {
            MoveDir dir = VectorToDirection(v);
            // Directions ordered before UpRight in MoveDir go to the base snap. The others become
            // a unit diagonal scaled by the length: (3, 4) is 53 degrees, sector 1, UpRight,
            // giving (3.54, 3.54).
            if (dir < MoveDir.UpRight)
            {
                return base.Snap(v);
            }
            return DirectionToVector(dir) * v.magnitude;
        }
    }
}
