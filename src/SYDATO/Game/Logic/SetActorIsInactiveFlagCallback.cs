using UnityEngine;

using SYDATO.Game;


namespace SYDATO.Game.Logic

{
	/// <summary>
	/// Callback to set the IsInactive flag.
	/// </summary>
	/// <remarks>
	/// The head animation of the actor is switched to "inactive" or "normal"
	/// to match the flag.
	/// </remarks>
	public class SetActorIsInactiveFlagCallback : IJobCallback
	{
		private ActorBrain targetBrain = null;
		private bool isInactiveFlag = false;


		/// <param name="targetBrain">
		/// The brain to set the flag on.
		/// </param>
		/// <param name="isInactiveFlag">
		/// True if the actor should be flagged as inactive, or false
		/// otherwise
		/// </param>
		public SetActorIsInactiveFlagCallback(ActorBrain targetBrain, bool isInactiveFlag)
		{
			this.targetBrain = targetBrain;
			this.isInactiveFlag = isInactiveFlag;
		}


		#region IJobCallback implementation
		//This class is used as a callback from other jobs.

		public virtual bool Do(ActorBrain theBrain)
		{
			if (targetBrain != null) {
				targetBrain.IsInactive = isInactiveFlag;
				string anim = isInactiveFlag ? "inactive" : "normal";
				targetBrain.Logic.SetHeadAnim(targetBrain, anim, true);
			}
			
			return true;
		}
		
		#endregion
	}
}
