/*
 * Adapts a bool-returning delegate to IJobCallback and logs the brain's name on each call; the
 * delegate's result says whether the job is done.
 */
using UnityEngine;

namespace SYDATO.Game.Logic {
	public class DelegateJobCallback : IJobCallback {
		public delegate bool Callback(ActorBrain brain);

		private Callback callback;

		public DelegateJobCallback(Callback theCallback) {
			this.callback = theCallback;
		}

		public bool Do(ActorBrain thisBrain) {
			Debug.Log("DelegateCallbackJob: 'DOing' callback on brain " + thisBrain.name);
			return callback(thisBrain);
		}
	}
}
