/*
 * The job does its work in its first run only and finishes on any later run. If the actor's parent
 * is the given entity, it stops movement, unparents the actor and unhides it for hideouts and
 * their neighbours. It then moves the actor to the out anchor named for it and either pushes an
 * ActionJob with the leave anim or plays the stand anim. When the actor is not in that entity, the
 * job finishes at once.
 */
namespace SYDATO.Game.Logic
{
    // Takes the actor out of the entity it is in (its ParentEntity), playing the entity's leave action if it has one.
    public class LeaveJob : JobBase
    {
        private const string NameInternal = "LeaveJob";

        public override string Name
        {
            get { return NameInternal; }
        }

        private GameEntity parentEntity;
        private string animName;
        private bool hasLeft;

        private LeaveJob(GameEntity parent, string animName)
            : base(true)
        {
            this.parentEntity = parent;
            this.animName = animName;
            this.hasLeft = false;
        }

        public static LeaveJob Create(GameEntity parent, string animName)
        {
            return new LeaveJob(parent, animName);
        }

        public override bool Run(ActorBrain theBrain)
        {
            if (!this.hasLeft)
            {
                this.hasLeft = true;
                // hasLeft is set before this block. After the pushed leave action ends, the next
                // run skips it and only signals and finishes.
                if (this.parentEntity != null && theBrain.Entity.ParentEntity == this.parentEntity)
                {
                    theBrain.DeactivateDirectMove();
                    theBrain.StopMovement();

                    theBrain.Entity.SetParentEntity(null);
                    if (this.parentEntity.IsHideout || this.parentEntity.IsHideoutNeighbor)
                    {
                        theBrain.Entity.IsHidden = false;
                    }

                    Anchor outAnchor = this.parentEntity.GetOutAnchorByTargetName(theBrain.Entity.WorldObjectName);
                    if (outAnchor != null)
                    {
                        this.logic.MoveEntityToPosition(theBrain.Entity, outAnchor.Position);
                    }

                    if (this.parentEntity.HasActorAction(theBrain, this.animName))
                    {
                        // The ActionJob is built with this job's stoppable flag.
                        ActionJob leaveAction = ActionJob.Create(this.parentEntity, this.animName, false, this._isStoppable);
                        if (leaveAction != null)
                        {
                            theBrain.AddAndRunJob(leaveAction);
                            return false;
                        }
                    }

                    theBrain.Entity.PlayStandAnim(theBrain.GetMoveDir());
                }
            }

            this.SignalOnJobFinished(theBrain);
            return true;
        }
    }
}
