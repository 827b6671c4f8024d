/*
 * Common base of the actor jobs. It keeps the stoppable flag and the LogicController instance
 * taken at construction. Its defaults handle no command, push nothing back on Stop and report the
 * job name as state info. Subclasses call SignalOnJobFinished when they finish, which raises
 * OnJobFinished for any subscribers.
 */
using System;

namespace SYDATO.Game.Logic
{
    public abstract class JobBase : IActorJob
    {
        protected const string NameInternal = "JobBase";

        protected bool _isStoppable;
        protected LogicController logic;

        public event Action<ActorBrain, JobBase> OnJobFinished;

        protected JobBase(bool allowStop)
        {
            _isStoppable = allowStop;
            // The instance is read once, when the job is built, and kept for all its runs.
            logic = LogicController.Instance;
        }

        public virtual string Name
        {
            get { return NameInternal; }
        }

        public bool IsStoppable
        {
            get { return _isStoppable; }
            set { _isStoppable = value; }
        }

        // Returns true once the job is done; the brain then pops it.
        public abstract bool Run(ActorBrain brain);

        // Returns a job to push back after a command, or null.
        public virtual IActorJob Stop(ActorBrain brain)
        {
            return null;
        }

        public virtual void HandleCommand(ActorBrain brain, Command command)
        {
        }

        public virtual HandleAbleTag MayHandleCommand(ActorBrain brain, Command command)
        {
            return HandleAbleTag.No;
        }

        public virtual string GetStateInfo(ActorBrain theBrain = null)
        {
            return Name;
        }

        protected void SignalOnJobFinished(ActorBrain brain)
        {
            if (OnJobFinished != null)
            {
                OnJobFinished(brain, this);
            }
        }
    }
}
