/*
 * The first run starts the hunter mode for huntSeconds and switches the brain to running. If a
 * target room other than the current one is given, it also pushes a MoveJob there. Every later run
 * checks the hunter mode; once it is no longer active, the brain goes back to walking, the finish
 * event fires and the job returns true. While the mode lasts, the actor follows a visible player
 * with a MoveJob to the player's room or a MoveInRoomJob inside the same room.
 */
using UnityEngine;

namespace SYDATO.Game.Logic
{
    // Starts the hunter mode for some seconds, runs to the alarmed room and then chases the player
    // wherever he can be seen, until the hunter mode is over.
    public class HunterJob : JobBase
    {
        private const string NameInternal = "HunterJob";

        public override string Name
        {
            get { return NameInternal; }
        }

        private LevelRoom targetRoom;
        private float huntSeconds;
        private bool isStarted;

        private HunterJob(LevelRoom targetRoom, float huntSeconds)
            : base(true)
        {
            this.targetRoom = targetRoom;
            this.huntSeconds = huntSeconds;
            this.isStarted = false;
        }

        public static HunterJob Create(LevelRoom targetRoom, int huntSeconds)
        {
            return new HunterJob(targetRoom, huntSeconds);
        }

        public override bool Run(ActorBrain theBrain)
        {
            if (!this.isStarted)
            {
                this.isStarted = true;
                this.logic.StartHunterMode(this.huntSeconds);
                theBrain.SetMoveType(MoveType.Run);
                if (this.targetRoom != null && this.targetRoom != theBrain.CurrentRoom)
                {
                    theBrain.AddAndRunJob(MoveJob.Create(this.targetRoom));
                    // Not done: the hunter mode check waits for a later run.
                    return false;
                }
            }

            if (!this.logic.IsHunterModeActive)
            {
                theBrain.SetMoveType(MoveType.Walk);
                this.SignalOnJobFinished(theBrain);
                return true;
            }

            Actor player = this.logic.GetPlayer();
            LevelRoom playerRoom = player != null ? player.CurrentRoom : null;
            if (playerRoom == null || player.IsHidden)
            {
                // With no player, no room or a hidden player, the actor waits without a new move.
                return false;
            }

            if (playerRoom != theBrain.CurrentRoom)
            {
                theBrain.AddAndRunJob(MoveJob.Create(playerRoom));
            }
            else
            {
                // The chase point is the player's x clamped to the room path, at the path's y. For
                // example, with begin x 2 and end x 10, a player at x 12 gives x 10.
                Vector3 chasePos = new Vector3(Mathf.Clamp(player.Position.x, playerRoom.RoomPath.Begin.x, playerRoom.RoomPath.End.x), playerRoom.RoomPath.Begin.y);
                if (Vector3.Distance(theBrain.Entity.Position, chasePos) > LogicController.ClosePositionTolerance)
                {
                    theBrain.AddAndRunJob(MoveInRoomJob.Create(chasePos, playerRoom));
                }
            }
            return false;
        }
    }
}
