/*
 * Causes a named trigger on the running brain's logic trigger handler, aimed at a stored target
 * brain, using a given source or else the running brain's entity.
 */
using UnityEngine;

using SYDATO.Game;


namespace SYDATO.Game.Logic

{
	public class CauseTriggerCallback : IJobCallback
	{
		private string triggerName = null;
		private ActorBrain targetBrain = null;
		private ITriggerSubject triggerSource = null;


		public CauseTriggerCallback(string triggerName, ActorBrain targetBrain)
		{
			this.triggerName = triggerName;
			this.targetBrain = targetBrain;
			this.triggerSource = null;
		}

		public CauseTriggerCallback(string triggerName, ActorBrain targetBrain, ITriggerSubject triggerSource)
		{
			this.triggerName = triggerName;
			this.targetBrain = targetBrain;
			this.triggerSource = triggerSource;
		}


		#region IJobCallback implementation
		//This class is used as a callback from other jobs.

		public virtual bool Do(ActorBrain theBrain)
		{
			// The fallback is kept in the field, so later calls reuse the first caller's entity.
			if (triggerSource == null) {
				triggerSource = theBrain.Entity;
			}
			TriggerHandler trigger = theBrain.Logic.TheTriggerHandler;
			// Without a handler nothing fires, yet Do still returns true.
			if (trigger != null) {
				trigger.CauseTrigger(triggerName, targetBrain, triggerSource);
			}
			return true;
		}

		#endregion
	}
}
