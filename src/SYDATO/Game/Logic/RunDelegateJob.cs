/*
 * Turns a delegate into a job: the delegate is subscribed to OnJobFinished and runs whenever that
 * event is raised.
 */
using System;

namespace SYDATO.Game.Logic
{
    public class RunDelegateJob : DummyJob
    {
        private RunDelegateJob(Action<ActorBrain, JobBase> delFunc)
        {
            this.OnJobFinished += delFunc;
        }

        public static RunDelegateJob Create(Action<ActorBrain, JobBase> delFunc)
        {
            return new RunDelegateJob(delFunc);
        }
    }
}
