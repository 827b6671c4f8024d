namespace SYDATO.Game.Logic

{
	/// <summary>
	/// A simple callback to change the current state of the specified brain's
	/// script.
	/// </summary>
	/// <remarks>
	/// Nothing happens if no state or target brain is given, or the target
	/// brain has no brain script.
	/// </remarks>
	public class SetBrainScriptStateCallback : IJobCallback
	{
		private BrainScriptBase.State newState;
		private ActorBrain targetBrain;
		
		/// <param name="targetBrain">
		/// The brain to operate on.
		/// </param>
		/// <param name="newState">
		/// The new script state to transition to.
		/// </param>
		public SetBrainScriptStateCallback(ActorBrain targetBrain, BrainScriptBase.State newState)
		{
			this.newState = newState;
			this.targetBrain = targetBrain;
		}

		public virtual bool Do(ActorBrain theBrain)
		{
			if (newState != null && targetBrain != null && targetBrain.HasBrainScript) {
				targetBrain.GetBrainScript().SetState(newState, false);
			}
			
			return true;
		}
	}
}
