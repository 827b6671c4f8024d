/*
 * Feeds a queue of sub-jobs to an ActorBrain one per Run call, in the order they were added. Each
 * call takes the front job and hands it to AddAndRunJob. Once the queue is empty, Run signals that
 * it has finished and returns true.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SYDATO.Game.Logic
{
    //does a jobs (one after the other).  when done - complete
    public class MultiJob : JobBase
    {
        //handy generic name so you don't have to keep typescape "public override string Name" at the top of every one.
        new private const string NameInternal = "MultiJob";
        public override string Name { get { return NameInternal; } }

        //===================================================================

        private List<JobBase> jobs;

        //===================================================================

        public MultiJob(bool allowStop) : base(allowStop)
        {
            jobs = new List<JobBase>();
        }

        // =================================================================== creators

        public static MultiJob Create(bool allowStop)
        {
            MultiJob job = new MultiJob(allowStop);
            return (job);
        }

        public static MultiJob Create(bool allowStop, params JobBase[] jobs)
        {
            MultiJob job = new MultiJob(allowStop);
            for (int i = 0; i < jobs.Length; i++)
            {
                // Null entries are skipped, so Run never hands a null job to the brain.
                if (jobs[i] != null)
                {
                    job.AddJob(jobs[i]);
                }
            }
            return (job);
        }

        //===================================================================

        public override bool Run(ActorBrain thisBrain)
        {
            // A MultiJob built with no jobs finishes on its first Run.
            if (jobs.Count == 0)
            {
                SignalOnJobFinished(thisBrain);
                return true;
            }

            JobBase job = jobs[0];
            // The job is removed before it is handed off, so each job reaches the brain only once.
            jobs.RemoveAt(0);
            thisBrain.AddAndRunJob(job);
            // With jobs A and B, the first two Runs hand off A and then B and return false; the
            // third Run finishes and returns true.
            return false;
        }

        public void AddJob(JobBase job)
        {
            jobs.Add(job);
        }
    }
}
