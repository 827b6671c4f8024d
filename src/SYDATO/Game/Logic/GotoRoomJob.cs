/*
 * A MoveJob toward a room that, when built with a move type other than Undefined, sets that move
 * type on the brain at its first run and then leaves the moving itself to MoveJob.Run.
 */
namespace SYDATO.Game.Logic
{
    // Walks to a room and stops at its door, optionally with a given move type.
    public class GotoRoomJob : MoveJob
    {
        private const string NameInternal = "GotoRoomJob";

        public override string Name
        {
            get { return NameInternal; }
        }

        private MoveType moveType;

        private GotoRoomJob(LevelRoom room, MoveType moveType)
            : base(room)
        {
            this.moveType = moveType;
        }

        public static GotoRoomJob Create(LevelRoom room)
        {
            return new GotoRoomJob(room, MoveType.Undefined);
        }

        public static GotoRoomJob Create(LevelRoom room, MoveType moveType)
        {
            return new GotoRoomJob(room, moveType);
        }

        public override bool Run(ActorBrain theBrain)
        {
            if (this.moveType != MoveType.Undefined)
            {
                theBrain.SetMoveType(this.moveType);
                // Resetting to Undefined makes the move type apply on the first run only; later
                // runs go straight to the base move.
                this.moveType = MoveType.Undefined;
            }

            return base.Run(theBrain);
        }
    }
}
