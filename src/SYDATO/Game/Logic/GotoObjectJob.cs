/*
 * Run moves through Start, Arrived and Finish. Start hands the walk to a MoveJob unless the actor
 * is already at the target and has no parent entity. Arrived turns the actor using the target's
 * side flags and starts the follow-up job, but only if the actor really arrived. The target
 * position is the given anchor, or else the position the entity returns for the actor's world
 * object name. The Create overloads differ only in which of anchor, follow-up and allowStop they
 * set, and allowStop is true unless it is passed.
 */
using UnityEngine;

namespace SYDATO.Game.Logic
{
    // Walks the actor to its anchor at an entity (across rooms if needed), then runs an optional follow-up job there.
    public class GotoObjectJob : JobBase
    {
        private const string NameInternal = "GotoObjectJob";

        public override string Name
        {
            get { return NameInternal; }
        }

        private enum GotoObjectJobState { Start, Arrived, Finish }

        private GameEntity targetEntity;
        private Anchor targetAnchor;
        private JobBase followUpJob;
        private GotoObjectJobState state;

        private GotoObjectJob(GameEntity target, Anchor anchor, JobBase followUp, bool allowStop)
            : base(allowStop)
        {
            this.targetEntity = target;
            this.targetAnchor = anchor;
            this.followUpJob = followUp;
            this.state = GotoObjectJobState.Start;
        }

        public static GotoObjectJob Create(GameEntity target)
        {
            return new GotoObjectJob(target, null, null, true);
        }

        public static GotoObjectJob Create(GameEntity target, bool allowStop)
        {
            return new GotoObjectJob(target, null, null, allowStop);
        }

        public static GotoObjectJob Create(GameEntity target, Anchor anchor)
        {
            return new GotoObjectJob(target, anchor, null, true);
        }

        public static GotoObjectJob Create(GameEntity target, JobBase followUp)
        {
            return new GotoObjectJob(target, null, followUp, true);
        }

        public static GotoObjectJob Create(GameEntity target, JobBase followUp, bool allowStop)
        {
            return new GotoObjectJob(target, null, followUp, allowStop);
        }

        public static GotoObjectJob Create(GameEntity target, Anchor anchor, JobBase followUp)
        {
            return new GotoObjectJob(target, anchor, followUp, true);
        }

        public override bool Run(ActorBrain theBrain)
        {
            // A missing target, or one in no room, sends the job straight to Finish; the null test
            // also keeps the later calls from touching a null target.
            LevelRoom targetRoom = this.targetEntity != null ? this.targetEntity.CurrentRoom : null;
            if (targetRoom == null)
            {
                this.state = GotoObjectJobState.Finish;
            }

            switch (this.state)
            {
                case GotoObjectJobState.Start:
                    // State moves to Arrived before the walk starts, so the next Run checks for
                    // arrival instead of starting another walk.
                    this.state = GotoObjectJobState.Arrived;
                    if (!this.IsAtTarget(theBrain) || theBrain.Entity.ParentEntity != null)
                    {
                        theBrain.AddAndRunJob(MoveJob.Create(targetRoom, this.GetTargetPosition(theBrain)));
                        return false;
                    }
                    goto case GotoObjectJobState.Arrived;

                case GotoObjectJobState.Arrived:
                    this.state = GotoObjectJobState.Finish;
                    // Arrival is checked again because the walk may have ended short; if it did,
                    // the actor is not turned, no follow-up runs and the job just ends.
                    if (this.IsAtTarget(theBrain))
                    {
                        FaceEntity(theBrain, this.targetEntity);
                        if (this.followUpJob != null)
                        {
                            // State is already Finish, so after the follow-up the next Run only
                            // signals completion.
                            theBrain.AddAndRunJob(this.followUpJob);
                            return false;
                        }
                    }
                    break;
            }

            this.SignalOnJobFinished(theBrain);
            return true;
        }

        private Vector3 GetTargetPosition(ActorBrain theBrain)
        {
            // Without an anchor the entity picks the position by the actor's WorldObjectName; it
            // is worked out again on every call.
            return this.targetAnchor != null ? this.targetAnchor.Position : this.targetEntity.GetAnchorOrEntityPositionByTargetName(theBrain.Entity.WorldObjectName);
        }

        private bool IsAtTarget(ActorBrain theBrain)
        {
            // Both the room and the position must match; the same point in another room does not
            // count.
            return theBrain.CurrentRoom == this.targetEntity.CurrentRoom && theBrain.Entity.IsAtPosition(this.GetTargetPosition(theBrain));
        }

        // Turns the actor towards the side the entity's flags name, if any.
        internal static void FaceEntity(ActorBrain theBrain, GameEntity entity)
        {
            MoveDir dir = MoveDir.Undefined;
            // The flags are tested in this order and the first one set wins; example: with ToLeft
            // and ToBack both set, the actor faces Left.
            if (entity.GetFlag(EntityFlag.ToLeft))
            {
                dir = MoveDir.Left;
            }
            else if (entity.GetFlag(EntityFlag.ToRight))
            {
                dir = MoveDir.Right;
            }
            else if (entity.GetFlag(EntityFlag.ToBack))
            {
                dir = MoveDir.Up;
            }
            else if (entity.GetFlag(EntityFlag.ToFront))
            {
                dir = MoveDir.Down;
            }

            // The stand animation is played only for a visible actor that is not inside another
            // entity.
            if (dir != MoveDir.Undefined && !theBrain.Entity.IsHidden && theBrain.Entity.ParentEntity == null)
            {
                theBrain.SetMoveDir(dir);
                theBrain.Entity.PlayStandAnim(dir);
            }
        }
    }
}
