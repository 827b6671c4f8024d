/*
 * Wraps an IJobCallback as a job: each Run calls the callback once, and when it reports done the
 * job signals it has finished and returns true.
 */
using UnityEngine;

namespace SYDATO.Game.Logic {
	public class CallbackJob : JobBase {
		public override string Name { get { return (NameInternal); } }			// to identify the job instance

		private const string NameInternal = "CallbackJob";

		private IJobCallback callback;

		public CallbackJob(IJobCallback theCallback) : base(false) {
			callback = theCallback;
		}

		public static CallbackJob Create(IJobCallback theCallback) {
			return new CallbackJob(theCallback);
		}

		/// <summary>
		/// Adapts a plain delegate through DelegateJobCallback.
		/// </summary>
		public static CallbackJob Create(DelegateJobCallback.Callback theDelegate) {
			return new CallbackJob(new DelegateJobCallback(theDelegate));
		}

		public override bool Run(ActorBrain thisBrain) {
			var done = callback.Do(thisBrain);

			if (done) {
				SignalOnJobFinished(thisBrain);
			}

			return (done);
		}
	}
}
