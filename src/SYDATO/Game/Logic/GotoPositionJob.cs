using UnityEngine;

namespace SYDATO.Game.Logic
{
    // Walks to a position in a room, across rooms if needed.
    public class GotoPositionJob : MoveJob
    {
        private const string NameInternal = "GotoPositionJob";

        public override string Name
        {
            get { return NameInternal; }
        }

        private GotoPositionJob(LevelRoom room, Vector3 position)
            : base(room, position)
        {
        }

        public static GotoPositionJob Create(LevelRoom room, Vector3 position)
        {
            return new GotoPositionJob(room, position);
        }
    }
}
