/*
 * Picks one of four anims by the larger component of the facing vector. Snap projects a vector
 * onto that same axis and keeps its length, so a move and its anim agree.
 */
using UnityEngine;

namespace SYDATO.Game
{
    // The anims of one move type for the four main directions.
    public class MovementAnimSet : ScriptableObject
    {
        [SerializeField] protected EntityAnimation _up;
        [SerializeField] protected EntityAnimation _right;
        [SerializeField] protected EntityAnimation _down;
        [SerializeField] protected EntityAnimation _left;

        public void SetUp(EntityAnimation anim) { _up = anim; }
        public void SetRight(EntityAnimation anim) { _right = anim; }
        public void SetDown(EntityAnimation anim) { _down = anim; }
        public void SetLeft(EntityAnimation anim) { _left = anim; }

        public virtual EntityAnimation GetAnim(Vector2 facing)
        {
            // A tie, where |x| equals |y|, goes to up or down, and a zero facing gives _down.
            if (Mathf.Abs(facing.x) > Mathf.Abs(facing.y))
            {
                return facing.x > 0 ? _right : _left;
            }
            return facing.y > 0 ? _up : _down;
        }

        // Snaps a move vector to the nearest direction this set has anims for.
        public virtual Vector2 Snap(Vector2 v)
        {
            if (v == Vector2.zero)
            {
                return v;
            }
            if (Mathf.Abs(v.x) > Mathf.Abs(v.y))
            {
                // The length is kept, so (3, -1) becomes (3.16, 0).
                return new Vector2(Mathf.Sign(v.x) * v.magnitude, 0f);
            }
            return new Vector2(0f, Mathf.Sign(v.y) * v.magnitude);
        }
    }
}
