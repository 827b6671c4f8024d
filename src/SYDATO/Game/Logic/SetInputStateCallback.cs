using UnityEngine;

using SYDATO.Game;


namespace SYDATO.Game.Logic

{
	/// <summary>
	/// A callback for setting the current input state, e.g. to lock the
	/// player out of other actions during a trick and re-enable them when the
	/// trick ends.
	/// </summary>
	public class SetInputStateCallback : IJobCallback
	{
		private InputState targetInputState;
	
		public SetInputStateCallback(InputState newState)
		{
			targetInputState = newState;
		}
		
		#region IJobCallback implementation
		
		public virtual bool Do(ActorBrain theBrain)
		{
			//Tell LogicController to set the new input state
			theBrain.Logic.SetInputState(targetInputState);
			
			return true;
		}
		
		#endregion
	}
}
