/*
 * Run works as a state machine. Start leaves any other parent entity and, if needed, walks to the
 * target. Enter parents the actor to the target and may run the target's enter action. The check
 * after the switch calls OnEntered and signals the end. Each sub-job is started with AddAndRunJob
 * and Run returns false. Before a walk, state is already set to Enter so the next Run continues
 * there; after a leave, state stays Start so the next Run checks again. Subclasses can override
 * GetActionName and OnEntered to choose the action and to keep the job open after entering.
 */
namespace SYDATO.Game.Logic
{
    // Walks to an entity and enters it, so that it becomes the actor's ParentEntity; plays the entity's enter action if it has one.
    public class EnterJob : JobBase
    {
        private const string NameInternal = "EnterJob";
        private const string DefaultAnimName = "enter";

        public override string Name
        {
            get { return NameInternal; }
        }

        private enum EnterJobState { Start, Enter, Finish }

        protected GameEntity targetEntity;
        private string animName;
        private EnterJobState state;

        protected EnterJob(GameEntity target, string animName)
            : base(true)
        {
            this.targetEntity = target;
            this.animName = string.IsNullOrEmpty(animName) ? DefaultAnimName : animName;
            this.state = EnterJobState.Start;
        }

        public static EnterJob Create(GameEntity target)
        {
            return new EnterJob(target, null);
        }

        public static EnterJob Create(GameEntity target, string animName)
        {
            return new EnterJob(target, animName);
        }

        public override bool Run(ActorBrain theBrain)
        {
            // A null target skips every step; the parent test after the switch then fails, and the
            // job only signals its end.
            if (this.targetEntity == null)
            {
                this.state = EnterJobState.Finish;
            }

            switch (this.state)
            {
                case EnterJobState.Start:
                    GameEntity parent = theBrain.Entity.ParentEntity;
                    // The actor is already inside the target, so the job goes straight to the end
                    // check, which runs OnEntered.
                    if (parent == this.targetEntity)
                    {
                        break;
                    }
                    if (parent != null)
                    {
                        // State stays Start, so once the leave is done the next Run comes back
                        // here and finds no parent.
                        theBrain.AddAndRunJob(LeaveJob.Create(parent, "leave"));
                        return false;
                    }
                    this.state = EnterJobState.Enter;
                    // The actor also walks when its position matches but it is in a different
                    // room.
                    if (!BrainScriptBase.IsAtPosition(theBrain.Entity, this.targetEntity) || theBrain.CurrentRoom != this.targetEntity.CurrentRoom)
                    {
                        theBrain.AddAndRunJob(GotoObjectJob.Create(this.targetEntity, this._isStoppable));
                        return false;
                    }
                    // The actor is already in place, so it enters in this same Run.
                    goto case EnterJobState.Enter;

                case EnterJobState.Enter:
                    this.state = EnterJobState.Finish;
                    // If the walk ended in another room, the actor is not parented; the end check
                    // then fails and the job just signals its end.
                    if (theBrain.CurrentRoom != this.targetEntity.CurrentRoom)
                    {
                        break;
                    }
                    theBrain.DeactivateDirectMove();
                    theBrain.StopMovement();
                    theBrain.Entity.SetParentEntity(this.targetEntity);

                    string actionName = this.GetActionName(theBrain);
                    if (actionName != null)
                    {
                        // If the action job cannot be made, Run falls through and finishes in this
                        // same call.
                        ActionJob enterAction = ActionJob.Create(this.targetEntity, actionName, false, this._isStoppable);
                        if (enterAction != null)
                        {
                            theBrain.AddAndRunJob(enterAction);
                            return false;
                        }
                    }
                    break;
            }

            if (this.targetEntity != null && theBrain.Entity.ParentEntity == this.targetEntity && !this.OnEntered(theBrain))
            {
                return false;
            }
            this.SignalOnJobFinished(theBrain);
            return true;
        }

        protected virtual string GetActionName(ActorBrain theBrain)
        {
            return this.targetEntity.HasActorAction(theBrain, this.animName) ? this.animName : null;
        }

        // Returns false to keep the job running after the actor has entered.
        protected virtual bool OnEntered(ActorBrain theBrain)
        {
            return true;
        }
    }
}
