/*
 * A list-backed stack whose top is the list's last element. Push appends. Pop and Peek throw
 * InvalidOperationException on an empty stack, while TryPeek and TryPop return false with a null
 * job instead.
 */
using System.Collections;
using System.Collections.Generic;

namespace SYDATO.Game.Logic
{
    // A stack of jobs; enumeration runs from the top job down to the bottom one.
    public class JobStack : IEnumerable<IActorJob>
    {
        private readonly List<IActorJob> jobs = new List<IActorJob>();

        public int Count
        {
            get { return jobs.Count; }
        }

        public void Push(IActorJob job)
        {
            jobs.Add(job);
        }

        public IActorJob Pop()
        {
            IActorJob job = Peek();
            // Peek has already thrown on an empty stack, so the last index is valid here.
            jobs.RemoveAt(jobs.Count - 1);
            return job;
        }

        public IActorJob Peek()
        {
            if (jobs.Count == 0)
            {
                throw new System.InvalidOperationException("JobStack is empty");
            }
            return jobs[jobs.Count - 1];
        }

        public bool TryPeek(out IActorJob job)
        {
            job = jobs.Count > 0 ? jobs[jobs.Count - 1] : null;
            return jobs.Count > 0;
        }

        public bool TryPop(out IActorJob job)
        {
            if (TryPeek(out job))
            {
                jobs.RemoveAt(jobs.Count - 1);
                return true;
            }
            return false;
        }

        public IEnumerator<IActorJob> GetEnumerator()
        {
            // Runs from the last index down, so a stack pushed A, B, C enumerates C, B, A.
            for (int i = jobs.Count - 1; i >= 0; i--)
            {
                yield return jobs[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
