/*
 * Queues a move for the brain, wrapped in a PlayerActionJob that carries the action text and
 * sneaking flag. With stopAtDoor the move only reaches the destination room, at sneak or run pace.
 * Without it the brain walks to a point inside the room, with x clamped to the room path and y
 * taken from the path start.
 */
using UnityEngine;

namespace SYDATO.Game.Logic
{
    public class GotoPositionCommand : Command
    {
        private LevelRoom destRoom;
        private Vector3 destination;
        private string actionText;
        private bool stopAtDoor;
        private bool enableSneaking;
        
        private GotoPositionCommand(string cmdName, LevelRoom destRoom, Vector3 destWorldPos, string actionText, bool stopAtDoor, bool sneaking) : base(cmdName)
        {
            this.destRoom = destRoom;
            this.destination = destWorldPos;
            this.actionText = actionText;
            this.stopAtDoor = stopAtDoor;
            this.enableSneaking = sneaking;
        }

        public static GotoPositionCommand Create(LevelRoom destRoom, Vector3 destWorldPos, string actionText, bool stopAtDoor, bool sneaking)
        {
            return new GotoPositionCommand("goto_pos", destRoom, destWorldPos, actionText, stopAtDoor, sneaking);
        }
        
        public override bool Execute( ActorBrain theBrain)
        {
            // Without a room there is neither a room job to create nor a path to clamp against, so
            // nothing is queued.
            if (destRoom == null)
            {
                return false;
            }

            JobBase gotoJob = null;
            if (stopAtDoor)
            {
                gotoJob = GotoRoomJob.Create(destRoom, enableSneaking ? MoveType.Sneak : MoveType.Run);
            }
            else
            {
                // With a path from x=2 to x=10, a requested x of 14 becomes 10 and 5 stays 5. The
                // y value always comes from Begin, and the two-argument constructor sets z to 0.
                Vector3 clippedPos = new Vector3(Mathf.Clamp(destination.x, destRoom.RoomPath.Begin.x, destRoom.RoomPath.End.x), destRoom.RoomPath.Begin.y);
                gotoJob = MoveJob.Create(destRoom, clippedPos);
            }

            // Passes false where UseObjectCommand passes its playStopSound value.
            PlayerActionJob actionJob = PlayerActionJob.Create(gotoJob, actionText, enableSneaking, false);
            theBrain.AddJob(actionJob);
            
            return true;
        }
        
        public override LevelRoom GetDestinationRoom()
        {
            return destRoom;
        }
    }
}
